/*
 * Tracks the logged-in Facebook user in the static me and known users in the shared friends map,
 * filling names and picture URLs from Graph API responses. Login creates me, whose /me query
 * finishes asynchronously and then stores it in friends; queryFriends and queryIds add users from
 * list or id lookups without replacing existing entries. Pictures download through a coroutine,
 * and callbacks waiting for one are queued on the user's event and run once when the texture
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook;

/// user data is partitioned into three parts:
/// NAME, GENDER, AGE, LOCALE     -> permanent profile info
/// PIC_URL                       -> temporary
/// PICTURE                       -> temporary
public class FacebookUser {
    public static FacebookUser me { get; private set; }
    public static Dictionary<string, FacebookUser> friends { get; private set; }

    public string id { get; private set; }
    public string name { get; private set; }
    public string gender { get; private set; }
    public string picUrl { get; private set; }
    public Texture2D texture { get; private set; }

    public event Action<Texture2D> afterPictureLoadedEvent;

    /// <summary>
    /// With no user data, the fields are filled later by an asynchronous /me request whose callback
    /// stores this user in friends, which Login creates right after this constructor returns; with
    /// data given, only name and picture URL are set now.
    /// </summary>
    public FacebookUser(string id, Dictionary<string, object> user = null) {
        this.id = id;
        if (null == user) {
            FB.API("/me?fields=name,gender,locale,picture.width(128).height(128)", HttpMethod.GET, fbResult => {
                var res = SMUtils.DeserializeToDictionary(fbResult.Text);
                this.name = res["name"] as string;
                this.gender = res["gender"] as string;
                this.setPicUrl(this, res);
                friends[id] = this;
            });
        } else {
            this.name = user["name"] as string;
            this.setPicUrl(this, user);
        }
    }

    #region ME_FRIENDS

    private string meQueryString = "/v2.0/me?fields=id,name,friends.limit(100).fields(name,id,picture.width(128).height(128))";

    public static void Refresh() {
        if (Singleton<SMFacebook>.Instance.IsLoggedIn()) {
            Login();
        } else {
            Logout();
        }
    }
	public static void Login() {
		// Login is skipped when me already exists; the friends map is kept across logins.
		if (IsLoggedIn()) return;
		me = new FacebookUser(FB.UserId);
		friends = friends ?? new Dictionary<string, FacebookUser>();
	}
    public static void Logout() {
        me = null;
    }
    public static bool IsLoggedIn() {
        return null != me;
    }

    private void setPicUrl(FacebookUser user, Dictionary<string, object> result, bool loadPicture = false) {
        // Reads picture.data.url, the shape returned for the picture field requested in the
        // queries; a missing key throws KeyNotFoundException.
        user.picUrl = ((result["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>)["url"] as string;
    }

    #endregion ME_FRIENDS

    #region PICTURES

    /// <summary>
    /// Looks up me or a known friend by id; a cached texture is returned at once, otherwise the
    /// callback waits on that user's event while the picture downloads, and unknown ids are
    /// ignored.
    /// </summary>
    public void LoadPicture(string id, Action<Texture2D> callback) {
		var user = null as FacebookUser;
		if (id == FacebookUser.me.id) {
			user = FacebookUser.me;
		} else {
			friends.TryGetValue(id, out user);
		}
		if (null != user && null == user.texture) {
			user.afterPictureLoadedEvent += callback;
			user.loadPicture();
		} else if (null != user) {
			callback(user.texture);
		}
	}

	public void loadPicture() {
		AppManager.getInstance().StartCoroutine(this.LoadPictureEnumerator(this.picUrl));
	}

	private System.Collections.IEnumerator LoadPictureEnumerator(string url) {
		var www = new WWW(url);
		// Yielding the request suspends the coroutine until the download finishes.
		yield return www;
		this.texture = www.texture;
		www.Dispose();

		// run all registered callbacks
		if (null != this.afterPictureLoadedEvent) {
			this.afterPictureLoadedEvent(this.texture);
			// Clearing the event makes each queued callback run only once.
			this.afterPictureLoadedEvent = null; // clear out all the delegates
		}
	}

	#endregion PICTURES

	#region FRIENDS

	private void callCallback(Action<bool> callback) {
        if (null != callback) {
            // Always reports true.
            callback(true);
        }
    }

	public void queryIds(IEnumerable<string> ids, Action<bool> callback) {
		// Drops ids already in friends; for example, ids 1, 2 and 3 with 2 known request only
		// "?ids=1,3", and when none remain the callback fires without a request.
		ids = ids.Except(FacebookUser.friends.Keys).ToList();

		if (0 == ids.Count()) {
			this.callCallback(callback);
		} else {
			FB.API("/v2.0/?ids="+string.Join(",", ids.ToArray())+"&fields=name,picture.width(128).height(128)", HttpMethod.GET, fbResult => {
				foreach (var kvp in SMUtils.DeserializeToDictionary(fbResult.Text)) {
					this.addNewUser(kvp.Value, kvp.Key);
				}
				this.callCallback(callback);
			});
		}
	}

	public void queryFriends(Action<bool> callback) {
		// The query asks for at most 100 friends, so later friends are not added.
		FB.API(meQueryString, HttpMethod.GET, fbResult => {
			Util.Log("APICallback");
			if (null != fbResult.Error) {
				Util.LogError(fbResult.Error);
				// On error the callback is invoked with false.
				if (null != callback) callback(false);
				return;
			}
			foreach (var friend in (SMUtils.DeserializeToDictionary(fbResult.Text)["friends"] as Dictionary<string, object>)["data"] as List<object>) {
				this.addNewUser(friend);
			}
			this.callCallback(callback);
		});
	}

	private void addNewUser(object _user, string id = null) {
		var user = _user as Dictionary<string, object>;
		// Batch lookups pass the id as the response key, while friend-list entries carry it in
		// their "id" field.
		id = id ?? user["id"] as string;
		if (!FacebookUser.friends.ContainsKey(id)) {
			FacebookUser.friends[id] = new FacebookUser(id, user);
		} else {
			// user exists in friend list
		}
	}

	#endregion FRIENDS
}
