/*
 * Polls the controlling gamepad once per frame and turns it into one-shot button events, stick and
 * DPad directions, and timed vibration. Initialize must run first: it stores the game, creates the
 * event table with seven buttons and seeds the previous pad state. Update then compares the
 * current pad with the previous one to flag buttons that went from up to down, counts vibration
 * time down, and raises a connect-controller overlay during single-player play when the pad is
 * gone. GetButtonEvent consumes those flags, while the direction and button queries read the live
 * pad state on each call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Paipa{
    public static class InputManager 
    {
        #region Fields

        // Allow controller to be low sensivity
        static float DeadZone = 0.01f;
        
        /// <summary>
        /// Gamepad control
        /// </summary>
        static GamePadState prevGamepads;

        public static bool UseVibration = true;

        /// <summary>
        /// Maps each tracked button to whether it was newly pressed in the latest Update; the first
        /// GetButtonEvent that reads a true value clears it.
        /// </summary>
        static Dictionary<Buttons, bool> ButtonEvents;
        public static bool GamepadConnected;
        /// <summary>
        /// Seconds of vibration left; Update stops the motors once this counts down to zero or
        /// below.
        /// </summary>
        public static float VibrationTime;
        public static Game1 Game;
        #endregion

        
        /// <summary>
        /// Returns true at most once per press, because the flag is cleared on read: if two callers
        /// check the same button in one frame, only the first sees it. Buttons absent from the
        /// table, such as the DPad ones, always return false.
        /// </summary>
        public static bool GetButtonEvent(PlayerIndex idx, Buttons button)
        {    
        
            
            // search the dictionary for the key:
                if ( ButtonEvents.ContainsKey(button) && ( ButtonEvents[button] == true) )
                {
                    ButtonEvents[button] = false;
                    // reset the value
                    return true;
                }

                // failed to find key or desired value returned false
                return false;

            
        }

        public static void Initialize(Game1 game) 
        {
            Game = game;
            ButtonEvents = new Dictionary<Buttons, bool>();

            /// Gamepad control
            // Seeds the previous state so a button already held at startup is not reported as a
            // fresh press on the first Update.
            prevGamepads = GamePad.GetState(PlayerIndex.One);
            // Initialize the button bools
            ButtonEvents[Buttons.A] = false;
            ButtonEvents[Buttons.B] = false;
            ButtonEvents[Buttons.X] = false;
            ButtonEvents[Buttons.Y] = false;
            ButtonEvents[Buttons.Start] = false;

            // Dpad emulation
            ButtonEvents[Buttons.RightShoulder] = false;
            ButtonEvents[Buttons.LeftShoulder] = false;
        }

        public static EDirection GetRightStickDirection(PlayerIndex idx)
        {
	        GamePadState gpState = GamePad.GetState(idx);

	        // The axis with the larger magnitude decides the direction, and a tie goes to the
	        // horizontal axis. For example (0.3, -0.6) gives Down, while (0.005, 0) falls inside
	        // the dead zone and gives None.
	        if (System.Math.Abs(gpState.ThumbSticks.Right.Y) > System.Math.Abs(gpState.ThumbSticks.Right.X))
	        {
		        if (gpState.ThumbSticks.Right.Y > DeadZone)
			        return EDirection.Up;
		        else if (gpState.ThumbSticks.Right.Y < -DeadZone)
			        return (EDirection.Down);
	        }
	        else
	        {
		        if (gpState.ThumbSticks.Right.X > DeadZone)
			        return EDirection.Right;
		        else if (gpState.ThumbSticks.Right.X < -DeadZone)
			        return (EDirection.Left);
	        }

	        return (EDirection.None);
        }

        public static void VibrateController(PlayerIndex idx, float time, float bigMotor, float smallMotor)
        {
	        // With vibration turned off, neither the motors nor the remaining time are touched.
	        if (UseVibration)
	        {
		        VibrationTime = time;

		        GamePad.SetVibration(idx, bigMotor, smallMotor);
	        }
        }

        public static void StopVibration(PlayerIndex idx)
        {
	        if (UseVibration)
	        {
		        VibrationTime = 0;
		        GamePad.SetVibration(idx, 0, 0); ;
	        }
        }

        public static EDirection GetDirection(PlayerIndex idx)
        {
	        // Check analog controls
	        GamePadState gpState = GamePad.GetState(idx);

	        // The left stick uses the same dominant-axis rule as the right stick, and the DPad is
	        // consulted only when the stick gives no direction. Among DPad buttons, Up wins over
	        // Down, then Right, then Left.
	        if (System.Math.Abs(gpState.ThumbSticks.Left.Y) > System.Math.Abs(gpState.ThumbSticks.Left.X))
	        {
		        if (gpState.ThumbSticks.Left.Y > DeadZone)
			        return EDirection.Up;
		        else if (gpState.ThumbSticks.Left.Y < -DeadZone)
			        return (EDirection.Down);
	        }
	        else
	        {
		        if (gpState.ThumbSticks.Left.X > DeadZone)
			        return EDirection.Right;
		        else if (gpState.ThumbSticks.Left.X < -DeadZone)
			        return (EDirection.Left);
	        }

	        // Check DPad
	        if (gpState.DPad.Up == ButtonState.Pressed)
		        return EDirection.Up;
	        else if (gpState.DPad.Down == ButtonState.Pressed)
		        return EDirection.Down;
	        else if (gpState.DPad.Right == ButtonState.Pressed)
		        return EDirection.Right;
	        else if (gpState.DPad.Left == ButtonState.Pressed)
		        return EDirection.Left;
	        else
		        return EDirection.None;
        }

        private static bool NoDPadButtonPressed(PlayerIndex idx)
        {
	        GamePadState gpState = GamePad.GetState(idx);

	        // True only when all four DPad buttons are released.
	        if (gpState.DPad.Up == ButtonState.Released)
	        {
		        if (gpState.DPad.Down == ButtonState.Released)
		        {
			        if (gpState.DPad.Left == ButtonState.Released)
			        {
				        if (gpState.DPad.Right == ButtonState.Released)
					        return true;
			        }
		        }
	        }

	        return false;
        }

        /// <summary>
        /// True only when both left stick axes are strictly below the dead zone and no DPad button
        /// is down.
        /// </summary>
        public static bool IsControlZeroed(PlayerIndex idx)
        {
	        GamePadState gpState = GamePad.GetState(idx);

	        if (System.Math.Abs(gpState.ThumbSticks.Left.Y) < DeadZone)
	        {
		        if (System.Math.Abs(gpState.ThumbSticks.Left.X) < DeadZone)
		        {
			        if (NoDPadButtonPressed(idx))
				        return true;
		        }
	        }

	        return false;
        }

        public static bool IsButtonDown(PlayerIndex idx, Buttons button)
        {
	        GamePadState gpState = GamePad.GetState(idx);
	        if (gpState.IsButtonDown(button))
		        return true;

	        return false;
        }

        public static void Update(GameTime gameTime)
        {
	        /// Gamepad control
	        GamePadState currentGamepad;

	        for (int i = 0; i < 1; i++)	// Number of gamepad players is one (game1.GameplayPlayerCount)
	        {

		        // Player One
		        PlayerIndex playerIndex = Game.ControllingPlayer;
		        currentGamepad = GamePad.GetState(playerIndex);

		        // Check gamepad connect
		        if (currentGamepad.IsConnected == false)
		        {
			        GamepadConnected = false;

			        // If the controlling player has disconnected, show overlay
			        if (playerIndex == Game.ControllingPlayer)
			        {
				        // Only single-player play gets the overlay; in other states a disconnect
				        // just clears GamepadConnected.
				        if (StateManager.GetCurrentState() == EStates.Singleplayer)
				        {
					        StateManager.OverlayState(EStates.Singleplayer, EStates.ConnectController);
				        }
			        }
		        }
		        else
		        {
			        GamepadConnected = true;
				        // Update vibration time;
			        if (VibrationTime > 0)
			        {
				        VibrationTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

				        if (VibrationTime <= 0)
				        {
					        GamePad.SetVibration(playerIndex, 0, 0);
				        }
			        }

			        // An event is true only on the frame a button goes from up to down. Holding
			        // the button keeps the flag false on later frames, and each Update overwrites
			        // any flag not yet read.
			        ButtonEvents[Buttons.A] = (prevGamepads.IsButtonUp(Buttons.A) && currentGamepad.IsButtonDown(Buttons.A));
			        ButtonEvents[Buttons.B] = (prevGamepads.IsButtonUp(Buttons.B) && currentGamepad.IsButtonDown(Buttons.B));
			        ButtonEvents[Buttons.X] = (prevGamepads.IsButtonUp(Buttons.X) && currentGamepad.IsButtonDown(Buttons.X));
			        ButtonEvents[Buttons.Y] = (prevGamepads.IsButtonUp(Buttons.Y) && currentGamepad.IsButtonDown(Buttons.Y));
			        ButtonEvents[Buttons.Start] = (prevGamepads.IsButtonUp(Buttons.Start) && currentGamepad.IsButtonDown(Buttons.Start));

			        ButtonEvents[Buttons.LeftShoulder] = (prevGamepads.IsButtonUp(Buttons.LeftShoulder) && currentGamepad.IsButtonDown(Buttons.LeftShoulder));
			        ButtonEvents[Buttons.RightShoulder] = (prevGamepads.IsButtonUp(Buttons.RightShoulder) && currentGamepad.IsButtonDown(Buttons.RightShoulder));

			        // Saved only while connected, so the next frame compares against the last
			        // state seen from a connected pad.
			        prevGamepads = currentGamepad;
		        }
	        }
        }
    }
}
