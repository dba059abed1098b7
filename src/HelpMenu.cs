/*
 * A "How to Play" popup that pages through thirteen instruction images, with extra pictures and
 * tool animations on some pages. Every page change runs a scale-and-fade animation. Input sets
 * Closing and restarts ScaleAnimationTime at 1, and Update counts it down. When a close finishes,
 * Update steps currentScreen by MoveDirection with wrap-around, then either reopens the popup or,
 * if Exiting is set, leaves for the state it came from. Left/right paging is allowed when the menu
 * was opened from GameMenu, or when it was not opened from Singleplayer and no tutorial game is
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Paipa
{
    class HelpMenu : MenuState
    {
        /// <summary>
        /// Handles returned by AnimationManager.AddAnimation. They stay -1 until the constructor
        /// registers the animations.
        /// </summary>
        public static int LubeAnimation = -1;
        public static int HammerAnimation = -1;
        public static int WrenchAnimation = -1;
        public static int ClothAnimation = -1;

        Vector2 instructionPos = Vector2.Zero;
        Vector2 textPos = Vector2.Zero;

        /// <summary>
        /// Closing chooses the direction of the running animation: true shrinks the popup, false
        /// grows it.
        /// </summary>
        bool Closing = true;
        /// <summary>
        /// Length in seconds of one open or close. Update divides elapsed time by it, so
        /// ScaleAnimationTime runs from 1 down to 0 in 0.15 s.
        /// </summary>
        float ScaleAnimationTotalTime = 0.15f;
        /// <summary>
        /// Size and opacity factor from 0 to 1, derived from ScaleAnimationTime in Update and
        /// applied by every draw call.
        /// </summary>
        float Scale;

        Rectangle instructionRect = new Rectangle();
        Rectangle bkgRect = new Rectangle();

        public Texture2D QueenVictoria;
        public Rectangle QueenVictoriaRect;

        public Texture2D ComboExample;
        public Rectangle ComboExampleRect;

        public Texture2D RecursiveExample;
        public Rectangle RecursiveExampleRect;

        public List<Texture2D> instructions = new List<Texture2D>();
        public int currentScreen;

        /// <summary>
        /// Holds -1, 0 or 1: the page step applied when a close finishes. A value of 0 means no
        /// page turn is pending, and new direction input is only read then.
        /// </summary>
        int MoveDirection;
        float ScaleAnimationTime;
        /// <summary>
        /// Set by B. It makes the next finished close leave the menu instead of reopening.
        /// </summary>
        bool Exiting;

        Color InstructionsBgColor = Color.White;
        Color InstructionsColor = ColorManager.PrimaryColor.Bright;

        public HelpMenu(Game1 _game)
            : base(_game)
        {
            // Throttles paging: a direction is read only after this 0.25 s timer has finished. The
            // timer is ended early whenever IsControlZeroed reports true.
            TimerManager.AddTimer("instruction_move", 0.25f);

            // The demo animations sit at 1.5 times the screen centre's X. For example, a centre X
            // of 640 gives x = 960.
            int x = (int)(1.5f * ScoreDisplay.ScreenCenter.X);
            int y = ScoreDisplay.ScreenCenter.Y;

            LubeAnimation = AnimationManager.AddAnimation(x, y, "Lube", 22, 2f);
            HammerAnimation = AnimationManager.AddAnimation(x, y, "Hammer", 13, 2f);
            WrenchAnimation = AnimationManager.AddAnimation(x, y, "Wrench", 16, 2f);
            ClothAnimation = AnimationManager.AddAnimation(x, y, "Cloth", 16, 2f);
            // All four animations are stopped straight after registration, so none plays until a
            // matching page is shown.
            AnimationManager.StopAll();

            PopupType = MenuState.EPopupType.Big;
        }

        public override void LoadContent()
        {
            bkgRect = new Rectangle(0, 0, Renderer.BigPopup.Width, Renderer.BigPopup.Height);

            // Loads instructions0 through instructions12, thirteen pages in all. The page counter
            // and the wrap-around both use instructions.Count, so a texture added here adds a
            // page.
            for (int i = 0; i <= 12; i++)
            {
                instructions.Add(Game.Content.Load<Texture2D>("Textures\\instructions\\instructions" + i));
            }

            instructionPos.X = Game.graphics.PreferredBackBufferWidth / 2f;
            instructionPos.Y = Game.graphics.PreferredBackBufferHeight / 2f + 50;

            // Most pages are drawn with this rectangle as their source region, so each of them
            // takes the first page's size.
            instructionRect = new Rectangle(0, 0, instructions[0].Width, instructions[0].Height);
            textPos.X = instructionPos.X;
            textPos.Y = instructionPos.Y;

            QueenVictoria = Game.Content.Load<Texture2D>("Textures\\victoria");
            QueenVictoriaRect = new Rectangle(0, 0, QueenVictoria.Width, QueenVictoria.Height);

            ComboExample = Game.Content.Load<Texture2D>("Textures\\combo_example");
            ComboExampleRect = new Rectangle(0, 0, ComboExample.Width, ComboExample.Height);

            RecursiveExample = Game.Content.Load<Texture2D>("Textures\\recursive_example");
            RecursiveExampleRect = new Rectangle(0, 0, RecursiveExample.Width, RecursiveExample.Height);
            base.LoadContent();
        }

        public override void Hide()
        {
            base.Hide();

            InputStatus = EGameStateInputStatus.Inactive;
            RenderStatus = EGameStateRenderStatus.Hidden;
            AnimationManager.StopAll();
        }

        public override void ExitState()
        {
            base.ExitState();
            AnimationManager.StopAll();
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);

            InputStatus = EGameStateInputStatus.Active;
            RenderStatus = EGameStateRenderStatus.Visible;

            // Enter uses a 7 by 2 window at column 4, row 8, whereas Show below uses the whole
            // board.
            MenuWindow.X = 4;
            MenuWindow.Y = 8;
            MenuWindow.Width = 7;
            MenuWindow.Height = 2;

            // Starting at 1 with Closing false plays the opening grow from Scale 0 up to 1.
            ScaleAnimationTime = 1f;
            Closing = false;
            Exiting = false;

            // A running tutorial game opens on the story page; otherwise the menu opens on the
            // controller page.
            if (Tutorial.GameIsRunning)
            {
                currentScreen = Tutorial.STORY_AND_MOTIVATION;
            }
            else
            {
                currentScreen = Tutorial.CONTROLLER_BELEGUNG;
            }

            ShowAbortButton = true;
            ShowContinueButton = false;
            AnimationManager.StopAll();          
        }

        public override void Show(EStates fromState)
        {
            base.Show(fromState);

            InputStatus = EGameStateInputStatus.Active;
            RenderStatus = EGameStateRenderStatus.Visible;

            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;

            ScaleAnimationTime = 1f;
            Closing = false;
            Exiting = false;

            // From GameMenu the pages start at the controller page. From any other state they
            // resume at Tutorial.CurrentPage.
            if (FromState == EStates.GameMenu)
            {
                currentScreen = Tutorial.CONTROLLER_BELEGUNG;
            }
            else
            {
                currentScreen = Tutorial.CurrentPage;
            }
           
            ShowAbortButton = true;
            ShowContinueButton = false;
        }

        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            // B is accepted only once an animation has fully finished. It starts a close with
            // Exiting set, so Update leaves the menu when the shrink completes.
            if (ScaleAnimationTime <= 0)
            {
                if (Tutorial.GameIsRunning)
                {
                    if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B))
                    {
                        AudioManager.PlayCue("menu_back");
                        Exiting = true;
                        ScaleAnimationTime = 1f;
                        Closing = true;
                    }
                }
                else
                {
                    if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B))
                    {
                        AudioManager.PlayCue("menu_back");
                        Exiting = true;
                        ScaleAnimationTime = 1;
                        Closing = true;
                    }
                }
            }

            // This is the same test that shows the page counter in Draw2D, so paging and its
            // on-screen hint come and go together.
            if ((FromState != EStates.Singleplayer && !Tutorial.GameIsRunning) || FromState == EStates.GameMenu)
            {
                if (TimerManager.HasFinished("instruction_move"))
                {
                    TimerManager.RestartTimer("instruction_move");
                    // A new direction is taken only when no page turn is pending. Update resets
                    // MoveDirection to 0 when the following open finishes.
                    if (MoveDirection == 0)
                    {
                        EDirection direction = InputManager.GetDirection(Game.ControllingPlayer);
                        switch (direction)
                        {
                            case EDirection.Left:
                                MoveDirection = -1;
                                AudioManager.PlayCue("menu_move_up");
                                ScaleAnimationTime = 1f;
                                Closing = true;
                                break;
                            case EDirection.Right:
                                MoveDirection = 1;
                                AudioManager.PlayCue("menu_move_up");
                                ScaleAnimationTime = 1f;
                                Closing = true;
                                break;
                        }
                    }
                }
            }

            // Ending the timer here lets the next direction press turn the page at once instead of
            // waiting out the 0.25 s.
            if (InputManager.IsControlZeroed(Game.ControllingPlayer))
                TimerManager.EndTimer("instruction_move");

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            AnimationManager.Update(gameTime);

            if (ScaleAnimationTime > 0)
            {
                // Example: at 60 fps a frame of about 0.0167 s subtracts 0.0167 / 0.15 ≈ 0.111, so
                // a full open or close takes about 9 frames. Math.Max keeps the value from going
                // below 0.
                ScaleAnimationTime = Math.Max(0f, ScaleAnimationTime - (float)gameTime.ElapsedGameTime.TotalSeconds / ScaleAnimationTotalTime);
                // While closing, Scale follows the remaining time down to 0. While opening, it
                // rises towards 1.
                if (Closing)
                    Scale = ScaleAnimationTime;
                else
                    Scale = 1f - ScaleAnimationTime;

                // Alpha follows Scale, so the popup fades as it shrinks. ScaleAnimationTime stops at
                // 0, so the last frame ends on a Scale of exactly 0 or 1.
                InstructionsBgColor.A = InstructionsColor.A = (byte)(255 * Scale);

                IntPosition demoPosition = new Paipa.IntPosition();

                // Opened from Singleplayer, the demos stay at the fixed 1.5 times centre X.
                // Otherwise they slide out from the centre as Scale grows; for example, Scale 0.5
                // with centre X 640 gives 640 + 0.5 × 320 = 800.
                if (FromState == EStates.Singleplayer)
                {
                    demoPosition.X = (int)(ScoreDisplay.ScreenCenter.X + (1.5f * ScoreDisplay.ScreenCenter.X - ScoreDisplay.ScreenCenter.X));
                    demoPosition.Y = ScoreDisplay.ScreenCenter.Y;
                }
                else
                {
                    demoPosition.X = (int)(ScoreDisplay.ScreenCenter.X + (Scale * (1.5f * ScoreDisplay.ScreenCenter.X - ScoreDisplay.ScreenCenter.X)));
                    demoPosition.Y = ScoreDisplay.ScreenCenter.Y;
                }

                // All four animations get the same position and alpha every frame, whether or not
                // they are playing.
                AnimationManager.SetPosition(LubeAnimation, demoPosition);
                AnimationManager.GetAnimation(LubeAnimation).Color.A = (byte)(255 * Scale);
                AnimationManager.SetPosition(HammerAnimation, demoPosition);
                AnimationManager.GetAnimation(HammerAnimation).Color.A = (byte)(255 * Scale);
                AnimationManager.SetPosition(WrenchAnimation, demoPosition);
                AnimationManager.GetAnimation(WrenchAnimation).Color.A = (byte)(255 * Scale);
                AnimationManager.SetPosition(ClothAnimation, demoPosition);
                AnimationManager.GetAnimation(ClothAnimation).Color.A = (byte)(255 * Scale);

                // This block runs once per finished animation, because ScaleAnimationTime is then
                // 0 and the outer test fails on later frames.
                if (ScaleAnimationTime <= 0)
                {
                    if (Closing)
                    {
                        int previousScreen = currentScreen;
                        currentScreen += MoveDirection;

                        // Wrap-around with thirteen textures: stepping left from page 0 gives 12,
                        // and stepping right from 12 gives 0.
                        if (currentScreen <= -1) currentScreen = instructions.Count - 1;
                        if (currentScreen >= instructions.Count) currentScreen = 0;

                        // Animations are restarted only when the page really changed. Only the
                        // animation matching the new page is started.
                        if (previousScreen != currentScreen)
                        {
                            AnimationManager.StopAll();
                            if (currentScreen == Tutorial.USING_THE_OIL_CAN)
                            {
                                AnimationManager.PlayAnimation(LubeAnimation);
                            }
                            if (currentScreen == Tutorial.USING_THE_HAMMER)
                            {
                                AnimationManager.PlayAnimation(HammerAnimation);
                            }
                            if (currentScreen == Tutorial.USING_THE_WRENCH)
                            {
                                AnimationManager.PlayAnimation(WrenchAnimation);
                            }
                            if (currentScreen == Tutorial.USING_THE_CLOTH)
                            {
                                AnimationManager.PlayAnimation(ClothAnimation);
                            }
                        }

                        // Without Exiting, the close chains straight into an open of the new page.
                        if (!Exiting)
                        {
                            Closing = false;
                            ScaleAnimationTime = 1f;
                        }
                        else
                        {
                            // Leaving from MainMenu is a state switch: back to Singleplayer if a
                            // tutorial game is running, otherwise back to MainMenu. From any other
                            // state the menu is overlaid back onto the state it came from.
                            if (FromState == EStates.MainMenu)
                            {
                                if (Tutorial.GameIsRunning)
                                {
                                    StateManager.SwitchState(EStates.HelpMenu, EStates.Singleplayer);
                                }
                                else
                                {
                                    StateManager.SwitchState(EStates.HelpMenu, FromState);
                                }
                            }
                            else
                                StateManager.OverlayState(EStates.HelpMenu, FromState);
                        }

                    }
                    else
                    {
                        // An open has finished, so the page turn is complete and the animation for
                        // the shown page, if it has one, is started.
                        MoveDirection = 0;
                        if (currentScreen == Tutorial.USING_THE_OIL_CAN)
                        {
                            AnimationManager.PlayAnimation(LubeAnimation);
                        }
                        if (currentScreen == Tutorial.USING_THE_HAMMER)
                        {
                            AnimationManager.PlayAnimation(HammerAnimation);
                        }
                        if (currentScreen == Tutorial.USING_THE_WRENCH)
                        {
                            AnimationManager.PlayAnimation(WrenchAnimation);
                        }
                        if (currentScreen == Tutorial.USING_THE_CLOTH)
                        {
                            AnimationManager.PlayAnimation(ClothAnimation);
                        }
                    }
                }
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
            TextManager.DrawText(ScoreDisplay.ScreenCenter.X, 100, ColorManager.PrimaryColor.Bright, "How to Play", ETextSize.FontSize4, 1f, Align.Center, Align.Middle);

            // Offsetting by half the scaled size keeps the popup centered on instructionPos while
            // it grows or shrinks.
            Game.sprite.Draw(Renderer.BigPopup, instructionPos - .5f * new Vector2(bkgRect.Width, bkgRect.Height) * Scale, bkgRect, InstructionsBgColor, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);

            // Four pages have their own layouts. Every other page is centred and shifted up by 25
            // pixels at full scale.
            if (currentScreen == Tutorial.HUD_DESCRIPTION)
            {
                // The HUD page is drawn 1.2 times larger, with bkgRect as its source region. Its
                // offset, including the extra 20 pixels down, is scaled by the same factor.
                Game.sprite.Draw(instructions[currentScreen], instructionPos + new Vector2(-instructionRect.Width / 2, -instructionRect.Height / 2 + 20) * Scale * 1.2f, bkgRect, InstructionsColor, 0f, Vector2.Zero, Scale * 1.2f, SpriteEffects.None, 0f);
            }
            else if (currentScreen == Tutorial.STORY_AND_MOTIVATION)
            {
                // The text image starts 400 pixels left of centre and the portrait 100 pixels
                // right of it, both centred vertically.
                Game.sprite.Draw(instructions[currentScreen], instructionPos + new Vector2(-400, -instructionRect.Height / 2) * Scale, instructionRect, InstructionsColor, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
                Game.sprite.Draw(QueenVictoria, instructionPos + new Vector2(100, -QueenVictoria.Height / 2) * Scale, QueenVictoriaRect, InstructionsColor, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
            }
            else if (currentScreen == Tutorial.COMBO_GAMEPLAY)
            {
                Game.sprite.Draw(instructions[currentScreen], instructionPos + new Vector2(-400, -instructionRect.Height / 2) * Scale, instructionRect, InstructionsColor, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
                // Building the colour from white plus the popup's alpha keeps the picture untinted
                // while it still fades with the popup.
                Game.sprite.Draw(ComboExample, instructionPos + new Vector2(30, -ComboExampleRect.Height / 2) * Scale, ComboExampleRect, new Color(Color.White, InstructionsColor.A), 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
            }
            else if (currentScreen == Tutorial.RECURSIVE_GAMEPLAY)
            {
                Game.sprite.Draw(instructions[currentScreen], instructionPos + new Vector2(-400, -instructionRect.Height / 2) * Scale, instructionRect, InstructionsColor, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
                Game.sprite.Draw(RecursiveExample, instructionPos + new Vector2(30, -RecursiveExampleRect.Height / 2) * Scale, RecursiveExampleRect, new Color(Color.White, InstructionsColor.A), 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
            }
            else
            {
                Game.sprite.Draw(instructions[currentScreen], instructionPos - .5f * new Vector2(instructionRect.Width, instructionRect.Height + 50) * Scale, instructionRect, InstructionsColor, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);

                // This page adds A and X button icons at 40% size, placed relative to the centre
                // and scaled with the popup. Their colour is plain white, so they do not fade with
                // the alpha.
                if (currentScreen == Tutorial.SELECTOR_MOVING_AND_ROTATING)
                {
                    // Both icons use the A button texture's size as their source region.
                    var controllerRect = new Rectangle(0,0, Renderer.AButton.Width, Renderer.AButton.Height);
                    
                    Game.sprite.Draw(Renderer.AButton, instructionPos + new Vector2(-60 , 0) * Scale, controllerRect, Color.White, 0f, Vector2.Zero, 0.4f * Scale, SpriteEffects.None, 0f);
                    Game.sprite.Draw(Renderer.XButton, instructionPos + new Vector2(-127, 60) * Scale, controllerRect, Color.White, 0f, Vector2.Zero, 0.4f * Scale, SpriteEffects.None, 0f);
               
                }

            }

            if ((FromState != EStates.Singleplayer && !Tutorial.GameIsRunning) || FromState == EStates.GameMenu)
            {
                // The counter sits 210 pixels below the centre at full scale. currentScreen is
                // zero-based, hence the +1; the first page reads "<< 1 / 13 >>".
                Vector2 pos = new Vector2(instructionPos.X, instructionPos.Y + 210 * Scale);
                TextManager.DrawText(pos.X, pos.Y, ColorManager.PrimaryColor.Bright, "<< " + (currentScreen + 1) + " / " + instructions.Count + " >>", ETextSize.FontSize1, Scale, Align.Center, Align.Middle);
            }

            base.Draw2D(gameTime);

            AnimationManager.Draw(Game.sprite);
        }
    }
}
