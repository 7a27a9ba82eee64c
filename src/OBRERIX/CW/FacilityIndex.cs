/*
 * A component holding two integers on a facility button; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 地圖設施按鈕：設施編號與其對話編號。
    /// </summary>
    public class FacilityIndex : MonoBehaviour
    {
        public int m_iIndex;
        public int m_iTalkID;
    }
}
