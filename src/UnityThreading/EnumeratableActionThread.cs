/*
 * Wraps a delegate that returns an IEnumerator so it can serve as a ThreadBase body, and starts
 * the worker at once unless the caller passes false.
 */
using System;
using System.Collections;

namespace UnityThreading
{
	public sealed class EnumeratableActionThread : ThreadBase
	{
		Func<ThreadBase, IEnumerator> enumeratableAction;

        public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction)
            : this(enumeratableAction, true)
		{
		}

        public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction, bool autoStartThread)
            : base("EnumeratableActionThread", Dispatcher.Current, false)
		{
			this.enumeratableAction = enumeratableAction;
            if (autoStartThread)
            {
                Start();
            }
		}

		protected override IEnumerator Do()
		{
			// The delegate receives this thread and builds the enumerator; Do returns it
			// unchanged.
			return enumeratableAction(this);
		}
	}
}
