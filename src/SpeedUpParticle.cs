/*
 * Each frame sets every live particle of this object's system to the negative of the car's z
 * rotation, reading and writing particles through a buffer.
 */
using UnityEngine;

public class SpeedUpParticle : MonoBehaviour 
{
	private ParticleSystem _ParticleSystem;
    public Transform _Car;
	private float _CarRotation;
    private ParticleSystem.Particle[] _ParticleCache = null;
	
	void Start () 
	{
		_ParticleSystem = GetComponent<ParticleSystem>();
	}

	void Update () 
	{
		RotateParticles();
	}

	private void RotateParticles()
	{
        _CarRotation = _Car.eulerAngles.z;
		
		if(_ParticleCache == null)
		{
			_ParticleCache = new ParticleSystem.Particle[_ParticleSystem.maxParticles];
		}
        // The buffer is resized to the live count every frame, so GetParticles returns all live
        // particles.
        _ParticleCache = new ParticleSystem.Particle[_ParticleSystem.particleCount];
        int particleIndex = _ParticleSystem.GetParticles(_ParticleCache);

        for (int i = 0; i<particleIndex; i++)
        {
            // For example, a car at 30 degrees gives each particle a rotation of -30.
            _ParticleCache[i].rotation = -_CarRotation;
        }

        _ParticleSystem.SetParticles(_ParticleCache, particleIndex);
	}
}
