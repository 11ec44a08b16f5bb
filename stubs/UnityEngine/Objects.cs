// Stand-in for the Unity engine, not Unity itself: objects, components and the transform
// hierarchy, with only the members that src/ and the host call (rules: ../shared/unity-stand-in.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        public string name { get; set; }

        static bool IsNull(Object o) =>
            ReferenceEquals(o, null) || o.destroyed || (o is Component c && c.gameObject.destroyed);

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Player.Instantiate(original);

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Player.Destroy(go);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset;
        internal bool self = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Player.objects.Add(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool active { get => self; set => SetActive(value); }

        public bool activeInHierarchy =>
            !destroyed && self && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (typeof(Component).IsAssignableFrom(r.type) && GetComponent(r.type) == null) AddComponent(r.type);
            var c = Attach(type);
            Player.Refresh(this);
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken, enabledNow, started;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public new string name { get => owner.name; set => owner.name = value; }
        public Transform transform => owner.transform;
        public T GetComponent<T>() where T : class => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Player.Start(this, routine);
        public void StopAllCoroutines() => Player.Stop(this);
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Transform parent { get => parentField; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            Player.Refresh(gameObject);
        }

        /// <summary>Unity's old overload: angle in radians; the rotation is kept as Euler angles.</summary>
        public void RotateAround(Vector3 axis, float angle) => eulerAngles += axis * (angle * Mathf.Rad2Deg);
    }

    public class RectTransform : Transform { }
}
