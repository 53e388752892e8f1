/*
 * Plays a short explosion effect: an explosion mesh that grows and fades, alongside a particle
 * emitter that stops auto-emitting after one second. Update advances an elapsed timer, derives
 * scale and transparency from it, flags the entity for erasure once maxTime passes, and calls
 * Entity.Update last to place the node at the body's position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ns.nGL;

namespace CaracolesCombate
{
    class Explosion : Entity
    {
        private float time;
        private ParticleEmissor particles;
        private Mesh bola;
        public float maxTime;
        public float speed;
        private Group group;


        public Explosion(ObjectType type)
        {
            // Initialize may set node from the type's mesh and tag from its name; both are
            // replaced further down.
            this.Initialize(type);

            this.particles = new ParticleEmissor();
            this.particles.effect = ns.nGL.nGL.contentManager.Load<Effect>("Shaders/Effects");
            this.particles.texture = ns.nGL.Texture.Load("Content/Textures/plasma");

            this.bola = new Mesh();
            this.bola.model = ns.nGL.nGL.contentManager.Load<Model>("Content/Models/explosion");
            this.bola.SetEffect(ns.nGL.nGL.contentManager.Load<Effect>("Shaders/Effects"));
            this.bola.SetTechnique("Explosion");
            this.bola.tag = "explosion";
            this.bola.shadow = false;

            group = new Group();
            group.Add(this.particles);
            group.Add(this.bola);

            if (Game1.Instance.rand.NextDouble() < 0.0)
            {
                node = particles;
            }
            else
            {
                node = bola;
            }

            maxTime = 1.5f;
            speed = 10.0f;

            tag = "explosion";
        }

        public override void Update(GameTime gameTime)
        {
            this.time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (this.time > 1.0f)
            {
                this.particles.autoEmit = false;
            }

            if (this.time > maxTime)
            {
                erase = true;
            }

            this.particles.Update(gameTime);

            // Scale grows linearly with time: at the default speed of 10, 0.5 s gives 5 and 1.5 s
            // gives 15.
            this.bola.scale = Matrix.CreateScale(this.time * speed);

            // Alpha fades from 1 to 0 over maxTime: at 0.75 s out of 1.5, the mesh is half
            // transparent.
            float alpha = this.time / maxTime;

            if (alpha < 0.0f) alpha = 0.0f;
            if (alpha > 1.0f) alpha = 1.0f;

            this.bola.alpha = 1.0f - alpha;

            base.Update(gameTime);
        }

        public static new Entity Create(ObjectType type)
        {
            return new Explosion(type);
        }
    }
}
