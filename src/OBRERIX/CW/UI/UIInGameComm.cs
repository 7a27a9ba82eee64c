/*
 * Holder classes that each gather one row of UI controls: an index, the row's root control, and
 * lists of per-slot controls such as backgrounds, images, labels and icons. Nothing in these
 * classes fills or reads them.
 */
using UnityEngine;
using OBRERIX.CW.UI;
using JsonFx.Json;
using System.Collections.Generic;
using OBRERIX.CW;

namespace OBRERIX.CW.UI
{
    class BackPackRowNode
    {
        /// <summary>
        /// Position of this row. The class itself never sets or checks it.
        /// </summary>
        public int m_iIndex;
        public Control m_Row;

        public List<Control> m_ItemBackgroudList;
        public List<Control> m_ItemImageList;
        public List<Control> m_LabelAmountList;

        /// <summary>
        /// The lists are created empty here, so code that fills a row can Add to them at once
        /// without null checks.
        /// </summary>
        public BackPackRowNode()
        {
            m_ItemBackgroudList = new List<Control>();
            m_ItemImageList = new List<Control>();
            m_LabelAmountList = new List<Control>();
        }
    }

    class WugongRowNode
    {
        public int m_iIndex;
        public Control m_WugongRow;

        public List<Control> m_WugongBackgroudList;
        public List<Control> m_LabelLvList;
        public List<Control> m_WugongImageList;
        public List<Control> m_UpIconList;

        /// <summary>
        /// Same pattern as BackPackRowNode, with four per-slot lists instead of three.
        /// </summary>
        public WugongRowNode()
        {
            m_WugongBackgroudList = new List<Control>();
            m_LabelLvList = new List<Control>();
            m_WugongImageList = new List<Control>();
            m_UpIconList = new List<Control>();
        }
    }

    class TalentRowNode
    {
        public int m_iIndex;
        public Control m_TalentRow;

        public List<Control> m_TalentBackgroudList;
        public List<Control> m_TalentIconList;


        /// <summary>
        /// Two lists, created empty like those of the other row nodes.
        /// </summary>
        public TalentRowNode()
        {
            m_TalentBackgroudList = new List<Control>();
            m_TalentIconList = new List<Control>();
        }
    }

    class WuxiaRowNode
    {
        public int m_iIndex;
        public Control m_WuxiaRow;

        public List<Control> m_WuxiaBackgroudList;
        public List<Control> m_WuxiaHeadList;

        public WuxiaRowNode()
        {
            m_WuxiaBackgroudList = new List<Control>();
            m_WuxiaHeadList = new List<Control>();
        }
    }
}
