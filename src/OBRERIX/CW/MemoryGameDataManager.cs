/*
 * Loads memory game questions from a tab-separated table and groups them by the topic number in
 * column 0. The table name gets "CN" appended when the word style setting is zh-cn. ReLoadData
 * clears and refills the groups, so a changed setting takes effect. CheckTopicGroupNode finds or
 * creates a group while loading, while GetTopicGroupNode only looks one up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// One question row: m_iIndex from column 1 and four choice strings from columns 2 to 5, stored
    /// as read.
    /// </summary>
    public class MemoryQuestionNode : object
    {
        public int m_iIndex = 0;
        public string m_strSelect1;
        public string m_strSelect2;
        public string m_strSelect3;
        public string m_strSelect4;
    }

    public class TopicGroupNode : object
    {
        //題目
        public int m_iGroup = 0;
        public List<MemoryQuestionNode> m_MemoryQuestionNodeList = null;

        // an explicit default constructor  
        public TopicGroupNode()
        {
            this.m_MemoryQuestionNodeList = new List<MemoryQuestionNode>();
        }
    }

    public class MemoryGameDataManager : object
    {
        /// <summary>
        /// Groups are kept in the order their topic number first appears in the file.
        /// </summary>
        private List<TopicGroupNode> m_TopicGroupNodeList = null;

        // get my instance of the class
        public static MemoryGameDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static MemoryGameDataManager()
        {
        }

        // an explicit default constructor  
        public MemoryGameDataManager()
        {
            this.m_TopicGroupNodeList = new List<TopicGroupNode>();
            
            LoadFile("MemoryGameData");
        }

        public void ReLoadData()
        {
            LoadFile("MemoryGameData");
        }

        private void LoadFile(string assetName)
        {
            //判斷文字是否為中文
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName = assetName + "CN";
            }

            // The list is cleared before the read, so a reload whose file is missing leaves no
            // groups at all.
            this.m_TopicGroupNodeList.Clear();

            string[] rowData = Game.ExtractTextFile(assetName);
            if (rowData == null)
            {
                return;
            }

            foreach (string cur in rowData)
            {
                if (string.IsNullOrEmpty(cur)) continue;
                if (cur[0] == '#') continue;

                try
                {
                    string[] BaseData = cur.Split('\t');
                    // The group is fetched or created before the rest of the row is parsed. A row
                    // that then fails can leave behind a group with no questions.
                    TopicGroupNode currentGroup = CheckTopicGroupNode(int.Parse(BaseData[0]));
                    MemoryQuestionNode node = new MemoryQuestionNode();
                    node.m_iIndex = int.Parse(BaseData[1]);
                    node.m_strSelect1 = BaseData[2];
                    node.m_strSelect2 = BaseData[3];
                    node.m_strSelect3 = BaseData[4];
                    node.m_strSelect4 = BaseData[5];

                    currentGroup.m_MemoryQuestionNodeList.Add(node);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        /// <summary>
        /// Does a linear find-or-create. For example, rows with topics 3, 1, 3 give two groups, 3
        /// then 1, and the first holds two questions.
        /// </summary>
        public TopicGroupNode CheckTopicGroupNode(int iGroup)
        {
            for (int i = 0; i < this.m_TopicGroupNodeList.Count; ++i)
            {
                if (this.m_TopicGroupNodeList[i].m_iGroup == iGroup)
                {
                    return this.m_TopicGroupNodeList[i];
                }
            }

            TopicGroupNode newNode = new TopicGroupNode();
            newNode.m_iGroup = iGroup;
            this.m_TopicGroupNodeList.Add(newNode);

            return newNode;
        }

        /// <summary>
        /// Returns null when no loaded row used iGroup, whereas CheckTopicGroupNode would add an
        /// empty group.
        /// </summary>
        public TopicGroupNode GetTopicGroupNode(int iGroup)
        {
            for (int i = 0; i < this.m_TopicGroupNodeList.Count; ++i)
            {
                if (this.m_TopicGroupNodeList[i].m_iGroup == iGroup)
                {
                    return this.m_TopicGroupNodeList[i];
                }
            }

            return null;
        }

        static readonly MemoryGameDataManager instance = new MemoryGameDataManager();
    }
}
