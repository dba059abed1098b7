/*
 * Runs the puzzle board gameplay. Update advances the level manager and every board and eases the
 * light toward each board's selection box. Draw3D draws each board's pipes as instanced models,
 * and Draw2D overlays tool icons, animations and the score. UnlockPiece turns right-stick movement
 * into tool gestures on the selected piece; a completed gesture awards points and records the
 * piece's transform in the board's unlock lists. Singleplayer builds a single board on Enter and
 * reads the controller each frame, calling UnlockPiece as it does.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    class PlayState : GameState
    {
        /// <summary>
        /// Every board in this list is updated and drawn. Singleplayer clears it and adds one board
        /// each time it is entered.
        /// </summary>
        public List<Board> Boards;
        /// <summary>
        /// A 50x50 icon rectangle. Draw2D centres it on each piece by subtracting 25 from the
        /// piece's screen position.
        /// </summary>
        Rectangle toolRect = new Rectangle(0, 0, 50, 50);

        IntPosition[] ToolHelpPositions = new IntPosition[2];

        public PlayState(Game1 _game)
            : base(_game)
        {
            Boards = new List<Board>();
        }

        public override void LoadContent() {
            base.LoadContent();

            ToolHelpPositions[0] = new IntPosition();
            ToolHelpPositions[1] = new IntPosition();
            // With ScreenCenter at (640, 360), the two positions come out at (320, 540) and (960,
            // 540).
            ToolHelpPositions[0].X = ScoreDisplay.ScreenCenter.X / 2;
            ToolHelpPositions[1].X = (int)(1.5f * ScoreDisplay.ScreenCenter.X);
            ToolHelpPositions[0].Y = ToolHelpPositions[1].Y = (int)(1.5f * ScoreDisplay.ScreenCenter.Y);

        }

        /// <summary>
        /// Deliberately empty and does not call the base. Singleplayer's base.HandleInput call ends
        /// up here.
        /// </summary>
        public override void HandleInput(GameTime gameTime) {
           
        }

        public override void Enter(EStates fromState) {
            base.Enter(fromState);
            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            // Entering unpauses play, sets blur intensity and direction to zero, and resumes the
            // rising water level.
            Paused = false;

            Renderer.BlurIntensity = 0.0f;
            Renderer.BlurDirection = 0;

            LevelManager.PauseWaterLevelIncrease = false;
 

        }

        public override void ExitState() {
            base.ExitState();
            // Leaving pauses play, freezes the water level, turns the alarm off, sets blur
            // direction to -1 and stops every animation.
            Paused = true;

            LevelManager.PauseWaterLevelIncrease = true;
            Renderer.AlarmTurnOff = true;
            Renderer.BlurDirection = -1;
            AnimationManager.StopAll();
            
        }

        public override void Hide() {
            base.Hide();
            // Hide and Show mirror each other. Hide pauses with blur direction 1 and hides the
            // score display; Show resumes with direction -1 and shows it again.
            InputStatus = EGameStateInputStatus.Inactive;
            Paused = true;
            Renderer.BlurDirection = 1;
            ScoreDisplay.Visible = false;
            AnimationManager.StopAll();
        }

        public override void Show(EStates fromState) {
            base.Show(fromState);
            InputStatus = EGameStateInputStatus.Active;
            Paused = false;
            Renderer.BlurDirection = -1;
            ScoreDisplay.Visible = true;
        }

        public override void Update(GameTime gameTime) {
            // While Paused, nothing here advances, including base.Update and the level manager.
            if (!Paused) {
                base.Update(gameTime);

                LevelManager.Update(gameTime);

                foreach (Board b in Boards) {
                    b.Update(gameTime);

                    Renderer.LightNewPosition[0].X = b.SelectBox.Position.X;
                    Renderer.LightNewPosition[0].Y = b.SelectBox.Position.Y;
                    // Each board pulls the light 5% of the remaining distance toward its selection
                    // box on every frame. Starting at 0 with a target of 10, the light reaches
                    // 0.5, then 0.975.
                    Renderer.LightPosition[0] += 0.05f * (Renderer.LightNewPosition[0] - Renderer.LightPosition[0]);
                }

                
            }
            
        }

       

        public override void Draw3D(GameTime gameTime) {
            base.Draw3D(gameTime);

            // draw pipes
            for (int b = 0; b < Boards.Count; b++) {
                // Null boards are skipped. Each model gets one instanced call per board, with the
                // world and inverse transform lists copied to arrays on every frame.
                if (Boards[b] != null) {
                    Game.connModelLeft.DrawInstances(Boards[b].ConnectorTransformsLeft.ToArray(), Boards[b].ConnectorInverseTransformsLeft.ToArray());
                    Game.connModelRight.DrawInstances(Boards[b].ConnectorTransformsRight.ToArray(), Boards[b].ConnectorInverseTransformsRight.ToArray());
                    Game.PipeModel.DrawInstances(Boards[b].PipeTransforms.ToArray(), Boards[b].PipeInverseTransforms.ToArray());
                    Game.AngleModel.DrawInstances(Boards[b].AngleTransforms.ToArray(), Boards[b].AngleInverseTransforms.ToArray());
                    Boards[b].SelectBox.Draw(gameTime);
                    DrawSelectGlow(Boards[b].SelectGlow);
                }
            }

        }

        public override void Draw2D(GameTime gameTime) {
            base.Draw2D(gameTime);
            Color tCol = Color.White;

            // tool overlay
            if (ScoreDisplay.Visible) {
                for (int b = 0; b < Boards.Count; b++) {
                    foreach (Piece p in Boards[b].pipes) {
                        if (p != null) {
                            // Icons are drawn only for pieces that still carry a tool and are not
                            // marked for removal.
                            if (p.tool.currentTool != ETools.None) {
                                if (!p.ToBeRemoved) {
                                    Vector3 screenPosition = Game.GetScreenPosition(p.Position);
                                    toolRect.X = (int)screenPosition.X - 25;
                                    toolRect.Y = (int)screenPosition.Y - 25;
                                    // Maps tool.Alpha from 0..1 onto 75..255, so the icon fades as
                                    // a gesture progresses but never vanishes. Alpha 1 gives 255,
                                    // 0.5 gives 165 and 0 gives 75.
                                    tCol.A = (byte)(p.tool.Alpha * 180.0f + 75.0f);
                                    Game.sprite.Draw(Renderer.ToolTextures[p.tool.currentTool], toolRect, tCol);
                                }
                            }


                        }

                    }

                }

                AnimationManager.Draw(Game.sprite);
            }
            
            ScoreDisplay.Draw2D();
        }

        /// <summary>
        /// whichBox picks the board's selection box and idx picks the board. Singleplayer calls
        /// this every frame, so the gesture counters below advance once per call. It shows the
        /// tool's hint animation, then, outside trial mode, reads the right stick for that tool.
        /// </summary>
        public void UnlockPiece(int whichBox, int idx) {
            PlayerIndex pindex = Game.ControllingPlayer;
            Piece p = Boards[idx].GetCurrentPiece(whichBox);
            if (p != null) {
                // Hides the previous tool's animation before a new one is shown. LastTool is then
                // updated even when the new piece has no tool.
                if (Boards[idx].LastTool != ETools.None && p.tool.currentTool != ETools.None)
                    AnimationManager.SetVisible(ScoreDisplay.ToolAnimations[Boards[idx].LastTool], false);
                Boards[idx].LastTool = p.tool.currentTool;
                if (p.tool.currentTool != ETools.None) {
                    int animationIndex = ScoreDisplay.ToolAnimations[p.tool.currentTool];
                    // Places the hint in the upper or lower half of the screen depending on the
                    // selected row. With RowPipes = 6, rows 0 to 2 use ScreenCenter.Y / 2 and rows
                    // 3 to 5 use 3 * ScreenCenter.Y / 2.
                    if (Boards[idx].CurrentPosition.Y < Boards[idx].RowPipes / 2) {
                        AnimationManager.SetPosition(animationIndex, new IntPosition(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y / 2, 0));
                    } else {
                        AnimationManager.SetPosition(animationIndex, new IntPosition(ScoreDisplay.ScreenCenter.X, 3 * ScoreDisplay.ScreenCenter.Y / 2, 0));
                    }

                    AnimationManager.PlayAnimation(animationIndex);

                    // In trial mode the hint animation still plays but the stick is never read, so
                    // tool pieces cannot be unlocked.
                    if (!StateManager.Game.IsTrialMode()) {
                        // unlock piece
                        Vector3 pieceScreenPosition = Game.GetScreenPosition(p.Position);
                        // Saved because a finished gesture resets p.tool.currentTool to None
                        // before the score is chosen.
                        ETools currentTool = p.tool.currentTool;
                        bool unlock = false;
                        switch (p.tool.currentTool) {
                            case ETools.Cloth:
                                // Every change of stick direction is written into a five-slot ring
                                // buffer at i_tool, which wraps modulo 5. Holding one direction
                                // records it only once.
                                EDirection digital_dir = InputManager.GetRightStickDirection(pindex);
                                if (digital_dir != p.tool.prev_dir) {
                                    p.tool.directions[p.tool.i_tool] = digital_dir;
                                    p.tool.i_tool++; p.tool.i_tool %= 5;
                                    p.tool.validTimer.RestartTimer();

                                    AudioManager.PlayCue("tool_cloth");
                                    InputManager.VibrateController(Game.ControllingPlayer, 0.1f, 0, 0.2f);
                                }
                                p.tool.prev_dir = digital_dir;

                                p.tool.Cloth = 0;
                                bool isValid = false;
                                // Tries all five rotations of the buffer. Cloth keeps the highest
                                // number of slots matching Left, Down, Right, Down, Left. For
                                // example, the buffer [Down, Right, Down, Left, Left] read from
                                // slot 4 matches all five. The mirrored pattern also validates,
                                // but it does not raise the Cloth count.
                                for (int i = 0; i < 5; ++i) {
                                    int score = 0;
                                    if (p.tool.directions[(i + 0) % 5] == EDirection.Left) score++;
                                    if (p.tool.directions[(i + 1) % 5] == EDirection.Down) score++;
                                    if (p.tool.directions[(i + 2) % 5] == EDirection.Right) score++;
                                    if (p.tool.directions[(i + 3) % 5] == EDirection.Down) score++;
                                    if (p.tool.directions[(i + 4) % 5] == EDirection.Left) score++;
                                    if (score > p.tool.Cloth)
                                        p.tool.Cloth = score;
                                    
                                    if (p.tool.directions[(i + 0) % 5] == EDirection.Left &&
                                        p.tool.directions[(i + 1) % 5] == EDirection.Down &&
                                        p.tool.directions[(i + 2) % 5] == EDirection.Right &&
                                        p.tool.directions[(i + 3) % 5] == EDirection.Down &&
                                        p.tool.directions[(i + 4) % 5] == EDirection.Left)
                                        isValid = true;

                                    if (p.tool.directions[(i + 0) % 5] == EDirection.Right &&
                                        p.tool.directions[(i + 1) % 5] == EDirection.Down &&
                                        p.tool.directions[(i + 2) % 5] == EDirection.Left &&
                                        p.tool.directions[(i + 3) % 5] == EDirection.Down &&
                                        p.tool.directions[(i + 4) % 5] == EDirection.Right)
                                        isValid = true;

                                }
                                // Three matching slots give Alpha 1 - 3/5 = 0.4.
                                p.tool.Alpha = 1.0f - p.tool.Cloth / 5.0f;
                                if (isValid) {
                                    // On success the tool and buffer are cleared, so the next
                                    // gesture starts from an all-None buffer.
                                    p.tool.currentTool = ETools.None;
                                    p.tool.Cloth = 0;
                                    isValid = false;
                                    for (int i = 0; i < 5; ++i)
                                        p.tool.directions[i] = EDirection.None;
                                    unlock = true;
                                }
                                break;
                            case ETools.Wrench:
                                // Uses the same ring buffer as Cloth, with the pattern None,
                                // Right, Down, Left, None or its mirror with Left and Right
                                // swapped.
                                EDirection digital_dir2 = InputManager.GetRightStickDirection(pindex);
                                if (digital_dir2 != p.tool.prev_dir) {
                                    p.tool.directions[p.tool.i_tool] = digital_dir2;
                                    p.tool.i_tool++; p.tool.i_tool %= 5;
                                    p.tool.validTimer.RestartTimer();

                                    InputManager.VibrateController(Game.ControllingPlayer, 0.1f, 0, 0.5f);
                                    AudioManager.PlayCue("tool_wrench");
                                }
                                p.tool.prev_dir = digital_dir2;

                                p.tool.Wrench = 0;
                                bool isValid2 = false;
                                for (int i = 0; i < 5; ++i) {
                                    int score = 0;
                                    if (p.tool.directions[(i + 0) % 5] == EDirection.None) score++;
                                    if (p.tool.directions[(i + 1) % 5] == EDirection.Right) score++;
                                    if (p.tool.directions[(i + 2) % 5] == EDirection.Down) score++;
                                    if (p.tool.directions[(i + 3) % 5] == EDirection.Left) score++;
                                    if (p.tool.directions[(i + 4) % 5] == EDirection.None) score++;
                                    if (score > p.tool.Wrench)
                                        p.tool.Wrench = score;

                                    if (p.tool.directions[(i + 0) % 5] == EDirection.None &&
                                        p.tool.directions[(i + 1) % 5] == EDirection.Right &&
                                        p.tool.directions[(i + 2) % 5] == EDirection.Down &&
                                        p.tool.directions[(i + 3) % 5] == EDirection.Left &&
                                        p.tool.directions[(i + 4) % 5] == EDirection.None)
                                        isValid2 = true;

                                    if (p.tool.directions[(i + 0) % 5] == EDirection.None &&
                                        p.tool.directions[(i + 1) % 5] == EDirection.Left &&
                                        p.tool.directions[(i + 2) % 5] == EDirection.Down &&
                                        p.tool.directions[(i + 3) % 5] == EDirection.Right &&
                                        p.tool.directions[(i + 4) % 5] == EDirection.None)
                                        isValid2 = true;

                                }
                                // Slots 0 and 4 expect None, so an all-None buffer already scores
                                // 2 and the icon starts at Alpha 0.6.
                                p.tool.Alpha = 1.0f - p.tool.Wrench / 5.0f;
                                if (isValid2) {
                                    p.tool.currentTool = ETools.None;
                                    p.tool.Cloth = 0;
                                    isValid2 = false;
                                    for (int i = 0; i < 5; ++i)
                                        p.tool.directions[i] = EDirection.None;
                                    unlock = true;
                                }

                                break;
                            case ETools.Lube:
                                EDirection digital_dir3 = InputManager.GetRightStickDirection(pindex);
                                // The sound plays only when the stick first moves into Down, not
                                // while it is held there.
                                if (p.tool.prev_dir != EDirection.Down && digital_dir3 == EDirection.Down) {
                                    AudioManager.PlayCue("tool_lube");
                                }
                                p.tool.prev_dir = digital_dir3;

                                if (digital_dir3 == EDirection.Down) {
                                    // Counts once per call while Down is held, and the count is
                                    // kept when the stick is released. After 15 counts Alpha is
                                    // 0.5; at 30 the piece unlocks.
                                    p.tool.Lube++;
                                    p.tool.Alpha = 1.0f - p.tool.Lube / 30.0f;
                                    p.tool.validTimer.RestartTimer();

                                    InputManager.VibrateController(Game.ControllingPlayer, 0.1f, 0, 0.1f);
                                }
                                if (p.tool.Lube >= 30) {
                                    p.tool.currentTool = ETools.None;
                                    p.tool.Lube = 0;
                                    unlock = true;
                                }
                                break;
                            case ETools.Hammer:
                                EDirection digital_dir4 = InputManager.GetRightStickDirection(pindex);

                                // Counts one strike each time the stick leaves neutral; three
                                // strikes unlock the piece.
                                if (p.tool.prev_dir == EDirection.None && digital_dir4 != EDirection.None) {
                                    p.tool.Hammer++;
                                    // After one strike Alpha is 1 - 1/3, about 0.67.
                                    p.tool.Alpha = 1.0f - p.tool.Hammer / 3.0f;
                                    p.tool.validTimer.RestartTimer();

                                    AudioManager.PlayCue("tool_hammer");
                                    InputManager.VibrateController(Game.ControllingPlayer, 0.2f, 1, 0.0f);
                                }
                                p.tool.prev_dir = digital_dir4;
                                if (p.tool.Hammer >= 3) {
                                    p.tool.currentTool = ETools.None;
                                    p.tool.Hammer = 0;
                                    unlock = true;
                                }


                                break;

                        }

                        if (unlock) {
                            // Score rises with tool difficulty: Lube 50, Hammer 60, Cloth
                            // 70, Wrench 80.
                            int addedScore = 50;

                            // Hides the hint for the tool that was just completed, using the value
                            // saved before it was cleared.
                            AnimationManager.SetVisible(ScoreDisplay.ToolAnimations[currentTool], false);

                            switch (currentTool) {
                                case ETools.Lube:
                                    addedScore = 50;
                                    break;
                                case ETools.Hammer:
                                    addedScore = 60;
                                    break;
                                case ETools.Cloth:
                                    addedScore = 70;
                                    break;
                                case ETools.Wrench:
                                    addedScore = 80;
                                    break;
                            }
                          

                            // Angle and straight pipes add their world matrix and its inverse to
                            // the board's unlock lists. A piece of any other type adds no
                            // transform but is still scored.
                            switch(p.PipeType) {
                                    case EPipeType.Angle:
                                        Boards[idx].UnlockAngleTransforms.Add((p.World));
                                        Boards[idx].UnlockAngleInverseTransforms.Add(Matrix.Invert(p.World));
                                        break;
                                    case EPipeType.Pipe:
                                        Boards[idx].UnlockPipeTransforms.Add((p.World));
                                        Boards[idx].UnlockPipeInverseTransforms.Add(Matrix.Invert(p.World));
                                        break;
                            }
                            // Adds the points and shows a popup at the piece's screen position,
                            // which was captured before the unlock.
                            LevelManager.AddPoints((uint)addedScore);
                            ScoreDisplay.AddPiecePointsDisplay((int)pieceScreenPosition.X, (int)pieceScreenPosition.Y, (uint)addedScore);
                            AudioManager.PlayCue("piece_released");
                        }
                    }


                }
            }
        }

    }


    /// <summary>
    /// One-player mode: a single board at index 0, driven by the controlling player.
    /// </summary>
    class Singleplayer : PlayState
    {
        public Singleplayer(Game1 _game)
            : base(_game)
        {

        }

        public override void Enter(EStates fromState) {
            base.Enter(fromState);

            // Clearing first means re-entering never keeps an old board. LoadContent runs before
            // BuildBoard.
            Boards.Clear();

            int i = 0;
            float YOffSet = 17.0f;
            float scaleUp = 1.2f;
            Vector3 Offset = new Vector3(0, 7.0f, 0);
            Boards.Add(new Board(Game, Game.ControllingPlayer, Offset, 7, 6, YOffSet, scaleUp, Game.Rand,
                Game.steamParticles, Game.dropsParticles, Game.sparksParticles, Game.bubblesParticles, Game.dustParticles));
            Boards[i].LoadContent();
            Boards[i].BuildBoard();
            
            // Resets the level and score, and gives the water to the controlling player.
            LevelManager.Reset(0);
            ScoreDisplay.PlayerScore.Reset();
            Game.Water.Owner = Game.ControllingPlayer;

            // Creates 0.25-second timers for moving the selection box and removes any tool timers
            // left from an earlier round.
            TimerManager.AddTimer("singlemove1", 0.25f);
            TimerManager.AddTimer("singlemove2", 0.25f);
            TimerManager.RemoveTimer("tool0");
            TimerManager.RemoveTimer("tool1");

            // Moves the right-side wall pieces to X = -62 and the left-side pieces and Pegel to X
            // = 20. Each position change is paired with a SetWorldMatrix call.
            Game.WallRight.Position.X = -62.0f;
            Game.WallRight.SetWorldMatrix();
            Game.WallRightDirt.Position.X = -62.0f;
            Game.WallRightDirt.SetWorldMatrix();
            Game.WallRightEdge.Position.X = -62.0f;
            Game.WallRightEdge.SetWorldMatrix();

            Game.WallLeft.Position.X = 20.0f;
            Game.WallLeft.SetWorldMatrix();

            Game.WallLeftDirt.Position.X = 20.0f;
            Game.WallLeftDirt.SetWorldMatrix();
            Game.WallLeftEdge.Position.X = 20.0f;
            Game.WallLeftEdge.SetWorldMatrix();
            Game.Pegel.Position.X = 20.0f;
            Game.Pegel.SetWorldMatrix();
            // The JoinIn state is overlaid only after the board and walls are set up.
            StateManager.OverlayState(EStates.Singleplayer, EStates.JoinIn);
        }

        public override void Show(EStates fromState) {
            base.Show(fromState);
            // Relies on Enter having created Boards[0].
            Boards[0].SelectBox.Visible = true;
        }

        public override void ExitState() {
            base.ExitState();
            RenderStatus = EGameStateRenderStatus.Hidden;
            InputStatus = EGameStateInputStatus.Inactive;

            // Removes the movement timers and tool timers, resets the level, turns off the
            // tutorial, asks for settings to be saved and clears the alarm pulse.
            TimerManager.RemoveTimer("tool1");
            TimerManager.RemoveTimer("singlemove1");
            TimerManager.RemoveTimer("tool2");
            TimerManager.RemoveTimer("singlemove2");

            LevelManager.Reset(0);
            Tutorial.ShowTutorial = false;
            StorageManager.RequestSaveSettings = true;
            Renderer.AlarmPulse = 0.0f;
        }

        public override void Update(GameTime gameTime) {

            base.Update(gameTime);
            
          }


        public override void HandleInput(GameTime gameTime) {
            if (!Paused) {
                if (Boards[0] != null) {

                    // Holding a direction repeats the move every 0.25 s. Releasing the stick ends
                    // the timer, so the next push moves at once instead of waiting out the delay.
                    if (TimerManager.HasFinished("singlemove1")) {
                        TimerManager.RestartTimer("singlemove1");
                        Boards[0].MoveSelectBox(0, InputManager.GetDirection(Game.ControllingPlayer));
                    }
                    if (InputManager.IsControlZeroed(Game.ControllingPlayer)) {
                        TimerManager.EndTimer("singlemove1");
                    }
                    // Called every frame so tool gestures are sampled continuously on board 0,
                    // selection box 0.
                    UnlockPiece(0, 0);

                    // A rotates right and X rotates left, but only when a piece is under the box.
                    if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A)) {
                        if (Boards[0].GetCurrentPiece(0) != null) {
                            Boards[0].RotateRightCurrentPiece(0);
                        }
                    }

                    if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.X)) {
                        if (Boards[0].GetCurrentPiece(0) != null) {
                            Boards[0].RotateLeftCurrentPiece(0);
                        }
                    }
                      
                    if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.Start))
                        StateManager.OverlayState(EStates.Singleplayer, EStates.GameMenu);

                    // Y opens the marketplace only while the trial tool dialog is open.
                    if(AnimationManager.TrialToolDialogOpen && InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.Y)) {
                        StateManager.Game.ShowMarketplace();
                    }


                  }
                // Reaches PlayState's empty HandleInput and runs only while unpaused.
                base.HandleInput(gameTime);
            }


        }


    }
}
