// Stand-in for the Unity engine (not rebuilt): the object model that the game scripts use.
// Objects, components and the hierarchy; the world they live in is Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.Keep(target);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Unlike Unity, where a new GameObject gets a plain Transform, every object here
            // starts with a RectTransform as its first component, and that is what transform
            // returns.
            Add(new RectTransform());
            Engine.sceneRoots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.AwakeTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Add(component);
            Engine.AwakeTree(this);
            return component;
        }

        internal void Add(Component component)
        {
            component.go = this;
            components.Add(component);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b) Engine.Call(b, methodName, value);
        }

        /// <summary>The first active object with this name, in hierarchy order.</summary>
        public static GameObject Find(string name) => Engine.Find(name, 1);
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        /// <summary>Keeps the local position and scale (there is no world space to preserve here).</summary>
        public void SetParent(Transform newParent)
        {
            Engine.Detach(go);
            parentTransform = newParent;
            if (newParent == null) Engine.sceneRoots.Add(go);
            else newParent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax, sizeDelta;

        /// <summary>
        /// rect comes from sizeDelta alone, with its corner at 0,0; in Unity the anchors and pivot
        /// also shape it, so x and y are not fixed at zero.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
