/*
 * Base visitor: Node.Traverse calls Apply, which is empty here for subclasses to override.
 */
namespace ns.nGL
{
    public class NodeVisitor
    {
        public void Traverse(Node node)
        {
        }

        public virtual void Apply(Node node)
        {
        }

        public NodeVisitor()
        {
        }
    }
}
