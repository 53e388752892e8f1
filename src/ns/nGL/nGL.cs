/*
 * Static globals: the content manager, the device, and shadowDetail, which enables shadow passes
 * when above zero.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ns.nGL
{
    public class nGL
    {
        public static ContentManager contentManager;
        public static GraphicsDevice device;

        public static int shadowDetail = 1;

        public nGL()
        {
        }
    }
}
