/*
 * Base for UI screens: on Awake it registers itself with Game.UI, caches its UIPanel, walks its
 * child hierarchy passing nodes to the AssignControl and AssignWidget hooks, then calls
 * InitialData so subclasses see all controls assigned.
 */
using System;
using UnityEngine;

namespace OBRERIX.CW
{
    public class UILayer : MonoBehaviour
    {
        /// <summary>
        /// Reads and writes the cached panel's alpha; the panel is looked up in Awake.
        /// </summary>
        public virtual float Alpha { get { return panel.alpha; } set { panel.alpha = value; } }

        private UIPanel panel;

        protected virtual void Awake()
        {
            Game.UI.Add(this);

            panel = GetComponent<UIPanel>();
            Traversal(transform);
            InitialData();
        }

        /// <summary>
        /// Calls AssignControl on the node itself first. A child without a widget is entered unless
        /// it is named Decoration, and children named Sprite, Label or Texture are entered only
        /// when they have children.
        /// </summary>
        private void Traversal(Transform t)
        {
            AssignControl(t);

            t.ForEach(x =>
            {
                // A child with a widget goes to AssignWidget and AssignControl, and is not entered.
                Widget w = x.GetComponent<Widget>();

                if (w == null)
                {
                    if (!x.name.Equals("Decoration"))
                    {
                        if (x.name.Equals("Sprite") || x.name.Equals("Label") || x.name.Equals("Texture"))
                        {
                            if (x.childCount != 0)
                                Traversal(x);
                        }
                        else
                        {
                            Traversal(x);
                        }
                    }
                }
                else
                {
                    AssignWidget(w);
                    AssignControl(x);
                }
            });
        }

        protected virtual void AssignControl(Transform sender)
        {
        }

        protected virtual void AssignWidget(Widget sender)
        {
        }

        protected virtual void InitialData()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
