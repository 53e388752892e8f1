/*
 * Draws a Button as a text label, switching to colorFocused while focused.
 */
using Microsoft.Xna.Framework.Graphics;
using ns.nGL;
using Microsoft.Xna.Framework;

namespace ns.gui
{
    internal class TextButton : Button
    {
        public string text;
        public Font font;
        public Color color;
        public Color colorFocused;


        /// <summary>
        /// Uses the protected Button() constructor, so texture and rectangle stay unset and only
        /// text is drawn.
        /// </summary>
        public TextButton(string text, Vector2 position, Color color, Color colorFocused)
        {
            this.text = text;
            this.position = position;
            this.font = new Font("Fonts/Tahoma");
            this.color = color;
            this.colorFocused = colorFocused;
        }

        /// <summary>
        /// Replaces Button.Draw entirely and doesn't call it, so no texture is drawn.
        /// </summary>
        public override void Draw()
        {
            if (this.focus)
                GUI.spriteBatch.DrawString(this.font.font, this.text, this.position, this.colorFocused);
            else
                GUI.spriteBatch.DrawString(this.font.font, this.text, this.position, this.color);
        }
    }
}
