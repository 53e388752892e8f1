// Stand-in for XNA Framework's Color: the named colours the game uses, taken from
// System.Drawing's colours of the same names.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Unlike XNA's Color, this struct defines no == or != operators and no PackedValue, so colours
    /// compare only through Equals.
    /// </summary>
    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        static Color From(System.Drawing.Color c) { return new Color(c.R, c.G, c.B, c.A); }
        internal System.Drawing.Color ToSystem() { return System.Drawing.Color.FromArgb(A, R, G, B); }

        public static Color Black { get { return From(System.Drawing.Color.Black); } }
        public static Color Blue { get { return From(System.Drawing.Color.Blue); } }
        public static Color Gold { get { return From(System.Drawing.Color.Gold); } }
        public static Color Gray { get { return From(System.Drawing.Color.Gray); } }
        public static Color LightCyan { get { return From(System.Drawing.Color.LightCyan); } }
        public static Color LightGray { get { return From(System.Drawing.Color.LightGray); } }
        public static Color Red { get { return From(System.Drawing.Color.Red); } }
        public static Color SaddleBrown { get { return From(System.Drawing.Color.SaddleBrown); } }
        public static Color White { get { return From(System.Drawing.Color.White); } }
        public static Color Yellow { get { return From(System.Drawing.Color.Yellow); } }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }
    }
}
