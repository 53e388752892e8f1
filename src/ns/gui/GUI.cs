/*
 * A root GUI container that owns a single static SpriteBatch; Draw opens it, lets the children
 * draw into it, then closes it.
 */
using ns.nGL;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ns.gui
{
    public class GUI : Container
    {
        public static SpriteBatch spriteBatch;

        public GUI()
        {
            // It is created once, with the first GUI, so nGL.device must exist by then.
            if (spriteBatch == null)
                spriteBatch = new SpriteBatch(nGL.nGL.device);
        }

        public override void Draw()
        {
            spriteBatch.Begin();

            base.Draw();

            spriteBatch.End();
        }
    }
}
