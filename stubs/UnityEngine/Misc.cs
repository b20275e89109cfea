// Stand-in for the Unity engine (UnityEngine): Debug, Application, PlayerPrefs, no-op rendering/particles, Social, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, not to the Unity console.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public enum NetworkReachability { NotReachable }

    public static class Application
    {
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BubbleGame");
        public static bool quitRequested;
        public static NetworkReachability internetReachability { get; } = NetworkReachability.NotReachable;
        /// <summary>
        /// Only sets quitRequested; the process keeps running.
        /// </summary>
        public static void Quit() => quitRequested = true;
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                        prefs[kv.Key] = kv.Value switch { long l => (int)l, double d => (float)d, var v => v?.ToString() };
                return prefs;
            }
        }

        public static void Reload() => prefs = null;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }

        /// <summary>
        /// Every set writes the whole file at once, where Unity writes prefs to disk on Save or on
        /// quit.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    }

    public class Material : Object
    {
        public void SetColor(string propertyName, Color color) { }
        public void SetFloat(string propertyName, float value) { }
    }

    public class Renderer : Component
    {
        Material mat;
        public Material material => mat ??= new Material();
        /// <summary>
        /// Built from position and lossyScale alone, not from any mesh, unlike Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public static class Social
    {
        class LocalUser : ILocalUser { public bool authenticated => false; }
        public static ILocalUser localUser { get; } = new LocalUser();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
}
