/*
 * Loads the Kofu table in the current language and looks Kofu up by ID. LoadFile picks "KofuData"
 * or "KofuDataCN" from the word style, clears the list, and turns each row into a KofuDataNode.
 * The display name comes not from the file but from Game.StringData.GetWord, keyed by the row's
 * ID. ReLoadData repeats the whole load, so names and text follow a language change.
 * GetKofuDataNode returns the node or null, and GetKofuName returns just the name or an empty
 * string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace OBRERIX.CW
{
    /// <summary>
    /// 扣附資料
    /// </summary>
    public class KofuDataNode
    {
        /// <summary>
        /// 扣附ID
        /// </summary>
        public int m_iKofuID;

        /// <summary>
        /// 扣附名稱
        /// </summary>
        public string m_strName;

        /// <summary>
        /// 攻擊特效
        /// </summary>
        public string m_strHitEffect;

        /// <summary>
        /// 移動攻擊
        /// </summary>
        public bool m_bMoveAtk;

        /// <summary>
        /// 種類
        /// 0 => 物攻		1 => 魔攻
        /// 2 => 補助（單體）	3 => 補助（全體）
        /// 4 => 回復（單體）	5 => 回復（全體）
        /// </summary>
        public int m_iKind;

        /// <summary>
        /// 屬性
        /// 0 => 無	1 => 火
        /// 2 => 水	3 => 雷
        /// </summary>
        public int m_iAttributes;

        /// <summary>
        /// 使用類型
        /// 0 => 戰鬥時中心類
        /// 1 => 支援時使用類
        /// </summary>
        public int m_iUseType;

        /// <summary>
        /// 命中回集中
        /// </summary>
        public int m_iEnergy;

        /// <summary>
        /// MP消耗量
        /// </summary>
        public int m_iMpConsume;

        /// <summary>
        /// MP消耗量 成長
        /// </summary>
        public float m_fMpConsumeLvAdd;

        /// <summary>
        /// 攻擊力
        /// 基本值為 1 => 該值是百分比
        /// </summary>
        public int m_iHurt;

        /// <summary>
        /// 攻擊力 強化
        /// </summary>
        public int m_iPromoteHurt;

        /// <summary>
        /// 升級所需Exp
        /// </summary>
        public int m_iExpDemand;

        /// <summary>
        /// 成長類別
        /// </summary>
        public List<int> m_GrowingIDLiat;

        /// <summary>
        /// 說明文
        /// </summary>
        public string m_strInstructions;

        /// <summary>
        /// 扣附語音
        /// </summary>
        public string m_strSkillAudio;

        /// <summary>
        /// 扣附顏色
        /// 0 黃色
        /// 1 紅色
        /// 2 藍色
        /// </summary>
        public int m_iKofuColor;

        /// <summary>
        /// 扣附一動動作
        /// </summary>
        public int m_iKofuOneEffect;

        /// <summary>
        /// 影片相機數值
        /// </summary>
        public int m_iCameraSake;

        public KofuDataNode()
        {
            // Starts empty; a loaded node always gets exactly nine growth IDs, from columns 12 to
            // 20.
            m_GrowingIDLiat = new List<int>();
        }
    }

    /// <summary>
    /// 扣附資料管理
    /// </summary>
    public class KofuDataManager
    {
        private static readonly KofuDataManager instance = new KofuDataManager();

        /// <summary>
        /// 記錄所有 扣附資料
        /// </summary>
        private List<KofuDataNode> m_KofuDataNodeList;

        public static KofuDataManager Singleton
        {
            get { return instance; }
        }

        public KofuDataManager()
        {
            m_KofuDataNodeList = new List<KofuDataNode>();

            // The first load happens here, when the single instance is built.
            LoadFile("KofuData");
        }

        public void ReLoadData()
        {
            // Rereads the asset with the current word style. KofuDataNode references held
            // elsewhere keep their old values, because the cleared list is refilled with new
            // nodes.
            LoadFile("KofuData");
        }

        /// <summary>
        ///  讀檔
        /// </summary>
        private void LoadFile(string assetName)
        {
            // Because the constructor runs this, GameSetting.m_Instance must be set before
            // Singleton is first touched.
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName += "CN";
            }

            // Cleared first, so a reload replaces the data and a missing asset leaves it empty.
            m_KofuDataNodeList.Clear();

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

                    KofuDataNode tempData = new KofuDataNode();

                    tempData.m_iKofuID = int.Parse(readData[0]);

                    // The name is fetched once per load, so a later GetWord result is only picked
                    // up through ReLoadData.
                    tempData.m_strName = Game.StringData.GetWord(3, int.Parse(readData[0]));

                    // Column 1 goes through int.Parse, so "07" becomes "hit7" and a non-number
                    // drops the row.
                    tempData.m_strHitEffect = "hit" + int.Parse(readData[1]);

                    // Any nonzero value, not only 1, enables the move attack.
                    if (int.Parse(readData[2]) == 0)
                    {
                        tempData.m_bMoveAtk = false;
                    }
                    else
                    {
                        tempData.m_bMoveAtk = true;
                    }

                    tempData.m_iKind = int.Parse(readData[3]);
                    tempData.m_iAttributes = int.Parse(readData[4]);
                    tempData.m_iUseType = int.Parse(readData[5]);
                    tempData.m_iEnergy = int.Parse(readData[6]);
                    tempData.m_iMpConsume = int.Parse(readData[7]);
                    // Column 8 is a float in the invariant culture, such as "0.5"; the other
                    // numeric columns are integers.
                    tempData.m_fMpConsumeLvAdd = float.Parse(readData[8], CultureInfo.InvariantCulture);

                    tempData.m_iHurt = int.Parse(readData[9]);
                    tempData.m_iPromoteHurt = int.Parse(readData[10]);

                    tempData.m_iExpDemand = int.Parse(readData[11]);

                    // Index n of the list holds column 12 + n, zeros included, in column order.
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[12]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[13]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[14]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[15]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[16]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[17]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[18]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[19]));
                    tempData.m_GrowingIDLiat.Add(int.Parse(readData[20]));

                    // Column 21 is text; column 22 is not read.
                    tempData.m_strInstructions = readData[21];

                    tempData.m_iKofuColor = int.Parse(readData[23]);

                    tempData.m_iKofuOneEffect = int.Parse(readData[24]);

                    // Carriage returns are removed from column 25 before parsing, since it can
                    // carry the "\r" of a CRLF line when it is the row's final column.
                    tempData.m_iCameraSake = int.Parse(readData[25].Replace("\r", System.String.Empty));

                    // Any row shorter than 26 columns or with a bad number throws before this add
                    // and is logged and skipped.
                    m_KofuDataNodeList.Add(tempData);

                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }


            }

        }

        /// <summary>
        ///  取得 扣附資料
        /// </summary>
        /// <param name="iID">扣附ID</param>
        public KofuDataNode GetKofuDataNode(int iID)
        {
            for (int i = 0; i < m_KofuDataNodeList.Count; i++)
            {
                // First match wins for repeated IDs.
                if (m_KofuDataNodeList[i].m_iKofuID == iID)
                    return m_KofuDataNodeList[i];
            }

            //找不到回傳null
            return null;
        }

        public string GetKofuName(int iID)
        {
            // Same scan as GetKofuDataNode, but an unknown ID yields string.Empty instead of null,
            // so the result can be concatenated without a null check.
            for (int i = 0; i < m_KofuDataNodeList.Count; i++)
            {
                if (m_KofuDataNodeList[i].m_iKofuID == iID)
                    return m_KofuDataNodeList[i].m_strName;
            }

            return string.Empty;
        }


    }
}
