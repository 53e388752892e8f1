using System;
using Microsoft.Xna.Framework;

using CaracolesCombate;

namespace ns.Phys
{
    /// <summary>
    /// Body moved by Simulator: position, speed, accumulated force and orientation, plus flags for
    /// ground contact and collision.
    /// </summary>
    public class RigidBody
    {

        //Datos de la parte mecánica
        public Vector3 position;
        public Vector3 speed;
        public Vector3 force;
        public float mass;
        public Quaternion orientation;
        public Quaternion angularVelocity;

        //Si está en el suelo
        public bool OnGround;

        //Si no rebota en el suelo
        public bool absorver;

        //eventos
        public event EventHandler<CollisionArgs> OnCollision;

        //informa al simulador que debe borrar el objeto
        public bool erase;

        //Notifica a los observadores de que el rigidbody ha colisionado
        public void Collide(RigidBody body)
        {
            // Copies the delegate before the null test so a handler removed in between cannot
            // cause a null call.
            EventHandler<CollisionArgs> observerList;

            observerList = OnCollision;

            if (observerList == null)
                return;

            CollisionArgs args = new CollisionArgs();
            // body is null when the event comes from landing on the terrain rather than from
            // another body.
            args.objectCollided = body;

            observerList(this, args);
        }
        
        //Devuelve la forward del objeto
        public Vector3 Heading { 
            get {
                Matrix m = Matrix.CreateFromQuaternion(orientation);
                return m.Forward;
            } 
        }

        //Devuelve la Right del objeto
        public Vector3 Right
        {
            get
            {
                Matrix m = Matrix.CreateFromQuaternion(orientation);
                return m.Right;
            }
        }

        //Datos visuales
        public Entity parent;

        //Datos para colisión
        //Radio de la bounding esphere
        public float radius;
        //Posicion en coordenadas locales
        public Vector3 relativePosition;

        //Indica si el objeto colisiona con otros
        public bool collideWithMe;

        //Indica si el objeto colisiona él con otros
        public bool collideWithOthers;

        //Indica si el objeto es móvil o no
        public bool mobile;

        /// <summary>
        /// By default a body does not move, others can hit it, it does not test against others, and
        /// it starts grounded with mass 1.
        /// </summary>
        public RigidBody()
        {
            position = new Vector3(0);
            speed = new Vector3(0);
            force = new Vector3(0);
            mass = 1;
            orientation = Quaternion.Identity;
            angularVelocity = Quaternion.Identity;
            OnGround = true;
            absorver = false;
            parent = null;
            erase = false;

            relativePosition = new Vector3(0);
            radius = 1.0f;
            collideWithMe = true;
            collideWithOthers = false;

            mobile = false;
        }

        /// <summary>
        /// Predicate for List.RemoveAll in Simulator.Update.
        /// </summary>
        public static bool Erased(RigidBody body)
        {
            return body.erase;
        }

        //Clase de los argumentos del disparo de eventos de colision
        public class CollisionArgs : EventArgs
        {
            //El objeto con el que ha colisionado y que quiere ser informado

            public RigidBody objectCollided;

            public CollisionArgs()
            {
                objectCollided = null;
            }
        }
    }
}
