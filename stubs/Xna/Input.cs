// A plain stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Input): player One's pad holds
// the buttons named on the input line that Game.Run is reading; the other pads are idle.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Values run from 0 in order here, unlike XNA, where each button is its own bit flag, so
    /// several can be combined.
    /// </summary>
    public enum Buttons
    {
        A,
        B,
        X,
        Y,
        Start,
        Back,
        BigButton,
        LeftShoulder,
        RightShoulder,
        LeftStick,
        RightStick,
        DPadLeft,
        DPadRight,
        DPadUp,
        DPadDown,
        LeftThumbstickDown,
        LeftThumbstickUp,
        LeftThumbstickLeft,
        LeftThumbstickRight,
        RightThumbstickDown,
        RightThumbstickUp,
        RightThumbstickLeft,
        RightThumbstickRight,
        LeftTrigger,
        RightTrigger
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct GamePadButtons
    {
        readonly GamePadState pad;

        internal GamePadButtons(GamePadState pad)
        {
            this.pad = pad;
        }

        public ButtonState A { get { return state(Buttons.A); } }
        public ButtonState B { get { return state(Buttons.B); } }
        public ButtonState X { get { return state(Buttons.X); } }
        public ButtonState Y { get { return state(Buttons.Y); } }
        public ButtonState Back { get { return state(Buttons.Back); } }
        public ButtonState Start { get { return state(Buttons.Start); } }
        public ButtonState LeftShoulder { get { return state(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return state(Buttons.RightShoulder); } }
        public ButtonState LeftStick { get { return state(Buttons.LeftStick); } }
        public ButtonState RightStick { get { return state(Buttons.RightStick); } }

        ButtonState state(Buttons button)
        {
            return pad.IsButtonDown(button) ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadTriggers
    {
        public float Left { get; internal set; }
        public float Right { get; internal set; }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; internal set; }
        public Vector2 Right { get; internal set; }
    }

    /// <summary>
    /// A held trigger reads 1, a held thumbstick direction +1 or -1 on its axis (up is +Y).
    /// </summary>
    public struct GamePadState
    {
        readonly HashSet<Buttons> held;

        internal GamePadState(HashSet<Buttons> held)
        {
            this.held = held;
        }

        public GamePadButtons Buttons { get { return new GamePadButtons(this); } }

        public GamePadTriggers Triggers
        {
            // Triggers read only 0 or 1 here, unlike XNA, which reports any analog value from 0 to
            // 1.
            get { return new GamePadTriggers { Left = IsButtonDown(Input.Buttons.LeftTrigger) ? 1 : 0, Right = IsButtonDown(Input.Buttons.RightTrigger) ? 1 : 0 }; }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                // Each axis gives only -1, 0 or +1 here, unlike XNA, which reports analog
                // positions in between.
                return new GamePadThumbSticks
                {
                    Left = new Vector2(axis(Input.Buttons.LeftThumbstickRight, Input.Buttons.LeftThumbstickLeft), axis(Input.Buttons.LeftThumbstickUp, Input.Buttons.LeftThumbstickDown)),
                    Right = new Vector2(axis(Input.Buttons.RightThumbstickRight, Input.Buttons.RightThumbstickLeft), axis(Input.Buttons.RightThumbstickUp, Input.Buttons.RightThumbstickDown))
                };
            }
        }

        public bool IsButtonDown(Buttons button)
        {
            return held != null && held.Contains(button);
        }

        public bool IsButtonUp(Buttons button)
        {
            return !IsButtonDown(button);
        }

        float axis(Buttons plus, Buttons minus)
        {
            return (IsButtonDown(plus) ? 1 : 0) - (IsButtonDown(minus) ? 1 : 0);
        }
    }

    public static class GamePad
    {
        internal static readonly HashSet<Buttons> held = new HashSet<Buttons>();

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState(playerIndex == PlayerIndex.One ? new HashSet<Buttons>(held) : null);
        }
    }
}
