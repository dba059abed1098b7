using Microsoft.Xna.Framework;

namespace Paipa
{
    /// <summary>
    /// Feeds a particle system from one point. The owner sets position, velocity and bEmit;
    /// DefaultTime, Time and Interval are the owner's burst length, burst countdown and pause.
    /// </summary>
    public class ParticleEmitter
    {
        private Game1 game;
        private ParticleSystem system;
        private int particlesPerSecond;

        // Fraction of a particle left over from earlier frames.
        private float particlesToEmit;

        public bool bEmit;
        public Vector3 position;
        public Vector3 velocity;
        public float DefaultTime;
        public float Time;
        public float Interval;

        public ParticleEmitter(Game1 game, ParticleSystem system, int particlesPerSecond, Vector3 position,
            Vector3 velocity, float defaultTime, float time, float interval)
        {
            this.game = game;
            this.system = system;
            this.particlesPerSecond = particlesPerSecond;
            this.position = position;
            this.velocity = velocity;
            DefaultTime = defaultTime;
            Time = time;
            Interval = interval;
        }

        /// <summary>
        /// The piece's position is passed but not used: the piece sets position itself, at one of
        /// its ends, before it starts an emission.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 piecePosition)
        {
            if (!bEmit)
                return;

            ParticleSettings settings = system.settings;

            particlesToEmit += (float)gameTime.ElapsedGameTime.TotalSeconds * particlesPerSecond;

            while (particlesToEmit >= 1)
            {
                particlesToEmit--;

                // Each particle starts somewhere in the box centred on position, with the
                // emitter's velocity plus a random one between the settings' bounds.
                Vector3 offset = settings.PositionBox * (RandomVector() - new Vector3(0.5f));
                Vector3 randomVelocity = settings.MinStartVelocity +
                    (settings.MaxStartVelocity - settings.MinStartVelocity) * RandomVector();

                system.AddParticle(position + offset, velocity + randomVelocity);
            }
        }

        // Each component between 0 and 1 on its own.
        private Vector3 RandomVector()
        {
            return new Vector3((float)game.Rand.NextDouble(), (float)game.Rand.NextDouble(), (float)game.Rand.NextDouble());
        }
    }
}
