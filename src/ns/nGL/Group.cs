using System.Collections.Generic;

namespace ns.nGL
{
    /// <summary>
    /// Node holding other nodes; every pass is handed on to each child in order with the same
    /// State.
    /// </summary>
    public class Group : Node
    {
        public List<Node> children;

        public Group()
        {
            children = new List<Node>();
        }

        public void Add(Node node)
        {
            children.Add(node);
        }

        public override void Draw(State state)
        {
            foreach (Node node in children)
                node.Draw(state);
        }

        public override void DrawShadow(State state)
        {
            foreach (Node node in children)
                node.DrawShadow(state);
        }

        public override void DrawShadowMap(State state)
        {
            foreach (Node node in children)
                node.DrawShadowMap(state);
        }
    }
}
