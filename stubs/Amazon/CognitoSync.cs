// Stand-in for the AWS SDK for Unity's Cognito Sync manager: datasets of key/value records kept per
// identity in aws/cognitosync/<identity>/<dataset>.json (the cloud copy). A Dataset keeps its local copy in
// memory; Synchronize pushes the local changes, pulls the rest and raises OnSyncSuccess, OnSyncFailure,
// or OnSyncConflict when a changed record was also changed in the cloud since it was read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Newtonsoft.Json;

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig : ClientConfig
    {
    }
}

namespace Amazon.CognitoSync.SyncManager
{
    public class CognitoSyncManager
    {
        private readonly CognitoAWSCredentials _credentials;

        public CognitoSyncManager(CognitoAWSCredentials credentials, AmazonCognitoSyncConfig config)
        {
            // The config is ignored in this stub, while the SDK uses it to build its sync client;
            // records here come only from the local files under the data folder.
            _credentials = credentials;
        }

        public Dataset OpenOrCreateDataset(string datasetName)
        {
            return new Dataset(datasetName, _credentials);
        }
    }

    public class Record
    {
        public string Key { get; private set; }
        public string Value { get; private set; }
        public long SyncCount { get; private set; }
        public bool IsModified { get; private set; }

        public Record(string key, string value, long syncCount, bool isModified)
        {
            Key = key;
            Value = value;
            SyncCount = syncCount;
            IsModified = isModified;
        }
    }

    public class SyncConflict
    {
        public string Key { get; private set; }
        public Record RemoteRecord { get; private set; }
        public Record LocalRecord { get; private set; }

        public SyncConflict(Record remoteRecord, Record localRecord)
        {
            Key = remoteRecord.Key;
            RemoteRecord = remoteRecord;
            LocalRecord = localRecord;
        }

        public Record ResolveWithRemoteRecord()
        {
            return new Record(Key, RemoteRecord.Value, RemoteRecord.SyncCount, false);
        }
    }

    public class SyncSuccessEvent : EventArgs
    {
        public List<Record> UpdatedRecords { get; private set; }

        public SyncSuccessEvent(List<Record> updatedRecords) { UpdatedRecords = updatedRecords; }
    }

    public class SyncFailureEvent : EventArgs
    {
        public Exception Exception { get; private set; }

        public SyncFailureEvent(Exception exception) { Exception = exception; }
    }

    public class DatasetMetadata
    {
        public string DatasetName { get; internal set; }

        public override string ToString() { return DatasetName; }
    }

    public class Dataset
    {
        public delegate bool SyncConflictDelegate(Dataset dataset, List<SyncConflict> conflicts);
        public delegate bool DatasetMergedDelegate(Dataset dataset, List<string> datasetNames);
        public delegate bool DatasetDeletedDelegate(Dataset dataset);

        public event EventHandler<SyncSuccessEvent> OnSyncSuccess;
        public event EventHandler<SyncFailureEvent> OnSyncFailure;
        public SyncConflictDelegate OnSyncConflict;
        /// <summary>
        /// OnDatasetMerged and OnDatasetDeleted are never raised in this stub, while the SDK raises
        /// them when a sync finds merged or deleted datasets.
        /// </summary>
        public DatasetMergedDelegate OnDatasetMerged;
        public DatasetDeletedDelegate OnDatasetDeleted;

        private const int MAX_CONFLICT_RETRIES = 3;

        private readonly CognitoAWSCredentials _credentials;
        private readonly DatasetMetadata _metadata;
        private string _identityId;
        /// <summary>
        /// Changes made by Put live only in this in-memory copy until a sync writes them to the
        /// cloud file, so they are lost with the Dataset and are not seen by another Dataset opened
        /// under the same name; the SDK keeps its local copy in storage that persists on the
        /// device.
        /// </summary>
        private Dictionary<string, Record> _local = new Dictionary<string, Record>();

        internal Dataset(string datasetName, CognitoAWSCredentials credentials)
        {
            _metadata = new DatasetMetadata { DatasetName = datasetName };
            _credentials = credentials;
        }

        public DatasetMetadata Metadata { get { return _metadata; } }

        /// <summary>The local copy belongs to the identity in use; a new identity starts from its cloud copy.</summary>
        private Dictionary<string, Record> Local
        {
            get
            {
                string identityId = _credentials.CachedIdentityId;
                if (identityId != _identityId)
                {
                    _identityId = identityId;
                    _local = identityId == null ? new Dictionary<string, Record>() : ReadCloud();
                }
                return _local;
            }
        }

        private string CloudPath { get { return UnityInitializer.DataPath("cognitosync", _identityId, _metadata.DatasetName + ".json"); } }

        private Dictionary<string, Record> ReadCloud()
        {
            return File.Exists(CloudPath)
                ? JsonConvert.DeserializeObject<List<Record>>(File.ReadAllText(CloudPath)).ToDictionary(r => r.Key)
                : new Dictionary<string, Record>();
        }

        public string Get(string key)
        {
            Record record;
            return Local.TryGetValue(key, out record) ? record.Value : null;
        }

        public void Put(string key, string value)
        {
            Record record;
            long syncCount = Local.TryGetValue(key, out record) ? record.SyncCount : 0;
            Local[key] = new Record(key, value, syncCount, true);
        }

        public void Resolve(List<Record> remoteRecords)
        {
            foreach (Record record in remoteRecords)
            {
                Local[record.Key] = record;
            }
        }

        public void Synchronize()
        {
            UnityInitializer.Post(() => SynchronizeSync());
        }

        /// <summary>Synchronizes now, on the calling thread.</summary>
        public void SynchronizeSync()
        {
            for (int attempt = 0; ; attempt++)
            {
                Dictionary<string, Record> local = Local;
                if (_identityId == null)
                {
                    Fail(new AmazonServiceException("No identity to synchronize"));
                    return;
                }
                Dictionary<string, Record> cloud = ReadCloud();
                List<SyncConflict> conflicts = new List<SyncConflict>();
                foreach (Record mine in local.Values.Where(r => r.IsModified))
                {
                    Record theirs;
                    if (cloud.TryGetValue(mine.Key, out theirs) && theirs.SyncCount != mine.SyncCount && theirs.Value != mine.Value)
                    {
                        conflicts.Add(new SyncConflict(theirs, mine));
                    }
                }
                if (conflicts.Count > 0)
                {
                    if (attempt < MAX_CONFLICT_RETRIES && OnSyncConflict != null && OnSyncConflict(this, conflicts))
                    {
                        continue;
                    }
                    Fail(new AmazonServiceException("Sync conflict on " + string.Join(", ", conflicts.Select(c => c.Key).ToArray())));
                    return;
                }

                List<Record> updated = new List<Record>();
                foreach (Record mine in local.Values.Where(r => r.IsModified).ToList())
                {
                    Record theirs;
                    long syncCount = cloud.TryGetValue(mine.Key, out theirs) ? theirs.SyncCount + 1 : 1;
                    cloud[mine.Key] = local[mine.Key] = new Record(mine.Key, mine.Value, syncCount, false);
                }
                foreach (Record theirs in cloud.Values)
                {
                    Record mine;
                    if (!local.TryGetValue(theirs.Key, out mine) || mine.SyncCount != theirs.SyncCount)
                    {
                        local[theirs.Key] = theirs;
                        updated.Add(theirs);
                    }
                }
                File.WriteAllText(CloudPath, JsonConvert.SerializeObject(cloud.Values.ToList(), Formatting.Indented));
                if (OnSyncSuccess != null) OnSyncSuccess(this, new SyncSuccessEvent(updated));
                return;
            }
        }

        private void Fail(Exception e)
        {
            if (OnSyncFailure != null) OnSyncFailure(this, new SyncFailureEvent(e));
        }
    }
}
