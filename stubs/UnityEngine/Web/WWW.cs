// Engine stand-in: UnityEngine.WWW over real HTTP. The request starts when the object is made and
// runs in the background; a coroutine can yield it until it is done. A request that fails, or whose
// status is not 2xx, sets `error` ("<code> <reason>" or the failure's message); the body is readable
// as `text` and `bytes` either way.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>The characters that EscapeURL escapes besides spaces, controls and non-ASCII bytes.</summary>
        const string UrlForbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        static readonly HttpClient client = new HttpClient();

        readonly object m_Lock = new object();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Encoding m_Encoding = Encoding.UTF8;

        /// <summary>A GET request.</summary>
        public WWW(string url) : this(url, null, null) { }

        /// <summary>A POST of the form.</summary>
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        /// <summary>A POST of the data as a url-encoded form.</summary>
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        /// <summary>A POST of the data with the headers; a GET with the headers when there is no data.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (request.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                    if (request.Content == null) continue;
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            byte[] bytes = new byte[0];
            string error = null;
            Encoding encoding = Encoding.UTF8;
            try
            {
                using (request)
                using (HttpResponseMessage response = await client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token).ConfigureAwait(false);
                    string charset = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.CharSet;
                    if (!string.IsNullOrEmpty(charset))
                    {
                        try { encoding = Encoding.GetEncoding(charset.Trim('"')); }
                        catch (ArgumentException) { }
                    }
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                error = m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            lock (m_Lock)
            {
                m_Bytes = bytes;
                m_Error = error;
                m_Encoding = encoding;
                m_Done = true;
            }
        }

        public bool isDone { get { lock (m_Lock) return m_Done; } }

        /// <summary>Null while the request runs and after it succeeded.</summary>
        public string error { get { lock (m_Lock) return m_Error; } }

        /// <summary>The body; empty until the request is done.</summary>
        public byte[] bytes { get { lock (m_Lock) return m_Bytes; } }

        /// <summary>The body as text, in the response's charset (UTF-8 when it names none).</summary>
        public string text
        {
            get
            {
                lock (m_Lock) return m_Encoding.GetString(m_Bytes);
            }
        }

        /// <summary>A texture of the downloaded image: blank, as there is no image decoding here.</summary>
        public Texture2D texture { get { return new Texture2D(); } }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>Aborts the request if it still runs.</summary>
        public void Dispose()
        {
            lock (m_Lock)
            {
                if (m_Done) return;
            }
            m_Cancel.Cancel();
        }

        /// <summary>Escapes a string for a URL as the engine does: '+' for a space, %XX for the rest.</summary>
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var result = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                if (b == ' ') result.Append('+');
                else if (b < 32 || b > 126 || UrlForbidden.IndexOf((char)b) >= 0) result.Append('%').Append(b.ToString("X2"));
                else result.Append((char)b);
            }
            return result.ToString();
        }
    }
}
