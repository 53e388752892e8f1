using System.Collections.Generic;

namespace ns.gui
{
    /// <summary>
    /// Widget holding other widgets, drawn in the order they were added.
    /// </summary>
    public class Container : Widget
    {
        public List<Widget> children;

        public Container()
        {
            children = new List<Widget>();
        }

        public void Add(Widget widget)
        {
            children.Add(widget);
        }

        public override void Draw()
        {
            foreach (Widget widget in children)
                widget.Draw();
        }
    }
}
