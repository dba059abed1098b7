// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework): not XNA itself; holds only what this game calls.
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Fixed-step game loop. The first Tick makes the device, calls Initialize and OnActivated; every Tick then
    /// runs one frame of 1/60 s: input commands, Update, Draw, SpriteBatch.EndFrame. Run repeats Tick in real time.
    /// </summary>
    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(166667);

        internal GraphicsDeviceManager graphicsDeviceManager;
        GraphicsDevice graphicsDevice;
        bool started, initialized, contentLoaded, exitRequested, disposed;
        bool active = true;
        TimeSpan totalGameTime = TimeSpan.Zero;

        public Game()
        {
            Content = new ContentManager();
            Components = new GameComponentCollection(this);
        }

        public ContentManager Content { get; set; }
        public GameComponentCollection Components { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsDevice; } }
        public bool IsActive { get { return active; } }

        internal bool IsInitialized { get { return initialized; } }

        public void Run()
        {
            InputCommands.StartReader();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            while (true)
            {
                Tick();
                if (exitRequested || InputCommands.InputFinished)
                    return;
                next += Step;
                TimeSpan now = clock.Elapsed;
                if (next > now)
                    Thread.Sleep(next - now);
                else
                    next = now;
            }
        }

        public void Tick()
        {
            if (!started)
            {
                started = true;
                int width = graphicsDeviceManager != null ? graphicsDeviceManager.PreferredBackBufferWidth : 800;
                int height = graphicsDeviceManager != null ? graphicsDeviceManager.PreferredBackBufferHeight : 600;
                graphicsDevice = new GraphicsDevice(width, height);
                Initialize();
                active = true;
                OnActivated(this, EventArgs.Empty);
            }

            InputCommands.AdvanceFrame(this);
            GameTime gameTime = new GameTime(totalGameTime, Step);
            Update(gameTime);
            Draw(gameTime);
            SpriteBatch.EndFrame(totalGameTime);
            totalGameTime += Step;
        }

        public void Exit() { exitRequested = true; }

        internal void SetActive(bool value)
        {
            if (value == active)
                return;
            active = value;
            if (value)
                OnActivated(this, EventArgs.Empty);
            else
                OnDeactivated(this, EventArgs.Empty);
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components.Snapshot())
                component.Initialize();
            initialized = true;
            LoadContent();
            contentLoaded = true;
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (IGameComponent component in Components.Snapshot())
            {
                GameComponent updateable = component as GameComponent;
                if (updateable != null && updateable.Enabled)
                    updateable.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime) { }
        protected virtual void OnActivated(object sender, EventArgs args) { }
        protected virtual void OnDeactivated(object sender, EventArgs args) { }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            if (contentLoaded)
            {
                contentLoaded = false;
                UnloadContent();
            }
        }
    }
}
