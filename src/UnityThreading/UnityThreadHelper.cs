using UnityThreading;

/// <summary>
/// Makes the UnityThreading Dispatcher of the main thread.
/// </summary>
public static class UnityThreadHelper
{
    public static void EnsureHelper()
    {
        if (Dispatcher.CurrentNoThrow == null)
        {
            new Dispatcher();
        }
    }
}
