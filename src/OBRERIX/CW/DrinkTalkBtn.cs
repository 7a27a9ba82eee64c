/*
 * A component holding two integers on a choice button; it has no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 喝酒對話按鈕：第幾個選項，與顯示選項時寫入、選後開啟的對話編號。
    /// </summary>
    public class DrinkTalkBtn : MonoBehaviour
    {
        public int m_iIndex;
        public int m_iTalkID;
    }
}
