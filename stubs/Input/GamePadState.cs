// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Input): not XNA itself; holds only what this game calls.

namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadDPad
    {
        internal GamePadDPad(Buttons held)
        {
            Up = (held & Buttons.DPadUp) != 0 ? ButtonState.Pressed : ButtonState.Released;
            Down = (held & Buttons.DPadDown) != 0 ? ButtonState.Pressed : ButtonState.Released;
            Left = (held & Buttons.DPadLeft) != 0 ? ButtonState.Pressed : ButtonState.Released;
            Right = (held & Buttons.DPadRight) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        public ButtonState Up { get; private set; }
        public ButtonState Down { get; private set; }
        public ButtonState Left { get; private set; }
        public ButtonState Right { get; private set; }
    }

    /// <summary>Y is positive up, as in XNA.</summary>
    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Buttons held)
        {
            Left = Stick(held, Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight, Buttons.LeftThumbstickUp, Buttons.LeftThumbstickDown);
            Right = Stick(held, Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight, Buttons.RightThumbstickUp, Buttons.RightThumbstickDown);
        }

        static Vector2 Stick(Buttons held, Buttons left, Buttons right, Buttons up, Buttons down)
        {
            // Each axis is only -1, 0 or 1, set by the held direction buttons, whereas XNA gives
            // analog values; holding both opposite directions gives 0.
            float x = ((held & right) != 0 ? 1f : 0f) - ((held & left) != 0 ? 1f : 0f);
            float y = ((held & up) != 0 ? 1f : 0f) - ((held & down) != 0 ? 1f : 0f);
            return new Vector2(x, y);
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadCapabilities
    {
        internal GamePadCapabilities(GamePadType type) { GamePadType = type; }

        public GamePadType GamePadType { get; private set; }
    }

    /// <summary>The default value is a pad that is not connected, with nothing pressed.</summary>
    public struct GamePadState
    {
        readonly Buttons held;

        internal GamePadState(bool connected, Buttons held)
        {
            IsConnected = connected;
            this.held = held;
        }

        public bool IsConnected { get; private set; }
        public GamePadDPad DPad { get { return new GamePadDPad(held); } }
        public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(held); } }

        public bool IsButtonDown(Buttons button) { return button != 0 && (held & button) == button; }
        public bool IsButtonUp(Buttons button) { return (held & button) == 0; }
    }
}
