/*
 * Scoreboard menu state that shows a paged list of highscores from a shared highscore component,
 * padded with built-in sample entries so the list has at least fifteen rows. Enter submits the
 * score of a just-finished game, remembers that entry for highlighting, and requests a load.
 * Update then runs two alternating timers: about 3 seconds before reading scores, then about 30
 * seconds before requesting them again. GetHighscores copies the results, merges in sample entries
 * in descending order, and scrolls to the new entry. HandleInput first shows a tutorial popup,
 * then scrolls the list and returns to the main menu; Draw2D renders the popup, a loading message,
 * or the rows with a scrollbar.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using System.Diagnostics;

namespace Paipa
{
    public class ScoreBoard : MenuState
    {
        /// <summary>
        /// Index of the first visible row; Down scrolling keeps iListOffset + iItemsPerPage no
        /// greater than ScoresCount.
        /// </summary>
        public int iListOffset;
        public int iItemsPerPage = 6;
        private int iItemHeight = 70;
        private int center_x;
        private int center_y;

        private int ScoresCount;
        /// <summary>
        /// Buffer filled by the highscore component; ScoresCount says how many entries are valid.
        /// </summary>
        private Highscore[] Scores = new Highscore[100];
        private Rectangle ItemRect;
        /// <summary>
        /// Sample entries used to pad short lists; AddFakeScores relies on there being fifteen.
        /// </summary>
        private Highscore[] FakeScores = new Highscore[15];

        public bool ScoreBoardTutorial = true;

        /// <summary>
        /// Countdown scaled so that 1.0 drains in 3 seconds of game time, after which scores are
        /// read.
        /// </summary>
        private float WaitTillLoadedTimer;
        /// <summary>
        /// Countdown scaled so that 1.0 drains in 30 seconds, after which a fresh load is
        /// requested.
        /// </summary>
        private float LoadHighscoresTimer;
        /// <summary>
        /// Name, points and timestamp of the score submitted on entry; a row matching all three is
        /// highlighted and scrolled to.
        /// </summary>
        private string NewEntryName;
        private UInt32 NewEntryPoints;
        private DateTime When;

        public ScoreBoard(Game1 game) : base(game)
        {
            // HandleInput allows a scroll step only once this timer has finished, restarts it
            // after each step, and ends it when the control is released.
            TimerManager.AddTimer("boardmove", 0.25f);
            center_x = 200;
            // Centers a page of rows around y = 360: 360 - 0.5 * 6 * 70 = 150, so six 70-pixel
            // rows span 150 to 570.
            center_y = 360 - (int)(0.5f * iItemsPerPage * iItemHeight);
            ItemRect = new Rectangle();
            ItemRect.Width = 850;
            ItemRect.Height = iItemHeight;
            for (int i = 0; i < FakeScores.Length; i++)
            {
                FakeScores[i] = new Highscore();
            }
            FakeScores[0].Gamer = "NeoGeoLover81";
            FakeScores[0].Score = 11200;
            FakeScores[0].When = new DateTime(2010, 3, 1);
            FakeScores[1].Gamer = "MusikerGorilla";
            FakeScores[1].Score = 9910;
            FakeScores[1].When = new DateTime(2010, 3, 2);
            FakeScores[2].Gamer = "RaptusGecko";
            FakeScores[2].Score = 9140;
            FakeScores[2].When = new DateTime(2010, 3, 1);
            FakeScores[3].Gamer = "FlashGordonFTW";
            FakeScores[3].Score = 8900;
            FakeScores[3].When = new DateTime(2010, 3, 3);
            FakeScores[4].Gamer = "RapperBargeld";
            FakeScores[4].Score = 7100;
            FakeScores[4].When = new DateTime(2010, 2, 24);
            FakeScores[5].Gamer = "ZebraBarrakuda";
            FakeScores[5].Score = 6500;
            FakeScores[5].When = new DateTime(2010, 2, 26);
            FakeScores[6].Gamer = "Katabeth8080";
            FakeScores[6].Score = 6060;
            FakeScores[6].When = new DateTime(2010, 1, 15);
            FakeScores[7].Gamer = "PanicDrSnuggles";
            FakeScores[7].Score = 5220;
            FakeScores[7].When = new DateTime(2010, 1, 24);
            FakeScores[8].Gamer = "TiaraLuichi";
            FakeScores[8].Score = 4100;
            FakeScores[8].When = new DateTime(2010, 3, 1);
            FakeScores[9].Gamer = "DonaldWolfDuck";
            FakeScores[9].Score = 3710;
            FakeScores[9].When = new DateTime(2010, 1, 4);
            FakeScores[10].Gamer = "DrGrordbort";
            FakeScores[10].Score = 3470;
            FakeScores[10].When = new DateTime(2010, 3, 3);
            FakeScores[11].Gamer = "JCarterFromMars";
            FakeScores[11].Score = 2820;
            FakeScores[11].When = new DateTime(2010, 2, 20);
            FakeScores[12].Gamer = "Victoria1866";
            FakeScores[12].Score = 2650;
            FakeScores[12].When = new DateTime(2010, 2, 17);
            FakeScores[13].Gamer = "ItsaMeMario";
            FakeScores[13].Score = 1400;
            FakeScores[13].When = new DateTime(2010, 1, 9);
            FakeScores[14].Gamer = "SegaLoverboy";
            FakeScores[14].Score = 1280;
            FakeScores[14].When = new DateTime(2010, 1, 1);
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Show(EStates fromState)
        {
            base.Show(fromState);
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
            // Reset the remembered new entry from any previous visit.
            NewEntryName = "";
            NewEntryPoints = 0;
            When = new DateTime();

            if (LevelManager.GameFinished)
            {
                // The submitted score's own timestamp is kept, so the highlight picks this exact
                // entry and not another with the same name and points.
                When = HighscoreComponent.Global.SetNewScore(Game.ControllingPlayer, LevelManager.FinalPoints[0], "").When;
                NewEntryName = HighscoreComponent.NameFromPlayer(Game.ControllingPlayer);
                NewEntryPoints = LevelManager.FinalPoints[0];
                // Resetting the level and clearing GameFinished submit the score once, not again
                // on later visits.
                LevelManager.Reset(0);
                LevelManager.GameFinished = false;
            }
            // Every visit requests a load and shows the loading text for about 3 seconds.
            HighscoreComponent.Global.userWantsToLoad_ = true;
            WaitTillLoadedTimer = 1.0f;

            MenuWindow.X = 4;
            MenuWindow.Y = 8;
            MenuWindow.Width = 7;
            MenuWindow.Height = 2;
            // Arriving from game over shows Continue (A); any other source shows Abort (B).
            // HandleInput accepts only the button that is shown.
            ShowContinueButton = FromState == EStates.GameOver;
            ShowAbortButton = !ShowContinueButton;
            ScoreBoardTutorial = true;
        }

        public override void ExitState()
        {
            base.ExitState();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (LoadHighscoresTimer > 0f)
            {
                // Scaling elapsed seconds by 1/30 makes 1.0 last 30 seconds; the 1/3 below
                // likewise gives 3 seconds.
                LoadHighscoresTimer -= (float)(gameTime.ElapsedGameTime.TotalSeconds) * (1f / 30f);
                if (LoadHighscoresTimer <= 0f)
                {
                    // Request a new load and restart the 3-second wait, so loading and reading
                    // alternate while the screen is open.
                    HighscoreComponent.Global.userWantsToLoad_ = true;
                    WaitTillLoadedTimer = 1.0f;
                    Trace.WriteLine("userWantsToLoad_: 3 seconds to highscore update");
                }
            }
            if (WaitTillLoadedTimer > 0f)
            {
                WaitTillLoadedTimer -= (float)(gameTime.ElapsedGameTime.TotalSeconds) * (1f / 3f);
                if (WaitTillLoadedTimer <= 0f)
                {
                    // Read whatever the component has loaded by now, then arm the 30-second
                    // refresh.
                    GetHighscores();
                    LoadHighscoresTimer = 1.0f;
                    Trace.WriteLine("GetHighscores(): highscores updated. 30 seconds till next update");
                }
            }            
        }

        private void GetHighscores()
        {
            // The return value is the number of real entries written into Scores.
            ScoresCount = HighscoreComponent.Global.GetHighscores(Scores);
            AddFakeScores();
            for (int i = 0; i < ScoresCount; i++)
            {
                // If several rows match, the last match wins.
                if (Scores[i].Gamer == NewEntryName && NewEntryPoints == Scores[i].Score && When == Scores[i].When)
                {
                    // Clamp so the page stays full: with 20 scores and 6 per page, a match at
                    // index 17 gives offset 14, which shows rows 14 to 19.
                    if (i > ScoresCount - iItemsPerPage)
                    {
                        iListOffset = ScoresCount - iItemsPerPage;
                    }                
                    else
                    {
                        iListOffset = i;
                    }
                }
            }
        }

        public void AddFakeScores()
        {
            // Padding happens only when there are fewer than fifteen real scores; with 15 or more
            // the list stays as returned.
            if (FakeScores.Length - ScoresCount > 0)
            {
                int i;

                for (i = ScoresCount; i < FakeScores.Length; i++)
                {
                    Scores[i] = new Highscore();
                    // Samples fill the free slots from the start of FakeScores: with 4 real
                    // scores, slots 4 to 14 receive samples 0 to 10 and the last four samples are
                    // left out.
                    Scores[i].Gamer = FakeScores[i - ScoresCount].Gamer;
                    Scores[i].Score = FakeScores[i - ScoresCount].Score;
                    Scores[i].When = FakeScores[i - ScoresCount].When;
                }
                // After padding the list has exactly fifteen rows.
                ScoresCount = FakeScores.Length;

                bool reorder;
                // Bubble sort by descending score over the fifteen rows, swapping field by field
                // until a pass makes no swap; swapping only on strictly lower scores keeps equal
                // scores in their order.
                do
                {
                    reorder = false;
                    for (int j = 0; j < FakeScores.Length - 1; j++)
                    {
                        if (Scores[j].Score < Scores[j + 1].Score)
                        {
                            Highscore temp = new Highscore();
                            temp.Gamer = Scores[j].Gamer;
                            temp.Score = Scores[j].Score;
                            temp.When = Scores[j].When;
                            Scores[j].Gamer = Scores[j + 1].Gamer;
                            Scores[j].Score = Scores[j + 1].Score;
                            Scores[j].When = Scores[j + 1].When;
                            Scores[j + 1].Gamer = temp.Gamer;
                            Scores[j + 1].Score = temp.Score;
                            Scores[j + 1].When = temp.When;
                            reorder = true;
                        }
                    }
                } while (reorder);
            }
        }

        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);
            // Until A dismisses the tutorial popup, input only closes it; scrolling and leaving
            // are blocked.
            if (ScoreBoardTutorial && Tutorial.ShowTutorial)
            {
                if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
                {
                    AudioManager.PlayCue("menu_select");
                    ScoreBoardTutorial = false;
                }
            }
            else
            {
                // Leave with B when Abort is shown, or with A when Continue is shown.
                if ((ShowAbortButton && InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B)) || (ShowContinueButton && InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A)))
                {
                    AudioManager.PlayCue("menu_back");
                    StateManager.SwitchState(EStates.Scoreboard, EStates.MainMenu);
                }
                // At most one row scrolls per timer period while a direction is held.
                if (TimerManager.HasFinished("boardmove"))
                {
                    TimerManager.RestartTimer("boardmove");
                    EDirection direction = InputManager.GetDirection(Game.ControllingPlayer);
                    switch (direction)
                    {
                        case EDirection.Up:
                            iListOffset--;
                            // Stop at the top; the sound plays only when the offset actually
                            // moved.
                            if (iListOffset < 0)
                            {
                                iListOffset = 0;
                            }
                            else
                            {
                                AudioManager.PlayCue("menu_move_up");
                            }
                            break;
                        case EDirection.Down:
                            // Down stops once the last row is on screen.
                            if ((iListOffset + iItemsPerPage) < ScoresCount)
                            {
                                iListOffset++;
                                AudioManager.PlayCue("menu_move_down");
                            }
                            break;
                    }
                }
            }
            // Releasing the control ends the scroll timer instead of waiting for it to run out.
            if (InputManager.IsControlZeroed(Game.ControllingPlayer))
            {
                TimerManager.EndTimer("boardmove");
            }            
        }

        public override void Draw2D(GameTime gameTime)
        {
            base.Draw2D(gameTime);

            TextManager.DrawText(ScoreDisplay.ScreenCenter.X, 100, ColorManager.PrimaryColor.Bright, "Scoreboard", ETextSize.FontSize4, 1.0f, Align.Center, Align.Middle);

            if (ScoreBoardTutorial && Tutorial.ShowTutorial)
            {
                Vector2 pos;
                Rectangle rect;
                pos = new Vector2(Game.graphics.PreferredBackBufferWidth / 2f, Game.graphics.PreferredBackBufferHeight / 2f + 50f);
                rect = new Rectangle(0, 0, Renderer.BigPopup.Width, Renderer.BigPopup.Height);
                Game.sprite.Draw(Renderer.BigPopup, pos - 0.5f * new Vector2(Renderer.BigPopup.Width, Renderer.BigPopup.Height), rect, Color.White);
                TextManager.DrawText(pos.X - 0.5f * Renderer.BigPopup.Width + 20, ScoreDisplay.ScreenCenter.Y + 50, ColorManager.PrimaryColor.Bright, "This is a peer-to-peer scoreboard.\n\n\nIf you have an XBox Live Gold Account\nit will search for other people playing\nPaipa and exchange highscore data with\nthem.", ETextSize.FontSize2, 1.0f, Align.Left, Align.Middle);
                Game.sprite.Draw(Renderer.AButton, ContinueButtonRect, Color.White);
                TextManager.DrawText(ContinueButtonRect.X, ContinueButtonRect.Y + ContinueButtonRect.Height / 2, Color.Green, "Continue", ETextSize.FontSize1, 1f, Align.Right, Align.Middle);
            }
            else
            {
                // The list stays hidden while the read countdown runs, including the first 3
                // seconds after entering.
                if (WaitTillLoadedTimer > 0f)
                {
                    TextManager.DrawText(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y, ColorManager.PrimaryColor.Bright, "Loading scores...", ETextSize.FontSize2, 1.0f, Align.Center, Align.Middle);
                }
                else
                {
                    // Draw rows first to last-1; j counts the rows drawn and sets their screen
                    // position.
                    int first = Math.Max(0, iListOffset);
                    int last = Math.Min(iListOffset + iItemsPerPage, ScoresCount);

                    Color evenRowColor = ColorManager.PrimaryColor.Bright;
                    Color oddRowColor = ColorManager.PrimaryColor.Brighter;
                    int alpha = 100;
                    oddRowColor.A = (byte)alpha;
                    evenRowColor.A = (byte)alpha;
                    int padding = 2;
                    int textPadding = 4;
                    int j = 0;
                    for (int i = first; i < last; i++)
                    {
                        // Stripes follow the absolute row index, so a row keeps its color while
                        // scrolling.
                        Color rowColor = (i % 2 == 0) ? evenRowColor : oddRowColor;

                        // Same three-field match as GetHighscores, so the row scrolled to is the
                        // one highlighted.
                        if (Scores[i].Gamer == NewEntryName && NewEntryPoints == Scores[i].Score && When == Scores[i].When)
                        {
                            rowColor = ColorManager.SecondaryColorA.Brighter;
                        }

                        ItemRect.X = center_x;
                        ItemRect.Y = center_y + j * iItemHeight;
                        Game.sprite.Draw(StateManager.TransitionTexture, ItemRect, rowColor);

                        Color textCol = ColorManager.SecondaryColorB.Dark;
                        // Rank is shown 1-based, the name starts 150 pixels in, and score and date
                        // are right-aligned at the row's right edge, with the date 30 pixels
                        // lower.
                        TextManager.DrawText(center_x + textPadding, center_y + j * iItemHeight + textPadding, textCol, (i + 1).ToString(), ETextSize.FontSize1, 1.0f, Align.Left, Align.Top);
                        TextManager.DrawText(center_x + 150 + textPadding, center_y + j * iItemHeight + textPadding, textCol, Scores[i].Gamer, ETextSize.FontSize1, 1.0f, Align.Left, Align.Top);
                        TextManager.DrawText(center_x + ItemRect.Width - textPadding, center_y + j * iItemHeight + textPadding, textCol, Scores[i].Score.ToString(), ETextSize.FontSize1, 1.0f, Align.Right, Align.Top);
                        TextManager.DrawText(center_x + ItemRect.Width - textPadding, center_y + j * iItemHeight + 30 + textPadding, textCol, Scores[i].When.ToShortDateString(), ETextSize.FontSize1, 1.0f, Align.Right, Align.Top);
                        j++;
                    }
                    // The scroll track sits 2 pixels right of the rows and is as tall as the rows
                    // drawn.
                    Rectangle scrollbg = new Rectangle(center_x + ItemRect.Width + padding, center_y, 20, j * iItemHeight);
                    Game.sprite.Draw(StateManager.TransitionTexture, scrollbg, oddRowColor);

                    float percY = ScoresCount - iItemsPerPage;
                    // Thumb position as a fraction of the scroll range: with 20 scores, 6 per page
                    // and offset 7, the fraction is 7/14 = 0.5, placing the 40-pixel thumb halfway
                    // down. A zero range yields 0 instead of dividing by zero.
                    percY = (percY == 0f) ? 0f : iListOffset / percY;
                    Rectangle scrollitem = new Rectangle(center_x + ItemRect.Width + padding, (int)(center_y + percY * (j * iItemHeight - 40)), 20, 40);
                    Color scrollThumbColor = evenRowColor;
                    scrollThumbColor.A = 150;
                    Game.sprite.Draw(StateManager.TransitionTexture, scrollitem, scrollThumbColor);
                }
            }
        }
    }
}
