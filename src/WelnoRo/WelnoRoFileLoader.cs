/*
 * Loads binary-serialized objects from Unity's persistent data folder in a coroutine and hands
 * them to callbacks, while static helpers save, delete and look up the same files. The singleton
 * keeps one SMFileStruct per requested path, so repeated requests share a single read and a single
 * callback list. _deliverFile runs the callbacks and then either caches the object or drops the
 * entry.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace WelnoRo  {
    public class SMFileLoader : Singleton<SMFileLoader>  {
        private readonly Dictionary<string, SMFileStruct> _files = new Dictionary<string, SMFileStruct>();

        SMFileLoader()
        {

        }

        private static readonly BinaryFormatter _bf = new BinaryFormatter();

        private void Awake() {
            // Runs in Awake so the variable is set before any load starts.
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        public void loadFile(string filePath, Action<object> callback, bool keepAfterLoad) {

            // A key already present means a read is pending or a kept object is cached; later
            // calls then only add their callback.
            bool alreadyLoading = _files.ContainsKey(filePath);
            if (!alreadyLoading)
                _files.Add(filePath, new SMFileStruct());

            SMFileStruct fileStruct = _files[filePath];

            // The most recent caller decides whether the result is kept, replacing earlier
            // requests' choices.
            fileStruct.keepAfterLoad = keepAfterLoad;

            if (callback != null )
                fileStruct.loadedEvent += callback;

            // A cached object is delivered right away, which runs every pending callback and may
            // remove the entry.
            if ( fileStruct.loadedObject != null ) {
                _deliverFile(filePath, fileStruct.loadedObject);
            }
            else if (!alreadyLoading) {
                StartCoroutine(_loadFile(filePath));
            }
        }

        private IEnumerator _loadFile(string filePath) {
            // Waiting one frame means a fresh load never calls its callback from inside loadFile.
            yield return null;

            var obj = (object)null;
            string fullPath = GetSaveDataPath(filePath);
            try {

                Debug.Log(string.Format("trying to load {0}", fullPath));
                using (var file = File.Open(fullPath, FileMode.Open)) {
                    obj = _bf.Deserialize(file);
                    Debug.Log(string.Format("Successfully loaded, and deserialised {0}", obj));
                }
            }
            catch (SerializationException se) {
                Debug.LogException(se);
                //DataError, destroy local data (sends back for new data, but doesn't backup any local changes. So should avoid changing this file ever).
                File.Delete(fullPath);
            }
            catch (Exception e) {
                Debug.LogException(e);
            }
            // Runs even after a failure, so callers get null and the entry is removed, letting a
            // later request read the file again.
            _deliverFile(filePath, obj);


        }

        private void _deliverFile(string filePath, object obj) {
            var fileStruct = _files[filePath];
            fileStruct.invoke(obj);

            // With keepAfterLoad true and a loaded object, the entry stays, and later loadFile
            // calls get the cached object without a read.
            if (!fileStruct.keepAfterLoad || obj == null) {
                fileStruct = null;
                obj = null;
                _files.Remove(filePath);
            }
        }


        /// <summary>
        /// Save an object to file, will override, but not delete anything.
        /// </summary>
        /// <param name="path">E.g profileName/playerData</param>
        /// <param name="obj"></param>
        public static void saveObject(string path, object obj) {
            // A null object is skipped without writing anything.
            if (obj == null) return;

            try {
                var persistentPath = GetSaveDataPath(path);
                
                ensureDir(persistentPath);
                // File.Create truncates any existing file before serializing.
                using (var file = File.Create(persistentPath)) {
                    _bf.Serialize(file, obj);
                }

            }
            catch (Exception e) {
                Debug.LogException(e);
            }
        }

        public static void deleteObject(string path)
        {
            try
            {
                string persistentPath = GetSaveDataPath(path);
       
                Debug.Log(string.Format("deleting path {0}", persistentPath));
                new FileInfo(persistentPath).Delete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void ensureDir(string filePath) {
            // Keeps everything before the last '/', so ".../profileName/playerData" gives
            // ".../profileName".
            var dir = filePath.Substring(0, filePath.LastIndexOf('/'));
            
            if (!Directory.Exists(dir)) {
                Debug.Log(string.Format("creating directory {0}", dir));
                Directory.CreateDirectory(dir);
            }
        }
       
        /// <summary>
        /// Gets the full path of a save file, with the provided filename. No extension required.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetSaveDataPath(string filePath)
        {
            // ':' is not usable in file names on several platforms.
            var cleanPath = filePath.Replace(":","-");
            // For example, "profile:1/data" becomes "profile-1/data" under persistentDataPath.
            return Path.Combine(Application.persistentDataPath, cleanPath);
        }

        public static bool HaveFileLocally(string fileName)
        {
            var filePath = GetSaveDataPath(fileName);
            var hasFile = File.Exists(filePath);
            return hasFile;
        }
    }

    /// <summary>
    /// Holds one path's callbacks and result; invoke stores the object, then calls and clears the
    /// subscribers.
    /// </summary>
    public class SMFileStruct {
        public bool keepAfterLoad;
        public object loadedObject;
        public event Action<object> loadedEvent;

        public void invoke(object obj) {
            loadedObject = obj;
            if (loadedEvent != null) {
                loadedEvent(loadedObject);
                // Clearing after the call means each callback runs once, and a later delivery
                // reaches only callbacks added since.
                loadedEvent = null;
            }
        }
    }
}
