/*
 * Gives an entity 100 health, three weapons and a one-use speed boost. Initialize equips the
 * weapons, Update advances their cooldowns and the boost timer each frame, and CanShot and
 * CanSpeed report whether Shot and UseSpeedo would take effect; Shot itself does not check
 * CanShot.
 */
using Microsoft.Xna.Framework;

namespace CaracolesCombate
{
    class Caracol : Entity
    {
        public int health;
        public Weapon[] weapon;

        public bool hasSpeedo;
        public float speedoTime;

        public override void Initialize(ObjectType type)
        {
            base.Initialize(type);

            health = 100;
            weapon = new Weapon[3];

            weapon[0] = new Weapon();
            weapon[0].ammo = -1;
            weapon[0].coolTime = 0.2f;
            weapon[0].speed = 100.0f;
            weapon[0].angle = 0.0f;

            weapon[1] = new Weapon();
            weapon[1].ammo = 3;
            weapon[1].coolTime = 1.0f;
            weapon[1].speed = 30.0f;
            weapon[1].angle = 20.0f;

            weapon[2] = new Weapon();
            weapon[2].ammo = 500;
            // A cooldown of 0 means this weapon is ready again on the very next CanShot call,
            // until its 500 rounds run out.
            weapon[2].coolTime = 0.0f;
            weapon[2].speed = 100.0f;
            weapon[2].angle = 0.0f;

            hasSpeedo = false;
            speedoTime = 0.0f;
            
            
            float value = float.Parse(type.GetProperty("Blah"), Game1.Instance.nfi);
        }

        public Caracol(ObjectType type)
        {
            Initialize(type);
        }

        public void Accelerate(float value)
        {            
            this.body.force += Vector3.UnitZ;
        }

        public float GetMaxSpeed()
        {
            // While a boost is running the speed cap doubles from 30 to 60.
            if (this.speedoTime > 0.0)
                return 60.0f;
            return 30.0f;
        }

        public void Turn(float wheel)
        {   
        }

        public bool CanShot(int weaponId)
        {
            // There is no range check here, so weaponId must be 0 to 2; Shot below ignores
            // out-of-range ids instead.
            return weapon[weaponId].CanShot();
        }

        public void Shot(int weaponId)
        {
            if (weaponId < 0 || weaponId >= weapon.Length)
                return;
            weapon[weaponId].Shot();            
        }

        public bool CanSpeed()
        {
            return hasSpeedo;
        }

        public void Speed()
        {
        }

        public void UseSpeedo()
        {
            // The boost is single-use: it clears the flag and grants 3 seconds, so further calls
            // do nothing until hasSpeedo is set true again.
            if (this.hasSpeedo)
            {
                this.hasSpeedo = false;
                this.speedoTime = 3.0f;
            }

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The timer only counts down while positive, so it stops just at or below zero; for
            // example, 0.01 minus a 0.016 step leaves -0.006.
            if(this.speedoTime > 0.0f)
                speedoTime -= dt;

            // Each frame lowers every weapon's cooldown timer; Weapon treats any value at or below
            // zero as ready.
            weapon[0].Update(dt);
            weapon[1].Update(dt);
            weapon[2].Update(dt);
        }

        public static new Entity Create(ObjectType type)
        {
            return new Caracol(type);
        }
    }
}
