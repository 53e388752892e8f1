/*
 * Draws a string at a position with the Tahoma font, in black by default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.gui
{
    public class Text : Widget
    {
        public Font font;
        public Color color;
        public string text;

        public Text(string text, Vector2 position)
        {
            this.text = text;
            this.position = position;
            this.font = new Font("Fonts/Tahoma");
            this.color = new Color(0, 0, 0);
        }

        public override void Draw()
        {
            if (!visible)
                return;

            // This must run inside GUI.Draw, which is where the shared spriteBatch is begun.
            GUI.spriteBatch.DrawString(this.font.font, this.text, this.position, this.color);

            base.Draw();
        }
    }
}
