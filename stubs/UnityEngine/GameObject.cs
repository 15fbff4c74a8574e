// Stand-in for the engine's GameObject: active state, layer, tag, components and the life-cycle calls they get.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tag and layer take any value here, and SendMessage and Find keep fewer rules than the
    /// engine's.
    /// </summary>
    public sealed class GameObject : Object
    {
        // Every live object, in creation order; destroyed ones are swept out at the end of a frame.
        internal static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        private bool activeSelfField;
        private bool beingDestroyed;

        /// <summary>
        /// Any int is kept here, unlike the engine, which takes only layers 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept here, unlike the engine, which throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true, typeof(Transform))
        {
        }

        internal GameObject(string name, bool active, Type transformType)
        {
            this.name = name;
            activeSelfField = active;
            sceneHandle = SceneManagement.SceneManager.activeHandle;
            Attach((Component)Activator.CreateInstance(transformType, true));
            live.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return activeSelfField && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy)
            {
                PropagateActive(value, true);
            }
        }

        // Calls Awake/OnEnable or OnDisable down the part of the tree whose state changed.
        internal void PropagateActive(bool active, bool isRoot)
        {
            if (!isRoot && !activeSelfField)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                {
                    continue;
                }
                if (active)
                {
                    mb.Activate();
                }
                else
                {
                    mb.Deactivate();
                    Coroutine.StopAll(mb);
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.PropagateActive(active, false);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Types being added here, so two components that require each other add each other once.
        private readonly HashSet<Type> adding = new HashSet<Type>();

        public Component AddComponent(Type componentType)
        {
            adding.Add(componentType);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added here; the engine adds
                // every type the attribute names.
                Type needed = require.m_Type0;
                if (!needed.IsAbstract && GetComponent(needed) == null && !adding.Contains(needed))
                {
                    AddComponent(needed);
                }
            }
            adding.Remove(componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(transform))
                {
                    Transform replacement = (Transform)Activator.CreateInstance(componentType, true);
                    replacement.gameObjectField = this;
                    replacement.ReplaceTransform(transform);
                    components[0] = replacement;
                }
                return transform;
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null && activeInHierarchy)
            {
                mb.Activate();
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObjectField = this;
            components.Add(component);
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null)
            {
                Player.behaviours.Add(mb);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(typeof(T), includeInactive, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(typeof(T), includeInactive, found, false);
            return found.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            Collect(typeof(T), false, results, false);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(type, false, found, false);
            return found.ToArray();
        }

        // Depth first, this object first; inactive children only when asked for. As in the engine,
        // the object asked is searched whatever its own state.
        private bool Collect(Type type, bool includeInactive, IList results, bool firstOnly)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    results.Add(c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in transform.children)
            {
                if (!includeInactive && !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (child.gameObject.Collect(type, includeInactive, results, firstOnly) && firstOnly)
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public bool CompareTag(string tag)
        {
            // A tag that is not defined simply gives false here; the engine also logs an error for
            // it.
            return this.tag == tag;
        }

        // Calls a method by name on every script of this object, as the engine's SendMessage does.
        public void SendMessage(string methodName, object value = null)
        {
            // When no script has the method, nothing happens here, unlike the engine, which by
            // default logs an error that the message has no receiver.
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    mb.CallMessage(methodName, value, true);
                }
            }
        }

        /// <summary>
        /// Only a whole name is matched here; the engine also takes a path through the hierarchy
        /// with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in live)
            {
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal void CollectTree(List<GameObject> tree)
        {
            tree.Add(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectTree(tree);
            }
        }

        internal void SetSceneInTree(int handle)
        {
            sceneHandle = handle;
            foreach (Transform child in transform.children)
            {
                child.gameObject.SetSceneInTree(handle);
            }
        }

        // Awake/OnEnable for a freshly built tree (Instantiate).
        internal void AwakeTree()
        {
            if (activeInHierarchy)
            {
                PropagateActive(true, true);
            }
        }

        internal void RemoveComponent(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null)
            {
                mb.Deactivate();
                mb.Dispose();
            }
            components.Remove(component);
            component.destroyed = true;
        }

        // OnDisable for the live scripts, then OnDestroy, then the tree is gone.
        internal void DestroyTree()
        {
            if (destroyed || beingDestroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject go in tree)
            {
                go.beingDestroyed = true;
            }
            if (activeInHierarchy)
            {
                PropagateActive(false, true);
            }
            foreach (GameObject go in tree)
            {
                if (go.destroyed)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed)
                    {
                        mb.Dispose();
                    }
                }
            }
            transform.SetParentRaw(null);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
        }
    }
}
