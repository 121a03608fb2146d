/*
 * Draws a short-lived particle bolt from this object toward a target given through setTargetPos.
 * In the first half of _Time the far end grows to the target. At the midpoint the state becomes
 * PostHit and the hit callback fires; in the second half the near end follows until the object
 * destroys itself.
 */
using UnityEngine;

public class LightningEffect : MonoBehaviour
{
    public int _Zigs = 100;
    public float _Time = 1.0f;
    public float _Speed= 1.0f;
    public float _Scale = 1.0f;
    public Color _Color = new Color(0,1,1);

    public enum LightningState
    {
        None = 0,
        PreHit,
        PostHit,
    }

    public delegate void onHitDelegateDef();
    public event onHitDelegateDef _OnHitCallback;

    private Vector3 _TargetPos;
    private Vector3 _CurrentStartPos;
    private Vector3 _CurrentEndPos;
    private float _ElapsedTimeTotal;
    private Perlin _Noise;
    private float _OneOverZigs;
    private float _HalfTime;
    private Particle[] particles;

    private LightningState _State;

    void Start()
    {
        _HalfTime = _Time / 2.0f;
        _OneOverZigs = 1.0f / _Zigs;

        GetComponent<ParticleEmitter>().emit = false;
        // Emission is turned off, and exactly _Zigs particles are emitted once. The same particles
        // are repositioned every frame.
        GetComponent<ParticleEmitter>().Emit(_Zigs);
        particles = GetComponent<ParticleEmitter>().particles;

        _CurrentStartPos = transform.position;
        _CurrentEndPos   = transform.position;
        _ElapsedTimeTotal = 0.0f;

        _State = LightningState.None;
    }

    public void setTargetPos(Vector3 pos)
    {
        _TargetPos = pos;
    }

    public void setOnCompleteCallback(onHitDelegateDef callback)
    {
        // Assigning here replaces any handlers already on the event.
        _OnHitCallback = callback;
    }

    public bool isState(LightningState state)
    {
        return (_State == state);
    }

    public void setState(LightningState state)
    {
        // Setting the current state again does nothing, so the hit callback fires only on the
        // first switch into PostHit.
        if (!isState(state))
        {
            if (state == LightningState.PostHit)
            {
                if (_OnHitCallback != null)
                {
                    _OnHitCallback();
                }
            }

            _State = state;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Change state
        if (isState(LightningState.None))
        {
            setState(LightningState.PreHit);
        }
    
        // Increase elapsed time
        _ElapsedTimeTotal += Time.deltaTime;

        // Update positions
        if (_ElapsedTimeTotal <= _HalfTime)
        {
            // With _Time 1, _HalfTime is 0.5, so at 0.25 seconds the end is halfway to the target.
            // Both lerps start from the current transform position, so moving the object moves the
            // bolt's base.
            _CurrentEndPos = Vector3.Lerp(transform.position, _TargetPos, _ElapsedTimeTotal / _HalfTime);
        }
        else if (_ElapsedTimeTotal <= _Time)
        {
            if (!isState(LightningState.PostHit))
            {
                setState(LightningState.PostHit);
            }

            _CurrentStartPos = Vector3.Lerp(transform.position, _TargetPos, (_ElapsedTimeTotal - _HalfTime) / _HalfTime);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        // Cache noise for children
        if (_Noise == null)
        {
            _Noise = new Perlin();
        }

        // Cache time calculations
        float timex = Time.time * _Speed * 0.1365143f;
        float timey = Time.time * _Speed * 1.21688f;
        float timez = Time.time * _Speed * 2.5564f;
                
        // Update particles
        for (int i = 0; i < particles.Length; i++)
        {
            // Interpolate between start and end positions
            Vector3 position = Vector3.Lerp(_CurrentStartPos, _CurrentEndPos, _OneOverZigs * i);

            // Get current noise
            Vector3 noise = new Vector3(_Noise.Noise(timex + position.x, timex + position.y, timex + position.z),
                                        _Noise.Noise(timey + position.x, timey + position.y, timey + position.z),
                                        _Noise.Noise(timez + position.x, timez + position.y, timez + position.z));

            // Move particle based on noise
            position += noise * _Scale * (i * _OneOverZigs);

            // Update position
            particles[i].position = position;
            particles[i].color = _Color;
            particles[i].energy = 1.0f;
        }
        
        // Update particles
        GetComponent<ParticleEmitter>().particles = particles;
    }
}
