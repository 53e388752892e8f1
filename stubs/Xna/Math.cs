// Stand-in for XNA Framework's math types (the framework is not to be had): only the members the
// game calls, with XNA's conventions (right-handed, row vectors v * M).
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) : this(value, value, value) { }

        public static Vector3 Zero { get { return new Vector3(0); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 UnitZ { get { return new Vector3(0, 0, 1); } }

        public float Length() { return (float)Math.Sqrt(Dot(this, this)); }
        public void Normalize() { this = this / Length(); }
        public static Vector3 Normalize(Vector3 v) { v.Normalize(); return v; }
        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
        public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = Cross(a, b); }

        public static Vector3 Transform(Vector3 v, Matrix m)
        {
            return TransformNormal(v, m) + m.Translation;
        }
        public static Vector3 TransformNormal(Vector3 v, Matrix m)
        {
            return new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31,
                               v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32,
                               v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.X * f, a.Y * f, a.Z * f); }
        public static Vector3 operator *(float f, Vector3 a) { return a * f; }
        public static Vector3 operator /(Vector3 a, float f) { return a * (1.0f / f); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    public struct Quaternion
    {
        public float X, Y, Z, W;
        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Quaternion Identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            Vector3 v = axis * (float)Math.Sin(angle / 2);
            return new Quaternion(v.X, v.Y, v.Z, (float)Math.Cos(angle / 2));
        }

        public void Normalize()
        {
            float l = (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            X /= l; Y /= l; Z /= l; W /= l;
        }

        // Hamilton product.
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                                  a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                                  a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
                                  a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
        }
    }

    public struct Plane
    {
        public Vector3 Normal;
        public float D;
        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public static class MathHelper
    {
        public const float PiOver2 = (float)(Math.PI / 2);
        public static float ToRadians(float degrees) { return (float)(degrees * Math.PI / 180); }
        public static float Lerp(float a, float b, float amount) { return a + (b - a) * amount; }
    }

    public enum PlayerIndex { One, Two, Three, Four }
}
