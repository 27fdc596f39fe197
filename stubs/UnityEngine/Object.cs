// Stand-in for the Unity engine (UnityEngine): objects, components and the transform hierarchy.
// Plain: a transform has a position and a rotation, but no rotation or scale passes to its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject works here: a component passed as original becomes null and fails
            // inside Copy. Unity copies that component's whole object and returns the copied
            // component.
            GameObject copy = Copy(original as GameObject, null);
            copy.Wake();
            return copy as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject copy = Copy(original as GameObject, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return copy as T;
        }

        // Copies the whole tree, each component field by field; the copy is never an asset.
        private static GameObject Copy(GameObject original, Transform parent)
        {
            // Names are kept as they are, including the root's. Unity's Instantiate appends
            // "(Clone)" to the name of the instantiated root.
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component component in original.components)
            {
                // MemberwiseClone copies every field, so a copied component still refers to the
                // original tree's objects. Unity copies only serialized fields and redirects
                // references inside the copied hierarchy to the copies.
                if (!(component is Transform)) copy.Attach((Component)component.MemberwiseClone());
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool asset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Wake();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default;
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
                Loop.behaviours.Add(behaviour);
            }
            if (component is Collider2D collider) Physics2D.colliders.Add(collider);
            if (component is Rigidbody2D body) Physics2D.bodies.Add(body);
            return component;
        }

        // Sends Awake, once, to the scripts of this tree that have become active in the hierarchy.
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken && activeInHierarchy)
                {
                    behaviour.awoken = true;
                    Loop.Send(behaviour, "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartCoroutine(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.Euler(0f, 0f, 0f);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        private Transform parentTransform;

        // As in Unity, a new parent keeps the world position.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                Attach(value);
                position = world;
                gameObject.Wake();
            }
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }
}
