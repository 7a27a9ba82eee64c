/*
 * Loads the talent table into a public list when the static singleton is first created, and looks
 * entries up by talent ID. LoadFile clears the list, picks the "CN" asset when the word style is
 * "zh-cn", and parses tab-separated rows. It logs and skips each bad row. ReLoadData reruns
 * LoadFile, so references into the old list contents are no longer part of the table afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

namespace OBRERIX.CW
{

    #region -- Class 資料單位 --

    public class TalentDataNode
    {
        public int m_iTalentID;
        public string m_strName;
        public int m_iCreate;
        public int m_iPoint;
        public int m_iAddType;
        public float m_fValue1;
        public float m_fValue2;
        public int m_iOpenCondition;
        public string m_strExplanation;
    }

    #endregion

    public class TalentDataManager
    {
        #region -- 資料宣告 --

        //Talent 資料
        public List<TalentDataNode> m_TalentDataNodeList;


        #endregion

        #region -- 單例模式 --

        /// <summary>
        /// Building this instance loads the table, which reads GameSetting.m_Instance, so that
        /// setting must exist before first use.
        /// </summary>
        private static readonly TalentDataManager instance = new TalentDataManager();

        public TalentDataManager()
        {
            this.m_TalentDataNodeList = new List<TalentDataNode>();

            this.LoadFile("TalentData");
        }

        public static TalentDataManager Singleton
        {
            get
            {
                return TalentDataManager.instance;
            }
        }

        #endregion

        #region -- 重讀TalentData --

        /// <summary>
        /// 重讀TalentData
        /// </summary>
        public void ReLoadData()
        {
            this.LoadFile("TalentData");
        }

        #endregion

        #region -- 讀取檔案 --

        private void LoadFile(string assetName)
        {
            // Clearing happens before the file check, so a missing asset leaves an empty table.
            this.m_TalentDataNodeList.Clear();

            //語系
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName += "CN";
            }

            string[] txtFile = Game.ExtractTextFile(assetName);
            if (txtFile == null) return;

            foreach (var each in txtFile)
            {
                if (string.IsNullOrEmpty(each)) continue;
                if (each[0] == '#') continue;
                try
                {
                    // Each row needs nine tab-separated columns: ID, name, three integers, two
                    // floats, an integer and an explanation. With fewer columns, indexing throws
                    // and the row is logged and skipped.
                    string[] temp = each.Split("\t"[0]);


                    TalentDataNode _TalentDataNode = new TalentDataNode();
                    _TalentDataNode.m_iTalentID = int.Parse(temp[0]);
                    _TalentDataNode.m_strName = temp[1];
                    _TalentDataNode.m_iCreate = int.Parse(temp[2]);
                    _TalentDataNode.m_iPoint = int.Parse(temp[3]);
                    _TalentDataNode.m_iAddType = int.Parse(temp[4]);
                    // InvariantCulture makes "1.5" parse as one and a half on every device locale.
                    // A comma decimal such as "1,5" is not read that way.
                    _TalentDataNode.m_fValue1 = float.Parse(temp[5], CultureInfo.InvariantCulture);
                    _TalentDataNode.m_fValue2 = float.Parse(temp[6], CultureInfo.InvariantCulture);
                    _TalentDataNode.m_iOpenCondition = int.Parse(temp[7]);
                    _TalentDataNode.m_strExplanation = temp[8];

                    this.m_TalentDataNodeList.Add(_TalentDataNode);

                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + each);
                }
            }
        }

        #endregion

        #region -- 取得物件 --

        /// <summary>
        /// 取得物件
        /// </summary>
        /// <param name="iTalentID">編號</param>
        /// <returns></returns>
        public TalentDataNode GetTalentDataNode(int iTalentID)
        {
            // Returns the first node with this ID, or null when none matches, so callers must
            // check for null.
            for (int i = 0; i < this.m_TalentDataNodeList.Count; i++)
            {
                if (this.m_TalentDataNodeList[i].m_iTalentID == iTalentID)
                {
                    return this.m_TalentDataNodeList[i];
                }
            }

            return null; ;
        }

        /// <summary>
        /// 取得名稱
        /// </summary>
        /// <param name="iTalentID">編號</param>
        /// <returns></returns>
        public string GetTalentName(int iTalentID)
        {
            // The name lookup repeats the same scan but returns an empty string instead of null on
            // a miss.
            for (int i = 0; i < this.m_TalentDataNodeList.Count; i++)
            {
                if (this.m_TalentDataNodeList[i].m_iTalentID == iTalentID)
                {
                    return this.m_TalentDataNodeList[i].m_strName;
                }
            }

            return string.Empty;
        }
        #endregion
    }
}
