/*
 * A component holding two integers on a talk choice button; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 對話選項按鈕：第幾個選項，與顯示選項時寫入、選後開啟的對話編號。
    /// </summary>
    public class TalkBtnIndex : MonoBehaviour
    {
        public int m_iIndex;
        public int m_iTalkID;
    }
}
