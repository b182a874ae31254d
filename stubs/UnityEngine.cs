// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.EventSystems and
// UnityEngine.SceneManagement), not a rebuild of it: only the members that src/ calls, behaving as
// Unity does where a job depends on it. The host (example/) builds the scene and runs the frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones a GameObject with its children and components. Listeners added at run time are
        /// not copied, as in Unity.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity also clones components and other Objects; here the original must be a
            // GameObject, or the cast throws.
            return (T)(Object)((GameObject)(Object)original).Clone();
        }

        /// <summary>
        /// Unity destroys the object after the frame. This stub only detaches it: it leaves its
        /// parent's children, or the roots, and joins neither, so Find and the host's walks no
        /// longer reach it.
        /// </summary>
        public static void DestroyObject(Object obj)
        {
            ((GameObject)obj).transform.SetParent(null);
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            SceneManager.GetActiveScene().roots.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>
        /// Unity runs Awake and OnEnable as the component is added, and SetActive runs OnEnable or
        /// OnDisable; this stub calls neither, and the host runs only Start and Update.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Depth first, this object first; as in Unity, objects that are not active in the
        /// hierarchy are passed over unless includeInactive.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T found = includeInactive || activeInHierarchy ? GetComponent<T>() : default(T);
            foreach (Transform child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
            }
            return found;
        }

        /// <summary>
        /// Finds an active object by name, or by a path such as "Home/Menu/Panel" that ends its
        /// chain of parents.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject root in SceneManager.GetActiveScene().roots.ToArray())
            {
                GameObject found = Find(root, names);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject Find(GameObject current, string[] names)
        {
            if (!current.activeSelf)
            {
                return null;
            }
            Transform step = current.transform;
            int i = names.Length - 1;
            while (i >= 0 && step != null && step.gameObject.name == names[i])
            {
                step = step.parent;
                i--;
            }
            if (i < 0)
            {
                return current;
            }
            foreach (Transform child in current.transform.children)
            {
                GameObject found = Find(child.gameObject, names);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Unity copies serialized fields and points references inside the copied hierarchy at the
        /// copies. MemberwiseClone copies every field shallowly, so such references still point at
        /// the originals and lists are shared; Button renews only its onClick.
        /// </summary>
        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            RectTransform from = (RectTransform)transform;
            RectTransform to = (RectTransform)copy.transform;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            foreach (Component component in components.Skip(1))
            {
                copy.components.Add(component.CloneFor(copy));
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone().transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                SceneManager.GetActiveScene().roots.Remove(gameObject);
            }
            // In Unity a null parent makes the object a scene root; here it ends up in neither the
            // roots nor any children list.
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string childName)
        {
            return children.FirstOrDefault(child => child.gameObject.name == childName);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string key, bool value)
        {
            bools[key] = value;
        }

        public bool GetBool(string key)
        {
            return bools.TryGetValue(key, out bool value) && value;
        }
    }

    public class AudioClip : Object
    {
        private float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool GetData(float[] target, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, target, 0, Math.Min(target.Length, data.Length - offsetSamples * channels));
            return true;
        }

        public bool SetData(float[] source, int offsetSamples)
        {
            Array.Copy(source, 0, data, offsetSamples * channels, Math.Min(source.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    /// <summary>
    /// A speaker: nothing is heard here.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;

        public void Play()
        {
        }
    }

    /// <summary>
    /// A device with one microphone that hears the 16-bit mono WAV file that MICROPHONE_WAV names,
    /// and silence past its end or where none is named.
    /// </summary>
    public static class Microphone
    {
        private static bool recording;

        public static string[] devices { get { return new[] { "Microphone" }; } }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }

        /// <summary>
        /// Unity fills the clip as sound arrives. Here the whole file is in the clip at once, loop
        /// is ignored, and a 64000-byte data chunk fills the first 32000 samples.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            string wav = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
            if (!string.IsNullOrEmpty(wav))
            {
                byte[] bytes = File.ReadAllBytes(wav);
                int at = 12;
                while (at + 8 <= bytes.Length && System.Text.Encoding.ASCII.GetString(bytes, at, 4) != "data")
                {
                    at += 8 + BitConverter.ToInt32(bytes, at + 4);
                }
                int count = Math.Min(clip.samples, Math.Max(0, Math.Min(BitConverter.ToInt32(bytes, at + 4), bytes.Length - at - 8) / 2));
                float[] heard = new float[count];
                for (int i = 0; i < count; i++)
                {
                    heard[i] = BitConverter.ToInt16(bytes, at + 8 + i * 2) / 32768f;
                }
                clip.SetData(heard, 0);
            }
            recording = true;
            return clip;
        }

        public static void End(string deviceName)
        {
            recording = false;
        }

        /// <summary>
        /// The flag ignores the device name and stays true until End, even after lengthSec, when a
        /// non-looping Unity recording would stop.
        /// </summary>
        public static bool IsRecording(string deviceName)
        {
            return recording;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// Reads src/Resources, copied beside the program; null where no file has that name.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
            {
                return null;
            }
            T asset = new T { name = path };
            if (asset is TextAsset text)
            {
                text.bytes = File.ReadAllBytes(file);
            }
            return asset;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    /// <summary>
    /// Kept in playerprefs.json under Application.persistentDataPath, so values survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        private static void Write(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        /// <summary>
        /// Unity gives defaultValue for a key that SetString stored; here a non-numeric value makes
        /// int.Parse throw FormatException.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Write(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Write(key, value);
        }

        /// <summary>
        /// Every Set already writes the file.
        /// </summary>
        public static void Save()
        {
        }
    }

    public class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// The upper bound is exclusive.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Unity's Time.time is fixed at the start of each frame and follows timeScale; this one
        /// reads the clock live, so it changes during a frame.
        /// </summary>
        public static float time { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            width = newWidth;
            height = newHeight;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    /// <summary>
    /// The host may set platform and persistentDataPath.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jade");
    }

    /// <summary>
    /// Stands in for the app's Android activity: prints the call it would make.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float width { get; private set; }
        public float height { get; private set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();

        public GameObject[] GetRootGameObjects()
        {
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        private static Scene active = new Scene();

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Starts an empty scene, which new objects then join.
        /// </summary>
        public static Scene CreateScene(string sceneName)
        {
            // Unity's CreateScene adds the scene beside the current one without making it active;
            // this stub replaces the active scene, so every earlier object drops out of it.
            active = new Scene();
            return active;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The host selects the button that a tap reaches before it clicks it, as Unity does.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}
