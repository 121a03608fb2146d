using UnityEngine;

// Lazy scene singleton: Instance finds the one live T, or makes one on its own DontDestroyOnLoad GameObject.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    protected Singleton() { }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                    Debug.Log("Started " + typeof(T).Name);
                }
            }
            return _instance;
        }
    }

    public static void EnsureInstance()
    {
        T instance = Instance;
    }
}
