/*
 * Base scene-graph node carrying a tag, a local transformation, a parent link, visibility and
 * shadow flags, and a bounding sphere. The draw hooks do nothing here and are overridden by
 * subclasses, and Traverse hands the node to a visitor's Apply.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.nGL
{
    public class Node : IDrawable
    {
        public string tag;
        public Matrix transformation;
        public Node parent;
        public bool visible;
        public bool shadow;

        public BoundingSphere boundingSphere;

        public virtual void Draw(State state)
        {
        }

        public virtual void DrawShadowMap(State state) { }
        public virtual void DrawShadow(State state) { }
        public virtual void DrawTransparencyMap(State state) { }

        public Node()
        {
            visible = true;
            shadow = true;
            tag = "";
            transformation = Matrix.Identity;
            boundingSphere = new BoundingSphere();
        }

        public virtual void Traverse(NodeVisitor nodeVisitor)
        {
            nodeVisitor.Apply(this);
        }
    }
}
