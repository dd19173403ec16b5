// Stand-in for the rest of the Unity engine that the game's scripts touch: Debug (one line each on
// standard output), Resources (Assets/Resources files and host-registered objects), assets,
// renderers, colliders, the camera (screen and world one to one), input, screen, Animator (with
// host-given clip events), WWW and AssetBundle over a local folder, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class AudioClip : Object { }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }

        /// <summary>Host API: the blank sprite that stands for missing art.</summary>
        public static Sprite Blank(string name, float width = 1, float height = 1) { return new Sprite { name = name, rect = new Rect(0, 0, width, height) }; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The folder Resources reads, relative to the working directory as in the editor.</summary>
        public static string Root = "Assets/Resources";

        /// <summary>Host API: an object (prefab, sprite) loadable under a Resources path.</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The registered objects of the type directly in the folder, in registration order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return registered.Where(pair => string.Equals(Path.GetDirectoryName(pair.Key), path, StringComparison.OrdinalIgnoreCase))
                .Select(pair => pair.Value).OfType<T>().ToArray();
        }

        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) file = Path.Combine(Root, path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds bounds
        {
            get
            {
                var size = sprite == null ? Vector3.zero : sprite.bounds.size;
                var s = transform.localScale;
                return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
        public override Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, size); } }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 5f;

        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
    }

    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component { }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<(string parameter, string message, float time, object argument)> clipEvents = new List<(string, string, float, object)>();

        /// <summary>
        /// Host API: when the bool or trigger named turns true (or, for "", when the object
        /// appears), the clip plays and, at the time given, its event sends the message to this object.
        /// </summary>
        public void AddClipEvent(string parameter, string message, float time = 0, object argument = null) { clipEvents.Add((parameter, message, time, argument)); }

        private void OnEnable() { Fire(""); }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was) Fire(name);
        }

        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }

        public void SetTrigger(string name) { Fire(name); }

        private void Fire(string parameter)
        {
            foreach (var clip in clipEvents)
                if (clip.parameter == parameter)
                    Engine.Later(() => { if (this != null && gameObject.activeInHierarchy) gameObject.SendMessage(clip.message, clip.argument); }, clip.time);
        }
    }

    /// <summary>
    /// A download from the asset server, which here is the local folder that the ASSET_SERVER_DIR
    /// setting names (default Assets/AssetServer): the URL's path below its host is looked up there.
    /// </summary>
    public class WWW : YieldInstruction
    {
        public static string ServerFolder = Environment.GetEnvironmentVariable("ASSET_SERVER_DIR") ?? "Assets/AssetServer";

        public WWW(string url)
        {
            this.url = url;
            var uri = new Uri(url);
            string local = Path.Combine(ServerFolder, uri.AbsolutePath.TrimStart('/'));
            if (Directory.Exists(local)) assetBundle = new AssetBundle(local);
            else error = "404 Not Found";
            Engine.Later(() => { isDone = true; progress = 1f; });
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public AssetBundle assetBundle { get; private set; }
    }

    /// <summary>A bundle is a folder; its assets are files under it, looked up by lower-cased path.</summary>
    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, Object> objects = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private readonly string folder;

        internal AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }

        /// <summary>Host API: an object (a prefab) that bundles hold under an asset path.</summary>
        public static void Register(string assetPath, Object asset) { objects[assetPath] = asset; }

        public Object LoadAsset(string path, Type type)
        {
            if (destroyed) return null;
            if (objects.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            var file = Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => string.Equals(Path.GetRelativePath(folder, f).Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));
            if (file == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public static class GUILayout
    {
        private static readonly HashSet<string> drawn = new HashSet<string>(), tapped = new HashSet<string>();

        /// <summary>Host API: a tap on the button drawn with that label; false if none was drawn.</summary>
        public static bool Tap(string label)
        {
            if (!drawn.Contains(label)) return false;
            tapped.Add(label);
            return true;
        }

        /// <summary>Draws the button; true once after the host tapped it.</summary>
        public static bool Button(string text)
        {
            drawn.Add(text);
            return tapped.Remove(text);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
