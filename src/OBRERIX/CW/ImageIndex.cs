/*
 * A component holding one scene-set integer on an image; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 圖片編號，在場景中設定，介面以此把同名的圖片放進清單的對應位置。
    /// </summary>
    public class ImageIndex : MonoBehaviour
    {
        public int m_iIndex;
    }
}
