// Stand-in for the phone's touch screen and Back button, devices these machines lack: while the left
// mouse button is down its position is handed to MonoGame's TouchPanel as one finger, and the Escape
// key, read from the window's key events, presses Back on a virtual SDL game controller that MonoGame
// reads as GamePad PlayerIndex.One.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Ludum22
{
    class PhoneInput : GameComponent
    {
        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        // TouchPanel's only way in for touches is internal.
        static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) });

        readonly IntPtr joystick;
        bool touching;

        // Made after Game1's constructor, which initialises SDL.
        public PhoneInput(Game game) : base(game)
        {
            joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1 /* SDL_JOYSTICK_TYPE_GAMECONTROLLER */, 6, 15, 0));
            // Set from the window's key events, as Game1 updates its components only during play.
            game.Window.KeyDown += (sender, e) => SetBack(e.Key, 1);
            game.Window.KeyUp += (sender, e) => SetBack(e.Key, 0);
        }

        void SetBack(Keys key, byte value)
        {
            if (key == Keys.Escape)
                SDL_JoystickSetVirtualButton(joystick, 4 /* Back */, value);
        }

        public override void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            bool down = mouse.LeftButton == ButtonState.Pressed;
            if (down || touching)
            {
                TouchLocationState state = !down ? TouchLocationState.Released : touching ? TouchLocationState.Moved : TouchLocationState.Pressed;
                addEvent.Invoke(null, new object[] { 1, state, new Vector2(mouse.X, mouse.Y) });
            }
            touching = down;
        }
    }
}
