/*
 * Defines a pressable GUI widget that draws one of two textures depending on focus and raises
 * OnPressed when Press is called.
 */
using System;
using ns.nGL;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.gui
{
    public class Button : Widget
    {
        public Texture2D texture;
        public Texture2D textureFocused;
        public Rectangle rectangle;

        public event EventHandler OnPressed;

        /// <summary>
        /// For subclasses such as TextButton that draw without textures or a rectangle.
        /// </summary>
        protected Button() {}

        public Button(Vector2 position, Vector2 size, Texture2D texture, Texture2D textureFocused)
        {
            this.texture = texture;
            this.textureFocused = textureFocused;
            this.size = size;
            this.position = position;
            // The draw rectangle is fixed here; later changes to position or size don't move it.
            this.rectangle = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
        }

        public void Press()
        {
            // With no handlers the event is null, so Press does nothing.
            if (OnPressed != null)
                OnPressed(this, new EventArgs());
        }

        public override void Draw()
        {
            if (this.focus)
                GUI.spriteBatch.Draw(this.textureFocused, this.rectangle, Color.White);
            else
                GUI.spriteBatch.Draw(this.texture, this.rectangle, Color.White);

            base.Draw();
        }
    }
}
