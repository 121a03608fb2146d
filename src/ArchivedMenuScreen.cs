/*
 * Builds one button per _MenuData entry when the screen wakes, each labelled with its level scene
 * id. Pressing a button loads that scene and stops all music once the transition ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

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
		ScreenManager.GetInstance().ChangeScreen( "ID_TRACK_SELECT", null );
	}

	public void TrackSelected( string levelSceneId )
	{
		AddPostTransitionAction(() => 
		{
			AudioManager.getInstance().StopAllMusic(true);
		});

		// The stop-music action is queued before the scene change so it runs after the transition.
		ChangeScene( levelSceneId, true, true, false );
	}


	void CreateMenu()
	{
		for( int i = 0; i < _MenuData.Count; ++i )
		{
			GameObject go = GameObject.Instantiate( _ButtonPrefab, new Vector3( 0, 0, 0 ) , new Quaternion( 0, 0, 0, 0) ) as GameObject;
			go.transform.SetParent( _ButtonHolder.transform );
			go.transform.localScale = new Vector3(1,1,1);
			Text txt = go.GetComponentInChildren<Text>();
			Button btn = go.GetComponent<Button>();
			// Copied into a local so each listener keeps its own id rather than sharing the loop
			// variable.
			string trackID = _MenuData[i]._LevelSceneId;
			txt.text = _MenuData[i]._LevelSceneId;
			btn.onClick.AddListener( () =>
			{
				TrackSelected( trackID );
			} );
		}
		// Resets the holder to its anchor so the list starts at its first button.
		_ButtonHolder.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;	
	}

}
