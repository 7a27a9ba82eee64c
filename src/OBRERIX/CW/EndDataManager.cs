/*
 * Loads the ending table into two lists and looks endings up by ID. Each row of "EndData" becomes
 * an EndDataNode: column 2 picks the list (0 for m_EndDataList, anything else for the public
 * m_BranchEndDataList), column 3 separately sets m_bGetBranch, and column 4 holds comma-separated
 * condition IDs. GetEndDataNode only scans m_EndDataList, so rows routed to the branch list are
 * reached through that field directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 結局資料
    /// </summary>
    public class EndDataNode
    {
        /// <summary>
        /// 結局ID
        /// </summary>
        public int m_iID;

        /// <summary>
        /// 結局圖片
        /// </summary>
        public string m_strTextureName;

        /// <summary>
        /// 是否為支線
        /// </summary>
        public bool m_bGetBranch;

        /// <summary>
        /// 開啟劇情需求
        /// </summary>
        public List<int> m_OpenConditionList;

        /// <summary>
        /// Starts with an empty condition list, so a node with no nonzero conditions has Count 0
        /// rather than null.
        /// </summary>
        public EndDataNode()
        {
            m_OpenConditionList = new List<int>();
        }
    }

    /// <summary>
    /// 結局資料管理
    /// </summary>
    public class EndDataManager
    {
        private static readonly EndDataManager instance = new EndDataManager();


        private List<EndDataNode> m_EndDataList;
        public List<EndDataNode> m_BranchEndDataList;

        public static EndDataManager Singleton
        {
            get { return instance; }
        }

        public EndDataManager()
        {
            // Both lists are created before LoadFile runs, since parsing may add to either one.
            m_EndDataList = new List<EndDataNode>();
            m_BranchEndDataList = new List<EndDataNode>();
            LoadFile("EndData");
        }

        private void LoadFile(string assetName)
        {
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

                    EndDataNode tempData = new EndDataNode();

                    tempData.m_iID = int.Parse(readData[0]);
                    tempData.m_strTextureName = readData[1];

                    // Any nonzero number, such as 2 or -1, counts as true.
                    if (int.Parse(readData[3]) == 0)
                    {
                        //非支線
                        tempData.m_bGetBranch = false;
                    }
                    else
                    {
                        //支線
                        tempData.m_bGetBranch = true;
                    }

                    // Zero entries are dropped, so "0,12,0,15" gives [12, 15]. An empty column
                    // splits to one empty token, int.Parse throws, and the whole row is logged and
                    // skipped.
                    string[] strCondition = readData[4].Split(',');
                    for (int i = 0; i < strCondition.Length; i++)
                    {
                        if (int.Parse(strCondition[i]) == 0)
                            continue;

                        tempData.m_OpenConditionList.Add(int.Parse(strCondition[i]));
                    }

                    // The node is added only after every column parsed, so a failing row leaves
                    // neither list changed.
                    if (int.Parse(readData[2]) == 0)
                        m_EndDataList.Add(tempData);
                    else
                        m_BranchEndDataList.Add(tempData);
                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }


            }
        }


        public EndDataNode GetEndDataNode(int iID)
        {
            for (int i = 0; i < m_EndDataList.Count; i++)
            {
                // First match wins if an ID repeats.
                if (m_EndDataList[i].m_iID == iID)
                    return m_EndDataList[i];
            }

            //找不到回傳null
            return null;
        }

    }
}
