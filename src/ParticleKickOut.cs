/*
 * Emits single particles by hand at a set interval, each flung opposite the car's direction of
 * travel and optionally given a random tint. ParticleController calls ManualUpdate every driving
 * frame with a flag, and emission also needs the interval elapsed and, when a threshold is set,
 * enough sideways car speed.
 */
using UnityEngine;

public class ParticleKickOut : MonoBehaviour 
{
    #region Editor Properties
    public float _SpawnInterval;
    public float _KickoutVelocityX = 2.00f;
    public float _KickoutVelocityY = 2.00f;
    public float _LateralVelocityThreshold;
    public Color[] _LeafColors;
    #endregion

    #region Private Properties
    private float _SpawnIntervalTimer;
    private ParticleSystem _TheParticles;
    private ParticleSystem.Particle[] _ParticleCache;
    #endregion

    #region Common Unity Methods
    void Start () 
    {
        _TheParticles= GetComponent<ParticleSystem> ();    
    }

    public void ManualUpdate(bool condition)
    {
        if (_TheParticles == null) {
            return;
        }
        // The timer keeps growing while the condition is false, so the first particle after
        // enabling can come at once.
        _SpawnIntervalTimer += Time.deltaTime;

        if (_SpawnIntervalTimer >= _SpawnInterval && condition) 
        {
            // A threshold of zero turns the sideways-speed check off.
            if(_LateralVelocityThreshold == 0.0f
               || CoreGameController.getInstance().getCarLateralVelocity().magnitude > _LateralVelocityThreshold)
            {
                _SpawnIntervalTimer = 0;

                _TheParticles.Emit (1);

                if(_ParticleCache == null)
                {
                    _ParticleCache = new ParticleSystem.Particle[_TheParticles.maxParticles];
                }
                
                int particleIndex = _TheParticles.GetParticles(_ParticleCache);
                
                // For example, car velocity (0, 4) normalizes and negates to (0, -1), then scales
                // by 2 and 2 to (0, -2).
                Vector3 particlePower = -(CoreGameController.getInstance().getCarVelocity().normalized);
                particlePower.x *= _KickoutVelocityX;
                particlePower.y *= _KickoutVelocityY;
                particlePower.z = 0.0f;
                
                // The newest particle is taken to be the last one returned.
                _ParticleCache[particleIndex-1].velocity = particlePower;
                
                if(_LeafColors.Length > 0)
                {
                    // Random.Range with ints excludes the upper bound, so any listed colour can be
                    // picked.
                    _ParticleCache[particleIndex-1].color = _LeafColors[Random.Range(0, _LeafColors.Length)];
                }
                
                _TheParticles.SetParticles(_ParticleCache, particleIndex);
            }
        }
    }
    #endregion
}
