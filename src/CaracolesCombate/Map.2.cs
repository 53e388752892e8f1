using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CaracolesCombate
{
    /// <summary>
    /// Map data read from the XML file. Terrain file names and mapHeight are copied into the
    /// terrain by other code; this class only holds them.
    /// </summary>
    public class Map
    {
        /// <summary>
        /// A spawn location with candidate enemy types. type and probability are parallel lists and
        /// stay the same length only when filled through AddType.
        /// </summary>
        public class SpawnPoint
        {
            public Vector3 position;
            public List<string> type;
            public float time;
            public bool continuousSpawn;
            public List<float> probability;
            public bool onFloor;
            
            public SpawnPoint() 
            {
                continuousSpawn = false;
                type = new List<string>();
                probability = new List<float>();
                // Spawns sit on the ground unless the file gives an explicit y coordinate.
                onFloor = true;
            }

            /// <summary>
            /// Adds a type and its weight together so both lists keep matching indices.
            /// </summary>
            public void AddType(string name, float probability)
            {
                type.Add(name);
                this.probability.Add(probability);
            }
        }

        public string name;
        public string lightMap;
        public string heightMap;
        public string alphaMap;
        public string layer0;
        public string layer1;
        public string layer2;
        public string layer3;
        public float mapHeight;
        public List<SpawnPoint> spawnPoints;
        public List<GameObject> objects;
       
        public ns.Phys.HeightField heightField;

        public Map()
        {
            spawnPoints = new List<SpawnPoint>();
            objects = new List<GameObject>();
        }

        /// <summary>
        /// Empties spawn points and objects but leaves names, texture files and mapHeight as they
        /// were.
        /// </summary>
        public void Clear()
        {
            spawnPoints.Clear();
            objects.Clear();
        }
    }
}
