/*
 * Reuses instances of one kind held in a single array: the first currentIndex slots are loaned out
 * and the rest are free. New instances are cloned from originalInstance through populateFunction
 * only when every slot is loaned. Each instance gets OnPoolFetch or OnPoolRelease as it moves
 * between the two parts.
 */
using System;

namespace Game.Classes.Pool
{
    public class Pooler<T> where T : IPoolable
    {
        private T originalInstance;
        private T[] container;
        /// <summary>
        /// Indices below this are loaned and those at or above are free; Fetch and Release keep it
        /// within 0 to container.Length.
        /// </summary>
        private int currentIndex = 0;
        private Func<T, T> populateFunction;
        private Action<T> destroyFunction;
        
        public Pooler(T originalInstance,Func<T,T> populateFunction,Action<T> destroyFunction)
        {
            container = new T[0];
            this.originalInstance = originalInstance;
            this.populateFunction = populateFunction;
            this.destroyFunction = destroyFunction;
        }

        public void Warmup(int count)
        {
            // Only grows: a count at or below the current size creates nothing, and loaned
            // instances count toward it.
            while (container.Length < count)
            {
                Populate();
            }
        }

        public T Fetch()
        {
            // Every slot is loaned, so grow by one; the new free instance lands exactly at
            // currentIndex.
            if (currentIndex == container.Length)
            {
                Populate();
            }

            container[currentIndex].OnPoolFetch();
            currentIndex++;
            return container[currentIndex - 1];
        }

        /// <summary>
        /// Swaps the instance with the top loaned slot, so releases need not come in fetch order.
        /// Releasing more times than fetching drives the index below zero and throws.
        /// </summary>
        public void Release(T instance)
        {
            instance.OnPoolRelease();
            // An instance not in this pool makes IndexOf return -1, and this write throws.
            container[Array.IndexOf(container, instance)] = container[currentIndex - 1];
            container[currentIndex - 1] = instance;
            currentIndex--;
        }

        private void Populate()
        {
            Array.Resize(ref container, container.Length + 1);
            container[container.Length - 1] = populateFunction(originalInstance);
            container[container.Length - 1].OnPoolRelease();
        }


        public void Clear()
        {
            // Loaned instances are destroyed too, so fetched ones must not be used after this.
            foreach (var t in container)
            {
                destroyFunction(t);
            }
            originalInstance = default(T);
            container = new T[0];
            currentIndex = 0;
        }
    }

}
