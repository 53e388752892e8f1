/*
 * Light with a position, direction and up vector whose view-projection matrix is built only by
 * UpdateMatrix; GetMatrix returns that cached value, all zeros until a subclass calls
 * UpdateMatrix.
 */
using Microsoft.Xna.Framework;

namespace ns.nGL
{
    public class Light
    {
        public Vector3 position;
        public Vector3 direction;
        public Vector3 up;

        Matrix matrix;

        public Matrix GetMatrix()
        {
            return matrix;
        }

        public Light()
        {
            position = Vector3.Zero;
            direction = Vector3.UnitZ;
            up = Vector3.Up;
        }

        protected void UpdateMatrix()
        {
            // Orthographic volume 100 by 100 wide, from 0.1 to 100 along the direction.
            matrix = Matrix.CreateLookAt(position,
                                                position + direction,
                                                up) * 
                        Matrix.CreateOrthographic(100f, 
                                                  100f, 
                                                   0.1f, 100f);
        }
    }
}
