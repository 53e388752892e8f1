/*
 * Draws a texture into a fixed screen rectangle, sized either explicitly or from the texture's own
 * width and height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.gui
{
    public class Image : Widget
    {
        public Texture2D texture;
        public Rectangle rectangle;

        public Image(Vector2 position, Vector2 size, Texture2D texture)
        {
            this.texture = texture;
            this.size = size;
            this.position = position;
            this.rectangle = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
        }

        public Image(Vector2 position, Texture2D texture)
        {
            this.texture = texture;
            // For example, a 256 by 64 texture gets a 256 by 64 rectangle at position.
            this.size = new Vector2(texture.Width, texture.Height);
            this.position = position;
            this.rectangle = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
        }

        public override void Draw()
        {
            // Hidden images return before base.Draw, so the base drawing is skipped too.
            if (!visible)
                return;

            GUI.spriteBatch.Draw(this.texture, this.rectangle, Color.White);

            base.Draw();
        }
    }
}
