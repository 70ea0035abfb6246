// Stand-in for the Unity engine's runtime services (not Unity's code): input fed by the host,
// game time, saved settings for the run, and the application's scene loading.
namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        /// <summary>Where the host puts the pointer, in screen pixels.</summary>
        public static Vector3 mousePosition;
        /// <summary>What the host holds down; each frame reads it and sees what changed since the last.</summary>
        public static bool mouseHeld;
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        private static bool mouse, mouseBefore;
        private static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            mouseHeld = mouse = mouseBefore = false;
            keysHeld.Clear();
            keys.Clear();
            keysBefore.Clear();
        }

        internal static void NextFrame()
        {
            mouseBefore = mouse;
            mouse = mouseHeld;
            keysBefore = keys;
            keys = new HashSet<KeyCode>(keysHeld);
        }

        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse && !mouseBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouse && mouseBefore;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);
    }

    public static class Time
    {
        public static float time => (float)Engine.frame / Engine.FrameRate;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;

        /// <summary>Values last for the run, so there is nothing to write.</summary>
        public static void Save()
        {
        }
    }

    public class AsyncOperation
    {
        public float progress;
    }

    public static class Application
    {
        /// <summary>The host's build version.</summary>
        public static string version = "";
        public static int targetFrameRate;

        public static void LoadLevel(string name) => Engine.Load(name, false);
        public static void LoadLevelAdditive(string name) => Engine.Load(name, true);
        public static void Quit() => Engine.quit = true;
    }
}
