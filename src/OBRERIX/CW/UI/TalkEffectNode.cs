using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// 對話特效節點
    /// </summary>
    public class TalkEffectNode
    {
        /// <summary>
        /// 特效物件
        /// </summary>
        public GameObject m_Effect;
        /// <summary>
        /// 存在列表標籤
        /// </summary>
        public bool m_bGetInList = false;
    }
}
