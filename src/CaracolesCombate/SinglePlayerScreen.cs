/*
 * Screen container holding a background image and a ButtonGrid with one back button; Initialize
 * adds them in that order, background first, and wires the button's press handler.
 */
using System;
using ns.nGL;
using ns.gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CaracolesCombate
{
    class SinglePlayerScreen : Container
    {
        Image background;
        ButtonGrid buttons;

        Button historyModeButton;
        Button fastGameButton;
        Button backButton;

        public void Initialize()
        {
            Add(background);

            buttons = new ButtonGrid();
            Add(buttons);

            // The button is placed at (100,100), 100 by 30 in size, with the same texture passed
            // twice.
            backButton = new Button(new Vector2(100, 100), new Vector2(100, 30), Texture.Load("Content/Textures/plasma"), Texture.Load("Content/Textures/plasma"));
            backButton.OnPressed += new EventHandler(backButton_OnPressed);
            buttons.Add(backButton);
        }

        void backButton_OnPressed(object sender, EventArgs e)
        {
        }
    }
}
