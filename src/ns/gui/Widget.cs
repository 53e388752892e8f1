/*
 * Base for GUI elements: public position, size and focus, a visible flag that starts true, and a
 * Draw that does nothing unless overridden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ns.nGL;

namespace ns.gui
{
    public class Widget
    {
        public Vector2 position;
        public Vector2 size;
        public bool visible;
        public bool focus;
        public Widget()
        {
            visible = true;
        }

        public virtual void Draw()
        {
        }
    }
}
