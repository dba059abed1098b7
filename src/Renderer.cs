using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    /// <summary>
    /// Static rendering helper: the camera, the scene lights, the alarm light, the shared 2D
    /// textures, and the post passes (glow, blur, bloom) that Game1.Draw runs over the scene.
    /// </summary>
    public static class Renderer
    {
        public static Game1 Game;
        public static SpriteBatch Sprite;
        public static Rectangle BackBufferRectangle;

        // Camera
        public static Vector3 CameraPosition;
        public static Matrix CameraViewMat;
        public static Matrix CameraProjMat;
        public static Matrix ViewProjection;

        // Scene lights; PlayState eases light 0 towards LightNewPosition.
        public static Vector3[] LightPosition = new Vector3[] { new Vector3(-60, 100, 80), new Vector3(60, 10, 80) };
        public static Vector3[] LightNewPosition = new Vector3[] { new Vector3(-60, 100, 80), new Vector3(60, 10, 80) };

        // Alarm light above the board, pulsing while the water is too high.
        public static Vector3 AlarmLightPosition = new Vector3(0, 130, 60);
        public static Color AlarmLightColor = Color.Red;
        public static bool AlarmActive;
        public static bool AlarmTurnOff;
        public static float AlarmPulse;
        public static float TotalPulseTime = 1.0f;
        private static float AlarmTime;

        // BlurDirection 1 blurs in, -1 blurs out, 0 holds BlurIntensity.
        public static float BlurIntensity;
        public static int BlurDirection;
        private const float BlurTime = 0.5f;

        // GlowDirection 1 makes the glow rise over a second, as long as a row's glow timer runs.
        public static float GlowPulse;
        public static int GlowDirection;

        private const float BloomThreshold = 0.6f;
        private const float BloomIntensity = 0.5f;

        // Textures
        public static Texture2D AButton;
        public static Texture2D BButton;
        public static Texture2D XButton;
        public static Texture2D YButton;
        public static Texture2D SmallPopup;
        public static Texture2D MediumPopup;
        public static Texture2D BigPopup;
        public static Dictionary<ETools, Texture2D> ToolTextures = new Dictionary<ETools, Texture2D>();

        // Post passes
        private static Effect GlowEffect;
        private static Effect BlurEffect;
        private static Effect BloomEffect;
        private static Effect CombineEffect;

        public static RenderTarget2D RenderTarget;
        public static RenderTarget2D GlowTarget;
        public static RenderTarget2D BlurTarget;
        public static RenderTarget2D BloomTarget;

        public static void Initialize(Game1 game)
        {
            Game = game;

            PresentationParameters pp = Game.GraphicsDevice.PresentationParameters;
            BackBufferRectangle = new Rectangle(0, 0, pp.BackBufferWidth, pp.BackBufferHeight);

            // The camera looks at the centre of the 16x9 backdrop grid (cells of 13.5 units, rows
            // from Y = 0 to 108) from 174 units in front; with a 45 degree field of view the grid
            // fills the screen and a state's MenuWindow cells lie behind its menu.
            CameraPosition = new Vector3(0, 54, 174);
            CameraViewMat = Matrix.CreateLookAt(CameraPosition, new Vector3(0, 54, 0), Vector3.Up);
            CameraProjMat = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                (float)pp.BackBufferWidth / pp.BackBufferHeight, 1.0f, 1000.0f);
            ViewProjection = CameraViewMat * CameraProjMat;
        }

        public static void LoadContent(SpriteBatch sprite)
        {
            Sprite = sprite;

            AButton = Game.Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonA");
            BButton = Game.Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonB");
            XButton = Game.Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonX");
            YButton = Game.Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonY");

            SmallPopup = Game.Content.Load<Texture2D>("Textures//Popups//SmallPopup");
            MediumPopup = Game.Content.Load<Texture2D>("Textures//Popups//MediumPopup");
            BigPopup = Game.Content.Load<Texture2D>("Textures//Popups//BigPopup");

            ToolTextures[ETools.Lube] = Game.Content.Load<Texture2D>("Textures//Tools//Lube");
            ToolTextures[ETools.Hammer] = Game.Content.Load<Texture2D>("Textures//Tools//Hammer");
            ToolTextures[ETools.Wrench] = Game.Content.Load<Texture2D>("Textures//Tools//Wrench");
            ToolTextures[ETools.Cloth] = Game.Content.Load<Texture2D>("Textures//Tools//Cloth");

            GlowEffect = Game.Content.Load<Effect>("Effects//Glow");
            BlurEffect = Game.Content.Load<Effect>("Effects//Blur");
            BloomEffect = Game.Content.Load<Effect>("Effects//Bloom");
            CombineEffect = Game.Content.Load<Effect>("Effects//Combine");

            // The targets match the back buffer, like the water's refraction target; the scene
            // target is drawn with the depth buffer, so its multisampling has to match it.
            RenderTarget = CreateTarget();
            GlowTarget = CreateTarget();
            BlurTarget = CreateTarget();
            BloomTarget = CreateTarget();
        }

        private static RenderTarget2D CreateTarget()
        {
            PresentationParameters pp = Game.GraphicsDevice.PresentationParameters;
            return new RenderTarget2D(Game.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1,
                pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);
        }

        public static void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            BlurIntensity = MathHelper.Clamp(BlurIntensity + BlurDirection * elapsed / BlurTime, 0.0f, 1.0f);
            GlowPulse = MathHelper.Clamp(GlowPulse + GlowDirection * elapsed, 0.0f, 1.0f);

            if (AlarmTurnOff)
            {
                // The pulse fades out at the pace of one pulse before the alarm ends; LevelManager
                // asks every frame while the water is low, which costs nothing once it is off.
                AlarmPulse -= elapsed / TotalPulseTime;
                if (AlarmPulse <= 0.0f)
                {
                    AlarmPulse = 0.0f;
                    AlarmTime = 0.0f;
                    AlarmActive = false;
                    AlarmTurnOff = false;
                }
            }
            else if (AlarmActive)
            {
                // One pulse from 0 up to 1 and back every TotalPulseTime seconds.
                AlarmTime = (AlarmTime + elapsed) % TotalPulseTime;
                AlarmPulse = (float)Math.Sin(MathHelper.Pi * AlarmTime / TotalPulseTime);
            }
        }

        /// <summary>
        /// Draws texture over the whole of target through effect's passes.
        /// </summary>
        private static void DrawPass(Effect effect, Texture2D texture, RenderTarget2D target)
        {
            Game.GraphicsDevice.SetRenderTarget(0, target);

            // Immediate mode sets the sprite states at Begin, so the pass's pixel shader replaces
            // the sprite one for the draw.
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                Sprite.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
                pass.Begin();
                Sprite.Draw(texture, BackBufferRectangle, Color.White);
                Sprite.End();
                pass.End();
            }
            effect.End();

            // Unbinding resolves the target, so GetTexture can read it in the next pass.
            Game.GraphicsDevice.SetRenderTarget(0, null);
        }

        /// <summary>
        /// Combines base and overlay: base * BaseIntensity + overlay * OverlayIntensity.
        /// </summary>
        private static void Combine(Texture2D baseTexture, Texture2D overlay, float baseIntensity,
            float overlayIntensity, RenderTarget2D target)
        {
            CombineEffect.Parameters["OverlayTexture"].SetValue(overlay);
            CombineEffect.Parameters["BaseIntensity"].SetValue(baseIntensity);
            CombineEffect.Parameters["OverlayIntensity"].SetValue(overlayIntensity);
            DrawPass(CombineEffect, baseTexture, target);
        }

        /// <summary>
        /// Takes the glowing parts of the scene in RenderTarget, scaled by GlowPulse.
        /// </summary>
        public static void DrawGlow(RenderTarget2D target)
        {
            GlowEffect.Parameters["GlowPulse"].SetValue(GlowPulse);
            DrawPass(GlowEffect, RenderTarget.GetTexture(), target);
        }

        public static void GlowCombine(Texture2D scene, Texture2D glow, RenderTarget2D target)
        {
            Combine(scene, glow, 1.0f, GlowPulse, target);
        }

        public static void DrawBlur(Texture2D scene, RenderTarget2D target)
        {
            BlurEffect.Parameters["BlurIntensity"].SetValue(BlurIntensity);
            BlurEffect.Parameters["TexelSize"].SetValue(new Vector2(1.0f / BackBufferRectangle.Width, 1.0f / BackBufferRectangle.Height));
            DrawPass(BlurEffect, scene, target);
        }

        /// <summary>
        /// Fades from the sharp scene to the blurred one as BlurIntensity goes from 0 to 1.
        /// </summary>
        public static void BlurCombine(Texture2D scene, Texture2D blur, RenderTarget2D target)
        {
            Combine(scene, blur, 1.0f - BlurIntensity, BlurIntensity, target);
        }

        public static void DrawBloom(Texture2D scene, RenderTarget2D target)
        {
            BloomEffect.Parameters["BloomThreshold"].SetValue(BloomThreshold);
            BloomEffect.Parameters["TexelSize"].SetValue(new Vector2(1.0f / BackBufferRectangle.Width, 1.0f / BackBufferRectangle.Height));
            DrawPass(BloomEffect, scene, target);
        }

        public static void BloomCombine(Texture2D scene, Texture2D bloom, RenderTarget2D target)
        {
            Combine(scene, bloom, 1.0f, BloomIntensity, target);
        }
    }
}
