using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ns.Phys
{
    public class Helper
    {
        //distancia desde un punto a un plano
        public static float Distance(Plane plane, Vector3 point)
        {
            return Vector3.Dot(Vector3.Normalize(plane.Normal), point) - plane.D;
        }

        /// <summary>
        /// Projects the point onto the plane along the normal, using the signed distance from
        /// Distance.
        /// </summary>
        public static Vector3 ClosestPoint(Plane plane, Vector3 point)
        {
            float dist = Distance(plane, point);

            return (point - dist * plane.Normal);
        }

        //Transforma un plano por una matriz
        public static Plane Transform(Plane plane, Matrix matrix)
        {
            //La nromal es la misma
            Vector3 normal = plane.Normal;
            normal.Normalize();

            //Cálculo de un punto del plano
            Vector3 point = new Vector3(0) + plane.D * normal;

            //Se le aplica la matriz
            Vector3 tPoint = Vector3.Transform(point, matrix);

            //La normal solo se puede rotar
            normal = Vector3.TransformNormal(normal, matrix);
            normal.Normalize();

            //Hay que recalcular la D: proyección del punto sobre la nueva normal
            float dist = Vector3.Dot(normal, tPoint);

            return new Plane(normal, dist);
        }
    }

    /// <summary>
    /// Convex shape given by planes and vertices; only this object's planes are moved by its
    /// transformation.
    /// </summary>
    public class CollisionGeometry
    {
        private List<Plane> planes;
        private List<Vector3> vertices;
        private Matrix transformation;

        public CollisionGeometry()
        {
            planes = new List<Plane>();
            vertices = new List<Vector3>();
            transformation = Matrix.Identity;
        }

        //Comprueba la colisión de dos geometrías
        public virtual bool Collide(CollisionGeometry c)
        {

            bool col = true;

            //Probar si algún plano me deja a todos los vértices del otro en el mismo lado
            foreach (Plane plane in this.planes)
            {
                Plane tPlane = Helper.Transform(plane, transformation);
                bool outside = true;

                foreach (Vector3 t in c.vertices)
                {
                    if (Helper.Distance(tPlane, t) < 0)
                    {
                        outside = false;
                        break;
                    }
                }
                if (outside==true)
                {
                    col = false;
                    break;
                }
            }

            return col;
        }

    }

    
}
