using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// Reads RoutineExpData once, with no language variant and no reload. Each row is a kind
    /// followed by its exp values, as many as the row has.
    /// </summary>
    public class RoutineExpManager : object
    {
        private List<RoutineExpNode> m_RoutineExpNodeList = null;

        // get my instance of the class
        public static RoutineExpManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static RoutineExpManager()
        {
        }

        // an explicit default constructor  
        public RoutineExpManager()
        {
            this.m_RoutineExpNodeList = new List<RoutineExpNode>();

            LoadFile("RoutineExpData");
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
                    // Column 0 is the kind; every later column is one exp value, in order. A bad
                    // number anywhere drops the whole row.
                    string[] BaseData = cur.Split('\t');
                    RoutineExpNode newNode = new RoutineExpNode();

                    newNode.m_iKind = int.Parse(BaseData[0]);
                    for (int i = 1; i < BaseData.Length; ++i)
                    {
                        newNode.m_iExpList.Add(int.Parse(BaseData[i]));
                    }

                    this.m_RoutineExpNodeList.Add(newNode);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        /// <summary>
        /// Returns the first row of the kind, or null if none has it.
        /// </summary>
        public RoutineExpNode GetRoutineExpNode(int iKind)
        {
            for (int i = 0; i < this.m_RoutineExpNodeList.Count; ++i)
            {
                if (this.m_RoutineExpNodeList[i].m_iKind == iKind)
                {
                    return this.m_RoutineExpNodeList[i];
                }
            }

            return null;
        }

        static readonly RoutineExpManager instance = new RoutineExpManager();
    }
}
