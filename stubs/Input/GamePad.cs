// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Input): not XNA itself; holds only what this game calls.

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>PlayerIndex.One is a standard pad driven by InputCommands; Two to Four are not connected.</summary>
    public static class GamePad
    {
        static readonly float[] leftMotor = new float[4];
        static readonly float[] rightMotor = new float[4];

        static bool Connected(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One && InputCommands.PadConnected;
        }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return Connected(playerIndex) ? new GamePadState(true, InputCommands.Held) : new GamePadState();
        }

        public static GamePadCapabilities GetCapabilities(PlayerIndex playerIndex)
        {
            return new GamePadCapabilities(Connected(playerIndex) ? GamePadType.GamePad : GamePadType.Unknown);
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            if (!Connected(playerIndex))
                return false;
            GamePad.leftMotor[(int)playerIndex] = leftMotor;
            GamePad.rightMotor[(int)playerIndex] = rightMotor;
            return true;
        }
    }
}
