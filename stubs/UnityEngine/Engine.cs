// Stand-in for Unity's player loop and window: frames with simulated time, Start/Update,
// Invoke, coroutines, scene loading, and a text player that reads commands instead of input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Advances by exactly 0.02 s per Engine.Frame, and only when a command runs frames, unlike
        /// Unity, where it follows elapsed real time.
        /// </summary>
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float time;
        internal bool stopped;
    }

    internal static class Engine
    {
        internal const float Step = 0.02f;
        const float Epsilon = 0.0001f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool building;
        internal static int frame;
        internal static int? pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message method such as Awake or a name given to Invoke, private or not.</summary>
        internal static void Call(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m))
                messages[key] = m = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // A method name that does not exist is skipped silently here, while Unity logs an
            // error when Invoke names a missing method.
            m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(r => r.Tree());

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.gameObject.activeInHierarchy;

        internal static void Frame()
        {
            frame++;
            Time.time = frame * Step;
            List<MonoBehaviour> behaviours = All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Live(mb)) Call(mb, "Update");
            foreach (var invoke in invokes.ToList())
                if (invoke.time <= Time.time + Epsilon && invokes.Remove(invoke) && Live(invoke.owner))
                    Call(invoke.owner, invoke.method);
            foreach (Coroutine co in routines.ToList())
                if (!co.stopped && co.frame < frame && co.time <= Time.time + Epsilon) Resume(co);
            if (pendingScene is int index)
            {
                pendingScene = null;
                Load(index);
            }
        }

        internal static void Resume(Coroutine co)
        {
            if (!co.routine.MoveNext() || co.stopped)
            {
                routines.Remove(co);
                return;
            }
            co.frame = frame;
            // Any yield other than WaitForSeconds, a nested Coroutine included, resumes on the
            // next frame here; Unity waits for a yielded Coroutine to finish.
            co.time = co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static void Stop(MonoBehaviour mb, bool invokes = true)
        {
            foreach (Coroutine co in routines.Where(c => c.owner == (object)mb).ToList())
            {
                co.stopped = true;
                routines.Remove(co);
            }
            if (invokes) Engine.invokes.RemoveAll(i => i.owner == (object)mb);
        }

        internal static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) Stop(mb);
        }

        /// <summary>Objects not kept go, the scene is built, Awake runs, then sceneLoaded.</summary>
        static void Load(int index)
        {
            foreach (GameObject root in roots.ToList())
                if (!root.kept)
                {
                    foreach (GameObject g in root.Tree().ToList())
                    {
                        g.destroyed = true;
                        g.components.ForEach(Kill);
                    }
                    roots.Remove(root);
                }
            building = true;
            SceneManager.scenes[index].build();
            building = false;
            foreach (GameObject root in roots.ToList()) root.WakeTree();
            SceneManager.Loaded(SceneManager.scenes[index].name);
        }
    }

    /// <summary>
    /// The player: loads scene 0, then reads one command a line (click NAME, wait SECONDS,
    /// screen, quit) until quit or the end of input.
    /// </summary>
    public static class Player
    {
        internal static bool quit;

        public static void Run(TextReader input)
        {
            quit = false;
            SceneManager.LoadScene(0);
            Engine.Frame();
            Engine.Frame();
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2);
                string arg = words.Length > 1 ? words[1].Trim() : "";
                try
                {
                    if (words[0] == "click") Click(arg);
                    else if (words[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
                    else if (words[0] == "screen") Console.Write(Screen());
                    else if (words[0] == "quit") quit = true;
                    else if (words[0] != "") Console.WriteLine("commands: click NAME, wait SECONDS, screen, quit");
                }
                catch (Exception e)
                {
                    // Unity logs a script's exception and goes on with the next frame.
                    Console.WriteLine("exception: " + e);
                }
            }
        }

        /// <summary>Runs onClick of the Button on the active object named name, then a frame.</summary>
        public static bool Click(string name)
        {
            Button button = Engine.All().Where(g => g.activeInHierarchy && g.name == name)
                .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null)
            {
                Console.WriteLine("no active button named " + name);
                return false;
            }
            button.onClick.Invoke();
            Engine.Frame();
            return true;
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Engine.Step);
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Each object active in the hierarchy, indented under its parent.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in Engine.roots.ToList()) Print(root, 0, sb);
            return sb.ToString();
        }

        static void Print(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.activeSelf) return;
            Vector3 p = g.transform.position;
            sb.Append(' ', depth * 2).Append(g.name).Append(FormattableString.Invariant($" ({p.x:0}, {p.y:0})"));
            if (g.GetComponent<Text>() is Text text) sb.Append(" text \"").Append(text.text?.Replace("\n", " / ")).Append("\" ").Append(text.color);
            if (g.GetComponent<Image>() is Image image) sb.Append(" image ").Append(image.sprite ? image.sprite.name : "none").Append(' ').Append(image.color);
            sb.AppendLine();
            foreach (Transform child in g.transform) Print(child.gameObject, depth + 1, sb);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists in this stub; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stands in for the build settings: the host adds its scenes in build order.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        /// <summary>Takes effect at the end of the current frame, never inside this call.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }

        internal static void Loaded(string name)
        {
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }
    }
}
