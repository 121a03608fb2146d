/*
 * Moves this object's particle renderer onto the Overlay sorting layer on Start.
 */
using UnityEngine;

public class ParticleLayerSetter : MonoBehaviour 
{
    #region Common Unity Methods
    void Start () 
    {
        var particleRenderer = GetComponent <ParticleSystem> ().GetComponent <Renderer> ();

        particleRenderer.sortingLayerName = "Overlay";
    }
    #endregion
}
