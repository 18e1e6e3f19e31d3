/*
 * Turns a gamepad reading into one Buttons value that menus compare with ==. D-pad and left-stick
 * directions are merged into combined masks, and any held face or menu button replaces the
 * direction with that single button.
 */
using Microsoft.Xna.Framework.Input;

namespace DrMazing.Input
{
    static class InputSettings
    {
        public const Buttons None = (Buttons)0;
        public const Buttons Up = Buttons.DPadUp | Buttons.LeftThumbstickUp;
        public const Buttons Down = Buttons.DPadDown | Buttons.LeftThumbstickDown;
        public const Buttons Left = Buttons.DPadLeft | Buttons.LeftThumbstickLeft;
        public const Buttons Right = Buttons.DPadRight | Buttons.LeftThumbstickRight;
        /// <summary>
        /// Each diagonal is the union of its two cardinal masks, so the Up | Left that FromInput
        /// builds equals UpLeft.
        /// </summary>
        public const Buttons UpLeft = Buttons.DPadUp | Buttons.DPadLeft | Buttons.LeftThumbstickUp | Buttons.LeftThumbstickLeft;
        public const Buttons UpRight = Buttons.DPadUp | Buttons.DPadRight | Buttons.LeftThumbstickUp | Buttons.LeftThumbstickRight;
        public const Buttons DownLeft = Buttons.DPadDown | Buttons.DPadLeft | Buttons.LeftThumbstickDown | Buttons.LeftThumbstickLeft;
        public const Buttons DownRight = Buttons.DPadDown | Buttons.DPadRight | Buttons.LeftThumbstickDown | Buttons.LeftThumbstickRight;
        public const Buttons Jump = Buttons.A;
        public const Buttons Punch = Buttons.X;
        public const Buttons Switch = Buttons.Y;
        public const Buttons GoBack = Buttons.B;
        public const Buttons Escape = Buttons.Back;
        public const Buttons Start = Buttons.Start;

        public static class InputMaps
        {
            public const Buttons StartButton = Start;
        }

        /// <summary>
        /// Because the diagonals only combine the cardinal masks, AnyMove has the same bits as Up |
        /// Down | Left | Right.
        /// </summary>
        public const Buttons AnyMove = Up | Down | Left | Right | UpLeft | UpRight | DownLeft | DownRight;
        public const Buttons AnyHitButton = Punch | Switch | Jump;
        /// <summary>
        /// GoBack and Start are not in Any, so FromButtons drops them.
        /// </summary>
        public const Buttons Any = AnyMove | AnyHitButton | Escape;

        public static Buttons FromInput(GamePadState gamePad)
        {
            Buttons buttonsPressed = InputSettings.None;
            // Vertical and horizontal are each resolved to one side, with up beating down and left
            // beating right, and then OR'd together. Holding D-pad up and stick left yields
            // UpLeft.
            if (gamePad.IsButtonDown(Buttons.DPadUp) || gamePad.IsButtonDown(Buttons.LeftThumbstickUp))
                buttonsPressed |= InputSettings.Up;
            else if (gamePad.IsButtonDown(Buttons.DPadDown) || gamePad.IsButtonDown(Buttons.LeftThumbstickDown))
                buttonsPressed |= InputSettings.Down;

            if (gamePad.IsButtonDown(Buttons.DPadLeft) || gamePad.IsButtonDown(Buttons.LeftThumbstickLeft))
                buttonsPressed |= InputSettings.Left;
            else if (gamePad.IsButtonDown(Buttons.DPadRight) || gamePad.IsButtonDown(Buttons.LeftThumbstickRight))
                buttonsPressed |= InputSettings.Right;

            // These assign rather than OR, so any held button here wipes the direction and the
            // last match wins: Escape, then Start, GoBack, Jump, Switch, Punch. Holding A and B
            // yields GoBack alone.
            if (gamePad.IsButtonDown(InputSettings.Punch)) buttonsPressed = InputSettings.Punch;
            if (gamePad.IsButtonDown(InputSettings.Switch)) buttonsPressed = InputSettings.Switch;
            if (gamePad.IsButtonDown(InputSettings.Jump)) buttonsPressed = InputSettings.Jump;
            if (gamePad.IsButtonDown(InputSettings.GoBack)) buttonsPressed = InputSettings.GoBack;
            if (gamePad.IsButtonDown(InputSettings.Start)) buttonsPressed = InputSettings.Start;
            if (gamePad.IsButtonDown(InputSettings.Escape)) buttonsPressed = InputSettings.Escape;

            return buttonsPressed;
        }

        public static Buttons FromButtons(Buttons buttons)
        {
            // Keeps only the bits in Any; for example, Start | A becomes A.
            return buttons & InputSettings.Any;
        }
    }

    /// <summary>
    /// The menus' names for the actions they compare with FromInput.
    /// </summary>
    static class InputActions
    {
        /// <summary>
        /// A comparison with FromInput's result matches only when no higher-priority button is held
        /// at the same time.
        /// </summary>
        public const Buttons Action1 = InputSettings.Jump;
        public const Buttons Action2 = InputSettings.GoBack;
        public const Buttons UpPress = InputSettings.Up;
        public const Buttons DownPress = InputSettings.Down;
    }

    /// <summary>
    /// The Xbox 360 buttons by colour: A is green, B is red.
    /// </summary>
    static class ButtonMappings
    {
        public const Buttons Green = Buttons.A;
        public const Buttons Red = Buttons.B;
    }
}
