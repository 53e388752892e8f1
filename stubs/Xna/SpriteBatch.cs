// Stand-in for XNA Framework's 2D drawing: textures and strings are drawn with System.Drawing
// onto the device's back buffer.
using System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
        internal Font font;
        internal SpriteFont(string fontName, float size) { font = new Font(fontName, size); }
    }

    public class SpriteBatch
    {
        GraphicsDevice device;
        System.Drawing.Graphics graphics;

        public SpriteBatch(GraphicsDevice device) { this.device = device; }

        public void Begin() { graphics = System.Drawing.Graphics.FromImage(device.BackBuffer); }

        public void End() { graphics.Dispose(); }

        /// <summary>
        /// The color argument is ignored here, unlike XNA, which tints the texture with it.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle rectangle, Color color)
        {
            graphics.DrawImage(texture.image, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color.ToSystem()))
                graphics.DrawString(text, font.font, brush, position.X, position.Y);
        }
    }
}
