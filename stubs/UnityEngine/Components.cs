// Stand-in for the game engine (UnityEngine): the built-in components, time, input, saved settings,
// the log and the debug GUI that the game's scripts use. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A box whose bounds follow its object's position and scale.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds { get { return Box(transform, size); } }

        internal static Bounds Box(Transform t, Vector2 size)
        {
            Vector3 s = t.lossyScale;
            return new Bounds(t.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
        }
    }

    public class Renderer : Component
    {
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds { get { return Collider2D.Box(transform, size); } }
    }

    public static class Physics2D
    {
        internal static bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }
    }

    /// <summary>
    /// An orthographic camera over the host's screen.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        /// <summary>
        /// The active camera on the object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Host.objects)
                {
                    if (g.tag == "MainCamera" && g.live && g.activeInHierarchy && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
                }
                return null;
            }
        }

        float unitsPerPixel { get { return 2 * orthographicSize / Host.ScreenHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Host.ScreenWidth / 2f) * unitsPerPixel, c.y + (p.y - Host.ScreenHeight / 2f) * unitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unitsPerPixel + Host.ScreenWidth / 2f, (p.y - c.y) / unitsPerPixel + Host.ScreenHeight / 2f, p.z - c.z);
        }
    }

    public class AudioClip : Object { }

    public class Material : Object { }

    public class TrailRenderer : Component
    {
        public float time;
        public Material material;
    }

    /// <summary>
    /// Plays nothing aloud: it keeps the names of the clips it played, with the pitch and volume, so a
    /// run can show them.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying;
        public readonly List<string> played = new List<string>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add(clip.name);
        }

        public void Play()
        {
            isPlaying = true;
            played.Add(clip.name);
        }

        public void Stop() { isPlaying = false; }

        public void Pause() { isPlaying = false; }
    }

    public static class Time
    {
        internal const float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;

        /// <summary>
        /// The scaled frame time; 0.02 in a fixed step and in coroutines that it resumes.
        /// </summary>
        public static float deltaTime { get { return Host.inFixedStep ? fixedDeltaTime : Host.frameDelta; } }
    }

    /// <summary>
    /// The touch, as the host sets it.
    /// </summary>
    public static class Input
    {
        public static bool GetMouseButton(int button) { return button == 0 && Host.touchDown; }

        public static Vector3 mousePosition { get { return Host.touch; } }
    }

    /// <summary>
    /// Kept in a file beside the program between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in Values) lines.Add(p.Key + "\t" + p.Value);
            File.WriteAllLines(path, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class GUILayout
    {
        /// <summary>
        /// True in the frame in which the host clicks the button of this text.
        /// </summary>
        public static bool Button(string text) { return Host.guiClick == text; }
    }
}
