// Stand-in for the game engine (UnityEngine): the part that the host drives in the engine's place -
// scenes and assets, Instantiate, the scripts' life cycle, messages found by name, Invoke, delayed
// Destroy and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float rate;
            public bool done;
        }

        public const float frameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<(double due, Object target)> _destroys = new List<(double, Object)>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Type[] _engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };

        // Assets registered for Resources.Load, and what the scripts threw.
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static double now;
        static double _fixedTime;
        static int _building;
        static bool _inFrame;
        static string _pendingScene;

        public static string sceneName { get; private set; }

        // The scene's objects, active or not; scene holds the active ones.
        public static IEnumerable<GameObject> sceneObjects => objects.Where(go => !go.asset);
        internal static IEnumerable<GameObject> scene => sceneObjects.Where(go => go.activeInHierarchy);

        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _scenes.Clear();
            resources.Clear();
            exceptions.Clear();
            now = _fixedTime = 0;
            _building = 0;
            _pendingScene = sceneName = null;
            Time.timeScale = 1;
            Input.Reset();
            Physics.Reset();
            Application.Reset();
        }

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        // Components added while build runs get Awake and OnEnable once it is done.
        public static void Build(Action build)
        {
            _building++;
            try { build(); }
            finally { _building--; }
            if (_building > 0) return;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray()) Refresh(go);
        }

        // An asset stays out of the scene: no messages, no physics, not found.
        public static GameObject MakeAsset(GameObject go)
        {
            go.asset = true;
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
            return go;
        }

        // Within a frame the scene changes at its end; between frames at once.
        internal static void LoadLevel(string name)
        {
            _pendingScene = name;
            if (!_inFrame) loadPendingScene();
        }

        static void loadPendingScene()
        {
            string name = _pendingScene;
            _pendingScene = null;
            foreach (GameObject go in objects.Where(o => !o.asset && o.transform.parent == null).ToArray()) destroyNow(go);
            Physics.Reset();
            sceneName = name;
            Debug.Log("scene: " + name);
            Build(_scenes[name]);
        }

        /// <summary>
        /// Unlike Unity, where frames follow real time, this rounds seconds to whole 0.02 s frames:
        /// Run(1) always steps 50 frames and Run(0.005) steps none.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / frameTime); frames > 0 && !Application.quitting; frames--) Step();
        }

        public static void Step()
        {
            _inFrame = true;
            // deltaTime is always frameTime times timeScale here (0.02 s at scale 1, 0 at scale
            // 0), whereas Unity measures each frame's real duration.
            Time.deltaTime = frameTime * Time.timeScale;
            now += Time.deltaTime;
            send("Start");
            for (_fixedTime += Time.deltaTime; _fixedTime > Time.fixedDeltaTime - 1e-6; _fixedTime -= Time.fixedDeltaTime)
            {
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            runInvokes();
            send("Update");
            send("OnAnimatorIK", b => b.GetComponent<Animator>() != null, 0);
            send("LateUpdate");
            // Each camera's scripts get two new, empty RenderTextures and nothing is drawn; Unity
            // passes the rendered frame as the source.
            send("OnRenderImage", b => b.GetComponent<Camera>() != null, new RenderTexture(), new RenderTexture());
            foreach (var destroy in _destroys.Where(d => d.due <= now + 1e-6).ToArray())
            {
                _destroys.Remove(destroy);
                destroyNow(destroy.target);
            }
            Input.EndFrame();
            _inFrame = false;
            if (_pendingScene != null) loadPendingScene();
        }

        // Between frames, the host starts the enabled scripts that have not started before input reaches them.
        public static void StartScripts() => send("Start");

        // Start runs once, before a script's first other message of the loop.
        static void send(string message, Func<MonoBehaviour, bool> filter = null, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.onEnabled || filter != null && !filter(behaviour)) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                if (message != "Start" && behaviour.onEnabled) Call(behaviour, message, args);
            }
        }

        public static MethodInfo Method(Type type, string name)
        {
            if (!_methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                _methods[(type, name)] = method;
            }
            return method;
        }

        // A script's exception is logged and the loop goes on, as in the engine.
        internal static void Call(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo method = Method(target.GetType(), name);
            int count = method?.GetParameters().Length ?? 0;
            try
            {
                method?.Invoke(target, count == 0 ? null : args.Concat(new object[count]).Take(count).ToArray());
            }
            catch (TargetInvocationException e)
            {
                exceptions.Add(e.InnerException);
                Debug.LogError(target.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate) =>
            _invokes.Add(new Invocation { target = target, method = method, due = now + time, rate = rate });

        internal static void CancelInvokes(MonoBehaviour target)
        {
            foreach (Invocation invocation in _invokes.Where(i => i.target == target)) invocation.done = true;
        }

        static void runInvokes()
        {
            foreach (Invocation invocation in _invokes.Where(i => i.due <= now + 1e-6).OrderBy(i => i.due).ToArray())
            {
                if (invocation.done || !invocation.target) continue;
                if (invocation.rate > 0) invocation.due += invocation.rate;
                else invocation.done = true;
                Call(invocation.target, invocation.method);
            }
            _invokes.RemoveAll(i => i.done || !i.target);
        }

        internal static void Destroy(Object target, float delay) => _destroys.Add((now + delay, target));

        static void destroyNow(Object target)
        {
            if (!target) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
                foreach (Component component in go.components.ToArray()) destroyNow(component);
                go.transform.detach();
                objects.Remove(go);
            }
            else if (target is Component component)
            {
                // Destroying sends only OnDisable here; Unity also sends OnDestroy to each script
                // of the destroyed object that had awoken.
                if (component is MonoBehaviour behaviour && behaviour.onEnabled)
                {
                    behaviour.onEnabled = false;
                    Call(behaviour, "OnDisable");
                }
                behaviours.Remove(component as MonoBehaviour);
                if (!(component is Transform)) component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        // Runs Awake, OnEnable and OnDisable as the object's and its children's state asks.
        internal static void Refresh(GameObject go)
        {
            if (_building > 0 || go.asset || go.destroyed) return;
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (go.activeInHierarchy && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                bool enabled = go.activeInHierarchy && behaviour.enabled && !behaviour.destroyed;
                if (enabled != behaviour.onEnabled)
                {
                    behaviour.onEnabled = enabled;
                    Call(behaviour, enabled ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        // Copies an object with its children, components and serialized fields; references inside
        // the copied tree point at the copies.
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy;
            _building++;
            try
            {
                copy = cloneTree(original, null, copies);
                foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform))) copyFields(pair.Key, pair.Value, copies);
                copy.name = original.name + "(Clone)";
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            finally { _building--; }
            Refresh(copy);
            return copy;
        }

        static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            copies[source] = go;
            copies[source.transform] = go.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = go.AddComponent(component.GetType());
                if (component is Behaviour behaviour) ((Behaviour)copy).enabled = behaviour.enabled;
                copies[component] = copy;
            }
            foreach (Transform child in source.transform.children) cloneTree(child.gameObject, go.transform, copies);
            return go;
        }

        static void copyFields(object source, object target, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); !_engineBases.Contains(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (serialized(field)) field.SetValue(target, copyValue(field.GetValue(source), copies));
                }
            }
        }

        // A script keeps its public and [SerializeField] fields; the stand-in's own components keep
        // all but those marked NonSerialized.
        static bool serialized(FieldInfo field) => !field.IsDefined(typeof(NonSerializedAttribute))
            && (field.DeclaringType.Assembly == typeof(Engine).Assembly || field.IsPublic || field.IsDefined(typeof(SerializeField)));

        static object copyValue(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return copies.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(copyValue(array.GetValue(i), copies), i);
                    return arrayCopy;
                case IList list when list.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) listCopy.Add(copyValue(item, copies));
                    return listCopy;
            }
            Type type = value.GetType();
            // A field of a core-library type that is neither an array nor a generic list, such as
            // a Dictionary, is shared by reference between original and clone; Unity does not
            // serialize such a field, so its clone keeps the value the field's initializer gives.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == typeof(object).Assembly) return value;
            object nested = Activator.CreateInstance(type, true);
            copyFields(value, nested, copies);
            return nested;
        }
    }
}
