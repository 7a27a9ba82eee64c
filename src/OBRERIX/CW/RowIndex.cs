/*
 * A component holding one scene-set integer on a list row; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 列編號，在場景中設定，捲動清單以此分辨每一列。
    /// </summary>
    public class RowIndex : MonoBehaviour
    {
        public int m_iIndex;
    }
}
