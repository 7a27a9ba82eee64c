/*
 * Builds per-NPC affection data from one wide tab-separated row per NPC. Each row of "FeelingData"
 * yields an NpcFeelingNode holding five FeelingDataNode levels, an m_iTanabataMissionID and six
 * talk IDs. GetNpcFeelingNode returns the first node whose NPC ID matches. The table is read once
 * at construction, with no language variant and no reload.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 套好感度 單一等級資料
    /// </summary>
    public class FeelingDataNode
    {
        /// <summary>
        /// 好感度
        /// </summary>
        public int m_iFeeling;

        /// <summary>
        /// 套路事件ID
        /// </summary>
        public int m_iPlayerTalkID;

        /// <summary>
        /// 立繪變化
        /// </summary>
        public string m_strChangeIcon;

        /// <summary>
        /// 印記增強ID
        /// </summary>
        public int m_iMarkID;

    }

    /// <summary>
    /// 單一NPC的好感度資料
    /// </summary>
    public class NpcFeelingNode
    {
        /// <summary>
        /// 人物ID
        /// </summary>
        public int m_iNpcID;

        /// <summary>
        /// 好感度清單
        /// </summary>
        public List<FeelingDataNode> m_FeelingNodeList;

        /// <summary>
        /// 是否開啟求婚
        /// </summary>
        public bool m_bCourt;

        /// <summary>
        /// 九夜祭 對話含好感需求
        /// </summary>
        public int m_iTanabataTalk;

        /// <summary>
        /// 九夜祭 任務清單ID
        /// </summary>
        public int m_iTanabataMissionID;

        /// <summary>
        /// 加入好感度的選項ID
        /// </summary>
        public List<int> m_AddfeelingTalkList;

        /// <summary>
        /// Both lists start empty, so a node created outside LoadFile has Count 0 lists rather than
        /// null ones.
        /// </summary>
        public NpcFeelingNode()
        {
            m_FeelingNodeList = new List<FeelingDataNode>();
            m_AddfeelingTalkList = new List<int>();
        }
    }

    /// <summary>
    /// 套好感度 資料管理
    /// </summary>
    public class FeelingDataManager
    {
        /// <summary>
        /// Created when the type is initialized, which runs the constructor and therefore the file
        /// read.
        /// </summary>
        private static readonly FeelingDataManager instance = new FeelingDataManager();

        /// <summary>
        /// 人物好感度清單
        /// </summary>
        private List<NpcFeelingNode> m_NpcFeelingList;

        public static FeelingDataManager Singleton
        {
            get { return instance; }
        }

        public FeelingDataManager()
        {
            m_NpcFeelingList = new List<NpcFeelingNode>();

            LoadFile("FeelingData");
        }

        //讀檔
        private void LoadFile(string assetName)
        {
            // A null result here leaves the list empty, so every lookup returns null.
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

                    // The row must have at least 30 columns (0 to 29). Any shorter row or bad
                    // integer is logged and the NPC is dropped, since nothing is added until every
                    // column has parsed.
                    NpcFeelingNode tempNpc = new NpcFeelingNode();

                    tempNpc.m_iNpcID = int.Parse(readData[0]);

                    // Each level takes four consecutive columns starting at 1 + 4k for level k:
                    // feeling, talk ID, icon name, mark ID. Level 0 uses columns 1 to 4.
                    FeelingDataNode tempData1 = new FeelingDataNode();

                    tempData1.m_iFeeling = int.Parse(readData[1]);
                    tempData1.m_iPlayerTalkID = int.Parse(readData[2]);
                    tempData1.m_strChangeIcon = readData[3];
                    tempData1.m_iMarkID = int.Parse(readData[4]);

                    // Levels keep file order in the list, index 0 to 4; nothing here sorts them by
                    // m_iFeeling.
                    tempNpc.m_FeelingNodeList.Add(tempData1);

                    FeelingDataNode tempData2 = new FeelingDataNode();

                    tempData2.m_iFeeling = int.Parse(readData[5]);
                    tempData2.m_iPlayerTalkID = int.Parse(readData[6]);
                    tempData2.m_strChangeIcon = readData[7];
                    tempData2.m_iMarkID = int.Parse(readData[8]);

                    tempNpc.m_FeelingNodeList.Add(tempData2);

                    FeelingDataNode tempData3 = new FeelingDataNode();

                    // Level 2 takes columns 9 to 12.
                    tempData3.m_iFeeling = int.Parse(readData[9]);
                    tempData3.m_iPlayerTalkID = int.Parse(readData[10]);
                    tempData3.m_strChangeIcon = readData[11];
                    tempData3.m_iMarkID = int.Parse(readData[12]);

                    tempNpc.m_FeelingNodeList.Add(tempData3);

                    // This is the fourth level, columns 13 to 16, and it is added fourth.
                    FeelingDataNode tempData4 = new FeelingDataNode();

                    tempData4.m_iFeeling = int.Parse(readData[13]);
                    tempData4.m_iPlayerTalkID = int.Parse(readData[14]);
                    tempData4.m_strChangeIcon = readData[15];
                    tempData4.m_iMarkID = int.Parse(readData[16]);

                    tempNpc.m_FeelingNodeList.Add(tempData4);

                    FeelingDataNode tempData5 = new FeelingDataNode();

                    tempData5.m_iFeeling = int.Parse(readData[17]);
                    tempData5.m_iPlayerTalkID = int.Parse(readData[18]);
                    tempData5.m_strChangeIcon = readData[19];
                    tempData5.m_iMarkID = int.Parse(readData[20]);

                    // Level 4, the last, ends at column 20.
                    tempNpc.m_FeelingNodeList.Add(tempData5);

                    //九夜祭相關
                    tempNpc.m_iTanabataMissionID = int.Parse(readData[23]);

                    // Columns 24 to 29 fill the list in order, so index n holds column 24 + n,
                    // zeros included.
                    tempNpc.m_AddfeelingTalkList.Add(int.Parse(readData[24]));
                    tempNpc.m_AddfeelingTalkList.Add(int.Parse(readData[25]));
                    tempNpc.m_AddfeelingTalkList.Add(int.Parse(readData[26]));
                    tempNpc.m_AddfeelingTalkList.Add(int.Parse(readData[27]));
                    tempNpc.m_AddfeelingTalkList.Add(int.Parse(readData[28]));
                    tempNpc.m_AddfeelingTalkList.Add(int.Parse(readData[29]));


                    // Duplicate NPC IDs are all stored, but GetNpcFeelingNode only ever returns
                    // the first.
                    m_NpcFeelingList.Add(tempNpc);

                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }


            }
        }

        /// <summary>
        /// 取得 NPC 好感度資料
        /// </summary>
        /// <param name="iID">人物ID</param>
        public NpcFeelingNode GetNpcFeelingNode(int iID)
        {
            for (int i = 0; i < m_NpcFeelingList.Count; i++)
            {
                // Linear scan in load order.
                if (m_NpcFeelingList[i].m_iNpcID == iID)
                    return m_NpcFeelingList[i];
            }

            //找不到回傳null
            return null;
        }

    }
}
