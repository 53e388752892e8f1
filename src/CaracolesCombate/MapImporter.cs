/*
 * Reads a map XML file into a new Map. The root element must be named map; its name, heightfield,
 * objects and spawnPoints children fill the map's name, terrain file names, object list and spawn
 * point list. Load creates the Map and keeps it in a field that every Parse method writes into, so
 * those methods only make sense during a Load call. All numbers go through one fixed culture, and
 * a malformed number throws out of Load.
 */
using ns.nGL;
using System.Xml;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CaracolesCombate
{
    public class MapImporter
    {

        private Map map;

        /// <summary>
        /// Set by Load before any parsing, so the Parse methods depend on Load having run first.
        /// </summary>
        private System.Globalization.NumberFormatInfo nfi;

        public Map Load(string name) {

            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, references to external resources such as DTDs are not fetched
            // while the file loads.
            xmlDoc.XmlResolver = null;
            // en-US formatting means "1.5" always reads as one and a half, even on machines whose
            // culture uses a comma as the decimal separator.
            nfi = new CultureInfo("en-US").NumberFormat;
            
            xmlDoc.Load(name);
            
            // Any other root name gives null instead of a Map; a missing or malformed file makes
            // xmlDoc.Load throw instead.
            if (xmlDoc.DocumentElement.Name == "map")
            {
                map = new Map();
                ParseMap(xmlDoc.DocumentElement);
                return map;
            }
            
            return null;

            
            
        }

        private void ParseMap(System.Xml.XmlNode node)
        {
            //Recorrer sus hijos
            foreach (XmlNode child in node.ChildNodes)
            {
                // Names are compared case-sensitively, and unknown children are ignored. A
                // repeated name element overwrites the earlier one, while repeated objects or
                // spawnPoints blocks keep appending to the same lists.
                if (child.Name == "name")
                    map.name = child.InnerText;

                if (child.Name == "heightfield")
                    ParseHeightField(child);

                if (child.Name == "objects")
                    foreach (XmlNode objectNode in child.ChildNodes) {
                        // Only elements are parsed, so comments and whitespace text nodes between
                        // objects are skipped.
                        if (objectNode.NodeType == XmlNodeType.Element)
                            ParseObject(objectNode);
                    }

                if (child.Name == "spawnPoints")
                    foreach (XmlNode spawnPointNode in child.ChildNodes)
                        if (spawnPointNode.NodeType == XmlNodeType.Element)
                            ParseSpawnPoint(spawnPointNode);
                    
            }
        }

        /// <summary>
        /// Stores only file names and the height scale; no texture is loaded here.
        /// </summary>
        private void ParseHeightField(XmlNode node)
        {

            foreach (XmlNode n in node.ChildNodes)
            {

                // Parsed with the same culture as every other number, so "65.5" gives 65.5.
                if (n.Name == "mapHeight")
                    map.mapHeight = float.Parse(n.InnerText, nfi);

                if (n.Name == "heightMap")
                    map.heightMap = n.InnerText;
                    

                if (n.Name == "lightMap")
                    map.lightMap = n.InnerText;

                if (n.Name == "alphaMap")
                    map.alphaMap = n.InnerText;

                // texture0 to texture3 fill layer0 to layer3 in order.
                if (n.Name == "texture0")
                    map.layer0 = n.InnerText;
                
                if (n.Name == "texture1")
                    map.layer1 = n.InnerText;

                if (n.Name == "texture2")
                    map.layer2 = n.InnerText;

                if (n.Name == "texture3")
                    map.layer3 = n.InnerText;

            }
        }


        /// <summary>
        /// Builds one GameObject from an element: tag and class attributes, a position and a
        /// rotation. Every element under "objects" is handled this way; comments are skipped.
        /// </summary>
        private void ParseObject(XmlNode node) {


            GameObject obj = new GameObject();
            

            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "tag") {
                    obj.tag = attr.Value;
                }
                if (attr.Name == "class") {
                    obj.type = attr.Value;
                }
            }
            
            foreach (XmlNode n in node.ChildNodes)
            {

                if (n.Name == "position")
                {
                    foreach (XmlAttribute attr in n.Attributes)
                    {
                        if (attr.Name == "x")
                        {
                            obj.position.X = float.Parse(attr.Value, nfi);
                        }

                        if (attr.Name == "y")
                        {
                            // An explicit y marks the object as off the floor. Omitting y leaves
                            // onFloor and position.Y at whatever a new GameObject starts with.
                            obj.onFloor = false;
                            obj.position.Y = float.Parse(attr.Value, nfi);
                        }

                        if (attr.Name == "z")
                        {
                            obj.position.Z = float.Parse(attr.Value, nfi);
                        }
                    }

                }

                if (n.Name == "rotation")
                {
                    // Rotation is one float taken from the element's text, not from attributes.
                    obj.rotation = float.Parse(n.InnerText, nfi);
                }
            }
            // The object is added even when it has no tag, class or position.
            map.objects.Add(obj);
        }

        //Parsear un spawnPoint
        private void ParseSpawnPoint(XmlNode node)
        {
            // Each spawn point element yields exactly one entry in map.spawnPoints, whatever
            // children it has.
            Map.SpawnPoint spawn = new Map.SpawnPoint();

            foreach (XmlNode n in node.ChildNodes)
            {

                //Posición
                if (n.Name == "position")
                {
                    foreach (XmlAttribute attr in n.Attributes)
                    {
                        if (attr.Name == "x")
                        {
                            spawn.position.X = float.Parse(attr.Value, nfi);
                        }

                        if (attr.Name == "y")
                        {
                            spawn.onFloor = false;
                            spawn.position.Y = float.Parse(attr.Value, nfi);
                        }

                        if (attr.Name == "z")
                        {
                            spawn.position.Z = float.Parse(attr.Value, nfi);
                        }
                    }

                }

                //Velocidad de aparición
                if (n.Name == "time")
                    spawn.time = float.Parse(n.InnerText, nfi);

                //Tipo
                if (n.Name == "type")
                {

                    string type = n.InnerText;

                    // A type without a prob attribute gets weight 1.0; each type element calls
                    // AddType once, so a spawn point can hold several types.
                    float prob = 1.0f;

                    foreach (XmlAttribute attr in n.Attributes)
                    {
                        if (attr.Name == "prob")
                        {
                            prob = float.Parse(attr.Value, nfi);
                        }
                    }

                    spawn.AddType(type, prob); 
                }
                
                // Only the element's presence matters; its text is not read.
                if (n.Name == "continuousSpawn")
                    spawn.continuousSpawn=true;
                    

            }
            map.spawnPoints.Add(spawn);
        }

        public bool Save(Map map, string filename)
        {
            return false;
        }
    }
}
