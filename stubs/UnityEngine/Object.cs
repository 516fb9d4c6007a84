// A stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and the
// transforms, with the members that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>The oldest active, undestroyed component of that type.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Host.components)
            {
                if (c is T found && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Host.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keep = true;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored in this stub, whereas Unity gives the clone that
            // rotation.
            return Host.Clone(original, position);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;

        /// <summary>A type of RectTransform among the components makes it a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    Attach((Component)Activator.CreateInstance(type));
                }
            }
        }

        public bool activeInHierarchy
        {
            get
            {
                return activeSelf && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            // Deactivating only clears the flag in this stub, while Unity also calls OnDisable on
            // the object's enabled scripts.
            if (activeSelf != value)
            {
                activeSelf = value;
                if (value && activeInHierarchy)
                {
                    Host.Wake(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Host.components.Add(c);
            if (c is MonoBehaviour m && !Host.holdWake && activeInHierarchy)
            {
                Host.Wake(m);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Awake, OnEnable, Start and Update are found by name and called by Host.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>Position without rotation or scale: a child's world position is its parent's plus its own.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 position
        {
            get
            {
                return ReferenceEquals(parentTransform, null) ? localPosition : Vector3.Add(parentTransform.position, localPosition, 1f);
            }
            set
            {
                localPosition = ReferenceEquals(parentTransform, null) ? value : Vector3.Add(value, parentTransform.position, -1f);
            }
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (!ReferenceEquals(parentTransform, null))
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (!ReferenceEquals(newParent, null))
            {
                newParent.children.Add(this);
            }
            position = world;
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class RectTransform : Transform
    {
    }
}
