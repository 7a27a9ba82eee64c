using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 地圖事件資料
    /// </summary>
    public class MapDataNode
    {
        /// <summary>
        /// 回合
        /// </summary>
        public int m_iRound;

        /// <summary>
        /// 出現人物
        /// </summary>
        public List<int> m_CharacterList;

        /// <summary>
        /// 出現地點
        /// </summary>
        public List<int> m_PlaceList;

        /// <summary>
        /// 出現施設 1
        /// </summary>
        public int m_iFacility1;

        /// <summary>
        /// 出現施設 2
        /// </summary>
        public int m_iFacility2;

        /// <summary>
        /// 出現施設 3
        /// </summary>
        public int m_iFacility3;

        /// <summary>
        /// Both lists start empty and never null, so entries can be added directly. The facility
        /// fields keep the default 0 until set.
        /// </summary>
        public MapDataNode()
        {
            m_CharacterList = new List<int>();
            m_PlaceList = new List<int>();
        }
    }
}
