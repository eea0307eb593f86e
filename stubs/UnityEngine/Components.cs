// Stand-in for the Unity engine: sound, particles, sprites, canvas groups, gizmos, inspector
// attributes and PlayerPrefs. There is no sound device, renderer or editor: what would play only
// notes that it played, and what would draw does nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public int timesPlayed;

        public void Play() => timesPlayed++;
    }

    public class ParticleSystem : Component
    {
        public int timesPlayed;

        public void Play() => timesPlayed++;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in the working folder: a line "key:" and under it the value's
    /// lines, each indented by two spaces.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.GetFullPath("PlayerPrefs.txt");
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= Read();

        static Dictionary<string, string> Read()
        {
            var lines = new Dictionary<string, List<string>>();
            List<string> value = null;
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                if (line.StartsWith("  ") && value != null)
                {
                    value.Add(line.Substring(2));
                }
                else
                {
                    lines[line.TrimEnd(':')] = value = new List<string>();
                }
            }
            return lines.ToDictionary(p => p.Key, p => string.Join("\n", p.Value));
        }

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Prefs[key] = value;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteKey(string key) => Prefs.Remove(key);

        public static void Save() =>
            File.WriteAllLines(path, Prefs.SelectMany(p => p.Value.Split('\n').Select(line => "  " + line).Prepend(p.Key + ":")));
    }
}
