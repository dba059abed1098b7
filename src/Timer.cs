/*
 * Countdown in seconds: RestartTimer loads DefaultTime, Update subtracts frame time unless paused,
 * and HasFinished reports when it reaches zero.
 */
using Microsoft.Xna.Framework;

namespace Paipa
{
    public class Timer
    {
        /// <summary>
        /// Starts at zero, so a new timer reports finished until RestartTimer is called, and it can
        /// end slightly negative by up to one frame's time.
        /// </summary>
        public float Resttime;
        public float DefaultTime = 0.25f;
        public bool Pause;

        // Default second when initializing
        public Timer(float second)
        {
            DefaultTime = second;
        }

        public void RestartTimer()
        {
            Resttime = DefaultTime;
        }

        public void EndTimer()
        {
            Resttime = 0.0f;
        }

        public void Update(GameTime gameTime)
        {
            if (!Pause)
            {
                // subtract the elapsed time
                if (Resttime > 0)
                    Resttime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        public bool HasFinished()
        {
            if (Resttime <= 0)
            {
                return true;
            }

            return false;
        }
    }
}
