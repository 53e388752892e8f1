using System;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using ns.gui;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaracolesCombate.Tests
{
    /// <summary>
    /// One Game1 for all game tests, started as Program starts it and driven frame by frame:
    /// its constructor opens log.txt, which Mono lets only one writer hold.
    /// </summary>
    public class GameFixture
    {
        public Game1 game;

        public GameFixture()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            game = new Game1();
            game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }

        /// <summary>
        /// Holds the key for one frame and releases it for the next.
        /// </summary>
        public void Press(Keys key)
        {
            Keyboard.SetKey(key, true);
            game.RunOneFrame();
            Keyboard.SetKey(key, false);
            game.RunOneFrame();
        }

        public int Focused()
        {
            ButtonGrid buttons = (ButtonGrid)Field(Field(game, "mainMenu"), "buttons");
            return buttons.children.FindIndex(delegate(Widget w) { return w.focus; });
        }

        /// <summary>
        /// From the menu, moves the focus to the button and presses Space on it; the boxes are
        /// placed from a fixed seed.
        /// </summary>
        public void Start(int button)
        {
            BackToMenu();
            game.rand = new Random(1);
            while (Focused() != button)
                Press(Keys.Down);
            Press(Keys.Space);
        }

        public void BackToMenu()
        {
            if (Field(game, "gameState").ToString() != "MainMenu")
                Press(Keys.Escape);
        }

        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
