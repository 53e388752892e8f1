/*
 * Drives the shared game's main menu with the fixture's key presses and reads the log that the
 * running game writes. The constructor returns to the menu first, so each test starts there
 * whatever the previous test left.
 */
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CaracolesCombate.Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        GameFixture fixture;

        public MenuTests(GameFixture fixture)
        {
            this.fixture = fixture;
            fixture.BackToMenu();
        }

        [Fact]
        public void DownAndUpMoveTheFocusRoundTheMenu()
        {
            int start = fixture.Focused();
            fixture.Press(Keys.Down);
            // Taking the index modulo 3 keeps the test valid whichever of the three buttons
            // started with focus: from 2, one Down wraps to 0, and three Downs return to the
            // start.
            Assert.Equal((start + 1) % 3, fixture.Focused());
            fixture.Press(Keys.Down);
            fixture.Press(Keys.Down);
            Assert.Equal(start, fixture.Focused());
            fixture.Press(Keys.Up);
            Assert.Equal((start + 2) % 3, fixture.Focused());
            fixture.Press(Keys.Down);
            Assert.Equal(start, fixture.Focused());
        }

        [Fact]
        public void LogFileBeginsWithTheStartLineAndListsTheEntityClasses()
        {
            string[] lines;
            // FileShare.ReadWrite lets the log be opened while the game still holds it open for
            // writing.
            using (FileStream file = new FileStream("log.txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(file, Encoding.UTF8))
                lines = reader.ReadToEnd().Split('\n');

            // The \r? allows a line ending in CR LF, whose CR stays behind after splitting on \n.
            Assert.Matches(@"^\S+ \S+ - \[INFO\] Caracoles de Combate iniciándose\r?$", lines[0]);
            Assert.Contains(lines, delegate(string l) { return l.TrimEnd().EndsWith(" - [INFO] CaracolesCombate.Caracol"); });
            Assert.Contains(lines, delegate(string l) { return l.TrimEnd().EndsWith(" - [INFO] CaracolesCombate.Bug"); });
        }
    }
}
