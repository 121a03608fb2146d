/*
 * Drives the car's surface effects: dust, snow, leaf and skid emitters, splashes for oil, water,
 * muck and ice, and the tire spray sprites. Awake registers each emitter in _ParticleSystems with
 * a flag, silences them all and sizes a shared particle buffer. Event methods called from outside
 * (ground type, offroad, leaf pile) switch emitters through activateParticles, which writes that
 * flag. Each Update while driving, flagged emitters get an emission rate proportional to car
 * speed, skid emitters follow the road and skidmark state, ice particles are emitted by hand with
 * sideways velocity, and the ParticleKickOut helpers are stepped. Spray colour is chosen by
 * setting sprayColourSetter before triggerCarTireSpray applies it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParticleController : MonoBehaviour
{
    /*
     * Visual controls
     */
    public static bool _ParticlesEnabled = true;
    public ParticleSystem _ParticleDust = null;
    /// <summary>
    /// Kickout helpers fetched from the matching systems in Awake and stepped in Update with that
    /// system's emission state.
    /// </summary>
    private ParticleKickOut _ParticleDustKickout = null;
    public ParticleSystem _ParticleSnow = null;
    private ParticleKickOut _ParticleSnowKickout = null;
    public ParticleSystem _ParticleLeaf = null;
    private ParticleKickOut _ParticleLeafKickout = null;
    public ParticleSystem _ParticleLeafPile = null;
    private ParticleKickOut _ParticleLeafPileKickout = null;
    public ParticleSystem _ParticleSkidLeft = null;
    private ParticleKickOut _ParticleSkidKickoutLeft = null;
    public ParticleSystem _ParticleSkidRight = null;
    private ParticleKickOut _ParticleSkidKickoutRight = null;
    /// <summary>
    /// Impact systems are started with Play when the car enters that ground type; the L/R pairs are
    /// per-tire trails switched through activateParticles.
    /// </summary>
    public ParticleSystem _ParticleOilImpact = null;
    public ParticleSystem _ParticleOilL = null;
    public ParticleSystem _ParticleOilR = null;
    public ParticleSystem _ParticleWaterImpact = null;
    public ParticleSystem _ParticleWaterL = null;
    public ParticleSystem _ParticleWaterR = null;
    public ParticleSystem _ParticleMuckImpact = null;
    public ParticleSystem _ParticleMuckL = null;
    public ParticleSystem _ParticleMuckR = null;
    public ParticleSystem _ParticleIce = null;
    /// <summary>
    /// Shown and hidden only for water, through the two-argument triggerCarTireSpray.
    /// </summary>
    public GameObject _WaterBowWave = null;
    public GameObject _SprayL = null;
    public GameObject _SprayR = null;
    /// <summary>
    /// Renderers of the spray objects, cached in Awake so their colour can be set on each toggle.
    /// </summary>
    private SpriteRenderer _SpraySpriteL = null;
    private SpriteRenderer _SpraySpriteR = null;

    /// <summary>
    /// Colour copied onto both spray sprites by triggerCarTireSpray(bool); callers assign it first
    /// so the spray matches the surface just entered.
    /// </summary>
    private Color sprayColourSetter;
    /// <summary>
    /// Spray tints per surface, filled in Awake.
    /// </summary>
    private Color _dustSprayColour;
    private Color _muckSprayColour;
    private Color _oilSprayColour;
    private Color _snowSprayColour;
    private Color _waterSprayColour;
    private Color _iceSprayColour;
    private Color _leafSprayColour;

    /// <summary>
    /// Particle tints filled in Awake; a Color32 alpha of 128 out of 255 is about half opacity.
    /// </summary>
    private Color _mudParticleColour;
    private Color _oilParticleColour;
    private Color _waterParticleColour;
    private Color _iceParticleColour;


    /*
     * Data references
     */
    private AudioHolder _AudioHolder = null;

    /*
     * Local variables
     */
    private ParticleSystem.Particle[] _ParticleCache = null;
    /// <summary>
    /// Last car speed read by setParticleEmissions.
    /// </summary>
    private float _CarVelocity = 0.0f;

    /*
     * Configurables
     */
    [SerializeField] private Dictionary<ParticleSystem, bool> _ParticleSystems = new Dictionary<ParticleSystem, bool>();

    /// <summary>
    /// Particles per second per unit of car speed, applied by setParticleEmissions.
    /// </summary>
    public float _EmissionRate = 0.0f;
    /// <summary>
    /// Ice particles emitted in one frame while the car slides sideways.
    /// </summary>
    public int _IceParticlesPerFrame = 10;

    /*
     * Init
     */
    void Awake()
    {
        // Both spray objects must carry a SpriteRenderer, since triggerCarTireSpray uses these
        // cached renderers later in Awake.
        _SpraySpriteL = _SprayL.GetComponent<SpriteRenderer>();
        _SpraySpriteR = _SprayR.GetComponent<SpriteRenderer>();

        _dustSprayColour = new Color32(137, 93, 22, 225);
        _snowSprayColour = new Color32(233, 243, 255, 200);
        _leafSprayColour = new Color32(197, 117, 107, 210);
        _muckSprayColour = new Color32(71, 50, 18, 128);
        _oilSprayColour = new Color32(15, 15, 15, 128);
        _waterSprayColour = new Color32(255, 255, 255, 128);
        _iceSprayColour = new Color32(255, 255, 255, 128);

        _mudParticleColour = new Color32(45, 30, 6, 128);
        _oilParticleColour = new Color32(28, 28, 28, 128);
        _waterParticleColour = new Color32(134, 202, 225, 128);
        _iceParticleColour = new Color32(134, 202, 225, 128);


        // Skid and impact emitters start flagged, so their rates track speed from the first
        // driving frame; the rest wait for activateParticles.
        _ParticleSystems.Add(_ParticleSkidLeft, true);
        _ParticleSystems.Add(_ParticleSkidRight, true);
        _ParticleSystems.Add(_ParticleDust, false);
        _ParticleSystems.Add(_ParticleSnow, false);
        _ParticleSystems.Add(_ParticleLeaf, false);
        _ParticleSystems.Add(_ParticleLeafPile, false);
        _ParticleSystems.Add(_ParticleOilImpact, true);
        _ParticleSystems.Add(_ParticleOilL, false);
        _ParticleSystems.Add(_ParticleOilR, false);
        _ParticleSystems.Add(_ParticleMuckImpact, true);
        _ParticleSystems.Add(_ParticleMuckL, false);
        _ParticleSystems.Add(_ParticleMuckR, false);
        _ParticleSystems.Add(_ParticleWaterImpact, true);
        _ParticleSystems.Add(_ParticleWaterL, false);
        _ParticleSystems.Add(_ParticleWaterR, false);
        _ParticleSystems.Add(_ParticleIce, false);

        /* Cache size is always that of that largest particle system to save memory */
        int cacheSize = 0;
        // Finds the largest maxParticles; for example, limits of 50, 200 and 100 give a buffer of
        // 200.
        for (int i = 0; i < _ParticleSystems.Count; i++)
        {
            int particleMax = _ParticleSystems.Keys.ElementAt(i).maxParticles;
            if (particleMax > cacheSize)
                cacheSize = particleMax;
        }

        _ParticleCache = new ParticleSystem.Particle[cacheSize];
        

        // Hides both sprays before any surface has chosen a colour.
        triggerCarTireSpray(false);
        foreach (KeyValuePair<ParticleSystem, bool> particleSystem in _ParticleSystems)
        {
            // Every emitter starts silent and only emits once an event or Update enables it.
            particleSystem.Key.emissionRate = 0.0f;
            particleSystem.Key.enableEmission = false;
        }

        // Each of these six systems must carry a ParticleKickOut, because Update calls
        // ManualUpdate on these references without a check.
        _ParticleDustKickout = _ParticleDust.GetComponent<ParticleKickOut>();
        _ParticleSnowKickout = _ParticleSnow.GetComponent<ParticleKickOut>();
        _ParticleLeafKickout = _ParticleLeaf.GetComponent<ParticleKickOut>();
        _ParticleLeafPileKickout = _ParticleLeafPile.GetComponent<ParticleKickOut>();
        _ParticleSkidKickoutLeft = _ParticleSkidLeft.GetComponent<ParticleKickOut>();
        _ParticleSkidKickoutRight = _ParticleSkidRight.GetComponent<ParticleKickOut>();

        // Moves the per-tire oil, water and muck trails to the overlay sorting layer.
        _ParticleWaterL.GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_OVERLAY;
        _ParticleWaterR.GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_OVERLAY;
        _ParticleMuckL.GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_OVERLAY;
        _ParticleMuckR.GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_OVERLAY;
        _ParticleOilL.GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_OVERLAY;
        _ParticleOilR.GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_OVERLAY;
    }

    /*
     * Visual controls
     */
    void Update()
    {
        // Nothing here runs outside driving, so emission rates, ice emission and kickout timers
        // all freeze until driving resumes.
        if (CoreGameController.getInstance().isDriving())
        {
            #region Manual Emission and Transform Updates
            // Only flagged emitters get a speed-driven rate; the others keep their last rate,
            // which activateParticles set to zero.
            foreach (KeyValuePair<ParticleSystem, bool> particleSystem in _ParticleSystems)
            {      
                if (particleSystem.Value) 
                {
                    setParticleEmissions(particleSystem.Key);
                }
            }
            #endregion

            #region Tire Skid
            // Skid emitters are rewritten every frame, so their state follows the road and
            // skidmark checks rather than any event that switched them.
            if (CoreGameController.getInstance().isDriving() && CoreGameController.getInstance().showSkidmarks() && CoreGameController.getInstance().isCarOnRoad())
            {
                activateParticles(true, _ParticleSkidLeft);
                activateParticles(true, _ParticleSkidRight);
            }
            else
            {
                activateParticles(false, _ParticleSkidLeft);
                activateParticles(false, _ParticleSkidRight);
            }
            #endregion

            #region Ice Particles
            // The ice rate is above zero only when the ice emitter is flagged and the car is
            // moving, since setParticleEmissions derives it from speed.
            if (_ParticleIce.emissionRate > 0)
            {
                // Particles and the skid sound need sideways speed above 0.6; below that the sound
                // stops even on ice.
                if (CoreGameController.getInstance().getCarLateralVelocity().magnitude > 0.6f)
                {
                    _ParticleIce.Emit(_IceParticlesPerFrame);
                    // The newly emitted particles are taken to be the last _IceParticlesPerFrame
                    // entries of the returned buffer.
                    int particleIndex = _ParticleIce.GetParticles(_ParticleCache);
                    for (int i = particleIndex - _IceParticlesPerFrame; i < particleIndex; i++)
                    {
                        // Each new particle moves along the sideways direction at the car's full
                        // speed; for example, lateral velocity (0.8, 0) and car speed 3 give
                        // velocity (3, 0).
                        _ParticleCache[i].velocity = CoreGameController.getInstance().getCarLateralVelocity().normalized * CoreGameController.getInstance().getCarVelocity().magnitude;
                    }
                    // Writes the whole buffer back, older particles unchanged, so the new
                    // velocities take effect.
                    _ParticleIce.SetParticles(_ParticleCache, particleIndex);
                    AudioManager.getInstance().PlaySfx("ID_ICE_SKID", true, true, 0f);
                }
                else
                {
                    AudioManager.getInstance().StopAudio("ID_ICE_SKID");
                }
            }
            else
            {
                AudioManager.getInstance().StopAudio("ID_ICE_SKID");
            }
            #endregion
            #region Particle AutoManager
            // Each kickout is gated by whether its system currently has emission enabled.
            _ParticleDustKickout.ManualUpdate(_ParticleDust.enableEmission);
            _ParticleSnowKickout.ManualUpdate(_ParticleSnow.enableEmission);
            _ParticleLeafKickout.ManualUpdate(_ParticleLeaf.enableEmission);
            _ParticleLeafPileKickout.ManualUpdate(_ParticleLeafPile.enableEmission);
            _ParticleSkidKickoutLeft.ManualUpdate(_ParticleSkidLeft.enableEmission);
            _ParticleSkidKickoutRight.ManualUpdate(_ParticleSkidRight.enableEmission);
            #endregion
        }
    }

    /// <summary>
    /// Pauses or resumes the flagged emitters plus the ice emitter whatever its flag; unflagged
    /// systems are left as they are.
    /// </summary>
    public void PauseParticles(bool pause)
    {
        foreach (KeyValuePair<ParticleSystem, bool> particleSystem in _ParticleSystems)
        {
            if (particleSystem.Value || particleSystem.Key == _ParticleIce)
            {
                if (pause)
                    particleSystem.Key.Pause();
                else
                    particleSystem.Key.Play();
            }
        }
    }

    /// <summary>
    /// The rate is car speed times _EmissionRate; for example, speed 5 and _EmissionRate 2 give 10
    /// particles per second, and a stopped car gives 0.
    /// </summary>
    public void setParticleEmissions(ParticleSystem particleType)
    {
        _CarVelocity = CoreGameController.getInstance().getCarVelocity().magnitude;
        particleType.emissionRate = _CarVelocity * _EmissionRate;
    }

    /// <summary>
    /// Turns the system about its forward axis so its up direction points along its own position
    /// minus the car's lateral velocity, both taken in 2D.
    /// </summary>
    private void RotateParticles(ParticleSystem particleType)
    {
        Vector2 particleFacing = particleType.transform.position;
        Vector2 facingDirection = particleFacing - CoreGameController.getInstance().getCarLateralVelocity();
        particleType.transform.rotation = Quaternion.LookRotation(transform.forward, facingDirection);
    }

    #region Spray Setters
    /// <summary>
    /// Both sprays take one colour, read from sprayColourSetter at call time.
    /// </summary>
    private void triggerCarTireSpray(bool active)
    {
        _SprayL.SetActive(active);
        _SpraySpriteL.color = sprayColourSetter;
        _SprayR.SetActive(active);
        _SpraySpriteR.color = sprayColourSetter;
    }

    /// <summary>
    /// Only water has a bow wave; other ground types leave it untouched.
    /// </summary>
    private void triggerCarTireSpray(bool active, string groundType)
    {
        if (groundType == GroundNames.GROUND_WATER)
        {
            _WaterBowWave.SetActive(active);
        }
    }
    #endregion

    #region Emission Helpers
    /// <summary>
    /// The global _ParticlesEnabled can veto activation. The flag, the emission state and a zero
    /// rate are written together, and Update raises the rate from car speed for flagged systems on
    /// the next driving frame. A system not yet in _ParticleSystems is added by the indexer.
    /// </summary>
    private void activateParticles(bool activate, ParticleSystem particleType)
    {
        activate &= _ParticlesEnabled;
        _ParticleSystems[particleType] = activate;
        particleType.enableEmission = activate;
        particleType.emissionRate = 0.0f;
    }
    #endregion

    #region Event-based visual/audio controls
    /// <summary>
    /// Entering a surface silences dust, snow, leaf and skid emission directly without touching
    /// their flags, then starts that surface's impact burst, per-tire trails and tinted spray.
    /// Water also cuts the muck and oil trails; ice cuts muck, oil and water trails. Other ground
    /// types only get the silencing step. Leaving hides the spray and bow wave and deactivates just
    /// that surface's trails.
    /// </summary>
    public void OnGroundTypeTriggered(bool activate, string groundType)
    {
        if (activate)
        {
            // Turn off other particle emitters
            _ParticleDust.enableEmission = false;
            _ParticleSnow.enableEmission = false;
            _ParticleLeaf.enableEmission = false;
            // Update switches the skid emitters on again on the next driving frame if the car is
            // on road with skidmarks shown.
            _ParticleSkidLeft.enableEmission = false;
            _ParticleSkidRight.enableEmission = false;

            if (groundType == GroundNames.GROUND_MUCK)
            {
                // One-off burst as the tire enters the surface.
                _ParticleMuckImpact.Play();
                activateParticles(activate, _ParticleMuckL);
                activateParticles(activate, _ParticleMuckR);
                
                sprayColourSetter = _muckSprayColour;
                triggerCarTireSpray(true);
            }
            else if (groundType == GroundNames.GROUND_OIL)
            {
                _ParticleOilImpact.Play();
                activateParticles(activate, _ParticleOilL);
                activateParticles(activate, _ParticleOilR);
                
                sprayColourSetter = _oilSprayColour;
                triggerCarTireSpray(true);
            }
            else if (groundType == GroundNames.GROUND_WATER)
            {
                _ParticleMuckL.enableEmission = false;
                _ParticleMuckR.enableEmission = false;
                _ParticleOilL.enableEmission = false;
                _ParticleOilR.enableEmission = false;
                
                _ParticleWaterImpact.Play();
                activateParticles(activate, _ParticleWaterL);
                activateParticles(activate, _ParticleWaterR);
                
                sprayColourSetter = _waterSprayColour;
                triggerCarTireSpray(true);
                // Also shows the bow wave; the one-argument call only toggles the sprays.
                triggerCarTireSpray(true, groundType);
            }
            else if (groundType == GroundNames.GROUND_ICE)
            {
                _ParticleMuckL.enableEmission = false;
                _ParticleMuckR.enableEmission = false;
                _ParticleOilL.enableEmission = false;
                _ParticleOilR.enableEmission = false;
                _ParticleWaterL.enableEmission = false;
                _ParticleWaterR.enableEmission = false;

                // Ice has no impact burst; its particles come from the manual emission in Update.
                activateParticles(activate, _ParticleIce);
                
                sprayColourSetter = _iceSprayColour;
                triggerCarTireSpray(true);
                triggerCarTireSpray(true, groundType);
            }
        }
        else
        {
            // Spray and bow wave are hidden on every surface exit, whatever the ground type.
            triggerCarTireSpray(false);
            triggerCarTireSpray(false, groundType);

            if (groundType == GroundNames.GROUND_MUCK)
            {
                activateParticles(activate, _ParticleMuckL);
                activateParticles(activate, _ParticleMuckR);
            }
            else if (groundType == GroundNames.GROUND_OIL)
            {
                activateParticles(activate, _ParticleOilL);
                activateParticles(activate, _ParticleOilR);
            }
            else if (groundType == GroundNames.GROUND_WATER)
            {
                activateParticles(activate, _ParticleWaterL);
                activateParticles(activate, _ParticleWaterR);
            }
            else if (groundType == GroundNames.GROUND_ICE)
            {
                activateParticles(activate, _ParticleIce);
            }
        }
    }

    public void OnRoadTriggered(bool activate)
    {
    }

    /// <summary>
    /// Entering offroad turns skid emission off and picks one surface emitter by level, snow, then
    /// forest, else dust, with the matching spray tint. Leaving turns all three off regardless of
    /// which was chosen.
    /// </summary>
    public void OnOffroadTriggered(bool activate)
    {
        if (activate)
        {
            activateParticles(false, _ParticleSkidLeft);
            activateParticles(false, _ParticleSkidRight);

            // Snow wins if a level counts as both snow and forest.
            if (LevelsConfig.getInstance().isSnowLevel(CoreGameController.getInstance().getLevelId()))
            {
                activateParticles(activate, _ParticleSnow);
                sprayColourSetter = _snowSprayColour;
            }
            else if (LevelsConfig.getInstance().isForestLevel(CoreGameController.getInstance().getLevelId()))
            {
                activateParticles(activate, _ParticleLeaf);
                sprayColourSetter = _leafSprayColour;
            }
            else
            {
                activateParticles(activate, _ParticleDust);
                sprayColourSetter = _dustSprayColour;
            }
            triggerCarTireSpray(true);

        }
        else
        {
            triggerCarTireSpray(false);
            activateParticles(activate, _ParticleDust);
            activateParticles(activate, _ParticleSnow);
            activateParticles(activate, _ParticleLeaf);
        }
    }

    /// <summary>
    /// While on, the leaf-pile emitter is flagged for a speed-driven rate and its kickout emits in
    /// Update.
    /// </summary>
    public void leafPileKickUp(bool active)
    {
        activateParticles(active, _ParticleLeafPile);
    }
    #endregion
}
