/*
 * Totals resources by type in a private dictionary, merging entries of the same type; for example,
 * two entries of one type with counts 3 and 2 total 5.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Game
{
    public class ResourceSet
    {
        Dictionary<Resource.eType, int> resources = new Dictionary<Resource.eType, int>();
        public ResourceSet()
        {
        }

        public ResourceSet(Resource[] stack)
        {
            for(int i = 0; i < stack.Length; i++)
            {
                AddResource(stack[i]);
            }
        }

        public void AddResource(Resource resource)
        {
            // A missing type starts at 0 so the addition below always has a key to update.
            if (!resources.ContainsKey(resource.Type))
            {
                resources.Add(resource.Type, 0);
            }
            resources[resource.Type] += resource.Count;
        }
    }
}
