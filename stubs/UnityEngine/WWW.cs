// Part of the stand-in for the Unity engine (UnityEngine), written for this project: WWW reads local file:// URLs;
// there is no network: an http(s) URL whose path is a key the S3 stand-in holds (aws/s3/<bucket>/<key> in the data
// folder) is answered with that object, as the bucket's web host serves it; any other request fails with an error
// after a frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly int m_Frame;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Frame = Time.frameCount;
            if (url != null && url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path); else m_Error = "Couldn't open file " + path;
            }
            else if (url != null && (url.StartsWith("http://") || url.StartsWith("https://")) && (m_Bytes = Hosted(url)) != null) { }
            else m_Error = "Cannot connect to destination host";
        }
        static byte[] Hosted(string url)
        {
            string key = Uri.UnescapeDataString(new Uri(url).AbsolutePath.TrimStart('/')).Replace(':', '_');
            string s3 = Path.Combine(StandIn.Engine.DataDir, "aws", "s3");
            string bucket = key.Length == 0 || !Directory.Exists(s3) ? null : Array.Find(Directory.GetDirectories(s3), b => File.Exists(Path.Combine(b, key)));
            return bucket != null ? File.ReadAllBytes(Path.Combine(bucket, key)) : null;
        }
        public string url { get; private set; }
        public bool isDone { get { return Time.frameCount > m_Frame; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return new Texture2D(4, 4); } }
        public void Dispose() { }
    }
}
