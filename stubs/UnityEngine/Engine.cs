// Stand-in for Unity's player loop, scene loading and coroutines, and the host's handle on them: register the
// scenes, load the first, run one frame with a given delta time, set the input and clear everything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static readonly List<string> sceneNames = new List<string>();
        internal static string activeScene = "", sceneToLoad;
        static List<GameObject> building;
        static int frame;

        // ---- For the host ----

        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) sceneNames.Add(name);
            builders[name] = build;
        }

        public static void LoadFirstScene()
        {
            Load(sceneNames[0]);
            DestroyDue();
        }

        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            Unregister(go);
            return go;
        }

        public static void SetMouse(Vector3 position, bool held)
        {
            Input.mouseDown = held && !Input.mouseHeld;
            Input.mouseUp = !held && Input.mouseHeld;
            Input.mouseHeld = held;
            Input.mousePosition = position;
        }

        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        public static List<GameObject> SceneObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && !go.isPrefab) found.Add(go);
            }
            return found;
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.started || !b.awoken || !Runs(b)) continue;
                    b.started = any = true;
                    // The value Start returns is dropped, so a Start written as an IEnumerator
                    // never runs its body here, while Unity starts it as a coroutine.
                    Call(b, "Start", null);
                }
            }
            // Only Update is called each frame, while Unity also calls FixedUpdate and LateUpdate,
            // which this stub never calls.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Runs(b)) Call(b, "Update", null);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastFrame == frame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) Stop(c);
                else if (c.Ready()) Advance(c);
            }
            Input.keys.Clear();
            Input.mouseDown = Input.mouseUp = false;
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }
            DestroyDue();
        }

        // Destroys take effect at the end of the frame, the ones asked for while a scene loads too
        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        // Destroys every object, the kept ones and the game's time too: a fresh engine for the next test
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            sceneToLoad = null;
            activeScene = "";
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.keys.Clear();
            Input.mouseHeld = Input.mouseDown = Input.mouseUp = false;
            Application.hasQuit = false;
        }

        // ---- Life cycle ----

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b) found.Add(b);
                }
            }
            return found;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building != null) building.Add(go);
        }

        static void Unregister(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children) Unregister(child.gameObject);
        }

        static bool Live(GameObject go) { return building == null && !go.destroyed && !go.isPrefab && go.activeInHierarchy; }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed) Call(b, "OnEnable", null);
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b) Wake(b);
            }
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b && Live(c.gameObject)) Wake(b);
        }

        internal static void EnabledChanged(MonoBehaviour b, bool enabled)
        {
            if (Live(b.gameObject) && b.awoken) Call(b, enabled ? "OnEnable" : "OnDisable", null);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (building != null || go.isPrefab) return;
            if (active)
            {
                WakeTree(go);
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                if (b.awoken && b.enabled) Call(b, "OnDisable", null);
                StopCoroutines(b, r => true);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, false);
            }
        }

        // Calls a script's message by name, as Unity does: private or public, with or without its argument.
        // An exception is logged and the game goes on, as in Unity.
        internal static object Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = Find(b.GetType(), name, arg != null) ?? Find(b.GetType(), name, arg == null);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) found = m;
                }
            }
            return methods[(type, name, withArg)] = found;
        }

        // ---- Objects ----

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation, bool world) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (world)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (Object o in map.Values) Remap(o, map);
            if (Live(copy)) WakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // MemberwiseClone copies every field, private and non-serialized ones included, and
            // the copy shares lists with the original, while Unity's Instantiate copies only
            // serialized fields and gives the copy its own lists.
            GameObject go = (GameObject)source.Copy();
            go.components = new List<Component>();
            go.prefab = go.kept = false;
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component copy = (Component)c.Copy();
                map[c] = copy;
                go.Attach(copy);
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                if (copy is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parentTransform = null;
                }
            }
            Register(go);
            foreach (Transform child in source.transform.children)
            {
                Transform copy = CloneTree(child.gameObject, map).transform;
                copy.parentTransform = go.transform;
                go.transform.children.Add(copy);
            }
            return go;
        }

        // Points the copy's references to objects inside the copied hierarchy at their copies; arrays are copied
        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(copy, mapped);
                    if (!(value is Array array)) continue;
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        if (arrayCopy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) arrayCopy.SetValue(m, i);
                    }
                    f.SetValue(copy, arrayCopy);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            bool active = go.activeInHierarchy && !go.isPrefab;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (active && b.enabled) Call(b, "OnDisable", null);
                    Call(b, "OnDestroy", null);
                    StopCoroutines(b, r => true);
                }
                c.destroyed = true;
            }
            go.transform.SetParent(null, false);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Load(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            }
            activeScene = name;
            List<GameObject> built = building = new List<GameObject>();
            builders[name]();
            building = null;
            foreach (GameObject go in built)
            {
                if (!Live(go)) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && !b.awoken) Wake(b);
                }
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = frame;
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            if (!more || c.done)
            {
                Stop(c);
                return;
            }
            c.waiting = c.routine.Current;
            if (c.waiting is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && which(c)) Stop(c);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waiting;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;

        internal bool Ready()
        {
            if (waiting is WaitForSeconds) return Time.time >= resumeAt;
            if (waiting is WaitUntil until) return until.predicate();
            // A yielded Coroutine, like null or any other value, resumes on the next frame here,
            // while in Unity yielding a Coroutine waits until that coroutine has finished.
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // The load takes effect at the end of the frame
        public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }
        /// <summary>
        /// The mode is ignored, so Additive replaces the scene just as Single does here, while
        /// Unity's Additive load keeps the objects of the scenes already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.sceneNames[sceneBuildIndex]); }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
