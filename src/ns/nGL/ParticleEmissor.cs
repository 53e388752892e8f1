/*
 * Node that simulates and draws a particle cloud. Update advances every particle by the elapsed
 * milliseconds, applies gravity, drops particles that expire or fall below Y = 0, and emits at
 * most one new particle per call on a fixed interval. Draw packs up to 1000 live particles into
 * four vertices each and renders them as indexed quads through effect, which the caller must
 * assign, together with texture, before drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.nGL
{
    public class ParticleEmissor : Node
    {
        public class Particle
        {
            public Vector3 position;
            public Vector3 speed;
            public float life;
            public float size;
            public float sizeInc;

            public Particle()
            {
                position = new Vector3(0);
                speed = new Vector3(0);
                life = 3000;
                size = 1f;
                sizeInc = 0.005f;
            }

            public void Update(GameTime gameTime)
            {
                // ElapsedGameTime.Milliseconds is only the millisecond component of the span, so
                // speed, life and sizeInc are all per-millisecond rates and fractions of a
                // millisecond are dropped.
                position += gameTime.ElapsedGameTime.Milliseconds * speed;
                life -= gameTime.ElapsedGameTime.Milliseconds;
                size += sizeInc * gameTime.ElapsedGameTime.Milliseconds;
            }

            public static bool Dead(Particle p)
            {
                if (p.life < 0)
                    return true;

                return false;
            }
        }

        public List<Particle> particle;
        public Texture2D texture;
        public bool autoEmit;
        float autoEmitTime;
        float timeToNextParticle;

        public Effect effect;

        /// <summary>
        /// Holds 1000 particles at four vertices each; Draw stops filling at that count.
        /// </summary>
        VertexPositionColorTexture[] points = new VertexPositionColorTexture[4000];
        int[] index;

        public Vector3 position;

        public Vector3 gravity;

        public int type;

        static public bool Collided(Particle p)
        {
            if (p.position.Y < 0)
                return true;
                
            return false;
        }

        Random rand;

        public ParticleEmissor()
        {
            autoEmit = true;
            autoEmitTime = 10f;
            timeToNextParticle = 0;

            particle = new List<Particle>();

            position = new Vector3(0, 0, 0);
            gravity = new Vector3(0, -0.00001f, 0);
            rand = new Random();

            type = 0;// 0: normal, 1: add
            // Each particle's quad is two triangles over its four vertices, (0,1,2) and (0,2,3),
            // offset by 4 per particle; particle 1 uses 4,5,6 and 4,6,7.
            index = new int[1000 * 6];
            for(int i=0; i<1000; i++)
            {
                index[6*i] = 4*i;      index[6 * i + 1] = 4 * i + 1; index[6 * i + 2] = 4 * i + 2;
                index[6 * i + 3] = 4 * i; index[6 * i + 4] = 4 * i + 2; index[6 * i + 5] = 4 * i + 3;
            }
                   
        }

        public void Add(Vector3 position, Vector3 speed, float life)
        {
            Particle p = new Particle();
            p.life = life;
            p.position = position;
            p.speed = speed;

            particle.Add(p);
        }

        public void Update(GameTime gameTime)
        {
            foreach (Particle p in particle)
            {
                p.Update(gameTime);
                // Gravity changes speed after the position step, so its effect on position shows
                // from the next Update.
                p.speed += gameTime.ElapsedGameTime.Milliseconds * gravity;
            }
            
            particle.RemoveAll(Particle.Dead);
            particle.RemoveAll(Collided);

            {
                // Time accumulates and one interval is subtracted per emission, keeping the
                // remainder. With 16 ms frames and a 10 ms interval, the counter reads 16, emits
                // and leaves 6, then reads 22, emits and leaves 12. Only one particle is emitted
                // per call.
                timeToNextParticle += gameTime.ElapsedGameTime.Milliseconds;
                if (autoEmit && timeToNextParticle > autoEmitTime)
                {
                    Vector3 speed = new Vector3();
                    // X and Z fall in [-0.5, 0.5) and Y in [0, 1), so after normalizing the
                    // direction points upward or level, and the speed is 0.01 units per
                    // millisecond.
                    speed.X = (float)rand.NextDouble() - 0.5f;
                    speed.Y = (float)rand.NextDouble();
                    speed.Z = (float)rand.NextDouble() - 0.5f;
                    speed.Normalize();
                    speed *= 0.01f;
                    timeToNextParticle -= autoEmitTime;

                    Add(position, speed, 1000f);

                }
            }
        }

        public override void Draw(State state)
        {
            if(particle.Count == 0)
                return;

            int i=0;
            float intensity;
            foreach(Particle p in particle)
            {
                // Intensity is life relative to the default of 3000, so an auto-emitted particle
                // with life 1000 starts at about 0.33 and falls to 0 as it expires.
                intensity = p.life/3000f;

                // All four corners share the particle's position, lifted by 2 on Y, and differ
                // only by color. The texture coordinate carries intensity and size rather than a
                // texture position, and the camera's right and up vectors are passed to the effect
                // below.
                points[4 * i].Position = p.position;
                points[4 * i].Position.Y += 2;
                points[4 * i].Color = new Color(0, 0, 0, 255);
                points[4 * i].TextureCoordinate = new Vector2(intensity, p.size);

                points[4 * i + 1].Position = p.position;
                points[4 * i + 1].Position.Y += 2;
                points[4 * i + 1].Color = new Color(255, 0, 0, 255);
                points[4 * i + 1].TextureCoordinate = new Vector2(intensity, p.size);

                points[4 * i + 2].Position = p.position;
                points[4 * i + 2].Position.Y += 2;
                points[4 * i + 2].Color = new Color(255, 255, 0, 255);
                points[4 * i + 2].TextureCoordinate = new Vector2(intensity, p.size);

                points[4 * i + 3].Position = p.position;
                points[4 * i + 3].Position.Y += 2;
                points[4 * i + 3].Color = new Color(0, 255, 0, 255);
                points[4 * i + 3].TextureCoordinate = new Vector2(intensity, p.size);

                i++;
                if(i >= 1000)
                    break;
            }

            state.device.RenderState.AlphaBlendEnable = true;

            Matrix mat = transformation * state.World;
            // type 0 selects the Particle technique and any other value selects ParticleAdd.
            if (type == 0)
                effect.CurrentTechnique = effect.Techniques["Particle"];
            else
                effect.CurrentTechnique = effect.Techniques["ParticleAdd"];


            effect.Parameters["xWorld"].SetValue(mat);
            effect.Parameters["xView"].SetValue(state.View);
            effect.Parameters["xProjection"].SetValue(state.Projection);
            effect.Parameters["xTexture"].SetValue(texture);

            effect.Parameters["xRight"].SetValue(state.camera.modelViewMatrix.Right);
            effect.Parameters["xUp"].SetValue(state.camera.modelViewMatrix.Up);

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                state.device.VertexDeclaration = new VertexDeclaration(state.device, VertexPositionColorTexture.VertexElements);
                // i particles give i*4 vertices and i*2 triangles, matching the prebuilt index
                // table.
                state.device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, points, 0, i * 4, index, 0, i * 2);
                pass.End();
            }
            effect.End();

            // Alpha blending is switched off again, and depth writes are left enabled for whatever
            // draws next.
            state.device.RenderState.AlphaBlendEnable = false;

            state.device.RenderState.DepthBufferWriteEnable = true;
            base.Draw(state);

        }
    }
}
