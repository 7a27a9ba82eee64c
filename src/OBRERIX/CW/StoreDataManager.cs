using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    public class StoreItemNode : object
    {
        public int m_iItemID = 0;
        public bool m_bRandom = false;
        public bool m_bOneTime = false;
        public int m_iLimit;
        public int m_iValue = 0;
        public int m_iBuyMoney = 0;

        public ItemDataNode m_ItemDataNode = null;
    }

    /// <summary>
    /// Groups the store items of one store number. The item list is created empty in the
    /// constructor.
    /// </summary>
    public class StoreNode : object
    {
        public int m_iStore = 0;
        public List<StoreItemNode> m_StoreItemNodeList = null;// <STORE, data> 

        // an explicit default constructor  
        public StoreNode()
        {
            this.m_StoreItemNodeList = new List<StoreItemNode>();
        }
    }

    /// <summary>
    /// Reads StoreData once, with no language variant and no reload, into the five stores 1 to 5.
    /// </summary>
    public class StoreDataManager : object
    {
        private List<StoreNode> m_StoreNodeList = null;

        // get my instance of the class
        public static StoreDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static StoreDataManager()
        {
        }

        // an explicit default constructor  
        public StoreDataManager()
        {
            this.m_StoreNodeList = new List<StoreNode>();

            // Stores 1 to 5 always exist, so a store with no rows gives an empty list, not null.
            for (int i = 1; i <= 5; ++i)
            {
                StoreNode newStore = new StoreNode();
                newStore.m_iStore = i;
                this.m_StoreNodeList.Add(newStore);
            }

            LoadFile("StoreData");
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
                    // Columns: 0 store (1 to 5), 1 item ID, 2 random (0 no, 1 yes), 3 one time
                    // (0 no, 1 yes), 4 limit (0 always, 1 from round m_iValue, 2 once mission
                    // m_iValue is held), 5 value.
                    string[] BaseData = cur.Split('\t');
                    StoreNode currentStore = GetStoreNode(int.Parse(BaseData[0]));
                    StoreItemNode newNode = new StoreItemNode();

                    newNode.m_iItemID = int.Parse(BaseData[1]);
                    newNode.m_bRandom = int.Parse(BaseData[2]) != 0;
                    newNode.m_bOneTime = int.Parse(BaseData[3]) != 0;
                    newNode.m_iLimit = int.Parse(BaseData[4]);
                    newNode.m_iValue = int.Parse(BaseData[5]);

                    // The item and its price come from ItemData. An item missing there, or a store
                    // outside 1 to 5, throws here, so the row is logged and dropped.
                    newNode.m_ItemDataNode = Game.ItemData.GetItemDataNode(newNode.m_iItemID);
                    newNode.m_iBuyMoney = newNode.m_ItemDataNode.m_iBuyMoney;

                    currentStore.m_StoreItemNodeList.Add(newNode);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        /// <summary>
        /// Returns the store's node for 1 to 5, or null for any other number.
        /// </summary>
        public StoreNode GetStoreNode(int iStore)
        {
            for (int i = 0; i < this.m_StoreNodeList.Count; ++i)
            {
                if (this.m_StoreNodeList[i].m_iStore == iStore)
                {
                    return this.m_StoreNodeList[i];
                }
            }

            return null;
        }

        static readonly StoreDataManager instance = new StoreDataManager();
    }
}
