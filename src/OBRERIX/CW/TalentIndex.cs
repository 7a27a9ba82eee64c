/*
 * A component holding two integers on a talent row; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 天賦列：場景設定的列編號，與建立角色時寫入此列目前顯示的天賦清單位置。
    /// </summary>
    public class TalentIndex : MonoBehaviour
    {
        public int m_iRowIndex;
        public int m_iTalentIndex;
    }
}
