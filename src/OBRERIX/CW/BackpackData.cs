/*
 * A component holding three public integers on a slot object; it carries no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 背包格：格在列中的編號、所在列，以及此格目前顯示的背包清單位置。
    /// </summary>
    public class BackpackData : MonoBehaviour
    {
        public int m_iIndex;
        public int m_iRowIndex;
        public int m_iBackpackIndex;
    }
}
