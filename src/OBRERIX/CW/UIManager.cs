/*
 * Registry of UI layers keyed by their concrete type, reached through one static instance, so each
 * layer type maps to at most one layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    public class UIManager : Dictionary<Type, UILayer>
    {
        public static UIManager Singleton
        {
            get { return instance; }
        }

        private UIRoot root;
        private GameObject goConnecting;

        public UIRoot Root
        {
            get
            {
                // Found once and cached; a search runs again whenever the cached root compares
                // equal to null, which includes a destroyed object.
                if (root == null)
                {
                    root = UnityEngine.Object.FindObjectOfType(typeof(UIRoot)) as UIRoot;
                }
                return root;
            }
        }

        public T Get<T>() where T : UILayer
        {
            Type key = typeof(T);
            // Returns null when no layer of that type has registered.
            return ContainsKey(key) ? this[key] as T : null;
        }

        public void Add(UILayer layer)
        {
            Type key = layer.GetType();

            // A later layer of the same type replaces the earlier one, whose component is
            // destroyed.
            if (ContainsKey(key))
            {
                UnityEngine.Object.Destroy(this[key]);
                this[key] = layer;
            }
            else
            {
                base.Add(key, layer);
            }
        }

        private static readonly UIManager instance = new UIManager();
    }
}
