// Stand-in of the Unity engine (UnityEngine, UnityEngine.SceneManagement): not Unity, only the members
// that the game's scripts and the host call, doing what the scripts rely on. Engine is the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    public class HideInInspector : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public struct Quaternion
    {
        /// <summary>
        /// identity here is the all-zero default struct, whereas Unity's identity is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// This stub takes only GameObjects, so any other object fails the cast, while Unity's
        /// Destroy also takes components. It also marks the object destroyed and removes it from
        /// the scene at once, where Unity destroys after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = (GameObject)obj;
            Engine.Sleep(go, true);
            go.transform.SetParent(null);
        }

        // 深拷贝物体及其子物体，拷贝内部的组件引用指向拷贝
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = GameObjectOf(original);
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0))
                    {
                        object value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value != null && map.TryGetValue(value, out object inner) ? inner : value);
                    }
                }
            }
            Engine.Wake(copy);
            return (T)map[original];
        }

        /// <summary>
        /// The rotation is ignored and the position becomes localPosition, while Unity applies both
        /// as world values.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            GameObjectOf(copy).transform.localPosition = position;
            return copy;
        }

        static GameObject GameObjectOf(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { activeSelf = source.activeSelf };
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Sleep(this, false);
            }
        }

        /// <summary>
        /// Unity runs Awake and OnEnable as soon as a component is added to an active object; here
        /// neither runs until Engine wakes the object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject Find(string name) => Engine.All().FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                {
                    received = true;
                    Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children are matched by name, while Unity's Transform.Find also accepts a
        /// path such as a/b.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        /// <summary>
        /// localPosition is kept as it was, whereas Unity's one-argument SetParent keeps the world
        /// position.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!gameObject.destroyed)
            {
                Engine.roots.Add(gameObject);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly double seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Begin(this, null, routine);

        public void StartCoroutine(string methodName) => Engine.Begin(this, methodName, (IEnumerator)Engine.Call(this, methodName));

        public void StopCoroutine(string methodName) => Engine.routines.ForEach(r => r.stopped |= r.owner == this && r.name == methodName);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Engine.time + time, rate = repeatRate });

        public static void print(object message) => Debug.Log(message);
    }

    public class Animator : Component
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        // 当前播放的动画状态
        public string state;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.GetValueOrDefault(name);
        /// <summary>
        /// Only records the state name; nothing is animated, unlike in Unity.
        /// </summary>
        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Component
    {
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays, so isPlaying stays true until Pause; in Unity it also turns false when
        /// the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        // 和 Unity 一样，读取 materials 时本渲染器得到材质的副本
        [NonSerialized] Material[] instances;
        public Material material { get => materials[0]; set => sharedMaterials = instances = new[] { value }; }
        /// <summary>
        /// Copies keep the shared material's name, while Unity names such an instance with an
        /// (Instance) suffix.
        /// </summary>
        public Material[] materials => instances ??= sharedMaterials.Select(m => new Material(m)).ToArray();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Handheld
    {
        /// <summary>
        /// Logs a line instead of vibrating.
        /// </summary>
        public static void Vibrate() => Debug.Log("(手机震动)");
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Input
    {
        /// <summary>
        /// Only the left button counts, and only on the frame of a host tap.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.tap;
        public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Preferences live in memory for this process only, unlike Unity, which stores them on
        /// disk, so every key starts absent on each run.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.GetValueOrDefault(key) as int? ?? 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.GetValueOrDefault(key) as string ?? defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Resources
    {
        // 宿主登记的资源（预制体）；其他路径是缺少的美术资源，给一个空白的占位
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => Load<GameObject>(path);

        /// <summary>
        /// Unity gives null when no asset exists at the path; here a missing path never gives null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out Object asset))
            {
                return (T)asset;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(Texture))
            {
                return (T)(Object)new Texture { name = name };
            }
            var placeholder = new GameObject(name);
            Engine.roots.Remove(placeholder);
            return (T)(Object)placeholder;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Application
    {
        // 用户的数据文件夹；测试把它指向临时文件夹
        public static string persistentDataPath = Directory.CreateDirectory(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Waimai")).FullName;
    }

    /// <summary>
    /// The host's side of the stand-in: the loaded scene, the lifecycle, coroutines, Invoke and game time.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double wake;
            public int frame;
            public bool stopped;
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double next, rate;
        }

        internal const double step = 0.05;
        internal static readonly string[] buildScenes = { "play1", "play", "MainScene" };
        public static readonly List<GameObject> roots = new List<GameObject>();
        // 宿主按名字搭建场景
        public static Action<string> build;
        public static string scene;
        internal static double time;
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static string pending;
        internal static bool tap, loading;
        internal static KeyCode? key;
        static int frame;

        /// <summary>Every object of the scene, hidden ones too, parents before children.</summary>
        public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree);

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        public static void Load(string name)
        {
            roots.Clear();
            routines.Clear();
            invokes.Clear();
            scene = name;
            loading = true;
            build(name);
            loading = false;
            roots.ToList().ForEach(Wake);
        }

        public static void Frame()
        {
            frame++;
            time = frame * step;
            foreach (string method in new[] { "Start", "Update" })
            {
                foreach (MonoBehaviour mb in All().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
                {
                    if (mb.gameObject.activeInHierarchy && !mb.gameObject.destroyed && (method == "Update" ? mb.started : !mb.started))
                    {
                        mb.started = true;
                        Call(mb, method);
                    }
                }
            }
            foreach (Routine r in routines.ToList().Where(r => !r.stopped && r.frame < frame && time >= r.wake - 1e-6))
            {
                Step(r);
            }
            routines.RemoveAll(r => r.stopped);
            foreach (Invocation i in invokes.ToList().Where(i => time >= i.next - 1e-6))
            {
                i.next += i.rate;
                if (i.rate <= 0)
                {
                    invokes.Remove(i);
                }
                Call(i.owner, i.method);
            }
            tap = false;
            key = null;
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
                Frame();
            }
        }

        public static void Run(double seconds)
        {
            for (int n = (int)Math.Round(seconds / step); n > 0; n--)
            {
                Frame();
            }
        }

        public static void Tap()
        {
            tap = true;
            Frame();
        }

        public static void Press(KeyCode k)
        {
            key = k;
            Frame();
        }

        internal static void Begin(MonoBehaviour owner, string name, IEnumerator body)
        {
            var r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            if (!r.body.MoveNext())
            {
                r.stopped = true;
            }
            r.wake = time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
        }

        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy || !All().Contains(go))
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                Call(mb, "OnEnable");
            }
            go.transform.children.ToList().ForEach(c => Wake(c.gameObject));
        }

        // 隐藏或销毁物体时停止它的协程；销毁时也停止 Invoke
        internal static void Sleep(GameObject go, bool destroy)
        {
            foreach (GameObject g in Tree(go))
            {
                g.destroyed |= destroy;
                routines.ForEach(r => r.stopped |= r.owner.gameObject == g);
                invokes.RemoveAll(i => destroy && i.owner.gameObject == g);
            }
        }

        internal static object Call(MonoBehaviour mb, string method) =>
            Call(mb, mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes), null);

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m?.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Throw(e.InnerException);
                return null;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // 在本帧结束时加载
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.buildScenes[sceneBuildIndex]);
    }
}
