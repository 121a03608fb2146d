/*
 * Calls an action over and over on a ThreadBase worker, pausing between calls, until the base
 * class's exitEvent is set; an extension class supplies the WaitOne overloads used here.
 */
using System;
using System.Collections;
using System.Threading;

namespace UnityThreading
{
	public sealed class TickThread : ThreadBase
	{
		Action action;
		int tickLengthInMilliseconds;
        ManualResetEvent tickEvent = new ManualResetEvent(false);

        public TickThread(Action action, int tickLengthInMilliseconds)
            : this(action, tickLengthInMilliseconds, true)
		{
		}

        public TickThread(Action action, int tickLengthInMilliseconds, bool autoStartThread)
			: base("TickThread", Dispatcher.CurrentNoThrow, false)
		{
			this.tickLengthInMilliseconds = tickLengthInMilliseconds;
			this.action = action;

            if (autoStartThread)
            {
                Start();
            }
		}

        protected override IEnumerator Do()
		{
			// Polls with a zero timeout, so an exit already requested stops the loop before the
			// action runs again.
			while (!exitEvent.InterWaitOne(0))
			{
				action();
				// WaitAny returns 0 when exitEvent is set and returns 1 or WaitHandle.WaitTimeout
				// otherwise; with 100 ms ticks, each cycle lasts the action's run time plus up to
				// 100 ms.
				int n = WaitHandle.WaitAny(new WaitHandle[]{exitEvent, tickEvent}, tickLengthInMilliseconds);
				if (n == 0)
				{
                    break;
				}
			}

            return null;
		}
	}

    public static class WaitOneExtension
    {
        /// <summary>
        /// Passing false for exitContext keeps the wait from leaving a synchronization context.
        /// </summary>
        public static bool InterWaitOne(this ManualResetEvent that, int ms)
        {
            return that.WaitOne(ms, false);
        }

        public static bool InterWaitOne(this ManualResetEvent that, TimeSpan duration)
        {
            return that.WaitOne(duration, false);
        }
    }
}
