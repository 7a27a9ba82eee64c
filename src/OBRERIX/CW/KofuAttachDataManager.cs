/*
 * Loads Kofu attribute attachments in the current language, each an ID with two float values and
 * an explanation text. LoadFile appends "CN" to the asset name when the word style is "zh-cn",
 * empties the list, and parses "KofuAttachData" or "KofuAttachDataCN". ReLoadData reruns it so the
 * explanations follow a settings change. GetKofuAttachNode returns the first node with the ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace OBRERIX.CW
{
    /// <summary>
    /// 扣附屬性附加 資料
    /// </summary>
    public class KofuAttachNode
    {
        /// <summary>
        /// 屬性ID
        /// </summary>
        public int m_iID;

        /// <summary>
        /// 數值1
        /// </summary>
        public float m_fValue1;

        /// <summary>
        /// 數值2
        /// </summary>
        public float m_fValue2;

        /// <summary>
        /// 說明
        /// </summary>
        public string m_strExplanation;

    }

    /// <summary>
    /// 扣附屬性附加管理
    /// </summary>
    public class KofuAttachDataManager
    {
        private static readonly KofuAttachDataManager instance = new KofuAttachDataManager();


        /// <summary>
        /// 記錄所有 扣附屬性附加資料
        /// </summary>
        private List<KofuAttachNode> m_KofuAttachNodeList;

        public static KofuAttachDataManager Singleton
        {
            get { return instance; }
        }

        public KofuAttachDataManager()
        {
            m_KofuAttachNodeList = new List<KofuAttachNode>();

            LoadFile("KofuAttachData");
        }

        public void ReLoadData()
        {
            LoadFile("KofuAttachData");
        }

        /// <summary>
        ///  讀檔
        /// </summary>
        private void LoadFile(string assetName)
        {

            // The constructor reaches this line, so GameSetting.m_Instance must exist before
            // Singleton is first used.
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName += "CN";
            }

            // Cleared before extraction, so a reload replaces rather than appends and a missing
            // asset leaves no entries.
            m_KofuAttachNodeList.Clear();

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

                    KofuAttachNode tempData = new KofuAttachNode();

                    // Needs at least four columns, and extra columns are ignored. A short row or
                    // bad number is logged and skipped with nothing added.
                    tempData.m_iID = int.Parse(readData[0]);
                    // Invariant culture makes "." the decimal point, so "1.25" parses to 1.25 on
                    // any locale.
                    tempData.m_fValue1 = float.Parse(readData[1], CultureInfo.InvariantCulture);
                    tempData.m_fValue2 = float.Parse(readData[2], CultureInfo.InvariantCulture);
                    // Column 3 is kept as raw text, from whichever language file was chosen above.
                    tempData.m_strExplanation = readData[3];

                    m_KofuAttachNodeList.Add(tempData);

                }
                catch (System.Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + line);
                }




            }

        }

        /// <summary>
        ///  取得 扣附屬性附加資料
        /// </summary>
        /// <param name="iID">扣附屬性附加ID</param>
        public KofuAttachNode GetKofuAttachNode(int iID)
        {
            for (int i = 0; i < m_KofuAttachNodeList.Count; i++)
            {
                // Linear scan in file order; with repeated IDs the first row wins.
                if (m_KofuAttachNodeList[i].m_iID == iID)
                    return m_KofuAttachNodeList[i];
            }

            //找不到回傳null
            return null;
        }


    }
}
