/*
 * Describes one kind of game object as read from XML: class name, mesh, scale, mass, collision
 * flag and free-form string properties. The defaults describe a colliding Entity with mass and
 * scale 1.
 */
using System.Collections.Generic;

namespace CaracolesCombate
{
    public class ObjectType
    {
        public string type;
        public string name;
        public string mesh;
        public float scale;
        public float mass;
        public bool collide;
        private Dictionary<string, string> properties;

        public ObjectType()
        {
            this.mass = 1.0f;
            this.scale = 1.0f;
            this.collide = true;
            this.type = "CaracolesCombate.Entity";
            this.properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Setting an existing name overwrites its value.
        /// </summary>
        public void SetProperty(string name, string value)
        {
            this.properties[name] = value;
        }

        /// <summary>
        /// A missing name logs a warning and returns "0", so callers that parse it as a number get
        /// 0 instead of an exception.
        /// </summary>
        public string GetProperty(string name)
        {
            try
            {
                return this.properties[name];
            }
            catch (KeyNotFoundException e)
            {
                ns.Log.Instance.Warn(e.Message);
                return "0";
            }
        }
    }
}
