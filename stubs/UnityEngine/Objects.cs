// Stand-in for the Unity engine (UnityEngine): objects, components and the built-in components the
// scripts use. Plain state; Engine.cs runs the messages, physics and animation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool IsDestroyed => destroyed;

        // A destroyed object equals null and converts to false, as in Unity.
        public static implicit operator bool(Object o) => !(o is null) && !o.IsDestroyed;
        public static bool operator ==(Object a, Object b) => a ? b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o) => Engine.Destroy(o);

        /// <summary>
        /// The rotation is ignored and the original is cast to GameObject, so passing a component
        /// throws here; Unity clones any object and applies the rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Instantiate((GameObject)original, position);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(transform);
        }

        public bool activeInHierarchy =>
            activeSelf && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => c);

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public bool CompareTag(string value) => tag == value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool IsDestroyed => destroyed || gameObject.destroyed;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Animation animation => GetComponent<Animation>();
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
        public Collider2D collider2D => GetComponent<Collider2D>();
        public Camera camera => GetComponent<Camera>();
    }

    /// <summary>Position only: world position is the parent's plus the local one.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                (parentTransform is null ? Engine.roots : parentTransform.children).Remove(this);
                parentTransform = value;
                (value is null ? Engine.roots : value.children).Add(this);
                position = world;
            }
        }

        public void Translate(Vector3 translation) => localPosition += translation;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public class Camera : Component
    {
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public class Collider2D : Component
    {
        public Vector3 size;
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    /// <summary>One clip: its length and its events (time, method called on the object's behaviours).</summary>
    public class Animation : Component
    {
        public float length;
        public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        internal float time = -1;

        public void Play() => time = 0;

        /// <summary>
        /// This does nothing in this stub, while Unity's Sample applies the animation's state at
        /// its current time to the object.
        /// </summary>
        public void Sample()
        {
        }

        public void Stop() => time = -1;

        internal void Advance(float deltaTime)
        {
            float from = time;
            time += deltaTime;
            foreach (var e in events)
                if (e.Key > from && e.Key <= time + 1e-4f)
                    Engine.SendToObject(gameObject, e.Value);
            if (time >= length - 1e-4f) time = -1;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent adds nothing extra here, while Unity adds the
        /// required component along with the script.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
