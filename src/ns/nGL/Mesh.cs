/*
 * Draws an XNA Model as a scene node in three passes: Draw for the lit image, DrawShadow and
 * DrawShadowMap for shadows, the last two skipped when the inherited shadow flag is off. Each pass
 * computes every mesh's transform with MeshTransform and culls meshes whose transformed bounding
 * sphere the camera does not contain. Until SetEffect runs, meshes keep their BasicEffect and get
 * default lighting; after it, each part holds a clone of a custom effect whose parameters the
 * passes fill. The model field must be set before any of these are called.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ns.nGL
{
    public class Mesh : Node
    {
        public Model model;
        /// <summary>
        /// Applied first in the node part of every transform, before the 90 degree turn; starts as
        /// scale 1.
        /// </summary>
        public Matrix scale;
        /// <summary>
        /// True until SetEffect sets it false; chooses between the BasicEffect and custom-effect
        /// branches of Draw and DrawShadow.
        /// </summary>
        bool basicEffect;
        /// <summary>
        /// Technique name Draw uses on custom effects; starts as Colored and is changed by
        /// SetTechnique.
        /// </summary>
        string technique;
        /// <summary>
        /// Stored by SetEffect and written to xAmbient on every Draw.
        /// </summary>
        float ambient;

        public float alpha;

        public Mesh()
        {
            scale = Matrix.CreateScale(1);
            basicEffect = true;
            technique = "Colored";
        }

        public override void Draw(State state)
        {
            BoundingSphere sphere = new BoundingSphere();
            Matrix transform = new Matrix();
            foreach (ModelMesh m in model.Meshes)
            {
                transform = MeshTransform(m);
                // Culling tests the mesh's bounding sphere placed, turned and scaled as it is drawn.
                sphere = m.BoundingSphere.Transform(transform * state.World);
                if (state.camera.Contains(sphere))
                {
                    // Custom-effect branch: every part's parameters are rewritten each frame,
                    // since parts hold separate clones.
                    if (!basicEffect)
                    {
                        foreach (ModelMeshPart p in m.MeshParts)
                        {
                            Effect effect = p.Effect;
                            effect.CurrentTechnique = effect.Techniques[technique];
                            effect.Parameters["xProjection"].SetValue(state.Projection);
                            effect.Parameters["xView"].SetValue(state.View);
                            effect.Parameters["xWorld"].SetValue(transform);
                            effect.Parameters["xAmbient"].SetValue(ambient);
                            effect.Parameters["xAlpha"].SetValue(alpha);
                            // A fixed light direction, the same vector DrawShadow sends.
                            effect.Parameters["xLightDirection"].SetValue(new Vector3(0.52981f, -0.319427f, 0.785664f));
                            effect.Parameters["xShadowMap"].SetValue(state.shadowTexture);
                            effect.Parameters["xLightWorldViewProjection"].SetValue(transform * state.lightViewProjection);
                            effect.Parameters["xSkyColor"].SetValue(Color.LightCyan.ToVector4());
                            effect.Parameters["xGroundColor"].SetValue(Color.SaddleBrown.ToVector4());
                        }
                    }
                    // BasicEffect branch: default lighting is switched on again and the matrices
                    // set each frame before drawing.
                    if (basicEffect)
                    {
                        foreach (BasicEffect effect in m.Effects)
                        {
                            effect.EnableDefaultLighting();
                            effect.View = state.View;
                            effect.Projection = state.Projection;
                            effect.World = transform;
                        }
                    }
                    m.Draw();
                }
            }
        }

        public override void DrawShadow(State state)
        {
            // Nothing is drawn for a node whose inherited shadow flag is off.
            if (!shadow)
            {
                return;
            }
            BoundingSphere sphere = new BoundingSphere();
            Matrix transform = new Matrix();

            foreach (ModelMesh m in model.Meshes)
            {
                transform = MeshTransform(m);
                sphere = m.BoundingSphere.Transform(transform * state.World);
                if (state.camera.Contains(sphere))
                {
                    if (!basicEffect)
                    {
                        foreach (ModelMeshPart p in m.MeshParts)
                        {
                            Effect effect = p.Effect;
                            // Same setup as Draw, but with the fixed Shadow technique and without
                            // ambient, alpha or sky and ground colors.
                            effect.CurrentTechnique = effect.Techniques["Shadow"];
                            effect.Parameters["xProjection"].SetValue(state.Projection);
                            effect.Parameters["xView"].SetValue(state.View);
                            effect.Parameters["xWorld"].SetValue(transform);
                            effect.Parameters["xLightDirection"].SetValue(new Vector3(0.52981f, -0.319427f, 0.785664f));
                            effect.Parameters["xShadowMap"].SetValue(state.shadowTexture);
                            effect.Parameters["xLightWorldViewProjection"].SetValue(transform * state.lightViewProjection);
                        }
                    }
                    if (basicEffect)
                    {
                        foreach (BasicEffect effect in m.Effects)
                        {
                            effect.EnableDefaultLighting();
                            effect.View = state.View;
                            effect.Projection = state.Projection;
                            effect.World = transform;
                        }
                    }
                    m.Draw();
                }
            }
        }

        public override void DrawShadowMap(State state)
        {

            if (!shadow)
            {
                return;
            }

            BoundingSphere sphere = new BoundingSphere();
            // Frustum from the state's current view and projection; a mesh is drawn only if the
            // camera contains its sphere and the sphere is not wholly outside this frustum.
            BoundingFrustum frustum = new BoundingFrustum(state.View * state.Projection);
            Matrix transform;

            // Sets the shared state effect's matrix for the whole node, using the node part of the
            // transform without any bone chain.
            state.effect.Parameters["xLightWorldViewProjection"].SetValue(scale * Matrix.CreateRotationX(MathHelper.ToRadians(90)) * transformation * state.View * state.Projection);

            foreach (ModelMesh m in model.Meshes)
            {
                transform = MeshTransform(m);
                sphere = m.BoundingSphere.Transform(transform * state.World);
                if (state.camera.Contains(sphere) && frustum.Contains(sphere) != ContainmentType.Disjoint)
                {

                    foreach (ModelMeshPart p in m.MeshParts)
                    {
                        Effect effect = p.Effect;
                        // Each part is switched to the ShadowMap technique, with no basicEffect
                        // check, and given its mesh transform times the state's view and
                        // projection.
                        effect.CurrentTechnique = effect.Techniques["ShadowMap"];
                        effect.Parameters["xLightWorldViewProjection"].SetValue(transform * state.View*state.Projection);
                    }
                    {
                        m.Draw();
                    }
                }
            }
        }
   

        /// <summary>
        /// The transform a mesh is drawn with in all three draw paths, so the shadow passes line up
        /// with the lit draw: the bone chain, then the scale, a fixed turn of 90 degrees about X and
        /// the node transformation.
        /// </summary>
        Matrix MeshTransform(ModelMesh m)
        {
            // Walks from the mesh bone up to the root, appending each parent's transform to the
            // bone chain.
            Matrix bones = Matrix.Identity;
            for (ModelBone b = m.ParentBone; b != null; b = b.Parent)
            {
                bones = bones * b.Transform;
            }
            // XNA multiplies row vectors from the left, so a vertex goes through the bone chain
            // first, then scale, the turn and the node transformation. With an identity bone chain
            // and scale this is just the 90 degree X turn followed by transformation.
            return bones * (scale * Matrix.CreateRotationX(MathHelper.ToRadians(90)) * transformation);
        }

        /// <summary>
        /// Only Draw reads the name, and only on the custom-effect branch, where it is looked up in
        /// each part's effect.
        /// </summary>
        public void SetTechnique(string technique)
        {
            this.technique = technique;
        }

        public void SetEffect(Effect effect)
        {
            // Uses diffuse 0.8 and ambient 0.2.
            SetEffect(effect, 0.8f, 0.2f);
        }

        /// <summary>
        /// Replaces each part's BasicEffect with a clone of the given effect, carrying over its
        /// diffuse color and texture; the ambient is kept for Draw. Parts whose effect is not a
        /// BasicEffect fail the cast, are logged and left as they were, yet basicEffect is already
        /// false for the whole model.
        /// </summary>
        public void SetEffect(Effect effect, float diffuse, float ambient)
        {
            // Cleared before the loop, so Draw and DrawShadow switch to the custom branch whatever
            // the casts do.
            basicEffect = false;
            this.ambient = ambient;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    try
                    {
                        BasicEffect oldEffect = (BasicEffect)part.Effect;
                        // Each part gets its own clone, so the texture and colors set next stay
                        // per part instead of being shared through one effect.
                        part.Effect = effect.Clone(nGL.device);
                        part.Effect.Parameters["xDiffuseColor"].SetValue(oldEffect.DiffuseColor);
                        part.Effect.Parameters["xTexture"].SetValue(oldEffect.Texture);
                        part.Effect.Parameters["xTextureEnabled"].SetValue(oldEffect.TextureEnabled);
                        part.Effect.Parameters["xDiffuse"].SetValue(diffuse);
                        part.Effect.Parameters["xAmbient"].SetValue(ambient);
                    }
                    catch(InvalidCastException e)
                    {
                        Log.Instance.Warn(e.Message);
                    }
                }
            }
        }
    }
}
