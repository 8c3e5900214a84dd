// Stand-in for the Unity engine (not the engine): the engine's part of a run. The host (the example,
// the tests) builds the objects a scene would hold, then calls Engine.Frame; each frame sends the mouse
// messages, Start, Update, resumes coroutines and carries out deferred Destroy calls.
// Also here: Time, Random, Input, Debug, Resources and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Game time added by each frame, so runs repeat.
        /// </summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly List<KeyValuePair<bool, Vector3>> mouseEvents = new List<KeyValuePair<bool, Vector3>>();
        private static bool cloning;
        private static GameObject pressedObject;

        /// <summary>
        /// Unloads the scene: every object is destroyed, time, input and resources start again and
        /// PlayerPrefs are read again from their file on next use.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            resources.Clear();
            mouseEvents.Clear();
            pressedObject = null;
            Input.Clear();
            // Time.time starts again at 0 here, unlike Unity, where Time.time keeps running across
            // scene loads and only timeSinceLevelLoad restarts.
            Time.time = 0f;
            Time.frameCount = 0;
            // Any values set but not saved are dropped here and read again from the file. In
            // Unity, PlayerPrefs stay in memory across scene loads.
            PlayerPrefs.Unload();
        }

        /// <summary>
        /// A GameObject outside the scene, to build a prefab on: it and what is parented under it
        /// never get Awake, Start or Update; Instantiate puts copies into the scene.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            return go;
        }

        /// <summary>
        /// What Resources.Load(path) returns.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            resources[path] = asset;
        }

        /// <summary>
        /// A press at that world point, handled on the next frame.
        /// </summary>
        public static void MouseDown(Vector3 position)
        {
            mouseEvents.Add(new KeyValuePair<bool, Vector3>(true, position));
        }

        /// <summary>
        /// A release at that world point, handled on the next frame; OnMouseUp goes to the pressed object.
        /// </summary>
        public static void MouseUp(Vector3 position)
        {
            mouseEvents.Add(new KeyValuePair<bool, Vector3>(false, position));
        }

        /// <summary>
        /// Sends OnApplicationQuit, then saves PlayerPrefs as the engine does on quit.
        /// </summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            HandleMouse();

            MonoBehaviour[] current = behaviours.ToArray();
            foreach (MonoBehaviour b in current)
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    object result = Call(b, "Start");
                    if (result is IEnumerator)
                    {
                        StartCoroutine(b, (IEnumerator)result, "Start");
                    }
                }
            }
            foreach (MonoBehaviour b in current)
            {
                if (Runs(b) && b.started)
                {
                    Call(b, "Update");
                }
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                // Resuming a coroutine does not check whether its owner's object is still active.
                // Unity stops a behaviour's coroutines when its GameObject is deactivated, so they
                // do not continue later.
                if (!co.done && co.resumeFrame <= Time.frameCount && co.resumeTime <= Time.time
                    && (co.waitingFor == null || co.waitingFor.done))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done);

            foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            Input.EndFrame();
        }

        private static void HandleMouse()
        {
            if (mouseEvents.Count == 0)
            {
                return;
            }
            Vector3 position = mouseEvents[0].Value;
            bool press = mouseEvents[0].Key;
            mouseEvents.RemoveAt(0);
            Input.mousePosition = position;
            if (press)
            {
                Input.Press();
                Collider2D hit = ColliderAt(position, -1);
                pressedObject = hit == null ? null : hit.gameObject;
                SendTo(pressedObject, "OnMouseDown");
            }
            else
            {
                Input.Release();
                SendTo(pressedObject, "OnMouseUp");
                pressedObject = null;
            }
        }

        private static void SendTo(GameObject go, string message)
        {
            if (go == null)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && Runs(b))
                {
                    Call(b, message);
                }
            }
        }

        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.destroyed && InScene(b.gameObject) && b.gameObject.activeInHierarchy)
                {
                    Call(b, message);
                }
            }
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && InScene(b.gameObject) && b.gameObject.activeInHierarchy;
        }

        internal static bool InScene(GameObject go)
        {
            return !go.destroyed && !go.transform.root.gameObject.isPrefab;
        }

        /// <summary>
        /// The nearest (lowest z) enabled collider in the scene that holds the point.
        /// </summary>
        internal static Collider2D ColliderAt(Vector2 point, int layerMask)
        {
            Collider2D best = null;
            foreach (GameObject go in objects)
            {
                if (!InScene(go) || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                Collider2D collider = go.GetComponent<Collider2D>();
                if (collider != null && collider.enabled && collider.OverlapPoint(point)
                    && (best == null || collider.transform.position.z < best.transform.position.z))
                {
                    best = collider;
                }
            }
            return best;
        }

        internal static void Register(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                behaviours.Add(b);
            }
        }

        /// <summary>
        /// Sends Awake to the behaviours of an active scene object and its children that have not had it.
        /// </summary>
        internal static void Awaken(GameObject go)
        {
            if (cloning || !InScene(go) || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(false))
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        /// <summary>
        /// Calls the script's own method of that name (of any access, on its class or a base class);
        /// a script without it is skipped.
        /// </summary>
        internal static object Call(MonoBehaviour b, string method, params object[] args)
        {
            string key = b.GetType().FullName + "." + method + "/" + args.Length;
            MethodInfo info;
            if (!methods.TryGetValue(key, out info))
            {
                for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour) && info == null; t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                }
                methods[key] = info;
            }
            if (info == null)
            {
                return null;
            }
            try
            {
                return info.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Runs the routine up to its first yield at once, as the engine does; the rest on later frames.
        /// An inactive object runs no coroutine.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                // Unity also logs an error when a coroutine is started on an inactive object. This
                // stub returns null without a message.
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.methodName = methodName;
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner && match(co))
                {
                    co.done = true;
                }
            }
        }

        private static void Step(Coroutine co)
        {
            if (co.owner.destroyed)
            {
                co.done = true;
                return;
            }
            co.waitingFor = null;
            co.resumeTime = 0f;
            co.resumeFrame = Time.frameCount + 1;
            if (!co.routine.MoveNext())
            {
                co.done = true;
                return;
            }
            object current = co.routine.Current;
            if (current is WaitForSeconds)
            {
                co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is Coroutine)
            {
                co.waitingFor = (Coroutine)current;
            }
            else if (current is IEnumerator)
            {
                co.waitingFor = StartCoroutine(co.owner, (IEnumerator)current, null);
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>
        /// OnDestroy goes to every behaviour that had Awake; the object then compares equal to null.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                EndComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                EndComponent(c);
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void EndComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                b.StopAllCoroutines();
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Copies the object with its whole hierarchy into the scene, the way the engine instantiates:
        /// new components (field initialisers run), public and [SerializeField] fields copied, references
        /// into the copied hierarchy pointed at the copies (also inside arrays and lists), others kept.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            cloning = true;
            GameObject copy = CloneObject(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.lossyScale;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            cloning = false;
            Awaken(copy);
            return map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.gameObject = copy;
                    copy.components.Add(cc);
                    Register(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
            }
            return copy;
        }

        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || (f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
                        || f.IsDefined(typeof(SerializeField), false);
                    object value;
                    if (serialized && TryCopy(f.GetValue(source), f.FieldType, map, out value))
                    {
                        f.SetValue(copy, value);
                    }
                }
            }
        }

        /// <summary>
        /// What the engine would serialize: engine objects (remapped), values, strings, arrays and
        /// lists of those; other classes only when [Serializable], shared.
        /// </summary>
        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (value == null || type.IsValueType || value is string)
            {
                return true;
            }
            Object engineObject = value as Object;
            if (engineObject != null)
            {
                Object mapped;
                if (map.TryGetValue(engineObject, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (!TryCopy(array.GetValue(i), type.GetElementType(), map, out item))
                    {
                        return false;
                    }
                    newArray.SetValue(item, i);
                }
                copy = newArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type itemType = type.GetGenericArguments()[0];
                IList list = (IList)value;
                IList newList = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    object itemCopy;
                    if (!TryCopy(item, itemType, map, out itemCopy))
                    {
                        return false;
                    }
                    newList.Add(itemCopy);
                }
                copy = newList;
                return true;
            }
            // A [Serializable] class instance is kept as the same object, so the original and the
            // copy share it. Unity gives the copy its own instance of such a field.
            return type.IsDefined(typeof(SerializableAttribute), false);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime
        {
            // This is a fixed value in this stub. In Unity, deltaTime is the measured length of
            // the last frame, and it changes from frame to frame.
            get { return Engine.FrameTime; }
        }

        /// <summary>
        /// The scene is loaded when the engine is reset, which also sets time back to 0.
        /// </summary>
        public static float timeSinceLevelLoad
        {
            get { return time; }
        }

        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Seeded by the host with InitState, so a run repeats.
    /// </summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            // Numbers come from System.Random, so the same seed gives a different sequence than
            // Unity's generator does.
            generator = new System.Random(seed);
        }

        /// <summary>
        /// min inclusive, max exclusive (min when they are equal).
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }
    }

    public static class Input
    {
        private static bool held;
        private static bool down;
        private static bool up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is tracked, so any other button always reads false. Unity also reports
            // the right button (1) and the middle button (2).
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        internal static void Press()
        {
            held = true;
            down = true;
        }

        internal static void Release()
        {
            held = false;
            up = true;
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
        }

        internal static void Clear()
        {
            held = false;
            EndFrame();
        }
    }

    /// <summary>
    /// Writes to the standard error stream, so a host's standard output stays its own.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// What the host registered under the path (prefabs), else a TextAsset read from the
        /// Resources folder beside the binaries (the path without its extension), else null.
        /// </summary>
        public static Object Load(string path)
        {
            Object asset;
            if (Engine.resources.TryGetValue(path, out asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string directory = Path.GetDirectoryName(file);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string found = Directory.GetFiles(directory, Path.GetFileName(file) + ".*").OrderBy(f => f).FirstOrDefault();
            if (found == null)
            {
                return null;
            }
            TextAsset text = new TextAsset(File.ReadAllText(found));
            text.name = Path.GetFileName(file);
            return text;
        }

        /// <summary>
        /// This does nothing and returns nothing in this stub. Unity frees assets that are no
        /// longer referenced and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>
    /// Kept in a JSON file whose path is the PLAYERPREFS_PATH environment variable (default
    /// playerprefs.json in the working folder); read on first use, written on Save and on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json"; }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        Dictionary<string, object> stored = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                        foreach (KeyValuePair<string, object> pair in stored)
                        {
                            values[pair.Key] = pair.Value is long ? (object)(int)(long)pair.Value : pair.Value;
                        }
                    }
                }
                return values;
            }
        }

        internal static void Unload()
        {
            values = null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
