// Stand-in for the engine's WWW: a GET or POST over real HTTP that a coroutine can wait for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        internal static int pending;
        volatile bool done;

        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            foreach (var header in headers ?? new Dictionary<string, string>())
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            Interlocked.Increment(ref pending);
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request))
                {
                    var received = new Dictionary<string, string>();
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) received[h.Key] = string.Join(", ", h.Value);
                    received["STATUS"] = string.Format("HTTP/1.1 {0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    responseHeaders = received;
                    if ((int)response.StatusCode >= 400) error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            Interlocked.Decrement(ref pending);
            done = true;
        }

        /// <summary>
        /// Only a PNG's width and height reach the texture, through LoadImage, while Unity decodes
        /// PNG and JPG pixels into it.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        /// <summary>
        /// Does nothing here, while Unity's WWW aborts a request still running and frees its data.
        /// </summary>
        public void Dispose() { }
    }
}
