/*
 * Reads a list of ObjectType definitions from an XML file. Load accepts only a root named
 * objectTypes and returns null otherwise. Each objectType child becomes an ObjectType built from
 * its name and type attributes and its child elements, and is added to a list that is rebuilt on
 * every Load.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;

namespace CaracolesCombate
{
    public class ObjectTypeImporter
    {
        private List<ObjectType> objectTypes;
        private NumberFormatInfo nfi;

        public ObjectTypeImporter()
        {
            this.objectTypes = null;

        }

        public List<ObjectType> Load(string name)
        {
            XmlDocument file = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            file.XmlResolver = null;
            // Numbers use the en-US format, so a scale of "1.5" parses the same under any system
            // culture.
            this.nfi = new CultureInfo("en-US").NumberFormat;

            file.Load(name);

            if (file.DocumentElement.Name == "objectTypes")
            {
                this.objectTypes = new List<ObjectType>();
                ParseObjectTypes(file.DocumentElement);

                return this.objectTypes;
            }

            return null;
        }

        private void ParseObjectTypes(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "objectType")
                    ParseObjectType(child);
            }
        }

        private void ParseObjectType(XmlNode node)
        {
            ObjectType objectType = new ObjectType();
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "name")
                    objectType.name = attribute.Value;
                if (attribute.Name == "type")
                    objectType.type = attribute.Value;
            }

            // Elements are matched by name: mesh and scale set fields, a noCollide element clears
            // collide by its presence alone, and any other element, such as speed or damage,
            // becomes a string property whose last occurrence wins. Bad scale text makes
            // float.Parse throw out of Load.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "mesh")
                    objectType.mesh = child.InnerText;
                else if (child.Name == "scale")
                    objectType.scale = float.Parse(child.InnerText, this.nfi);
                else if (child.Name == "noCollide")
                    objectType.collide = false; 
                else
                    objectType.SetProperty(child.Name, child.InnerText);
            }

            this.objectTypes.Add(objectType);
        }
    }
}
