/*
 * Runs one delegate on a ThreadBase worker, passing the worker itself in, and starts it at once
 * unless told otherwise.
 */
using System;
using System.Collections;

namespace UnityThreading
{
	public sealed class ActionThread : ThreadBase
	{
		Action<ActionThread> action;

        public ActionThread(Action<ActionThread> action)
            : this(action, true)
		{
		}

        public ActionThread(Action<ActionThread> action, bool autoStartThread)
            : base("ActionThread", Dispatcher.Current, false)
		{
			this.action = action;
            if (autoStartThread)
            {
                Start();
            }
		}

		protected override IEnumerator Do()
		{
			action(this);

            // Null because the whole job runs inside the delegate call.
            return null;
		}
	}
}
