// Stand-in for XNA Framework's input: the keyboard is the set of keys held down in the game's
// window, and no game pad is attached.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The keys the game names, with the values of Windows' virtual-key codes.
    /// </summary>
    public enum Keys { Space = 32, Left = 37, Up = 38, Right = 39, Down = 40, Escape = 27, A = 65, S = 83 }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        HashSet<Keys> down;
        internal KeyboardState(HashSet<Keys> down) { this.down = down; }

        public bool IsKeyDown(Keys key) { return down != null && down.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        static HashSet<Keys> down = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            lock (down)
                return new KeyboardState(new HashSet<Keys>(down));
        }

        /// <summary>
        /// Presses or releases a key; the window's key events and the tests call it.
        /// </summary>
        public static void SetKey(Keys key, bool pressed)
        {
            lock (down)
            {
                if (pressed)
                    down.Add(key);
                else
                    down.Remove(key);
            }
        }
    }

    public struct GamePadButtons
    {
        public ButtonState A, B, X, Back, Start, RightShoulder;
    }

    public struct GamePadDPad
    {
        public ButtonState Up, Down;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left, Right;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
        public GamePadTriggers Triggers;
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(); }
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) { return false; }
    }
}
