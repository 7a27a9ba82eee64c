/*
 * Wraps a screen node so screens can set its text, sprite and texture and subscribe to its input
 * without touching NGUI types. Any Transform converts to the node's single Control, which is added
 * on first use. Each event keeps its own multicast delegate. Subscribing points the matching
 * UIEventListener slot at a private Raise method, which forwards the call to whatever handlers are
 * subscribed at that moment.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// The wrapper of a screen node, which every screen binds its children to. It sits on the node as a
    /// component and reaches the node's NGUI widgets (UILabel, UIInput, UISprite, UITexture) and its
    /// UIEventListener, whose delegates raise the events below.
    /// </summary>
    public class Control : MonoBehaviour
    {
        public delegate void ClickHandler(GameObject sender);
        public delegate void StateHandler(GameObject sender, bool state);
        public delegate void DragHandler(GameObject sender, Vector2 delta);

        private ClickHandler m_OnClick;
        private ClickHandler m_OnDoubleClick;
        private StateHandler m_OnPress;
        private StateHandler m_OnHover;
        private DragHandler m_OnDrag;

        /// <summary>
        /// The node's Control, added when the node has none.
        /// </summary>
        public static implicit operator Control(Transform t)
        {
            // A null Transform gives null, and so does one whose object was destroyed, since
            // Unity's == counts that as null too.
            if (t == null)
                return null;

            // Reusing an existing Control means every conversion of the same node yields one
            // instance, so handlers added through different conversions share one delegate.
            Control control = t.GetComponent<Control>();
            if (control == null)
                control = t.gameObject.AddComponent<Control>();
            return control;
        }

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        /// <summary>
        /// The node's text: the UIInput value where the node has an input field, else the UILabel text.
        /// </summary>
        public string Text
        {
            get
            {
                // An input field wins over a label, here and in the setter: on a node with both,
                // Text reads and writes the input's value and leaves the label alone. The node
                // must carry one of the two.
                UIInput input = GetComponent<UIInput>();
                if (input != null)
                    return input.value;

                return GetComponent<UILabel>().text;
            }
            set
            {
                UIInput input = GetComponent<UIInput>();
                if (input != null)
                {
                    input.value = value;
                    return;
                }

                GetComponent<UILabel>().text = value;
            }
        }

        public string SpriteName
        {
            set
            {
                GetComponent<UISprite>().spriteName = value;
            }
        }

        public Texture Texture
        {
            set
            {
                GetComponent<UITexture>().mainTexture = value;
            }
        }

        public event ClickHandler OnClick
        {
            // Each add assigns the listener slot rather than adding to it, so the listener holds
            // RaiseClick once however many handlers subscribe, and a delegate put on onClick by
            // other code is replaced. The other four events work the same way.
            add { m_OnClick += value; Listener.onClick = RaiseClick; }
            // Removing never unhooks the listener; once the last handler is gone, RaiseClick finds
            // null and does nothing.
            remove { m_OnClick -= value; }
        }

        public event ClickHandler OnDoubleClick
        {
            add { m_OnDoubleClick += value; Listener.onDoubleClick = RaiseDoubleClick; }
            remove { m_OnDoubleClick -= value; }
        }

        public event StateHandler OnPress
        {
            add { m_OnPress += value; Listener.onPress = RaisePress; }
            remove { m_OnPress -= value; }
        }

        public event StateHandler OnHover
        {
            add { m_OnHover += value; Listener.onHover = RaiseHover; }
            remove { m_OnHover -= value; }
        }

        public event DragHandler OnDrag
        {
            add { m_OnDrag += value; Listener.onDrag = RaiseDrag; }
            remove { m_OnDrag -= value; }
        }

        private UIEventListener Listener
        {
            // NGUI's UIEventListener.Get returns the listener already on the object or adds one,
            // so none needs placing in the scene.
            get { return UIEventListener.Get(gameObject); }
        }

        private void RaiseClick(GameObject go)
        {
            if (m_OnClick != null)
                m_OnClick(go);
        }

        private void RaiseDoubleClick(GameObject go)
        {
            if (m_OnDoubleClick != null)
                m_OnDoubleClick(go);
        }

        private void RaisePress(GameObject go, bool state)
        {
            if (m_OnPress != null)
                m_OnPress(go, state);
        }

        private void RaiseHover(GameObject go, bool state)
        {
            if (m_OnHover != null)
                m_OnHover(go, state);
        }

        private void RaiseDrag(GameObject go, Vector2 delta)
        {
            if (m_OnDrag != null)
                m_OnDrag(go, delta);
        }
    }
}
