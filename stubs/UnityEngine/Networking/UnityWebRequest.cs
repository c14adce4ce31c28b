// Stand-in for the Unity engine's UnityEngine.Networking (UnityWebRequest, download and upload
// handlers). No request leaves the machine: file:// urls read the local file; every other request
// is answered by the in-process handler UnityWebRequest.LocalHost (the partner server's stand-in
// plugs itself in there). With no handler the request fails with "Cannot resolve destination host".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_data;
        public byte[] data { get { return m_data; } }
        public string text { get { return m_data == null ? null : Encoding.UTF8.GetString(m_data); } }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        internal byte[] m_data;
        public byte[] data { get { return m_data; } }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }

    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        // Stand-in only: the in-process server that answers every non-file request with a status
        // code and a body. Set by the partner server's stand-in (or a test); null = no network.
        public static Func<UnityWebRequest, (long code, byte[] body)> LocalHost;

        readonly Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
        AsyncOperation m_op;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        public string url { get; }
        public string method { get; }
        public DownloadHandler downloadHandler { get; }
        public UploadHandler uploadHandler { get; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isError { get; private set; }

        // The in-process servers read no request headers.
        public void SetRequestHeader(string name, string value) { }
        public Dictionary<string, string> GetResponseHeaders() { return new Dictionary<string, string>(m_responseHeaders); }

        // The reply arrives on the next frame.
        public AsyncOperation Send()
        {
            if (m_op != null) return m_op;
            m_op = new AsyncOperation();
            Engine.CompleteNextFrame(m_op, Complete);
            return m_op;
        }

        void Complete()
        {
            byte[] body = null;
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(url).LocalPath;
                    if (!File.Exists(path)) { Fail("Cannot connect to destination host"); return; }
                    body = File.ReadAllBytes(path);
                    responseCode = 200;
                }
                else if (LocalHost == null) { Fail("Cannot resolve destination host"); return; }
                else
                {
                    var reply = LocalHost(this);
                    responseCode = reply.code;
                    body = reply.body ?? new byte[0];
                    if (responseCode <= 0) { Fail("Cannot connect to destination host"); return; }
                }
            }
            catch (Exception ex) { Fail(ex.Message); return; }
            m_responseHeaders["Content-Length"] = body.Length.ToString();
            if (downloadHandler != null) downloadHandler.m_data = body;
        }
        void Fail(string message) { isError = true; error = message; responseCode = 0; }
    }
}
