/*
 * Runs a repeating callback that is driven by a TimerController's Update calls rather than by its
 * own thread. SetController registers the timer, and Initialize sets the interval in milliseconds
 * and starts it. Stop clears the callback and unregisters the timer, so SetController must run
 * before Stop.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Platforms
{
    public class UnityTimer : IControlledTimer, IGameSparksTimer
    {
        private Action callback;
        private int interval;

        private long elapsedTicks;

        private bool running;

        private TimerController controller;

        public UnityTimer()
        {
        }
        public void SetController(TimerController controller)
        {
            this.controller = controller;
            this.controller.AddTimer(this);
        }

        public void Initialize(int interval, Action callback)
        {
            this.callback = callback;
            this.interval = interval;
            running = true;
        }

        public void Trigger()
        {
        }

        public void Stop()
        {
            running = false;
            callback = null;
            controller.RemoveTimer(this);
        }

        public void Update(long ticks)
        {
            if (running)
            {
                elapsedTicks += ticks;
                // The comparison is strictly greater and in ticks. With an interval of 100, the
                // threshold is 1,000,000 ticks.
                if (elapsedTicks > interval * TimeSpan.TicksPerMillisecond)
                {
                    // The remainder carries over, so 1,160,000 elapsed ticks leaves 160,000 ticks.
                    // At most one callback fires per Update, even if several intervals have
                    // passed.
                    elapsedTicks -= interval * TimeSpan.TicksPerMillisecond;
                    if (callback != null)
                        callback();
                }
            }
        }
    }
}
