/*
 * Groups ending text lines by group number, in the language chosen in the game settings. LoadFile
 * empties the list, reads "EndWordData" or, when the word style is "zh-cn", "EndWordDataCN", and
 * appends each row's text to the node for its group, creating the node on first sight through
 * CheckEndWordDataNode. ReLoadData repeats this, so calling it after the setting changes switches
 * the text. GetEndWordDataNode reads without creating.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 結局文字資料
    /// </summary>
    public class EndWordDataNode
    {
        /// <summary>
        /// 結局組別
        /// </summary>
        public int m_iGroup;

        /// <summary>
        /// 文字列表
        /// </summary>
        public List<string> m_strWordList;

        public EndWordDataNode()
        {
            m_strWordList = new List<string>();
        }
    }

    /// <summary>
    /// 結局文字資料管理
    /// </summary>
    public class EndWordDataManager
    {
        private static readonly EndWordDataManager instance = new EndWordDataManager();


        private List<EndWordDataNode> m_EndWordDataList;

        public static EndWordDataManager Singleton
        {
            get { return instance; }
        }

        public EndWordDataManager()
        {
            m_EndWordDataList = new List<EndWordDataNode>();
            LoadFile("EndWordData");
        }

        public void ReLoadData()
        {
            LoadFile("EndWordData");
        }

        private void LoadFile(string assetName)
        {
            // Cleared first, so a reload doesn't duplicate lines and a missing asset leaves no
            // groups.
            m_EndWordDataList.Clear();

            // GameSetting.m_Instance and its setting node must exist before Singleton is first
            // used, because the constructor reaches this line.
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName += "CN";
            }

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

                    // Rows "3\tA" then "3\tB" give group 3 the list [A, B] in file order. A row
                    // with no tab still creates the group here before readData[1] throws, leaving
                    // the group without that line.
                    EndWordDataNode tempData = CheckEndWordDataNode(int.Parse(readData[0]));

                    tempData.m_strWordList.Add(readData[1]);

                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }


            }
        }

        /// <summary>
        /// Public and creating: calling it with an unknown group adds an empty node as a side
        /// effect.
        /// </summary>
        public EndWordDataNode CheckEndWordDataNode(int iGroup)
        {
            for (int i = 0; i < m_EndWordDataList.Count; i++)
            {
                if (m_EndWordDataList[i].m_iGroup == iGroup)
                    return m_EndWordDataList[i];
            }

            EndWordDataNode tempData = new EndWordDataNode();
            tempData.m_iGroup = iGroup;
            m_EndWordDataList.Add(tempData);
            return tempData;
        }

        public EndWordDataNode GetEndWordDataNode(int iGroup)
        {
            for (int i = 0; i < m_EndWordDataList.Count; i++)
            {
                if (m_EndWordDataList[i].m_iGroup == iGroup)
                    return m_EndWordDataList[i];
            }

            //找不到回傳null
            return null;
        }

    }
}
