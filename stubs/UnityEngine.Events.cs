// Stand-in for the game engine's UnityEngine.Events (UnityAction, UnityEvent); not the engine itself.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Runtime listeners (AddListener, not copied by Instantiate) and persistent ones: target, method
    /// name and optional argument (an int, or an object such as the control itself), kept as serialized
    /// data so a copy's target is remapped.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
        }

        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        internal void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        /// <summary>A control's value setter: stores the new value and raises the event when it differs.</summary>
        internal void Change<T>(ref T current, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(current, value))
            {
                current = value;
                Invoke();
            }
        }

        internal void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                Type[] types = call.argument != null ? new[] { call.argument.GetType() } : Type.EmptyTypes;
                MethodInfo method = null;
                for (Type t = call.target.GetType(); method == null; t = t.BaseType)
                {
                    method = t.GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                }
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, call.argument != null ? new[] { call.argument } : null, null);
            }
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}
