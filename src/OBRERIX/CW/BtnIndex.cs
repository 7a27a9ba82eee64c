/*
 * A component holding one scene-set integer on a button; it has no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 按鈕編號，在場景中設定，介面以此分辨同名的按鈕。
    /// </summary>
    public class BtnIndex : MonoBehaviour
    {
        public int m_iIndex;
    }
}
