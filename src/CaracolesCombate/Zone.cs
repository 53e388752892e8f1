/*
 * Defines a box region, given by position and size, that reports entities to OnOver subscribers;
 * Over does no overlap test itself, so the caller decides when an entity is over it.
 */
using System;
using Microsoft.Xna.Framework;

namespace CaracolesCombate
{
    public class Zone
    {
        public Vector3 position;
        public Vector3 size;

        public event EventHandler<OnOverArgs> OnOver;

        public class OnOverArgs : EventArgs
        {
            public Entity entity;
        }

        public void Over(Entity entity)
        {
            // Without subscribers the event is null, so it returns before invoking.
            if (OnOver == null)
                return;

            OnOverArgs args = new OnOverArgs();
            args.entity = entity;

            OnOver(this, args);
        }
    }
}
