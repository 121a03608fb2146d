using System;

namespace UnityThreading
{
    /// <summary>
    /// The main thread's dispatcher, made by UnityThreadHelper.EnsureHelper(); worker threads are
    /// given it when they are made.
    /// </summary>
    public class Dispatcher
    {
        private static Dispatcher _Main;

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
    }
}
