/*
 * Plays music and sound effects by id on a pool of AudioSource components attached to one
 * persistent singleton object, looking clips up in the AudioHolder on that same object. Two id
 * lists record what was started as music and as sfx; a source is found again by matching its clip,
 * and LateUpdate drops ids whose source has stopped, except while paused or, for music, while
 * music is disabled so those ids can be restarted later. Fades run as iTweens on this object plus
 * one coroutine, and the stop methods cancel both. Music and sfx on/off flags live in
 * DeviceProfileBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// AudioManager manages all group playing and pausing of sounds in the game and manages event sounds across scenes
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Seconds by which a queued clip starts before the longest tracked clip's length; see
    /// getQueuedAudioStartTimeDelay.
    /// </summary>
    public const float QUEUE_OVERLAP_TIME_DEFAULT = 0.2f;

    public const float DEFAULT_FADE_OUT_TIME = 0.5f;
    public const float DEFAULT_FADE_IN_TIME = 0.5f;

    /// <summary>
    /// Sources created in Awake; the pool grows by one whenever getFreeAudioSource finds none free,
    /// and it never shrinks.
    /// </summary>
    public const int DEFAULT_POOL_SIZE = 7;

    private static AudioManager _INSTANCE;
    private AudioHolder _AudioHolder;
    private List<AudioSource> _AudioSourcePool;
    /// <summary>
    /// An id may appear more than once, for example after repeated PlaySfx calls; entries leave
    /// only through the update methods, Clear, or the restart in SetMusicEnabled.
    /// </summary>
    private List<string> _MusicIdsPlaying;
    private List<string> _SfxIdsPlaying;
    /// <summary>
    /// While true, LateUpdate does not prune ids, because paused sources report isPlaying as false
    /// and would otherwise be dropped.
    /// </summary>
    private bool _Paused;

    /// <summary>
    /// The first instance becomes the singleton and survives scene loads; any later copy destroys
    /// its whole GameObject. The AudioHolder must sit on the same GameObject, since GetComponent
    /// here is the only place _AudioHolder is set.
    /// </summary>
    private void Awake()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = this;
            DontDestroyOnLoad(this.gameObject);
            _Paused = false;
            _SfxIdsPlaying = new List<string>();
            _MusicIdsPlaying = new List<string>();
            _AudioHolder = GetComponent<AudioHolder>();
            _AudioSourcePool = new List<AudioSource>();
            for (int i = 0; i < DEFAULT_POOL_SIZE; i++)
            {
                InstantiateAudioSource();
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public static AudioManager getInstance()
    {
        return _INSTANCE;
    }

    public bool isMusicEnabled()
    {
        return DeviceProfileBase.isMusicEnabled();
    }

    public bool isSfxEnabled()
    {
        return DeviceProfileBase.isSfxEnabled();
    }

    public void registerAudioHolder(AudioHolder holderToRegister)
    {
        _AudioHolder.registerAudioHolder(holderToRegister);
    }

    public void deRegisterAudioHolder(AudioHolder holderToDeregister)
    {
        _AudioHolder.deRegisterAudioHolder(holderToDeregister);
    }

    /// <summary>
    /// Disabling stops and forgets all sfx; with the default arguments StopAllSfx also stops every
    /// coroutine and iTween on this object, which cancels running music fades as well.
    /// </summary>
    public void SetSfxEnabled(bool enabled)
    {
        DeviceProfileBase.SetSfxEnabled(enabled);
        if (!enabled)
        {
            StopAllSfx(true);
        }
    }

    public void ToggleSfxEnabled()
    {
        SetSfxEnabled(!isSfxEnabled());
    }

    public void SetMusicEnabled(bool enabled)
    {
        DeviceProfileBase.SetMusicEnabled(enabled);
        if (enabled)
        {
            //restart music
            List<string> musicIdsToRestart = new List<string>(_MusicIdsPlaying);
            // The ids are copied and the list cleared before replaying because PlayMusic appends
            // to _MusicIdsPlaying, and changing a List while foreach walks it throws; replay uses
            // stopPrevMusic false so restarted tracks do not stop each other.
            _MusicIdsPlaying.Clear();
            foreach (string musicId in musicIdsToRestart)
            {
                PlayMusic(musicId, false, true, false, 0, false);
            }
        }
        else
        {
            // clearIds is false so the ids survive for a later enable to restart them.
            StopAllMusic(false);
        }
    }

    public void ToggleMusicEnabled()
    {
        SetMusicEnabled(!isMusicEnabled());
    }

    /// <summary>
    /// Reflects the id lists, not the sources: an id counts as playing until LateUpdate prunes it,
    /// which can be a frame after its source stops, and it stays listed while paused.
    /// </summary>
    public bool IsPlaying(string id)
    {
        return _MusicIdsPlaying.Contains(id) || _SfxIdsPlaying.Contains(id);
    }

    /// <summary>
    /// Does nothing while sfx are disabled. The id is appended on every successful play, including
    /// a restart of an id already listed, so the list can hold duplicates that GetNumSfxPlaying
    /// counts.
    /// </summary>
    public void PlaySfx(string id, bool skipIfPlaying = false, bool loop = false, float delayTime = 0, bool restartIfPlaying = true, float volume = 1)
    {
        if (isSfxEnabled())
        {
            if (PlayAudio(id, skipIfPlaying, loop, delayTime, restartIfPlaying, volume))
            {
                _SfxIdsPlaying.Add(id);
            }
        }
    }

    public void QueueSfx(string id, float overlapTime = QUEUE_OVERLAP_TIME_DEFAULT, bool skipIfPlaying = false, bool loop = true, bool restartIfPlaying = true, float volume = 1)
    {
        // Example: with sfx clips of 2.5 s and 1.0 s tracked and the default 0.2 s overlap, the
        // delay is 2.5 - 0.2 = 2.3 s; with nothing tracked it is -0.2, which PlayAudio plays at
        // once. Full clip lengths are used, not the time remaining.
        float startTime = getQueuedAudioStartTimeDelay(_SfxIdsPlaying) - overlapTime;
        PlaySfx(id, skipIfPlaying, loop, startTime, restartIfPlaying, volume);

    }

    /// <summary>
    /// By default stops and forgets all current music first, which also cancels every coroutine and
    /// iTween on this object; pass stopPrevMusic false to layer tracks.
    /// </summary>
    public void PlayMusic(string id, bool skipIfPlaying = false, bool loop = true, bool stopPrevMusic = true, float delayTime = 0, bool restartIfPlaying = false, float volume = 1)
    {
        if (isMusicEnabled())
        {
            if (stopPrevMusic)
            {
                StopAllMusic(true);
            }
            if (PlayAudio(id, skipIfPlaying, loop, delayTime, restartIfPlaying, volume))
            {
                _MusicIdsPlaying.Add(id);
            }
        }
    }

    /// <summary>
    /// Ducks every tracked music source to fadeToValue over fadeOutTime, then plays the sfx and
    /// raises the music again; with no music tracked the sfx plays at once without any fading.
    /// </summary>
    public void FadeMusicForSfx(string sfxId, float fadeToValue = 0, float fadeOutTime = DEFAULT_FADE_OUT_TIME, float fadeInTime = DEFAULT_FADE_IN_TIME)
    {
        if (_MusicIdsPlaying.Count == 0)
        {
            PlaySfx(sfxId);
            return;
        }
        for (int i = 0; i < _MusicIdsPlaying.Count; i++)
        {
            AudioSource audioSrc = getAudioSourceFromId(_MusicIdsPlaying[i]);
            if (audioSrc != null)
            {
                // Only the tween for the last id carries oncomplete, so the sfx starts once, when
                // that fade ends; every fade uses the same duration, so they finish together.
                if (i == _MusicIdsPlaying.Count - 1)
                {
                    // final iTween in list, add sfx play ending callback
                    iTween.ValueTo(gameObject, iTween.Hash("from", audioSrc.volume, "to", fadeToValue, "time", fadeOutTime, "easetype", iTween.EaseType.linear,
                        "onupdate", (Action<System.Object>)((newVal) => {
                            audioSrc.volume = (float)newVal;
                        }),
                        "oncomplete", (Action< System.Object> )((newVal)=>  {
                            StartCoroutine(onFadeMusicForSfxComplete(sfxId, fadeInTime));
                        })
                    ));
                }
                else
                {
                    // not final iTween, just update audio source volume
                    iTween.ValueTo(gameObject, iTween.Hash("from", audioSrc.volume, "to", fadeToValue, "time", fadeOutTime, "easetype", iTween.EaseType.linear,
                        "onupdate", (Action<System.Object>)((newVal) => {
                            audioSrc.volume = (float)newVal;
                        })
                    ));
                }
            }
        }
    }

    /// <summary>
    /// Waits the sfx clip's full length, then fades each tracked music source from 0 to 1 over
    /// fadeInTime, whatever fadeToValue or the earlier volume was. The wait still runs if PlaySfx
    /// skipped playback because sfx are off. sfxId must map to a non-null clip for its length to be
    /// read.
    /// </summary>
    private IEnumerator onFadeMusicForSfxComplete(string sfxId, float fadeInTime)
    {
        // music playing, play sfx then fade back in
        PlaySfx(sfxId);
        float sfxPlayTime = _AudioHolder.getAudioClip(sfxId).length;
        yield return new WaitForSeconds(sfxPlayTime);
        for (int i = 0; i < _MusicIdsPlaying.Count; i++)
        {
            AudioSource audioSrc = getAudioSourceFromId(_MusicIdsPlaying[i]);
            if (audioSrc != null)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", fadeInTime, "easetype", iTween.EaseType.linear,
                    "onupdate", (Action< System.Object> )((newVal)=>
                    {
                        audioSrc.volume = (float)newVal;
                    })
                ));
            }
        }
    }


    /// <summary>
    /// Same delay rule as QueueSfx applied to the music list; unlike PlayMusic's default it leaves
    /// earlier music playing so the new track follows on.
    /// </summary>
    public void QueueMusic(string id, float overlapTime = QUEUE_OVERLAP_TIME_DEFAULT, bool skipIfPlaying = false, bool loop = true, bool stopPrevMusic = false)
    {
        float startTime = getQueuedAudioStartTimeDelay(_MusicIdsPlaying) - overlapTime;
        PlayMusic(id, skipIfPlaying, loop, stopPrevMusic, startTime);

    }

    /// <summary>
    /// Returns the longest clip length among the given ids, or 0 for an empty list; ids with null
    /// clips are skipped, and an id unknown to the holder throws from getAudioClip.
    /// </summary>
    public float getQueuedAudioStartTimeDelay(List<string> audioIdsPlaying)
    {
        float startTime = 0;
        AudioClip audioClip;
        foreach (string audioId in audioIdsPlaying)
        {
            audioClip = _AudioHolder.getAudioClip(audioId);
            if (audioClip != null && audioClip.length > startTime)
            {
                startTime = audioClip.length;
            }
        }
        return startTime;
    }

    /// <summary>
    /// Returns true only when playback starts. A null clip logs an error; a tracked id with
    /// skipIfPlaying returns false; a tracked id with restartIfPlaying restarts the source already
    /// holding its clip; otherwise a free source takes the clip, so a tracked id with
    /// restartIfPlaying false plays a second overlapping copy.
    /// </summary>
    private bool PlayAudio(string id, bool skipIfPlaying, bool loop, float delayTime, bool restartIfPlaying, float volume)
    {
        AudioClip audioClip = _AudioHolder.getAudioClip(id);
        if (audioClip != null)
        {
            bool idIsPlaying = IsPlaying(id);
            if (!skipIfPlaying || !idIsPlaying)
            {
                AudioSource audioSource;

                if (idIsPlaying && restartIfPlaying)
                {
                    audioSource = getAudioSourceFromId(id);
                }
                else
                {
                    audioSource = getFreeAudioSource();
                    audioSource.clip = audioClip;
                }

                // Volume, loop and pitch are reset on every play, so values left by SetPitch,
                // AdjustPitch or a fade do not carry over.
                audioSource.volume = volume;
                audioSource.loop = loop;
                audioSource.pitch = 1;

                // Only positive delays are scheduled; zero or negative values, which queueing can
                // produce, play immediately.
                if (delayTime > 0)
                {
                    audioSource.PlayDelayed(delayTime);
                }
                else
                {
                    audioSource.Play();
                }
                return true;
            }
        }
        else
        {
            Debug.LogError("Error trying to play audio: " + id);
        }
        return false;
    }

    /// <summary>
    /// Ignores ids whose source is not playing. On completion the source is optionally stopped and
    /// its volume restored to what it was when the fade began, so the next play of that source is
    /// not left at fadeToValue; without stopping, the volume jumps straight back.
    /// </summary>
    public void FadeAudio(string audioId, bool stopAfterFade = true, float fadeToValue = 0, float fadeTime = DEFAULT_FADE_OUT_TIME)
    {
        AudioSource audioSrc = getAudioSourceFromId(audioId);
        if (audioSrc != null && audioSrc.isPlaying)
        {
            float startVol = audioSrc.volume;
            iTween.ValueTo(gameObject, iTween.Hash("from", audioSrc.volume, "to", fadeToValue, "time", fadeTime, "easetype", iTween.EaseType.linear,
                "onupdate", (Action<System.Object>)((System.Object newVal) => {
                    // Unity overloads == so a destroyed AudioSource compares equal to null; these
                    // checks skip a source removed before the tween ends.
                    if (audioSrc != null) 
                    {
                        audioSrc.volume = (float)newVal;
                    }
                }),
                "oncomplete", (Action<System.Object>)((System.Object newVal) => {
                    if(audioSrc != null)
                    {
                        if (stopAfterFade)
                        {
                            audioSrc.Stop();
                        }
                        audioSrc.volume = startVol;
                    }
                })
            ));
        }
    }

    public void StopAllAudio(bool clearSfxIds, bool clearMusicIds)
    {
        StopAllSfx(clearSfxIds);
        StopAllMusic(clearMusicIds);
    }

    /// <summary>
    /// Stops each tracked sfx except those in ignoreSfxIds. Coroutines and iTweens are stopped for
    /// the whole object by default, so music fades and a pending FadeMusicForSfx are cancelled too.
    /// With clearIds false the ids remain until LateUpdate sees their sources stopped.
    /// </summary>
    public void StopAllSfx(bool clearIds, List<string> ignoreSfxIds = null, bool stopAllCoroutines = true, bool stopAllTweens = true)
    {
        foreach (string sfxId in _SfxIdsPlaying)
        {
            if (ignoreSfxIds == null || !ignoreSfxIds.Contains(sfxId))
            {
                StopAudio(sfxId);
            }
        }
        if(stopAllCoroutines)
            base.StopAllCoroutines();

        if(stopAllTweens)
            iTween.Stop(base.gameObject);
        if (clearIds)
        {
            _SfxIdsPlaying.Clear();
        }
    }

    /// <summary>
    /// Always cancels every coroutine and iTween on this object, including fades started for sfx;
    /// keeping ids with clearIds false is what lets SetMusicEnabled restart them.
    /// </summary>
    public void StopAllMusic(bool clearIds)
    {
        foreach (string musicId in _MusicIdsPlaying)
        {
            StopAudio(musicId);
        }       
        base.StopAllCoroutines();
        iTween.Stop(base.gameObject);
        if (clearIds)
        {
            _MusicIdsPlaying.Clear();
        }
    }

    /// <summary>
    /// Acts only on tracked ids and stops the first pool source whose clip matches; the id itself
    /// stays listed until pruned or cleared.
    /// </summary>
    public void StopAudio(string id)
    {
        if (IsPlaying(id))
        {
            AudioClip audioClip = _AudioHolder.getAudioClip(id);
            if (audioClip != null)
            {
                AudioSource audioSource = getAudioSourceFromClip(audioClip);
                if (audioSource != null)
                {
                    audioSource.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 when no pool source holds the id's clip.
    /// </summary>
    public float GetPitch(string id)
    {
        AudioSource audioSrc = getAudioSourceFromId(id);
        if (audioSrc != null)
        {
            return audioSrc.pitch;
        }
        return 0;
    }

    public void SetPitch(string id, float newPitch)
    {
        AudioSource audioSrc = getAudioSourceFromId(id);
        if (audioSrc != null)
        {
            audioSrc.pitch = newPitch;
        }
    }

    /// <summary>
    /// Adds to the current pitch, for example 1 plus 0.25 gives 1.25; the next PlayAudio on that
    /// source resets it to 1.
    /// </summary>
    public void AdjustPitch(string id, float pitchAdjustment)
    {
        AudioSource audioSrc = getAudioSourceFromId(id);
        if (audioSrc != null)
        {
            audioSrc.pitch += pitchAdjustment;
        }
    }


    /// <summary>
    /// Goes through _INSTANCE rather than this, so the call always reaches the singleton's lists
    /// and pool.
    /// </summary>
    public void PlayButtonClickAudio()
    {
        _INSTANCE.PlaySfx(AudioHolder.ID_BUTTON_CLICK);
    }

    public void PlayRaceButtonAudio()
    {
        _INSTANCE.PlaySfx(AudioHolder.ID_RACE_BUTTON_CLICK);
    }

    // Audio updating, this will clear out any audio ids whose sources have stopped playing
    public void LateUpdate()
    {
        if (!_Paused)
        {
            // Music ids are kept while music is disabled so that re-enabling can restart them.
            if (isMusicEnabled())
            {
                updateMusic();
            }
            updateSfx();
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries not yet checked; duplicate entries of one
    /// id map to the same source and are dropped together.
    /// </summary>
    public void updateSfx()
    {
        for (int i = _SfxIdsPlaying.Count-1; i >= 0; i--)
        {
            AudioSource audioSrc = getAudioSourceFromId(_SfxIdsPlaying[i]);
            if (audioSrc == null || !audioSrc.isPlaying)
            {
                _SfxIdsPlaying.RemoveAt(i);
            }
        }
    }

    public void updateMusic()
    {
        for (int i = _MusicIdsPlaying.Count-1; i >= 0; i--)
        {
            AudioSource audioSrc = getAudioSourceFromId(_MusicIdsPlaying[i]);
            if (audioSrc == null || !audioSrc.isPlaying)
            {
                _MusicIdsPlaying.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Sets _Paused first so LateUpdate stops pruning; while paused, IsHeldForResume keeps paused
    /// music sources from being handed out for new sounds.
    /// </summary>
    public void PauseAllAudio()
    {
        _Paused = true;
        AudioSource audioSrc;
        for (int i = 0; i < _MusicIdsPlaying.Count; i++)
        {
            audioSrc = getAudioSourceFromId(_MusicIdsPlaying[i]);
            if (audioSrc != null)
            {
                audioSrc.Pause();
            }
        }
        for (int i = 0; i < _SfxIdsPlaying.Count; i++)
        {
            audioSrc = getAudioSourceFromId(_SfxIdsPlaying[i]);
            if (audioSrc != null)
            {
                audioSrc.Pause();
            }
        }
    }

    /// <summary>
    /// Play resumes a paused source from where it stopped. Ids added while paused are also played
    /// from here. Music ids kept while music is disabled stay stopped.
    /// </summary>
    public void ResumeAllAudio()
    {
        AudioSource audioSrc;
        for (int i = 0; i < _MusicIdsPlaying.Count; i++)
        {
            audioSrc = getAudioSourceFromId(_MusicIdsPlaying[i]);
            if (audioSrc != null && isMusicEnabled())
            {
                audioSrc.Play();
            }
        }
        for (int i = 0; i < _SfxIdsPlaying.Count; i++)
        {
            audioSrc = getAudioSourceFromId(_SfxIdsPlaying[i]);
            if (audioSrc != null)
            {
                audioSrc.Play();
            }
        }
        // Cleared last so pruning resumes only once the sources are playing again.
        _Paused = false;
    }

    /// <summary>
    /// Throws for an id the holder never added; returns null when the id's clip is null or no pool
    /// source holds it.
    /// </summary>
    public AudioSource getAudioSourceFromId(string id)
    {
        return getAudioSourceFromClip(_AudioHolder.getAudioClip(id));
    }

    /// <summary>
    /// Returns the first pool source whose clip matches, playing or not, because sources keep their
    /// clip after they stop.
    /// </summary>
    public AudioSource getAudioSourceFromClip(AudioClip audioClip)
    {
        if (audioClip != null)
        {
            AudioSource audioSource;

            for (int i = 0; i < _AudioSourcePool.Count; i++)
            {
                audioSource = _AudioSourcePool[i];
                if (audioSource.clip == audioClip)
                {
                    return audioSource;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the first source that is neither playing nor holding paused music; when none qualifies
    /// it logs and grows the pool by one permanent source.
    /// </summary>
    public AudioSource getFreeAudioSource()
    {
        AudioSource audioSource;

        for (int i = 0; i < _AudioSourcePool.Count; i++)
        {
            audioSource = _AudioSourcePool[i];
            if (!audioSource.isPlaying && !IsHeldForResume(audioSource))
            {
                return audioSource;
            }
        }
        Debug.LogError("WARNING: AudioManager audio source pool overflow! Consider increasing default audio pool size.");
        return InstantiateAudioSource();
    }

    /// <summary>
    /// Matters only while paused, when a paused music source reports isPlaying false and could
    /// otherwise be given a new clip; a source with no clip has never been used and is free.
    /// </summary>
    private bool IsHeldForResume(AudioSource audioSource)
    {
        if (!_Paused || audioSource.clip == null)
        {
            return false;
        }
        foreach (string musicId in _MusicIdsPlaying)
        {
            if (getAudioSourceFromId(musicId) == audioSource)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the component to this persistent GameObject, so new sources survive scene loads like
    /// the rest of the pool.
    /// </summary>
    private AudioSource InstantiateAudioSource()
    {
        AudioSource newAudioSource = gameObject.AddComponent<AudioSource>();
        _AudioSourcePool.Add(newAudioSource);
        Debug.Log("AudioManager: Creating new audio source, num sources: " + _AudioSourcePool.Count);
        return newAudioSource;
    }

    /// <summary>
    /// Counts list entries rather than sources, so each duplicate left by repeated PlaySfx calls
    /// for the same id adds one.
    /// </summary>
    public int GetNumSfxPlaying(string audioId)
    {
        int count = 0;
        for (int i = 0; i < _SfxIdsPlaying.Count; i++)
        {
            if(_SfxIdsPlaying[i] == audioId){
                count++;
            }
        }
        return count;
    }
}
