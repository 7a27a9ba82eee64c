/*
 * Reads the KofuAddData table, giving each ID a fixed set of fourteen utility values. Each row
 * becomes a KofuAddDataNode whose UtilityNode list is filled with types 0 to 13 from columns 1 to
 * 14. Type n always comes from column n + 1 and sits at list index n. GetKofuAddDataNode returns
 * the first node with a matching ID. The file is read once by the constructor, with no language
 * variant, clearing or reload.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace OBRERIX.CW
{
    /// <summary>
    /// 扣附增加 資料
    /// </summary>
    public class KofuAddDataNode
    {
        /// <summary>
        /// 扣附ID
        /// </summary>
        public int m_iID;

        /// <summary>
        /// 效用數值
        /// </summary>
        public List<UtilityNode> m_UtilityList;

        /// <summary>
        /// The list starts empty, and LoadFile adds all fourteen entries for every row it keeps, so
        /// a loaded node's list has Count 14.
        /// </summary>
        public KofuAddDataNode()
        {
            m_UtilityList = new List<UtilityNode>();
        }
    }

    /// <summary>
    /// 扣附增加管理
    /// </summary>
    public class KofuAddDataManager
    {
        /// <summary>
        /// Built when the type is initialized; its constructor performs the table read.
        /// </summary>
        private static readonly KofuAddDataManager instance = new KofuAddDataManager();


        /// <summary>
        /// 記錄所有 扣附增加資料
        /// </summary>
        private List<KofuAddDataNode> m_KofuAddDataNodeList;

        public static KofuAddDataManager Singleton
        {
            get { return instance; }
        }

        public KofuAddDataManager()
        {
            m_KofuAddDataNodeList = new List<KofuAddDataNode>();

            LoadFile("KofuAddData");
        }

        /// <summary>
        ///  讀檔
        /// </summary>
        private void LoadFile(string assetName)
        {
            // If the asset can't be extracted the list stays empty and every lookup returns null.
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

                    // A row needs at least 15 columns. A missing column or unparsable number
                    // throws before the node is added, so the whole row is logged and skipped.
                    KofuAddDataNode tempData = new KofuAddDataNode();

                    tempData.m_iID = int.Parse(readData[0]);

                    UtilityNode tempUtilityData = new UtilityNode();

                    // Type 0 (物攻, physical attack, in UtilityNode's table) comes from column 1.
                    // Floats use the invariant culture, so "." is the decimal point on every
                    // device locale.
                    tempUtilityData.m_iType = 0;
                    tempUtilityData.m_fValue = float.Parse(readData[1], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData);

                    UtilityNode tempUtilityData2 = new UtilityNode();

                    // Type 1, magic attack, from column 2.
                    tempUtilityData2.m_iType = 1;
                    tempUtilityData2.m_fValue = float.Parse(readData[2], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData2);

                    UtilityNode tempUtilityData3 = new UtilityNode();

                    // Type 2, physical defense, from column 3.
                    tempUtilityData3.m_iType = 2;
                    tempUtilityData3.m_fValue = float.Parse(readData[3], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData3);

                    UtilityNode tempUtilityData4 = new UtilityNode();

                    // Type 3, magic defense, from column 4.
                    tempUtilityData4.m_iType = 3;
                    tempUtilityData4.m_fValue = float.Parse(readData[4], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData4);

                    UtilityNode tempUtilityData5 = new UtilityNode();

                    // Type 4, movement, from column 5.
                    tempUtilityData5.m_iType = 4;
                    tempUtilityData5.m_fValue = float.Parse(readData[5], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData5);

                    UtilityNode tempUtilityData6 = new UtilityNode();

                    // Type 5, concentration, from column 6.
                    tempUtilityData6.m_iType = 5;
                    tempUtilityData6.m_fValue = float.Parse(readData[6], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData6);

                    UtilityNode tempUtilityData7 = new UtilityNode();

                    // Type 6, luck, from column 7.
                    tempUtilityData7.m_iType = 6;
                    tempUtilityData7.m_fValue = float.Parse(readData[7], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData7);

                    UtilityNode tempUtilityData8 = new UtilityNode();

                    // Type 7, 感性, from column 8.
                    tempUtilityData8.m_iType = 7;
                    tempUtilityData8.m_fValue = float.Parse(readData[8], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData8);

                    UtilityNode tempUtilityData9 = new UtilityNode();

                    // Type 8, 理性, from column 9.
                    tempUtilityData9.m_iType = 8;
                    tempUtilityData9.m_fValue = float.Parse(readData[9], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData9);

                    UtilityNode tempUtilityData10 = new UtilityNode();

                    // Type 9, 幸福值, from column 10.
                    tempUtilityData10.m_iType = 9;
                    tempUtilityData10.m_fValue = float.Parse(readData[10], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData10);

                    UtilityNode tempUtilityData11 = new UtilityNode();

                    // Type 10, 罪惡值, from column 11.
                    tempUtilityData11.m_iType = 10;
                    tempUtilityData11.m_fValue = float.Parse(readData[11], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData11);

                    UtilityNode tempUtilityData12 = new UtilityNode();

                    // Type 11, MP recovery, from column 12.
                    tempUtilityData12.m_iType = 11;
                    tempUtilityData12.m_fValue = float.Parse(readData[12], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData12);

                    UtilityNode tempUtilityData13 = new UtilityNode();

                    // Type 12, 體力恢復, from column 13.
                    tempUtilityData13.m_iType = 12;
                    tempUtilityData13.m_fValue = float.Parse(readData[13], CultureInfo.InvariantCulture);

                    tempData.m_UtilityList.Add(tempUtilityData13);

                    UtilityNode tempUtilityData14 = new UtilityNode();

                    // Type 13, hit, from column 14.
                    tempUtilityData14.m_iType = 13;
                    tempUtilityData14.m_fValue = float.Parse(readData[14], CultureInfo.InvariantCulture);

                    // For a row "7\t10\t0\t...\t3", the node with ID 7 gets type 0 = 10 and type
                    // 13 = 3.
                    tempData.m_UtilityList.Add(tempUtilityData14);

                    // Zero values are stored too, so the list can be indexed by type without
                    // searching.
                    m_KofuAddDataNodeList.Add(tempData);

                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }


            }

        }

        /// <summary>
        ///  取得 扣附增加資料
        /// </summary>
        /// <param name="iID">扣附ID</param>
        public KofuAddDataNode GetKofuAddDataNode(int iID)
        {
            for (int i = 0; i < m_KofuAddDataNodeList.Count; i++)
            {
                // First match wins for a repeated ID.
                if (m_KofuAddDataNodeList[i].m_iID == iID)
                    return m_KofuAddDataNodeList[i];
            }

            //找不到回傳null
            return null;
        }


    }
}
