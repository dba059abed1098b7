/*
 * Sets up falling drops: 360 particles live one second each and start with zero velocity, so only
 * gravity moves them. They keep size 1, go from opaque white to transparent white under alpha
 * blending, and are emitted four per second with a random interval.
 */
using System;
using Microsoft.Xna.Framework;
namespace Paipa {
    public class DropsParticleSystem : ParticleSystem {
        public DropsParticleSystem(Game1 game) : base(game) { }

        protected override void InitializeSettings(ParticleSettings settings, Game1 game) {
            settings.TextureName = "Textures//smoke";
            settings.MaxParticles = 360;
            settings.Duration = TimeSpan.FromSeconds(1);
            settings.MinStartVelocity = Vector3.Zero;
            settings.MaxStartVelocity = Vector3.Zero;
            settings.MinEndVelocity = Vector3.Zero;
            settings.MaxEndVelocity = Vector3.Zero;
            settings.MinStartColor = Microsoft.Xna.Framework.Graphics.Color.White;
            settings.MaxStartColor = Microsoft.Xna.Framework.Graphics.Color.White;
            settings.MinEndColor = Microsoft.Xna.Framework.Graphics.Color.White;
            // Only the alpha is cleared after white is assigned, so the end colours keep white RGB
            // and differ from the start colours in transparency alone.
            settings.MinEndColor.A = 0;
            settings.MaxEndColor = Microsoft.Xna.Framework.Graphics.Color.White;
            settings.MaxEndColor.A = 0;
            settings.Gravity = new Vector3(0, -10, 0);
            settings.MinStartSize = 1;
            settings.MaxStartSize = 1;
            settings.MinEndSize = 1;
            settings.MaxEndSize = 1;

            settings.SourceBlend = Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha;
            settings.DestinationBlend = Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha;


            settings.ParticlesPerSecond = 4;
            settings.DefaultTime = 2.0f;
            settings.Time = 0.0f;
            // NextDouble gives a value in [0, 1), so each constructed system starts with its own
            // interval.
            settings.Interval = (float)game.Rand.NextDouble();
        }
    }
}
