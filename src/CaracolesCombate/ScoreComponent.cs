/*
 * Declares a drawable game component whose Draw only defers to the base class, so it draws nothing
 * of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ns.gui;

namespace CaracolesCombate
{
    public class ScoreComponent : DrawableGameComponent
    {
        public ScoreComponent(Game game)
            : base(game)
        {
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
