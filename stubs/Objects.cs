// A stand-in for the game engine (not the engine itself): objects, components and transforms,
// written from the calls that src/ and example/ make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        internal virtual bool Dead => destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Dead, bNull = b is null || b.Dead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && Dead;

        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);

        /// <summary>
        /// Destruction happens at once and only for GameObjects; Unity defers it to the end of the
        /// frame and also removes a component passed to Destroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && !go.Dead)
                Host.Remove(go);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in types)
                if (type != typeof(RectTransform))
                    Attach((Component)Activator.CreateInstance(type));
            Host.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public AudioSource audio => GetComponent<AudioSource>();

        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

        internal bool activeInHierarchy => activeSelf && !Dead && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Calls the named method on every script of this object, with the one argument.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                if (!(component is MonoBehaviour script))
                    continue;
                // A script with no matching method is skipped silently, while Unity by default
                // logs an error when a message finds no receiver.
                MethodInfo method = Host.FindMethod(script.GetType(), methodName, value == null ? 0 : 1) ?? Host.FindMethod(script.GetType(), methodName, value == null ? 1 : 0);
                if (method != null)
                    Host.Call(script, method, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        /// <summary>
        /// Only an exact name matches here; Unity also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => Host.Find(o => o.name == name);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.Find(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        internal override bool Dead => destroyed || gameObject is null || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        public static void print(object message) => Host.Log.WriteLine(message);
    }

    /// <summary>Positions are kept in world space; moving a transform moves its children along.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 worldPosition;
        Quaternion worldRotation;

        public Vector3 position
        {
            get => worldPosition;
            set => Shift(value - worldPosition);
        }

        void Shift(Vector3 delta)
        {
            worldPosition = worldPosition + delta;
            foreach (Transform child in children)
                child.Shift(delta);
        }

        public Quaternion rotation { get => worldRotation; set => worldRotation = value; }

        public Vector3 localEulerAngles
        {
            get
            {
                Vector3 angles = worldRotation.eulerAngles - (parent is null ? new Vector3(0, 0, 0) : parent.worldRotation.eulerAngles);
                return new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
            }
            set => worldRotation = Quaternion.Euler(value + (parent is null ? new Vector3(0, 0, 0) : parent.worldRotation.eulerAngles));
        }

        static float Wrap(float angle) => ((angle % 360f) + 360f) % 360f;

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];

        public void Rotate(float x, float y, float z) => worldRotation = Quaternion.Euler(worldRotation.eulerAngles + new Vector3(x, y, z));
    }

    /// <summary>
    /// A UI transform. position is its lower left corner in screen pixels; anchoredPosition is that
    /// corner measured from the parent's position plus anchor, the point the scene anchors it to.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector2 anchor;

        Vector2 Origin => parent is null ? anchor : anchor + (Vector2)parent.position;

        public Vector2 anchoredPosition
        {
            get => (Vector2)position - Origin;
            set => position = new Vector3(Origin.x + value.x, Origin.y + value.y, position.z);
        }

        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
