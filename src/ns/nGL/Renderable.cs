/*
 * Pairs a node with a distance and an alpha flag for draw ordering; Draw forwards to the node.
 */
namespace ns.nGL
{
    public class Renderable
    {
        public float distance;
        public Node node;
        bool hasAlpha;

        public static bool operator <(Renderable a, Renderable b)
        {
            if (a.hasAlpha && !b.hasAlpha)
                return false;
            if (a.distance < b.distance)
                return false;

            return true;
        }

        /// <summary>
        /// a &gt; b when a has alpha and b does not, or when a is nearer; &lt; returns false in
        /// exactly those cases and true otherwise.
        /// </summary>
        public static bool operator >(Renderable a, Renderable b)
        {
            if (a.hasAlpha && !b.hasAlpha)
                return true;
            if (a.distance < b.distance)
                return true;

            return false;
        }

        public void Draw(State state)
        {
            node.Draw(state);
        }

        public Renderable()
        {
        }
    }
}
