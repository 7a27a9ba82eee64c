// Stand-in for UnityEngine.GameObject and Transform: a hierarchy of named objects holding
// components; Awake runs when a component first finds its object active, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        private readonly List<Component> m_Components = new List<Component>();
        private bool m_bActiveSelf = true;
        public string tag = "Untagged";

        internal IEnumerable<Component> Components { get { return m_Components.ToArray(); } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.Attach(this);
            All.Add(this);
        }

        /// <summary>An object of an asset bundle: not in the scene until it is instantiated.</summary>
        internal static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            All.Remove(go);
            go.m_bActiveSelf = false;
            return go;
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_bActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_bDestroyed && m_bActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_bActiveSelf == value) return;
            m_bActiveSelf = value;
            // Only a pending Awake runs here; unlike Unity, activating calls no OnEnable and
            // deactivating calls no OnDisable.
            if (value && activeInHierarchy) AwakeHierarchy();
        }

        /// <summary>Runs Awake on every component of this object and its active children that has not yet had it.</summary>
        internal void AwakeHierarchy()
        {
            foreach (Component c in Components) Engine.AwakeComponent(c);
            foreach (Transform child in transform.Children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.AwakeHierarchy();
        }

        internal void AddExisting(Component c)
        {
            m_Components.Add(c);
            if (activeInHierarchy) Engine.AwakeComponent(c);
        }

        internal void RemoveComponent(Component c)
        {
            if (m_Components.Remove(c)) Engine.DestroyComponent(c);
        }

        internal void DestroyHierarchy()
        {
            if (m_bDestroyed) return;
            if (transform.parent != null) transform.parent.Children.Remove(transform);
            foreach (Transform child in transform.Children.ToArray()) child.gameObject.DestroyHierarchy();
            foreach (Component c in Components) Engine.DestroyComponent(c);
            m_Components.Clear();
            m_bDestroyed = true;
            All.Remove(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }

        /// <summary>Calls the named method on every component of this object that has it, as NGUI's input does.</summary>
        public void SendMessage(string methodName) { Send(methodName, null, false); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true); }
        private void Send(string methodName, object value, bool hasValue)
        {
            foreach (Component c in Components)
            {
                MethodInfo best = null;
                for (Type t = c.GetType(); t != null && best == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != methodName) continue;
                        int n = m.GetParameters().Length;
                        if ((hasValue && n == 1) || n == 0) { best = m; if (hasValue == (n == 1)) break; }
                    }
                }
                // A message that no component handles is skipped silently here, whereas Unity's
                // SendMessage by default logs an error when there is no receiver.
                if (best == null) continue;
                MonoBehaviour.Invoke(best, c, best.GetParameters().Length == 1 ? new object[] { value } : null);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public void SetParent(Transform value) { SetParent(value, true); }
        /// <summary>
        /// worldPositionStays is ignored, and the parent setter follows the same path. The local
        /// position is kept, so the world position moves with the new parent, whereas Unity keeps
        /// the world position when the flag is true.
        /// </summary>
        public void SetParent(Transform value, bool worldPositionStays)
        {
            if (m_Parent != null) m_Parent.Children.Remove(this);
            m_Parent = value;
            if (value != null)
            {
                value.Children.Add(this);
                if (gameObject.activeInHierarchy) gameObject.AwakeHierarchy();
            }
        }
        public int childCount { get { return Children.Count; } }
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                cur = cur.Children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }

        // Positions are kept without rotation or scale: world = parent's world + local.
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = value; }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
    }
}
