/*
 * Groups one label with its alpha, position and scale tweens so the battle code can hold them
 * together; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 戰鬥中跳出的數字文字與其動畫。
    /// </summary>
    public class LabelValueNode
    {
        public UILabel m_LabelValue;
        public TweenAlpha m_Value_TweenAlpha;
        public TweenPosition m_Value_TweenPosition;
        public TweenScale m_Value_TweenScale;
    }
}
