/*
 * Configures a short spark effect: up to 36 particles, each living one second, that scatter in any
 * direction, shrink from size 2 to nothing and shift from yellow to opaque red, with no gravity.
 * Unlike the fixed values, Interval is randomized once for each instance from the game's random
 * source.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System;


namespace Paipa
{
    class SparksParticleSystem : ParticleSystem
    {
        public SparksParticleSystem(Game1 _game) : base(_game)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings, Game1 game)
        {
            settings.TextureName = "Textures//spark";

            settings.MaxParticles = 36;

            settings.Duration = TimeSpan.FromSeconds(1);

            // The same -20..20 bounds apply on every axis at start and end, so sparks can fly in
            // all directions.
            settings.MinStartVelocity = new Vector3(-20, -20, -20);
            settings.MaxStartVelocity = new Vector3(20, 20, 20);

            settings.MinEndVelocity = new Vector3(-20, -20, -20);
            settings.MaxEndVelocity = new Vector3(20, 20, 20);

            settings.MinStartColor = Color.Yellow;
            settings.MaxStartColor = Color.Yellow;

            settings.MinEndColor = Color.Red;
            // The end colour's alpha is set to 255 explicitly, so sparks stay fully opaque as they
            // turn red.
            settings.MinEndColor.A = 255;

            settings.MaxEndColor = Color.Red;
            settings.MaxEndColor.A = 255;

            settings.Gravity = Vector3.Zero;

            // Size falls from 2 to 0, so each spark shrinks away by the end of its one-second
            // life.
            settings.MinStartSize = 2;
            settings.MaxStartSize = 2;

            settings.MinEndSize = 0;
            settings.MaxEndSize = 0;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;

            settings.ParticlesPerSecond = 4;
            settings.DefaultTime = 2;
            settings.Time = 0;
            // NextDouble gives a value in [0, 1), so Interval falls in [0, 2); a draw of 0.4 gives
            // 0.8. Separate instances can therefore get different intervals.
            settings.Interval = (float)(game.Rand.NextDouble()) * 2;
        }
    }
}
