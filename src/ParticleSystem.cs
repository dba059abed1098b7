using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    /// <summary>
    /// Base of the particle systems. Particles live in a ring of MaxParticles vertices: new ones
    /// are written after the last live one and the oldest retire from the front. The shader moves,
    /// colours and sizes each particle from its start values and its age.
    /// </summary>
    public abstract class ParticleSystem
    {
        public ParticleSettings settings = new ParticleSettings();

        private Game1 game;
        private Texture2D texture;
        private Effect effect;
        private ParticleVertex[] particles;
        private VertexDeclaration vertexDeclaration;

        private int firstActive;
        private int activeCount;
        private float currentTime;

        private Matrix view;
        private Matrix projection;

        protected ParticleSystem(Game1 game)
        {
            this.game = game;
        }

        /// <summary>
        /// Each system fills the settings for its kind of particle here.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings, Game1 game);

        public void Initialize()
        {
            InitializeSettings(settings, game);
        }

        public void LoadContent()
        {
            texture = game.Content.Load<Texture2D>(settings.TextureName);
            effect = game.Content.Load<Effect>("Effects//ParticleEffect");
            particles = new ParticleVertex[settings.MaxParticles];
            vertexDeclaration = new VertexDeclaration(game.GraphicsDevice, ParticleVertex.VertexElements);
        }

        /// <summary>
        /// Starts a particle at the current time; with the ring full the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (activeCount == particles.Length)
                return;

            int index = (firstActive + activeCount) % particles.Length;
            particles[index].Position = position;
            particles[index].Velocity = velocity;
            particles[index].Random = new Color((byte)game.Rand.Next(256), (byte)game.Rand.Next(256),
                (byte)game.Rand.Next(256), (byte)game.Rand.Next(256));
            particles[index].Time = currentTime;
            activeCount++;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        public void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A particle lives Duration, shortened by up to DurationRandomness of it through the
            // random alpha byte; the shader shortens it the same way.
            while (activeCount > 0)
            {
                ParticleVertex p = particles[firstActive];
                float life = (float)settings.Duration.TotalSeconds * (1f - settings.DurationRandomness * p.Random.A / 255f);

                if (currentTime - p.Time < life)
                    break;

                firstActive = (firstActive + 1) % particles.Length;
                activeCount--;
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (activeCount == 0)
                return;

            GraphicsDevice device = game.GraphicsDevice;

            // The particle effect is shared by all systems, so every parameter is set on each draw.
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            effect.Parameters["ViewportHeight"].SetValue((float)device.PresentationParameters.BackBufferHeight);
            effect.Parameters["CurrentTime"].SetValue(currentTime);
            effect.Parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            effect.Parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            effect.Parameters["Gravity"].SetValue(settings.Gravity);
            effect.Parameters["MinEndVelocity"].SetValue(settings.MinEndVelocity);
            effect.Parameters["MaxEndVelocity"].SetValue(settings.MaxEndVelocity);
            effect.Parameters["MinStartColor"].SetValue(settings.MinStartColor.ToVector4());
            effect.Parameters["MaxStartColor"].SetValue(settings.MaxStartColor.ToVector4());
            effect.Parameters["MinEndColor"].SetValue(settings.MinEndColor.ToVector4());
            effect.Parameters["MaxEndColor"].SetValue(settings.MaxEndColor.ToVector4());
            effect.Parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            effect.Parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            effect.Parameters["Texture"].SetValue(texture);

            device.VertexDeclaration = vertexDeclaration;
            device.RenderState.PointSpriteEnable = true;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = settings.SourceBlend;
            device.RenderState.DestinationBlend = settings.DestinationBlend;
            // Particles are depth tested but write no depth, so they do not cut into each other.
            device.RenderState.DepthBufferWriteEnable = false;

            // The live particles may wrap round the end of the ring, then they take two draws.
            int count = Math.Min(activeCount, particles.Length - firstActive);

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives(PrimitiveType.PointList, particles, firstActive, count);
                if (activeCount > count)
                    device.DrawUserPrimitives(PrimitiveType.PointList, particles, 0, activeCount - count);
                pass.End();
            }
            effect.End();

            device.RenderState.PointSpriteEnable = false;
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.DepthBufferWriteEnable = true;
        }
    }
}
