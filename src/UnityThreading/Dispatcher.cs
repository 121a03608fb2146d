using System;
using System.Collections.Generic;

namespace UnityThreading
{
    /// <summary>
    /// Actions queued from any thread and run on the main thread (UnityThreadHelper runs them each
    /// frame).
    /// </summary>
    public class Dispatcher
    {
        private static Dispatcher _Main;
        private readonly Queue<Action> _Actions = new Queue<Action>();

        public Dispatcher()
        {
            if (_Main == null)
            {
                _Main = this;
            }
        }

        public static Dispatcher Current
        {
            get
            {
                if (_Main == null)
                {
                    throw new InvalidOperationException("No Dispatcher: call UnityThreadHelper.EnsureHelper() on the main thread first.");
                }
                return _Main;
            }
        }

        public static Dispatcher CurrentNoThrow
        {
            get { return _Main; }
        }

        public void Dispatch(Action action)
        {
            lock (_Actions)
            {
                _Actions.Enqueue(action);
            }
        }

        public void ProcessTasks()
        {
            while (true)
            {
                Action action;
                lock (_Actions)
                {
                    if (_Actions.Count == 0) return;
                    action = _Actions.Dequeue();
                }
                action();
            }
        }
    }
}
