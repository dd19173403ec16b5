// Stand-in for the Unity engine's player loop, clock, scenes and application: frames advance by a
// fixed simulated step, Start runs before the first Update, coroutines resume on null,
// WaitForSeconds (scaled time), WWW, AsyncOperation and nested enumerators, and scenes are builders
// that the host registers by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Host API: runs the frames the engine would run.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        internal static readonly List<(float due, Action action)> nextFrame = new List<(float, Action)>();

        /// <summary>Called once a frame after the scripts' Update, for libraries that animate.</summary>
        public static event Action OnFrame;

        /// <summary>Exceptions thrown by scripts during messages and coroutines, as the engine logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message);
        }

        /// <summary>Runs the action on a later frame, once the delay (in scaled seconds) has passed.</summary>
        internal static void Later(Action action, float delay = 0) { nextFrame.Add((Time.time + delay, action)); }

        public static void Step()
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += FrameTime;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var op in pendingLoads.ToArray())
            {
                pendingLoads.Remove(op);
                Application.LoadLevel(op.sceneName);
                op.isDone = true;
                op.progress = 1f;
            }

            foreach (var go in GameObject.SceneObjects())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.started && b.awake && b.isActiveAndEnabled && !b.destroyed)
                    {
                        b.started = true;
                        Messages.Send(b, "Start", null);
                    }
            foreach (var go in GameObject.SceneObjects())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled && !b.destroyed)
                        Messages.Send(b, "Update", null);

            foreach (var co in coroutines.ToArray())
            {
                if (co.owner == null) co.done = true;
                if (!co.done && Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var go in GameObject.SceneObjects())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled && !b.destroyed)
                        Messages.Send(b, "OnGUI", null);

            try { OnFrame?.Invoke(); }
            catch (Exception e) { Report(e); }

            foreach (var due in nextFrame.ToArray())
            {
                if (due.due > Time.time) continue;
                nextFrame.Remove(due);
                try { due.action(); }
                catch (Exception e) { Report(e); }
            }
        }

        public static void RunSeconds(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime) Step();
        }

        private static bool Ready(Coroutine co)
        {
            if (co.yieldFrame == Time.frameCount) return false;
            switch (co.waitFor)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= co.resumeAt;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = top.Current;
                co.yieldFrame = Time.frameCount;
                if (top.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        /// <summary>Clears every object, coroutine and clock, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) go.DestroyNow();
            coroutines.Clear();
            pendingLoads.Clear();
            nextFrame.Clear();
            Exceptions.Clear();
            Time.timeScale = 1f;
            Time.time = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Application.loadedLevelName = null;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public enum RuntimePlatform { OSXEditor, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }

    public enum SystemLanguage { English }

    public static class Application
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get { return sceneOrder.IndexOf(loadedLevelName); } }

        /// <summary>Where saves are kept: the PERSISTENT_DATA_PATH setting, else ./PersistentData.</summary>
        public static string persistentDataPath { get; set; } =
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? System.IO.Path.Combine(Environment.CurrentDirectory, "PersistentData");

        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The URLs that OpenURL was asked to open; nothing is opened here.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Host API: a scene is a builder that creates its objects.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        public static void LoadLevel(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            foreach (var go in GameObject.all.ToArray())
                if (go.transform.parent == null && go.InScene && !go.keptAcrossLoads) go.DestroyNow();
            loadedLevelName = name;
            scenes[name]();
            foreach (var go in GameObject.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour b && b.enabled) Messages.Send(b, "OnLevelWasLoaded", loadedLevel);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name, progress = 0f };
            Engine.pendingLoads.Add(op);
            return op;
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            OpenedUrls.Add(url);
        }
    }
}
