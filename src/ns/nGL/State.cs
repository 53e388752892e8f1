/*
 * Per-pass bundle of matrices, camera, device, effect, shadow texture and light view-projection
 * that SceneGraph fills and passes down through node draw calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.nGL
{
    public class State
    {
        public Matrix Projection;
        public Matrix View;
        public Matrix World;
        public Camera camera;
        public GraphicsDevice device;
        public Effect effect;
        public Texture2D shadowTexture;
        public Matrix lightViewProjection = new Matrix();

        public State()
        {
        }
    }
}
