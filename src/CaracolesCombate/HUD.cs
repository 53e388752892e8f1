/*
 * Overlay showing score and health as two text lines at (100,100) and (100,200); each setter
 * stores its number and rewrites its line, so Initialize must run first to create the Text
 * objects.
 */
using ns.nGL;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ns.gui;

namespace CaracolesCombate
{
    class HUD : Container
    {
 
        /// <summary>
        /// Shown only once Score is set, since Initialize creates both lines empty.
        /// </summary>
        int score = 0;

        int health = 100;

        Text scoreText;
        Text healthText;

        public int Score
        {
            set
            {
                score = value;
                scoreText.text = "Score: " + score;
            }
        }

        public int Health
        {
            set
            {
                health = value;
                healthText.text = "Health: " + health;
            }
        }

        /// <summary>
        /// Creates the text elements and adds them to the container, which draws them.
        /// </summary>
        public void Initialize()
        {
            scoreText = new Text("", new Vector2(100, 100));
            healthText = new Text("", new Vector2(100, 200));
            Add(scoreText);
            Add(healthText);
        }
    }
}
