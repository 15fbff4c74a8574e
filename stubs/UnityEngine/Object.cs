// Stand-in for the engine's Object: destroyed-equals-null, Instantiate (deep copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            // The name stays readable and writable after destruction in this stub, whereas Unity
            // throws when a destroyed object's name is used.
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Player.pendingDestroys.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                go.DestroyTree();
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (component != null)
            {
                component.gameObject.RemoveComponent(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetSceneInTree(SceneManagement.SceneManager.dontDestroyOnLoadHandle);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in GameObject.live)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    result.Add((T)(Object)go);
                }
                foreach (Component c in go.components)
                {
                    if (c is T)
                    {
                        result.Add((T)(Object)c);
                    }
                }
            }
            return result.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return Clone(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, false, (position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, false, (position, rotation));
        }

        private static T Clone<T>(T original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose) where T : Object
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            if (original is Component)
            {
                sourceRoot = ((Component)(Object)original).gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (sourceRoot == null)
            {
                // A plain Object such as a ScriptableObject: a copy of its fields.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            List<GameObject> sources = new List<GameObject>();
            sourceRoot.CollectTree(sources);
            foreach (GameObject source in sources)
            {
                GameObject clone = new GameObject(source.name, source.activeSelf, source.transform.GetType());
                clone.layer = source.layer;
                clone.tag = source.tag;
                clone.isStatic = source.isStatic;
                map[source] = clone;
                map[source.transform] = clone.transform;
                foreach (Component c in source.components)
                {
                    if (c is Transform)
                    {
                        continue;
                    }
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    if (c is Behaviour)
                    {
                        ((Behaviour)copy).enabledField = ((Behaviour)c).enabledField;
                    }
                    clone.Attach(copy);
                    map[c] = copy;
                }
            }
            GameObject root = (GameObject)map[sourceRoot];
            root.name = sourceRoot.name + "(Clone)";
            foreach (GameObject source in sources)
            {
                Transform st = source.transform;
                Transform ct = ((GameObject)map[source]).transform;
                if (source != sourceRoot)
                {
                    ct.SetParentRaw((Transform)map[st.parent]);
                }
                ct.localPosition = st.localPosition;
                ct.localRotation = st.localRotation;
                ct.localScale = st.localScale;
                for (int i = 0; i < source.components.Count; i++)
                {
                    CopyFields(source.components[i], ((GameObject)map[source]).components[i], map);
                }
            }

            Transform rt = root.transform;
            if (pose.HasValue)
            {
                rt.SetParentRaw(parent);
                rt.position = pose.Value.Item1;
                rt.rotation = pose.Value.Item2;
            }
            else
            {
                // Without a parent, or in world space, the copy stands where the original stands;
                // otherwise it keeps the original's local values under its new parent.
                rt.SetParentRaw(parent);
                if (parent == null || worldSpace)
                {
                    rt.position = sourceRoot.transform.position;
                    rt.rotation = sourceRoot.transform.rotation;
                }
            }
            root.AwakeTree();

            if (original is Component)
            {
                return (T)map[original];
            }
            return (T)(Object)root;
        }

        // Fields of the engine's own base types are set up by the clone itself.
        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                // Every instance field is copied here, private or public, with or without
                // [SerializeField] or [NonSerialized], so auto-property backing fields and
                // non-serializable structs come along too. Unity's Instantiate copies only the
                // fields its serializer keeps and leaves the rest at their initial values.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(source);
                    if (IsCopied(value))
                    {
                        f.SetValue(target, CopyValue(value, map));
                    }
                }
            }
        }

        // What the engine would serialize: engine objects, plain values, arrays, lists and
        // [Serializable] classes of the game. Other references (dictionaries, delegates) keep the
        // value the clone's constructor gave them, as in the engine.
        private static bool IsCopied(object value)
        {
            if (value == null || value is Object || value is string || value is Array)
            {
                return true;
            }
            Type t = value.GetType();
            if (t.IsValueType)
            {
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return true;
            }
            return IsGameSerializable(t);
        }

        private static bool IsGameSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !t.Assembly.GetName().Name.StartsWith("System", StringComparison.Ordinal);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // Null stays null here, whereas Unity's serializer turns a null array, list or
            // [Serializable] class field into an empty or new instance on the copy.
            if (value == null || value is string)
            {
                return value;
            }
            Type t = value.GetType();
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (t.IsValueType)
            {
                if (t.IsPrimitive || t.IsEnum || !IsGameSerializable(t))
                {
                    return value;
                }
                object boxed = RuntimeHelpers.GetObjectValue(value);
                CopyFields(value, boxed, map);
                return boxed;
            }
            // The map gives each shared array, list or class instance a single copy and ends
            // cycles here. Unity, without [SerializeReference], gives each field its own copy of a
            // plain class instance.
            object done;
            if (map.TryGetValue(value, out done))
            {
                return done;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            if (!IsGameSerializable(t))
            {
                return value;
            }
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            map[value] = instance;
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
