/*
 * Provides the base class for game screens: the constructor sizes the state to the preferred back
 * buffer and leaves it hidden with input inactive. Enter and Show record the state it came from,
 * and Show and Hide switch input on and off while leaving RenderStatus untouched. Update advances
 * a shared Time value, and DrawSelectGlow lets subclasses redraw an object's "graphic" mesh.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace Paipa
{
    public class GameState
    {
        protected Game1 Game;

        public Vector2 position = new Vector2(0.0f, 0.0f);
        public Vector2 dimension = new Vector2(800.0f, 600.0f);

        public EGameStateRenderStatus RenderStatus;
        public EGameStateInputStatus InputStatus;

        public bool Paused;

        public float alpha = 0.5f;
        public float Time;

        private bool bForward = true;

        public Rectangle MenuWindow = new Rectangle(13, 2, 5, 3);

        public EStates FromState;

        public GameState(Game1 game)
        {
            Game = game;
            // Overrides the 800 by 600 default with the preferred back buffer size, so a state
            // must be built after Game.graphics exists.
            dimension.X = Game.graphics.PreferredBackBufferWidth;
            dimension.Y = Game.graphics.PreferredBackBufferHeight;
            RenderStatus = EGameStateRenderStatus.Hidden;
            InputStatus = EGameStateInputStatus.Inactive;
        }

        public virtual void ExitState()
        {

        }

        public virtual void Enter(EStates fromState)
        {
            FromState = fromState;
        }

        public virtual void Hide()
        {
            InputStatus = EGameStateInputStatus.Inactive;
        }

        public virtual void Show(EStates fromState)
        {
            FromState = fromState;
            InputStatus = EGameStateInputStatus.Active;
        }

        public virtual void LoadContent()
        {

        }

        public virtual void LoadContent(SpriteBatch sprite, SpriteFont font, SteamParticleSystem steamParticles, DropsParticleSystem dropsParticles, Random rand)
        {

        }

        public virtual void Update(GameTime gameTime)
        {
            // The local step is separate from the alpha field: Time grows by 0.05 per second, so
            // reaching the 2.0 cap from 0 takes 40 seconds.
            float alpha = 0.05f * (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (bForward)
            {
                Time = Math.Min(2.0f, Time + alpha);
            }

            if (!bForward)
            {
                Time = Math.Max(0, Time - alpha);
            }
        }

        public virtual void HandleInput(GameTime gameTime)
        {

        }

        /// <summary>
        /// Only meshes named "graphic" are drawn, and each of their effects must expose World and
        /// ViewProjection parameters. These are set from the object's world matrix and the shared
        /// Renderer view-projection before the mesh draws. Nothing is drawn for an invisible
        /// object.
        /// </summary>
        public void DrawSelectGlow(GameObject gameobject)
        {
            if (gameobject.Visible)
            {
                foreach (ModelMesh mesh in gameobject.Model.Meshes)
                {
                    if (mesh.Name == "graphic")
                    {
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(gameobject.World);
                            effect.Parameters["ViewProjection"].SetValue(Renderer.ViewProjection);
   
                        }
                        mesh.Draw();
                    }
                }
            }
        }

        public virtual void Draw3D(GameTime gameTime)
        {

        }

        public virtual void Draw2D(GameTime gameTime)
        {

        }

    }
}
