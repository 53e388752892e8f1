/*
 * Checks two GUI widgets on their own, with no game frames run: a ButtonGrid's focus moving and
 * wrapping both ways, staying on a live button after children are removed beneath it, and pressing
 * the focused button; and the HUD's text once Score and Health are set.
 */
using System;
using Microsoft.Xna.Framework;
using ns.gui;
using Xunit;

namespace CaracolesCombate.Tests
{
    [Collection("Game")]
    public class GuiTests
    {
        [Fact]
        public void ButtonGridWrapsRoundAndPressesTheFocusedButton()
        {
            ButtonGrid grid = new ButtonGrid();
            Button[] buttons = new Button[3];
            int pressed = -1;
            for (int i = 0; i < 3; i++)
            {
                // Each pass copies the index, because a C# for loop shares one variable across
                // passes; handlers that captured i would all see 3.
                int index = i;
                buttons[i] = new Button(new Vector2(0, 40 * i), new Vector2(100, 30), null, null);
                buttons[i].OnPressed += delegate { pressed = index; };
                grid.Add(buttons[i]);
            }

            // Previous is expected to wrap to the last button, index 2, and the later Next wraps
            // from it back to index 0.
            grid.Previous();
            Assert.True(buttons[2].focus);
            grid.Press();
            Assert.Equal(2, pressed);

            grid.Next();
            Assert.True(buttons[0].focus);
            Assert.False(buttons[2].focus);
            grid.Next();
            grid.Press();
            Assert.Equal(1, pressed);

            // Focus moves to index 2, whose child is then removed; Previous must still reach a
            // live button, index 1, and after that one is removed too, Next must land on button 0.
            grid.Next();
            grid.children.RemoveAt(2);
            grid.Previous();
            Assert.True(buttons[1].focus);
            grid.children.RemoveAt(1);
            grid.Next();
            Assert.True(buttons[0].focus);
        }

        [Fact]
        public void HudShowsScoreAndHealthOnceSet()
        {
            HUD hud = new HUD();
            hud.Initialize();
            hud.Score = 5;
            hud.Health = 80;
            Assert.Equal(new string[] { "Score: 5", "Health: 80" }, hud.children.ConvertAll(delegate(Widget w) { return ((Text)w).text; }));
        }
    }
}
