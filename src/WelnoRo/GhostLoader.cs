/*
 * Loads, caches and saves recorded ghost runs as ".gst" files, reading local storage first and
 * otherwise downloading. Requests are keyed by the local path built from user, level and time, and
 * one SMGhostStruct per key gathers callbacks until _deliverGhost fires them with the result. An
 * entry is dropped after delivery when keepAfterLoad is false or the result is null, so a failed
 * load is retried on the next request. Saving writes a local file and can upload it under a
 * tier-specific remote path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace WelnoRo
{
    public class SMGhostLoader : Singleton<SMGhostLoader>
    {
        private const string CUSTOM_EXT = ".gst";

        /// <summary>
        /// The car tier is not part of the key, so requests differing only in tier share one entry.
        /// </summary>
        private readonly Dictionary<string, SMGhostStruct> _ghosts = new Dictionary<string, SMGhostStruct>();

        private SMGhostLoader()
        {
        }

        public void loadGhost(LeaderboardRow row, bool localOnly, Action<Ghost> callback = null, bool keepAfterLoad = true) 
        {
            loadGhost(row._CognitoId, row._LevelId, row._CarTier, row._Time, localOnly, callback, keepAfterLoad);
        }

        public void loadGhost(string userId, string levelId, long time, bool localOnly, Action<Ghost> callback = null, bool keepAfterLoad = true)
        {
            loadGhost(userId, levelId, 0, time, localOnly, callback, keepAfterLoad);
        }

        /// <summary>
        /// Each call overwrites the entry's keepAfterLoad. A loaded ghost is delivered at once; a
        /// new key starts a load; an existing key with no ghost means a load is in flight, so the
        /// callback just joins the waiting ones.
        /// </summary>
        public void loadGhost(string userId, string levelId, int carTier, long time, bool localOnly, Action<Ghost> callback = null, bool keepAfterLoad = true)
        {
            string key = GhostMeta.GetLocalPath(userId, levelId, time);
            bool keyExist = _ghosts.ContainsKey(key);
            if (!keyExist)
            {
                _ghosts.Add(key, new SMGhostStruct());
            }

            SMGhostStruct ghost = _ghosts[key];
            ghost.keepAfterLoad = keepAfterLoad;

            if (callback != null)
            {
                ghost.loadedEvent += callback;
            }

            if (ghost.loadedGhost != null)
            {
                _deliverGhost(key, ghost.loadedGhost);
            }
            else if (!keyExist)
            {
                _loadGhost(userId, levelId, carTier, time, localOnly, keepAfterLoad);
            }
        }

        /// <summary>
        /// Synchronous lookup that never starts a load: null until something is delivered, and with
        /// keepAfterLoad false a loaded entry is removed once returned.
        /// </summary>
        public Ghost getGhost(string userId, string _levelId, int carTier, long time, bool keepAfterLoad = true)
        {
            var key = GhostMeta.GetLocalPath(userId, _levelId, time);
            Ghost ghost = null;
            if (_ghosts.ContainsKey(key))
            {
                _ghosts[key].keepAfterLoad = keepAfterLoad;
                ghost = _ghosts[key].loadedGhost;
                if (!keepAfterLoad && ghost != null)
                {
                    _ghosts.Remove(key);
                }
            }
            Debug.Log(string.Format("ghost '{0}' - for level {1}", ghost, key));
            return ghost;
        }

        /// <summary>
        /// With localOnly and no file, null is delivered. A local file that loads as null falls
        /// back to download unless localOnly is set.
        /// </summary>
        private void _loadGhost(string userId, string levelId, int carTier, long time, bool localOnly, bool keepAfterLoad)
        {
            GhostMeta gm = new GhostMeta { _UserId = userId, _Time = time };

            string localPath = gm.getLocalPath(levelId);
            bool existsLocally = HaveGhostLocally(localPath);

            if (localOnly || existsLocally)
            {
                if (!existsLocally)
                {
                        _deliverGhost(gm.getLocalPath(levelId), null);
                }
                else
                {
                    Action<object> loadedFile = (object _ghost) =>
                    {
                        Ghost ghost = (Ghost)_ghost;
                        if (localOnly || ghost != null)
                        {
                            _deliverGhost(gm.getLocalPath(levelId), ghost);
                        }
                        else
                        {
                            StartCoroutine(getGhostFromWWW(gm, levelId, carTier));
                        }
                    };

                    SMFileLoader.Instance.loadFile(GhostName(localPath), loadedFile, keepAfterLoad);
                }
            }
            else
            {
                StartCoroutine(getGhostFromWWW(gm, levelId, carTier));
            }
        }

        private void _deliverGhost(string key, Ghost ghost)
        {
            // invoke stores the ghost and clears the listeners, so each waiting callback runs
            // once.
            var _ghost = _ghosts[key];

            Debug.Log(string.Format("delivering ghost \"{0}\" for level {1}", ghost, key));

            _ghost.invoke(ghost);

            Debug.Log(string.Format("Successfully delivered ghost for level \"{0}\"", key));

            if (!_ghost.keepAfterLoad || ghost == null)
            {
                _ghost = null;
                ghost = null;
                _ghosts.Remove(key);
            }
        }

        /// <summary>
        /// The remote name adds the tier, e.g. level "L1" tier 2 becomes "L1.tier.2", but delivery
        /// uses the untiered local key loadGhost registered. Only deserialization errors are caught
        /// and delivered as null.
        /// </summary>
        IEnumerator getGhostFromWWW(GhostMeta gm, string levelId, int carTier)
        {
            var tieredLevelId = string.Format("{0}.tier.{1}", levelId, carTier);

            string url = string.Format("https://ghosts.example/{0}", GhostName(gm.getRemotePath(tieredLevelId)));

            var www = new WWW(url);
            yield return www;
            try
            {
                Ghost ghost = (Ghost)SMUtils.DeserializeFromByteArray(www.bytes);
                _deliverGhost(gm.getLocalPath(levelId), ghost);
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                _deliverGhost(gm.getLocalPath(levelId), null);
                Debug.Log("COULD NOT DESRIALIZE GHOST FILE. COULD BE OLD FILE FORMAT");
                Debug.Log(www.error);
                Debug.Log(e.ToString());
            }
        }

        public void SaveGhost(string levelId, int carTier, Ghost ghost, GhostMeta gm, bool upload, Action<bool> callback)
        {
            
            var tieredLevelId = string.Format("{0}.tier.{1}", levelId, carTier);

            saveGhost(
                gm.getLocalPath(levelId, "me"), gm.getRemotePath(tieredLevelId),
                ghost, upload, callback
            );
        }

        /// <summary>
        /// Uses one path for both the local file and the upload, and always uploads.
        /// </summary>
        public void SaveGhost(string path, Ghost ghost, Action<bool> callback)
        {
            saveGhost(path, path, ghost, true, callback);
        }

        private void saveGhost(string localPath, string remotePath, Ghost ghost, bool upload, Action<bool> callback)
        {
            StartCoroutine(_saveGhost(localPath, remotePath, ghost, upload, callback));
        }

        /// <summary>
        /// Waits one frame, then writes the local file only if none exists, so an existing ghost
        /// there is kept. The callback gets false when no upload is asked for, or when it fails or
        /// exceeds GLOBAL_TIMEOUT_SECS, so false alone does not mean the local write failed.
        /// </summary>
        IEnumerator _saveGhost(string localPath, string remotePath, Ghost ghost, bool upload, Action<bool> callback)
        {
            yield return null;
            string filePath = GhostName(localPath);
            if (!HaveGhostLocally(localPath)){
                SMFileLoader.saveObject(filePath, ghost);
            }
            if (upload)
            {                
      
                try 
                {
                    Action<bool> onUploadFinished = (bool success) =>
                    {
                        if (success)
                        {
                            Debug.Log(string.Format("{0} uploaded successfully.", filePath));
                        }
                        callback(success);
                    };
                    NetworkController.Instance.RunUnderTimeout<bool>(ConfigFramework.GLOBAL_TIMEOUT_SECS, 
                        (Action<bool> onFinishedWrapper) => { AWSBridge.Instance.uploadToS3 (filePath, GhostName (remotePath), onFinishedWrapper); }, 
                        (bool success) => { onUploadFinished(success); },
                        () => { callback(false); }
                        );
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    callback(false);
                }
            }
            else{
                callback(false);
            }
        }

        public static void deleteGhost(string path)
        {
            SMFileLoader.deleteObject(GhostName(path));
        }

        /// <summary>
        /// The "me" copy is deleted only when the meta's user id matches AWSBridge.userId(); the
        /// plain local copy is always deleted.
        /// </summary>
        public static void deleteGhost(string levelId, GhostMeta gm)
        {
            if (gm._UserId == AWSBridge.userId())
            {
                SMFileLoader.deleteObject(GhostName(gm.getLocalPath(levelId, "me")));
            }
            SMFileLoader.deleteObject(GhostName(gm.getLocalPath(levelId)));
        }

        /// <summary>
        /// Deletes ".gst" files directly in persistentDataPath; without a search option GetFiles
        /// skips subdirectories. The in-memory cache is left as it is.
        /// </summary>
        public void wipeGhosts()
        {
            var di = new System.IO.DirectoryInfo(Application.persistentDataPath);
            var fis = di.GetFiles("*" + CUSTOM_EXT);

            foreach (var fi in fis)
            {
                fi.Delete();
            }
        }

        public static bool HaveGhostLocally(string fileName)
        {
            return SMFileLoader.HaveFileLocally(GhostName(fileName));
        }

        public static string GetSaveDataPath(string filePath)
        {
            return SMFileLoader.GetSaveDataPath(GhostName(filePath));
        }

        /// <summary>
        /// Appends the extension, e.g. "a/b" becomes "a/b.gst"; the other helpers take paths
        /// without it and pass them through here.
        /// </summary>
        public static string GhostName(string filePath)
        {
            return string.Format("{0}{1}", filePath, CUSTOM_EXT);
        }
    }

    /// <summary>
    /// Per-key load state: the delivered ghost, whether to keep it cached, and the callbacks
    /// waiting for it.
    /// </summary>
    public class SMGhostStruct
    {
        public Ghost loadedGhost = null;
        public bool keepAfterLoad = false;
        public event Action<Ghost> loadedEvent;

        public void invoke(Ghost ghost)
        {
            loadedGhost = ghost;

            if (loadedEvent != null)
            {
                loadedEvent(loadedGhost);
                loadedEvent = null;
            }
        }

    }
}
