// Stand-in for the AWS SDK for Unity (core): regions, credentials, client configs, the result and callback
// types of the asynchronous calls, UnityInitializer (which hands callbacks to the main thread) and
// AWSSDKUtils. No network: the services in this folder answer from files under the data folder
// (UnityEngine.StandIn.Engine.DataDir, "aws/...").
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

        public string SystemName { get; private set; }

        private RegionEndpoint(string systemName) { SystemName = systemName; }

        public override string ToString() { return SystemName; }
    }

    /// <summary>
    /// Runs the SDK's callbacks on the main thread, on the next frame. _forceOnThread runs them at once
    /// on the calling thread instead; with _raiseErrors an exception thrown by a callback is raised,
    /// otherwise it is logged.
    /// </summary>
    public static class UnityInitializer
    {
        public static bool _raiseErrors;
        public static bool _forceOnThread;

        internal static void Post(Action callback)
        {
            if (_forceOnThread) Run(callback); else MainThread.Post(() => Run(callback));
        }

        private static void Run(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                if (_raiseErrors) throw;
                Debug.LogException(e);
            }
        }

        /// <summary>A file or folder under the data folder's "aws" folder (its folder is made).</summary>
        internal static string DataPath(params string[] parts)
        {
            // A part is a name within the folder: a key that starts with '/' (an S3 key may) stays inside it.
            string path = Path.Combine(Engine.DataDir, "aws", Path.Combine(Array.ConvertAll(parts, p => p.TrimStart('/'))).Replace(':', '_'));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }

    public class AnonymousAWSCredentials : AWSCredentials
    {
    }

    public class ImmutableCredentials
    {
        public string AccessKey { get; private set; }
        public string SecretKey { get; private set; }
        public string Token { get; private set; }

        public ImmutableCredentials(string accessKey, string secretKey, string token)
        {
            AccessKey = accessKey;
            SecretKey = secretKey;
            Token = token;
        }
    }

    /// <summary>Credentials fetched on demand and cached until cleared.</summary>
    public abstract class RefreshingAWSCredentials : AWSCredentials
    {
        protected ImmutableCredentials _currentCredentials;

        public virtual void ClearCredentials()
        {
            _currentCredentials = null;
        }
    }

    public class ClientConfig
    {
        public TimeSpan? Timeout { get; set; }
        public RegionEndpoint RegionEndpoint { get; set; }
    }

    public class AmazonServiceException : Exception
    {
        public AmazonServiceException(string message) : base(message) { }
    }

    public class AmazonWebServiceRequest
    {
    }

    public class AmazonWebServiceResponse
    {
    }

    public class AmazonServiceResult<TRequest, TResponse>
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse
    {
        public TRequest Request { get; internal set; }
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", typeof(TResponse).Name, Exception == null ? "OK" : Exception.Message);
        }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse;

    /// <summary>Base of the service clients: runs a call and hands its result to the callback on the main thread.</summary>
    public abstract class AmazonServiceClient
    {
        protected void Call<TRequest, TResponse>(TRequest request, Func<TRequest, TResponse> call, AmazonServiceCallback<TRequest, TResponse> callback)
            where TRequest : AmazonWebServiceRequest
            where TResponse : AmazonWebServiceResponse
        {
            UnityInitializer.Post(() =>
            {
                AmazonServiceResult<TRequest, TResponse> result = new AmazonServiceResult<TRequest, TResponse> { Request = request };
                try
                {
                    result.Response = call(request);
                }
                catch (Exception e)
                {
                    result.Exception = e;
                }
                if (callback != null) callback(result);
            });
        }
    }
}

namespace Amazon.Util
{
    public static class AWSSDKUtils
    {
        public static MemoryStream GenerateMemoryStreamFromString(string s)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(s ?? string.Empty));
        }
    }
}
