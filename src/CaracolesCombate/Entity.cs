/*
 * Provides the base game object: a RigidBody for physics plus an optional render Node built from
 * an ObjectType's mesh. The constructors create the body and point it back at the entity.
 * Initialize copies tag, mesh, scale, radius, mass and collision flag from the type, and Update
 * copies body orientation and position into the node each frame. Subclasses hide the static Create
 * with their own to build the matching kind from an ObjectType, while ManagedEntity offers a
 * generic Create.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ns.nGL;
using ns.Phys;

namespace CaracolesCombate
{
    public class ManagedEntity<T> where T : Entity, new()
    {
        /// <summary>
        /// The type argument is not passed on; T is built with its parameterless constructor only.
        /// </summary>
        public static Entity Create(ObjectType type)
        {
            T entity = new T();

            return entity;
        }
    }

	public class Entity : IUpdateable
	{
        public Vector3 Position
        {
            get { return this.body.position; }
        }

        public Vector3 Heading
        {
            get { return this.body.Heading; }
        }
                
        public Vector3 up;
        public float velocity;
        public float acceleration;        
        public float maxSpeed;
        public float minSpeed;
        public Node node;
        public RigidBody body;
        public string tag;
        public bool erase;
        public Entity parent;

        /// <summary>
        /// The subclass constructors shown call this one implicitly, so body exists before they
        /// call Initialize.
        /// </summary>
        public Entity()
        {
            up = Vector3.Up;            
            velocity = 0;
            acceleration = 0;
            maxSpeed = 0.04f;
            minSpeed = -0.01f;
            body = new RigidBody();
            body.parent = this;
            erase = false;
            parent = null;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this leaves up, velocity, the speed limits and
        /// parent at their default values.
        /// </summary>
        public Entity(ObjectType type)
        {
            body = new RigidBody();
            body.parent = this;
            Initialize(type);
        }

        public virtual void Initialize(ObjectType type)
        {
            tag = type.name;

            if (type.mesh != null)
            {
                Mesh model = new Mesh();
                model.model = ns.nGL.nGL.contentManager.Load<Model>(type.mesh);
                model.tag = tag;
                model.SetEffect(ns.nGL.nGL.contentManager.Load<Effect>("Shaders/Effects"));
                model.scale = Matrix.CreateScale(type.scale);
                // The collision radius is the first mesh's bounding sphere radius times the type's
                // scale; for example, radius 2 at scale 1.5 gives 3.
                this.body.radius = model.model.Meshes[0].BoundingSphere.Radius * type.scale;
                node = model;
            }

            body.mass = type.mass;
            body.collideWithMe = type.collide;
        }

        public void SetPosition(Vector3 position)
        {
            this.body.position = position;

            // Entities without a mesh have no node, so only the body moves.
            if (node != null)
                node.transformation.Translation = position;
        }

        public void SetUp(Vector3 _up)
        {
            this.up = _up;
        }

        public virtual void Update(GameTime gameTime)
        {
            if (node != null)
            {
                // Rebuilding from the quaternion discards the earlier node transform, including
                // its translation, so the position is put back on the next line.
                node.transformation = Matrix.CreateFromQuaternion(this.body.orientation);
                node.transformation.Translation = Position;
            }
        }

        /// <summary>
        /// Matches Predicate&lt;Entity&gt;, so it can be passed to List.RemoveAll to drop flagged
        /// entities.
        /// </summary>
        public static bool Erased(Entity entity)
        {
            return entity.erase;
        }

        public static Entity Create(ObjectType type)
        {
            return new Entity(type);
        }

        #region IUpdateable Members

        bool IUpdateable.Enabled
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        event EventHandler IUpdateable.EnabledChanged
        {
            add { throw new Exception("The method or operation is not implemented."); }
            remove { throw new Exception("The method or operation is not implemented."); }
        }

        void IUpdateable.Update(GameTime gameTime)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IUpdateable.UpdateOrder
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        event EventHandler IUpdateable.UpdateOrderChanged
        {
            add { throw new Exception("The method or operation is not implemented."); }
            remove { throw new Exception("The method or operation is not implemented."); }
        }


        #endregion
    }
}
