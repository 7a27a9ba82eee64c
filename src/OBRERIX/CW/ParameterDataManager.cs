/*
 * Loads a table of numbered parameter sets once, on first use of Singleton, with no language
 * variant and no reload. Each row becomes a ParameterDataNode whose list holds ten floats in a
 * fixed column order. GetParameterDataNode returns the first node with a given ID.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

namespace OBRERIX.CW
{
    /// <summary>
    /// m_ParameterList index k holds column k + 1, so index 0 is the HP column and index 9 the
    /// LV_COEFFICIENT column. Readers must index it by this order.
    /// </summary>
    public class ParameterDataNode : object
    {
        public int m_iID = 0;
        public List<float> m_ParameterList = null;

        // an explicit default constructor  
        public ParameterDataNode()
        {
            this.m_ParameterList = new List<float>();
        }
    }

    public class ParameterDataManager : object
    {
        /// <summary>
        /// Kept in file order, and IDs are not checked for duplicates.
        /// </summary>
        private List<ParameterDataNode> m_ParameterDataNodeList = null;        

        // get my instance of the class
        public static ParameterDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static ParameterDataManager()
        {
        }

        // an explicit default constructor  
        public ParameterDataManager()
        {
            this.m_ParameterDataNodeList = new List<ParameterDataNode>();
            
            LoadFile("ParameterData");
        }
        
        private void LoadFile(string assetName)
        {
            // A null result leaves the list empty, so every lookup returns null.
            string[] rowData = Game.ExtractTextFile(assetName);
            if (rowData == null)
            {
                return;
            }

            foreach (string cur in rowData)
            {
                // Blank and '#' lines are skipped. Every other row needs 11 columns.
                if (string.IsNullOrEmpty(cur)) continue;
                if (cur[0] == '#') continue;

                try
                {
                    string[] BaseData = cur.Split('\t');
                    ParameterDataNode newNode = new ParameterDataNode();

                    // A row it cannot read is logged and dropped.
                    newNode.m_iID = int.Parse(BaseData[0]);
                    // The invariant culture keeps '.' as the decimal point on any device locale,
                    // so 1.5 reads as one and a half everywhere. The node is stored only after all
                    // ten values parse, so it never holds a short list.
                    newNode.m_ParameterList.Add(float.Parse(BaseData[1], CultureInfo.InvariantCulture));//HP
                    newNode.m_ParameterList.Add(float.Parse(BaseData[2], CultureInfo.InvariantCulture));//MP
                    newNode.m_ParameterList.Add(float.Parse(BaseData[3], CultureInfo.InvariantCulture));//ATK
                    newNode.m_ParameterList.Add(float.Parse(BaseData[4], CultureInfo.InvariantCulture));//DEF
                    newNode.m_ParameterList.Add(float.Parse(BaseData[5], CultureInfo.InvariantCulture));//VIOLENT_PROBABILITY
                    newNode.m_ParameterList.Add(float.Parse(BaseData[6], CultureInfo.InvariantCulture));//VIOLENT_MAGNIFICATION
                    newNode.m_ParameterList.Add(float.Parse(BaseData[7], CultureInfo.InvariantCulture));//DODGE
                    newNode.m_ParameterList.Add(float.Parse(BaseData[8], CultureInfo.InvariantCulture));//HIT
                    newNode.m_ParameterList.Add(float.Parse(BaseData[9], CultureInfo.InvariantCulture));//SPEED
                    newNode.m_ParameterList.Add(float.Parse(BaseData[10], CultureInfo.InvariantCulture));//LV_COEFFICIENT
                    
                    this.m_ParameterDataNodeList.Add(newNode);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        /// <summary>
        /// Linear scan where the first match wins. Returns null for an unknown ID.
        /// </summary>
        public ParameterDataNode GetParameterDataNode(int iID)
        {
            for (int i = 0; i < this.m_ParameterDataNodeList.Count; ++i)
            {
                if (this.m_ParameterDataNodeList[i].m_iID == iID)
                {
                    return this.m_ParameterDataNodeList[i];
                }
            }

            return null;
        }

        static readonly ParameterDataManager instance = new ParameterDataManager();
    }
}
