/*
 * A contract for objects drawn from a render state, both normally and into a shadow map.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.nGL
{
    public interface IDrawable
    {
        void Draw(State state);
        void DrawShadowMap(State state);
    }

}
