using UnityEngine;

namespace Game.Services
{
    /// <summary>
    /// Fires every interval seconds of the time it is ticked with; repeatCount -1 fires without end.
    /// </summary>
    public class Timer
    {
        private readonly float interval;
        private int repeatsLeft;
        private float elapsed;

        public Timer(float interval, int repeatCount)
        {
            this.interval = interval;
            this.repeatsLeft = repeatCount;
        }

        /// <summary>
        /// Adds deltaTime (Time.deltaTime when not given) and returns true when the timer fires;
        /// at most once per call, the remainder carries over.
        /// </summary>
        public bool Tick(float deltaTime = -1)
        {
            if (repeatsLeft == 0)
            {
                return false;
            }

            elapsed += deltaTime < 0 ? Time.deltaTime : deltaTime;
            if (elapsed < interval)
            {
                return false;
            }

            elapsed -= interval;
            if (repeatsLeft > 0)
            {
                repeatsLeft--;
            }

            return true;
        }
    }
}
