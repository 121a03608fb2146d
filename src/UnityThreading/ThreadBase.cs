using System.Collections;
using System.Threading;

namespace UnityThreading
{
    /// <summary>
    /// A worker thread running Do(); an IEnumerator it returns is stepped through on the thread
    /// until it ends.
    /// </summary>
    public abstract class ThreadBase
    {
        protected ManualResetEvent exitEvent = new ManualResetEvent(false);
        private Thread thread;
        private string threadName;

        public ThreadBase(string threadName, Dispatcher targetDispatcher, bool autoStartThread)
        {
            this.threadName = threadName;
            if (autoStartThread)
            {
                Start();
            }
        }

        public void Start()
        {
            thread = new Thread(DoInternal);
            thread.Name = threadName;
            thread.IsBackground = true;
            thread.Start();
        }

        private void DoInternal()
        {
            IEnumerator enumerator = Do();
            while (enumerator != null && enumerator.MoveNext())
            {
            }
        }

        protected abstract IEnumerator Do();
    }
}
