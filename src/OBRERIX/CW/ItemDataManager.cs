using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 效用函數 單一資料
    /// </summary>
    public class UtilityNode
    {
        /// <summary>
        /// 效用類型
        /// 
        /// 0 => 物攻   1 => 魔攻
        /// 2 => 物防   3 => 魔防
        /// 4 => 移動   5 => 集中力
        /// 6 => 幸運   7 => 感性
        /// 8 => 理性   9 => 幸福值
        /// 10 => 罪惡值    11 => 魔力恢復
        /// 12 => 體力恢復  13 => 命中
        /// </summary>
        public int m_iType;

        /// <summary>
        /// 效用數值
        /// </summary>
        public float m_fValue;
    }

    /// <summary>
    /// 道具資料
    /// </summary>
    public class ItemDataNode
    {
        /// <summary>
        /// 道具ID
        /// </summary>
        public int m_iID;

        /// <summary>
        /// 名稱
        /// </summary>
        public string m_strName;

        /// <summary>
        /// 說明
        /// </summary>
        public string m_strInstructions;

        /// <summary>
        /// 類型
        /// 0 => 消費道具
        /// 1 => 效用道具
        /// 2 => 素材道具
        /// 3 => 貴重道具
        /// </summary>
        public int m_iKind;

        /// <summary>
        /// 購入價格
        /// </summary>
        public int m_iBuyMoney;

        /// <summary>
        /// 售出價格
        /// </summary>
        public int m_iSellMoney;

        /// <summary>
        /// HP恢復
        /// </summary>
        public int m_iHpRestore;

        /// <summary>
        /// MP恢復
        /// </summary>
        public int m_iMpRestore;

        /// <summary>
        /// 效用數值
        /// </summary>
        public List<UtilityNode> m_UtilityList;

        /// <summary>
        /// 對象
        /// </summary>
        public int m_iFeeling;

        /// <summary>
        /// 使用類型
        /// 0 => 無   1 => 加印記
        /// 2 => 特效道具起動
        /// 3 => 使用後狀態變化
        /// </summary>
        public int m_iUseType;

        /// <summary>
        /// 使用類型 數值
        /// </summary>
        public int m_iUseValue;

        /// <summary>
        /// 偷取存在
        /// </summary>
        public int m_iSteal;

        /// <summary>
        /// 特效類型
        /// 0 => 無引數
        /// 1 =>　有引數，取值為時間，單位為秒
        /// </summary>
        public int m_iEffectType;

        /// <summary>
        /// The utility list starts empty and is never null after construction. Each entry's m_iType
        /// follows the 0 to 13 table on UtilityNode, the same numbering KofuAddDataManager assigns
        /// by column. The int code fields take whatever values callers set, with no range check in
        /// this class.
        /// </summary>
        public ItemDataNode()
        {
            m_UtilityList = new List<UtilityNode>();
        }
    }
}
