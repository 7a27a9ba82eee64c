using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 地圖上的人物按鈕：場景設定的位置編號，與進入地圖時寫入、放在此位置的 NPC 編號。
    /// </summary>
    public class WuxiaBtnIndex : MonoBehaviour
    {
        public int m_iIndex;
        public int m_iNpcID;
    }
}
