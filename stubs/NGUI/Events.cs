// Stand-in for NGUI's UIEventListener and NGUITools: input reaches a node as the messages OnClick,
// OnDoubleClick, OnPress(bool), OnHover(bool) and OnDrag(Vector2) (GameObject.SendMessage), and the
// listener raises its delegates with NGUI's shapes. Nothing is heard from PlaySound.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onPress;
    public BoolDelegate onHover;
    public VectorDelegate onDrag;

    /// <summary>The object's listener, added when it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    private void OnClick() { if (onClick != null) onClick(gameObject); }
    private void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    private void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    private void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    private void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
}

public static class NGUITools
{
    public static float soundVolume = 1f;

    /// <summary>The clip last asked for; there is no sound device.</summary>
    public static AudioClip lastClip;

    public static void PlaySound(AudioClip clip, float volume)
    {
        lastClip = clip;
    }
}
