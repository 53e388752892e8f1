/*
 * Creates game entities by name through reflection. The constructor indexes Entity and its direct
 * subclasses in the running assembly by full name, and Initialize loads object type definitions
 * from Content/ObjectTypes.xml keyed by their name. Create looks up a definition by name, picks
 * the class that the definition's type field names, and calls that class's Create with the
 * definition. Initialize must therefore run before Create can find anything.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaracolesCombate
{
    public class GameObjectManager
    {
        public delegate Entity CreateEntity(ObjectType type);

        Dictionary<string, ObjectType> objectTypes;
        Dictionary<string, CreateEntity> createEntityMethods;
        Assembly assembly;
        Dictionary<string, Type> assemblyTypes;


        public void Register(string type, CreateEntity method)
        {
            createEntityMethods[type] = method;
        }

        public GameObjectManager()
        {
            objectTypes = new Dictionary<string, ObjectType>();
            createEntityMethods = new Dictionary<string, CreateEntity>();
            assemblyTypes = new Dictionary<string, Type>();

            assembly = Assembly.GetExecutingAssembly();
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                // && binds tighter than ||, so this accepts Entity itself or any class whose
                // immediate base is Entity; deeper subclasses are not indexed.
                if (type.BaseType != null && type.BaseType.FullName == "CaracolesCombate.Entity" || type.FullName == "CaracolesCombate.Entity")
                {
                    assemblyTypes[type.FullName] = type;
                    ns.Log.Instance.Info(type.FullName);
                }
            }
        }

		public bool Initialize()
        {
            ObjectTypeImporter importer = new ObjectTypeImporter();
            List<ObjectType> objects = importer.Load("Content/ObjectTypes.xml");

            foreach (ObjectType o in objects)
            {
                // A later entry with the same name replaces an earlier one.
                objectTypes[o.name] = o;
            }

            return true;
        }

        public Entity Create(string type)
        {
            ObjectType obj;
            try
            {
                obj = objectTypes[type];
            }
            catch (KeyNotFoundException e)
            {
                ns.Log.Instance.Error("GameObjectManager.Create('" + type + "') " + e.Message);
                return null;
            }
            
            Entity entity = null;
            if (assembly != null)
            {
                // Throws KeyNotFoundException if obj.type names no indexed class; unlike the name
                // lookup above, this lookup is not caught.
                Type entityClass = assemblyTypes[obj.type];
                object[] args = new object[] { obj };
                // entity is still null here, so there is no target object and the class's static
                // Create receives the ObjectType.
                entity = (Entity)entityClass.InvokeMember("Create", BindingFlags.InvokeMethod, null, entity, args);
            }

            return entity;
        }

    }

}
