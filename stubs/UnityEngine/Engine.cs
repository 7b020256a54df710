// Stand-in for the Unity engine (not rebuilt): the world that a host program drives.
// It keeps the scenes that the host registers, runs the lifecycle (Awake, Start, FixedUpdate,
// Update, OnGUI) on a fixed 0.02 s frame, clones object trees, and runs Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FRAME = 0.02f;

        internal static readonly List<GameObject> sceneRoots = new List<GameObject>();
        static readonly List<GameObject> keptRoots = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static long frames;

        /// <summary>The labels that OnGUI drew in the last frame.</summary>
        public static readonly List<string> labels = new List<string>();

        static double time => frames * (double)FRAME;

        /// <summary>Registers a scene builder; scenes are numbered in the order they are added.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Takes a root out of every scene as an inactive prefab, ready to Instantiate.</summary>
        public static T Prefab<T>(T root) where T : Component
        {
            root.gameObject.active = false;
            Detach(root.gameObject);
            return root;
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject root in sceneRoots.ToArray()) Destroy(root);
            building++;
            scenes[index].build();
            building--;
            foreach (GameObject root in sceneRoots.ToArray()) AwakeTree(root);
        }

        internal static void LoadScene(string name) => LoadScene(scenes.FindIndex(s => s.name == name));

        /// <summary>Every object in hierarchy order: the scene's roots, then those kept across loads.</summary>
        public static IEnumerable<(GameObject obj, int depth)> Walk()
        {
            foreach (GameObject root in sceneRoots.Concat(keptRoots).ToArray())
                foreach (var item in Walk(root, 0)) yield return item;
        }

        static IEnumerable<(GameObject, int)> Walk(GameObject obj, int depth)
        {
            yield return (obj, depth);
            foreach (Transform child in obj.transform.children.ToArray())
                foreach (var item in Walk(child.gameObject, depth + 1)) yield return item;
        }

        /// <summary>The n-th (from 1) active object with this name, in hierarchy order, or null.</summary>
        public static GameObject Find(string name, int n) =>
            Walk().Select(w => w.obj).Where(o => o.name == name && o.activeInHierarchy).Skip(n - 1).FirstOrDefault();

        /// <summary>Runs one frame: Start where due, FixedUpdate, Update, Invoke, coroutines, OnGUI.</summary>
        public static void Frame()
        {
            frames++;
            List<MonoBehaviour> live = Walk().Where(w => w.obj.activeInHierarchy)
                .SelectMany(w => w.obj.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live)
                if (!b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "Update");
            foreach (var call in invokes.Where(i => i.due <= time + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed) Call(call.owner, call.method);
            }
            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || (co.routine.Current is WWW www && !www.isDone)) continue;
                if (!co.routine.MoveNext()) coroutines.Remove(co);
            }
            labels.Clear();
            foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "OnGUI");
        }

        static bool Alive(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine));
        }

        /// <summary>Calls a method found by name, private ones too, on the class or its base classes.</summary>
        internal static void Call(MonoBehaviour target, string name, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name + args.Length), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[(type, name + args.Length)] = method;
            }
            method?.Invoke(target, args);
        }

        /// <summary>Awakes the components that have not woken yet, once their object is active.</summary>
        internal static void AwakeTree(GameObject obj)
        {
            if (building > 0 || !obj.activeInHierarchy) return;
            foreach (Component c in obj.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed) { b.awoken = true; Call(b, "Awake"); }
            foreach (Transform child in obj.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void Detach(GameObject obj)
        {
            sceneRoots.Remove(obj);
            keptRoots.Remove(obj);
            obj.transform.parentTransform?.children.Remove(obj.transform);
            obj.transform.parentTransform = null;
        }

        internal static void Keep(Object target)
        {
            var obj = (GameObject)target;
            if (obj.transform.parent != null || keptRoots.Contains(obj)) return;
            sceneRoots.Remove(obj);
            keptRoots.Add(obj);
        }

        internal static void Destroy(Object target)
        {
            var obj = (GameObject)target;
            Detach(obj);
            foreach (var (each, _) in Walk(obj, 0).ToList())
            {
                each.destroyed = true;
                each.components.ForEach(c => c.destroyed = true);
            }
        }

        /// <summary>
        /// Clones the whole tree: each component is made anew and gets the fields that Unity
        /// serializes; a reference into the original tree points at the clone's counterpart.
        /// </summary>
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            building--;
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Add(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object counterpart)) value = counterpart;
                    else if (value is Events.UnityEvent e) value = e.CloneFor(map);
                    else if (!(typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum || type == typeof(string)
                        || (type.IsValueType && type.Namespace == "UnityEngine"))) continue;
                    f.SetValue(to, value);
                }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys what the current scene holds, except what DontDestroyOnLoad kept, and builds the named scene.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
