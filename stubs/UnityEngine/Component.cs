// Stand-in for the engine's Component, Behaviour and MonoBehaviour: messages found by reflection, Invoke, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Members here keep working on a component that has been destroyed, where the engine throws
    /// MissingReferenceException for such access.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject
        {
            get { return gameObjectField; }
        }

        public Transform transform
        {
            get { return gameObjectField.transform; }
        }

        public override string name
        {
            get { return gameObjectField.name; }
            set { gameObjectField.name = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectField.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectField.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObjectField.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectField.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObjectField.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return gameObjectField.GetComponentsInChildren(type);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectField.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObjectField.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !destroyed && gameObjectField != null)
                {
                    if (value)
                    {
                        if (mb.awoken && gameObjectField.activeInHierarchy)
                        {
                            mb.Activate();
                        }
                    }
                    else
                    {
                        mb.Deactivate();
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal bool awoken;
        internal bool started;
        private bool enableCalled;
        private bool disposed;

        public void Invoke(string methodName, float time)
        {
            Player.invokes.Add(new Player.Invocation(this, methodName, Time.timeExact + time));
        }

        public void CancelInvoke()
        {
            Player.invokes.RemoveAll(i => i.target == this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopAll(this);
        }

        // Awake the first time, then OnEnable if the script is enabled and its object active.
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                CallMessage("Awake", null);
            }
            if (enabledField && !enableCalled && !destroyed && gameObjectField.activeInHierarchy)
            {
                enableCalled = true;
                CallMessage("OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (enableCalled)
            {
                enableCalled = false;
                CallMessage("OnDisable", null);
            }
        }

        // OnDestroy (only for scripts that were awoken) and the end of its coroutines and invokes.
        internal void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (awoken)
            {
                CallMessage("OnDestroy", null);
            }
            Coroutine.StopAll(this);
            CancelInvoke();
        }

        // Calls a message method if the script has one; an exception is logged and swallowed, as the engine does.
        // With an argument a one-parameter method is preferred (SendMessage); without, only a parameterless one is called.
        internal object CallMessage(string methodName, object value, bool withArgument = false)
        {
            MethodInfo m = withArgument ? FindMethod(GetType(), methodName, 1) : null;
            if (m == null)
            {
                m = FindMethod(GetType(), methodName, 0);
            }
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // The most derived method of that name and parameter count, at any access level.
        private static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, methodName, parameterCount), out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, methodName, parameterCount)] = found;
            return found;
        }
    }
}
