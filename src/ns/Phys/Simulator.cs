/*
 * Advances every rigid body by one time step. Update drops bodies flagged erase, integrates mobile
 * bodies under gravity and friction, snaps them onto the terrain and applies their angular
 * velocity, then fires sphere-overlap collision events. Callers add to each body's force between
 * updates, and Update sets it back to zero after using it. heightField must be assigned before
 * Update runs with any mobile body.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ns.Phys;


namespace ns.Phys
{
    public class Simulator
    {

        /// <summary>
        /// The list order is the update order, and Update removes entries in place.
        /// </summary>
        public List<RigidBody> rigidBody;
        public Vector3 gravity;
        public HeightField heightField;

        public Simulator()
        {
            rigidBody = new List<RigidBody>();
        }

        public bool TestCollision(RigidBody r, RigidBody r2)
        {
            // Sphere test between the offset centres. With radii 1 and 1 and centres 1.5 apart,
            // 1.5 < 2 gives true; exactly 2 apart gives false.
            float distance = (r.position + r.relativePosition - r2.position - r2.relativePosition).Length();
            
            return distance < (r.radius + r2.radius);
        }

        public void Update(float seconds)
        {
            //Borrar todos los rigidbody marcados para borrado
            rigidBody.RemoveAll(RigidBody.Erased);

            Vector3 acceleration = new Vector3();
            Vector3 friction = new Vector3();

            foreach (RigidBody r in rigidBody)
            {
                // Non-mobile bodies skip integration but still take part in the collision checks
                // below.
                if (r.mobile)
                {

                    //gravedad

                    r.force.Y -= r.mass * 20;

                    //Calculo del rozamiento

                    friction = -r.speed * 0.1f;
                    // Gravity adds mass * 20 downwards and is divided by mass again below, so
                    // every body falls at 20 units per second squared. Friction is a tenth of
                    // velocity, reversed: speed (10,0,0) adds -1 on X.
                    r.force += friction;

                    // Position moves with the old speed before speed is updated. Example: mass 2
                    // at rest gives force.Y -40, acceleration -20, and speed.Y -10 after 0.5 s,
                    // while position only moves on the next step.
                    r.position += r.speed * seconds;

                    //Calculo de la aceleración

                    acceleration = r.force / r.mass;

                    r.speed += acceleration * seconds;

                    //Colision con el terreno

                    //calculo de la altura
                   float height = heightField.heightField.GetHeight(r.position.X, r.position.Z);

                    // On the ground, angular velocity turns both the velocity and the orientation,
                    // so turning changes the direction of travel; in the air only the orientation
                    // turns. A quaternion with W of 0 is skipped, and the default Identity passes
                    // but changes nothing.
                    if (r.OnGround)
                    {
                        //calculo de la rotacion
                        if (r.angularVelocity.W != 0)
                        {
                            r.speed = Vector3.Transform(r.speed, Matrix.CreateFromQuaternion(r.angularVelocity));
                            r.orientation *= r.angularVelocity;
                            r.orientation.Normalize();
                        }
                    }
                    else
                    {
                        if (r.angularVelocity.W != 0)
                        {
                            r.orientation *= r.angularVelocity;
                            r.orientation.Normalize();
                        }
                    }

                    // Below the terrain, the body is lifted to 0.05 above it with vertical speed
                    // zeroed. The collision event with a null body fires only on landing from the
                    // air.
                    if (r.position.Y < height)
                    {
                        //Objeto elástico
                        if (!r.OnGround)
                        {
                            r.Collide(null);
                        }
                        r.position.Y = height + 0.05f;
                        r.OnGround = true;
                        r.speed.Y = 0;
                        
                    }

                    else
                    {
                        r.OnGround = false;
                    }

                    //Si no rebota en el suelo
                    if (r.absorver)
                    {
                        // absorver bodies count anything within 0.1 above the terrain as grounded.
                        // A body left at height + 0.05 by the snap stays grounded here, whereas
                        // without absorver the next step finds it above the terrain and clears
                        // OnGround.
                        if (r.position.Y < height + 0.1f)
                        {
                            r.OnGround = true;
                            r.speed.Y = 0;
                        }
                        else
                        {
                            r.OnGround = false;
                        }
                    }
                    
                }

                // Every body, mobile or not, is tested against every other. Only r receives the
                // event, so r2 hears about the pair only if it also has collideWithOthers set.
                if (r.collideWithOthers)
                {
                    //Hacemos comprobaciones con el resto de rigidbodies
                    foreach (RigidBody r2 in rigidBody)
                    {
                        // Bodies with collideWithMe false are never targets, although they can
                        // still detect others.
                        if (r2.collideWithMe == false)
                            continue;
                        

                        if (r2 != r && TestCollision(r, r2))
                        {
                            r.Collide(r2);
                        }
                    }
                }


                //igulamos la fuerza
                r.force = Vector3.Zero;
            }
        }

    }
}
