// Stand-in for the gamepads, a device that the machines here lack: when SDL sees no joystick at
// start, this attaches two SDL virtual game controllers and drives them from the keyboard each
// Update, so MonoGame's GamePad sees pads One and Two as connected. It calls into the SDL library
// that MonoGame itself loaded.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SelvoTix.JungleBlocks
{
    unsafe class StandInGamePads : GameComponent
    {
        const int GameControllerType = 1;

        /// <summary>
        /// The keys of each pad, in SDL's button order: A, B, X, Y, Back, Guide, Start, the
        /// sticks, the shoulders, then DPad up, down, left and right.
        /// </summary>
        static readonly Keys[][] padKeys =
        {
            new[] { Keys.Space, Keys.Back, Keys.None, Keys.Y, Keys.Escape, Keys.None, Keys.Enter, Keys.None, Keys.None, Keys.None, Keys.None, Keys.Up, Keys.Down, Keys.Left, Keys.Right },
            new[] { Keys.LeftShift, Keys.LeftControl, Keys.None, Keys.T, Keys.Q, Keys.None, Keys.Tab, Keys.None, Keys.None, Keys.None, Keys.None, Keys.W, Keys.S, Keys.A, Keys.D },
        };

        IntPtr[] joysticks = new IntPtr[0];
        delegate* unmanaged<IntPtr, int, byte, int> setVirtualButton;

        public StandInGamePads(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
            if (((delegate* unmanaged<int>)NativeLibrary.GetExport(sdl, "SDL_NumJoysticks"))() == 0)
            {
                var attachVirtual = (delegate* unmanaged<int, int, int, int, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickAttachVirtual");
                var open = (delegate* unmanaged<int, IntPtr>)NativeLibrary.GetExport(sdl, "SDL_JoystickOpen");
                setVirtualButton = (delegate* unmanaged<IntPtr, int, byte, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickSetVirtualButton");

                joysticks = new IntPtr[padKeys.Length];
                for (int pad = 0; pad < joysticks.Length; pad++)
                {
                    joysticks[pad] = open(attachVirtual(GameControllerType, 0, padKeys[pad].Length, 0));
                }
            }
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int pad = 0; pad < joysticks.Length; pad++)
            {
                for (int button = 0; button < padKeys[pad].Length; button++)
                {
                    Keys key = padKeys[pad][button];
                    setVirtualButton(joysticks[pad], button, (byte)(key != Keys.None && keyboard.IsKeyDown(key) ? 1 : 0));
                }
            }
        }
    }
}
