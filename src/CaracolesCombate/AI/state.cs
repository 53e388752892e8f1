/*
 * Drives simple movement for registered entities: each one gets a State holding an action and a
 * target point, SetAction and SetPosition edit that state, and Update steers every entity whose
 * action is Move toward its target until it arrives. Entities must go through Add first, because
 * the setters do nothing for an entity that was never added.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ns.nGL;

namespace CaracolesCombate.AI
{
    public enum Action
    {
        None,
        Move
    }
 
    /// <summary>
    /// A per-entity plan; a new one starts idle with its target at the origin.
    /// </summary>
    public class State
    {
        public Action action;
        public Vector3 position;
        public State()
        {
            action = Action.None;
            position = new Vector3(0,0,0);
        }
    }

    public class AI
    {
         
        /// <summary>
        /// One entry per Add call, so an entity added twice gets two entries, and the setters only
        /// reach the first of them.
        /// </summary>
        List<EntityState> entities;
        
        class EntityState
        {
            public Entity entity;
            public State state;
        }

        public AI()
        {
            entities = new List<EntityState>();
        }

        public void Add(Entity entity)
        {
            State state = new State();
            EntityState entityState = new EntityState();

            entityState.entity = entity;
            entityState.state = state;

            entities.Add(entityState);
        }

        /// <summary>
        /// Turns each moving entity about the up axis to face its target and sets its speed.
        /// </summary>
        public void Update(int ms)
        {
            Vector3 distance;
            foreach (EntityState es in entities) {
                switch (es.state.action) {
                    case Action.Move:
                        distance = es.state.position - es.entity.Position;
                        // Arrival is any distance under 0.1 units measured in full 3D, after which
                        // the entity stops and stays idle until another action is set.
                        if (distance.Length() < 0.1f) {
                            es.state.action = Action.None;
                            es.entity.velocity = 0;
                        } else {
                            distance.Normalize();
                            // Only yaw is set: Atan2(-x, -z) gives the angle that turns -Z onto
                            // the horizontal direction to the target, so a target along +X gives
                            // Atan2(-1, 0) = -pi/2. The vertical component plays no part, and
                            // normalizing does not change the angle.
                            es.entity.body.orientation = Quaternion.CreateFromAxisAngle(Vector3.Up, (float)Math.Atan2(-distance.X, -distance.Z));
                            es.entity.velocity = 0.03f;
                        }
                        break;
                    case Action.None:
                        
                        break;
                }
            }
        }

        public void SetAction(Entity entity, Action action)
        {
            foreach (EntityState es in entities) {
                if (es.entity == entity) {
                    es.state.action = action;
                    break;
                }
            }
        }

        public void SetPosition(Entity entity, Vector3 position)
        {
            foreach (EntityState es in entities) {
                if (es.entity == entity) {
                    es.state.position = position;
                    break;
                }
            }
        }
    }
}
