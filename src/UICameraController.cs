/*
 * Single instance kept across scene loads that hands out the Camera on its own GameObject.
 */
using UnityEngine;

public class UICameraController : MonoBehaviour {
    private static UICameraController _INSTANCE;

    void Awake()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    public static UICameraController getInstance()
    {
        return _INSTANCE;
    }

    public Camera getCamera(){
        // Looks the component up again on each call.
        return this.gameObject.GetComponent<Camera>();
    }
}
