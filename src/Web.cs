/*
 * Sends HTTP requests to the API base URL, or to any address starting with http, through a lazily
 * created persistent Web object that runs each WWW as a coroutine. POST bodies are JSON built from
 * the parameter dictionary and carry a Signature header keyed with Configuration.HashKey; GET
 * parameters go into the query string. When a reply arrives, ProcessResponse maps errors and
 * header checks to a ResponseCode, the callback runs, and any failure is also raised through
 * onCommunicationError. Typed callers get the body decoded by RetrieveData, which first undoes XOR
 * and Base64 encoding on encrypted octet-stream replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Sticky.Utils;
using UnityEngine;

/// <summary>
/// Used for HTTP web services
/// </summary>
public class Web : MonoBehaviour
{
    public enum RequestMethod { GET, POST }
    public enum ResponseCode { SUCCESS, NO_NETWORK_CONNECTION, UNABLE_TO_CONNECT_TO_SERVER, INVALID_RESPONSE, REQUIRES_UPDATE, INTERNAL_ERROR }

    private static Web instance;
    /// <summary>
    /// Created on first use and kept across scene loads; every request coroutine runs on this one
    /// object.
    /// </summary>
    protected static Web Instance
    {
	    get
	    {
		    if (instance == null)
		    {
				var go = new GameObject("Web");
				DontDestroyOnLoad(go);
			    instance = go.AddComponent<Web>();
		    }
		    return instance;
	    }
    }

	public static Encryption.Type encryptionType = Encryption.Type.SHA256;

    /// <summary>
    /// Holds the text or error of the most recent response handled, overwritten by each
    /// ProcessResponse or RetrieveData call.
    /// </summary>
    public static string lastParsedText { get; private set; }
    
    public static string ApiBaseUrl { get { return ParameterGetter.GetParameter("api_url", Configuration.Api_Url); } }

	public static event Action<ResponseCode> onCommunicationError = a => { };

    private static byte[] emptyPostData = new byte[0];
	/// <summary>
	/// textBuilder and safeHeaders are shared buffers cleared on each use, so their contents are
	/// only valid until the next call.
	/// </summary>
	private static StringBuilder textBuilder = new StringBuilder();
	private static Dictionary<string, string> safeHeaders = new Dictionary<string, string>();

	public static WWW Invoke(string path, Dictionary<string, string> parameters = null, Action<ResponseCode> callback = null, RequestMethod requestMethod = RequestMethod.POST)
	{
		// The dictionary becomes a JSON body for POST or a query string for GET, then goes to the
		// string overload.
		return Invoke(path, requestMethod == RequestMethod.POST ? ConstructPostData(parameters) : BuildQueryString(parameters), callback, requestMethod);
	}

	public static WWW Invoke<T>(string path, Dictionary<string, string> parameters = null, Action<ResponseCode, T> callback = null, RequestMethod requestMethod = RequestMethod.POST)
	{
		return Invoke(path, requestMethod == RequestMethod.POST ? ConstructPostData(parameters) : BuildQueryString(parameters), callback, requestMethod);
	}

    public static WWW Invoke(string path, string data = null, Action<ResponseCode> callback = null, RequestMethod requestMethod = RequestMethod.POST)
	{
            var request = CreateRequest(path, data, requestMethod);
            Instance.StartWWW(request, (code, req) =>
            {
	            if (callback != null)
		            callback(code);
            });
            return request;
    }

    public static WWW Invoke<T>(string path, string data = null, Action<ResponseCode, T> callback = null, RequestMethod requestMethod = RequestMethod.POST)
    {
        var request = CreateRequest(path, data, requestMethod);
        Instance.StartWWW(request, (code, req) =>
        {
	        if (callback != null)
            {
		        // The typed result is decoded only on SUCCESS; any other code gives the callback
		        // default(T).
		        T result = (code == ResponseCode.SUCCESS) ? RetrieveData<T>(req) : default(T);
		        callback(code, result);
            }
        });
        return request;
    }

    private static WWW CreateRequest(string path, string data = null, RequestMethod requestMethod = RequestMethod.POST)
    {
        // Exceptions for web requests that don't use our server.
        string url = path.StartsWith("http") ? path : ApiBaseUrl + path;
        var headers = new Dictionary<string, string>();
        
        WWW request;
        switch (requestMethod)
        {
            case RequestMethod.GET:
                if (!string.IsNullOrEmpty(data))
                {
                    // Joins data to any existing query: url "a?x=1" with data "y=2" gives
                    // "a?x=1&y=2", "a?" gives "a?y=2", and "a" gives "a?y=2".
                    int indexOfQuestion = url.IndexOf('?');
                    if (indexOfQuestion >= 0)
                    {
	                    if (indexOfQuestion == url.Length - 1)
	                    {
		                    url = string.Format("{0}{1}", url, data);
	                    }
	                    else
	                    {
		                    url = string.Format("{0}{1}{2}", url, '&', data);
		                    data = url.Substring(indexOfQuestion+1);
	                    }
                    }
                    else
                    {
	                    url = string.Format("{0}{1}{2}", url, '?', data);
                    }
                }
                request = new WWW (url);
                break;

            case RequestMethod.POST:
            {
                // Null or empty data sends a zero-byte body, which is still signed like any other.
                byte[] postData = !string.IsNullOrEmpty(data) ? Encoding.UTF8.GetBytes(data) : emptyPostData;
                headers["Signature"] = CalcSignature(postData);
                headers["Content-Type"] = "application/json";
                request = new WWW(url, postData, headers);
                break;
            }

            default:
                throw new ArgumentException("Unspupported request method '" + requestMethod + "'", "requestMethod");
        }

        return request;
    }
    
    private void StartWWW(WWW req, Action<ResponseCode, WWW> callback)
    {
        StartCoroutine(DoWWW(req, callback));
    }

    private IEnumerator DoWWW(WWW req, Action<ResponseCode, WWW> callback)
    {
        yield return req;

        // The callback runs before onCommunicationError, and runs for failures too, receiving the
        // failing code.
        var code = ProcessResponse(req);
        if (callback != null)
            callback(code, req);

        if (code != ResponseCode.SUCCESS)
            Web.onCommunicationError(code);
    }

    private static ResponseCode ProcessResponse(WWW request)
    {
        lastParsedText = string.Empty;
        // Errors are classified in order: no network reachability first, then no response headers
        // at all as the server not being reached, otherwise an internal error.
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogError("[WEB] Finished request with error: " + request.url + "\n" + request.error + "\n");

            lastParsedText = request.error;

            if (Application.internetReachability == NetworkReachability.NotReachable)
                return ResponseCode.NO_NETWORK_CONNECTION;
            else if (request.responseHeaders == null || request.responseHeaders.Count == 0)
                return ResponseCode.UNABLE_TO_CONNECT_TO_SERVER;
            else
                return ResponseCode.INTERNAL_ERROR;
        }

        lastParsedText = request.text;
        // A WWW without an error is SUCCESS only if ValidateRequest accepts its headers and
        // signature.
        return ValidateRequest(request) ? ResponseCode.SUCCESS : ResponseCode.INVALID_RESPONSE;
    }

    public static T RetrieveData<T>(WWW request)
    {
        lastParsedText = request.error ?? request.text;

        string text = request.text;
        var headers = request.responseHeaders;
        string contentType;
        // Header names match ignoring case; decryption runs only when an encryption header exists
        // and the content type starts with application/octet-stream.
        string encryption = headers.GetValueIgnoreCase("encryption");
        if ((contentType = headers.GetValueIgnoreCase("content-type")) != null)
        {
            if (encryption != null && contentType.ToLower().StartsWith("application/octet-stream"))
            {
                // The body is XOR-decoded with the shared key, and that result is read as Base64
                // and then as UTF-8 text before JSON parsing.
                text = Encryption.XorCrypt(text, Configuration.HashKey);
                text = Encoding.UTF8.GetString(Convert.FromBase64String(text));
                lastParsedText = text;
            }
        }
        string log = string.Format("[WEB] Received data: {0}\n{1}", request.url, lastParsedText);
        if (log.Length > 10000)
            log = log.Substring(0, 10000);
        Debug.Log(log);

        var data = JSON.ToObject<T>(text);
        return data;
    }

    /// <summary>
    /// Validates the request's signature. All internet connections that expect a valid response from the server must be validated.
    /// </summary>
    private static bool ValidateRequest(WWW request)
    {
        if (!string.IsNullOrEmpty(request.error))
            return false;

        var headers = GetSafeHeaders(request);
        string data;

        string text = request.text;
        
	    // The code header must exist with '2' as its first character; otherwise the
	    // response-message header, if sent, is logged.
	    if (!headers.TryGetValue("code", out data) || data[0] != '2')
        {
            string responseMessage = headers.TryGetValue("response-message", out data) ? data : "Unknown Error";
            Debug.LogError(string.Format("[WEB] A server error occurred.\n{0}", responseMessage));
            return false;
        }

        // Validate some properties
        if (!headers.TryGetValue("content-type", out data) || (!data.ToLower().StartsWith("application/json") && !data.ToLower().StartsWith("application/octet-stream")))
        {
            Debug.LogError("[WEB] Invalid Content-Type received.");
            return false;
        }
        // The content type must start with application/json or application/octet-stream; an empty
        // body skips the signature check, and a non-empty one needs a signature header equal to
        // CalcSignature of the text.
        if (!string.IsNullOrEmpty(text))
        {
            if (!headers.TryGetValue("signature", out data) || !IsValidSignature(data, text))
                return false;
        }

        return true;
    }

    private static bool IsValidSignature(string signature, string data)
    {
        if (signature.Equals(CalcSignature(data)))
            return true;
        // Each retry strips one leading newline and recomputes, so a body with three leading
        // newlines is tried at most four times before failing.
        if (data.StartsWith("\n"))
        {
            // Malformed responses might have a lot of whitespace padding the front of it. Let's try removing that.
            data = data.Remove(0, 1);
            return IsValidSignature(signature, data);
        }
        Debug.LogError("[WEB] Corrupted server response received.");
        return false;
    }

    private static Dictionary<string, string> GetSafeHeaders(WWW request)
    {
	    safeHeaders.Clear();
        // Keys are lower-cased so lookups such as "code" and "content-type" match any case the
        // server used; a later key that lowers to the same name overwrites an earlier one.
        foreach (var item in request.responseHeaders)
            safeHeaders[item.Key.ToLower()] = item.Value;
        return safeHeaders;
    }

    public static string GenerateNonce()
    {
        // Takes a random file name as a short random token, with its dot removed.
        return Path.GetRandomFileName().Replace(".", string.Empty);
    }

    public static string CalcSignature(byte[] data)
    {
        return CalcSignature(Encoding.UTF8.GetString(data));
    }

    public static string CalcSignature(string data)
    {
        // Keyed hash with Configuration.HashKey using the algorithm in encryptionType, which
        // callers can change for every request.
        return Encryption.Hash(data, Configuration.HashKey, encryptionType);
    }

    public static string BuildQueryString(Dictionary<string, string> parameters)
    {
        if (parameters == null)
            return string.Empty;

        textBuilder.Length = 0;
        // Each pair is URL-escaped and prefixed with '&', then the first '&' is dropped: {a:1,
        // b:2} gives "a=1&b=2", and an empty dictionary gives an empty string.
        foreach (var parameter in parameters)
        {
            textBuilder.Append("&");
            textBuilder.Append(WWW.EscapeURL(parameter.Key));
            textBuilder.Append("=");
            textBuilder.Append(WWW.EscapeURL(parameter.Value));
        }

        if (textBuilder.Length > 0)
            textBuilder.Remove(0, 1);

        return textBuilder.ToString();
    }

    private static string ConstructPostData(Dictionary<string, string> parameters)
    {
        return JSON.ToJson(parameters, false);
    }
}
