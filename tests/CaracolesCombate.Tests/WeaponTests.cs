/*
 * Checks, with one xUnit test, that a weapon blocks firing during cooldown, spends one ammo per
 * shot, stops at zero ammo and leaves negative ammo unspent.
 */
using Xunit;

namespace CaracolesCombate.Tests
{
    public class WeaponTests
    {
        [Fact]
        public void WeaponCoolsDownAndSpendsAmmo()
        {
            Weapon grenade = new Weapon();
            grenade.ammo = 2;
            grenade.coolTime = 1.0f;

            Assert.True(grenade.CanShot());
            grenade.Shot();
            Assert.Equal(1, grenade.ammo);
            Assert.False(grenade.CanShot());
            // The 0.5 and 0.6 steps add up to 1.1, past the 1.0 cooldown, so elapsed time must
            // build up across Update calls.
            grenade.Update(0.5f);
            Assert.False(grenade.CanShot());
            grenade.Update(0.6f);
            Assert.True(grenade.CanShot());
            grenade.Shot();
            // The cooldown has passed, but zero ammo alone must keep CanShot false.
            grenade.Update(2.0f);
            Assert.Equal(0, grenade.ammo);
            Assert.False(grenade.CanShot());

            Weapon bazooka = new Weapon();
            // Ammo of -1 is expected to stay unchanged after a shot and not stop firing.
            bazooka.ammo = -1;
            bazooka.coolTime = 0.2f;
            bazooka.Shot();
            bazooka.Update(0.25f);
            Assert.Equal(-1, bazooka.ammo);
            Assert.True(bazooka.CanShot());
        }
    }
}
