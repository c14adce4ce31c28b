/*
 * Sends HTTP requests with UnityWebRequest. Get, GetAsync and Post take a raw URL or body and
 * return an HttpResult. Request and RequestAndWaitForResponse send a Protocol request at once,
 * while Enqueue adds it to a queue that Update drains one request at a time. Both protocol paths
 * go through CoHttpRequestSend, which builds a GET or a JSON POST, sends it and passes the error
 * flag and body text to the item's OnResponse. QueuedItem then deserializes the body into
 * TResponse and calls the listener if the target still exists. m_routine marks the queued request
 * in flight; only items with a positive Id clear it, so direct requests run alongside the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using Newtonsoft.Json;

namespace DorroNo
{
/// <summary>
/// Holds either the response body or "Error: " plus the error message, with HasError telling the
/// two apart. Only ResultFrom fills it, since the setters are private.
/// </summary>
public class HttpResult
{
    public bool HasError
    {
        get;
        private set;
    }

    public string Text
    {
        get;
        private set;
    }

    public HttpResult()
    {

    }

    public static HttpResult ResultFrom(UnityWebRequest www)
    {
        HttpResult result = new HttpResult();

        if (www.isError || UnityWebRequestEx.IsStatusOK(www) == false)
        {
            Log.Warning("Request failed, {0}({1})", www.error, www.url);
            result.HasError = true;
            result.Text = "Error: " + www.error;
        }
        else
        {
            result.HasError = false;
            result.Text = www.downloadHandler.text;
        }

        return result;
    }
}

public class NetworkManager : MonoBehaviour {

    public void Get(string url, Dictionary<string, object> parameters, Action<HttpResult> callback, Dictionary<string, string> headers = null)
    {
        // Returns immediately; the callback runs in a later frame when the request completes.
        StartCoroutine(GetAsync(url, parameters, callback, headers));
    }

    public IEnumerator GetAsync(string url, Dictionary<string, object> parameters, Action<HttpResult> callback, Dictionary<string, string> headers = null)
    {
        StringBuilder sb = new StringBuilder(512);
        // Example: url "a" with {id:7, n:2} builds "a?id=7&n=2&", and the trailing '&' is then
        // removed. With no parameters, "a?" becomes "a". parameters must not be null, because
        // foreach runs over it.
        sb.Append(url).Append("?");
        foreach (var iter in parameters)
        {
            sb.AppendFormat("{0}={1}&", WWW.EscapeURL(iter.Key), WWW.EscapeURL(iter.Value.ToString()));
        }
        sb.Remove(sb.Length - 1, 1);

        string encodedUrl = sb.ToString();

        UnityWebRequest www = UnityWebRequest.Get(encodedUrl);
        if (headers != null)
        {
            foreach (var pair in headers)
            {
                www.SetRequestHeader(pair.Key, pair.Value);
            }
        }
        var startTime = Time.time;
        yield return www.Send();
        var dt = Time.time - startTime;

        HttpResult result = HttpResult.ResultFrom(www);

        callback(result);
    }

    /// <summary>
    /// This is an iterator, so nothing is sent unless the caller runs it as a coroutine.
    /// </summary>
    public IEnumerator Post(string url, object requestBody, Action<HttpResult> callback)
    {
        // The whole requestBody object is serialized to compact JSON and sent as UTF-8.
        string body = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody, Newtonsoft.Json.Formatting.None);

        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(body);
        UploadHandlerRaw uploadHandler = new UploadHandlerRaw(bodyRaw);
        DownloadHandlerBuffer downloadHandler = new DownloadHandlerBuffer();
        UnityWebRequest www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, downloadHandler, uploadHandler);
        www.SetRequestHeader("Content-Type", "application/json");

        var startTime = Time.time;
        yield return www.Send();
        var dt = Time.time - startTime;

        HttpResult result = HttpResult.ResultFrom(www);

        callback(result);
    }

    public void Request<TResponse>(Protocol.IHttpRequest request, UnityEngine.Object target, HandleNetworkResponse<TResponse> listener) where TResponse : Protocol.HttpResponse
    {
        // A disabled manager drops the request with only a trace; the listener is never called.
        if (this.enabled == false)
        {
            Log.Trace("Send skipped, NetworkManager not enabled.");
            return;
        }

        // Without an id the item has Id -1, so it never touches m_routine and runs in parallel
        // with the queue.
        QueuedItem<TResponse> item = new QueuedItem<TResponse>(request, target, listener);

        StartCoroutine(CoHttpRequestSend(item));
    }

    public IEnumerator RequestAndWaitForResponse<TResponse>(Protocol.IHttpRequest request, UnityEngine.Object target, HandleNetworkResponse<TResponse> listener) where TResponse : Protocol.HttpResponse
    {
        if (this.enabled == false)
        {
            Log.Trace("Send skipped, NetworkManager not enabled.");
            yield break;
        }

        QueuedItem<TResponse> item = new QueuedItem<TResponse>(request, target, listener);

        // Yielding the nested coroutine makes the caller resume only after OnResponse has
        // returned.
        yield return CoHttpRequestSend(item);
    }

    /// <summary>
    /// Static, so it is shared by every NetworkManager; queued ids start at 1.
    /// </summary>
    private static int LastQueueId = 0;
    private Coroutine m_routine = null;
    private Queue<IQueuedItem> m_queRequest = new Queue<IQueuedItem>();

    public void Enqueue<TResponse>(Protocol.IHttpRequest request, UnityEngine.Object target, HandleNetworkResponse<TResponse> listener) where TResponse : Protocol.HttpResponse
    {
        if (this.enabled == false)
        {
            Log.Trace("Enqueue skipped, NetworkManager not enabled.");
            return;
        }

        ++LastQueueId;

        QueuedItem<TResponse> item = new QueuedItem<TResponse>(request, target, listener, LastQueueId);
        m_queRequest.Enqueue(item);
    }

    protected void Update()
    {
        // 진행 중에는 건너뛴다
        // Skip if in progress
        if (m_routine != null)
            return;

        // At most one item is dequeued per frame, and only after the previous queued request has
        // finished, so queued requests go out one at a time in FIFO order.
        if (m_queRequest.Count > 0)
        {
            IQueuedItem item = m_queRequest.Dequeue();
            m_routine = StartCoroutine(CoHttpRequestSend(item));
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DebugPrintResponse(UnityWebRequest www)
    {
        StringBuilder sb = new StringBuilder(1024);

        sb.AppendFormat("Response: {0}\n", www.url);
        sb.AppendLine("Header:");
        Dictionary<string, string> resHeaders = www.GetResponseHeaders();
        foreach (var pair in resHeaders)
        {
            sb.AppendFormat("[{0}] {1}\n", pair.Key, pair.Value);
        }
        sb.AppendLine("Body:");
        sb.AppendLine(www.downloadHandler.text);
    }

    IEnumerator CoHttpRequestSend(IQueuedItem item)
    {
        var request = item.Request;
        var verb = request.GetVerb();
        var url = request.GetUrl();

        UnityWebRequest www = null;
        bool buildFailed = false;

        try
        {
            // assemble request
            if (verb == Protocol.HttpVerb.GET)
            {
                www = UnityWebRequest.Get(url);

            }
            else
            {
                string json = JsonConvert.SerializeObject(request, Formatting.None);

                byte[] bodyRaw = new UTF8Encoding().GetBytes(json);
                UploadHandlerRaw uploadHandler = new UploadHandlerRaw(bodyRaw);
                DownloadHandlerBuffer downloadHandler = new DownloadHandlerBuffer();
                www = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, downloadHandler, uploadHandler);
                www.SetRequestHeader("Content-Type", "application/json");
            }
        }
        catch (Exception ex)
        {
            Log.Warning("Request failed - {0}", request.GetUrl());
            // Ends without calling OnResponse, so the listener is never notified when the
            // request cannot be built.
            buildFailed = true;
        }

        if (buildFailed)
        {
            // Wait a frame so Update has stored m_routine before it is cleared.
            yield return null;
            if (item.Id > 0)
            {
                m_routine = null;
            }
            yield break;
        }

        float startTime = Time.time;
        yield return www.Send();
        try
        {
            var dt = Time.time - startTime;

            if (www.isError || UnityWebRequestEx.IsStatusOK(www) == false)
            {
                Log.Warning("Request failed, {0}", request.GetUrl());

                Log.Warning("Error: {0}", www.error);

                // A failed request passes a null body, which QueuedItem turns into a listener call
                // with (true, null).
                item.OnResponse((true), null);
            }
            else
            {
                item.OnResponse((false), www.downloadHandler.text);
            }
        }
        catch (Exception ex)
        {
            // Exceptions here are logged and not rethrown; the finally block still clears
            // m_routine so the queue keeps moving.
            Log.Warning("Request failed, {0}", request.GetUrl());
        }
        finally
        {
            if (item.Id > 0)
            {
                m_routine = null;
            }
        }
    }
}

/// <summary>
/// A non-generic base, so the queue and CoHttpRequestSend can hold items of any TResponse.
/// </summary>
public abstract class IQueuedItem
{
    public int Id
    {
        get;
        protected set;
    }

    public Protocol.IHttpRequest Request
    {
        get;
        protected set;
    }

    public abstract void OnResponse(bool error, string json);
}

// Queued item
public class QueuedItem<TResponse> : IQueuedItem where TResponse : Protocol.HttpResponse
{
    private string m_targetName;
    private UnityEngine.Object m_target;
    private HandleNetworkResponse<TResponse> m_listener;

    public QueuedItem(Protocol.IHttpRequest requset, UnityEngine.Object target, HandleNetworkResponse<TResponse> listener, int id = -1)
    {
        this.Request = requset;
        this.Id = id;
        m_listener = listener;
        m_target = target;

        // The name is captured now so the failure log can still name the target after it is
        // destroyed.
        m_targetName = target ? m_target.name : string.Empty;
    }

    public override void OnResponse(bool error, string json)
    {
        // Unity's == null is true for destroyed objects, so a response for a destroyed target, or
        // for a null one, is dropped with a warning.
        if (m_target == null)
        {
            Log.Warning("Response target removed.");
            return;
        }

        if (m_listener != null)
        {
            try
            {
                if (error)
                {
                    m_listener.Invoke(true, null);
                }
                else
                {
                    TResponse res = JsonConvert.DeserializeObject<TResponse>(json);
                    m_listener.Invoke(false, res);
                }
            }
            catch (Exception ex)
            {
                // Catches deserialization and listener exceptions. The listener is not called
                // again after a failed deserialize.
                Log.Warning("{1} - Request failed, {0}", Request.GetUrl(), m_targetName);
            }
        }
    }
}
}
