/*
 * Keeps one Pooler per pool name, taken from each instance's GetPoolName, and routes fetches and
 * releases to it by that name. Every pool shares the populate and destroy callbacks given to the
 * constructor, and Create must run for a name before Fetch can use it.
 */
using System;
using System.Collections.Generic;

namespace Game.Classes.Pool
{
    public class PoolManager<T> where T :IPoolable
    {
        private Dictionary<string, Pooler<T>> pools = new Dictionary<string, Pooler<T>>();
        private Func<T,T> populateFunction;
        private Action<T> destroyFunction;
        public PoolManager(Func<T, T> populateFunction, Action<T> destroyFunction)
        {
            this.populateFunction = populateFunction;
            this.destroyFunction = destroyFunction;
        }


        public void Create(T instance)
        {
            var pool = new Pooler<T>(instance, populateFunction, destroyFunction);
            // Dictionary.Add throws if a pool with this name already exists.
            pools.Add(instance.GetPoolName(), pool);
        }

        public T Fetch(string name)
        {
            // An unknown name throws KeyNotFoundException; Contains tells whether the name is
            // known.
            return pools[name].Fetch();
        }

        public void Release(T instance)
        {
            pools[instance.GetPoolName()].Release(instance);
        }

        public bool Contains(string name)
        {
            return pools.ContainsKey(name);
        }

        public void Clear()
        {
            foreach (var pooler in pools)
            {
                pooler.Value.Clear();
            }
            pools.Clear();
        }
    }
}
