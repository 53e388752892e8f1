// Stand-in for XNA Framework's content pipeline: assets are read from plain files relative to the
// working folder, the ending chosen by the asset's type (.png, .obj, .spritefont, .fx).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) { }

        /// <summary>
        /// The same name gives the same object until Unload.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            if (!loaded.ContainsKey(name))
            {
                // Any other T takes the .fx ending and is stored as an empty Effect, so
                // Load<string> needs name.fx to exist and then fails with an InvalidCastException
                // at the cast below.
                string ending = typeof(T) == typeof(Texture2D) ? ".png" : typeof(T) == typeof(Model) ? ".obj"
                    : typeof(T) == typeof(SpriteFont) ? ".spritefont" : ".fx";
                string file = name + ending;
                if (!File.Exists(file))
                    throw new ContentLoadException("File not found: " + file);
                if (typeof(T) == typeof(Texture2D))
                    loaded[name] = new Texture2D(file);
                else if (typeof(T) == typeof(Model))
                    loaded[name] = LoadModel(file);
                else if (typeof(T) == typeof(SpriteFont))
                    loaded[name] = LoadFont(file);
                else
                    loaded[name] = new Effect();
            }
            return (T)loaded[name];
        }

        public void Unload()
        {
            // Only the cache is cleared; XNA's Unload also disposes the assets it loaded.
            loaded.Clear();
        }

        /// <summary>
        /// One mesh under an identity root bone, with one part holding a BasicEffect; its bounding
        /// sphere encloses the file's "v" vertices.
        /// </summary>
        static Model LoadModel(string file)
        {
            List<Vector3> vertices = new List<Vector3>();
            foreach (string line in File.ReadAllLines(file))
            {
                string[] f = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length >= 4 && f[0] == "v")
                    vertices.Add(new Vector3(Parse(f[1]), Parse(f[2]), Parse(f[3])));
            }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (Vector3 v in vertices)
            {
                min = new Vector3(Math.Min(min.X, v.X), Math.Min(min.Y, v.Y), Math.Min(min.Z, v.Z));
                max = new Vector3(Math.Max(max.X, v.X), Math.Max(max.Y, v.Y), Math.Max(max.Z, v.Z));
            }
            ModelMesh mesh = new ModelMesh();
            mesh.BoundingSphere.Center = (min + max) / 2;
            foreach (Vector3 v in vertices)
                mesh.BoundingSphere.Radius = Math.Max(mesh.BoundingSphere.Radius, (v - mesh.BoundingSphere.Center).Length());
            mesh.ParentBone = new ModelBone();
            ModelMeshPart part = new ModelMeshPart();
            part.Effect = new BasicEffect();
            mesh.MeshParts.Add(part);
            Model model = new Model();
            model.Meshes.Add(mesh);
            return model;
        }

        static float Parse(string s)
        {
            return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads just FontName and Size from the XML; XNA loads a compiled font with its glyph
        /// images instead.
        /// </summary>
        static SpriteFont LoadFont(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return new SpriteFont(doc.GetElementsByTagName("FontName")[0].InnerText,
                                  Parse(doc.GetElementsByTagName("Size")[0].InnerText));
        }
    }
}
