/*
 * Wraps a rendering height field so the physics code can query terrain heights.
 */
using ns.nGL;

namespace ns.Phys
{
   public class HeightField
    {
        public ns.nGL.HeightField heightField;
    }
}
