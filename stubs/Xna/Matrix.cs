// Stand-in for XNA Framework's Matrix: row vectors (v * M); Right, Up, minus Forward and
// Translation are rows 1 to 4.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        float[,] ToArray()
        {
            return new float[,] { { M11, M12, M13, M14 }, { M21, M22, M23, M24 }, { M31, M32, M33, M34 }, { M41, M42, M43, M44 } };
        }

        static Matrix FromArray(float[,] a)
        {
            Matrix m;
            m.M11 = a[0, 0]; m.M12 = a[0, 1]; m.M13 = a[0, 2]; m.M14 = a[0, 3];
            m.M21 = a[1, 0]; m.M22 = a[1, 1]; m.M23 = a[1, 2]; m.M24 = a[1, 3];
            m.M31 = a[2, 0]; m.M32 = a[2, 1]; m.M33 = a[2, 2]; m.M34 = a[2, 3];
            m.M41 = a[3, 0]; m.M42 = a[3, 1]; m.M43 = a[3, 2]; m.M44 = a[3, 3];
            return m;
        }

        static Matrix FromRows(Vector3 right, Vector3 up, Vector3 backward, Vector3 translation)
        {
            Matrix m = Identity;
            m.Right = right;
            m.Up = up;
            m.Forward = -backward;
            m.Translation = translation;
            return m;
        }

        public static Matrix Identity
        {
            get { return CreateScale(1); }
        }

        public Vector3 Right
        {
            get { return new Vector3(M11, M12, M13); }
            set { M11 = value.X; M12 = value.Y; M13 = value.Z; }
        }

        public Vector3 Up
        {
            get { return new Vector3(M21, M22, M23); }
            set { M21 = value.X; M22 = value.Y; M23 = value.Z; }
        }

        public Vector3 Forward
        {
            get { return new Vector3(-M31, -M32, -M33); }
            set { M31 = -value.X; M32 = -value.Y; M33 = -value.Z; }
        }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            float[,] x = a.ToArray(), y = b.ToArray(), r = new float[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i, j] += x[i, k] * y[k, j];
            return FromArray(r);
        }

        public static Matrix CreateScale(float scale)
        {
            Matrix m = new Matrix();
            m.M11 = m.M22 = m.M33 = scale;
            m.M44 = 1;
            return m;
        }

        public static Matrix CreateRotationX(float radians)
        {
            return CreateFromAxisAngle(Vector3.Right, radians);
        }

        public static Matrix CreateRotationZ(float radians)
        {
            return CreateFromAxisAngle(Vector3.UnitZ, radians);
        }

        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return CreateFromQuaternion(Quaternion.CreateFromAxisAngle(axis, angle));
        }

        public static Matrix CreateFromQuaternion(Quaternion q)
        {
            float x = q.X, y = q.Y, z = q.Z, w = q.W;
            return FromRows(new Vector3(1 - 2 * (y * y + z * z), 2 * (x * y + z * w), 2 * (x * z - y * w)),
                            new Vector3(2 * (x * y - z * w), 1 - 2 * (x * x + z * z), 2 * (y * z + x * w)),
                            new Vector3(2 * (x * z + y * w), 2 * (y * z - x * w), 1 - 2 * (x * x + y * y)),
                            Vector3.Zero);
        }

        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up)
        {
            Vector3 z = Vector3.Normalize(position - target);
            Vector3 x = Vector3.Normalize(Vector3.Cross(up, z));
            Vector3 y = Vector3.Cross(z, x);
            Matrix m = FromRows(new Vector3(x.X, y.X, z.X), new Vector3(x.Y, y.Y, z.Y), new Vector3(x.Z, y.Z, z.Z),
                                new Vector3(-Vector3.Dot(x, position), -Vector3.Dot(y, position), -Vector3.Dot(z, position)));
            return m;
        }

        /// <summary>
        /// This stub checks none of its arguments, unlike XNA, which throws
        /// ArgumentOutOfRangeException for a field of view outside 0 to pi, a near or far distance
        /// not above 0, or a near distance not less than the far one.
        /// </summary>
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far)
        {
            float yScale = 1.0f / (float)Math.Tan(fieldOfView / 2);
            Matrix m = new Matrix();
            m.M11 = yScale / aspectRatio;
            m.M22 = yScale;
            m.M33 = far / (near - far);
            m.M34 = -1;
            m.M43 = near * far / (near - far);
            return m;
        }

        public static Matrix CreateOrthographic(float width, float height, float near, float far)
        {
            Matrix m = CreateScale(1);
            m.M11 = 2 / width;
            m.M22 = 2 / height;
            m.M33 = 1 / (near - far);
            m.M43 = near / (near - far);
            return m;
        }
    }
}
