/*
 * Data holder pairing an item id with an equip place.
 */
using OBRERIX.CW.UI;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class WuxiaItem
    {
        public int m_iItemID;
        public int m_iEquipPlace;
    }
}
