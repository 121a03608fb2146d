/*
 * Persists the instance fields of a subclass to PlayerPrefs by reflection, one string key per
 * field name, storing strings raw and serializing other values through SMUtils. readClientData
 * fills fields from an AWS Cognito Sync dataset when shouldReadFromCloud allows, and otherwise
 * from PlayerPrefs, then releases callbacks queued through OnSync. writeClientData stores every
 * field and calls Save, which batches the PlayerPrefs flush into ten-second windows. A separate
 * dataset save pushes changed PlayerPrefs strings to the cloud dataset, at most once a minute
 * unless forced or requested by shouldWriteToCloud.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Reflection;
using System.Collections;

using UnityEngine;
using Amazon;
using Amazon.CognitoSync.SyncManager;

#region Saveable Abstract Base Class

public class Saveable
{
    /// <summary>
    /// Optional per-field tag; iterFields hands it to its callback, and it is null for untagged
    /// fields.
    /// </summary>
    protected class SaveThis : Attribute
    {
        public string saveAs;
        public string moveFrom;
        public SaveThis(string saveAs = null, string moveFrom = null)
        {
            this.saveAs = saveAs;
            this.moveFrom = moveFrom;
        }
    }

    protected class ComparisonPair<T>
    {
        public T local;
        public T remote;
    }

    #region Extending Reflection
    #region Reflection Constants
    const BindingFlags WANTED_FLAGS = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
    #endregion

    #region Public interface
    protected System.Reflection.FieldInfo GetFieldInfo(System.Reflection.MemberInfo mi)
    {
        return this.GetFieldInfo(mi.Name);
    }

    protected System.Reflection.FieldInfo GetFieldInfo(string name)
    {
        return this.GetType().GetField(name, WANTED_FLAGS);
    }

    protected object GetFieldValue(System.Reflection.MemberInfo mi)
    {
        return this.GetFieldValue(mi.Name);
    }

    protected object GetFieldValue(string name)
    {
        // Throws NullReferenceException when no instance field with that name exists on the
        // runtime type.
        return this.GetFieldInfo(name).GetValue(this);
    }

    protected MemberInfo GetMemberInfo<TModel, TItem>(TModel model, System.Linq.Expressions.Expression<Func<TModel, TItem>> expr)
    {
        // The expression body must be a member access such as m => m._Field, or the cast throws;
        // model only serves to infer the type.
        return  ((MemberExpression)expr.Body).Member;
    }

    protected System.Reflection.FieldInfo GetFieldInfo<TModel, TItem>(TModel model, System.Linq.Expressions.Expression<Func<TModel, TItem>> expr)
    {
        return this.GetFieldInfo(GetMemberInfo(model, expr).Name);
    }

    protected ComparisonPair<T> GetComparisonPair<T>(System.Reflection.FieldInfo fi, bool local)
    {
        // local picks which side holds the PlayerPrefs value: true puts it in local and the cloud
        // value in remote, false swaps them. A missing side is null, so T must accept null
        // whenever a side can be missing.
        if (local)
        {
            return new ComparisonPair<T>
            {
                local = (T)(GetObject(fi)),
                remote = (T)(GetObjectFromCloud(fi)),
            };
        }
        else
        {
            return new ComparisonPair<T>
            {
                local = (T)(GetObjectFromCloud(fi)),
                remote = (T)(GetObject(fi)),
            };
        }
    }
    #endregion
    #endregion

    #region Outward-facing Vars

    /// <summary>
    /// Ten seconds is the PlayerPrefs flush window; one minute is the least gap between cloud saves
    /// and also names the key holding the last cloud save time; two minutes backdates that time
    /// when none is stored.
    /// </summary>
    private TimeSpan TEN_SECONDS = TimeSpan.FromSeconds(10);
    private TimeSpan ONE_MINUTE = TimeSpan.FromMinutes(1);
    private TimeSpan TWO_MINUTE = TimeSpan.FromMinutes(2);

    /// <summary>
    /// Holds callbacks queued by OnSync while not in sync; it is cleared after each broadcast, so
    /// each callback runs once.
    /// </summary>
    private event Action OnSynced;

    [DontSave]
    protected bool _InSync;
    #endregion

    #region Private Field Datastructures
    readonly IEnumerable<FieldInfo> _fields;
    [DontSave]
    protected bool _Inited;
    Dataset _dataset;
    #endregion

    #region Inheritence boilerplate

    protected Saveable()
    {
        // Captures the fields of the runtime type plus those of its immediate base type, so
        // private fields of the class just above are included; fields higher up are covered only
        // if inherited and non-private.
        _fields = GetType().GetFields(WANTED_FLAGS).Concat(GetType().BaseType.GetFields(WANTED_FLAGS));
    }

    public virtual void init()
    {
        readClientData();
    }

    public void refreshFromCloud()
    {
        if (this.shouldReadFromCloud())
        {
            _InSync = false;

            // Writes the current values to PlayerPrefs first, so fields with no cloud value fall
            // back to them on the following read.
            writeClientData();

            readClientData();

            OnRefreshedFromCloud();

            // Broadcasts again so _InSync ends true even when an override of afterReadClientData
            // skips the base broadcast.
            broadcastAfterSync();
        }
    }

    protected virtual void OnRefreshedFromCloud()
    {

    }

    protected virtual void writeClientData()
    {
        iterFields((fi, val, st) =>
            {
                writeClientKey(fi.Name, val);
            }
        );

        Save();
    }

    protected void readClientData()
    {
        // Until afterReadClientData broadcasts, OnSync queues callbacks instead of running them.
        _InSync = false;

        bool readFromCloud = false;
        try
        {
            readFromCloud = shouldReadFromCloud();
        }
        catch (Exception e)
        {
            // A failure while deciding on a cloud read is logged and treated as no cloud read.
            Debug.LogException(e);
        }

        UnityEngine.Debug.Log("should read from cloud " + readFromCloud);

        iterFields((fi, was, st) =>
            {
                //cloud
                object cloudValue = null;
                if (readFromCloud)
                    cloudValue = GetObjectFromCloud(fi);

                //local through attribute
                object prefValue = null;
                // The cloud value wins when it exists; otherwise PlayerPrefs is tried, then the
                // field's current value, then its type default.
                if (cloudValue == null)
                    prefValue = readClientKey(fi.Name, fi.FieldType, was);

                //set eventually
                setValue(fi, cloudValue ?? prefValue);
            }
        );

        if (readFromCloud)
            afterReadFromCloud();

        afterReadClientData();
    }

    protected virtual void afterReadFromCloud() { }

    protected virtual void afterReadClientData()
    {
        this.broadcastAfterSync();
    }

    protected void broadcastAfterSync()
    {
        // Callbacks run through SMUtils.TryCatch, then the queue is dropped so each runs once;
        // _InSync is set after them.
        if (OnSynced != null)
        {
            SMUtils.TryCatch(OnSynced);
            OnSynced = null;
        }

        _InSync = true;
    }

    public void OnSync(Action callback)
    {
        // Runs at once when already in sync, otherwise waits for the next broadcast.
        if (_InSync)
        {
            SMUtils.TryCatch(callback);
        }
        else
        {
            OnSynced += callback;
        }
    }
    #endregion

    #region Internal functionality
    #region Bookkeeping
    void setValue (FieldInfo fi, object o)
    {
        fi.SetValue(this, o);
    }

    SaveThis getSaveAttribute(FieldInfo fi)
    {
        // Matches the exact SaveThis type, so subclasses of it are not found; returns the first
        // match, or null when there is none.
        foreach (object attr in fi.GetCustomAttributes(true) .Where(ca => ca.GetType()==typeof(SaveThis)))
        {
            return (SaveThis)attr;
        }

        return null;
    }

    protected virtual bool shouldReadFromCloud()
    {
        return false;
    }

    protected virtual bool shouldWriteToCloud()
    {
        return false;
    }

    protected void iterFields(Action<FieldInfo, object, SaveThis> callback)
    {
        foreach (var fi in _fields)
        {
            // Skips fields marked DontSave and the backing field of any field-like event, which
            // shares the event's name.
            if (fi.GetCustomAttributes(false).Any(o => typeof(DontSaveAttribute) == o.GetType()))
                continue;

            if (this.GetType().GetEvent(fi.Name, WANTED_FLAGS) != null)
                continue;

            callback(fi, fi.GetValue(this), getSaveAttribute(fi));
        }
        return;
    }

    protected void wipeFields()
    {
        iterFields((fi, was, attr) =>{
            // Resets each saved field, for example an int to 0, a bool to false and a string to
            // null.
            setValue(fi, createDefaultType(fi.FieldType));
        });
    }
    #endregion

    #region Undo/Redo/Repeat Restrictions

    protected object readClientKey(string key, Type type, object defaultValue)
    {
        // Order: the stored PlayerPrefs value, then the given default, then the type default.
        return GetObject(key, type) ?? defaultValue ?? createDefaultType(type);
    }

    protected object createDefaultType(Type type)
    {
        // A Nullable field is defaulted by its underlying type, so an int? becomes 0 rather than
        // null.
        if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Nullable<>)))
        {
            type = Nullable.GetUnderlyingType(type);
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Byte:
            case TypeCode.Decimal:
            case TypeCode.Double:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
            case TypeCode.SByte:
            case TypeCode.Single:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
                // Every numeric type code yields a boxed Int32 zero, not a value of the field's
                // own numeric type.
                return 0;
            case TypeCode.String:
                return null;
            default:
                // Covers bool, char, DateTime, other structs and reference types with a
                // parameterless constructor; bool gives false.
                return Activator.CreateInstance(type);
        }
    }

    public void SetObject(string key, object val)
    {
        string data = null;

        if (val != null)
        {
            // Strings are stored as they are so they read back without deserializing; everything
            // else goes through SMUtils serialization.
            data = (typeof(string) == (val.GetType()))
                ? (string)val
                : SMUtils.SerializeToString(val);    
        }

        PlayerPrefs.SetString(key, data);
    }

    public void ClearObject(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    #endregion

    #region Read/Write code
    public string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    protected void writeClientKey(string key, object value)
    {
        SetObject(key, value);
    }

    public object GetObject(FieldInfo fi)
    {
        // Reads the PlayerPrefs string under the field name, which is the key writeClientKey used.
        return _GetObject(GetString(fi.Name), fi.FieldType);
    }

    public object GetObjectFromCloud(FieldInfo fi)
    {
        try
        {
            // Any failure, including a missing dataset, yields null, so readClientData falls back
            // to PlayerPrefs.
            var set = getDataset();
            if (set != null)
            {
                return _GetObject(set.Get(fi.Name), fi.FieldType);
            }
        }
        catch (Exception)
        {

        }

        return null;
    }

    public object GetObject(string key, Type type)
    {
        return _GetObject(GetString(key), type);
    }

    public object GetObjectFromCloud(string key, Type type)
    {
        // Expects getDataset to return a dataset; unlike the FieldInfo overload, errors are not
        // caught here.
        return _GetObject(getDataset().Get(key), type);
    }

    object _GetObject(string s, Type type)
    {
        try
        {
            if (typeof(string) == (type))
            {
                // An empty or missing stored string reads as null for string fields, letting
                // callers fall back to defaults.
                return (string.IsNullOrEmpty(s))
                    ? null
                    : s;
            }

            return SMUtils.DeserializeFromString(s, type);
        }
        catch (Exception e)
        {
            // Deserialization errors are logged and turned into null, which callers treat as no
            // stored value.
            Debug.LogException(e);
            return null;
        }
    }
    #endregion
    #endregion

    #region Save To Cloud Related Code
    private string CacheTimeKey(TimeSpan ts)
    {
        // Example: for a type named Foo and ten seconds the key is Foo::NextSaveTime::00:00:10.
        return string.Format(this.GetType().Name + "::NextSaveTime::{0}", ts);
    }

    private DateTime NextSaveTime()
    {
        var key = CacheTimeKey(TEN_SECONDS);
        // When no deadline is stored, one ten seconds from now is created and stored, which opens
        // a new flush window.
        var grabbed = GetObject(key, typeof (DateTime)) as DateTime?;

        if (!grabbed.HasValue)
        {
            DateTime x = DateTime.UtcNow.Add(TEN_SECONDS);
            grabbed = x;
            SetObject(key, grabbed);
        }

        return grabbed.Value;
    }
    
    /// <summary>
    /// True while a SaveCoroutine is waiting, so repeated Save calls start at most one.
    /// </summary>
    bool _In_Coroutine = false;

    public void Save(bool force = false)
    {
        var now = DateTime.UtcNow;
        var next = NextSaveTime();

        try
        {
            // Example: a write at t=0 opens a window ending at t=10 and starts the coroutine;
            // writes at t=3 and t=6 only update keys; the coroutine's Save near t=10 to t=12
            // flushes them and deletes the deadline, so the next write opens a new window.
            if (force || now > next)
            {
                PlayerPrefs.DeleteKey(CacheTimeKey(TEN_SECONDS));
                PlayerPrefs.Save();
                // Clearing the flag also ends the wait of any running coroutine early.
                _In_Coroutine = false;
            }
            else if (!_In_Coroutine)
            {
                _In_Coroutine = true;
                AppManager.getInstance().StartCoroutine(SaveCoroutine(next));
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public IEnumerator SaveCoroutine(DateTime next)
    {
        // Polls every two seconds instead of waiting out the full gap, so clearing _In_Coroutine
        // stops it promptly.
        while (_In_Coroutine && DateTime.UtcNow < next)
        {
            yield return new WaitForSeconds(2);
        }   
     
        Save ();
    }


    private DateTime LastSaveTime()
    {
        var key = CacheTimeKey(ONE_MINUTE);
        var grabbed = GetObject(key, typeof(DateTime)) as DateTime?;

        if (!grabbed.HasValue)
        {
            // With no stored time, a time two minutes back is stored, so the first dataset save
            // passes the one-minute gap check.
            DateTime x = DateTime.UtcNow.Add(-TWO_MINUTE);
            grabbed = x;
            SetObject(key, grabbed);
        }

        return grabbed.Value;
    }

    internal void __SaveDataset_ONLY_USE_IF_YOU_KNOW_WHAT_YOURE_DOING(bool force, bool fromSuspend = false)
    {
        bool saving;

        var last = LastSaveTime();
        var now = DateTime.UtcNow;
        var diff = now - last;

        var updates = new Dictionary<string, string>();

        {
            // Pushes to the cloud only with a dataset, a connection and a logged-in user, and then
            // only if forced, requested by shouldWriteToCloud, the clock ran backwards, or at
            // least a minute has passed since the stored save time. Example: a last save at 00:00
            // and now at 00:00:45 give 45 seconds, which holds back an unforced save.
            saving = getDataset() != null
                     && SMUtils.hasInternetConnection()
                     && SocialHelper.getInstance().IsLoggedIn()
                     && (
                            force
                          || shouldWriteToCloud()
                          || (diff.TotalSeconds < 0)
                          || diff >= ONE_MINUTE
                        );

            if (saving)
            {
                // The save time is stamped before syncing so another call within the minute is
                // held back; a later failure clears it.
                SetObject(CacheTimeKey(ONE_MINUTE), now);

                iterFields((fi, was, st) =>
                    {
                        var key = fi.Name;
                        // Only keys present in PlayerPrefs whose string differs from the dataset
                        // value are sent; with no differences nothing is synced.
                        if (PlayerPrefs.HasKey(key))
                        {
                            var prefsValue = PlayerPrefs.GetString(key);
                            var cloudValue = getDataset().Get(key);

                            if (prefsValue != cloudValue)
                            {
                                updates[key] = prefsValue;
                            }
                        }
                    }
                );

                saving = 0 < updates.Count;
            }
        }

        {
            // Logs every input to the decision as label and value pairs.
            _log("saving", saving, 
                 "dataset", getDataset(),
                 "has network connection", SMUtils.hasInternetConnection(),
                 "logged in", SocialHelper.getInstance().IsLoggedIn(),
                 "updates", string.Join(", ", updates.Select(kv => kv.Key + ": " + kv.Value).ToArray()),
                 "shouldWriteToCloud", shouldWriteToCloud(),
                 "force", force,
                 "last", last,
                 "now", now,
                 "diff", diff,
                 "diff.TotalSeconds", diff.TotalSeconds);
        }

        if (saving)
        {
            foreach (var kv in updates)
            {
                getDataset().Put(kv.Key, kv.Value);
            }

            if (fromSuspend)
            {
                try
                {
                    // The flag is set only around the blocking SynchronizeSync call and is reset
                    // on both the success and failure paths.
                    UnityInitializer._forceOnThread = true;
                    getDataset().SynchronizeSync();
                    UnityInitializer._forceOnThread = false;
                    SetObject(CacheTimeKey(ONE_MINUTE), DateTime.UtcNow);
                }
                catch (Exception e)
                {
                    UnityInitializer._forceOnThread = false;
                    // Clearing the stamp makes LastSaveTime fall back to two minutes ago, so the
                    // next call may retry at once.
                    ClearObject(CacheTimeKey(ONE_MINUTE));
                    Debug.LogException(e);
                }
            }
            else
            {
                EventHandler<SyncSuccessEvent> afterSync = null;
                EventHandler<SyncFailureEvent> afterFail = null;
                // These handlers unsubscribe themselves on the first outcome, so each call's
                // bookkeeping runs once; they sit alongside the permanent logging handlers from
                // getDataset.
                Action unsubscribe = () =>
                    {
                        getDataset().OnSyncSuccess -= afterSync;
                        getDataset().OnSyncFailure -= afterFail;
                    };

                afterSync = (sender, e) =>
                    {
                        unsubscribe();
                        SetObject(CacheTimeKey(ONE_MINUTE), DateTime.UtcNow);
                    };

                afterFail = (sender, e) =>
                    {
                        unsubscribe();
                        ClearObject(CacheTimeKey(ONE_MINUTE));
                    };

                getDataset().OnSyncSuccess += afterSync;
                getDataset().OnSyncFailure += afterFail;

                getDataset().Synchronize();
            }
        }
    }

    void _log(params object[] bits)
    {
        string logger = string.Empty;
        // Arguments are label and value pairs; an odd count makes the last step read past the
        // array and throw.
        for (int i = 0; i < bits.Count(); i += 2)
        {
            logger += bits[i] + ": " + bits[i + 1] + ", ";
        }

        UnityEngine.Debug.Log(logger);
    }

    protected Dataset getDataset()
    {
        if (_dataset == null)
        {
            // Opened per runtime type; a null result is not cached, so each later call tries
            // again.
            _dataset = AWSBridge.Instance.OpenOrCreateDataset(this.GetType());

            if (_dataset == null)
            {
                return null;
            }

            // Handlers are attached once, when the dataset is first opened.
            _dataset.OnSyncSuccess += HandleSyncSuccess;
            _dataset.OnSyncFailure += HandleSyncFailure;
            _dataset.OnSyncConflict = HandleSyncConflict;
            _dataset.OnDatasetMerged = HandleDatasetMerged;
            _dataset.OnDatasetDeleted = HandleDatasetDeleted;
        }

        return _dataset;
    }

    private bool HandleDatasetDeleted(Dataset dataset)
    {
        Debug.Log(dataset.Metadata.DatasetName + " Dataset has been deleted");
        return true;
    }

    /// <summary>
    /// Handles when more than one datasets are merged into the local dataset
    /// </summary>
    public bool HandleDatasetMerged(Dataset dataset, List<string> datasetNames)
    {
        Debug.Log(dataset + " Dataset needs merge");
        return true;
    }

    /// <summary>
    /// Handles the sync conflict.
    /// </summary>
    private bool HandleSyncConflict(Dataset dataset, List<SyncConflict> conflicts)
    {
        Debug.Log("OnSyncConflict");
        List<Record> resolvedRecords = new List<Record>();

        // Every conflict is resolved by keeping the remote record, so cloud data overwrites local
        // edits for those keys.
        foreach (SyncConflict conflict in conflicts)
        {
            // Take remote version.
            resolvedRecords.Add(conflict.ResolveWithRemoteRecord());
        }
        // Resolves the conflicts in local storage.
        dataset.Resolve(resolvedRecords);

        // On return true the synchronize request will be retried.
        return true;
    }

    /// <summary>
    /// Handles the sync success.
    /// </summary>
    private void HandleSyncSuccess(object sender, SyncSuccessEvent e)
    {
        Dataset set = sender as Dataset;

        // Metadata may be null here, so the log falls back to a plain message.
        if (set.Metadata != null)
        {
            Debug.Log("Successfully synced for dataset: " + set.Metadata);
        }
        else
        {
            Debug.Log("Successfully synced for dataset");
        }
    }

    /// <summary>
    /// Handles the sync failure.
    /// </summary>
    private void HandleSyncFailure(object sender, SyncFailureEvent e)
    {
        Dataset dataStorage = sender as Dataset;
        Debug.Log("Syncing to CognitoSync Cloud failed for dataset : " + dataStorage.Metadata.DatasetName);
        Debug.LogException(e.Exception);
    }
    #endregion
}
#endregion
