/*
 * Models a wandering ground creature that moves at speed 10 in a random XZ direction, picks a new
 * direction every 5 to 10 seconds, and flags itself for erasure once it leaves the 0 to 512
 * square. Update lets Entity.Update rebuild the node from the body, then turns the model to face
 * along its speed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CaracolesCombate
{
    class Bug : Entity
    {
        private int state;
        private Random rand;
        private List<Entity> toAvoid;

        private float time;

        // Seeds each bug's Random, so bugs made within the same tick still differ.
        private static Random seeds = new Random();

        /// <summary>
        /// The implicit Entity() call has already made body; the flags set after Initialize
        /// override the type's, so noCollide has no effect on bugs.
        /// </summary>
        public Bug(ObjectType type)
        {
            this.Initialize(type);
            rand = new Random(seeds.Next());
            this.body.collideWithMe = true;
            this.body.mobile = true;
            this.body.OnGround = true;

            // Cos and Sin of one angle keep the speed at length 10; angle π/2 gives X near 0 and Z
            // equal to 10.
            float angle = (float)(2.0 * Math.PI * rand.NextDouble());
            this.body.speed.X = 10.0f * (float)Math.Cos(angle);
            this.body.speed.Z = 10.0f * (float)Math.Sin(angle);

            // Seconds until the next turn, drawn from 5 up to but not including 10.
            this.time = 5.0f + 5.0f * (float)rand.NextDouble();

            this.toAvoid = new List<Entity>();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Leaving the 0 to 512 square marks the bug for removal.
            if (Position.X < 0 || Position.Z < 0 || Position.X > 512 || Position.Z > 512)
                erase = true;

            time -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (time < 0.0f)
            {
                float angle = (float)(2.0 * Math.PI * rand.NextDouble());
                this.body.speed.X = 10.0f * (float)Math.Cos(angle);
                this.body.speed.Z = 10.0f * (float)Math.Sin(angle);

                time = 5.0f + 5.0f * (float)rand.NextDouble();
            }

            Vector3 f = new Vector3(0, 0, 0);

            foreach (Entity entity in toAvoid)
            {
                // Within 20 units, each entity adds a unit vector pointing away from it, scaled by
                // 1/dist, so one 4 units off adds 0.25 and one 10 units off adds 0.1.
                Vector3 dif = this.body.position - entity.Position;

                float dist = dif.Length();
                if (dist < 20.0f)
                {
                    dif.Normalize();
                    f += dif * (1/dist);
                }
            }

            {
                Vector3 direction = this.body.speed;

                direction.Normalize();

                // Set after base.Update, these replace the orientation-based axes: Right follows
                // speed and Forward is speed turned a quarter turn about Up.
                this.node.transformation.Translation = Position;
                this.node.transformation.Right = direction;
                this.node.transformation.Forward = Vector3.Transform(direction, Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2));
            }
        }

        public static new Entity Create(ObjectType type)
        {
            return new Bug(type);
        }
    }
}
