/*
 * Declares a Material type with no fields and an empty constructor.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ns.nGL
{
    public class Material
    {
        public Material()
        {
        }
    }
}
