/*
 * Spawns entities of a weighted random type at its own position. While needSpawn is set, Update
 * accumulates elapsed time and every time seconds calls SpawnObject, which picks a type by
 * cumulative probability and queues the entity through Game1.AddEntityAfterUpdate. The new
 * entity's parent is this point, and needSpawn falls back to continuousSpawn, so a one-shot point
 * waits until something sets needSpawn again, as Game1 does when a pickup is taken.
 */
using System;
using System.Collections.Generic;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using ns.nGL;

namespace CaracolesCombate
{
    public class SpawnPoint : Entity
    {
        class ProbabilityEntity
        {
            /// <summary>
            /// Weights split the range 0 to 1 in the order types were added.
            /// </summary>
            public float prob;
            public string name;
        }

        List<ProbabilityEntity> entities;
        float coolTime;

        /// <summary>
        /// Seconds between spawns; defaults to 1.
        /// </summary>
        public float time;

        System.Random rand;

        public bool needSpawn;
        public bool continuousSpawn;

        public void AddType(string type, float prob)
        {
            ProbabilityEntity pE = new ProbabilityEntity();
            pE.name = type;
            pE.prob = prob;
            entities.Add(pE);
        }

        public SpawnPoint()
            : base()
        {
            entities = new List<ProbabilityEntity>();
            coolTime = 0.0f;
            time = 1.0f;
            // Starts true, so the first spawn comes one interval after creation.
            needSpawn = true;
            rand = new Random();
            continuousSpawn = false;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (needSpawn)
            {
                coolTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (coolTime > time)
                {
                    // Subtracting keeps the overshoot, e.g. time 1 and coolTime 1.03 leaves 0.03
                    // toward the next spawn.
                    coolTime -= time;
                    SpawnObject();
                }
            }
            base.Update(gameTime);
        }

        void SpawnObject()
        {
            if (entities.Count == 0)
            {
                return;
            }

            // The first type is the fallback when random lands past the sum of weights. With A 0.3
            // and B 0.7, random 0.5 skips A and picks B.
            string type = entities[0].name;

            float random = (float)rand.NextDouble();
            float totalProb = 0.0f;
            foreach (ProbabilityEntity e in entities)
            {
                totalProb += e.prob;
                if (random < totalProb)
                {
                    type = e.name;
                    break;
                }
            }

            Entity toSpawn = Game1.Instance.gameObjectManager.Create(type);
            toSpawn.SetPosition(Position);
            toSpawn.parent = this;
            // Queued rather than added, since Update runs inside Game1's loop over its entities
            // list.
            Game1.Instance.AddEntityAfterUpdate(toSpawn);
            needSpawn = continuousSpawn;
        }
    }
}
