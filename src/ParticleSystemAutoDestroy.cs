/*
 * Destroys its GameObject once the attached ParticleSystem, checked each frame, has no live
 * particles left; it does nothing without one.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
    private ParticleSystem _ParticleSystem;
    
    public void Start ()
    {
        _ParticleSystem = GetComponent<ParticleSystem>();
    }
    
    // Update is called once per frame
    public void Update()
    {
        if( _ParticleSystem && !_ParticleSystem.IsAlive() )
        {
            Destroy(gameObject);
        }
    }
}
