/*
 * Pairs a store ID with a list of item IDs that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreOneItem
{
    public int m_iStoreID;
    public List<int> m_ItemIDList;
    public StoreOneItem()
    {
        m_ItemIDList = new List<int>();
    }
}
