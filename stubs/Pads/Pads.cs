// STAND-IN for two Xbox 360 controllers, for machines without one. It attaches two virtual game
// controllers to the SDL2 library MonoGame reads pads from, so GamePad.GetState reports them as
// PlayerIndex.One and Two, and each frame sets their buttons from the keyboard (key map in the README).
// F1/F2 unplug and plug back pad one/two.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DrMazing
{
    public unsafe class Pads : GameComponent
    {
        /// <summary>SDL_VirtualJoystickDesc of SDL 2.24 and later (version 1); the callbacks stay null.</summary>
        struct Desc
        {
            public ushort Version, Type, Axes, Buttons, Hats, Vendor, Product, Padding;
            public uint ButtonMask, AxisMask;
            public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        /// <summary>Keys per pad, in SDL_GameControllerButton order: A, B, X, Y, Back, Guide, Start,
        /// left stick, right stick, left shoulder, right shoulder, D-pad up, down, left, right.</summary>
        static readonly Keys[][] Map =
        {
            new[] { Keys.Z, Keys.X, Keys.A, Keys.S, Keys.Back, Keys.None, Keys.Enter, Keys.None, Keys.None, Keys.None, Keys.None, Keys.Up, Keys.Down, Keys.Left, Keys.Right },
            new[] { Keys.T, Keys.Y, Keys.G, Keys.H, Keys.O, Keys.None, Keys.P, Keys.None, Keys.None, Keys.None, Keys.None, Keys.I, Keys.K, Keys.J, Keys.L },
        };
        static readonly Keys[] Plug = { Keys.F1, Keys.F2 };

        readonly IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
        readonly IntPtr[] joystick = new IntPtr[2];
        KeyboardState previous;
        /// <summary>Where the key states come from: the keyboard, or a test's held keys.</summary>
        internal static Func<KeyboardState> ReadKeys = Keyboard.GetState;

        public Pads(Game game) : base(game)
        {
            Attach(0);
            Attach(1);
        }

        IntPtr Sdl(string name)
        {
            return NativeLibrary.GetExport(sdl, name);
        }

        void Attach(int pad)
        {
            Desc desc = new Desc { Version = 1, Type = 1, Axes = 6, Buttons = 15, ButtonMask = 0x7FFF, AxisMask = 0x3F, Name = Marshal.StringToHGlobalAnsi("Pad " + (pad + 1)) };
            int index = ((delegate* unmanaged<Desc*, int>)Sdl("SDL_JoystickAttachVirtualEx"))(&desc);
            joystick[pad] = ((delegate* unmanaged<int, IntPtr>)Sdl("SDL_JoystickOpen"))(index);
        }

        void Detach(int pad)
        {
            int id = ((delegate* unmanaged<IntPtr, int>)Sdl("SDL_JoystickInstanceID"))(joystick[pad]);
            for (int i = 0; ((delegate* unmanaged<int>)Sdl("SDL_NumJoysticks"))() > i; i++)
                if (((delegate* unmanaged<int, int>)Sdl("SDL_JoystickGetDeviceInstanceID"))(i) == id)
                    ((delegate* unmanaged<int, int>)Sdl("SDL_JoystickDetachVirtual"))(i);
            ((delegate* unmanaged<IntPtr, void>)Sdl("SDL_JoystickClose"))(joystick[pad]);
            joystick[pad] = IntPtr.Zero;
        }

        /// <summary>
        /// Runs after the game's screens, so SDL hands the buttons set here to GamePad.GetState when it
        /// polls its events before the next frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = ReadKeys();
            for (int pad = 0; pad < 2; pad++)
            {
                if (keys.IsKeyDown(Plug[pad]) && previous.IsKeyUp(Plug[pad]))
                {
                    if (joystick[pad] == IntPtr.Zero) Attach(pad); else Detach(pad);
                }
                for (int button = 0; joystick[pad] != IntPtr.Zero && button < 15; button++)
                    ((delegate* unmanaged<IntPtr, int, byte, int>)Sdl("SDL_JoystickSetVirtualButton"))(joystick[pad], button, (byte)(keys.IsKeyDown(Map[pad][button]) && Map[pad][button] != Keys.None ? 1 : 0));
            }
            previous = keys;
        }
    }
}
