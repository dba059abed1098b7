/*
 * Configures the base particle system's settings for a bubble effect: up to 50 faint particles,
 * each living 15 seconds, that swell from nothing and drift along +Y. The constructor only
 * forwards the game to the base class, and all tuning happens in the InitializeSettings override.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System;

namespace Paipa
{
    public class BubblesParticleSystem : ParticleSystem
    {
        public BubblesParticleSystem (Game1 game) : base(game)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings, Game1 game)
        {
            settings.TextureName = "Textures//bubble";

            settings.MaxParticles = 50;

            settings.Duration = TimeSpan.FromSeconds(15);

            // The same bounds are used for start and end velocity: X spans -5..5, Y spans 0..5 and
            // Z is fixed at -1, so no bubble starts moving toward -Y.
            settings.MinStartVelocity = new Vector3 (-5, 0, -1);
            settings.MaxStartVelocity = new Vector3 (5, 5, -1);

            settings.MinEndVelocity = new Vector3 (-5, 0, -1);
            settings.MaxEndVelocity = new Vector3 (5,5,-1);

            // Alpha stays at 50 from start to end, so the bubbles remain faint throughout; only
            // the grey level rises, from 220 to 255.
            settings.MinStartColor = new Color(220,220,220,50);
            settings.MaxStartColor = new Color(220,220,220,50);

            settings.MinEndColor = new Color(255,255,255,50);
            settings.MaxEndColor = new Color(255, 255, 255, 50);

            // Gravity pushes along +Y, the same direction as the non-negative start Y velocity.
            settings.Gravity = new Vector3 (0, 10, 0);

            // Size grows from 0 to 15, so each bubble appears as a point and then swells.
            settings.MinStartSize = 0;
            settings.MaxStartSize = 0;

            settings.MinEndSize = 15;
            settings.MaxEndSize = 15;

            // Standard alpha blending, which lets the low alpha set above show through as
            // translucency.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;

            settings.ParticlesPerSecond = 5;
            settings.DefaultTime = 10;
            settings.Time = 0;
            settings.Interval = 0;
        }
    }
}
