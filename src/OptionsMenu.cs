/*
 * Options popup with six items: the first two are volume sliders moved with left and right, the
 * other four act on the A button. The constructor must add the items before LoadContent runs,
 * because LoadContent places the bars and checkboxes from the positions of items 0 to 3. Volumes
 * are copied from AudioManager whenever the state is entered or shown, changed here and pushed
 * back at once through its setters. Both Hide and ExitState raise
 * StorageManager.RequestSaveSettings. HandleInput records the highlighted item in ActiveItem,
 * which Update then reads to decide whether the select button appears.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    class OptionsMenu : MenuState
    {
        Texture2D bar;
        Texture2D bg_bar;
        Texture2D checkedTexture;
        Texture2D uncheckedTexture;
        /// <summary>
        /// Local volume copies, kept in 0 to 100; the 50s only last until LoadContent reads
        /// AudioManager.
        /// </summary>
        int sfxVolume = 50;
        int ambientVolume = 50;
        /// <summary>
        /// Highlighted item index, -1 until HandleInput first sets it; 0 and 1 are the sliders, 2
        /// to 5 the A-button items.
        /// </summary>
        public int ActiveItem = -1;

        Vector2 SoundBarPosition = Vector2.Zero;
        Vector2 SoundBarPositionBkg = Vector2.Zero;
        /// <summary>
        /// Source rectangle covering the whole bar background texture, set in LoadContent.
        /// </summary>
        Rectangle sRect;

        Vector2 AmbientBarPosition = Vector2.Zero;
        Vector2 AmbientBarPositionBkg = Vector2.Zero;

        Vector2 TutorialCheckboxPosition = Vector2.Zero;
        Rectangle checkBoxRect;

        Vector2 VibrationCheckboxPosition = Vector2.Zero;

        Vector2 options_pos = Vector2.Zero;
        /// <summary>
        /// Covers the whole BigPopup texture, set in LoadContent.
        /// </summary>
        Rectangle optionsRect;

        public OptionsMenu( Game1 _game )
            : base( _game )
        {
            // Anchor of the menu; bars and checkboxes are placed 300 pixels left of its X.
            MenuPosition.X = 550;
            MenuPosition.Y = 300;

            // Item order is relied on: ActiveItem cases, LoadContent and Draw2D all refer to these
            // items by index 0 to 5.
            AddItem("Sound Volume", ECallbackCommand.SfxVolume, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Ambient Volume", ECallbackCommand.AmbientVolume, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Show Tutorial", ECallbackCommand.ShowTutorial, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Use Vibration", ECallbackCommand.UseVibration, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Select Storage Device", ECallbackCommand.ChangeStorage, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Change Controller", ECallbackCommand.ChangeController, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);

            ShowAbortButton = true;
            PopupType = EPopupType.Big;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            bar = Game.Content.Load<Texture2D>("Textures//volume_bar");
            bg_bar = Game.Content.Load<Texture2D>("Textures//volume_bar_bkg");
            checkedTexture = Game.Content.Load<Texture2D>("Textures//checked");
            uncheckedTexture = Game.Content.Load<Texture2D>("Textures//unchecked");

            sfxVolume = AudioManager.SfxVolume;
            ambientVolume = AudioManager.AmbientVolume;

            checkBoxRect = new Rectangle(0, 0, checkedTexture.Width, checkedTexture.Height);
            
            sRect = new Rectangle(0, 0, bg_bar.Width, bg_bar.Height);
            // Must match the 300 used in Draw2D, which resets each bar's X every frame from
            // MenuPosition.
            int padding = 300;
            // Centres the bar on its item row: item Y plus menu Y minus half the bar height; for
            // example, item Y 0, menu Y 300 and bar height 20 give 290.
            SoundBarPosition = new Vector2(
                MenuPosition.X - padding,
                items[0].Position.Y + MenuPosition.Y - bar.Height / 2);

            SoundBarPositionBkg = new Vector2(
                MenuPosition.X - padding,
                items[0].Position.Y + MenuPosition.Y - bar.Height / 2);

            AmbientBarPosition = new Vector2(
                MenuPosition.X - padding,
                items[1].Position.Y + MenuPosition.Y - bar.Height / 2);

            AmbientBarPositionBkg = new Vector2(
                MenuPosition.X - padding,
                items[1].Position.Y + MenuPosition.Y - bar.Height / 2);

            // Right-aligns the checkbox with the end of the bar background; with a background 400
            // wide and a checkbox 32 wide, X is 550 - 300 + 400 - 32 = 618.
            TutorialCheckboxPosition = new Vector2(
                MenuPosition.X - padding + bg_bar.Width - checkedTexture.Width,
                items[2].Position.Y + MenuPosition.Y - checkedTexture.Height / 2);

            VibrationCheckboxPosition = new Vector2(
                MenuPosition.X - padding + bg_bar.Width - checkedTexture.Width,
                items[3].Position.Y + MenuPosition.Y - checkedTexture.Height / 2);

            optionsRect = new Rectangle( 0, 0, Renderer.BigPopup.Width, Renderer.BigPopup.Height );
            
            // Popup centre: middle of the back buffer, 50 pixels lower; a 1280 by 720 buffer gives
            // (640, 410).
            options_pos.X = Game.graphics.PreferredBackBufferWidth / 2.0f;
            options_pos.Y = Game.graphics.PreferredBackBufferHeight / 2.0f + 50;

        }
        /// <summary>
        /// Used when the menu comes back into view; it reactivates the state, sizes MenuWindow from
        /// dekoBoard's ColPipes and RowPipes, and rereads the volumes in case they changed
        /// meanwhile.
        /// </summary>
        public override void Show(EStates fromState)
        {
            base.Show(fromState);
            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;

            sfxVolume = AudioManager.SfxVolume;
            ambientVolume = AudioManager.AmbientVolume;
        }
        public override void Hide()
        {
            base.Hide();
            RenderStatus = EGameStateRenderStatus.Hidden;
            InputStatus = EGameStateInputStatus.Inactive;
            // Hide and ExitState both raise this flag, so leaving either way asks for the settings
            // to be stored.
            StorageManager.RequestSaveSettings = true;
        }
        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);

            // Unlike Show, entering uses a fixed 5 by 2 MenuWindow at 5, 8.
            MenuWindow.X = 5;
            MenuWindow.Y = 8;
            MenuWindow.Width = 5;
            MenuWindow.Height = 2;
            sfxVolume = AudioManager.SfxVolume;
            ambientVolume = AudioManager.AmbientVolume;
        }

        public override void ExitState()
        {
            base.ExitState();
            StorageManager.RequestSaveSettings = true;
        }

        public override void Update(GameTime gameTime)
        {
            // The select button shows only for items 2 to 5, which act on A; the sliders use left
            // and right instead.
            base.Update(gameTime);

            // If hovering over an option item, show select button.
            if( ActiveItem == 2 || ActiveItem == 3 || ActiveItem == 4 || ActiveItem == 5)
                ShowSelectButton = true;
            else
                ShowSelectButton = false;
        }

        public override void HandleInput(GameTime gameTime)
        {
            // The A and B checks below read ActiveItem as it stood before this call updates it
            // from currentItem.
            base.HandleInput(gameTime);

            // Select Event
            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
            {
                switch (ActiveItem)
                {
                    // Toggles the tutorial; turning it on restarts it.
                    case 2:
                        AudioManager.PlayCue("points_count");
                        Tutorial.ShowTutorial = !Tutorial.ShowTutorial;
                        if (Tutorial.ShowTutorial)
                        {
                            Tutorial.Restart();
                            // Options opened from GameMenu means a game is already running, and
                            // the tutorial is told so.
                            if (FromState == EStates.GameMenu)
                                Tutorial.GameIsRunning = true;
                        }
                        break;
                    case 3:
                        AudioManager.PlayCue("points_count");
                        InputManager.UseVibration = !InputManager.UseVibration;
                        break;
                    // Select Storage Device reruns StorageManager.Initialize.
                    case 4:
                        StorageManager.Initialize();
                        break;
                    case 5:
                        // Change Controller switches from this state to Intro.
                        StateManager.SwitchState(EStates.OptionsMenu, EStates.Intro);
                        break;
                    default:
                        break;
                }
            }
            
            // Back Event
            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B))
            {
                AudioManager.PlayCue("menu_back");
                // Back from the in-game menu overlays GameMenu again; from any other state it
                // switches to that state outright.
                if (FromState != EStates.GameMenu)
                    StateManager.SwitchState(EStates.OptionsMenu, FromState);
                else
                    StateManager.OverlayState(EStates.OptionsMenu, FromState);
            }

            // Set active item for displaying the select / back button
            switch (items[currentItem].ECommand)
            {
                // All six commands of this menu are listed, so ActiveItem follows currentItem for
                // each; any other command would leave it unchanged.
                case ECallbackCommand.SfxVolume:
                case ECallbackCommand.AmbientVolume:
                case ECallbackCommand.ShowTutorial:
                case ECallbackCommand.UseVibration:
                case ECallbackCommand.ChangeStorage:
                case ECallbackCommand.ChangeController:
                    ActiveItem = currentItem;
                    break;
                default:
                    break;
            }

            // Popup navigation
            EDirection direction = InputManager.GetDirection(Game.ControllingPlayer);

            // Each direction event moves the highlighted volume by one and clamps it to 0..100; at
            // 0, Left gives -1, which is clamped back to 0, and 0 is still sent to AudioManager.
            switch (direction)
            {
                case (EDirection.Left):
                    if (ActiveItem == 0)
                    {
                        sfxVolume--;
                        if (sfxVolume < 0)
                            sfxVolume = 0;

                        AudioManager.SetSfxVolume(sfxVolume);
                    }
                    if (ActiveItem == 1)
                    {
                        ambientVolume--;
                        if (ambientVolume < 0)
                            ambientVolume = 0;

                        AudioManager.SetAmbientVolume(ambientVolume);
                    }
                    break;
                case (EDirection.Right):
                    if (ActiveItem == 0)
                    {
                        sfxVolume++;
                        if (sfxVolume > 100)
                            sfxVolume = 100;

                        AudioManager.SetSfxVolume(sfxVolume);
                    }
                    if (ActiveItem == 1)
                    {
                        ambientVolume++;
                        if (ambientVolume > 100)
                            ambientVolume = 100;

                        AudioManager.SetAmbientVolume(ambientVolume);
                    }
                    break;
            }
        }

        public override void Draw2D( GameTime gameTime )
        {
            TextManager.DrawText(ScoreDisplay.ScreenCenter.X, 100, ColorManager.PrimaryColor.Bright, "Options", ETextSize.FontSize4, 1.0f, Align.Center, Align.Middle);

            // Subtracting half the popup size centres it on options_pos.
            Game.sprite.Draw( Renderer.BigPopup, options_pos - 0.5f * new Vector2( optionsRect.Width, optionsRect.Height ), optionsRect, Color.White );
            
            // The fill is the right-hand part of the bar texture: with a bar 200 wide and volume
            // 30, width is 60 and the source starts at x 140.
            float percent = (sfxVolume / 100.0f);
            // X is reset each frame from MenuPosition, so a changed MenuPosition moves the bars
            // without rerunning LoadContent.
            SoundBarPosition.X = MenuPosition.X - 300;
            int width = (int)(bar.Width * percent);
            var dest = new Rectangle((int)SoundBarPosition.X, (int)SoundBarPosition.Y, width, bar.Height);
            var source = new Rectangle( (int)(bar.Width * (1f-percent)), 0, width, bar.Height );

            Game.sprite.Draw(bar, dest, source, items[0].Color);
            // The background is drawn after the fill, at the same spot.
            Game.sprite.Draw( bg_bar, SoundBarPositionBkg, sRect, ColorManager.PrimaryColor.Dark );

            percent = (ambientVolume / 100.0f);
            AmbientBarPosition.X = MenuPosition.X - 300;
            width = (int)( bar.Width * percent );
            dest = new Rectangle((int)AmbientBarPosition.X, (int)AmbientBarPosition.Y, width, bar.Height);
            source = new Rectangle( (int)( bar.Width * ( 1f - percent ) ), 0, width, bar.Height );

            Game.sprite.Draw(bar, dest, source, items[1].Color);
            Game.sprite.Draw( bg_bar, AmbientBarPositionBkg, sRect, ColorManager.PrimaryColor.Dark );

            // The checkbox texture is chosen each frame from the live flag, so a toggle shows at
            // once.
            var tutorialCheckboxTexture = (Tutorial.ShowTutorial) ? checkedTexture : uncheckedTexture;
            Game.sprite.Draw(tutorialCheckboxTexture, TutorialCheckboxPosition, checkBoxRect, ColorManager.PrimaryColor.Brighter);

            var vibrationCheckboxTexture = (InputManager.UseVibration) ? checkedTexture : uncheckedTexture;
            Game.sprite.Draw(vibrationCheckboxTexture, VibrationCheckboxPosition, checkBoxRect, ColorManager.PrimaryColor.Brighter);

            // base.Draw2D runs last, after the popup, bars and checkboxes.
            base.Draw2D( gameTime );
        }
    }
}
