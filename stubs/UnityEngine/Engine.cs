// A plain stand-in for Unity's API (not a rebuild of Unity): Application, yield instructions, WWW,
// Resources and its assets, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        internal static string level = "";

        public static string persistentDataPath
        {
            get { return dataPath ?? (dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Game")); }
            set { dataPath = value; }
        }
        public static string loadedLevelName { get { return level; } }
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Only these ten languages are told apart here and any other culture gives Unknown, unlike
        /// Unity, which reports many more languages.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "en": return SystemLanguage.English;
                    case "zh": return SystemLanguage.Chinese;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "ko": return SystemLanguage.Korean;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            if (Player.HasScene(levelName)) return Player.Load(levelName);
            Debug.LogError("Scene '" + levelName + "' couldn't be loaded because it has not been added to the build settings");
            return null;
        }

        /// <summary>
        /// The URL is only written to standard output in this stub, unlike Unity, which opens it in
        /// the browser or the app that handles it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
            Console.Out.Flush();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal bool done;
        public bool isDone { get { return done; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>A real HTTP GET (HttpClient honours http_proxy), started at once; yielding it waits for the end.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        string body, failure;

        public WWW(string url) { task = Fetch(url); }

        async Task Fetch(string address)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(address))
                {
                    body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.Message; }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public string text { get { return isDone ? body : null; } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
    public class Sprite : Object { }
    public class Texture2D : Object
    {
        internal string file;
        /// <summary>
        /// Returns the bytes of the source file, not an encoding of the texture's current pixels as
        /// in Unity.
        /// </summary>
        public byte[] EncodeToPNG() { return File.ReadAllBytes(file); }
    }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }
    public class Material : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object[]> cache = new Dictionary<string, Object[]>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        static Object Load(string path, Type systemTypeInstance)
        {
            return Assets(path, false).FirstOrDefault(systemTypeInstance.IsInstanceOfType);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            IEnumerable<Object> found = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .SelectMany(f => Assets(Path.ChangeExtension(Path.GetRelativePath(Root, f), null), true))
                : Assets(path, true);
            return found.OfType<T>().ToArray();
        }

        /// <summary>
        /// This stub frees nothing and the cache keeps every loaded asset, unlike Unity, which
        /// unloads the assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progress = 1f }; }

        // The asset at path (no extension); with slices, a .png also yields its 32x32 cells.
        static Object[] Assets(string path, bool slices)
        {
            string key = path + (slices ? "#all" : "");
            if (cache.TryGetValue(key, out Object[] found)) return found;
            string file = new[] { ".csv", ".json", ".txt", ".png", ".wav" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (file == null) return cache[key] = new Object[0];
            string name = Path.GetFileName(path);
            var assets = new List<Object>();
            if (file.EndsWith(".wav")) assets.Add(new AudioClip { name = name });
            else if (!file.EndsWith(".png")) assets.Add(new TextAsset { name = name, text = File.ReadAllText(file) });
            else if (!slices) assets.AddRange(new Object[] { new Sprite { name = name }, new Texture2D { name = name, file = file } });
            else
            {
                // Width and height come from the PNG header, so a 64x96 image gives 2 x 3 = 6
                // sprites named name_0 to name_5, unlike Unity, which returns the slices set in
                // the sprite's import settings.
                byte[] head = new byte[24];
                using (FileStream s = File.OpenRead(file)) s.ReadExactly(head, 0, 24);
                int width = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                int height = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                for (int i = 0, n = width / 32 * (height / 32); i < n; i++) assets.Add(new Sprite { name = name + "_" + i });
            }
            return cache[key] = assets.ToArray();
        }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || storePath != path)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    storePath = path;
                }
                return store;
            }
        }

        internal static void Drop() { store = null; }

        public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.Floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value; }
        public static void DeleteKey(string key) { Data.Ints.Remove(key); Data.Floats.Remove(key); Data.Strings.Remove(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }
}
