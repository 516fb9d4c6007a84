// A stand-in for the Unity engine: Time, Debug, Input, PlayerPrefs and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum KeyCode
    {
        L,
        Q,
        R,
        W
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>True during the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    /// <summary>Kept in a small text file of key=value lines, so a save outlives the program.</summary>
    public static class PlayerPrefs
    {
        /// <summary>The file's path (a setting of the stand-in).</summary>
        public static string path = "PlayerPrefs.txt";
        static Dictionary<string, int> values;
        static string loadedPath;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedPath != path)
                {
                    values = new Dictionary<string, int>();
                    loadedPath = path;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] pair = line.Split('=');
                            values[pair[0]] = int.Parse(pair[1], CultureInfo.InvariantCulture);
                        }
                    }
                }
                return values;
            }
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values)
            {
                lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>Drops what is in memory, so the next read comes from the file, as in a new run.</summary>
        internal static void Forget()
        {
            values = null;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out int value) ? value : 0;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
