/*
 * Loads book rows once, each with an ID, a count, a read type and a reward ID, and offers lookups
 * by ID. GetBookNode returns the whole node or null, while GetReadingTime returns only m_iCount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// Filled from columns 0 to 3 in field order.
    /// </summary>
    public class BookNode : object
    {
        public int m_iID;
        public int m_iCount;
        public int m_iReadType;
        public int m_iRewardID;
    }

    public class ReadingDataManager : object
    {
        /// <summary>
        /// Kept in file order. Duplicate IDs are kept, but the lookups only ever find the first.
        /// </summary>
        private List<BookNode> m_BookNodeList = null;

        // get my instance of the class
        public static ReadingDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static ReadingDataManager()
        {
        }

        // an explicit default constructor  
        public ReadingDataManager()
        {
            this.m_BookNodeList = new List<BookNode>();
            
            LoadFile("ReadingData");
        }
        
        private void LoadFile(string assetName)
        {
            string[] rowData = Game.ExtractTextFile(assetName);
            if (rowData == null)
            {
                return;
            }

            foreach (string cur in rowData)
            {
                // Skips blank and '#' lines. A row with fewer than four columns or a non-number is
                // logged and dropped.
                if (string.IsNullOrEmpty(cur)) continue;
                if (cur[0] == '#') continue;

                try
                {
                    string[] BaseData = cur.Split('\t');
                    BookNode newNode = new BookNode();

                    newNode.m_iID = int.Parse(BaseData[0]);
                    newNode.m_iCount = int.Parse(BaseData[1]);//讀書花掉的時間
                    newNode.m_iReadType = int.Parse(BaseData[2]);//經驗值加成
                    newNode.m_iRewardID = int.Parse(BaseData[3]);//獎勵組ID

                    this.m_BookNodeList.Add(newNode);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        /// <summary>
        /// Linear scan where the first match in file order wins. Returns null when no row has iID.
        /// </summary>
        public BookNode GetBookNode(int iID)
        {
            for (int i = 0; i < this.m_BookNodeList.Count; ++i)
            {
                if (this.m_BookNodeList[i].m_iID == iID)
                {
                    return this.m_BookNodeList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns 0 for an unknown ID, the same as a book whose count column is 0. Use GetBookNode
        /// when the difference matters.
        /// </summary>
        public int GetReadingTime(int iID)
        {
            for (int i = 0; i < this.m_BookNodeList.Count; ++i)
            {
                if (this.m_BookNodeList[i].m_iID == iID)
                {
                    return this.m_BookNodeList[i].m_iCount;
                }
            }

            return 0;
        }

        static readonly ReadingDataManager instance = new ReadingDataManager();
    }
}
