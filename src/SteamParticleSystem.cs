/*
 * Configures a particle system for soft steam: faint grey smoke particles that grow from zero size
 * to 10 to 30 units and fade fully out over half a second. They drift slowly in the screen plane
 * with no gravity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    public class SteamParticleSystem : ParticleSystem
    {
        public SteamParticleSystem(Game1 game) : base(game) { }

        protected override void InitializeSettings(ParticleSettings settings , Game1 game)
        {
            settings.TextureName = "Textures//smoke";

            settings.MaxParticles = 360;

            settings.Duration = TimeSpan.FromSeconds(0.5);

            settings.MinStartVelocity = new Vector3(-5, -5, 0.0f);
            settings.MaxStartVelocity = new Vector3(5, 5, 0.0f);

            settings.MinEndVelocity = new Vector3(-5, -5, 0.0f);
            settings.MaxEndVelocity = new Vector3(5, 5, 0.0f);

            settings.MinStartColor = new Color(220, 220, 220, 40);
            settings.MaxStartColor = new Color(220, 220, 220, 40);

            settings.MinEndColor = new Color(255, 255, 255, 0);
            settings.MaxEndColor = new Color(255, 255, 255, 0);

            settings.Gravity = new Vector3(0f, 0f, 0.0f);

            settings.MinStartSize = 0f;
            settings.MaxStartSize = 0f;

            settings.MinEndSize = 10f;
            settings.MaxEndSize = 30f;

            // Standard alpha blending, so the end color's alpha of 0 makes each particle vanish as
            // it ages.
            settings.SourceBlend = Blend.SourceAlpha;

            settings.DestinationBlend = Blend.InverseSourceAlpha;

            settings.ParticlesPerSecond = 100;
            settings.DefaultTime = 2f;
            settings.Time = 0f;
            // Interval is a random value in [0, 10) from the game's shared generator, so it
            // differs between instances.
            settings.Interval = (float)game.Rand.NextDouble() * 10f;
        }


    }
}
