// Stand-in for the AWS SDK for Unity's Cognito Identity: CognitoAWSCredentials and
// AmazonCognitoIdentityClient over a local identity pool. The pool's identities and which login
// (provider and token) is linked to which identity are kept in aws/cognito_identity.json; the identity
// this device last used is kept per pool in aws/cognito/<pool>.identity, as the SDK caches it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.CognitoIdentity.Model;
using Amazon.Runtime;
using Amazon.SecurityToken;
using Newtonsoft.Json;

namespace Amazon.CognitoIdentity
{
    public class AmazonCognitoIdentityConfig : ClientConfig
    {
    }

    public class AmazonCognitoIdentityResult<T>
    {
        public T Response { get; internal set; }
        public Exception Exception { get; internal set; }
    }

    public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

    /// <summary>
    /// The identity pool's side: which identities exist and which login is linked to which. A login
    /// is its provider and token (the sign-in stand-ins give each local user a fixed token).
    /// </summary>
    internal class IdentityPool
    {
        public Dictionary<string, string> Identities = new Dictionary<string, string>(); // identity -> pool
        public Dictionary<string, string> Logins = new Dictionary<string, string>();     // pool provider token -> identity

        private static string FilePath { get { return UnityInitializer.DataPath("cognito_identity.json"); } }

        public static IdentityPool Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<IdentityPool>(File.ReadAllText(FilePath)) : new IdentityPool();
        }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        public static string LoginKey(string poolId, string provider, string token)
        {
            return poolId + " " + provider + " " + token;
        }

        /// <summary>
        /// GetId: the identity the logins belong to, linking the logins not yet linked. With no login
        /// linked anywhere, the cached identity is used (or a new one made) unless it is already an
        /// authenticated one, which needs one of its own logins.
        /// </summary>
        public static string GetId(string poolId, string region, string cachedId, Dictionary<string, string> logins)
        {
            IdentityPool pool = Load();
            List<string> keys = logins.Select(kv => LoginKey(poolId, kv.Key, kv.Value)).ToList();
            List<string> owners = keys.Where(pool.Logins.ContainsKey).Select(k => pool.Logins[k]).Distinct().ToList();
            if (owners.Count > 1)
            {
                throw new ResourceConflictException("Cannot merge these identities.");
            }
            string identityId = owners.FirstOrDefault();
            if (identityId == null)
            {
                if (cachedId != null && pool.Identities.ContainsKey(cachedId))
                {
                    if (pool.Logins.ContainsValue(cachedId))
                    {
                        throw new NotAuthorizedException("Logins don't match. Please include at least one valid login for this identity or identity pool.");
                    }
                    identityId = cachedId;
                }
                else
                {
                    identityId = region + ":" + Guid.NewGuid();
                    pool.Identities[identityId] = poolId;
                }
            }
            foreach (string key in keys)
            {
                pool.Logins[key] = identityId;
            }
            pool.Save();
            return identityId;
        }
    }

    public class CognitoAWSCredentials : RefreshingAWSCredentials
    {
        private readonly string _identityPoolId;
        private readonly RegionEndpoint _region;
        private readonly Dictionary<string, string> _logins = new Dictionary<string, string>();

        public CognitoAWSCredentials(string accountId, string identityPoolId, string unAuthRoleArn, string authRoleArn,
            AmazonCognitoIdentityClient cibClient, AmazonSecurityTokenServiceClient stsClient)
            : this(identityPoolId, cibClient.Region)
        {
        }

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            _identityPoolId = identityPoolId;
            _region = region ?? RegionEndpoint.USEast1;
        }

        private string CachePath { get { return UnityInitializer.DataPath("cognito", _identityPoolId + ".identity"); } }

        /// <summary>The identity this device last used in this pool, or null.</summary>
        internal string CachedIdentityId
        {
            get { return File.Exists(CachePath) ? File.ReadAllText(CachePath) : null; }
            set { if (value == null) File.Delete(CachePath); else File.WriteAllText(CachePath, value); }
        }

        public int LoginsCount { get { return _logins.Count; } }

        public IEnumerator<KeyValuePair<string, string>> CurrentLogins { get { return _logins.ToList().GetEnumerator(); } }

        /// <summary>Whether a login for the provider is set; with a token, whether it is that token.</summary>
        public bool HasLogin(string providerName, string token)
        {
            string current;
            return _logins.TryGetValue(providerName, out current) && (token == null || token == current);
        }

        public void AddLogin(string providerName, string token)
        {
            _logins[providerName] = token;
            ClearCredentials();
        }

        public void RemoveLogin(string providerName)
        {
            _logins.Remove(providerName);
            ClearCredentials();
        }

        /// <summary>Forgets the logins, the credentials and the cached identity.</summary>
        public void Clear()
        {
            _logins.Clear();
            ClearCredentials();
            CachedIdentityId = null;
        }

        public string GetIdentityId()
        {
            string identityId = IdentityPool.GetId(_identityPoolId, _region.SystemName, CachedIdentityId, _logins);
            CachedIdentityId = identityId;
            return identityId;
        }

        public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback)
        {
            Deliver(() => GetIdentityId(), callback);
        }

        public void GetCredentialsAsync(AmazonCognitoIdentityCallback<ImmutableCredentials> callback)
        {
            Deliver(() =>
            {
                string identityId = GetIdentityId();
                if (_currentCredentials == null)
                {
                    // Temporary keys of this identity's session.
                    _currentCredentials = new ImmutableCredentials(identityId, Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"));
                }
                return _currentCredentials;
            }, callback);
        }

        private static void Deliver<T>(Func<T> call, AmazonCognitoIdentityCallback<T> callback)
        {
            UnityInitializer.Post(() =>
            {
                AmazonCognitoIdentityResult<T> result = new AmazonCognitoIdentityResult<T>();
                try
                {
                    result.Response = call();
                }
                catch (Exception e)
                {
                    result.Exception = e;
                }
                callback(result);
            });
        }
    }

    public class AmazonCognitoIdentityClient : AmazonServiceClient
    {
        internal RegionEndpoint Region { get; private set; }

        public AmazonCognitoIdentityClient(AWSCredentials credentials, AmazonCognitoIdentityConfig config)
            : this(credentials, config.RegionEndpoint)
        {
        }

        public AmazonCognitoIdentityClient(AWSCredentials credentials, RegionEndpoint region)
        {
            Region = region;
        }

        /// <summary>Unlinks the given logins (by provider) from the identity.</summary>
        public void UnlinkIdentityAsync(UnlinkIdentityRequest request, AmazonServiceCallback<UnlinkIdentityRequest, UnlinkIdentityResponse> callback)
        {
            Call(request, r =>
            {
                IdentityPool pool = IdentityPool.Load();
                if (r.IdentityId == null || !pool.Identities.ContainsKey(r.IdentityId))
                {
                    throw new ResourceNotFoundException("Identity not found: " + r.IdentityId);
                }
                string poolId = pool.Identities[r.IdentityId];
                foreach (string provider in r.LoginsToRemove)
                {
                    string token;
                    if (r.Logins.TryGetValue(provider, out token))
                    {
                        pool.Logins.Remove(IdentityPool.LoginKey(poolId, provider, token));
                    }
                }
                pool.Save();
                return new UnlinkIdentityResponse();
            }, callback);
        }
    }
}

namespace Amazon.CognitoIdentity.Model
{
    public class ResourceConflictException : AmazonServiceException
    {
        public ResourceConflictException(string message) : base(message) { }
    }

    public class NotAuthorizedException : AmazonServiceException
    {
        public NotAuthorizedException(string message) : base(message) { }
    }

    public class ResourceNotFoundException : AmazonServiceException
    {
        public ResourceNotFoundException(string message) : base(message) { }
    }

    public class UnlinkIdentityRequest : AmazonWebServiceRequest
    {
        public string IdentityId { get; set; }
        public Dictionary<string, string> Logins { get; set; } = new Dictionary<string, string>();
        public List<string> LoginsToRemove { get; set; } = new List<string>();
    }

    public class UnlinkIdentityResponse : AmazonWebServiceResponse
    {
    }
}
