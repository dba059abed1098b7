using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    /// <summary>
    /// Settings class controls the appearance and animation of a particle system.
    /// </summary>
    public class ParticleSettings
    {
        #region Fields

        /// <summary>
        /// Name of the texture used by this particle system.
        /// </summary>
        public string TextureName;

        /// <summary>
        /// Maximum number of particles that can be displayed at one time.
        /// </summary>
        public int MaxParticles = 1000;


        /// <summary>
        /// How long these particles will last.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);


        /// <summary>
        /// If greater than zero, some particles will last a shorter time than others.
        /// </summary>
        public float DurationRandomness;


        /// <summary>
        /// Gets the vector3 which is x and z relative to Earth and y being height above Earth
        /// </summary>
        public Vector3 MinStartVelocity = Vector3.Zero;
        /// <summary>
        /// Start and end velocities are set as ranges from min to max, like the colour and size
        /// pairs below.
        /// </summary>
        public Vector3 MaxStartVelocity = Vector3.Zero;
        public Vector3 MinEndVelocity = Vector3.Zero;
        public Vector3 MaxEndVelocity = Vector3.Zero;
        public Vector3 Gravity = Vector3.Zero;
        /// <summary>
        /// Size of the box around the emitter position in which particles are spawned.
        /// </summary>
        public Vector3 PositionBox = Vector3.Zero;

        /// <summary>
        /// Range of values controlling the particle color and alpha. Values for
        /// individual particles are randomly chosen from somewhere between these limits.
        /// </summary>
        public Color MinStartColor = Color.White;
        public Color MaxStartColor = Color.White;
        public Color MinEndColor = Color.White;
        public Color MaxEndColor = Color.White;


        /// <summary>
        /// Range of values controlling how particles are scaled when first created.
        /// Values for individual particles are randomly chosen from somewhere between
        /// these limits.
        /// </summary>
        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;


        /// <summary>
        /// Alpha blending settings.
        /// </summary>
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;


        /// <summary>
        /// Time between starting a new particle and starting the next one
        /// </summary>
        public int ParticlesPerSecond = 100;
        /// <summary>
        /// DefaultTime, Time and Interval are plain values here; their meaning depends on the
        /// particle system code that reads them.
        /// </summary>
        public float DefaultTime = 2f;
        public float Time = 0f;
        public float Interval = 0f;
        #endregion
    }
}
