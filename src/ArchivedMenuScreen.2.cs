/*
 * Menu of archived tracks: Awake builds one button per _MenuData entry, labelled with its scene
 * id. Pressing a button stops music after the transition and loads that scene.
 * ReturnToCurrentTracks goes back to track select.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ArchivedMenuScreen : SMScreen
{
    public string _LevelId;
    public List<LevelData> _MenuData;
    public GameObject _ButtonPrefab;
    public GameObject _ButtonHolder;

	public override void Awake()
	{
		base.Awake();
        CreateMenu();
	}

    public void ReturnToCurrentTracks()
    {
        ScreenManager.GetInstance().ChangeScreen("ID_TRACK_SELECT", null);
    }

    public void TrackSelected(string levelSceneId)
    {
        AddPostTransitionAction(() => AudioManager.getInstance().StopAllMusic(true));
        ChangeScene(levelSceneId);
    }

    void CreateMenu()
    {
        for (var i = 0; i < _MenuData.Count; ++i)
        {
            var trackButton = Instantiate(_ButtonPrefab, new Vector3(0, 0, 0),
                                           new Quaternion(0, 0, 0, 0)) as GameObject;
            // SetParent keeps world position by default and can change scale, so the local scale
            // is reset to one right after.
            trackButton.transform.SetParent(_ButtonHolder.transform);
            trackButton.transform.localScale = new Vector3(1, 1, 1);
            var trackIdText = trackButton.GetComponentInChildren<Text>();
            var button = trackButton.GetComponent<Button>();
            // The id is copied into a local for each pass; a lambda that captured i would read the
            // loop's final value for every button.
            var trackID = _MenuData[i]._LevelSceneId;
            trackIdText.text = _MenuData[i]._LevelSceneId;
            button.onClick.AddListener(() => { TrackSelected(trackID); });
        }
        // Moves the holder back to its anchor once all buttons are added.
        _ButtonHolder.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }
}
