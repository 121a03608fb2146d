using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelnoRo;
using UnityEngine;

/**
 * This loads ghosts from a url, and saves and loads ghosts on the device locally
 */
namespace WelnoRo{
	public class SMGhostLoader : Singleton<SMGhostLoader> { 

		private SMGhostLoader() {}
		
		private const string CUSTOM_EXT = ".gst";

	    private readonly Dictionary<string, SMGhostStruct> _ghosts = new Dictionary<string, SMGhostStruct>();

		/*
		 *loads ghosts from a url, and lets you define callbacks for asynchronous loading
		 */
		public void loadGhost(LeaderboardRow row, bool localOnly, Action<Ghost> callback = null, bool keepAfterLoad = true) {
		    loadGhost(row._CognitoId, row._LevelId, row._CarTier, row._Time, localOnly, callback, keepAfterLoad);
		}

		public void loadGhost(string userId, string _levelId, int carTier, long time, bool localOnly, Action<Ghost> callback = null, bool keepAfterLoad = true) {
            string levelId = GetLeaderboardId(_levelId, carTier);

		    string ghostHashKey = GhostMeta.GetLocalPath(userId, levelId, time);
            bool keyExists = _ghosts.ContainsKey(ghostHashKey);
            
            if (!keyExists) {
	            _ghosts.Add(ghostHashKey, new SMGhostStruct());
            }

		    SMGhostStruct ghostWrapper = _ghosts[ghostHashKey];
            ghostWrapper.keepAfterLoad = keepAfterLoad;

		    if (callback != null) {
			    ghostWrapper.loadedEvent += callback;
		    }

		    if (ghostWrapper.loadedGhost != null) {   // if we already loaded the ghost
					// send the ghost, but don't delete the ghost after it has loaded
					_deliverGhost(ghostHashKey, ghostWrapper.loadedGhost);
			}
			else if (!keyExists) {
					// cache our callback to be called when we have our ghost loaded
					_loadGhost (userId, levelId, time, localOnly, keepAfterLoad);
			}
		}

		public Ghost getGhost(string userId, string _levelId, int carTier, long time, bool keepAfterLoad = true) {
            string levelId = GetLeaderboardId(_levelId, carTier);
			string ghostHashKey = GhostMeta.GetLocalPath(userId, levelId, time);
			Ghost localGhost = null;
			if (_ghosts.ContainsKey(ghostHashKey)) {
                _ghosts[ghostHashKey].keepAfterLoad = keepAfterLoad;
				localGhost = _ghosts[ghostHashKey].loadedGhost;
				if (!keepAfterLoad && localGhost != null)
					_ghosts.Remove (ghostHashKey);
			}
			Debug.Log (String.Format ("ghost '{0}' - for level {1}", localGhost, levelId));
			return localGhost;
		}

		private void _loadGhost(string userId, string levelId, long time, bool localOnly, bool keepAfterLoad) {
            GhostMeta gm = new GhostMeta {_UserId = userId, _Time = time};
			string getLocalPath = gm.getLocalPath (levelId, null);
			
			bool isLocalGhost = HaveGhostLocally(getLocalPath);
			
			// if we are forcing to find the ghost only on disk, then just send back a null object
			// OR if the ghost by this user is already locally saved
            
			if (localOnly || isLocalGhost) {
				if (!isLocalGhost)  // get ghost that was never saved
					_deliverGhost (gm.getLocalPath (levelId, null), null);
				else { // we know the file exists
					Action<object> fileLoadedCallback = _ghost => {
						Ghost ghost = (Ghost) _ghost;
						if (localOnly || ghost != null) {
							_deliverGhost (gm.getLocalPath (levelId, null), ghost);
						} else {
							base.StartCoroutine (getGhostFromWWW (gm, levelId));
						}
					};
					Singleton<SMFileLoader>.Instance.loadFile(GhostName(getLocalPath), fileLoadedCallback, keepAfterLoad);
				}
			}
			else
				base.StartCoroutine (getGhostFromWWW (gm, levelId));
		}

		private void _deliverGhost(string key, Ghost ghost) {
				// when done loading the buffer, send it along, so we can load the ghost, etc
				SMGhostStruct ghostWrapper = _ghosts [key];

				Debug.Log (String.Format ("delivering ghost \"{0}\" for level {1}", ghost, key));

				ghostWrapper.invoke (ghost);

				Debug.Log (String.Format ("Successfully delivered ghost for level \"{0}\"", key));

                if (ghostWrapper.keepAfterLoad && ghost != null) return;
                
				ghostWrapper = null;
				ghost = null;
				
				_ghosts.Remove(key);
		}

		private IEnumerator getGhostFromWWW(GhostMeta gm, string levelId) {

		    string url =
		        $"http://ghosts.example/{GhostName(gm.getRemotePath(levelId))}";
	        var www = new WWW(url);
			yield return www;

			try {
				Ghost ghost = (Ghost)SMUtils.DeserializeFromByteArray (www.bytes);
				_deliverGhost (gm.getLocalPath (levelId, null), ghost);
			} catch(System.Runtime.Serialization.SerializationException e) {
				_deliverGhost (gm.getLocalPath (levelId, null), null);
				Debug.Log ("COULD NOT DESRIALIZE GHOST FILE. COULD BE OLD FILE FORMAT");
				Debug.Log (e.ToString());
			}
			
		}

		public void SaveGhost(string levelId, int carTier, Ghost ghost, GhostMeta gm, bool upload, Action<bool> callback){
            string leaderboardId = GetLeaderboardId(levelId, carTier);
            saveGhost(gm.getLocalPath(leaderboardId, "me"), gm.getRemotePath(leaderboardId), ghost, upload, callback, levelId);
		}
		
		public void SaveGhost(string path, Ghost ghost, Action<bool> callback) {
			saveGhost(path, path, ghost, true, callback);
		}

		private void saveGhost(string localPath, string remotePath, Ghost ghost, bool upload, Action<bool> callback, string levelId = null) {
			base.StartCoroutine (_saveGhost (localPath, remotePath, ghost, upload, callback, levelId));
		}

        private IEnumerator _saveGhost(string localPath, string remotePath, Ghost ghost, bool upload, Action<bool> callback, string levelId = null) {
			yield return null;

			string filePath = GhostName(localPath);

			// if the file is not local, save the file to the device
			if (!HaveGhostLocally(localPath)) 
				SMFileLoader.saveObject (filePath, ghost);

			// upload file to amazon
			if (upload) {
				try {
                    Action<bool> onUploadFinished = success => {
                        if (success) {
                            Debug.Log($"{filePath} uploaded successfully.");
                        }
                           
                        callback.Invoke(success);
                    };

					Singleton<NetworkController>.Instance.RunUnderTimeout(ConfigFramework.GLOBAL_TIMEOUT_SECS, onFinishedWrapper => {
                        Singleton<AWSBridge>.Instance.uploadToS3(filePath, GhostName(remotePath), onFinishedWrapper);
                    }, onUploadFinished, () => {
					    callback.Invoke(false);
				    });
				}
				catch (Exception e) {
					Debug.LogException(e);
					callback.Invoke(false); // didn't save
				}
			}
			else {
				callback.Invoke(false); // didn't save
			}
		}
		
		public static void deleteGhost(string path) {
			SMFileLoader.deleteObject (GhostName(path));
		}
		
		public static void deleteGhost(string levelId, int carTier, GhostMeta gm) {
			// if it is a local ghost -> delete it
		    if (gm._UserId == AWSBridge.userId()) {
		        SMFileLoader.deleteObject(GhostName(gm.getLocalPath(GetLeaderboardId(levelId, carTier), "me")));
		    }
		    
			// if we have it locally -> delete it
			SMFileLoader.deleteObject (GhostName(gm.getLocalPath(GetLeaderboardId(levelId, carTier), null)));
		}
        
		// wipes ghosts on device, useful for testing the redownloading of ghosts from your device
		public void wipeGhosts(){
			DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath);
			FileInfo[] files = di.GetFiles("*" + CUSTOM_EXT);

            foreach (FileInfo file in files) {
				file.Delete ();
			}
		}		

		// static definition to be re-usable anywhere. This checks to see if we already have the ghost locally
		public static bool HaveGhostLocally(string fileName) {
            return SMFileLoader.HaveFileLocally(GhostName (fileName));
		}
		
		// static path creation to be reusable anywhere
		public static string GetSaveDataPath(string filePath) {
			return SMFileLoader.GetSaveDataPath(GhostName(filePath));
		}

		public static string GhostName(string filePath) {
		    return $"{filePath}{CUSTOM_EXT}";
        }
		
		public static string GetLeaderboardId(string levelId, int carTier) {
		    return string.Join(".", new[]{levelId, "tier" , carTier.ToString()});
		}
	}

/**
 * 
 * A structure to let us control when the callbacks are called. We do this only once we know the ghost has loaded
 * 
 */
	public class SMGhostStruct {
		public Ghost loadedGhost = null;
	    public bool keepAfterLoad = false;
		public event Action<Ghost> loadedEvent = null;

		public void invoke(Ghost ghost) {
		    loadedGhost = ghost;
			
			if (loadedEvent != null) {
				loadedEvent (loadedGhost);
				loadedEvent = null; // let it be garbage collected -> a call back that is only called once for the immediate object
			}
		}
	}
}
