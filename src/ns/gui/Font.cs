/*
 * Wraps a SpriteFont loaded by asset name through the shared nGL content manager.
 */
using Microsoft.Xna.Framework.Graphics;
using ns.nGL;

namespace ns.gui
{
    public class Font
    {
        public SpriteFont font;
        public Font(string name)
        {
            this.font = nGL.nGL.contentManager.Load<SpriteFont>(name);
        }
    }
}
