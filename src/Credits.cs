/*
 * A menu state that shows a vertically scrolling list of credit lines between two black bars at
 * the top and bottom of the screen. Update scrolls the list one pixel per call while no direction
 * is held, the start timer has finished and the end has not been reached. HandleInput scrolls it
 * in 10-pixel steps and returns to the main menu on B. Draw2D lays the lines out from a fixed
 * start and stores the height it reached, and both scroll paths use that height as their upper
 * limit. Show and Enter reset the scroll and set full blur; Hide and ExitState clear the blur.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    public class Credits : MenuState
    {
        /// <summary>
        /// Lines are drawn in this order. An empty entry makes the line after it start 45 pixels
        /// lower, instead of one font height lower.
        /// </summary>
        List<string> Items = new List<string>();

        /// <summary>
        /// Pixels the list has scrolled up. It is kept at or above 0 and is raised only while it is
        /// still below TotalCreditsHeight.
        /// </summary>
        int creditsOffsetY = 0;
        /// <summary>
        /// Bottom of the last line, measured in unscrolled coordinates by the latest Draw2D. It is
        /// 0 until the first draw, so neither scroll path moves before then.
        /// </summary>
        int TotalCreditsHeight;
        Rectangle TopBlackBar = new Rectangle();
        Rectangle BottomBlackBar = new Rectangle();

        public Credits(Game1 game)
            : base(game)
        {
            ShowAbortButton = true;
            // The timer named "creditsmove" gates manual scrolling: HandleInput acts only when it
            // reports finished, and then restarts it. "CreditsStart" gates automatic scrolling and
            // is restarted on Enter and on every manual step.
            TimerManager.AddTimer("creditsmove", 0.001f);
            TimerManager.AddTimer("CreditsStart", 1f);

            // Both bars start as copies of the full back-buffer rectangle and are cut to 55 pixels
            // tall. The bottom bar is then moved to end at the buffer's lower edge; a 720-high
            // buffer, for example, puts it at Y = 665.
            TopBlackBar = Renderer.BackBufferRectangle;
            BottomBlackBar = Renderer.BackBufferRectangle;
            TopBlackBar.Height = BottomBlackBar.Height = 55;
            BottomBlackBar.Y = Renderer.BackBufferRectangle.Height - BottomBlackBar.Height;

            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = 0;
            MenuWindow.Height = 0;

            Items.Add("Design & Programming");
            Items.Add("Tomas Reinholt");
            // Each blank entry pushes the next line down 45 pixels. The six blanks here therefore
            // place the next heading 270 pixels below the first blank, which itself sits one font
            // height below the line above it.
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("Art");
            Items.Add("Lukas Brenner");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("Tester");
            Items.Add("Mira, Jana, Ilse, Timo, Lukas, Ben, XNA Creators Club");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("Thanks");
            Items.Add("Mira, Jana, Ilse, Greta, Timo, Lukas, Ben");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("This game uses the following sound");
            Items.Add("files from freesound.org:");
            Items.Add("");
            Items.Add("tada1.wav By tonmaker");
            Items.Add("fabric rustling.wav By bluefox");
            Items.Add("tada1.wav By tonmaker");
            Items.Add("fabric rustling.wav By bluefox");
            Items.Add("spons1zacht.wav By Oskar");
            Items.Add("ratchet_clicks_short.aif By gearhead_10482");
            Items.Add("pliers.wav By THE_workshop");
            Items.Add("04.wav By frank_l_oakley");
            Items.Add("Sad Trombone.wav By Sonicbrook");
            Items.Add("Metal Scrape 2.wav By Sonicbrook");
            Items.Add("locked out 0100_stereo_wc0550.wav By Resonar");
            Items.Add("airlock_1_3_sec_mast.wav By hopsfan21");
            Items.Add("15.wav By windrose");
            Items.Add("Typewriter.wav By kmerten");
            Items.Add("Lizard eye blink.mp3 By DJ Caldwell");
            Items.Add("bong2.wav By tomrasw");
            Items.Add("drain gurgle 1-1.wav By felixward");
            Items.Add("Breaking3Glasses.wav By larsholmgren");
            Items.Add("bm_Glass_Break.wav By studiofoley");
            Items.Add("chick - corkscrew.wav By acidmix");
            Items.Add("SPAKL6_A.aif By HumGatherer");
            Items.Add("80s alarm.aiff By Sardinia_T");
            Items.Add("POWER09.WAV By wild-otter");
            Items.Add("tv on hum off.wav By QVT");
            Items.Add("Lock_open.mp3 By FXworks");
            Items.Add("Lock.wav By pkoval");
            Items.Add("drill1.wav By marb");
            Items.Add("Piston Loop.wav By oliverstrand");
            Items.Add("Printing Press 2.wav By JTaggart");
            Items.Add("compactor1.ogg By GlitchBox");
            Items.Add("Tea Kettle.WAV By fennwood");
            Items.Add("steam.flac By Sardinia_T");
            Items.Add("Lanz-Bulldog-Tractor-Engine-Inside-Hall.wav By Valdo");
            Items.Add("gearwinedsnd.wav By Knightpaul");
            Items.Add("Lister Startup And Idle.wav By Sonicbrook");
            Items.Add("Diesel engine boat 4 loop 100307.wav By RT");
            Items.Add("Dramatic3.wav By pixelbirdaudio");
            Items.Add("Dramatic5.wav By pixelbirdaudio");
            Items.Add("Fanfare 1.wav By earlytimes");
            Items.Add("3.wav By xyzscooter");

            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("");
            Items.Add("The XNA Highscores Component");
            Items.Add("Copyright 2008 Rolf Hagen");
        }

        /// <summary>
        /// StateManager calls this only for visible states. Automatic scrolling happens only in the
        /// no-direction case, so holding Up or Down leaves scrolling to HandleInput.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            EDirection Dir = InputManager.GetDirection(Game.ControllingPlayer);
            switch (Dir) {
                case EDirection.None:
                    if (TimerManager.HasFinished("CreditsStart") && TotalCreditsHeight > creditsOffsetY) {
                        this.creditsOffsetY += 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reached through OverlayState. It resets the scroll and blur like Enter does, but it does
        /// not restart "CreditsStart".
        /// </summary>
        public override void Show(EStates fromState)
        {
            base.Show(fromState);
            InputStatus = EGameStateInputStatus.Active;
            RenderStatus = EGameStateRenderStatus.Visible;
            Renderer.BlurIntensity = 1.0f;
            Renderer.BlurDirection = 0;
            creditsOffsetY = 0;
        }
        /// <summary>
        /// Used when another state is overlaid on this one; this state becomes hidden and inactive,
        /// and the blur is cleared.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            InputStatus = EGameStateInputStatus.Inactive;
            RenderStatus = EGameStateRenderStatus.Hidden;
            Renderer.BlurIntensity = 0;
            Renderer.BlurDirection = 0;
        }
        /// <summary>
        /// StateManager has already hidden and deactivated this state before calling this, so only
        /// the blur needs resetting here.
        /// </summary>
        public override void ExitState()
        {
            base.ExitState();
            Renderer.BlurIntensity = 0;
            Renderer.BlurDirection = 0;
        }

        /// <summary>
        /// StateManager calls this between fade-out and fade-in. Setting input Active here means
        /// the credits react to input during the fade-in, before the manager would activate them.
        /// </summary>
        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
            InputStatus = EGameStateInputStatus.Active;
            RenderStatus = EGameStateRenderStatus.Visible;
            TimerManager.RestartTimer("CreditsStart");
            Renderer.BlurIntensity = 1.0f;
            Renderer.BlurDirection = 0;
            creditsOffsetY = 0;
        }
        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            // B starts a faded switch to the main menu. SwitchState makes this state inactive, so
            // StateManager stops calling HandleInput on it from the next frame on.
            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Microsoft.Xna.Framework.Input.Buttons.B)) {
                StateManager.SwitchState(EStates.Credits, EStates.MainMenu);
            }

            if (TimerManager.HasFinished("creditsmove")) {
                TimerManager.RestartTimer("creditsmove");
                EDirection Dir = InputManager.GetDirection(Game.ControllingPlayer);
                switch (Dir) {
                    case EDirection.Up:
                        TimerManager.RestartTimer("CreditsStart");
                        // Up scrolls back toward the start, clamped at 0: an offset of 5 becomes
                        // -5 and is then reset to 0.
                        creditsOffsetY -= 10;
                        if (creditsOffsetY < 0) {
                            creditsOffsetY = 0;
                        }
                        break;
                    case EDirection.Down:
                        TimerManager.RestartTimer("CreditsStart");
                        // Down steps only while the offset is short of the end, so it can
                        // overshoot by up to 9. For example, with a total of 1000 an offset of 995
                        // becomes 1005 and then stops.
                        if (TotalCreditsHeight > creditsOffsetY) {
                            creditsOffsetY += 10;
                        }
                        break;
                }
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
            base.Draw2D(gameTime);

            // Layout starts 350 pixels down. Each line is drawn at the running offset minus
            // creditsOffsetY, so scrolling moves every line up together.
            int startOffset = 350;
            int lineAdvance;

            for (int i = 0; i < Items.Count; i++) {
                // The gap before a line comes from the line above it: 45 if that line is empty,
                // otherwise its measured FontSize1 height. The first line gets no gap.
                lineAdvance = 0;
                if (i > 0) {
                    if (Items[i - 1].Length == 0) {
                        lineAdvance = 45;
                    } else {
                        lineAdvance = (int)TextManager.GetFont(ETextSize.FontSize1).MeasureString(Items[i - 1]).Y;
                    }
                }
                startOffset += lineAdvance;
                TextManager.DrawText(Renderer.BackBufferRectangle.Width / 2, startOffset - creditsOffsetY, ColorManager.PrimaryColor.Bright, Items[i], ETextSize.FontSize1, 1.0f, Align.Center, Align.Top);
            }
            // The last line's own height is added after the loop, so the stored total reaches that
            // line's bottom. Items must hold at least one entry for this index.
            startOffset += (int)TextManager.GetFont(ETextSize.FontSize1).MeasureString(Items[Items.Count - 1]).Y;
            TotalCreditsHeight = startOffset;

            // The bars are drawn after the text, so lines scrolling through the top and bottom 55
            // pixels are covered. The blank transition texture is tinted black to fill them.
            Game.sprite.Draw(StateManager.TransitionTexture, TopBlackBar, Color.Black);
            Game.sprite.Draw(StateManager.TransitionTexture, BottomBlackBar, Color.Black);
        }
    }
}
