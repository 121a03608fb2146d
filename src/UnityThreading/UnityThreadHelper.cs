using UnityEngine;
using UnityThreading;

/// <summary>
/// Main-thread host of the UnityThreading Dispatcher: runs the actions worker threads queue on it.
/// </summary>
public class UnityThreadHelper : MonoBehaviour
{
    private static UnityThreadHelper _Instance;
    private Dispatcher _Dispatcher;

    public static void EnsureHelper()
    {
        if (_Instance == null)
        {
            GameObject go = new GameObject("[UnityThreadHelper]");
            DontDestroyOnLoad(go);
            _Instance = go.AddComponent<UnityThreadHelper>();
            _Instance._Dispatcher = Dispatcher.CurrentNoThrow ?? new Dispatcher();
        }
    }

    private void Update()
    {
        _Dispatcher.ProcessTasks();
    }
}
