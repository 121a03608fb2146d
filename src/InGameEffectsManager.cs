/*
 * Scene singleton that persists across loads and instantiates the magnet effect prefab under a
 * given container. Later duplicates destroy themselves.
 */
using UnityEngine;

public class InGameEffectsManager : MonoBehaviour
{
    static InGameEffectsManager _INSTANCE;

    public GameObject _MagnetEffectPrefab;

	void Awake ()
    {
	    if(_INSTANCE == null)
        {
            _INSTANCE = this;

            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
	}

    public static InGameEffectsManager getInstance()
    {
        return _INSTANCE;
    }

    public GameObject createMagnetEffect(GameObject container)
    {
        GameObject go = Instantiate(_MagnetEffectPrefab);

        // worldPositionStays false keeps the prefab's local transform relative to the container
        // instead of its world placement.
        go.transform.SetParent(container.transform, false);

        return go;
    }
}
