// Stand-in for the Unity engine's player loop, not a Unity API: the host registers and loads scenes
// and runs frames through it. Frames of 1/60 s; messages found by name; Destroy and LoadLevel at
// the end of the frame; 2D contacts at each fixed step; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances game time by exactly 1/60 s times Time.timeScale, however long it
        /// takes to run; in Unity, Time.deltaTime follows the real frame length.
        /// </summary>
        const float FrameTime = 1f / 60;
        internal static readonly List<Transform> roots = new List<Transform>();
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        /// <summary>The keys pressed in this frame: cleared when it ends.</summary>
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double time, fixedTime;
        static string pendingLevel;
        static bool building;

        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>A fresh start of the player: the old scene goes, time runs, PlayerPrefs are read anew.</summary>
        public static void Start(string firstScene)
        {
            Time.timeScale = 1;
            QuitRequested = false;
            PlayerPrefs.Reload();
            pendingLevel = firstScene;
            EndFrame();
        }

        /// <summary>Every active GameObject, parents before children.</summary>
        public static IEnumerable<GameObject> ActiveObjects() => Walk(roots.ToList());

        static IEnumerable<GameObject> Walk(List<Transform> level) =>
            level.Where(t => t.gameObject.activeSelf && !t.IsDestroyed)
                .SelectMany(t => new[] { t.gameObject }.Concat(Walk(t.children.ToList())));

        static List<T> Active<T>() where T : Component =>
            ActiveObjects().SelectMany(o => o.components.OfType<T>()).Where(c => c).ToList();

        public static void SendToAll(string method, params object[] args)
        {
            foreach (var b in Active<MonoBehaviour>().Where(b => b.started)) Send(b, method, args);
        }

        public static void Frame()
        {
            RunStarts();
            float scaled = FrameTime * Time.timeScale;
            fixedTime += scaled;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (var b in Active<MonoBehaviour>().Where(b => b.started)) Send(b, "FixedUpdate");
                PhysicsStep();
            }
            foreach (var b in Active<MonoBehaviour>().Where(b => b.started)) Send(b, "Update");
            time += scaled;
            // A coroutine started during this frame's Update that yields null or a zero wait is
            // queued at the old time, which this frame has already passed. It therefore resumes in
            // the same frame, after Update, while Unity resumes such a coroutine in the next
            // frame.
            foreach (var r in routines.Where(r => r.at <= time + 1e-6).ToList())
            {
                routines.Remove(r);
                if (r.owner) Step(r.owner, r.routine);
            }
            foreach (var i in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Send(i.owner, i.method);
            }
            foreach (var a in Active<Animation>().Where(a => a.time >= 0)) a.Advance(scaled);
            HOTween.Update(scaled, FrameTime);
            foreach (var c in Active<Camera>()) SendToObject(c.gameObject, "OnPostRender");
            KeysDown.Clear();
            EndFrame();
        }

        /// <summary>Destroys what was destroyed and loads the level asked for, as the end of a frame does.</summary>
        public static void EndFrame()
        {
            foreach (var o in doomed.ToList())
            {
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && c)
                {
                    if (c is MonoBehaviour b && b.awoken)
                    {
                        if (c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                        Send(b, "OnDestroy");
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            doomed.Clear();
            if (pendingLevel == null) return;
            foreach (var root in roots.ToList()) DestroyNow(root.gameObject);
            routines.Clear();
            invokes.Clear();
            SceneName = pendingLevel;
            pendingLevel = null;
            building = true;
            scenes[SceneName]();
            building = false;
            foreach (var root in roots.ToList()) Enable(root.gameObject);
            RunStarts();
        }

        static void RunStarts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Active<MonoBehaviour>().Where(b => b.awoken && !b.started).ToList()).Count > 0)
                foreach (var b in waiting)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        internal static void LoadLevel(string name) => pendingLevel = name;

        internal static void Destroy(Object o) => doomed.Add(o);

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Disable(go);
            foreach (var t in Subtree(go.transform))
            {
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken)) Send(b, "OnDestroy");
                t.gameObject.destroyed = true;
            }
            (go.transform.parentTransform is null ? roots : go.transform.parentTransform.children).Remove(go.transform);
        }

        static IEnumerable<Transform> Subtree(Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Subtree));

        internal static void SetActive(GameObject go, bool value)
        {
            bool was = go.activeInHierarchy;
            if (building) go.activeSelf = value;
            else if (value && !was && !go.activeSelf)
            {
                go.activeSelf = true;
                if (go.activeInHierarchy) Enable(go);
            }
            else if (!value && go.activeSelf)
            {
                if (was) Disable(go);
                go.activeSelf = false;
            }
        }

        /// <summary>Awake the first time, then OnEnable, for each behaviour now active in the hierarchy.</summary>
        static void Enable(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (go.activeInHierarchy) Send(b, "OnEnable");
            }
            foreach (var child in go.transform.children.ToList()) Enable(child.gameObject);
        }

        static void Disable(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken)) Send(b, "OnDisable");
            foreach (var child in go.transform.children.ToList()) Disable(child.gameObject);
        }

        /// <summary>
        /// Copies the GameObject with its children and components; references into the copied
        /// hierarchy lead to the copies.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(original, copies, null);
            copy.transform.localPosition = position;
            // Every instance field except delegates is copied, private and non-serialized ones
            // included; Unity's Instantiate copies only serialized fields. A List or other
            // non-array reference stays shared with the original here, where Unity would give the
            // copy its own serialized list.
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
            if (copy.activeSelf) Enable(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies, Transform parent)
        {
            // The copy keeps the original's name; Unity names it with "(Clone)" appended.
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            if (parent) copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.gameObject = copy;
                copy.components.Add(component);
                copies[c] = component;
            }
            foreach (var child in original.transform.children.ToList()) Copy(child.gameObject, copies, copy.transform);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object o && copies.TryGetValue(o, out var copy)) return copy;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++) result.SetValue(Remap(array.GetValue(i), copies), i);
                return result;
            }
            return value;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Step(owner, routine);

        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        /// <summary>Two overlapping colliders, one of them moved by physics, touch once until they part.</summary>
        static void PhysicsStep()
        {
            var colliders = Active<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // This step only detects overlap and does not separate the bodies, and only
                    // the Collision2D's gameObject is set.
                    if (!Dynamic(a) && !Dynamic(b) || !Overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            contacts = now;
        }

        static bool Dynamic(Collider2D c) => c.rigidbody2D && !c.rigidbody2D.isKinematic;

        static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) < (a.size.x + b.size.x) / 2 && Math.Abs(a.center.y - b.center.y) < (a.size.y + b.size.y) / 2;

        internal static void SendToObject(GameObject go, string method, params object[] args)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, method, args);
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged, as Unity does.</summary>
        static void Send(MonoBehaviour b, string method, params object[] args)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
                methods[key] = info = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            try
            {
                info?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}
