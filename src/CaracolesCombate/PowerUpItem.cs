/*
 * Defines an entity that turns steadily about the vertical axis on each Update.
 */
using Microsoft.Xna.Framework;

namespace CaracolesCombate
{
    class PowerUpItem : Entity
    {
        private int health;
        private int speedo;
        private int weapon0;
        private int weapon1;
        private int weapon2;

        public PowerUpItem()
        {
        }

        public PowerUpItem(ObjectType objectType)
        {
            Initialize(objectType);
        }        

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The angle added each frame equals the elapsed seconds, so it turns at one radian per
            // second, a full turn in about 6.28 s; base.Update ran first, so the node shows this
            // change on the next frame.
            body.orientation *= Quaternion.CreateFromAxisAngle(Vector3.Up, (float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public void Apply(Caracol caracol)
        {
        }

        public static new Entity Create(ObjectType type)
        {
            return new PowerUpItem(type);
        }
    }
}
