// Stand-in for Unity's scene objects (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): written for these scripts off Unity, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object and component model over lists that EngineHost walks.
    /// </summary>
    public class Object
    {
        string objectName;
        /// <summary>
        /// Unity overloads == so a destroyed object equals null; this Object has no such operator,
        /// so after Destroy a reference stays non-null.
        /// </summary>
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, true);
        }

        /// <summary>
        /// worldPositionStays is ignored here; in Unity it decides whether the clone keeps its
        /// world position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)EngineHost.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            EngineHost.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineHost.Walk(true).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            components.Add(transform);
            EngineHost.roots.Add(transform);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value)
            {
                EngineHost.Awaken(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.owner = this;
            components.Add(component);
            EngineHost.Awaken(this);
            return component;
        }

        public static GameObject Find(string name)
        {
            return EngineHost.Walk(true).FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.Walk(true).Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return EngineHost.Walk(owner, true).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Transform(GameObject gameObject)
        {
            owner = gameObject;
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public void SetParent(Transform newParent)
        {
            (parentTransform == null ? EngineHost.roots : parentTransform.children).Remove(this);
            parentTransform = newParent;
            (newParent == null ? EngineHost.roots : newParent.children).Add(this);
        }

        /// <summary>
        /// Matches only a direct child with that exact name; Unity's Transform.Find also takes
        /// paths such as a/b.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.FirstOrDefault(c => c.name == childName);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In Unity setting enabled also calls OnEnable or OnDisable; here it only stores the
        /// value.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            EngineHost.StartCoroutine(this, routine);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent here adds no required component as Unity does.
        /// </summary>
        public RequireComponentAttribute(Type requiredComponent)
        {
        }
    }
}
