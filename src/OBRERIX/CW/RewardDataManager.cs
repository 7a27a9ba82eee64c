/*
 * Loads reward rows once. Each row has an ID in column 0 and, in column 1, one or more (type,
 * value) pairs joined by '*'. GetReward returns the first node for an ID, logging an error and
 * returning null when none exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

namespace OBRERIX.CW
{
    /// <summary>
    /// One pair. m_fValue is parsed with the invariant culture, so it may be fractional, such as
    /// 0.5.
    /// </summary>
    public class RewardTypeNode : object
    {
        public int m_iType;
        public float m_fValue;
    }

    public class RewardDataNode : object
    {
        //獎勵
        public int m_iRewardID = 0;//BookNode.m_iRewardID 就是這個獎勵ID
        public List<RewardTypeNode> m_RewardTypeList = null;

        // an explicit default constructor  
        public RewardDataNode()
        {
            this.m_RewardTypeList = new List<RewardTypeNode>();
        }
    }

    public class RewardDataManager : object
    {
        /// <summary>
        /// Kept in file order. A reward ID listed twice keeps both rows, but only the first is ever
        /// returned.
        /// </summary>
        private List<RewardDataNode> m_RewardDataList = null;       

        // get my instance of the class
        public static RewardDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static RewardDataManager()
        {
        }

        // an explicit default constructor  
        public RewardDataManager()
        {
            this.m_RewardDataList = new List<RewardDataNode>();            

            LoadFile("RewardData");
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
                if (string.IsNullOrEmpty(cur)) continue;
                if (cur[0] == '#') continue;

                try
                {
                    string[] BaseData = cur.Split('\t');
                    RewardDataNode newNode = new RewardDataNode();

                    newNode.m_iRewardID = int.Parse(BaseData[0]);

                    //1*(10,3)*(15,2)*(20,1)*(25,0)*(30,0)*(35,0)*(40,0)*(45,0)

                    string strlist = BaseData[1].Replace("\r", string.Empty);
                    // Carriage returns are removed first because Substring below drops the last
                    // character, which must be the closing ')'. Example: "(1,0.5)*(3,2)" becomes
                    // "1,0.5*3,2", which gives type 1 with 0.5 and type 3 with 2.
                    strlist = strlist.Replace(")*(", "*");
                    strlist = strlist.Substring(1, strlist.Length - 2);
                    string[] strset = strlist.Split('*');

                    for (int i = 0; i < strset.Length; ++i)
                    {
                        // Every pair is kept, including type 0. A column without parentheses, or a
                        // pair without a comma, throws and drops the row.
                        string[] strSubSet_ = strset[i].Split(',');

                        RewardTypeNode typeNode = new RewardTypeNode();
                        typeNode.m_iType = int.Parse(strSubSet_[0]);
                        typeNode.m_fValue = float.Parse(strSubSet_[1], CultureInfo.InvariantCulture);
                        newNode.m_RewardTypeList.Add(typeNode);
                    }  

                    this.m_RewardDataList.Add(newNode);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        public RewardDataNode GetReward(int iID)
        {
            for (int i = 0; i < this.m_RewardDataList.Count; ++i)
            {
                if (this.m_RewardDataList[i].m_iRewardID == iID)
                {
                    return this.m_RewardDataList[i];
                }
            }

            // Logs each miss, so an ID absent from the file is reported every time it is
            // requested.
            Debug.LogError("抓不到獎勵資料 " + iID);

            return null;
        }

        static readonly RewardDataManager instance = new RewardDataManager();
    }
}
