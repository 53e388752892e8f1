using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ns.nGL
{
    /// <summary>
    /// Camera
    /// </summary>
	public class Camera
	{
        /// <summary>
        /// Position of the camera
        /// </summary>
        public Vector3 position;
        /// <summary>
        /// Point the camera looks at
        /// </summary>
        public Vector3 lookAt;
        /// <summary>
        /// Camera upper vector
        /// </summary>
        public Vector3 up;
        /// <summary>
        /// Camera opening angle
        /// </summary>
        public float fov;
        /// <summary>
        /// Camera aspect ratio
        /// </summary>
        public float aspectRatio;
        /// <summary>
        /// Near plane
        /// </summary>
        public float zNear;
        /// <summary>
        /// far plane
        /// </summary>
        public float zFar;
		/// <summary>
		/// Projection Matrix of the camera
		/// </summary>
		public Matrix projectMatrix;
		/// <summary>
		/// Model View Matrix of the camera
		/// </summary>
		public Matrix modelViewMatrix;

        /// <summary>
        /// Rebuilt by updateMatrices from the view and projection matrices, so it goes stale if
        /// position, lookAt or fov change without that call.
        /// </summary>
        public BoundingFrustum boundingFrustum;
		
		/// <summary>
		/// Constructor por defecto.
		/// Crea una matriz de proyección perspectiva.
		/// </summary>
		public Camera()
		{
            // Defaults look from the origin down +Z with a 60 degree field of view and a 4:3
            // aspect, 800 by 600.
            position = Vector3.Zero;
            lookAt = Vector3.UnitZ;
            up = Vector3.Up;

            fov = 60.0f;
            aspectRatio = 800.0f / 600.0f;
            zNear = 0.1f;
            zFar = 200.0f;

            // Must run last so the matrices and frustum reflect the defaults set above.
            updateMatrices();
		}

        /// <summary>
        /// True when the box is at least partly inside the frustum; only a fully outside box is
        /// rejected.
        /// </summary>
        public bool Contains(BoundingBox box)
        {
            return boundingFrustum.Contains(box) != ContainmentType.Disjoint;
        }

        public bool Contains(BoundingSphere sphere)
        {
            return boundingFrustum.Contains(sphere) != ContainmentType.Disjoint;
        }        

		/// <summary>
		/// Updates the matrices of the camera
		/// </summary>
        public void updateMatrices()
        {
            // fov is kept in degrees and turned into radians here, so 60 becomes about 1.047.
            projectMatrix = Matrix.CreatePerspectiveFieldOfView((3.141592f * fov) / 180, aspectRatio, zNear, zFar);
            modelViewMatrix = Matrix.CreateLookAt(position, lookAt, up);
            // View times projection gives the combined matrix the frustum needs; the order matters
            // for XNA's row-vector matrices.
            boundingFrustum = new BoundingFrustum(this.modelViewMatrix * this.projectMatrix);
        }
	}
}
