// Stand-in for the Unity engine: WWW and WWWForm (part of stubs/UnityEngine). Real HTTP with .NET's HttpClient, done synchronously in the constructor; the result shows from the next frame on, as an asynchronous download would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(
            new SocketsHttpHandler { Proxy = new LoopbackBypass(HttpClient.DefaultProxy) }) { Timeout = TimeSpan.FromSeconds(10) };

        // The environment's proxy (HTTP_PROXY...) is used except for loopback addresses such as the local game server.
        sealed class LoopbackBypass : IWebProxy
        {
            readonly IWebProxy inner;
            public LoopbackBypass(IWebProxy inner) { this.inner = inner; }
            public ICredentials Credentials { get => inner.Credentials; set => inner.Credentials = value; }
            public Uri GetProxy(Uri destination) => inner.GetProxy(destination);
            public bool IsBypassed(Uri host) => host.IsLoopback || inner.IsBypassed(host);
        }

        byte[] data = Array.Empty<byte>();
        Texture2D tex;
        string fetchError;
        bool fetched;
        readonly int readyFrame = Time.frameCount + 1;

        public WWW(string url) => Fetch(url, null, null);
        public WWW(string url, WWWForm form) => Fetch(url, form.data, form.contentType);
        public WWW(string url, byte[] postData) => Fetch(url, postData, "application/x-www-form-urlencoded");

        // null on success; on an HTTP failure "<code> <reason>" (e.g. "500 Internal Server Error"), as Unity reports it.
        public string error => isDone ? fetchError : null;
        public bool isDone => fetched && Time.frameCount >= readyFrame;
        /// <summary>
        /// Unity reports partial download progress through intermediate values; this stub only ever
        /// gives 0 or 1.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(StripBom(data));

        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(data);
                }
                return tex;
            }
        }

        public override bool keepWaiting => !isDone;

        /// <summary>
        /// This only drops the downloaded bytes, since the request has already finished in the
        /// constructor; a texture already read through texture stays cached.
        /// </summary>
        public void Dispose() => data = Array.Empty<byte>();

        void Fetch(string url, byte[] postData, string contentType)
        {
            try
            {
                using var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                }
                using HttpResponseMessage response = client.Send(request);
                using (var ms = new MemoryStream())
                {
                    response.Content.ReadAsStream().CopyTo(ms);
                    data = ms.ToArray();
                }
                if (!response.IsSuccessStatusCode)
                    fetchError = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                data = Array.Empty<byte>();
                fetchError = e is TaskCanceledException || e is TimeoutException ? "Request timeout" : e.Message;
            }
            fetched = true;
        }

        static byte[] StripBom(byte[] b) =>
            b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? b.AsSpan(3).ToArray() : b;

        // Unity's URL encoding: space -> '+', bytes outside 32..126 and the reserved set -> %xx (lower-case hex).
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                if (b == 32) sb.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            if (s == null) return null;
            var bytes = new List<byte>(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '+') bytes.Add(32);
                else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        internal string contentType => "application/x-www-form-urlencoded";

        // application/x-www-form-urlencoded body of the fields, in the order they were added.
        internal byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WWW.EscapeURL(f.Key, Encoding.UTF8)).Append('=').Append(WWW.EscapeURL(f.Value, Encoding.UTF8));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
