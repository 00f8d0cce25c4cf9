/*
 * Looks up the device's country once at start. Start sends a web request and GetWWW polls it every
 * frame; on a finished, non-empty reply OnWWWLoaded reads the JSON field country_code into
 * PlayerPrefsAdapter.Country. Polling also ends on an error, an empty reply or after timeout
 * seconds, and OnCountryCheckFinishedAction then passes whatever country is stored to
 * OnCountryCheckFinished listeners.
 */
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class UrlCountryChecker : MonoBehaviour
{
    private const string URL = "http://freegeoip.net/json/";
    public static Action<string> OnCountryCheckFinished = delegate { };
    public static string DEFAULT_COUNTRY = "default";
    /// <summary>
    /// Seconds from the start of polling; checked once per frame after the reply checks, so with 5
    /// the loop ends on the first frame more than 5 seconds in.
    /// </summary>
    public static float timeout = 5;

	private WWW www;
    public bool p_loading { get; private set; }

    private void Awake()
    {
		this.p_loading = false;
	}

	private void Start ()
    {
        DoRequest();
	}

    private void OnWWWLoaded(string text)
    {
        // If parsing throws, the exception is swallowed and Country is not assigned, keeping its
        // earlier value.
        try
        {      
            JSONNode node = JSON.Parse(text);
            JSONNode countryCode = node["country_code"];
            PlayerPrefsAdapter.Country = countryCode.Value;
        }
        catch (Exception)
        {
        }
    }

    private void DoRequest()
    {
        if (p_loading)
            Debug.LogWarning("Already loading the result");
        this.www = new WWW(URL);
        this.p_loading = true;
        StartCoroutine(this.GetWWW());
    }

    private IEnumerator GetWWW()
    {
        DateTime start = DateTime.Now;

        // The branches below set www to null once the request ends, which stops the loop on the
        // next pass.
        while (this.www != null)
        {
            if (string.IsNullOrEmpty(this.www.error) == false)
            {
                Debug.Log(this.www.error);
                this.p_loading = false;

                this.www.Dispose();
                this.www = null;
            }
            else if (this.www != null && this.www.isDone && this.www.bytesDownloaded <= 0)
            {
                this.p_loading = false;

                this.www.Dispose();
                this.www = null;
            }
            else if (this.www != null && this.www.isDone)
            {
                this.OnWWWLoaded(this.www.text);
                this.p_loading = false;

                this.www.Dispose();
                this.www = null;
            }

            // Measured on each pass, so a request still pending after the timeout is abandoned.
            if ((DateTime.Now - start).TotalSeconds > timeout)
                break;

            yield return null;
        }

        // Listeners are always told, with the stored country, even after an error or a timeout.
        // Then the checker removes itself, and a request still pending is stopped.
        if (this.www != null)
            this.www.Dispose();
        this.OnCountryCheckFinishedAction();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Listeners get the stored country, which is the earlier value whenever this request did not
    /// update it.
    /// </summary>
    private void OnCountryCheckFinishedAction()
    {
        if (OnCountryCheckFinished != null)
            OnCountryCheckFinished(PlayerPrefsAdapter.Country);
    }
}
