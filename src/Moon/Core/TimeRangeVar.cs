using UnityEngine;

namespace Moon.Core
{
    /// <summary>
    /// A value going linearly from one number to another over a duration, timed on Time.time from
    /// Start.
    /// </summary>
    public class TimeRangeVar
    {
        private float from;
        private float to;
        private float duration;
        private float startTime;
        private bool started;

        public TimeRangeVar(float from, float to, float duration)
        {
            Set(from, to, duration);
        }

        /// <summary>
        /// Sets the range and re-arms: the timer is not started afterwards.
        /// </summary>
        public void Set(float from, float to, float duration)
        {
            this.from = from;
            this.to = to;
            this.duration = duration;
            started = false;
        }

        public void Start()
        {
            startTime = Time.time;
            started = true;
        }

        public void Stop()
        {
            started = false;
        }

        public bool Started()
        {
            return started;
        }

        /// <summary>
        /// True once started and the duration has passed, whether or not Value was read.
        /// </summary>
        public bool Done()
        {
            return started && Time.time - startTime >= duration;
        }

        /// <summary>
        /// from until started, then linear to to over the duration, and held at to.
        /// </summary>
        public float Value()
        {
            if (!started)
            {
                return from;
            }
            if (duration <= 0f)
            {
                return to;
            }
            return from + (to - from) * Mathf.Clamp01((Time.time - startTime) / duration);
        }
    }
}
