/*
 * A component holding one scene-set integer on a label; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 文字編號，在場景中設定，介面以此把同名的文字放進清單的對應位置。
    /// </summary>
    public class LabelIndex : MonoBehaviour
    {
        public int m_iIndex;
    }
}
