/*
 * Tracks one weapon's ammo and cooldown: Shot spends a round and restarts the cooldown, Update
 * counts it down, and CanShot needs it at or below zero.
 */
namespace CaracolesCombate
{
    public class Weapon
    {
        public int ammo;
        public float coolTime;
        public float time;

        public float speed;
        public float angle;
        public float damage;
        public float radius;

        public bool CanShot()
        {
            if (time > 0.0f) return false;

            // An ammo of -1 means unlimited; Shot only lowers ammo above zero, so it stays -1.
            if (ammo == -1) return true;

            return ammo > 0;
        }

        public virtual void Shot()
        {
            if (ammo > 0)
                ammo--;

            // With coolTime 0.2 and 16 ms frames, CanShot turns true again after 13 Updates.
            time = coolTime;
        }

        public void Update(float seconds)
        {
            time -= seconds;
        }
    }
}
