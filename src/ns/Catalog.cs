/*
 * Maps names to Resource objects: Catalog.Create looks a name up and returns the stored Resource,
 * or null if it is absent, while Resource.Create makes a new string object on each call.
 */
using System;
using System.Collections.Generic;

namespace ns
{
    /// <summary>
    /// Resource
    /// 
    /// </summary>
    public class Resource
    {
        public string name;

        public Resource()
        {
        }

        public object Create()
        {
            return new string("String".ToCharArray());
        }

    }

    /// <summary>
    /// Catalog
    /// 
    /// </summary>
    public class Catalog
    {
        /// <summary>
        /// It is not created here, so it must be assigned before Add or Create; Add throws on a
        /// duplicate name.
        /// </summary>
        public Dictionary<string, Resource> dictionary;

        public void Add(string name, Resource resource)
        {
            this.dictionary.Add(name, resource);
        }

        public Resource Create(string name)
        {
            if (this.dictionary.ContainsKey(name))
                return this.dictionary[name];
            return null;
        }
    }
}
