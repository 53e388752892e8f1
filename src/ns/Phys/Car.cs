/*
 * Adds nothing to RigidBody; a Car starts with RigidBody's defaults.
 */
using Microsoft.Xna.Framework;

using CaracolesCombate;

namespace ns.Phys
{
    public class Car : RigidBody
    {
        public Car()
        {
        }
    }
}
