// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: a plain
// object model with nothing drawn. Engine.Step runs the frames (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool m_bDestroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_bDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj)
        {
            if (!obj) return;
            // Destruction happens at once here, so the object reads as null straight away; Unity
            // waits until the end of the current frame.
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.m_bDestroyed = true;
        }
        /// <summary>
        /// Empty here; in Unity it keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Clone(original, null);
            if (copy is GameObject go) { go.transform.position = position; go.transform.rotation = rotation; }
            return copy;
        }

        private static Object Clone(Object original, Transform parent)
        {
            if (original is Component comp) return Clone(comp.gameObject, parent) is GameObject g ? g.GetComponent(comp.GetType()) : null;
            if (!(original is GameObject src)) return (Object)original.MemberwiseClone();
            GameObject go = new GameObject(src.name + "(Clone)");
            go.SetActive(false);
            go.transform.SetParent(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.Components)
            {
                if (c is Transform) continue;
                // Components are copied field by field, so lists and references to objects inside
                // the original stay shared with it. Unity copies serialized fields and points
                // references within the copied hierarchy at the copies.
                Component copy = (Component)c.MemberwiseClone();
                copy.Attach(go);
            }
            foreach (Transform child in src.transform) Clone(child.gameObject, go.transform);
            go.SetActive(src.activeSelf);
            return go;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.All)
                foreach (Component c in go.Components)
                    if (type.IsInstanceOfType(c) && go.activeInHierarchy) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public class Component : Object
    {
        private GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        internal bool m_bAwoken;
        internal bool m_bStarted;

        internal void Attach(GameObject go) { m_GameObject = go; m_bAwoken = false; m_bStarted = false; go.AddExisting(this); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool m_bEnabled = true;
        /// <summary>
        /// Setting this only stores the flag; Unity also calls OnEnable or OnDisable on the change.
        /// </summary>
        public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal bool m_bDone;
        internal MonoBehaviour m_Owner;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = this };
            co.m_Stack.Push(routine);
            m_Coroutines.Add(co);
            Engine.StepCoroutine(co);
            return co;
        }
        public void StopAllCoroutines() { foreach (Coroutine co in m_Coroutines) co.m_bDone = true; m_Coroutines.Clear(); }

        /// <summary>Calls a Unity message method (Awake, Start, Update...) by name when the class has one.</summary>
        internal void CallMessage(string method)
        {
            MethodInfo m;
            lock (s_Messages)
            {
                if (!s_Messages.TryGetValue((GetType(), method), out m))
                    s_Messages[(GetType(), method)] = m = FindMethod(GetType(), method, Type.EmptyTypes);
            }
            if (m != null) Invoke(m, this, null);
        }

        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Invokes by reflection and lets the callee's own exception through.</summary>
        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
        }

        internal static MethodInfo FindMethod(Type type, string method, Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) return m;
            }
            return null;
        }
    }
}
