/*
 * Wraps one Unity WWW request at a time and turns its outcome into polled properties plus a
 * callback. SendRequest starts a GET, or a POST when a form is given, and arms a timeout. Update
 * then checks the request every frame, in this order: a transport error, an empty finished
 * response, a finished response, and an expired timeout. A finished body is read as Base64 text,
 * optionally wrapped in double quotes, and decoded as UTF-8 into p_decodedData. Every outcome sets
 * p_loading to false, disposes the request and calls OnRequestFinished last.
 */
using UnityEngine;
using System;

/// <summary>
/// Example of http request async.
/// </summary>
public class HttpRequest : MonoBehaviour
{
    public enum RequestError
    {
        NONE,
        EMPTY_RESPONSE,
        TIMEOUT,
        OTHER
    }

    /// <summary>
    /// Seconds left before the timeout. SendRequest resets it and Update counts it down.
    /// </summary>
    private float m_timeout = 0.0f;
    private WWW m_wwwRequest = null;
    public bool p_loading { get; private set; }
    public RequestError p_error { get; private set; }
    public string p_errorMessage { get; private set; }
    public string p_decodedData { get; private set; }

    /// <summary>
    /// Starts as a no-op delegate, so Update can call it without a null check as long as nobody
    /// assigns null.
    /// </summary>
    public System.Action OnRequestFinished = () => {};

    /// <summary>
    /// call this to send request, url is self-explaining.
    /// timeout means if the http request didn't any response after timeout seconds, it means request timeout.
    /// form could be null. if it's null, means GET request, otherwise POST.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="timeout"></param>
    /// <param name="form"></param>
    public void SendRequest(string url, float timeout, WWWForm form = null)
    {
        m_timeout = timeout;
        // A request still pending is stopped before it is replaced.
        if (m_wwwRequest != null)
            m_wwwRequest.Dispose();
        // p_error and p_errorMessage are not reset here. They keep the previous result until
        // Update finishes this request.
        if (form != null)
        {
            m_wwwRequest = new WWW(url, form);
        }
        else
        {
            m_wwwRequest = new WWW(url);
        }
        p_loading = true;
    }

    private void Awake()
    {
        p_loading = false;
        p_errorMessage = null;
        p_decodedData = null;
        p_error = RequestError.NONE;
    }

    private void Update()
    {
        if (m_wwwRequest != null)
        {
            // The countdown runs even on the frame the request completes. The timeout branch is
            // only reached while the request is not done, so a finished response is never reported
            // as a timeout. Example: a timeout of 2 at 60 fps runs out after about 120 frames.
            m_timeout -= Time.deltaTime;
            if (!string.IsNullOrEmpty(m_wwwRequest.error))
            {
                p_errorMessage = m_wwwRequest.error;
                p_error = RequestError.OTHER;
                p_loading = false;
                m_wwwRequest.Dispose();
                m_wwwRequest = null;
                p_decodedData = null;
                OnRequestFinished();
            }
            else if (m_wwwRequest.isDone && (m_wwwRequest.bytesDownloaded <= 0 || m_wwwRequest.text == null))
            {
                p_errorMessage = "REQUEST EMPTY RESPONSE";
                p_loading = false;
                m_wwwRequest.Dispose();
                m_wwwRequest = null;
                p_decodedData = null;
                p_error = RequestError.EMPTY_RESPONSE;
                OnRequestFinished();
            } 
            else if (m_wwwRequest.isDone)
            {
                p_errorMessage = null;
                p_loading = false;
                try
                {
                    Debug.Log("Pure Response Bytes count " + m_wwwRequest.bytesDownloaded + " pure text ::: " + m_wwwRequest.text);

                   // Quotes are stripped first, so a body of "SGk=" in double quotes becomes SGk=,
                   // whose bytes decode as UTF-8 to Hi. A body that is not valid Base64 throws and
                   // is handled by the catch below.
                   byte[] bytes = Convert.FromBase64String(m_wwwRequest.text.Replace("\"", string.Empty));
                    p_decodedData = System.Text.Encoding.UTF8.GetString(bytes);
                    p_error = RequestError.NONE;
                    Debug.Log("Decoded text:: " + p_decodedData + ";");
                }
                catch (Exception e)
                {
                    p_errorMessage = e.Message;
                    p_error = RequestError.OTHER;
                }

                m_wwwRequest.Dispose();
                m_wwwRequest = null;
                OnRequestFinished();
            }
            else if (m_timeout < 0)
            {
                p_errorMessage = "REQUEST TIMEOUT";
                p_loading = false;
                p_decodedData = null;
                p_error = RequestError.TIMEOUT;
                m_wwwRequest.Dispose();
                m_wwwRequest = null;
                OnRequestFinished();
            }
        }
    }

}
