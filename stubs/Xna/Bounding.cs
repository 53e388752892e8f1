// Stand-in for XNA Framework's bounding volumes: spheres, boxes and the view frustum test that
// culls them.
namespace Microsoft.Xna.Framework
{
    public enum ContainmentType { Disjoint, Contains, Intersects }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;
        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        /// <summary>
        /// The centre moved by the matrix; the radius grown by its largest axis scale.
        /// </summary>
        public BoundingSphere Transform(Matrix m)
        {
            float scale = System.Math.Max(m.Right.Length(), System.Math.Max(m.Up.Length(), m.Forward.Length()));
            return new BoundingSphere(Vector3.Transform(Center, m), Radius * scale);
        }
    }

    /// <summary>
    /// Only the two corners are kept; XNA's BoundingBox also has a constructor taking them and its
    /// own Contains and Intersects tests.
    /// </summary>
    public struct BoundingBox
    {
        public Vector3 Min, Max;
    }

    /// <summary>
    /// Six planes taken from a view-projection matrix (clip depth 0 to 1); each plane's normal
    /// points inwards.
    /// </summary>
    public class BoundingFrustum
    {
        /// <summary>
        /// These planes are private, unlike XNA's BoundingFrustum, which exposes them as Near, Far,
        /// Left, Right, Top and Bottom.
        /// </summary>
        Plane[] planes;

        public BoundingFrustum(Matrix m)
        {
            Vector4 c1 = new Vector4(m.M11, m.M21, m.M31, m.M41);
            Vector4 c2 = new Vector4(m.M12, m.M22, m.M32, m.M42);
            Vector4 c3 = new Vector4(m.M13, m.M23, m.M33, m.M43);
            Vector4 c4 = new Vector4(m.M14, m.M24, m.M34, m.M44);
            planes = new Plane[] { MakePlane(c4, c1, 1), MakePlane(c4, c1, -1), MakePlane(c4, c2, 1),
                                   MakePlane(c4, c2, -1), MakePlane(new Vector4(0, 0, 0, 0), c3, 1), MakePlane(c4, c3, -1) };
        }

        static Plane MakePlane(Vector4 a, Vector4 b, float sign)
        {
            Vector3 n = new Vector3(a.X + sign * b.X, a.Y + sign * b.Y, a.Z + sign * b.Z);
            float length = n.Length();
            return new Plane(n / length, (a.W + sign * b.W) / length);
        }

        static float Distance(Plane p, Vector3 point)
        {
            return Vector3.Dot(p.Normal, point) + p.D;
        }

        public ContainmentType Contains(BoundingSphere sphere)
        {
            ContainmentType result = ContainmentType.Contains;
            foreach (Plane p in planes)
            {
                float d = Distance(p, sphere.Center);
                if (d < -sphere.Radius)
                    return ContainmentType.Disjoint;
                if (d < sphere.Radius)
                    result = ContainmentType.Intersects;
            }
            return result;
        }

        public ContainmentType Contains(BoundingBox box)
        {
            ContainmentType result = ContainmentType.Contains;
            foreach (Plane p in planes)
            {
                // The corners farthest along and against the normal.
                Vector3 far = box.Min, near = box.Max;
                if (p.Normal.X >= 0) { far.X = box.Max.X; near.X = box.Min.X; }
                if (p.Normal.Y >= 0) { far.Y = box.Max.Y; near.Y = box.Min.Y; }
                if (p.Normal.Z >= 0) { far.Z = box.Max.Z; near.Z = box.Min.Z; }
                if (Distance(p, far) < 0)
                    return ContainmentType.Disjoint;
                if (Distance(p, near) < 0)
                    result = ContainmentType.Intersects;
            }
            return result;
        }
    }
}
