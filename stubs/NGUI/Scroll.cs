// Stand-in for NGUI's lists, scroll views and buttons (UIGrid, UIScrollView, UIWrapContent,
// UIDragScrollView, UIScrollWrapBounds, UIButton, UIButtonColor, UIButtonScale): they keep what is
// set; nothing is laid out or scrolled.
using UnityEngine;

public class UIGrid : MonoBehaviour { }

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour { }

public class UIWrapContent : MonoBehaviour
{
    /// <summary>NGUI's item callback: the item, its place among the children, and its index in the list.</summary>
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public OnInitializeItem onInitializeItem;
    public int minIndex;
}

/// <summary>Fits a wrap content's scroll bounds to its rows; with nothing drawn there are no bounds to fit.</summary>
public class UIScrollWrapBounds : MonoBehaviour
{
    public void Resize() { }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Disabled }
    public State state = State.Normal;
}

public class UIButton : UIButtonColor { }

public class UIButtonScale : MonoBehaviour { }
