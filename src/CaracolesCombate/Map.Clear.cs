/*
 * Empties a map's spawn point and object lists; its other fields are left unchanged.
 */
namespace CaracolesCombate
{
    public partial class Map
    {
        public ns.Phys.HeightField heightField;

        public void Clear()
        {
            spawnPoints.Clear();
            objects.Clear();
        }
    }
}
