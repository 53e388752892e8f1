/*
 * Draws a trail through the stored points as a triangle strip of two vertices per point, both at
 * the point's position and differing only in texture V, 0 and 1. The effect field must be set
 * before Draw, which uses its Tail technique with an identity world matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;

namespace ns.nGL
{
    public class Tail : Node
    {
        public Effect effect;
        public VertexPositionColorTexture[] vertex;
        /// <summary>
        /// Holds boxed Vector3 values, since Draw casts each entry to Vector3; the 100-slot vertex
        /// array has room for 50 points.
        /// </summary>
        public ArrayList points;

        public Tail()
        {
            points = new ArrayList();
            vertex = new VertexPositionColorTexture[100];
        }

        public override void Draw(State state)
        {
            // Fewer than two points make no triangle, so nothing is drawn.
            if(points.Count<2)
            {
                return;
            }

            for (int p = 0; p < points.Count; p++)
            {
                Vector3 point = (Vector3)points[p];
                vertex[p * 2] = new VertexPositionColorTexture(point, Color.White, new Vector2(0, 0));
                vertex[p * 2 + 1] = new VertexPositionColorTexture(point, Color.White, new Vector2(0, 1));
            }
            effect.CurrentTechnique = effect.Techniques["Tail"];
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["xView"].SetValue(state.View);
            effect.Parameters["xProjection"].SetValue(state.Projection);
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                state.device.VertexDeclaration = new VertexDeclaration(state.device, VertexPositionColorTexture.VertexElements);
                // A strip of n pairs gives 2n - 2 triangles: 3 points make 6 vertices and 4
                // triangles.
                nGL.device.DrawUserPrimitives(PrimitiveType.TriangleStrip, vertex, 0, points.Count * 2 - 2);
                pass.End();
            }
            effect.End();
        }
    }
}
