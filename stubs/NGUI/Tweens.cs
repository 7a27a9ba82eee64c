// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenRotation):
// each keeps from/to/duration, and Play(bool)/ResetToBeginning put the end or start value on its target
// at once. No time passes and no finished callback runs: a test calls the screen's callback.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    private bool m_bForward = true;

    /// <summary>Puts the end value (to) or the start value (from) on the target.</summary>
    protected abstract void Apply(bool end);

    public void Play(bool forward)
    {
        m_bForward = forward;
        enabled = true;
        Apply(forward);
    }

    /// <summary>Back to the start of the direction last played.</summary>
    public void ResetToBeginning() { Apply(!m_bForward); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    /// <summary>Acts on the widget or panel of its object.</summary>
    protected override void Apply(bool end)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = end ? to : from;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    protected override void Apply(bool end) { transform.localPosition = end ? to : from; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    protected override void Apply(bool end) { transform.localScale = end ? to : from; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    protected override void Apply(bool end) { transform.localEulerAngles = end ? to : from; }
}
