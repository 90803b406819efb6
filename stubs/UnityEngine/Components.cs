// Stand-in for the Unity engine (not Unity): camera, audio (no sound: state only), sprites, animator,
// PlayerPrefs (kept in a JSON file) and JsonUtility. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        float m_aspect = -1f;

        public float aspect
        {
            get { return m_aspect > 0 ? m_aspect : (float)Screen.width / Screen.height; }
            set { m_aspect = value; }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // The first active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.LiveComponents())
                {
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

        /// <summary>
        /// Always maps as an orthographic camera facing along z and ignores the camera's rotation,
        /// unlike Unity, which applies the rotation and, for a perspective camera, the field of
        /// view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - pixelWidth / 2f) * UnitsPerPixel,
                p.y + (screen.y - pixelHeight / 2f) * UnitsPerPixel, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / UnitsPerPixel + pixelWidth / 2f,
                (world.y - p.y) / UnitsPerPixel + pixelHeight / 2f, world.z - p.z);
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;

        /// <summary>A silent clip of that length.</summary>
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioListener : Behaviour { }

    // Plays nothing; keeps whether it plays, and stops a clip that is not looped after its length.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        float m_startTime = -1f;

        public bool isPlaying
        {
            get
            {
                if (m_startTime < 0)
                {
                    return false;
                }
                if (!loop && clip != null && Time.s_time - m_startTime >= clip.length)
                {
                    m_startTime = -1f;
                    return false;
                }
                return true;
            }
        }

        public void Play() { m_startTime = Time.s_time; }
        public void Stop() { m_startTime = -1f; }
    }

    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);

        /// <summary>A blank sprite of that size in pixels.</summary>
        public static Sprite Create(string name, float width = 100, float height = 100)
        {
            // Unity's Sprite.Create cuts a sprite from a texture by rect and pivot; this one takes
            // a name and size only.
            return new Sprite { name = name, rect = new Rect(0, 0, width, height) };
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // Keeps its parameters; plays nothing.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

        /// <summary>
        /// Any name is stored here, while Unity only warns when the controller has no parameter of
        /// that name and changes nothing.
        /// </summary>
        public void SetBool(string name, bool value) { m_parameters[name] = value; }
    }

    // Kept in a JSON file so that a save outlives the process: the file named by the environment
    // variable HOPETOWN_PREFS, else PlayerPrefs.json in the working folder.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        public static string FilePath = Environment.GetEnvironmentVariable("HOPETOWN_PREFS") ?? "PlayerPrefs.json";

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    Reload();
                }
                return s_values;
            }
        }

        /// <summary>Reads the values again from the file (as a new run of the game would).</summary>
        public static void Reload()
        {
            s_values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Writes the file on every set, while Unity writes to disk only on PlayerPrefs.Save or
        /// when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
    }

    // Public fields only, as Unity's JsonUtility; no properties.
    public static class JsonUtility
    {
        /// <summary>
        /// A private field marked SerializeField is left out here, unlike Unity's JsonUtility,
        /// which writes it.
        /// </summary>
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (info.Properties[i].AttributeProvider is PropertyInfo)
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), s_options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_options); }
    }

    public class AndroidJavaObject
    {
        protected readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJava: " + m_className + "." + methodName + " (no Android here)");
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            Debug.Log("AndroidJava: " + m_className + "." + fieldName + " (no Android here)");
            return (T)new AndroidJavaObject(m_className + "." + fieldName);
        }
    }

    // Stand-in for Android's Java classes: there is no Android here, each call is only logged.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
