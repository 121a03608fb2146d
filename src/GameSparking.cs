/*
 * Runs a fixed sequence of GameSparks steps starting on the first frame. Start builds a queue of
 * actions. Each action either calls next directly or sends a request whose callback calls next, so
 * the steps run one after another. The queue logs the current user, connects with a Facebook
 * token, fetches account details, then logs the user again. Each response is logged under the name
 * of the step that sent it.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using RestClient;
using LitJson;
using Leaderboards;
using Facebook;
using System;

public class GameSparking : MonoBehaviour
{
	private const string levelId	= "1-4_1";
	private const int tier			= 1;
	private const string gameName	= "freeracing_internal";

	public bool _wipeData;
	public string _fbAccessToken;
	private bool _IsSetup;

	private List<System.Action> actionList;

	void Start () {
		Config.GAMENAME = gameName;
		Config.COUNTRY = "IE";
		this.actionList = new List<System.Action> ();
		// The first entry is next itself, so the first call from Update just advances to checkMe.
		this.actionList.Add (this.next);
		this.actionList.Add (this.checkMe);
		this.actionList.Add (this.fbAuth);
		this.actionList.Add (this.accReq);
		this.actionList.Add (this.checkMe);
	}

	void Update () {
		if (this._IsSetup) { return; }

		// With _wipeData set, the stored user id and token are cleared before any request is sent.
		if (this._wipeData) {
			GS.GSPlatform.UserId = string.Empty;
			GS.GSPlatform.AuthToken = string.Empty;
		}

		// Set before calling next so that the sequence starts only once.
		this._IsSetup = true;
		this.next ();
	}

	private void next() {
		if (0 < this.actionList.Count) {
			System.Action a = this.actionList [0];
			// Removed before it is invoked, so an action that calls next gets the following entry
			// rather than itself.
			this.actionList.Remove (a);
			a ();
		}
	}

	private void checkMe() {
		Debug.Log ("myId: " + GS.GSPlatform.UserId + ", authed: " + GS.Authenticated);
		this.next ();
	}

	private void aroundTime() {		
		Singleton<LeaderboardController>.Instance.AroundTimeLeaderboardQuery (levelId, tier, 100f, (IEnumerable<LeaderboardRow> rows) => {
		}, null);
		Singleton<LeaderboardController>.Instance.AroundTimeCountryLeaderboardQuery (levelId, tier, 100f, (IEnumerable<LeaderboardRow> rows) => {
		}, null);
	}



	private void devAuth() {
		this.doGSCall<AuthenticationResponse> (new DeviceAuthenticationRequest().Send);
	}
	
	private void accReq() {
		this.doGSCall<AccountDetailsResponse> (new AccountDetailsRequest().Send);
	}

	private void postLB() {
		this.doGSCall<LogEventResponse> (new LogEventRequest_postTime().Set_cognitoId("testyCogy").Set_game(gameName).Set_country("IE").Set_level(levelId).Set_carTier(1).Set_time(100).Send);
	}

	private void getLB() {
		this.doGSCall<LeaderboardDataResponse_levelTimeLeaderboard> (new SMLeaderboardDataRequest_levelTimeLeaderboard()
			.SetGameName (gameName)
			.SetLevelId (levelId)
			.SetCarTier (1)
			.SetEntryCount (10)
			.SetOffset (0)
			.Send, delegate(LeaderboardDataResponse_levelTimeLeaderboard response) {
			Debug.Log ("numRows: " + response.Data_levelTimeLeaderboard.Count());
		});
	}

	private void fbAuth() {
		this.doGSCall<AuthenticationResponse> (new FacebookConnectRequest ()
			.SetAccessToken (_fbAccessToken)
			.Send);
	}

	private void doGSCall<T>(System.Action<System.Action<T>> send) where T : GSTypedResponse {
		this.doGSCall<T> (send, null);
	}

	private void doGSCall<T>(System.Action<System.Action<T>> send, System.Action<T> onSuccess) where T : GSTypedResponse {
		// Frame 1 is the method that called this overload. When that is the one-argument doGSCall,
		// frame 2 is used instead, so the log names the step, e.g. fbAuth.
		System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame (1, true);
		if (frame.GetMethod ().Name == "doGSCall") {
			frame = new System.Diagnostics.StackFrame (2, true);
		}
		string caller = frame.GetMethod ().Name;
		string idBefore = GS.GSPlatform.UserId;
		// next runs in both the error and the success branch, so a failed request does not stall
		// the queue.
		send ((response) => {
			if (response.HasErrors) {
				Debug.Log (caller + ": " + response.Errors.JSON);
			} else {
				Debug.Log (caller + ": " + response.JSONString);
				string id = null;
				if (response is AuthenticationResponse) {
					id = ((AuthenticationResponse)((object)response)).UserId;				
				} else if (response is AccountDetailsResponse) {
					id = ((AccountDetailsResponse)((object)response)).UserId;
				}
				if (null != id) {
					// Compares the id captured before sending with the one in the reply; the log
					// also shows the platform's current UserId.
					if (idBefore != id) {
						Debug.Log (String.Format("id changed from \"{0}\" ({1}) to {2} ({3})", idBefore, idBefore.GetType(), id, GS.GSPlatform.UserId));
					} else {
						Debug.Log ("id: " + id);
					}
				}
				if (null != onSuccess) {
					onSuccess(response);
				}
			}
			next ();
		});
	}
}
