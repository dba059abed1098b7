using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        // Resources for drawing.
        public GraphicsDeviceManager graphics;

        public SpriteBatch sprite;
        public Dictionary<Buttons, Texture2D> mapButtonTextures;
        public ParticleSystem steamParticles;
        public ParticleSystem dropsParticles;
        public ParticleSystem sparksParticles;
        public ParticleSystem bubblesParticles;
        public ParticleSystem dustParticles;
        public Random Rand = new Random();
        public Board dekoBoard;
        public Water Water;
        public int FramesPerSecond;
        public int framesCounter;

        public InstancedModel PipeModel;
        public InstancedModel AngleModel;
        public InstancedModel connModelLeft;
        public InstancedModel connModelRight;

        public bool ClipUnderWater = true;
       

        public PlayerIndex ControllingPlayer;
        public GameObject WallMiddle;
        public GameObject WallLeft;
        public GameObject WallRight;
        public GameObject WallBack;

        public GameObject WallMiddleDirt;
        public GameObject WallLeftDirt;
        public GameObject WallRightDirt;

        public GameObject WallRightEdge;
        public GameObject WallLeftEdge;

        public GameObject Pegel;

        public bool GameIsActive = false;

        public bool SimulateTrialMode = false;

        public Timer fpsTimer = new Timer(1.0f);

        public Vector4 lightColor = new Vector4(1, 1, 1, 1);
        public Vector4 ambientLightColor = new Vector4(0.2f, 0.2f, 0.2f, 1);
        public float specularPower = 4;




        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Simulated trial is switched off in the Guide, so IsTrialMode reports the real
            // license state.
            SetTrialMode(false);
            // PleaseSignIn centers its dialog from these preferred sizes.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            ControllingPlayer = PlayerIndex.One;

            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            // Storage device changes are handled by StorageManager.
            StorageDevice.DeviceChanged += new EventHandler<EventArgs>(StorageManager.StorageDevice_Changed);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Game Components

            // Setup our input system
            InputManager.Initialize(this);

            // Initialize the state management system
            StateManager.Initialize(this);

            // Initialize the level management system
            LevelManager.Initialize(this);

            // Initialize rendering helper
            Renderer.Initialize(this);

            // Initialize text manager
            TextManager.Initialize(this);

            // Initialize color manager
            ColorManager.Initialize();

            // Initialize animation manager
            AnimationManager.Initialize(this);

            // Initialize score display class
            ScoreDisplay.Initialize(this);

            // Initialize tutorial system
            Tutorial.Initialize(this);

            // Initialize audio manager
            AudioManager.Initialize(this);

            // Initialize storage manager
            StorageManager.Initialize();

            // Add XNA GamerServices
            Components.Add(new GamerServicesComponent(this));

            // Adds the XNA highscore component
            Components.Add(new HighscoreComponent(this, null, "PaipaGame"));

            // Components are added before base.Initialize so they get initialized. base.Initialize
            // also calls LoadContent.
            base.Initialize();
        }

        public void SetTrialMode(bool _bTrial)
        {
            // set trial mode for the Guide
            Guide.SimulateTrialMode = _bTrial;
        }

        public bool IsTrialMode()
        {
            // Check if game is in trial mode
            return Guide.IsTrialMode;
        }

        // Event listener for signed in gamers
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
        }

        // Event listener for signed out gamers
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Only a sign-out by the controlling player during Singleplayer leads to the SignedOut
            // state. Sign-outs by other players, or during other states, are ignored.
            if (ControllingPlayer == e.Gamer.PlayerIndex && StateManager.GetCurrentState() == EStates.Singleplayer)
            {
                StateManager.SwitchState(EStates.Singleplayer, EStates.SignedOut);
            }
        }

        protected override void OnActivated(object sender, EventArgs args)
        {
            base.OnActivated(sender, args);
            AudioManager.Pause(false);
        }

        protected override void OnDeactivated(object sender, EventArgs args)
        {
            base.OnDeactivated(sender, args);
            // Stopping the rumble keeps the pad from vibrating while the game is in the
            // background.
            AudioManager.Pause(true);
            InputManager.StopVibration(ControllingPlayer);
        }

        public void ShowMarketplace()
        {
            // Nothing happens outside trial mode.
            if (IsTrialMode() == true)
            {
                // we try to show the marketplace if the player has signed
                // in with a profile which allows purchased content
                bool privileged = false;
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    // Only the controlling player's profile is checked for purchase rights.
                    if (StateManager.Game.ControllingPlayer == gamer.PlayerIndex)
                    {
                        GamerPrivileges privileges = gamer.Privileges;
                        if (privileges.AllowPurchaseContent)
                        {
                            //show the marketplace
                            Guide.ShowMarketplace(ControllingPlayer);
                            privileged = true;
                        }
                    }
                }
                // if noone with sufficient privileges is signed in we display
                // the sign in guide
                if (privileged == false)
                {
                    // This shows the sign-in guide with one pane, limited to online profiles.
                    Guide.ShowSignIn(1, true);
                }
            }
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            sprite = new SpriteBatch(GraphicsDevice);

            // Load 2D content
            TextManager.LoadContent(sprite);
            Renderer.LoadContent(sprite);

            // load controll button icons
            mapButtonTextures = new Dictionary<Buttons, Texture2D>();
            // Only these six buttons have icons, so indexing the dictionary with any other button
            // throws.
            mapButtonTextures.Add(Buttons.A, Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonA"));
            mapButtonTextures.Add(Buttons.B, Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonB"));
            mapButtonTextures.Add(Buttons.X, Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonX"));
            mapButtonTextures.Add(Buttons.Y, Content.Load<Texture2D>("Textures//Buttons//xboxControllerButtonY"));
            mapButtonTextures.Add(Buttons.LeftStick, Content.Load<Texture2D>("Textures//Buttons//xboxControllerLeftThumbstick"));
            mapButtonTextures.Add(Buttons.Start, Content.Load<Texture2D>("Textures//Buttons//xboxControllerStart"));

            // Setup the steam particle system.
            steamParticles = new SteamParticleSystem(this);
            // Each particle system is initialized and loaded here by hand, and is driven from
            // Update below.
            steamParticles.Initialize();
            steamParticles.LoadContent();
            // Setup the water drop particle system.
            dropsParticles = new DropsParticleSystem(this);
            dropsParticles.Initialize();
            dropsParticles.LoadContent();
            sparksParticles = new SparksParticleSystem(this);
            sparksParticles.Initialize();
            sparksParticles.LoadContent();
            bubblesParticles = new BubblesParticleSystem(this);
            bubblesParticles.Initialize();
            bubblesParticles.LoadContent();
            dustParticles = new DustParticleSystem(this);
            dustParticles.Initialize();
            dustParticles.LoadContent();

            // Load audio content
            AudioManager.LoadContent();

            // Add states to state manager
            // Rest is done inside the LoadContent function of game states
            StateManager.AddState(EStates.Label);
            StateManager.AddState(EStates.Intro);
            StateManager.AddState(EStates.MainMenu);
            StateManager.AddState(EStates.Singleplayer);
            StateManager.AddState(EStates.OptionsMenu);
            StateManager.AddState(EStates.GameMenu);
            StateManager.AddState(EStates.HelpMenu);
            StateManager.AddState(EStates.Scoreboard);
            StateManager.AddState(EStates.ExitScreen);
            StateManager.AddState(EStates.ConnectController);
            StateManager.AddState(EStates.Credits);
            StateManager.AddState(EStates.JoinIn);
            StateManager.AddState(EStates.GameOver);
            StateManager.AddState(EStates.SignedOut);

            // Inform the state manager that we are starting the first state (which is Label)
            // This creates the illustion of a label... we have to tell the state 
            // manager that it is not exiting the state.
            StateManager.ExitingState = true;
            StateManager.FadeOut = false;

            // --- create deko board
            dekoBoard = new Board(this, PlayerIndex.One, Vector3.Zero, 0, 0, 13.5f, 1f, Rand, null, null, null, null, null);
            dekoBoard.LoadContent();
            // The grid size is set after LoadContent. The fill loop below and PleaseSignIn's
            // MenuWindow both rely on these 16×9 values.
            dekoBoard.ColPipes = 16;
            dekoBoard.RowPipes = 9;
            dekoBoard.BoardPosition.X = 0;
            dekoBoard.BoardPosition.Y = 0;
            dekoBoard.SelectBox.Visible = true;
            dekoBoard.SelectBox.Scale = 0.5f;
            dekoBoard.SelectBox.SetWorldMatrix();
            dekoBoard.SelectGlow.Visible = true;
            dekoBoard.SelectGlow.Scale = 0.5f;
            dekoBoard.SelectGlow.SetWorldMatrix();



            // This fills the 16×9 backdrop grid with straight and angle pieces at even odds.
            // Rand.Next(2) only returns 0 or 1, so the switch covers every case.
            for (int c = 0; c < dekoBoard.ColPipes; c++)
            {
                for (int r = 0; r < dekoBoard.RowPipes; r++)
                {
                    int pieceKind = Rand.Next(2);
                    switch (pieceKind)
                    {
                        case 0:
                            dekoBoard.AddDekoPiece(EPipeType.Pipe, c, r, 0.0f, Vector3.Zero, true, 1);
                            break;
                        case 1:
                            dekoBoard.AddDekoPiece(EPipeType.Angle, c, r, 0.0f, Vector3.Zero, true, 1);
                            break;
                    }

                }
            }

            foreach (Piece dekoPiece in dekoBoard.dekoPieces)
            {
                // A fresh Timer reports finished because its Resttime is 0. Restarting here stops
                // every piece from turning on the first frame. The first turn comes after each
                // piece's existing DefaultTime, and random periods only begin after that.
                dekoPiece.animatedRotationTimer.RestartTimer();
            }

            // --- Create Water Class
            Water = new Water(this);
            Water.Model = Content.Load<Model>("Models//water");
            Water.mWaveMap0 = Content.Load<Texture2D>("Models//wave0");
            Water.mWaveMap1 = Content.Load<Texture2D>("Models//wave1");
            
            //--- initialize instanced items
            PipeModel = Content.Load<InstancedModel>("Models//pipeA");
            PipeModel.Initialize(GraphicsDevice);
            AngleModel = Content.Load<InstancedModel>("Models//angleA");
            AngleModel.Initialize(GraphicsDevice);
            connModelLeft = Content.Load<InstancedModel>("Models//connectorLeft");
            connModelLeft.Initialize(GraphicsDevice);
            connModelRight = Content.Load<InstancedModel>("Models//connectorRight");
            connModelRight.Initialize(GraphicsDevice);


            {
                float scaleA = 0.13f;
                Vector3 transVecA = new Vector3(-15, 27f, 0);

                WallBack = new GameObject();
                WallBack.Scale = scaleA;
                WallBack.Position = transVecA;
                WallBack.Model = Content.Load<Model>("Models//Wall_Back");
                WallBack.SetWorldMatrix();

                WallMiddle = new GameObject();
                WallMiddle.Scale = scaleA;
                WallMiddle.Position = transVecA;
                WallMiddle.Model = Content.Load<Model>("Models//Wall_Middle");
                WallMiddle.SetWorldMatrix();

                WallLeft = new GameObject();
                WallLeft.Scale = scaleA;
                WallLeft.Position = transVecA;
                WallLeft.Model = Content.Load<Model>("Models//Wall_Left");

                WallRight = new GameObject();
                WallRight.Scale = scaleA;
                WallRight.Position = transVecA;
                WallRight.Model = Content.Load<Model>("Models//Wall_Right");

                WallMiddleDirt = new GameObject();
                WallMiddleDirt.Scale = scaleA;
                WallMiddleDirt.Position = transVecA;
                WallMiddleDirt.Model = Content.Load<Model>("Models//Wall_Middle_Dirt");

                WallLeftDirt = new GameObject();
                WallLeftDirt.Scale = scaleA;
                WallLeftDirt.Position = transVecA;
                WallLeftDirt.Model = Content.Load<Model>("Models//Wall_Left_Dirt");

                WallRightDirt = new GameObject();
                WallRightDirt.Scale = scaleA;
                WallRightDirt.Position = transVecA;
                WallRightDirt.Model = Content.Load<Model>("Models//Wall_Right_Dirt");

                WallLeftEdge = new GameObject();
                WallLeftEdge.Scale = scaleA;
                WallLeftEdge.Position = transVecA;
                WallLeftEdge.Model = Content.Load<Model>("Models//Wall_Left_Edge");

                WallRightEdge = new GameObject();
                WallRightEdge.Scale = scaleA;
                WallRightEdge.Position = transVecA;
                WallRightEdge.Model = Content.Load<Model>("Models//Wall_Right_Edge");


                Pegel = new GameObject();
                Pegel.Scale = scaleA;
                Pegel.Position = transVecA;
                Pegel.Model = Content.Load<Model>("Models//Pegel");
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            // Check if game is running in foreground (not paused!)
            if (base.IsActive)
            {
                // Update the state manager
                StateManager.Update(gameTime);

                // Get tick summary
                InputManager.Update(gameTime);

                // Update all timers
                TimerManager.Update(gameTime);

                // Update all animations
                AnimationManager.Update(gameTime);

                // Update score display
                ScoreDisplay.Update(gameTime);

                // Update render list
                Renderer.Update(gameTime);

                // Update tutorial
                Tutorial.Update(gameTime);

                // Update audio manager
                AudioManager.Update(gameTime);

                // Update storage manager
                StorageManager.Update(gameTime);



                // The backdrop only animates outside Singleplayer. During play the transform lists
                // keep whatever they held on the last frame before play started.
                if (StateManager.GetCurrentState() != EStates.Singleplayer)
                {
                    //Update DekoBoard
                    dekoBoard.PipeTransforms.Clear();
                    dekoBoard.PipeInverseTransforms.Clear();
                    dekoBoard.AngleTransforms.Clear();
                    dekoBoard.AngleInverseTransforms.Clear();

                    foreach (Piece p in dekoBoard.dekoPieces)
                    {
                        if (p != null)
                        {
                            // When a piece's timer runs out, it turns one step left or right with
                            // equal chance and the timer is re-armed.
                            if (p.animatedRotationTimer.HasFinished())
                            {
                                if (Rand.Next(2) == 0)
                                {
                                    p.RotateRight();
                                }
                                else { p.RotateLeft(); }


                                // Each piece draws a new rotation period of 5 to 10 seconds. For
                                // example, NextDouble 0.4 gives 5 * 1.4 = 7 s. The periods differ
                                // per piece, so the pieces do not all turn in step.
                                p.animatedRotationTimer.DefaultTime = 5 * (1.0f + (float)Rand.NextDouble());
                                p.animatedRotationTimer.RestartTimer();

                            }
                            p.animatedRotationTimer.Update(gameTime);


                            p.Update(gameTime);

                            GameState gameState = StateManager.GetState(StateManager.GetCurrentState());
                            if (gameState != null)
                            {
                                // Only pieces outside the current state's MenuWindow get instance
                                // transforms, so no backdrop pipes are drawn behind an open menu.
                                // The bounds are inclusive: a 16×9 window at (0,0) hides raster X
                                // 0..16 and Y 0..9, which is every piece. A 0×0 window at (0,0)
                                // still hides the piece at raster (0,0).
                                if (p.rasterPosition.X < gameState.MenuWindow.X ||
                                p.rasterPosition.X > gameState.MenuWindow.X + gameState.MenuWindow.Width ||
                                p.rasterPosition.Y < gameState.MenuWindow.Y ||
                                p.rasterPosition.Y > gameState.MenuWindow.Y + gameState.MenuWindow.Height)
                                {

                                    switch (p.PipeType)
                                    {
                                        case EPipeType.Pipe:
                                            dekoBoard.PipeTransforms.Add(p.World);
                                            dekoBoard.PipeInverseTransforms.Add(Matrix.Invert(p.World));
                                            break;
                                        case EPipeType.Angle:
                                            dekoBoard.AngleTransforms.Add(p.World);
                                            dekoBoard.AngleInverseTransforms.Add(Matrix.Invert(p.World));
                                            break;
                                    }
                                }
                            }
                        }
                    }//---end dekoBoard update

                }

                // Update water component
                Water.Update(gameTime);

            }


            // The particle systems update even while the window is inactive, unlike the managers
            // above. The camera is set first so that each system simulates against the current
            // view and projection.
            steamParticles.SetCamera(Renderer.CameraViewMat, Renderer.CameraProjMat);
            steamParticles.Update(gameTime);

            dropsParticles.SetCamera(Renderer.CameraViewMat, Renderer.CameraProjMat);
            dropsParticles.Update(gameTime);

            sparksParticles.SetCamera(Renderer.CameraViewMat, Renderer.CameraProjMat);
            sparksParticles.Update(gameTime);

            bubblesParticles.SetCamera(Renderer.CameraViewMat, Renderer.CameraProjMat);
            bubblesParticles.Update(gameTime);

            dustParticles.SetCamera(Renderer.CameraViewMat, Renderer.CameraProjMat);
            dustParticles.Update(gameTime);

            base.Update(gameTime);
        }



        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            //SPECIFICALLY OUTSIDE DRAW

            //FIRST LOOP: Only Shader A
            Water.DrawRefractionMap(gameTime);

            //SECOND LOOP: Only Shader B
            GraphicsDevice.SetRenderTarget(0, Renderer.RenderTarget);
            // The refraction map is rendered before the scene target is bound, because the water
            // pass reads it. The scene target is cleared to white and drawn with depth test and
            // depth writes on.
            GraphicsDevice.Clear(Color.White);
            GraphicsDevice.RenderState.DepthBufferEnable = true;
            GraphicsDevice.RenderState.DepthBufferWriteEnable = true;

            Water.Draw();
            // The water goes into the scene target first. ClipUnderWater is then cleared before
            // the state's 3D geometry is drawn.
            ClipUnderWater = false;
            StateManager.Draw3D(gameTime);

            // The scene target has to be unbound before GetTexture can read it in the post passes
            // below.
            GraphicsDevice.SetRenderTarget(0, null);
            Renderer.DrawGlow(Renderer.GlowTarget);

            // Each combine writes back into RenderTarget, so the passes stack up: blur works on
            // the glowed image, and bloom works on the glowed, blurred image. Reordering these
            // calls changes the final look.
            Renderer.GlowCombine(Renderer.RenderTarget.GetTexture(), Renderer.GlowTarget.GetTexture(), Renderer.RenderTarget);
            Renderer.DrawBlur(Renderer.RenderTarget.GetTexture(), Renderer.BlurTarget);
            Renderer.BlurCombine(Renderer.RenderTarget.GetTexture(), Renderer.BlurTarget.GetTexture(), Renderer.RenderTarget);
            Renderer.DrawBloom(Renderer.RenderTarget.GetTexture(), Renderer.BloomTarget);
            Renderer.BloomCombine(Renderer.RenderTarget.GetTexture(), Renderer.BloomTarget.GetTexture(), Renderer.RenderTarget);

            // Draw RenderTarget
            sprite.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            // The finished scene is stretched over BackBufferRectangle with blending off. The 2D
            // state layer is drawn afterwards, so HUD and menus are not post-processed.
            sprite.Draw(Renderer.RenderTarget.GetTexture(), Renderer.BackBufferRectangle, Color.White);

            sprite.End();


            // Draw 2D objects of game states
            StateManager.Draw2D(gameTime);

            // Count all frames
            framesCounter++;

            // Update frame timer
            fpsTimer.Update(gameTime);

            // Count all frames within 1 second
            // Set frames counter to zero!
            if (fpsTimer.HasFinished())
            {
                // Frames are counted in Draw, so this is the number of rendered frames per
                // fpsTimer period of 1 s of game time. For example, 60 draws before the timer
                // expires gives 60.
                FramesPerSecond = framesCounter;
                framesCounter = 0;
                fpsTimer.RestartTimer();
            }
        }
        

        public Vector3 GetScreenPosition(Vector3 pos)
        {
            // The world matrix is identity, so pos must already be in world space. The result has
            // X and Y in viewport pixels and Z as depth from 0 to 1.
            return this.GraphicsDevice.Viewport.Project(pos, Renderer.CameraProjMat, Renderer.CameraViewMat, Matrix.Identity);
        }

        public Vector3 Get3DPosition(int posX, int posY)
        {
            // Declare some vectors
            Vector3 source = new Vector3(posX, posY, 0);
            // Unprojecting the same pixel at depth 0 (near plane) and depth 1 (far plane) gives
            // two points on the pick ray.
            Vector3 destination = new Vector3(posX, posY, 1.0f);
            Matrix translationMatrix = Matrix.CreateTranslation(0, 0, 0);

            // Project them into view and projection space
            Vector3 sourceInWorld = GraphicsDevice.Viewport.Unproject(source, Renderer.CameraProjMat, Renderer.CameraViewMat, translationMatrix);
            Vector3 destInWorld = GraphicsDevice.Viewport.Unproject(destination, Renderer.CameraProjMat, Renderer.CameraViewMat, translationMatrix);

            // Take the vector v from source to destination, normalize and 
            // then calculate the ray between source and destination
            Vector3 direction = destInWorld - sourceInWorld;
            // The direction is normalized so that the Intersects distance is in world units and
            // source + direction * t lands exactly on the plane.
            direction.Normalize();

            Ray r = new Ray(sourceInWorld, direction);

            // To hit the xy plane we should create the XY plane
            Plane p = new Plane(0f, 0, 1.0f, 0);

            float? intersectionResult = r.Intersects(p);
            if (intersectionResult.HasValue)
            {
                return sourceInWorld + direction * intersectionResult.Value;
            }

            // A miss returns Vector3.Zero, which callers cannot tell apart from a real hit at the
            // origin.
            return Vector3.Zero;
        }
    }
}
