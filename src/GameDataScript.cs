/*
 * Keeps one persistent object that holds the audio switches, HTTP helpers and save data. Awake
 * keeps the first instance across scene loads and destroys later copies. It then loads the sound
 * and music switches from PlayerPrefs, where a blank value means on and any other value means off.
 * GET and POST start a WWW request plus a coroutine that hands the finished request to a success
 * or failure callback. The WebGL part calls page functions through Application.ExternalCall;
 * InitLocalStorage and LoadData complete those steps and fire callbacks stored beforehand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class GameDataScript : MonoBehaviour 
{
    /// <summary>
    /// Set by the first Awake; GetInstance returns null before then.
    /// </summary>
    private static GameDataScript INSTANCE;

    public AudioSource fxAudioSource;    

    // game default settings
    public static bool SFX_ENABLED = true;
    public static bool BGM_ENABLED = true;

    private static string SFX_KEY = "_sfx";
    private static string BGM_KEY = "_bgm";

    /// <summary>
    /// Set only by InitLocalStorage; it gates SaveWebGLLocalStorage.
    /// </summary>
    public static bool HAS_WEB_GL_LOCAL_STORAGE = false;

    /// <summary>
    /// Replaced wholesale by LoadData when parsed JSON arrives.
    /// </summary>
    private static JSONClass GAME_DATA = new JSONClass();

    private void Awake()
    {
        if (INSTANCE == null)
        {
            INSTANCE = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A later instance is removed so the static INSTANCE stays the first one.
            Destroy(this.gameObject);

            // If this instance of GameDataScript is to be destroyed, skip everything below.
            return;
        }

        QualitySettings.vSyncCount = 0;  // VSync must be disabled
        // With vSync off, targetFrameRate caps rendering at 60 fps.
        Application.targetFrameRate = 60;

        // load sfx data
        if (this.GetPData(SFX_KEY) == null || this.GetPData(SFX_KEY) == string.Empty)
        {
            // GetPData turns blank strings into null, so only a stored non-blank value such as "0"
            // switches sound off.
            GameDataScript.SFX_ENABLED = true;
        }
        else
        {
            GameDataScript.SFX_ENABLED = false;
        }

        // load bgm data
        if (this.GetPData(BGM_KEY) == null || this.GetPData(BGM_KEY) == string.Empty)
        {
            // Same rule as for sound: a missing or blank music key means enabled.
            GameDataScript.BGM_ENABLED = true;
        }
        else
        {
            GameDataScript.BGM_ENABLED = false;
        }
    }

    public static GameDataScript GetInstance()
    {
        return INSTANCE;
    }

    public delegate void HttpCallbackDelegate(WWW www);
    /// <summary>
    /// Sends the fields as an escaped query string on the URL and no form, so WWW issues a GET.
    /// </summary>
    public WWW GET(string url, Dictionary <string,string> getVars, HttpCallbackDelegate successCallback, HttpCallbackDelegate failCallback)
    {
        string query = string.Empty;
        if (getVars != null)
        {
            foreach (KeyValuePair<string, string> getVar in getVars)
            {
                // The first pair gets '?' and later ones '&', in the dictionary's enumeration
                // order: {a:"1", b:"x y"} gives ?a=1&b=x+y, since EscapeURL writes spaces as '+'.
                query += (query == string.Empty ? "?" : "&") + WWW.EscapeURL(getVar.Key) + "=" + WWW.EscapeURL(getVar.Value);
            }
        }
        WWW www = new WWW(url + query);
        // The request is returned at once; the callbacks fire later from a coroutine on this
        // object, so they depend on this object staying alive.
        StartCoroutine(WaitForRequest(www, successCallback, failCallback));

        return www;
    }

    public WWW POST(string url, Dictionary<string, string> postVars, HttpCallbackDelegate successCallback, HttpCallbackDelegate failCallback) 
    {
        WWWForm form = new WWWForm();
        if (postVars != null)
        {
            foreach (KeyValuePair<string, string> postVar in postVars)
            {
                // Values go in as form fields, and a WWW built with a form issues a POST.
                form.AddField(postVar.Key, postVar.Value);
            }
        }
        WWW www = new WWW(url, form);
        StartCoroutine(WaitForRequest(www, successCallback, failCallback));

        return www;
    }

    private IEnumerator WaitForRequest(WWW www, HttpCallbackDelegate successCallback, HttpCallbackDelegate failCallback)
    {
        // Suspends until the download finishes; a null error counts as success, and either
        // callback may be null.
        yield return www;

        // check for errors
        if (www.error == null)
        {
            if(successCallback != null)
            {
                successCallback(www);
            }
        }
        else
        {
            if (failCallback != null)
            {
                failCallback(www);
            }
        }
    }

    ////////////////////////////////////
    //
    // Data persistence
    //
    ////////////////////////////////////
    public string GetPData(string id)
    {
        // PlayerPrefs returns an empty string for an unknown key; that case and whitespace-only
        // data are both reported as null.
        string data = PlayerPrefs.GetString(id);
        if(data == null || data.Trim().Equals(string.Empty))
        {
            return null;
        }

        return data;
    }

    public void SetPData(string id, string data)
    {
        PlayerPrefs.SetString(id, data);
    }

    public void Save()
    {
        PlayerPrefs.Save();
    }

    public void SetSFXEnabled(bool bEnabled)
    {
        if (bEnabled)
        {
            // Enabled is stored as an empty string so it reads back as null, the same as never
            // set; disabled stores "0".
            this.SetPData(SFX_KEY, string.Empty);
        }
        else
        {
            this.SetPData(SFX_KEY, "0");
        }
        GameDataScript.SFX_ENABLED = bEnabled;

        // Writes PlayerPrefs to disk right away.
        this.Save();
    }

    public void SetBGMEnabled(bool bEnabled)
    {
        if (bEnabled)
        {
            this.SetPData(BGM_KEY, string.Empty);
        }
        else
        {
            this.SetPData(BGM_KEY, "0");
        }
        GameDataScript.BGM_ENABLED = bEnabled;

        this.Save();
    }

    public static void SendEmail(string email, string subject, string body)
    {
        // Subject and body are escaped with spaces as %20, since mailto does not read '+' as a
        // space.
        subject = EscapeURL(subject);
        body = EscapeURL(body);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private static string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    ////////////////////////////////////
    //
    // Audio
    //
    ////////////////////////////////////
    public void PlaySFX(AudioClip clip)
    {
        // Clips are skipped entirely while the global sound switch is off.
        if (GameDataScript.SFX_ENABLED)
        {
            this.fxAudioSource.PlayOneShot(clip);
        }
    }

    ////////////////////////////////////
    //
    // WEBGL localstorage code
    //
    ////////////////////////////////////
    private void SaveWebGLLocalStorage()
    {
        if (HAS_WEB_GL_LOCAL_STORAGE)
        {
            // Sends the whole GAME_DATA tree as JSON text to the page's setData function.
            Application.ExternalCall("setData", GameDataScript.GAME_DATA.ToString());
        }
    }

    public delegate void OnLoadCallbackDelegate();
    private OnLoadCallbackDelegate onLoadCallback;

    public void LoadWebGLLocalStorage(OnLoadCallbackDelegate onLoadCallback)
    {
        this.onLoadCallback = onLoadCallback;
        // Passes this object's name to the page's getData function; the stored callback fires only
        // when LoadData runs later.
        Application.ExternalCall("getData", this.gameObject.name);
    }

    public void LoadData(string data)
    {
        try
        {
            // If parsing fails, the exception is ignored and the old GAME_DATA stays, but the
            // callback below still runs.
            GameDataScript.GAME_DATA = JSONNode.Parse(data).AsObject;
        }
        catch(Exception) {}

        if (this.onLoadCallback != null)
        {
            this.onLoadCallback();
        }
    }

    private OnLoadCallbackDelegate onCheckLocalStorageSuccess;
    private OnLoadCallbackDelegate onCheckLocalStorageFail;

    public void CheckLocalStorage(OnLoadCallbackDelegate onCheckLocalStorageSuccess, OnLoadCallbackDelegate onCheckLocalStorageFail)
    {

        this.onCheckLocalStorageSuccess = onCheckLocalStorageSuccess;
        this.onCheckLocalStorageFail = onCheckLocalStorageFail;

        // Both callbacks wait for InitLocalStorage, which picks one of them from the reply.
        Application.ExternalCall("checkLocalStorage", this.gameObject.name);
    }

    public void InitLocalStorage(string strHasWebGLLocalStorage)
    {
        // A positive integer string means storage exists: "1" gives true and "0" gives false;
        // non-numeric text makes int.Parse throw.
        GameDataScript.HAS_WEB_GL_LOCAL_STORAGE = (int.Parse(strHasWebGLLocalStorage) > 0);

        if (GameDataScript.HAS_WEB_GL_LOCAL_STORAGE) {
            // On success the data is read first, and the success callback waits for LoadData.
            this.LoadWebGLLocalStorage(this.onCheckLocalStorageSuccess);
        } else
        {
            this.onCheckLocalStorageFail();
        }
    }
}
