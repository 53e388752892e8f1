/*
 * Runs the game, reporting a missing file through a message box instead of an unhandled exception.
 */
using System.Windows.Forms;

namespace CaracolesCombate
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            catch (System.IO.FileNotFoundException e)
            {
                // Shows the message, the file name and the assembly binding log.
                MessageBox.Show(e.Message + " " + e.FileName + " " + e.FusionLog);
            }
        }
    }
}
