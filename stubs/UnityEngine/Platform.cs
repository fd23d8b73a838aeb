// Stand-in of the Unity engine's services: Time, Input, Application and its paths, PlayerPrefs kept in
// a file, Resources read from the game's src/Resources folder, assets, attributes, Debug, JsonUtility,
// and the audio, animation and physics components, which hold their state and do nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Real seconds since the start, whatever the time scale.</summary>
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>The key was pressed and released: it reads as up for the next frame.</summary>
        public static void Press(KeyCode key) { up.Add(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        internal static void EndFrame() { up.Clear(); }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        private static string dataPath;

        /// <summary>Where PlayerPrefs and the game's files are kept: the setting GAME_DATA_PATH, or a folder in the user's profile.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "duel-game");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath is read-only and set by the platform; this one can be
            // set, and setting it makes PlayerPrefs reread its file from the new folder on next
            // use.
            set { dataPath = value; PlayerPrefs.Reload(); }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Always true here, while Unity gives false in the Editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>The URLs the game asked the system to open, latest last; each is printed, as a browser would show it.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Unity asks the system to open the URL; here it is only recorded in OpenedUrls and
        /// printed.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Console.WriteLine("open " + url); }

        /// <summary>The game quit; a test that starts the game anew sets it back.</summary>
        public static bool HasQuit { get; set; }
        public static void Quit()
        {
            if (HasQuit) return;
            // Unity ends the player after sending OnApplicationQuit; here the process keeps
            // running, and HasQuit makes later calls do nothing until it is set back.
            HasQuit = true;
            Player.Broadcast("OnApplicationQuit");
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed name, unlike Unity, which reports the real device model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Handheld
    {
        public static int Vibrations { get; private set; }
        /// <summary>
        /// Only counts the calls; Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate() { Vibrations++; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reload() { values = null; }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        /// <summary>
        /// Every value is kept as a string, so GetInt on a key stored with SetString parses it and
        /// gives defaultValue only if it is not a whole number; Unity keeps int and string values
        /// apart.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Each Set and DeleteKey writes the whole JSON file at once, while Unity writes its stored
        /// preferences on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();

        /// <summary>What a prefab that isn't written holds, as a start's table gives it: build fills the blank prefab.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build) { prefabs[path] = build; loaded.Remove(path); }

        /// <summary>The folder that stands for the game's Resources: the setting GAME_RESOURCES_PATH, or the build output's copy of src/Resources.</summary>
        public static string Folder = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The file of that name under the Resources folder, by its extension; otherwise a blank prefab.</summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object o) && o != null) return o;
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Unity's Resources.Load gives null for a path with no asset; here the caller gets a
            // blank, inactive-in-scene prefab, filled by the builder registered for that path if
            // there is one.
            if (file == null)
            {
                GameObject prefab = Player.NewPlaceholder(Path.GetFileName(path));
                Player.RemoveRoot(prefab);
                prefab.asset = true;
                if (prefabs.TryGetValue(path, out Action<GameObject> build))
                    using (Player.Building()) build(prefab);
                o = prefab;
            }
            else
            {
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    // Images and sounds are empty objects: a texture's width and height and a
                    // clip's length stay 0, unlike Unity's loaded assets.
                    case ".png": case ".jpg": o = new Texture2D(); break;
                    case ".wav": case ".ogg": case ".mp3": o = new AudioClip(); break;
                    default: o = new TextAsset { text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) }; break;
                }
                o.name = Path.GetFileName(path);
            }
            loaded[path] = o;
            return o;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName)
        {
            // Unity gives -1 for a layer name that is not defined; here an unknown name is
            // appended and gets the next index.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        /// <summary>
        /// The message is dropped; Unity writes it to the console and log.
        /// </summary>
        public static void Log(object message) { }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes public properties and skips private fields marked
        /// SerializeField, while Unity's JsonUtility does the opposite on both.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static string ToJson(object obj, bool prettyPrint) { return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint }); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    // ---- audio, animation and physics: they hold their state ----

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing is heard, and isPlaying stays true until Stop even for a clip that does not
        /// loop; Unity clears it when such a clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; time = 0f; }
        /// <summary>
        /// The delay is ignored and the clip starts at once.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { isPlaying = false; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>A clip of an Animation; setting its time moves the playing clip to that point.</summary>
    public class AnimationState
    {
        internal Animation owner;
        internal string name;

        public float normalizedTime
        {
            get { return owner.Playing == name ? Mathf.Clamp01(1f - (owner.endsAt - Time.time) / Animation.ClipLength) : 0f; }
            set { if (owner.Playing == name) owner.endsAt = Time.time + (1f - value) * Animation.ClipLength; }
        }
    }

    /// <summary>
    /// A played clip ends after a short time; what it shows is not drawn. The clips are not here:
    /// the animation events that a clip would send when it ends are given by AddClipEvent, as the
    /// clip asset would hold them.
    /// </summary>
    public class Animation : Behaviour
    {
        public const float ClipLength = 0.5f;
        private static readonly List<Animation> playing = new List<Animation>();
        internal float endsAt = -1f;
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [SerializeField] private List<string> clipEvents = new List<string>();

        static Animation() { Player.OnFrame(EndClips); }

        public string Playing { get; private set; }
        public bool isPlaying { get { return Playing != null && Time.time < endsAt; } }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { owner = this, name = name };
                return s;
            }
        }

        /// <summary>When the clip (null: the default clip) ends, functionName is sent to the object.</summary>
        public void AddClipEvent(string clip, string functionName) { clipEvents.Add((clip ?? "") + ":" + functionName); }

        public bool Play() { return Play(null, PlayMode.StopSameLayer); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(null, mode); }
        public bool Play(string animation, PlayMode mode)
        {
            Playing = animation ?? "";
            // Every clip lasts ClipLength seconds, the PlayMode is ignored and Play always returns
            // true; Unity returns false when the clip does not exist.
            endsAt = Time.time + ClipLength;
            if (!playing.Contains(this)) playing.Add(this);
            return true;
        }
        public void Rewind() { endsAt = Time.time + ClipLength; }
        public void Stop() { Playing = null; }

        private static void EndClips()
        {
            foreach (Animation a in playing.ToArray())
            {
                if (a.destroyed || a.Playing == null) { playing.Remove(a); continue; }
                if (Time.time < a.endsAt || !a.gameObject.activeInHierarchy) continue;
                playing.Remove(a);
                foreach (string e in a.clipEvents.Where(e => e.StartsWith(a.Playing + ":")).ToList())
                    a.gameObject.SendMessage(e.Substring(a.Playing.Length + 1));
            }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public string State { get; private set; }
        public Vector3 LookAtPosition { get; private set; }
        public float LookAtWeight { get; private set; }
        /// <summary>
        /// Only the state name is kept; layer and normalizedTime are ignored.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { State = stateName; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetLookAtPosition(Vector3 p) { LookAtPosition = p; }
        public void SetLookAtWeight(float w) { LookAtWeight = w; }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public float maxAngularVelocity = 7f;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// The torque is added straight to angularVelocity, whatever the mode, mass, constraints or
        /// maxAngularVelocity; nothing here moves a body by its velocity.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += torque; }
    }
}
