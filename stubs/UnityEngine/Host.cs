// A stand-in for the Unity engine: the player loop. Not Unity's API; only the host program and the
// tests call Host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static string sceneToLoad;
        internal static bool holdWake;
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The host's builders by scene name; a builder makes the scene's objects and sets their fields.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static string sceneName { get; private set; }

        /// <summary>The live objects, oldest first.</summary>
        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        /// <summary>One frame: Start, Update, physics, then the end-of-frame destroys and scene load.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Input.keysDown.UnionWith(keysPressed);
            keysPressed.Clear();

            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour m && !m.started && Runs(m))
                    {
                        m.started = true;
                        startedAny = true;
                        Call(m, "Start");
                    }
                }
            }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m && m.started && Runs(m))
                {
                    Call(m, "Update");
                }
            }
            // Physics is stepped once per Step, after Update, with the frame's delta. Unity steps
            // physics at a fixed timestep, separate from frames and before Update.
            foreach (Component c in components.ToArray())
            {
                if (c is Rigidbody2D body && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    body.Simulate(deltaTime);
                }
            }

            DestroyPending();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                Load(name);
            }
            Input.keysDown.Clear();
        }

        /// <summary>Destroys everything and forgets the scene (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Kill(go);
            }
            DestroyPending();
            sceneToLoad = null;
            sceneName = null;
            keysPressed.Clear();
            PlayerPrefs.Forget();
            Advertisements.Advertisement.result = Advertisements.ShowResult.Finished;
        }

        static bool Runs(MonoBehaviour m)
        {
            return !m.destroyed && m.enabled && m.awoken && m.gameObject.activeInHierarchy;
        }

        static void Call(MonoBehaviour m, string method)
        {
            (Type, string) key = (m.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                for (Type t = m.GetType(); info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = info;
            }
            info?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.enabled)
            {
                Call(m, "OnEnable");
            }
        }

        /// <summary>Awake (once) and OnEnable for an object that became active, and its active children.</summary>
        internal static void Wake(GameObject go, bool children = true)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && !m.destroyed)
                {
                    Wake(m);
                }
            }
            for (int i = 0; children && i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).gameObject.activeSelf)
                {
                    Wake(go.transform.GetChild(i).gameObject);
                }
            }
        }

        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null) && !go.keep)
                {
                    Kill(go);
                }
            }
            DestroyPending();

            int first = objects.Count;
            holdWake = true;
            try
            {
                build();
            }
            finally
            {
                holdWake = false;
            }
            sceneName = name;
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (go.activeInHierarchy)
                {
                    Wake(go, false);
                }
            }
            DestroyPending();
        }

        static void DestroyPending()
        {
            foreach (Object o in toDestroy.ToArray())
            {
                Kill(o);
            }
            toDestroy.Clear();
            objects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject go)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                while (go.transform.childCount > 0)
                {
                    Transform child = go.transform.GetChild(0);
                    child.SetParent(null);
                    Kill(child.gameObject);
                }
                if (!ReferenceEquals(go.transform.parent, null))
                {
                    go.transform.SetParent(null);
                }
            }
        }

        /// <summary>
        /// Copies the object, its children and every component field; references to the original's
        /// own objects and components point to the copy's.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool held = holdWake;
            holdWake = true;
            GameObject copy = CopyTree(original, null, map);
            holdWake = held;
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.transform.position = position;
            if (!holdWake && copy.activeInHierarchy)
            {
                Wake(copy);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = original.transform is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.activeSelf = original.activeSelf;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                }
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                CopyTree(original.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Copies every instance field, private and non-serialized ones included.
                    // Unity's Instantiate copies only serialized fields.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            // Arrays are cloned and their elements remapped. Lists and other class instances are
            // shared with the original, unlike Unity, which copies serialized lists and classes.
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }
    }
}
