// Stand-in for XNA Framework's effects and models: parameters and techniques are made on first
// use by name and keep what is set on them; nothing is drawn.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectParameter
    {
        public object Value;
        public void SetValue(object value) { Value = value; }
    }

    public class EffectParameterCollection
    {
        internal Dictionary<string, EffectParameter> byName = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                // Any name creates a parameter here, where XNA returns null for a name the effect
                // lacks.
                if (!byName.ContainsKey(name))
                    byName[name] = new EffectParameter();
                return byName[name];
            }
        }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public string Name;
        public List<EffectPass> Passes = new List<EffectPass> { new EffectPass() };
    }

    public class EffectTechniqueCollection
    {
        List<EffectTechnique> techniques = new List<EffectTechnique>();

        public EffectTechnique this[int index] { get { return techniques[index]; } }

        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique t = techniques.Find(delegate(EffectTechnique e) { return e.Name == name; });
                if (t == null)
                {
                    t = new EffectTechnique();
                    t.Name = name;
                    techniques.Add(t);
                }
                return t;
            }
        }
    }

    public class Effect
    {
        public EffectParameterCollection Parameters = new EffectParameterCollection();
        public EffectTechniqueCollection Techniques = new EffectTechniqueCollection();
        /// <summary>
        /// Starts null, unlike XNA, where it is the first technique; Techniques also starts empty.
        /// </summary>
        public EffectTechnique CurrentTechnique;

        internal Effect() { }

        public Effect Clone(GraphicsDevice device)
        {
            // Only parameter values are copied, each object by reference; techniques and
            // CurrentTechnique are not, unlike XNA's Clone.
            Effect clone = new Effect();
            foreach (KeyValuePair<string, EffectParameter> p in Parameters.byName)
                clone.Parameters[p.Key].SetValue(p.Value.Value);
            return clone;
        }

        public void Begin() { }
        public void End() { }
    }

    public class BasicEffect : Effect
    {
        public Vector3 DiffuseColor = new Vector3(1);
        public Texture2D Texture;
        public bool TextureEnabled;
        public Matrix World, View, Projection;

        public void EnableDefaultLighting() { }
    }

    public class ModelBone
    {
        public Matrix Transform = Matrix.Identity;
        public ModelBone Parent;
    }

    public class ModelMeshPart
    {
        public Effect Effect;
    }

    public class ModelMesh
    {
        public BoundingSphere BoundingSphere;
        public ModelBone ParentBone;
        public List<ModelMeshPart> MeshParts = new List<ModelMeshPart>();

        public IEnumerable<Effect> Effects
        {
            get { return MeshParts.ConvertAll(delegate(ModelMeshPart p) { return p.Effect; }); }
        }

        public void Draw() { }
    }

    public class Model
    {
        public List<ModelMesh> Meshes = new List<ModelMesh>();
    }
}
