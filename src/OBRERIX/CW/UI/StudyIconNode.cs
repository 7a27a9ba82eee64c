/*
 * Holds an index and a list of Control objects, which is created empty by the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class StudyIconNode
    {
        public int m_iIndex;
        public List<Control> m_StudyIconList;

        public StudyIconNode()
        {
            m_StudyIconList = new List<Control>();
        }
    }
}
