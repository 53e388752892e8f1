/*
 * Keeps one focused child in a container of buttons: Next and Previous move focus with
 * wrap-around, and Press fires the focused button.
 */
using System;
using System.Linq;

namespace ns.gui
{
    public class ButtonGrid : Container
    {
        int focusedButton;

        public ButtonGrid()
        {
            this.focusedButton = 0;
        }

        public void Press()
        {
            // Every child must be a Button for this cast, and unlike Next and Previous there is no
            // empty check here.
            Button button = (Button)this.children[this.focusedButton];
            button.Press();
        }

        public void Next()
        {
            if (children.Count == 0)
                return;

            // An index left past the end, as when children shrink, restarts at 0.
            if (this.focusedButton >= this.children.Count)
                this.focusedButton = 0;

            this.children[this.focusedButton].focus = false;
            this.focusedButton++;
            // With 3 children, index 2 becomes 3 and wraps to 0.
            this.focusedButton %= this.children.Count;
            this.children[this.focusedButton].focus = true;
        }

        public void Previous()
        {
            if (children.Count == 0)
                return;
            
            if (this.focusedButton >= this.children.Count)
                this.focusedButton = 0;

            this.children[this.focusedButton].focus = false;

            this.focusedButton--;
            // Index 0 steps to -1, and adding the count, for example 3, wraps it to 2.
            if (this.focusedButton < 0)
                this.focusedButton += this.children.Count;

            this.children[this.focusedButton].focus = true;
        }
    }
}
