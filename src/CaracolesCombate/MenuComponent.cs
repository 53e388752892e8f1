/*
 * Drives an on-screen menu from player one's gamepad or the keyboard and draws it through a GUI
 * container. Update compares each button with its state from the previous Update, so a held key
 * fires only once, and maps down to Next, up to Previous, and A or Space to Press. SetMenu must be
 * called before the first Update, since input is forwarded to menu without a null check.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ns.gui;
using ns.nGL;

namespace CaracolesCombate
{
    public class MenuComponent : DrawableGameComponent
    {
        public Menu menu;
        GamePadState oldGamePadState;
        KeyboardState oldKeyState;
        GUI gui;

        public MenuComponent(Game game)
            : base(game)
        {
            // Seeding the previous states here keeps a key already held at creation from firing on
            // the first Update.
            this.oldGamePadState = GamePad.GetState(PlayerIndex.One);
            this.oldKeyState = Keyboard.GetState();
            this.gui = new GUI();
        }

        /// <summary>
        /// Each call adds another menu to gui, while input goes only to the latest one.
        /// </summary>
        public void SetMenu(Menu menu)
        {
            this.menu = menu;
            this.gui.Add(this.menu);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
            KeyboardState keyState = Keyboard.GetState();

            // Pad and keyboard are checked separately, so pressing the same direction on both in
            // one frame moves twice.
            if (gamePadState.DPad.Down == ButtonState.Pressed && oldGamePadState.DPad.Down == ButtonState.Released)
            {
                menu.Next();
            }
            if (gamePadState.DPad.Up == ButtonState.Pressed && oldGamePadState.DPad.Up == ButtonState.Released)
            {
                menu.Previous();
            }
            if (gamePadState.Buttons.A == ButtonState.Pressed && oldGamePadState.Buttons.A == ButtonState.Released)
            {
                menu.Press();
            }

            if (keyState.IsKeyDown(Keys.Down) && oldKeyState.IsKeyUp(Keys.Down))
            {
                menu.Next();
            }
            if (keyState.IsKeyDown(Keys.Up) && oldKeyState.IsKeyUp(Keys.Up))
            {
                menu.Previous();
            }
            if (keyState.IsKeyDown(Keys.Space) && oldKeyState.IsKeyUp(Keys.Space))
            {
                menu.Press();
            }

            // The states read above are kept, so a change after them is seen on the next Update.
            oldGamePadState = gamePadState;
            oldKeyState = keyState;
        }

        public override void Draw(GameTime gameTime)
        {
            // Clears to black and resets depth to 1 before the GUI draws.
            ns.nGL.nGL.device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

            base.Draw(gameTime);

            this.gui.Draw();
        }
    }
}
