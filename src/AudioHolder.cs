/*
 * Maps fixed string ids to audio clips assigned in the inspector, building the dictionary once in
 * Awake from the serialized fields. Lookups by id go through getAudioClip, which AudioManager uses
 * to find, play and locate sources for clips. Another holder can be layered on top:
 * registerAudioHolder copies over each of its non-null clips for matching ids, and
 * deRegisterAudioHolder sets those same ids to null rather than bringing back the clips they had
 * before.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Contains all the associations between audio clips and ids, set in Unity inspector.
/// </summary>
public class AudioHolder : MonoBehaviour
{
    /// <summary>
    /// Each constant is both the id callers pass and the dictionary key; the values must stay
    /// distinct, because Awake adds every one with Dictionary.Add, which throws on a duplicate key.
    /// </summary>
    public const string ID_BUTTON_CLICK = "ID_BUTTON_CLICK";
    public const string ID_TRANSITION = "ID_TRANSITION";
    public const string ID_UPGRADE_PURCHASE = "ID_UPGRADE_PURCASE";
    public const string ID_COIN_PURCHASE = "ID_COIN_PURCHASE";
    public const string ID_CAR_PURCHASE = "ID_CAR_PURCHASE";
    public const string ID_RACE_BUTTON_CLICK = "ID_RACE_BUTTON_CLICK";
    public const string ID_INTRO_MUSIC = "ID_INTRO_MUSIC";
    public const string ID_PREGAME_MUSIC = "ID_PREGAME_MUSIC";
    public const string ID_TRACK_SELECTED = "ID_TRACK_SELECTED";
    public const string ID_AREA_UNLOCK = "ID_AREA_UNLOCK";
    public const string ID_AWARD_EARNED = "ID_AWARD_EARNED";
    public const string ID_DESTRUCTIBLE = "ID_DESTRUCTIBLE";
    public const string ID_COIN_COLLECT = "ID_COIN_COLLECT";
    public const string ID_YOU_WIN = "ID_YOU_WIN";
    public const string ID_YOU_LOSE = "ID_YOU_LOSE";
    public const string ID_COUNTDOWN_BEEP_LOW = "ID_COUNTDOWN_BEEP_LOW";
    public const string ID_COUNTDOWN_BEEP_HIGH = "ID_COUNTDOWN_BEEP_HIGH";
    public const string ID_INGAME_MUSIC = "ID_INGAME_MUSIC";
    public const string ID_CHECKPOINT_CROSS = "ID_CHECKPOINT_CROSS";
    public const string ID_GAME_OVER_COIN_BURST = "ID_GAME_OVER_COIN_BURST";
    public const string ID_GAME_OVER_COIN_TALLY_LOOP = "ID_GAME_OVER_COIN_TALLY_LOOP";
    public const string ID_GAME_OVER_COIN_TALLY_END = "ID_GAME_OVER_COIN_TALLY_END";
    public const string ID_CRASH = "ID_CRASH";
    public const string ID_SKID = "ID_SKID";
    public const string ID_SKID_SOFT = "ID_SKID_SOFT";
    public const string ID_ACCEL_IDLE = "ID_ACCEL_IDLE";
    public const string ID_ACCEL_LOW = "ID_ACCEL_LOW";
    public const string ID_ACCEL_HIGH = "ID_ACCEL_HIGH";
    public const string ID_GEAR_SWITCH = "ID_GEAR_SWITCH";
    public const string ID_OFFROAD = "ID_OFFROAD";
    public const string ID_MUCK = "ID_MUCK";
    public const string ID_WATER = "ID_WATER";
    public const string ID_WATER_IMPACT = "ID_WATER_IMPACT";
    public const string ID_ICE = "ID_ICE";
    public const string ID_ICE_SKID = "ID_ICE_SKID";
    public const string ID_OIL = "ID_OIL";
    public const string ID_OIL_SKID = "ID_OIL_SKID";

    /// <summary>
    /// Filled in Awake with every id constant exactly once; the value is null when the matching
    /// inspector slot is left empty, so looking up a known id never throws but can return null.
    /// </summary>
    private Dictionary<string, AudioClip> _AudioClips;

    /// <summary>
    /// Inspector slots are read only in Awake, so reassigning one at runtime does not change what
    /// getAudioClip returns.
    /// </summary>
    [Header("Global")]
    public AudioClip _ButtonClick;
    public AudioClip _Transition;
    public AudioClip _UpgradePurchased;
    public AudioClip _CoinPurchase;
    public AudioClip _CarPurchase;
    public AudioClip _RaceButtonClick;

    [Header("Pregame")]
    public AudioClip _IntroMusic;
    public AudioClip _PregameMusic;
    public AudioClip _TrackSelected;
    public AudioClip _AreaUnlock;
    public AudioClip _AwardEarned;

    [Header("Ingame")]
    public AudioClip _Destructible;
    public AudioClip _CoinCollect;
    public AudioClip _YouWin;
    public AudioClip _YouLose;
    public AudioClip _CountdownBeepLow;
    public AudioClip _CountdownBeepHigh;
    /// <summary>
    /// Stored under ID_INGAME_MUSIC, not under an id named after this field.
    /// </summary>
    public AudioClip _LevelTheme;
    public AudioClip _CheckpointCross;
    public AudioClip _GameOverCoinBurst;
    public AudioClip _GameOverCoinTallyLoop;
    public AudioClip _GameOverCoinTallyEnd;

    [Header("Car")]
    public AudioClip _Crash;
    public AudioClip _Skid;
    public AudioClip _SkidSoft;
    public AudioClip _AccelIdle;
    public AudioClip _AccelLow;
    public AudioClip _AccelHigh;
    public AudioClip _GearSwitch;

    [Header("Level")]
    public AudioClip _OffRoad;
    public AudioClip _Muck;
    public AudioClip _Water;
    public AudioClip _WaterImpact;
    public AudioClip _Ice;
    public AudioClip _IceSkid;
    public AudioClip _Oil;
    public AudioClip _OilSkid;

    /// <summary>
    /// Rebuilds the dictionary from scratch, so it must run before any lookup; the order of the
    /// AddAudio calls does not matter since each id is added once.
    /// </summary>
    private void Awake()
    {
        _AudioClips = new Dictionary<string, AudioClip>();
        AddAudio(ID_BUTTON_CLICK, _ButtonClick);
        AddAudio(ID_TRANSITION, _Transition);
        AddAudio(ID_COIN_PURCHASE, _CoinPurchase);
        AddAudio(ID_UPGRADE_PURCHASE, _UpgradePurchased);
        AddAudio(ID_CAR_PURCHASE, _CarPurchase);
        AddAudio(ID_RACE_BUTTON_CLICK, _RaceButtonClick);
        AddAudio(ID_INTRO_MUSIC, _IntroMusic);
        AddAudio(ID_PREGAME_MUSIC, _PregameMusic);
        AddAudio(ID_TRACK_SELECTED, _TrackSelected);
        AddAudio(ID_AREA_UNLOCK, _AreaUnlock);
        AddAudio(ID_AWARD_EARNED, _AwardEarned);
        AddAudio(ID_DESTRUCTIBLE, _Destructible);
        AddAudio(ID_COIN_COLLECT, _CoinCollect);
        AddAudio(ID_YOU_WIN, _YouWin);
        AddAudio(ID_YOU_LOSE, _YouLose);
        AddAudio(ID_COUNTDOWN_BEEP_LOW, _CountdownBeepLow);
        AddAudio(ID_COUNTDOWN_BEEP_HIGH, _CountdownBeepHigh);
        AddAudio(ID_INGAME_MUSIC, _LevelTheme);
        AddAudio(ID_CHECKPOINT_CROSS, _CheckpointCross);
        AddAudio(ID_GAME_OVER_COIN_BURST, _GameOverCoinBurst);
        AddAudio(ID_GAME_OVER_COIN_TALLY_LOOP, _GameOverCoinTallyLoop);
        AddAudio(ID_GAME_OVER_COIN_TALLY_END, _GameOverCoinTallyEnd);
        AddAudio(ID_CRASH, _Crash);
        AddAudio(ID_SKID, _Skid);
        AddAudio(ID_SKID_SOFT, _SkidSoft);
        AddAudio(ID_ACCEL_IDLE, _AccelIdle);
        AddAudio(ID_ACCEL_LOW, _AccelLow);
        AddAudio(ID_ACCEL_HIGH, _AccelHigh);
        AddAudio(ID_GEAR_SWITCH, _GearSwitch);
        AddAudio(ID_OFFROAD, _OffRoad);
        AddAudio(ID_MUCK, _Muck);
        AddAudio(ID_ICE, _Ice);
        AddAudio(ID_ICE_SKID, _IceSkid);
        AddAudio(ID_OIL, _Oil);
        AddAudio(ID_OIL_SKID, _OilSkid);
        AddAudio(ID_WATER, _Water);
        AddAudio(ID_WATER_IMPACT, _WaterImpact);
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the id is already present, so each id can be
    /// added only once per Awake.
    /// </summary>
    private void AddAudio(string id, AudioClip audio)
    {
        _AudioClips.Add(id, audio);
    }

    /// <summary>
    /// Plain indexer lookup: an id never added throws KeyNotFoundException, while a known id whose
    /// slot is empty or was deregistered returns null, which AudioManager checks before playing.
    /// </summary>
    public AudioClip getAudioClip(string id)
    {
        return _AudioClips[id];
    }

    /// <summary>
    /// Overrides clips for ids this holder knows with the other holder's non-null clips; ids the
    /// other holder leaves empty keep their current clip. Example: if the other holder fills only
    /// _Crash and _Skid, only ID_CRASH and ID_SKID change. The other holder's Awake must already
    /// have run, since its dictionary is read. AudioManager finds sources by matching clip, so a
    /// source still playing a replaced clip is no longer reached through its id.
    /// </summary>
    public void registerAudioHolder(AudioHolder holderToRegister)
    {
        AudioClip newClip;
        Dictionary<string, AudioClip> newAudioClips = new Dictionary<string, AudioClip>();
        foreach (string audioKey in _AudioClips.Keys)
        {
            newClip = holderToRegister.getAudioClip(audioKey);
            if (newClip != null)
            {
                newAudioClips.Add(audioKey, newClip);
            }
        }
        // Writes are gathered first and applied after the first loop, so _AudioClips is not
        // changed while its Keys collection is being enumerated.
        foreach (string audioKey in newAudioClips.Keys)
        {
            _AudioClips[audioKey] = newAudioClips[audioKey];
        }
    }

    /// <summary>
    /// For each id where the other holder supplies a non-null clip, this holder's entry is set to
    /// null; the key stays, and until another holder is registered those ids return null and
    /// AudioManager logs an error when asked to play them.
    /// </summary>
    public void deRegisterAudioHolder(AudioHolder holderToDeregister)
    {
        AudioClip newClip;
        // Keys are collected into a list so the null writes happen only after enumeration of
        // _AudioClips.Keys has finished.
        List<string> keysToRemove = new List<string>();
        foreach (string audioKey in _AudioClips.Keys)
        {
            newClip = holderToDeregister.getAudioClip(audioKey);
            if (newClip != null)
            {
                keysToRemove.Add(audioKey);
            }
        }
        foreach (string audioKey in keysToRemove)
        {
            _AudioClips[audioKey] = null;
        }
    }

}
