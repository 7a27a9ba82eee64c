/*
 * Loads the main-story event table and splits it into fixed events and route events, each sorted
 * by ID. Every row of "MainData" fills sixteen integer columns of a MainDataNode. Event type 1 or
 * 4 sends the node to m_FixedMainDataList and any other type to m_FreeMainDataList. Both lists are
 * sorted once, after the whole file is read. GetMainDataNode finds a fixed event by round, not by
 * ID, and both lists are public fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 主線任務 資料
    /// </summary>
    public class MainDataNode
    {
        /// <summary>
        /// 任務ID
        /// </summary>
        public int m_iID;

        /// <summary>
        /// 回合
        /// </summary>
        public int m_iRound;

        /// <summary>
        /// 章節
        /// </summary>
        public int m_iChapter;

        /// <summary>
        /// 事件類型
        /// 0 => 路線
        /// 1 => 固定
        /// 2 => 合流
        /// 3 => 任務
        /// </summary>
        public int m_iEventType;

        /// <summary>
        /// 劇情顯示標頭
        /// </summary>
        public int m_iPlotTalk;

        /// <summary>
        /// 開啟的任務
        /// </summary>
        public int m_iOpenMission;

        /// <summary>
        /// 劇情任務ID
        /// </summary>
        public int m_iPlotMissionID;

        /// <summary>
        /// 地點1
        /// </summary>
        public int m_iPlace1;

        /// <summary>
        /// 地點1選項顯示標頭
        /// </summary>
        public int m_iCamp1PlayerTalk;

        /// <summary>
        /// 選到1 開啟的任務
        /// </summary>
        public int m_iCamp1MissionID;

        /// <summary>
        /// 地點2
        /// </summary>
        public int m_iPlace2;

        /// <summary>
        /// 地點2選項顯示標頭
        /// </summary>
        public int m_iCamp2PlayerTalk;

        /// <summary>
        /// 選到2 開啟的任務
        /// </summary>
        public int m_iCamp2MissionID;

        /// <summary>
        /// 地點3
        /// </summary>
        public int m_iPlace3;

        /// <summary>
        /// 地點3選項顯示標頭
        /// </summary>
        public int m_iCamp3PlayerTalk;

        /// <summary>
        /// 選到3 開啟的任務
        /// </summary>
        public int m_iCamp3MissionID;

        /// <summary>
        /// 是否開啟
        /// </summary>
        public bool m_bOpen;
    }

    /// <summary>
    /// 主線任務資料管理
    /// </summary>
    public class MainDataManager
    {
        /// <summary>
        /// Built when the type is initialized; its constructor reads the table, and there is no
        /// reload method.
        /// </summary>
        private static readonly MainDataManager instance = new MainDataManager();

        /// <summary>
        /// 定點劇情資料列表
        /// </summary>
        public List<MainDataNode> m_FixedMainDataList;

        /// <summary>
        /// 路線劇情資料列表
        /// </summary>
        public List<MainDataNode> m_FreeMainDataList;

        public static MainDataManager Singleton
        {
            get { return instance; }
        }

        public MainDataManager()
        {
            m_FixedMainDataList = new List<MainDataNode>();
            m_FreeMainDataList = new List<MainDataNode>();
            // Both lists must exist before LoadFile, which may add to either.
            LoadFile("MainData");
        }

        //讀檔
        private void LoadFile(string assetName)
        {
            string[] szLine = Game.ExtractTextFile(assetName);

            // When the asset is missing this returns before the sorts, with both lists still
            // empty.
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

                    // A row needs at least 16 columns, 0 to 15. A shorter row or a non-integer
                    // anywhere is logged and skipped without touching either list.
                    MainDataNode tempData = new MainDataNode();

                    // The ID is used here only for sorting; lookups go by round.
                    tempData.m_iID = int.Parse(readData[0]);

                    tempData.m_iRound = int.Parse(readData[1]);
                    tempData.m_iChapter = int.Parse(readData[2]);
                    tempData.m_iEventType = int.Parse(readData[3]);
                    tempData.m_iPlotTalk = int.Parse(readData[4]);
                    tempData.m_iOpenMission = int.Parse(readData[5]);
                    tempData.m_iPlotMissionID = int.Parse(readData[6]);
                    tempData.m_iPlace1 = int.Parse(readData[7]);
                    tempData.m_iCamp1PlayerTalk = int.Parse(readData[8]);
                    tempData.m_iCamp1MissionID = int.Parse(readData[9]);
                    tempData.m_iPlace2 = int.Parse(readData[10]);
                    tempData.m_iCamp2PlayerTalk = int.Parse(readData[11]);
                    tempData.m_iCamp2MissionID = int.Parse(readData[12]);
                    tempData.m_iPlace3 = int.Parse(readData[13]);
                    tempData.m_iCamp3PlayerTalk = int.Parse(readData[14]);
                    // Column 15 is the last one read; m_bOpen has no column and stays false after
                    // loading.
                    tempData.m_iCamp3MissionID = int.Parse(readData[15]);


                    // Types 1 and 4 go to the fixed list; 0, 2, 3 and any other value, such as -1,
                    // go to the route list.
                    if (tempData.m_iEventType == 1 || tempData.m_iEventType == 4)
                    {
                        //固定劇情
                        m_FixedMainDataList.Add(tempData);
                    }
                    else
                    {
                        //路線劇情
                        m_FreeMainDataList.Add(tempData);
                    }
                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }
            }

            //排序
            m_FixedMainDataList.Sort( (x, y) => x.m_iID.CompareTo(y.m_iID) );
            // Both sorts run after the loop, so file order does not matter: IDs 12, 3, 7 come out
            // as 3, 7, 12. List.Sort is not stable, so rows sharing an ID may end up in any order.
            m_FreeMainDataList.Sort((x, y) => x.m_iID.CompareTo(y.m_iID));
        }

        /// <summary>
        /// 用回合 取得 定點劇情的任務資料
        /// </summary>
        /// <param name="iRound">回合</param>
        public MainDataNode GetMainDataNode(int iRound)
        {
            // Because the list is sorted by ID, the first fixed event with the round is the one
            // with the lowest ID: fixed events 5 and 3, both in round 2, give ID 3. Route events
            // are never searched.
            for (int i = 0; i < m_FixedMainDataList.Count; i++)
            {
                if (m_FixedMainDataList[i].m_iRound == iRound)
                    return m_FixedMainDataList[i];
            }

            //找不到回傳null
            return null;
        }
    }
}
