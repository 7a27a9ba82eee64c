/*
 * Loads a tab-separated effect table once, into a single shared instance, and answers lookups by
 * effect name. The static instance's constructor reads the "EffectData" text through
 * Game.ExtractTextFile and turns each usable row into an EffectDataNode. Both getters then scan
 * that list in file order, so with duplicate names the first row wins.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace OBRERIX.CW
{
    /// <summary>
    /// 特效資料管理
    /// </summary>
    public class EffectDataManager
    {
        private static readonly EffectDataManager instance = new EffectDataManager();

        /// <summary>
        /// Filled only by the constructor; it stays empty if the text can't be extracted.
        /// </summary>
        private List<EffectDataNode> m_EffectDataNodeList;

        public static EffectDataManager Singleton
        {
            get { return instance; }
        }

        public EffectDataManager()
        {
            m_EffectDataNodeList = new List<EffectDataNode>();

            LoadFile("EffectData");
        }

        /// <summary>
        ///  讀檔
        /// </summary>
        private void LoadFile(string assetName)
        {

            string[] szLine = Game.ExtractTextFile(assetName);

            if (szLine == null)
                return;

            foreach (string line in szLine)
            {
                if (string.IsNullOrEmpty(line))
                    continue;

                if (line[0] == '#')
                    continue;

                try
                {
                    string[] readData;
                    char[] splitter = { '\t' };
                    readData = line.Split(splitter);

                    EffectDataNode tempData = new EffectDataNode();

                    tempData.m_strEffectName = readData[0];
                    // Floats use the invariant culture, so "0.5" reads as one half on any device
                    // locale. A row with fewer than four columns or a bad number is logged and
                    // dropped whole, since nothing is added before the last parse.
                    tempData.m_fEffectTime = float.Parse(readData[1], CultureInfo.InvariantCulture);
                    tempData.m_iDamageTime = int.Parse(readData[2]);
                    tempData.m_fDamageAmount = float.Parse(readData[3], CultureInfo.InvariantCulture);

                    m_EffectDataNodeList.Add(tempData);


                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }


            }

        }

        /// <summary>
        ///  取得 特效資料
        /// </summary>
        public EffectDataNode GetEffectDataNode(string strName)
        {
            for (int i = 0; i < m_EffectDataNodeList.Count; i++)
            {
                // Exact, case-sensitive match; a null strName matches nothing.
                if (m_EffectDataNodeList[i].m_strEffectName.Equals(strName))
                {
                    return m_EffectDataNodeList[i];
                }
            }

            Debug.LogError("抓不到特效資料 " + strName);
            return null;
        }

        /// <summary>
        ///  取得 特效所需時間
        /// </summary>
        public float GetEffectTime(string strName)
        {
            for (int i = 0; i < m_EffectDataNodeList.Count; i++)
            {
                if (m_EffectDataNodeList[i].m_strEffectName.Equals(strName))
                {
                    return m_EffectDataNodeList[i].m_fEffectTime;
                }
            }

            // Unlike GetEffectDataNode, a missing name returns 0 silently instead of logging.
            return 0;
        }


    }
}
