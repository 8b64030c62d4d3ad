// Stand-in for Unity's platform services: PlayerPrefs kept in a file, the screen and input the host
// sets, GUI buttons hit by taps, blank assets for missing art, and sound, URLs and logs printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";
        private static string loadedPath;
        private static Dictionary<string, object> values;

        /// <summary>
        /// Prefs load from a tab-separated text file on first use and again whenever path changes,
        /// where Unity keeps them in platform storage.
        /// </summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                if (loadedPath != path)
                {
                    loadedPath = path;
                    values = new Dictionary<string, object>();
                    foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                    {
                        var part = line.Split('\t');
                        values[part[0]] = part[1] == "int" ? int.Parse(part[2]) : part[1] == "float" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
                    }
                }
                return values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        private static void Set(string key, object value)
        {
            // Every set or delete writes the file at once, where Unity saves on quit or on
            // PlayerPrefs.Save, which this stub lacks.
            Values[key] = value;
            Save();
        }

        private static void Save()
        {
            File.WriteAllLines(path, Values.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
                p.Key, p.Value is int ? "int" : p.Value is float ? "float" : "string", p.Value)));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain writable fields with a fixed default size, where Unity's are read-only and report
        /// the real screen.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        public static int touchCount;
    }

    public static class GUI
    {
        internal static Vector2? tap;

        // True in the OnGUI pass after a tap inside the rect; GUI rects count from the top left.
        public static bool Button(Rect position, string text)
        {
            // Nothing is drawn and only a recorded tap is tested, unlike Unity, which draws the
            // button and handles mouse and touch events.
            return tap.HasValue && position.Contains(new Vector2(tap.Value.x, Screen.height - tap.Value.y));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("url: " + url);
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s)
        {
            var escaped = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(s))
            {
                var c = (char)b;
                escaped.Append(c == ' ' ? "+" : char.IsAsciiLetterOrDigit(c) || "-_.".Contains(c) ? c.ToString() : "%" + b.ToString("x2"));
            }
            return escaped.ToString();
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public static class Resources
    {
        // Missing art: a blank asset of the asked type, named by its path.
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Never returns null for a missing asset, unlike Unity.
            var asset = (Object)Activator.CreateInstance(systemTypeInstance);
            asset.name = path;
            return asset;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private double end = double.MinValue;

        public bool isPlaying
        {
            get { return Engine.time < this.end; }
        }

        public void Play()
        {
            this.PlayOneShot(this.clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
            this.end = Engine.time + clip.length;
        }

        public void Stop()
        {
            this.end = double.MinValue;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
