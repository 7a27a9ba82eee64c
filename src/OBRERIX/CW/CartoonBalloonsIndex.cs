using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 地圖上的對話泡泡：位置編號與 CartoonBalloonsData 的編號。
    /// </summary>
    public class CartoonBalloonsIndex : MonoBehaviour
    {
        public int m_iIndex;
        public int m_iID;
    }
}
