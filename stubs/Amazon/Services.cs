// Stand-in for the AWS SDK for Unity's S3, Lambda, SNS and Security Token clients, answering from local
// state: S3 posts are written to aws/s3/<bucket>/<key>; a Lambda function is a settings file shipped with
// the game, <FunctionName>.json in the program's folder (a "...Test" function falls back to the plain one's
// file), returned as the payload; SNS platform endpoints are kept in aws/sns_endpoints.json.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.Lambda.Model;
using Amazon.Runtime;
using Amazon.S3.Model;
using Amazon.SimpleNotificationService.Model;
using Newtonsoft.Json;

namespace Amazon.S3
{
    public class AmazonS3Config : ClientConfig
    {
    }

    public class AmazonS3Client : AmazonServiceClient
    {
        /// <summary>
        /// Credentials and config are ignored in this stub, and nothing reaches the network, unlike
        /// the SDK's client.
        /// </summary>
        public AmazonS3Client(AWSCredentials credentials, AmazonS3Config config)
        {
        }

        public void PostObjectAsync(PostObjectRequest request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> callback)
        {
            // Unlike the SDK, which uploads to the bucket, this stub writes the request's stream
            // to a local file and returns an empty response; a second post with the same bucket
            // and key overwrites that file.
            Call(request, r =>
            {
                using (Stream input = r.InputStream)
                using (FileStream output = File.Create(UnityInitializer.DataPath("s3", r.Bucket, r.Key)))
                {
                    input.CopyTo(output);
                }
                return new PostObjectResponse();
            }, callback);
        }
    }
}

namespace Amazon.S3.Model
{
    public class PostObjectRequest : AmazonWebServiceRequest
    {
        public string Key { get; set; }
        public string Bucket { get; set; }
        public Stream InputStream { get; set; }
    }

    public class PostObjectResponse : AmazonWebServiceResponse
    {
    }
}

namespace Amazon.Lambda
{
    public class AmazonLambdaConfig : ClientConfig
    {
    }

    public class AmazonLambdaClient : AmazonServiceClient
    {
        public AmazonLambdaClient(AWSCredentials credentials, AmazonLambdaConfig config)
        {
        }

        public void InvokeFunction(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback)
        {
            // PayloadStream and InvocationType are ignored in this stub: no function runs, and the
            // payload is the bytes of the matching file, unlike the SDK, which runs the function
            // on the given payload and returns its output. For example FooTest with no
            // FooTest.json falls back to Foo.json, and with neither file the callback gets a
            // ResourceNotFoundException.
            Call(request, r =>
            {
                string path = Path.Combine(AppContext.BaseDirectory, r.FunctionName + ".json");
                if (!File.Exists(path) && r.FunctionName.EndsWith("Test"))
                {
                    path = Path.Combine(AppContext.BaseDirectory, r.FunctionName.Substring(0, r.FunctionName.Length - 4) + ".json");
                }
                if (!File.Exists(path))
                {
                    throw new ResourceNotFoundException("Function not found: " + r.FunctionName);
                }
                return new InvokeResponse { Payload = new MemoryStream(File.ReadAllBytes(path)) };
            }, callback);
        }
    }

    public enum InvocationType
    {
        RequestResponse,
    }
}

namespace Amazon.Lambda.Model
{
    public class InvokeRequest : AmazonWebServiceRequest
    {
        public string FunctionName { get; set; }
        public InvocationType InvocationType { get; set; }
        public MemoryStream PayloadStream { get; set; }
    }

    public class InvokeResponse : AmazonWebServiceResponse
    {
        public MemoryStream Payload { get; set; }
    }

    public class ResourceNotFoundException : AmazonServiceException
    {
        public ResourceNotFoundException(string message) : base(message) { }
    }
}

namespace Amazon.SimpleNotificationService
{
    public interface IAmazonSimpleNotificationService
    {
        void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback);
        void DeleteEndpointAsync(DeleteEndpointRequest request, AmazonServiceCallback<DeleteEndpointRequest, DeleteEndpointResponse> callback);
    }

    public class AmazonSimpleNotificationServiceClient : AmazonServiceClient, IAmazonSimpleNotificationService
    {
        public AmazonSimpleNotificationServiceClient(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        private static string EndpointsPath { get { return UnityInitializer.DataPath("sns_endpoints.json"); } }

        private static Dictionary<string, string> LoadEndpoints()
        {
            return File.Exists(EndpointsPath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(EndpointsPath))
                : new Dictionary<string, string>();
        }

        /// <summary>One endpoint per device token and application: asking again gives the same endpoint.</summary>
        public void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback)
        {
            Call(request, r =>
            {
                Dictionary<string, string> endpoints = LoadEndpoints(); // endpoint ARN -> application ARN and token
                string registration = r.PlatformApplicationArn + " " + r.Token;
                string arn = null;
                foreach (KeyValuePair<string, string> endpoint in endpoints)
                {
                    if (endpoint.Value == registration) arn = endpoint.Key;
                }
                if (arn == null)
                {
                    arn = r.PlatformApplicationArn.Replace(":app/", ":endpoint/") + "/" + Guid.NewGuid();
                    endpoints[arn] = registration;
                    File.WriteAllText(EndpointsPath, JsonConvert.SerializeObject(endpoints, Formatting.Indented));
                }
                return new CreatePlatformEndpointResponse { EndpointArn = arn };
            }, callback);
        }

        public void DeleteEndpointAsync(DeleteEndpointRequest request, AmazonServiceCallback<DeleteEndpointRequest, DeleteEndpointResponse> callback)
        {
            Call(request, r =>
            {
                Dictionary<string, string> endpoints = LoadEndpoints();
                endpoints.Remove(r.EndpointArn);
                File.WriteAllText(EndpointsPath, JsonConvert.SerializeObject(endpoints, Formatting.Indented));
                return new DeleteEndpointResponse();
            }, callback);
        }
    }
}

namespace Amazon.SimpleNotificationService.Model
{
    public class CreatePlatformEndpointRequest : AmazonWebServiceRequest
    {
        public string Token { get; set; }
        public string PlatformApplicationArn { get; set; }
    }

    public class CreatePlatformEndpointResponse : AmazonWebServiceResponse
    {
        public string EndpointArn { get; set; }
    }

    public class DeleteEndpointRequest : AmazonWebServiceRequest
    {
        public string EndpointArn { get; set; }
    }

    public class DeleteEndpointResponse : AmazonWebServiceResponse
    {
    }
}

namespace Amazon.SecurityToken
{
    public class AmazonSecurityTokenServiceConfig : ClientConfig
    {
    }

    public class AmazonSecurityTokenServiceClient
    {
        public AmazonSecurityTokenServiceClient(AWSCredentials credentials, AmazonSecurityTokenServiceConfig config)
        {
        }
    }
}
