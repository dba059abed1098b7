/*
 * Animated water surface. Update scrolls two normal-map offsets, sets each component back to zero
 * once it reaches 1 or -1, and eases the surface height toward a level taken from
 * LevelManager.PlayerData.WaterLevel. DrawRefractionMap draws the 3D scene, with ClipUnderWater
 * set, into an off-screen target the size of the back buffer and keeps the resulting texture. Draw
 * passes that texture, the wave settings, the time and the transforms to every effect of Model,
 * then draws each mesh. Model and the two wave maps must be set from outside before Draw runs.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    public class Water
    {
        /// <summary>
        /// Normal-map scroll offsets; Update keeps each component strictly between -1 and 1.
        /// </summary>
        public Vector2 WaveMapOffset0 = Vector2.Zero;
        public Vector2 WaveMapOffset1 = Vector2.Zero;

        //  how fast the waves should move
        public Vector2 WaveMapVelocity0 = new Vector2(0.005f, 0.001f);
        /// <summary>
        /// X opposite to map 0's, so the two maps drift apart horizontally.
        /// </summary>
        public Vector2 WaveMapVelocity1 = new Vector2(-0.005f, 0.001f);

        //  the two normal maps to use for water simulation
        public Texture2D mWaveMap0;
        public Texture2D mWaveMap1;

        //  used to scale the size of the normal maps
        //  lower width means making the ripples bigger
        public float TexScale = 1;
        /// <summary>
        /// Surface Y range; WaterLevel 0 maps to MinimumWaterLevel (0 by default) and 100 to
        /// MaximumWaterLevel.
        /// </summary>
        public float MinimumWaterLevel;
        public float MaximumWaterLevel = 102;

        public PlayerIndex Owner;
        public Model Model;

        private Game1 Game;

        /// <summary>
        /// Seconds elapsed over the last frame only, not an accumulated time.
        /// </summary>
        private float RefractionTime;
        public RenderTarget2D RefractionRenderTarget;
        public Texture2D RefractionTexture;

        //wave height, direction, speed, length
        Vector4 WaveSpeeds = new Vector4(1.0f, 2.0f, 0.5f, 1.5f);
        /// <summary>
        /// Halved, so the effective heights are 0.15, 0.2, 0.1 and 0.15.
        /// </summary>
        Vector4 WaveHeights = new Vector4(0.3f, 0.4f, 0.2f, 0.3f) * .5f;
        Vector4 WaveLengths = new Vector4(10.0f, 5.0f, 15.0f, 7.0f);
        Vector2[] WaveDirections = new Vector2[4];

        public Vector4 WaterColor = ColorManager.SecondaryColorA.Brighter.ToVector4();

        /// <summary>
        /// Total game time in seconds, sent to the effect as Time.
        /// </summary>
        float VertexAnimationTime = 0.0f;

        public Vector3 Position = Vector3.Zero;
        public Matrix mWorld;
        public float RotationX = 60f;

        public Water(Game1 game)
        {
            Game = game;

            // The target matches the back buffer's size, format and multisampling, with a single
            // level.
            PresentationParameters pp = Game.GraphicsDevice.PresentationParameters;
            SurfaceFormat format = pp.BackBufferFormat;
            MultiSampleType msType = pp.MultiSampleType;
            int msQuality = pp.MultiSampleQuality;
            RefractionRenderTarget = new RenderTarget2D(
                Game.GraphicsDevice,
                Game.GraphicsDevice.PresentationParameters.BackBufferWidth,
                Game.GraphicsDevice.PresentationParameters.BackBufferHeight,
                1,
                format,
                msType,
                msQuality);

            Position = Vector3.Zero;
            mWorld = Matrix.Identity;

            WaveDirections[0] = new Vector2(-1.0f, 0.0f);
            WaveDirections[1] = new Vector2(-1.0f, 0.5f);
            WaveDirections[2] = new Vector2(-1.0f, 0.7f);
            WaveDirections[3] = new Vector2(-1.0f, -0.5f);
            // Normalising keeps only direction; (-1, 0.5) becomes about (-0.894, 0.447).
            for (int i = 0; i < WaveDirections.Length; i++) WaveDirections[i].Normalize();
        }

        public void Update(GameTime gameTime)
        {
            RefractionTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            VertexAnimationTime = (float)gameTime.TotalGameTime.TotalMilliseconds / 1000.0f;

            // At 0.005 per second, map 0's X offset takes 200 seconds to reach 1; its Y, at 0.001,
            // takes 1000.
            WaveMapOffset0 += WaveMapVelocity0 * RefractionTime;
            WaveMapOffset1 += WaveMapVelocity1 * RefractionTime;

            float lowerLimit = -1.0f;
            float upperLimit = 1.0f;

            // A component reaching a limit jumps to zero rather than wrapping by subtracting 1.
            if (WaveMapOffset0.X >= upperLimit || WaveMapOffset0.X <= lowerLimit)
                WaveMapOffset0.X = 0f;

            if (WaveMapOffset0.Y >= upperLimit || WaveMapOffset0.Y <= lowerLimit)
                WaveMapOffset0.Y = 0;

            if (WaveMapOffset1.X >= upperLimit || WaveMapOffset1.X <= lowerLimit)
                WaveMapOffset1.X = 0f;

            if (WaveMapOffset1.Y >= upperLimit || WaveMapOffset1.Y <= lowerLimit)
                WaveMapOffset1.Y = 0;

            //find water level
            float normalizedWaterLevel = LevelManager.PlayerData.WaterLevel / 100.0f;
            // WaterLevel is divided by 100, so 50 with the default range gives 0 + 102 * 0.5 = 51.
            float targetLevel = MinimumWaterLevel + 
                ((MaximumWaterLevel - MinimumWaterLevel) * normalizedWaterLevel);

            //move water towards the target level
            Position.Y += 0.01f * (targetLevel - Position.Y);

            // Rebuilt after the easing step above, which moves Y a tenth of a hundredth... rather
            // 1% of the remaining gap per Update; starting at 0 with a target of 51, the first
            // step is 0.51.
            mWorld = Matrix.CreateTranslation(Position);
        }

        /*******************************************************************
         *DrawRefractionMap
         * -------------
         *Draw what is under the water to a texture so it can be indexed and refracted
        *******************************************************************/
        public void DrawRefractionMap(GameTime gameTime)
        {
            Game.GraphicsDevice.SetRenderTarget(0, RefractionRenderTarget);
            // Clearing to WaterColor with depth 1 leaves empty areas in the water colour.
            Game.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, WaterColor, 1.0f, 1);

            // The flag is set only for this Draw3D pass and cleared straight after, so normal
            // drawing is not clipped.
            Game.ClipUnderWater = true;

            //draw scene without reflection
            StateManager.Draw3D(gameTime);
            Game.ClipUnderWater = false;
            // The target is unset before GetTexture, the order XNA needs before a target's
            // contents can be read.
            Game.GraphicsDevice.SetRenderTarget(0, null);
            RefractionTexture = RefractionRenderTarget.GetTexture();
        }

        public void Draw()
        {
            //draw mesh
            foreach (ModelMesh mesh in Model.Meshes)
            {
                // Every named parameter must exist in the effect; a missing name makes the indexer
                // return null, and SetValue then throws.
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["WaveSpeeds"].SetValue(WaveSpeeds);
                    effect.Parameters["WaveHeights"].SetValue(WaveHeights);
                    effect.Parameters["WaveLengths"].SetValue(WaveLengths);

                    effect.Parameters["WaveDirection0"].SetValue(WaveDirections[0]);
                    effect.Parameters["WaveDirection1"].SetValue(WaveDirections[1]);
                    effect.Parameters["WaveDirection2"].SetValue(WaveDirections[2]);
                    effect.Parameters["WaveDirection3"].SetValue(WaveDirections[3]);

                    effect.Parameters["Time"].SetValue(VertexAnimationTime);

                    // Set normal map and wave map offset
                    effect.Parameters["WaveMap0"].SetValue(mWaveMap0); // normal map 0
                    effect.Parameters["WaveMap1"].SetValue(mWaveMap1); // normal map 1
                    effect.Parameters["TexScale"].SetValue(TexScale); // texture scale
                    
                    effect.Parameters["WaterColor"].SetValue(WaterColor); 

                    // Set transformations
                    effect.Parameters["World"].SetValue(mWorld);
                    // mWorld is a pure translation, so its inverse is the same translation
                    // negated.
                    effect.Parameters["WorldInverse"].SetValue(Matrix.Invert(mWorld));
                    effect.Parameters["ViewProjection"].SetValue(Renderer.ViewProjection);

                    // Set the refraction map
                    if (RefractionTexture != null)
                        effect.Parameters["RefractMap"].SetValue(RefractionTexture);

                    // Specify wave map offsets and camera/light positions
                    effect.Parameters["WaveMapOffset0"].SetValue(WaveMapOffset0);
                    effect.Parameters["WaveMapOffset1"].SetValue(WaveMapOffset1);
                    effect.Parameters["CameraPosition"].SetValue(Renderer.CameraPosition);
                    effect.Parameters["LightPosition0"].SetValue(Renderer.LightPosition[0]);
                    effect.Parameters["LightPosition1"].SetValue(Renderer.LightPosition[1]);
                }
                // Drawn only after all of its effects have their parameters.
                mesh.Draw();
            }
        }
    }
}
