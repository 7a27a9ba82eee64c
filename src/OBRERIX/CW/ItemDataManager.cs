using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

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

    /// <summary>
    /// 道具資料管理
    /// </summary>
    public class ItemDataManager
    {
        private static readonly ItemDataManager instance = new ItemDataManager();

        /// <summary>
        /// 記錄所有 道具資料
        /// </summary>
        private List<ItemDataNode> m_ItemDataNodeList;

        public static ItemDataManager Singleton
        {
            get { return instance; }
        }

        public ItemDataManager()
        {
            m_ItemDataNodeList = new List<ItemDataNode>();

            LoadFile("ItemData");
        }

        /// <summary>
        /// 重讀ItemData
        /// </summary>
        public void ReLoadData()
        {
            LoadFile("ItemData");
        }

        /// <summary>
        ///  讀檔
        /// </summary>
        private void LoadFile(string assetName)
        {
            //語系
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName += "CN";
            }

            // Cleared before reading, so a missing file leaves no items.
            m_ItemDataNodeList.Clear();

            string[] szLine = Game.ExtractTextFile(assetName);

            if (szLine == null)
                return;

            foreach (string line in szLine)
            {
                if (string.IsNullOrEmpty(line))
                    continue;

                if (line[0] == '#')
                    continue;

                try
                {
                    string[] readData;
                    char[] splitter = { '\t' };
                    readData = line.Split(splitter);

                    // Columns: 0 ID, 1 name, 2 instructions, 3 kind, 4 buy money, 5 sell money,
                    // 6 HP restore, 7 MP restore, 8 to 21 the fourteen utility values, 22 feeling,
                    // 23 use type, 24 use value, 25 steal, 26 effect type. A short row or a bad
                    // number is logged and dropped.
                    ItemDataNode tempData = new ItemDataNode();

                    tempData.m_iID = int.Parse(readData[0]);
                    tempData.m_strName = readData[1];
                    tempData.m_strInstructions = readData[2];
                    tempData.m_iKind = int.Parse(readData[3]);
                    tempData.m_iBuyMoney = int.Parse(readData[4]);
                    tempData.m_iSellMoney = int.Parse(readData[5]);
                    tempData.m_iHpRestore = int.Parse(readData[6]);
                    tempData.m_iMpRestore = int.Parse(readData[7]);

                    // As in KofuAddData, column 8 + n becomes type n, so the list always holds
                    // fourteen entries whose index equals m_iType, zeros included.
                    for (int i = 0; i < 14; i++)
                    {
                        UtilityNode tempUtilityData = new UtilityNode();

                        tempUtilityData.m_iType = i;
                        tempUtilityData.m_fValue = float.Parse(readData[8 + i], CultureInfo.InvariantCulture);

                        tempData.m_UtilityList.Add(tempUtilityData);
                    }

                    tempData.m_iFeeling = int.Parse(readData[22]);
                    tempData.m_iUseType = int.Parse(readData[23]);
                    tempData.m_iUseValue = int.Parse(readData[24]);
                    tempData.m_iSteal = int.Parse(readData[25]);
                    tempData.m_iEffectType = int.Parse(readData[26]);

                    m_ItemDataNodeList.Add(tempData);
                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }
        }

        /// <summary>
        ///  取得 道具資料
        /// </summary>
        /// <param name="iID">道具ID</param>
        public ItemDataNode GetItemDataNode(int iID)
        {
            // Linear search where the first match wins. Returns null when absent.
            for (int i = 0; i < m_ItemDataNodeList.Count; i++)
            {
                if (m_ItemDataNodeList[i].m_iID == iID)
                    return m_ItemDataNodeList[i];
            }

            //找不到回傳null
            return null;
        }

        /// <summary>
        ///  取得 道具名稱
        /// </summary>
        /// <param name="iID">道具ID</param>
        public string GetItemName(int iID)
        {
            ItemDataNode tempData = GetItemDataNode(iID);
            if (tempData == null)
                return string.Empty;

            return tempData.m_strName;
        }
    }
}
