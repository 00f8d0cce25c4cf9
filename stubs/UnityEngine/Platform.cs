// Stand-in for Unity's platform side: Application, Screen, PlayerPrefs (a file in the data folder), Resources
// (a host registry), TextAsset, WWW/WWWForm (real HTTP, redirected to a server on this machine) and the
// Android Java bridge (dispatched to host handlers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class Headless
    {
        /// <summary>The data folder: persistentDataPath, and where PlayerPrefs.txt lives. Null keeps PlayerPrefs in memory.</summary>
        public static string DataPath;
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static SystemLanguage Language = SystemLanguage.English;
        /// <summary>"host:port" that replaces the scheme, host and port of every WWW url; null: 127.0.0.1:8085, where the
        /// loopback web services listen by default.</summary>
        public static string RedirectHost;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        internal static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> builtResources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Func<string, object[], object>> javaClasses = new Dictionary<string, Func<string, object[], object>>();
        internal static readonly HashSet<string> reported = new HashSet<string>();

        public static void RegisterResource(string path, Object asset) { resources[path] = () => asset; builtResources.Remove(path); }

        /// <summary>The builder runs on the first Load of the path after each Reset.</summary>
        public static void RegisterResource(string path, Func<Object> builder) { resources[path] = builder; builtResources.Remove(path); }

        /// <summary>The handler gets the method or field name ("&lt;init&gt;" for a constructor) and the arguments.</summary>
        public static void RegisterJavaClass(string javaClassName, Func<string, object[], object> handler) { javaClasses[javaClassName] = handler; }

        internal static void ReportOnce(string message)
        {
            if (reported.Add(message)) Debug.LogWarning(message);
        }

        static partial void ResetPlatform()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
            builtResources.Clear();
            reported.Clear();
            PlayerPrefs.Unload();
            RenderTexture.active = null;
            Camera.instances.Clear();
        }
    }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Korean = 23, Polish = 27, Spanish = 34, Unknown = 42 }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get { return Headless.ScreenWidth; } }
        public static int height { get { return Headless.ScreenHeight; } }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string persistentDataPath { get { return Headless.DataPath ?? ""; } }
        /// <summary>
        /// Always reports Android here, while Unity reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return Headless.Language; } }

        /// <summary>
        /// Unity opens the URL in the system browser; this stub logs it and records it in
        /// Headless.OpenedUrls.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            Headless.OpenedUrls.Add(url);
        }

        /// <summary>
        /// Unity ends the player; this stub only logs and sets Headless.QuitRequested, so the
        /// caller keeps running.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Headless.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return string.IsNullOrEmpty(Headless.DataPath) ? null : Path.Combine(Headless.DataPath, "PlayerPrefs.txt"); } }

        internal static void Unload() { values = null; loadedFrom = null; }

        // One entry per line: type letter (i, f, s), tab, key, tab, value; backslash, tab and line breaks escaped.
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (path == null || !File.Exists(path)) return values;
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), text = Unescape(parts[2]);
                    if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                    else if (parts[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                    else if (parts[0] == "s") values[key] = text;
                }
                return values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
                c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        private static void Write()
        {
            string path = FilePath;
            if (path == null) return;
            var sb = new StringBuilder();
            foreach (var pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
        }

        private static void Set(string key, object value)
        {
            Dictionary<string, object> v = Values;
            if (v.TryGetValue(key, out object old) && old.Equals(value)) return;
            v[key] = value;
            // Each change is written to PlayerPrefs.txt at once, while Unity writes its stored
            // preferences on PlayerPrefs.Save or at quit.
            Write();
        }

        private static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Write();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Starts out done, unlike Unity, where asynchronous operations finish over later frames.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public int priority { get; set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            if (Headless.builtResources.TryGetValue(path, out Object built) && built != null) return built;
            if (!Headless.resources.TryGetValue(path, out Func<Object> builder))
            {
                Headless.ReportOnce("Resources.Load: nothing registered at \"" + path + "\"");
                return null;
            }
            Object asset = builder();
            Headless.builtResources[path] = asset;
            return asset;
        }

        /// <summary>
        /// The load happens synchronously inside this call, and the request is already done when it
        /// is returned, unlike Unity, which loads over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        /// <summary>
        /// Unloads nothing and returns an operation that is already done, whereas Unity frees
        /// assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Loop.objects.ToArray())
            {
                if (go.destroyed) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            foreach (Object o in Headless.builtResources.Values)
                if (o != null && !(o is GameObject) && type.IsInstanceOfType(o) && !found.Contains(o)) found.Add(o);
            return found.ToArray();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW : IDisposable
    {
        private sealed class Result
        {
            internal byte[] bytes = new byte[0];
            internal string error;
        }

        private static readonly HttpClient client = new HttpClient();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task<Result> request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            // The request goes to the redirected address from Redirect, not to the url given,
            // which Unity would contact as written.
            request = Send(Redirect(url), form, cancel.Token);
        }

        public string url { get; private set; }
        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return isDone ? request.Result.error : null; } }
        public int bytesDownloaded { get { return isDone ? request.Result.bytes.Length : 0; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(request.Result.bytes) : ""; } }

        public void Dispose() { cancel.Cancel(); }

        private static string Redirect(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return url;
            return "http://" + (string.IsNullOrEmpty(Headless.RedirectHost) ? "127.0.0.1:8085" : Headless.RedirectHost) + uri.PathAndQuery;
        }

        private static async Task<Result> Send(string url, WWWForm form, CancellationToken token)
        {
            var result = new Result();
            try
            {
                using (HttpResponseMessage response = form == null
                    ? await client.GetAsync(url, token).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields), token).ConfigureAwait(false))
                {
                    result.bytes = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { result.error = "Request aborted"; }
            catch (Exception e) { result.error = e.InnerException?.Message ?? e.Message; }
            return result;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Dispatch("<init>", args);
        }

        internal AndroidJavaObject(string className, bool isClass) { this.className = className; }

        private object Dispatch(string member, object[] args)
        {
            args = args ?? new object[0];
            if (Headless.javaClasses.TryGetValue(className, out var handler)) return handler(member, args);
            Headless.ReportOnce("AndroidJavaObject: no handler for Java class " + className);
            return null;
        }

        private static T As<T>(object value)
        {
            if (value is T t) return t;
            if (value == null) return default(T);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void Call(string methodName, params object[] args) { Dispatch(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Dispatch(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Dispatch(methodName, args)); }
        public T GetStatic<T>(string fieldName) { return As<T>(Dispatch(fieldName, null)); }
        /// <summary>
        /// Releases nothing, whereas Unity frees the underlying Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
