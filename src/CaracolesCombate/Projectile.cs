/*
 * Defines an entity whose speed, angle, damage and damage range are parsed from its ObjectType's
 * string properties.
 */
using ns.Phys;
using Microsoft.Xna.Framework;

namespace CaracolesCombate
{
    public class Projectile : Entity
    {
        public float speed;
        public float angle;
        public float damage;
        public float damageRange;


        public Projectile(ObjectType type)
        {
            this.Initialize(type);

            // A missing property yields "0" and parses as 0, while non-numeric text makes
            // float.Parse throw and abort construction.
            this.speed = float.Parse(type.GetProperty("speed"), Game1.Instance.nfi);
            this.angle = float.Parse(type.GetProperty("angle"), Game1.Instance.nfi);
            this.damage = float.Parse(type.GetProperty("damage"), Game1.Instance.nfi);
            this.damageRange = float.Parse(type.GetProperty("damageRange"), Game1.Instance.nfi);
        }

        public static new Entity Create(ObjectType type)
        {
            return new Projectile(type);
        }
    }
}
