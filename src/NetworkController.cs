/*
 * Runs GET and POST requests as coroutines on CoroutineHandler and keeps each pending WWW in a
 * static dictionary keyed by URL, or by URL plus a counter for fire-and-forget calls. Callbacks
 * get a success flag once the request finishes, fails, is cancelled or waits too long. The public
 * GET and POST methods check reachability first and call back with failure and a null WWW when
 * offline. PackPostData and UnPackPostData frame request bodies with a flag header for compression
 * and encryption. RalroRoWebClient is a separate WebClient wrapper whose completion, progress and
 * result fields are polled by callers.
 */
using RalroRo.Extensions;
using RalroRo.Helpers;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System.Text;

public static class NetworkController
{
    #region Constants
    const bool LogEnabled = false;
    private const bool Notification = false;
    const string ClassName = "NetworkController";
    /// <summary>
    /// Seconds of accumulated frame time after which WaitTillFinish gives up; the request then
    /// counts as failed because isDone is still false.
    /// </summary>
    const float WaitThreshold = 10f;
    /// <summary>
    /// PackPostData compresses bodies whose UTF-8 length exceeds this.
    /// </summary>
    const float CompressThreshold = 1500000000; // ~1.5 GB

    #endregion

    #region Headers
    /// <summary>
    /// baseHeader is sent by the holder-style POST path; the other POST overloads send the caller's
    /// headers or none.
    /// </summary>
    public static Dictionary<string, string> baseHeader = new Dictionary<string, string> { { "Content-Type", "text/plain; charset=UTF-8" } };
    public static Dictionary<string, string> jsonHeader = new Dictionary<string, string> { { "Content-Type", "application/json; charset=UTF-8" } };
    #endregion

    #region Fields

    /// <summary>
    /// Supplies the suffixes that make fire-and-forget request keys unique.
    /// </summary>
    private static int requestCounter = 0;
    /// <summary>
    /// Pending requests by key. An entry lives from initialization until GetResponse removes it,
    /// and the duplicate checks and CANCEL look only at this table.
    /// </summary>
    static readonly Dictionary<string, DisposableWWW> Requests = new Dictionary<string, DisposableWWW>();

    #endregion

    #region Helpers
    public static bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

	/// <summary>
	/// Sends a HEAD request and reports its Content-Length. On error it logs the message and
	/// reports 100000 instead, so onFinish is called once the response completes either way.
	/// </summary>
	public static IEnumerator GetURLFileSize(string url, Action<long> onFinish )
	{
		var webAsync = new WebAsync();
		var req = (HttpWebRequest)WebRequest.Create(url);
		req.Method = "HEAD";

		var e = webAsync.GetResponse (req);
		while(e.MoveNext())
		{
			yield return e.Current;
		}

		// GetResponse's enumerator may end before the async response arrives, so the completion
		// flag is polled each frame.
		while (!webAsync.isResponseCompleted)
		{
			yield return null;
		}
		if (webAsync.requestState.errorMessage == null && webAsync.requestState.webResponse != null)
		{
			onFinish(webAsync.requestState.webResponse.ContentLength);
		}
		else
		{
			Debug.Log(webAsync.requestState.errorMessage);
			onFinish(100000);
		}
	}

    #endregion

    #region Core Functions
    /// <summary>
    /// Removing the entry frees the key for the next call; this must run only after waiting, while
    /// the key is still in the table.
    /// </summary>
    private static DisposableWWW GetResponse(string key)
    {
        var current = Requests[key];
        Requests.Remove(key);
        return current;
    }

    private static void InitializeGETRequest(string key, string url, Dictionary<string,string> headers)
    {
        Requests.Add(key, new DisposableWWW(url, headers));
    }

    private static void InitializePOSTRequest(string key, string url, byte[] content)
    {
        Requests.Add(key, new DisposableWWW(url, content, baseHeader));
    }

    private static void InitializePOSTRequestForm(string key, string url, byte[] content, Dictionary<string, string> headers)
    {
        if(headers != null)
            Requests.Add(key, new DisposableWWW(url, content, headers));
        else
            Requests.Add(key, new DisposableWWW(url, content));
    }

    private static void InitializePOSTRequestForm(string key, string url, WWWForm form)
    {
        Requests.Add(key, new DisposableWWW(url, form));
    }


    /// <summary>
    /// Yields once per frame until the WWW is done, CANCEL disposes the wrapper, or WaitThreshold
    /// seconds of deltaTime pass. It does not report which of these happened; DidRequestSucceed
    /// tells them apart.
    /// </summary>
    private static IEnumerator WaitTillFinish(DisposableWWW request)
    {
        var elapsedTime = 0f;
        while (!request.disposed && (!request.www.isDone))
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= WaitThreshold) break;
            yield return null;
        }
    }


    /// <summary>
    /// Returns the current counter and then increments it, so the first call gives "0" and the next
    /// gives "1".
    /// </summary>
    private static string ObtainRequestID()
    {
        var returnValue = requestCounter.ToString();
        requestCounter++;
        return returnValue;
    }

    /// <summary>
    /// True only when the request was not cancelled, has finished and has no error text; a
    /// timed-out request fails here because isDone is false.
    /// </summary>
    private static bool DidRequestSucceed(DisposableWWW request)
    {
        return !request.disposed && (request.www.isDone) && String.IsNullOrEmpty(request.www.error);
    }
    #endregion

    #region GET

    /// <summary>
    /// Requests with a callback are keyed by the bare URL, so a second call for a URL that is still
    /// pending is dropped without any callback. Callback-less requests get the URL plus the counter
    /// (URL u with counter 3 gives key u+"3"), so several can run at once.
    /// </summary>
    private static IEnumerator GETRoutine(string url, Dictionary<string, string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (responseCallback != null && Requests.ContainsKey(url)) yield break;
        var key = url;
        if (responseCallback == null) key += ObtainRequestID();
        InitializeGETRequest(key, url, headers);
        // Waits in a nested coroutine; Requests[key] is still present here because only
        // GetResponse removes it.
        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));
        var response = GetResponse(key);

        if (responseCallback != null)
            responseCallback(DidRequestSucceed(response), response.www);
    }

    /// <summary>
    /// The holder variant dedupes by URL even without a callback and passes the holder objects back
    /// to the callback untouched.
    /// </summary>
    private static IEnumerator GETRoutine(string url, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        var key = url;
        if (Requests.ContainsKey(key)) yield break;
        InitializeGETRequest(key, url, null);
        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));
        var response = GetResponse(key);
        if (responseCallback != null)
            responseCallback(DidRequestSucceed(response), response.www, holder);
    }

    public static void GET(string url, Action<bool, WWW> responseCallback = null)
    {
        GET(url, null, responseCallback);
    }

    /// <summary>
    /// When offline this fails immediately and synchronously with a null WWW, before any coroutine
    /// starts.
    /// </summary>
    public static void GET(string url, Dictionary<string,string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(GETRoutine(url, headers, responseCallback));
        }
        else if (responseCallback != null) responseCallback(false, null);
    }


    /// <summary>
    /// Unlike the other overloads, the offline branch calls responseCallback without a null check.
    /// </summary>
    public static void GET(string url, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(GETRoutine(url, responseCallback, holder));
        }
        else responseCallback(false, null, holder);
    }

    #endregion

    #region POST

    /// <summary>
    /// Flag bits stored in the packed body's header; they combine with |, so Compressed|Encrypted
    /// is 3.
    /// </summary>
    [Flags]
    public enum Header
    {
        PlainText = 0,
        Compressed = 1 << 0,
        Encrypted = 1 << 1
    }

    private static IEnumerator POSTRoutine(string url, byte[] content, Action<bool, WWW> responseCallback = null)
    {
        if (responseCallback != null && Requests.ContainsKey(url)) yield break;
        var key = url;
        if (responseCallback == null) key += ObtainRequestID();
        InitializePOSTRequest(key, url, content);
        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));
        var response = GetResponse(key);
        if (responseCallback != null)
            responseCallback(DidRequestSucceed(response), response.www);
    }

    /// <summary>
    /// Backs both public callback-style POST overloads. With null headers the WWW is built from the
    /// URL and bytes only, so baseHeader is not added on this path.
    /// </summary>
    private static IEnumerator POSTRoutineForm(string url, byte[] content, Dictionary<string,string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (responseCallback != null && Requests.ContainsKey(url)) yield break;
        var key = url;
        if (responseCallback == null) key += ObtainRequestID();
        InitializePOSTRequestForm(key, url, content, headers);
        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));
		var response = GetResponse(key);
        if (responseCallback != null)
            responseCallback(DidRequestSucceed(response), response.www);
    }

    private static IEnumerator POSTRoutine(string url, byte[] content, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        var key = url;
        if (Requests.ContainsKey(key)) yield break;
        InitializePOSTRequest(key, url, content);
        yield return CoroutineHandler.Instance.StartCoroutine(WaitTillFinish(Requests[key]));
        var response = GetResponse(key);
        if (responseCallback != null)
            responseCallback(DidRequestSucceed(response), response.www, holder);
    }

    public static void POST(string url, byte[] content, Action<bool, WWW> responseCallback = null)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(POSTRoutineForm(url, content, null, responseCallback));
        }
        else if (responseCallback != null) responseCallback(false, null);
    }

    public static void POST(string url, byte[] content, Dictionary<string, string> headers, Action<bool, WWW> responseCallback = null)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(POSTRoutineForm(url, content, headers, responseCallback));
        }
        else if (responseCallback != null) responseCallback(false, null);
    }

    /// <summary>
    /// Routes through POSTRoutine, which always dedupes by URL and sends baseHeader; when offline
    /// it calls back at once without a null check.
    /// </summary>
    public static void POST(string url, byte[] content, Action<bool, WWW, object[]> responseCallback, params object[] holder)
    {
        if (IsInternetAvailable())
        {
            CoroutineHandler.Instance.StartCoroutine(POSTRoutine(url, content, responseCallback, holder));
        }
        else responseCallback(false, null, holder);
    }

    #endregion

    #region CANCEL

    /// <summary>
    /// Only finds requests keyed by the bare URL, meaning those started with a callback or holder.
    /// Disposing makes WaitTillFinish exit and the callback receive success false.
    /// </summary>
    public static void CANCEL(string url)
    {
        if (Requests.ContainsKey(url)) Requests[url].Dispose();
    }

    #endregion

    /// <summary>
    /// Encodes to UTF-8, compresses above CompressThreshold, optionally encrypts, then prefixes the
    /// header value as decimal text. For example, encrypt=true on a short string gives header 2 and
    /// a one-byte prefix "2" ahead of the encrypted bytes.
    /// </summary>
    public static byte[] PackPostData(this string str, bool encrypt = false)
    {
        var header = Header.PlainText;
        var content = Encoding.UTF8.GetBytes(str);
        if (content.Length > CompressThreshold)
        {
            content = CompressionExtension.Compress(content);
            header |= Header.Compressed;
        }
        if (encrypt)
        {
            content = CryptoHelper.Encrypt(content);
            header |= Header.Encrypted;
        }
        var headerBytes = Encoding.UTF8.GetBytes(((int)header).ToString());
        var returnValue = new byte[content.Length + headerBytes.Length];
        for (int i = 0, len = headerBytes.Length; i < len; i++)
        {
            returnValue[i] = headerBytes[i];
        }
        Array.Copy(content, 0, returnValue, headerBytes.Length, content.Length);
        return returnValue;
    }

    /// <summary>
    /// Reads the first character as the header flags and each remaining character as one byte.
    /// Decryption runs before decompression, the reverse of the order PackPostData applies them.
    /// </summary>
    public static string UnPackPostData(this string str)
    {
        var header = (Header)str[0];
        byte[] content = new byte[str.Length - 1];
        for (int i = 0; i < str.Length - 1; i++)
        {
            content[i] = (byte)str[i + 1];
        }
        if ((header & Header.Encrypted) != 0)
        {
            content = content.Decrypt();
        }
        if ((header & Header.Compressed) != 0)
        {
            content = content.Decompress();
        }
        return Encoding.UTF8.GetString(content);
    }

    /// <summary>
    /// Same steps as the string overload, but reads raw bytes.
    /// </summary>
    public static string UnPackPostData(this byte[] str)
    {
        var header = (Header)str[0];
        byte[] content = new byte[str.Length - 1];
        for (int i = 0; i < str.Length - 1; i++)
        {
            content[i] = (byte)str[i + 1];
        }
        if ((header & Header.Encrypted) != 0)
        {
            content = content.Decrypt();
        }
        if ((header & Header.Compressed) != 0)
        {
            content = content.Decompress();
        }
        return Encoding.UTF8.GetString(content);
    }

    /// <summary>
    /// Pairs a WWW with a disposed flag, so the waiting loop and success check can tell a cancelled
    /// request from one still running.
    /// </summary>
    private class DisposableWWW
    {
        public readonly WWW www;
        public bool disposed = false;

        public DisposableWWW(string url)
        {
            www = new WWW(url);
        }

        /// <summary>
        /// Null headers fall back to the plain URL-only WWW constructor.
        /// </summary>
        public DisposableWWW(string url, Dictionary<string,string> headers)
        {
            if (headers == null)
                www = new WWW(url);
            else
                www = new WWW(url, null, headers);
        }

        public DisposableWWW(string url, byte[] data, Dictionary<string, string> headers)
        {
            www = new WWW(url, data, headers);
        }

        public DisposableWWW(string url, byte[] data)
        {
            www = new WWW(url, data);
        }

        public DisposableWWW(string url, WWWForm form)
        {
            www = new WWW(url, form);
        }

        public DisposableWWW(string url, WWWForm form, Dictionary<string, string> headers)
        {
        }

        public void Dispose()
        {
            www.Dispose();
            disposed = true;
        }
    }
}

/// <summary>
/// A WebClient whose results land in public fields for polling instead of being returned.
/// </summary>
public class RalroRoWebClient : WebClient
{
    #region Fields
    public bool IsDone = false;
    public string Response = null;
	public long bytesReceived;
	public long totalBytes;
    public byte[] data;
    public Exception error;
    #endregion

    #region Properties
    /// <summary>
    /// A fraction from 0 to 1 that stays 0 until the total is known; for example, 250 of 1000 bytes
    /// gives 0.25.
    /// </summary>
    public float progress
    {
        get
        {
            if(totalBytes > 0)
            {
                return (float)bytesReceived / (float)totalBytes;
            }
            return 0f;
        }
    }
    #endregion

    /// <summary>
    /// Makes the underlying HTTP request decompress GZip responses automatically.
    /// </summary>
    protected override WebRequest GetWebRequest(Uri address)
    {
        HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
        request.AutomaticDecompression = DecompressionMethods.GZip;
        return request;
    }

    /// <summary>
    /// Drops the downloaded bytes and the stored error along with the client.
    /// </summary>
    protected override void Dispose(bool release_all)
    {
        base.Dispose(release_all);
        data = null;
        error = null;
    }
    #region Methods
    /// <summary>
    /// Response is null on error or cancel. The handler sets IsDone and then disposes the client,
    /// which also clears data and error.
    /// </summary>
    public void UploadStringAsync(string address, string method, string data)
    {
        UploadStringCompleted += (object sender, UploadStringCompletedEventArgs args) =>
        {
            Response = args.Error == null && !args.Cancelled ? args.Result : null;
            IsDone = true;
            Dispose();
        };
        UploadStringAsync(new Uri(address), method, data);
    }

	/// <summary>
	/// Resets IsDone and error before starting. data stays null if the download errors or is
	/// cancelled, so check error as well as IsDone.
	/// </summary>
	public void Download(string address)
    {
        IsDone = false;
        error = null;
		DownloadProgressChanged += (object sender, DownloadProgressChangedEventArgs e) => {
			totalBytes = e.TotalBytesToReceive;
			bytesReceived = e.BytesReceived;
		};
		DownloadDataCompleted += (object sender, DownloadDataCompletedEventArgs e) => {
			IsDone = true;
            error = e.Error;
			data = e.Error == null && !e.Cancelled ? e.Result : null;
		};
		DownloadDataAsync(new Uri(address));
    }

    /// <summary>
    /// Blocks until the string has been downloaded and only logs it; nothing is returned or stored.
    /// </summary>
    public void DownloadString(string address)
    {
        Debug.Log(DownloadString(new Uri(address)));
    }

    #endregion

}
