/*
 * Draws a two-row grid of buttons, each sending one kind of Flurry call: a plain event, an event
 * with parameters, a timed event, or the end of a timed event. Every event name is tagged with the
 * running platform's name, and pressing Escape quits.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlurryAnalyticsTest : MonoBehaviour {

	/// <summary>
	/// Three buttons with 10-unit margins and gaps fit across the shorter screen side; for example,
	/// 720 px gives (720 - 40) / 3 ≈ 226.7 per button. The screen size is read once, when the
	/// component is created.
	/// </summary>
	private float _buttonWidth = (Mathf.Min (Screen.height,Screen.width) - 40f) / 3f;
	private float _buttonHeight = 60f;

	private void OnGUI()
	{
		// Appended to every event name so that events from each platform stay apart, e.g.
		// TEST_EVENT_TIMED_Android.
		string postFix = Application.platform.ToString ();

		// Log Event
		if(GUI.Button(new Rect(10f, 100f, _buttonWidth, _buttonHeight), "Log Event"))
		{
			FlurryAnalytics.Instance().LogEvent("TEST_EVENT_NO_PARAMS_" + postFix);
		}

		if(GUI.Button(new Rect(20f + _buttonWidth, 100f, _buttonWidth, _buttonHeight), "Log Event\n(With params)"))
		{
			var testParams = new Dictionary<string, string>();
			testParams.Add("key0", "val0");
			testParams.Add("key1", "val1");
			testParams.Add("key2", "val2");
			FlurryAnalytics.Instance().LogEvent("TEST_EVENT_WITH_PARAMS_" + postFix, testParams, false);
		}

		if(GUI.Button(new Rect(30f + _buttonWidth * 2f, 100f, _buttonWidth, _buttonHeight), "Log Timed Event"))
		{
			FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + postFix);
		}

		if(GUI.Button(new Rect(10f, 200f, _buttonWidth, _buttonHeight), "Log Timed Event\n(With params)"))
		{
			var testParams = new Dictionary<string, string>();
			testParams.Add("key0", "val0");
			testParams.Add("key1", "val1");
			testParams.Add("key2", "val2");
			FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + postFix, testParams);
		}

		if(GUI.Button(new Rect(20f + _buttonWidth, 200f, _buttonWidth, _buttonHeight), "End Timed Event"))
		{
			// Uses the same name as the Log Timed Event buttons, so it closes the event those
			// buttons opened.
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_" + postFix);
		}

		if(GUI.Button(new Rect(30f + _buttonWidth * 2f, 200f, _buttonWidth, _buttonHeight), "End Timed Event\n(With params)"))
		{
			var testParams = new Dictionary<string, string>();
			testParams.Add("end_key0", "end_val0");
			testParams.Add("end_key1", "end_val1");
			testParams.Add("end_key2", "end_val2");
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_" + postFix, testParams);
		}
	}
	
	void Update()
	{
		//Quit game if escape key is pressed
		if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Application.Quit has no effect inside the Editor.
				Application.Quit();
			}
	}
}
