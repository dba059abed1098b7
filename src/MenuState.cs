/*
 * Provides the shared behaviour of the menu screens. Items are stacked vertically by Padding, and
 * input moves currentItem, throttled by the "menumove" timer. Update slides the selected item,
 * spins a 3D select box and places it next to that item. Draw2D renders the items and the B/A
 * button hints. LoadContent reads PopupType to place the hints, so a subclass must set PopupType
 * before LoadContent runs, as JoinIn does in its constructor. Enter moves the wall models and
 * Pegel to X = -20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    public class MenuState : GameState
    {
        #region EPopupType enum
        /// <summary>
        /// Chooses the button-hint offsets used in LoadContent.
        /// </summary>
        public enum EPopupType : int
        {
            Small,
            Medium,
            Big
        }
        #endregion

        /// <summary>
        /// Each item's ID equals its index when it was added; Update compares ID with currentItem.
        /// </summary>
        public List<MenuItem> items = new List<MenuItem>();
        /// <summary>
        /// Added to every item position when drawing and when placing the select box.
        /// </summary>
        public IntPosition MenuPosition = new IntPosition(0, 0, 0);

        public int Padding = 45;
        public int currentItem;
        public NavigationMode navigationMode;

        public Rectangle AbortButtonRect = new Rectangle();
        public Rectangle ContinueButtonRect = new Rectangle();
        public Rectangle SelectButtonRect = new Rectangle();

        public int animatedPadding;
        public bool AllowInput = true;

        public EPopupType PopupType = EPopupType.Big;

        public bool ShowAbortButton = false;
        public bool ShowSelectButton = false;
        public bool ShowContinueButton = false;

        /// <summary>
        /// Radians added to the select box's rotation each Update. IncreaseSpeed nudges it, and
        /// Update decays it.
        /// </summary>
        public float f_rotate_speed;
        public float f_rotate_acc = 0.01f;

        public float f_rotate_selectbox;

        public float MenuAlpha = 1.0f;

        public MenuState(Paipa.Game1 game) : 
            base(game)
        {
            // initialize the timemanager for animated moves
            TimerManager.AddTimer("menumove", 0.25f);
        }


        public override void LoadContent()
        {
            base.LoadContent();

            // Button hints are drawn at half the texture size.
            AbortButtonRect.Width = Renderer.BButton.Width / 2;
            AbortButtonRect.Height = Renderer.BButton.Height / 2;

            // Offsets are taken from the inherited dimension. For Small, X = dimension.X - 470.
            switch (PopupType)
            {
                case EPopupType.Big:
                    AbortButtonRect.X = (int)(dimension.X - 250);
                    AbortButtonRect.Y = (int)(dimension.Y - 150) + AbortButtonRect.Height / 2;
                    break;
                case EPopupType.Small:
                    AbortButtonRect.X = (int)(dimension.X - 470);
                    AbortButtonRect.Y = (int)(dimension.Y - 250) + AbortButtonRect.Height / 2;
                    break;
                case EPopupType.Medium:
                    AbortButtonRect.X = (int)(dimension.X - 250);
                    AbortButtonRect.Y = (int)(dimension.Y - 270) + AbortButtonRect.Height / 2;
                    break;
            }

            ContinueButtonRect.Width = Renderer.AButton.Width/2;
            ContinueButtonRect.Height = Renderer.AButton.Height/2;

            switch (PopupType)
            {
                case EPopupType.Big:
                    ContinueButtonRect.X = (int)(dimension.X - 250);
                    ContinueButtonRect.Y = (int)(dimension.Y - 150) + ContinueButtonRect.Height / 2;
                    break;
                case EPopupType.Small:
                    ContinueButtonRect.X = (int)(dimension.X - 470);
                    ContinueButtonRect.Y = (int)(dimension.Y - 250) + ContinueButtonRect.Height / 2;
                    break;
                case EPopupType.Medium:
                    ContinueButtonRect.X = (int)(dimension.X - 250);
                    ContinueButtonRect.Y = (int)(dimension.Y - 270) + ContinueButtonRect.Height / 2;
                    break;
            }

            // The select icon is drawn at 30% of the A-button texture size.
            SelectButtonRect = new Rectangle(0, 0, (int)(Renderer.AButton.Width * 0.3f), (int)(Renderer.AButton.Height * 0.3f));
        }

        public void AddItem(string itemText, ECallbackCommand eCommand, Color color, ETextSize textSize,
            Align horizontal, Align vertical)
        {
            // X starts at 0; Update animates it between 0 and 20.
            int PositionX = 0;

            // Rows are spaced by Padding; the third item (Count 2) with Padding 45 gets Y = 90.
            int PositionY = items.Count * Padding;

            MenuItem item = new MenuItem(PositionX, PositionY, itemText, items.Count, eCommand, color, textSize,
                horizontal, vertical);

            items.Add(item);
        }

        public void IncreaseSpeed(int dir)
        {
            // dir is +1 or -1, so moving down spins the box forward and moving up spins it back,
            // by 0.01 per step.
            f_rotate_speed += f_rotate_acc*dir;
        }

        public void NextItem()
        {
            int lastItem = currentItem;
            currentItem++;
            // The index is clamped to the list. With an empty list the Min yields -1.
            currentItem = Math.Max(0, currentItem);
            currentItem = Math.Min(items.Count - 1, currentItem);

            // The sound and spin happen only on a real change, so pressing at either end does
            // nothing.
            if (lastItem != currentItem)
            {
                AudioManager.PlayCue("menu_move_down");
                IncreaseSpeed(1);
            }
        }

        public void PreviousItem()
        {
            int lastItem = currentItem;
            currentItem--;
            currentItem = Math.Max(0, currentItem);
            currentItem = Math.Min(items.Count - 1, currentItem);

            // Outside trial mode, item 0 is skipped in MainMenu and GameMenu. Moving up from 1
            // lands on 0, is forced back to 1, and so plays no sound.
            if (currentItem == 0 && !StateManager.Game.IsTrialMode())
            {
                if (StateManager.GetCurrentState() == EStates.MainMenu || StateManager.GetCurrentState() == EStates.GameMenu)
                {
                    currentItem = 1;
                }
            }

            if (lastItem != currentItem)
            {
                AudioManager.PlayCue("menu_move_up");
                IncreaseSpeed(-1);
            }
        }

        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            #region Handle Directional Input

            // The timer gates each move. Restarting it after every accepted poll gives the 0.25 s
            // repeat.
            if (AllowInput && TimerManager.HasFinished("menumove"))
            {
                TimerManager.RestartTimer("menumove");

                switch (InputManager.GetDirection(Game.ControllingPlayer))
                {
                    case EDirection.Up:
                        {
                            if (navigationMode == NavigationMode.Vertical)
                                PreviousItem();

                            break;
                        }
                    case EDirection.Down:
                        {
                            if (navigationMode == NavigationMode.Vertical)
                                NextItem();

                            break;
                        }
                    // In horizontal mode, Left advances and Right goes back.
                    case EDirection.Left:
                        {
                            if (navigationMode == NavigationMode.Horizontal)
                                NextItem();

                            break;
                        }
                    case EDirection.Right:
                        {
                            if (navigationMode == NavigationMode.Horizontal)
                                PreviousItem();

                            break;
                        }
                }
            }

            #endregion

            #region Handle Menu Light

            for (int i = 0; i < 2; i++)
            {
                float factor = 1.6f;
                // The two lights move in opposite directions: a right-stick left step moves light
                // 0 by -1.6 and light 1 by +1.6 in X.
                factor = (i == 1) ? factor * -1 : factor;

                if (InputManager.GetRightStickDirection(Game.ControllingPlayer) == EDirection.Left)
                {
                    Renderer.LightPosition[i].X -= factor;
                }

                if (InputManager.GetRightStickDirection(Game.ControllingPlayer) == EDirection.Right)
                {
                    Renderer.LightPosition[i].X += factor;
                }

                if (InputManager.GetRightStickDirection(Game.ControllingPlayer) == EDirection.Down)
                {
                    Renderer.LightPosition[i].Y -= factor;
                }

                if (InputManager.GetRightStickDirection(Game.ControllingPlayer) == EDirection.Up)
                {
                    Renderer.LightPosition[i].Y += factor;
                }

                if (InputManager.IsButtonDown(Game.ControllingPlayer, Buttons.LeftShoulder))
                {
                    Renderer.LightPosition[i].Z += factor;
                }

                if (InputManager.IsButtonDown(Game.ControllingPlayer, Buttons.RightShoulder))
                {
                    Renderer.LightPosition[i].Z -= factor;
                }

            }

            #endregion

            // When the stick is centred the timer is ended, so the next press acts immediately
            // instead of waiting out the delay.
            if (InputManager.IsControlZeroed(Game.ControllingPlayer))
                TimerManager.EndTimer("menumove");
        }

        public override void Draw3D(GameTime gameTime)
        {
            base.Draw3D(gameTime);

            // The board's pipes and angles are drawn on every menu frame. The select box and glow
            // are drawn only when there are items.
            Game.PipeModel.DrawInstances(Game.dekoBoard.PipeTransforms.ToArray(), Game.dekoBoard.PipeInverseTransforms.ToArray());
            Game.AngleModel.DrawInstances(Game.dekoBoard.AngleTransforms.ToArray(), Game.dekoBoard.AngleInverseTransforms.ToArray());

            if (items.Count > 0)
            {
                Game.dekoBoard.SelectBox.Draw(gameTime);

                DrawSelectGlow(Game.dekoBoard.SelectGlow);
            }
            
        }

        public override void Draw2D(GameTime gameTime)
        {
            base.Draw2D(gameTime);


            if (ShowAbortButton)
            {
                Game.sprite.Draw(Renderer.BButton, AbortButtonRect, Color.White);
                // The label is right-aligned to end at the icon's left edge and centred on its
                // height.
                TextManager.DrawText(AbortButtonRect.X, AbortButtonRect.Y + AbortButtonRect.Height / 2,
                    Color.Red, "Back", ETextSize.FontSize1, 1.0f, Align.Right, Align.Middle);
            }

            if (ShowContinueButton)
            {
                Game.sprite.Draw(Renderer.AButton, ContinueButtonRect, Color.White);
                TextManager.DrawText(ContinueButtonRect.X, ContinueButtonRect.Y + ContinueButtonRect.Height / 2,
                    Color.Green, "Continue", ETextSize.FontSize1, 1.0f, Align.Right, Align.Middle);
            }

            if (ShowSelectButton)
            {
                Game.sprite.Draw(Renderer.AButton, SelectButtonRect, Color.White);
            }

            foreach (MenuItem item in items)
            {
                if (item.Visible)
                {
                    TextManager.DrawText(item.Position.X + MenuPosition.X, item.Position.Y + MenuPosition.Y,
                        item.Color, item.displayName, item.text_size, 1.0f, item.Horizontal, item.Vertical);
               
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The same skip as in PreviousItem, applied every frame, so any state that sets
            // currentItem to 0 is moved to 1.
            if (currentItem == 0 && !StateManager.Game.IsTrialMode())
            {
                if (StateManager.GetCurrentState() == EStates.MainMenu || StateManager.GetCurrentState() == EStates.GameMenu)
                {
                    currentItem = 1;
                }
            }

            // A decay of 0.995 per frame halves the spin in about 138 frames.
            f_rotate_speed *= 0.995f;

            f_rotate_selectbox += f_rotate_speed;

            // Only the upper bound is wrapped; negative angles are left as they are.
            if (f_rotate_selectbox >= MathHelper.TwoPi)
            {
                f_rotate_selectbox -= MathHelper.TwoPi;
            }

            Game.dekoBoard.SelectBox.Rotation.Z = f_rotate_selectbox;

            #region Change Color

            foreach (MenuItem item in items)
            {
                if (item.Visible)
                {

                    // A newly selected item restarts its animation and slides from X = 20 to 0 as
                    // 20·t. A deselected item slides back from 0 to 20. At t = 0.5 both are at 10.
                    if (item.ID == currentItem)
                    {
                        if (item.Selected == false)
                        {
                            item.AnimationTime = 1.0f;
                        }

                        item.Selected = true;

                        if (item.AnimationTime > 0.0f)
                        {
                            item.AnimationTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / item.TotalAnimationTime;
                            item.Position.X = 20f * item.AnimationTime;
                            // Clamped to zero so that the block stops on the next frame.
                            if (item.AnimationTime < 0.0f)
                                item.AnimationTime = 0.0f;
                        }

                        item.Color = ColorManager.PrimaryColor.Brighter;

                        // The box is placed 25 px left of the selected item, converted from screen
                        // to 3D coordinates.
                        Vector3 vPos = Game.Get3DPosition((int)item.Position.X - 25 + MenuPosition.X,
                            (int)item.Position.Y + MenuPosition.Y);
                        Game.dekoBoard.SelectBox.Position.X = vPos.X * 1.0f;
                        Game.dekoBoard.SelectBox.Position.Y = vPos.Y * 1.0f;
                        Game.dekoBoard.SelectBox.SetWorldMatrix();

                        // The select icon is centred on that same point, 25 px left of the item.
                        SelectButtonRect.X = (int)item.Position.X + MenuPosition.X - 25 - SelectButtonRect.Height / 2;
                        SelectButtonRect.Y = (int)item.Position.Y + MenuPosition.Y - SelectButtonRect.Width / 2;
                    }
                    else
                    {
                        if (item.Selected == true)
                        {
                            item.AnimationTime = 1.0f;
                        }

                        item.Selected = false;

                        if (item.AnimationTime > 0.0f)
                        {
                            item.AnimationTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / item.TotalAnimationTime;
                            item.Position.X = 20f - 20f * item.AnimationTime;
                            if (item.AnimationTime < 0.0f)
                                item.AnimationTime = 0.0f;
                        }

                        item.Color = ColorManager.PrimaryColor.Bright;
                    }
                }
            }

            #endregion

            // Copied after the box is placed this frame, so the glow shares its position and
            // rotation.
            Game.dekoBoard.SelectGlow.World = Game.dekoBoard.SelectBox.World;
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);

            // Each model's world matrix is rebuilt right after its position changes, so the move
            // takes effect.
            Game.WallRight.Position.X = -20f;
            Game.WallRight.SetWorldMatrix();

            Game.WallRightDirt.Position.X = -20f;
            Game.WallRightDirt.SetWorldMatrix();

            Game.WallRightEdge.Position.X = -20f;
            Game.WallRightEdge.SetWorldMatrix();

            Game.WallLeft.Position.X = -20f;
            Game.WallLeft.SetWorldMatrix();

            Game.WallLeftDirt.Position.X = -20f;
            Game.WallLeftDirt.SetWorldMatrix();

            Game.WallLeftEdge.Position.X = -20f;
            Game.WallLeftEdge.SetWorldMatrix();

            Game.Pegel.Position.X = -20f;
            Game.Pegel.SetWorldMatrix();
        }
    }
}
