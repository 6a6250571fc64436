// Stand-in for Xbox controllers, which these machines do not have: a virtual game controller made
// through the SDL2 that MonoGame itself loads, which GamePad.GetState reads as the next PlayerIndex
// (One, Two, ... in attach order). A test presses and releases its buttons and moves its left stick.
// Attach and set it on the game's own thread.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework.Input;

namespace QuizQuest.Stubs
{
    public sealed class VirtualGamePad
    {
        private const string Sdl = "SDL2";
        private const int GameControllerType = 1;
        private const int AxisCount = 6;
        private const int LeftX = 0;
        private const int LeftY = 1;

        // Buttons in the order of the mapping below: a, b, x, y, back, guide, start, leftstick,
        // rightstick, leftshoulder, rightshoulder, dpup, dpdown, dpleft, dpright.
        private static readonly Buttons[] ButtonOrder =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        private const string Mapping = ",Virtual Pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8,leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,";

        private readonly IntPtr joystick;

        static VirtualGamePad()
        {
            // The calls must reach the very library MonoGame loaded from the program's folder.
            NativeLibrary.SetDllImportResolver(typeof(VirtualGamePad).Assembly, (name, assembly, path) =>
                name == Sdl ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "runtimes/linux-x64/native/libSDL2-2.0.so.0")) : IntPtr.Zero);
        }

        private VirtualGamePad(IntPtr joystick)
        {
            this.joystick = joystick;
        }

        public static VirtualGamePad Attach()
        {
            int device = SDL_JoystickAttachVirtual(GameControllerType, AxisCount, ButtonOrder.Length, 0);
            if (device < 0)
                throw new InvalidOperationException("SDL could not attach a virtual controller");

            var guid = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(device), guid, guid.Length);
            SDL_GameControllerAddMapping(Encoding.ASCII.GetString(guid).TrimEnd('\0') + Mapping);

            return new VirtualGamePad(SDL_JoystickOpen(device));
        }

        public void Set(Buttons button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(ButtonOrder, button), (byte)(down ? 1 : 0));
        }

        /// <summary>
        /// x and y run from -1 to 1, up being positive as GamePad reports it.
        /// </summary>
        public void SetLeftStick(float x, float y)
        {
            SDL_JoystickSetVirtualAxis(joystick, LeftX, (short)(x * short.MaxValue));
            SDL_JoystickSetVirtualAxis(joystick, LeftY, (short)(-y * short.MaxValue));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct JoystickGuid
        {
            public long Low;
            public long High;
        }

        [DllImport(Sdl)]
        private static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);

        [DllImport(Sdl)]
        private static extern JoystickGuid SDL_JoystickGetDeviceGUID(int device);

        [DllImport(Sdl)]
        private static extern void SDL_JoystickGetGUIDString(JoystickGuid guid, byte[] text, int size);

        [DllImport(Sdl)]
        private static extern int SDL_GameControllerAddMapping(string mapping);

        [DllImport(Sdl)]
        private static extern IntPtr SDL_JoystickOpen(int device);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    }
}
