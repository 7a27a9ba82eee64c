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
}
