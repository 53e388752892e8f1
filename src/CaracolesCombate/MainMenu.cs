/*
 * Main menu: a full-window background image and three stacked text buttons in a ButtonGrid, which
 * the Menu base class moves focus through and presses. Each button's OnPressed handler calls into
 * Game1.Instance to start single player, start the one-versus-one match or exit.
 */
using System;
using ns.nGL;
using ns.gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CaracolesCombate
{
    class MainMenu:Menu
    {
        Image background;

        Button singlePlayerButton;
        Button multiPlayerButton;
        Button exitButton;

        public void Initialize()
        {
            background = new Image(new Vector2(0, 0), new Vector2(800, 600), Texture.Load("Content/UI/mainMenu_background"));
            Add(background);

            // Vertical position grows by 40 per button: 250, 290 and 330. The first button sits at
            // x 290, the other two at 342.
            float h = 250;
            singlePlayerButton = new TextButton("Un jugador", new Vector2(290, h), Color.Red, Color.Yellow);
            h += 40;
            multiPlayerButton = new TextButton("1 vs 1", new Vector2(342, h), Color.Gray, Color.LightGray);
            h += 40;
            exitButton = new TextButton("Salir", new Vector2(342, h), Color.Red, Color.Yellow);


            singlePlayerButton.OnPressed += new EventHandler(singlePlayerButton_OnPressed);
            multiPlayerButton.OnPressed += new EventHandler(multiPlayerButton_OnPressed);
            exitButton.OnPressed += new EventHandler(exitButton_OnPressed);

            buttons = new ButtonGrid();

            // Focus starts on the first button, the same one the grid holds first.
            singlePlayerButton.focus = true;
            buttons.Add(singlePlayerButton);
            buttons.Add(multiPlayerButton);
            buttons.Add(exitButton);
            Add(buttons);
        }

        void singlePlayerButton_OnPressed(object sender, EventArgs e)
        {
            Game1.Instance.StartPlaga();
        }

        void multiPlayerButton_OnPressed(object sender, EventArgs e)
        {
            Game1.Instance.StartDeathMatch();
        }

        void exitButton_OnPressed(object sender, EventArgs e)
        {
            Game1.Instance.Exit();
        }
    }
}
