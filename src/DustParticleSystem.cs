using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    /// <summary>
    /// Dust puffs for a removed piece: grey clouds that spread slowly, sink a little and fade.
    /// </summary>
    public class DustParticleSystem : ParticleSystem
    {
        public DustParticleSystem(Game1 game) : base(game) { }

        protected override void InitializeSettings(ParticleSettings settings, Game1 game)
        {
            settings.TextureName = "Textures//dust";

            settings.MaxParticles = 200;

            // Puffs last between 0.75 and 1.5 seconds.
            settings.Duration = TimeSpan.FromSeconds(1.5);
            settings.DurationRandomness = 0.5f;

            settings.MinStartVelocity = new Vector3(-15, -15, 0);
            settings.MaxStartVelocity = new Vector3(15, 15, 10);

            settings.MinEndVelocity = Vector3.Zero;
            settings.MaxEndVelocity = Vector3.Zero;

            // Spread over a piece's cell of 13.5 units.
            settings.PositionBox = new Vector3(13.5f, 13.5f, 0);

            settings.MinStartColor = new Color(150, 140, 120, 120);
            settings.MaxStartColor = new Color(200, 190, 170, 160);

            settings.MinEndColor = new Color(150, 140, 120, 0);
            settings.MaxEndColor = new Color(200, 190, 170, 0);

            settings.Gravity = new Vector3(0, -5, 0);

            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;

            settings.MinEndSize = 20;
            settings.MaxEndSize = 35;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;

            settings.ParticlesPerSecond = 60;
            settings.DefaultTime = 0.5f;
            settings.Time = 0;
            settings.Interval = 0;
        }
    }
}
