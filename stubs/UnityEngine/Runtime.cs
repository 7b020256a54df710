// Stand-in for the Unity engine (not rebuilt): time, screen, immediate-mode GUI, settings,
// PlayerPrefs (kept in playerprefs.json in the working directory), the WWW HTTP client and the
// Application calls. WWW makes real requests with .NET's HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.FRAME;
    }

    public static class Screen
    {
        public static int width = 720, height = 1280;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) => Engine.labels.Add(text);
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);

        /// <summary>Calls a function of the page that hosts a web build; here, WebPage.</summary>
        public static void ExternalCall(string functionName, params object[] args) => WebPage.Call(functionName, args);
    }

    public static class PlayerPrefs
    {
        const string FILE = "playerprefs.json";
        static Dictionary<string, string> data;

        static Dictionary<string, string> Data => data ??= File.Exists(FILE)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FILE))
            : new Dictionary<string, string>();

        public static string GetString(string key) => Data.TryGetValue(key, out string value) ? value : "";
        public static void SetString(string key, string value) => Data[key] = value;
        public static void Save() => File.WriteAllText(FILE, JsonSerializer.Serialize(Data));
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>A GET without a form, a form-encoded POST with one; error is null on a 2xx answer.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form) => request = Send(url, form);

        public bool isDone => request.IsCompleted;
        public string error { get; private set; }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    /// <summary>
    /// Stand-in for the web page that hosts a WebGL build (the browser is the host there): it answers
    /// the game's ExternalCalls through SendMessage, and keeps one saved text in its local storage.
    /// </summary>
    public static class WebPage
    {
        /// <summary>Whether the browser offers local storage; only a test clears it.</summary>
        public static bool hasLocalStorage = true;
        static string storage = "";

        internal static void Call(string function, object[] args)
        {
            switch (function)
            {
                case "checkLocalStorage": GameObject.Find((string)args[0]).SendMessage("InitLocalStorage", hasLocalStorage ? "1" : "0"); break;
                case "getData": GameObject.Find((string)args[0]).SendMessage("LoadData", storage); break;
                case "setData": storage = (string)args[0]; break;
            }
        }
    }
}
