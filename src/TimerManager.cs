using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paipa
{
    /// <summary>
    /// Static class which manages timers.
    /// </summary>
    public static class TimerManager
    {
        #region Static Members

        private static Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

        /// <summary>
        /// Add a timer to the dictionary.
        /// </summary>
        /// <param name="name">Name of the timer.</param>
        /// <param name="seconds">Duration of the timer (in seconds).</param>
        public static void AddTimer(string name, float seconds)
        {
            // The indexer replaces any timer already under this name, so adding twice restarts it
            // instead of throwing.
            timers[name] = new Timer(seconds);
        }

        /// <summary>
        /// Returns a timer with the given name if one exists.
        /// </summary>
        /// <param name="name">Name of the timer.</param>
        /// <returns>Timer with given name, if it exists.</returns>
        public static Timer GetTimer(string name)
        {
            // Returns null for an unknown name instead of throwing.
            return timers.ContainsKey(name) ? timers[name] : null;
        }

        /// <summary>
        /// Removes a timer with the given name, if it exists.
        /// </summary>
        /// <param name="name">Name of the timer.</param>
        public static void RemoveTimer(string name)
        {
            // An unknown name is ignored; Dictionary.Remove then just returns false.
            timers.Remove(name);
        }

        /// <summary>
        /// Restarts a timer with the given name, if it exists.
        /// </summary>
        /// <param name="name">Name of the timer.</param>
        public static void RestartTimer(string name)
        {
            if (timers.ContainsKey(name) && timers[name] != null)
            {
                timers[name].RestartTimer();
            }
        }

        /// <summary>
        /// Checks to see if a timer has finished.
        /// </summary>
        /// <param name="name">Name of the timer.</param>
        /// <returns>True if the timer has finished, false otherwise.</returns>
        public static bool HasFinished(string name)
        {
            // An unknown name counts as not finished, so code that waits on it never fires.
            return timers.ContainsKey(name) && timers[name] != null && timers[name].HasFinished();
        }

        /// <summary>
        /// Ends the given timer.
        /// </summary>
        /// <param name="name">Name of the timer.</param>
        public static void EndTimer(string name)
        {
            if (timers.ContainsKey(name) && timers[name] != null)
            {
                timers[name].EndTimer();
            }
        }

        /// <summary>
        /// Updates all timers in the dictionary.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            // Adding or removing a timer from inside a timer's Update during this loop would make
            // the enumerator throw.
            foreach (KeyValuePair<string, Timer> timer in timers)
            {
                timer.Value.Update(gameTime);
            }
        }

        #endregion Static Members (Only one copy of these fields, regardless of how many instances)
    }
}
