/*
 * Container whose Next, Previous and Press forward to the ButtonGrid a subclass must assign to
 * buttons first.
 */
using ns.gui;

namespace CaracolesCombate
{
    public class Menu : Container
    {
        protected ButtonGrid buttons;

        public void Next()
        {
            buttons.Next();
        }

        public void Previous()
        {
            buttons.Previous();
        }

        public void Press()
        {
            buttons.Press();
        }
    }
}
