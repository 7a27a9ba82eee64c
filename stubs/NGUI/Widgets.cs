// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel,
// UIRoot, UIFont, UIInput, UISlider): components that keep the values they are given; nothing is drawn.
using UnityEngine;

/// <summary>What NGUI's alpha tweens act on: a widget or a panel.</summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public override float alpha { get { return color.a; } set { color.a = value; } }
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public Color effectColor = Color.black;
    public UIFont bitmapFont;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : UIRect
{
    private float m_fAlpha = 1f;
    public override float alpha { get { return m_fAlpha; } set { m_fAlpha = Mathf.Clamp01(value); } }
    public Vector2 clipOffset;
}

public class UIRoot : MonoBehaviour { }

public class UIFont : MonoBehaviour
{
    public Font dynamicFont;
}

/// <summary>A text field: value is what was typed, which a test sets.</summary>
public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

public class UISlider : MonoBehaviour
{
    private float m_fValue;
    public float value { get { return m_fValue; } set { m_fValue = Mathf.Clamp01(value); } }
    public void Set(float v, bool notify) { value = v; }
}
