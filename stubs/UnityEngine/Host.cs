// Stand-in for the game engine (UnityEngine, Unity 4 API): the frame loop, time, input, levels,
// resources, saved preferences and the screen. Host is not an engine class: it is the part that a
// program hosting the scripts (example/ and the tests) calls to step frames and drive the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static HashSet<long> contacts = new HashSet<long>();

        /// <summary>Level names by build index, for Application.LoadLevel.</summary>
        public static string[] levels = new string[0];
        /// <summary>Called after a level load with the level's name; it builds that level's objects.</summary>
        public static Action<string> levelBuilder;
        public static bool quitRequested;

        /// <summary>Steps one frame of Time.deltaTime.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Each(b => { if (!b.started) { b.started = true; b.Send("Start"); } }, false);
            Each(b => b.Send("FixedUpdate"));
            Triggers();
            Each(b => b.Send("Update"));
            foreach (MonoBehaviour b in All<MonoBehaviour>()) b.RunInvokesAndRoutines();
            Each(b => b.Send("LateUpdate"));
            Each(b => b.Send("OnGUI"));
            foreach (ParticleSystem p in All<ParticleSystem>()) p.Advance(Time.deltaTime);
            Input.buttonsDown.Clear();
            if (Application.pending != null) Application.Load();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Presses a mouse button (or the first touch) for the next frame.</summary>
        public static void PressMouseButton(int button) { Input.buttonsDown.Add(button); }

        /// <summary>Sends OnApplicationPause to every running script, as the engine does when the app is paused.</summary>
        public static void Pause(bool paused) { Each(b => b.Send("OnApplicationPause", paused), false); }

        /// <summary>Empties the scene and resets time, levels and input.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.scene.ToArray()) Object.Destroy(go);
            Time.time = 0f;
            Time.frameCount = 0;
            contacts.Clear();
            levels = new string[0];
            levelBuilder = null;
            quitRequested = false;
            Application.pending = null;
            Application.loadedLevelName = "";
            Application.loadedLevel = 0;
            Input.buttonsDown.Clear();
            SoundManager.connections.Clear();
        }

        internal static IEnumerable<T> All<T>() where T : Component
        {
            return GameObject.scene.ToArray().SelectMany(go => go.components.ToArray()).OfType<T>();
        }

        /// <summary>Calls a message on every enabled (and started) behaviour of an active object.</summary>
        static void Each(Action<Behaviour> call, bool startedOnly = true)
        {
            foreach (Behaviour b in All<Behaviour>())
                if (b.Live && (b.started || !startedOnly)) call(b);
        }

        internal static void Message(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && c) ((MonoBehaviour)c).Send(message, arg);
        }

        static void Triggers()
        {
            Collider[] all = Physics.Colliders();
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < all.Length; i++) {
                for (int j = i + 1; j < all.Length; j++) {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                    long pair = (long)a.GetInstanceID() << 32 | (uint)b.GetInstanceID();
                    now.Add(pair);
                    if (contacts.Contains(pair)) continue;
                    Message(a.gameObject, "OnTriggerEnter", b);
                    Message(b.gameObject, "OnTriggerEnter", a);
                }
            }
            contacts = now;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Input
    {
        internal static readonly HashSet<int> buttonsDown = new HashSet<int>();

        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
    }

    public static class Application
    {
        internal static string pending;

        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>The load happens at the end of the current frame.</summary>
        public static void LoadLevel(string name) { pending = name; }

        public static void LoadLevel(int index) { pending = Host.levels[index]; }

        public static void Quit() { Host.quitRequested = true; }

        internal static void Load()
        {
            string name = pending;
            pending = null;
            foreach (GameObject go in GameObject.scene.ToArray())
                if (!go.Kept) Object.Destroy(go);
            loadedLevelName = name;
            loadedLevel = Array.IndexOf(Host.levels, name);
            if (Host.levelBuilder != null) Host.levelBuilder(name);
        }
    }

    public enum SystemLanguage { English, French, German }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Loads from Resources/ beside the program: a .wav as a blank clip, an .asset as the
        /// ScriptableObject its "m_Script" line names with its "field: value" lines, else the text.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string name = Path.GetFileName(path);
            switch (Path.GetExtension(file)) {
            case ".wav": return new AudioClip { name = name };
            case ".asset": return LoadAsset(File.ReadAllLines(file), name);
            default: return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }

        static Object LoadAsset(string[] lines, string name)
        {
            Dictionary<string, string> fields = lines.Where(l => l.Contains(':'))
                .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim());
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fields["m_Script"])).First(t => t != null);
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = name;
            foreach (System.Reflection.FieldInfo f in type.GetFields()) {
                string value;
                if (!fields.TryGetValue(f.Name, out value)) continue;
                if (f.FieldType == typeof(bool)) f.SetValue(asset, bool.Parse(value));
                else if (f.FieldType == typeof(string[])) f.SetValue(asset, value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                else f.SetValue(asset, value);
            }
            return asset;
        }
    }

    public static class PlayerPrefs
    {
        static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> prefs;

        /// <summary>The file Save writes and a new run reads; set by the host.</summary>
        public static string path { get { return file; } set { file = value; prefs = null; } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1)) : new Dictionary<string, string>();
                return prefs;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { Prefs[key] = value; }

        public static void Save() { File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        static int seedValue;

        public static int seed { get { return seedValue; } set { seedValue = value; generator = new System.Random(value); } }

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) { return generator.Next(min, max); }
    }
}
