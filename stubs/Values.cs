// A stand-in for the game engine (not the engine itself): value types, maths, time, screen, input,
// saved progress and levels, written from the calls that src/ and example/ make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    /// <summary>A rotation kept as its Euler angles in degrees.</summary>
    public struct Quaternion
    {
        internal Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

        internal static Quaternion Euler(Vector3 angles) => new Quaternion { eulerAngles = angles };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color cyan => new Color(0, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public static Color Lerp(Color from, Color to, float t) =>
            new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public const float Infinity = float.PositiveInfinity;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Round(float f) => MathF.Round(f);

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>The integer form leaves out max; Range(n, n) gives n.</summary>
        public static int Range(int min, int max) => max > min ? min + generator.Next(max - min) : max < min ? min - generator.Next(min - max) : min;

        /// <summary>The float form takes max in.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value => (float)generator.NextDouble();
    }

    public static class Time
    {
        /// <summary>
        /// Every frame reports the same length, Host.FixedStep, whereas Unity gives the measured
        /// time the last frame took.
        /// </summary>
        public static float deltaTime => Host.FixedStep;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 here, while Unity reports the actual size of the
        /// screen or window.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum KeyCode { A, Z, N, Escape }

    public enum TouchPhase { Stationary }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Set by the host between frames: a key press lasts one frame; button and touch are held.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static bool mouseHeld;
        internal static Touch[] held = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        /// <summary>
        /// Only the left button (0) can read as held in this stub, whereas Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static Touch[] touches => (Touch[])held.Clone();

        public static int touchCount => held.Length;

        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>Holds the left button at a point, or lets it go with null.</summary>
        public static void HoldMouse(Vector2? point)
        {
            mouseHeld = point.HasValue;
            mousePosition = point ?? mousePosition;
        }

        /// <summary>Holds a stationary touch at a point, or lifts it with null.</summary>
        public static void HoldTouch(Vector2? point) =>
            held = point.HasValue ? new[] { new Touch { phase = TouchPhase.Stationary, position = point.Value } } : new Touch[0];
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(int index) => Host.pendingLevel = Host.scenes[index].Key;

        public static void LoadLevel(string name) => Host.pendingLevel = name;
    }

    /// <summary>Values by key, kept in memory and, when the host names a file, saved there after each frame.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Whole numbers and floats are kept in separate tables, so one key can hold one of each
        /// and GetFloat never sees a value stored with SetInt; Unity keeps a single value per key.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        static string file;
        static bool changed;

        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;

        public static float GetFloat(string key) => floats.TryGetValue(key, out float value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
            changed = true;
        }

        public static void SetFloat(string key, float value)
        {
            floats[key] = value;
            changed = true;
        }

        public static void DeleteKey(string key)
        {
            changed |= ints.Remove(key) | floats.Remove(key);
        }

        /// <summary>Forgets every value and loads the file, if one is named; null keeps them in memory only.</summary>
        public static void Open(string path)
        {
            ints.Clear();
            floats.Clear();
            file = path;
            if (path == null || !File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] part = line.Split('\t');
                if (part[0] == "i")
                    ints[part[1]] = int.Parse(part[2], CultureInfo.InvariantCulture);
                else
                    floats[part[1]] = float.Parse(part[2], CultureInfo.InvariantCulture);
            }
        }

        internal static void Save()
        {
            if (!changed || file == null)
                return;
            var lines = new List<string>();
            foreach (var pair in ints)
                lines.Add("i\t" + pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            foreach (var pair in floats)
                lines.Add("f\t" + pair.Key + "\t" + pair.Value.ToString("R", CultureInfo.InvariantCulture));
            File.WriteAllLines(file, lines);
            changed = false;
        }
    }
}
