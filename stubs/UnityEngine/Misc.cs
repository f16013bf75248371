// Stand-in for the small Unity services the game calls: Debug, Application, Resources and its
// assets, audio, Random, JsonUtility and the inspector attributes.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);

        /// <summary>
        /// Here it ends the player's command loop after the current command; in a built Unity
        /// player it closes the application.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Player.quit = true;
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip sound) => Console.WriteLine("sound: " + (sound ? sound.name : "none"));
    }

    /// <summary>Reads Assets/Resources beside the program: sprites are .png, audio clips .wav.</summary>
    public static class Resources
    {
        static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        static string Extension<T>() => typeof(T) == typeof(AudioClip) ? ".wav" : ".png";

        /// <summary>
        /// Only checks that a .png or .wav file exists and returns an object named after it holding
        /// no image or sound data; a missing file gives null, as in Unity.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            string file = Path.Combine(Root, path + Extension<T>());
            return File.Exists(file) ? new T { name = Path.GetFileName(path) } : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*" + Extension<T>()).OrderBy(f => f)
                .Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
