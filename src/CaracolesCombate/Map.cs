/*
 * Plain data for a level: terrain asset names and bounds, placed scene objects and spawn points.
 * GameObject and SpawnPoint carry no behaviour beyond defaults; AddType appends a named entity
 * with its probability to a spawn point's list. The Map constructor creates both lists empty, so
 * callers can add to them at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ns.nGL;

namespace CaracolesCombate
{
    public class GameObject
    { 
        public string tag;
        public string type;
        public Vector3 position;
        public float rotation;
        public bool onFloor;

        /// <summary>
        /// Defaults: at origin, unturned and on the floor; tag and type stay null until set.
        /// </summary>
        public GameObject()
        {
            position = new Vector3(0, 0, 0);
            rotation = 0;
            onFloor = true;
        }
    }

    public partial class Map
    {
        public class SpawnPoint
        {
           public class ProbabilityEntity
            {
                public float prob;
                public string name;
            }
            public Vector3 position;
            public float time;
            public bool onFloor;
            public bool continuousSpawn;
            public List<ProbabilityEntity> entities;

            /// <summary>
            /// Defaults: position at origin, time 1, on the floor, no continuous spawn and an empty
            /// entity list.
            /// </summary>
            public SpawnPoint()
            {
                entities = new List<ProbabilityEntity>();
                position = new Vector3();
                time = 1;
                onFloor = true;
                continuousSpawn = false;
            }

            /// <summary>
            /// Appends without checking for duplicate names or the range of prob, so the same type
            /// may appear twice.
            /// </summary>
            public void AddType(String type, float prob)
            {
                ProbabilityEntity prb = new ProbabilityEntity();
                prb.name = type;
                prb.prob = prob;
                entities.Add(prb);
            }
        };
        /// <summary>
        /// Empty map file
        /// </summary>
        public Map()
        {
            objects = new List<GameObject>();
            spawnPoints = new List<SpawnPoint>();
        }

        public string name;             //Nombre del mapa
     
        public string heightMap;        //Mapa de alturas del terreno

        public string lightMap;         //Mapa de luz/sombras del terreno
        public string alphaMap;         //Transparencia de las texturas
        public string layer0;           //Texturas
        public string layer1;
        public string layer2;
        public string layer3;

        public float mapHeight;         //Altura del terreno

        /// <summary>
        /// Starts at 1 on all four components; min and max start at zero.
        /// </summary>
        public Vector4 scale=new Vector4(1,1,1,1);            //Escalado del terreno
        public Vector2 min;             //Esquina inferior izquierda
        public Vector2 max;             //Esquina superior derecha

        public List<GameObject> objects;    //Objetos del escenario
        public List<SpawnPoint> spawnPoints;    //Puntos donde aparecen personajes
    }
}
