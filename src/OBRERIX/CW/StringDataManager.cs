/*
 * Loads text tables into memory when the static singleton is first created, and answers lookups by
 * kind and ID or by preset ID. The main table comes from Game.ExtractTextFile and is grouped by
 * kind through CheckStringKindData. The preset table comes from Resources through LoadPreString
 * and is a flat list. ReLoadData reruns both loaders, and each loader clears its own list first.
 * Lookups are linear scans that return an empty string when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{

    #region -- Class 資料單位 --

    public class StringDataNode
    {
        public int m_iID;
        public string m_strMessage;
    }

    public class StringKindData
    {
        public int m_iKind;
        public List<StringDataNode> m_StringDataList;

        public StringKindData()
        {
            m_StringDataList = new List<StringDataNode>();
        }
    }

    #endregion

    public class StringDataManager
    {
        #region -- 資料宣告 --

        //所有 String 資料
        private List<StringKindData> m_StringKindList;

        //預設字串 ( 對話後 ... 等等 )
        private List<StringDataNode> m_PreStringKindList;

        #endregion

        #region -- 單例模式 --

        /// <summary>
        /// Building this instance runs both loaders, which read GameSetting.m_Instance, so that
        /// setting must already exist when the type is first initialized.
        /// </summary>
        private static readonly StringDataManager instance = new StringDataManager();

        public StringDataManager()
        {
            this.m_StringKindList = new List<StringKindData>();
            this.m_PreStringKindList = new List<StringDataNode>();

            this.LoadPreString();
            this.LoadFile("StringData");
        }

        public static StringDataManager Singleton
        {
            get
            {
                return StringDataManager.instance;
            }
        }

        #endregion

        #region -- 重讀StringData --

        /// <summary>
        /// 重讀StringData
        /// </summary>
        public void ReLoadData()
        {
            this.LoadPreString();
            this.LoadFile("StringData");
        }

        #endregion

        #region -- 讀取檔案 --

        /// <summary>
        /// The "CN" variant is read only when the word style is exactly "zh-cn". Any other style,
        /// "zh-tw" included, reads the base asset name.
        /// </summary>
        private void LoadFile(string assetName)
        {
            //語系
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName += "CN";
            }

            // The list is cleared before extraction, so a missing file leaves the table empty
            // instead of keeping the previous entries.
            this.m_StringKindList.Clear();
            string[] txtFile = Game.ExtractTextFile(assetName);
            if (txtFile == null) return;

            foreach (var each in txtFile)
            {
                if (string.IsNullOrEmpty(each)) continue;
                if (each[0] == '#') continue;
                try
                {
                    // Columns are kind, ID and message. For example "3\t12\tYes<br>No" stores ID
                    // 12 under kind 3 with the message "Yes", a newline, then "No". Extra columns
                    // are ignored.
                    string[] temp = each.Split("\t"[0]);

                    //類型存在的話就直接存
                    StringKindData _KindData = this.CheckStringKindData(int.Parse(temp[0]));
                    StringDataNode _DataNode = new StringDataNode();
                    _DataNode.m_iID = int.Parse(temp[1]);
                    _DataNode.m_strMessage = temp[2].Replace("<br>", "\n");

                    _KindData.m_StringDataList.Add(_DataNode);
                }
                catch (Exception)
                {
                    // A short or malformed line is logged in full and skipped, and loading
                    // continues with the next line.
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + each);
                }
            }
        }

        /// <summary>
        /// 處理類型
        /// </summary>
        /// <param name="iKind"></param>
        /// <returns></returns>
        public StringKindData CheckStringKindData( int iKind )
        {
            // Returns the group with this kind, or appends and returns a new empty one. Because
            // the method is public, calling it with an unknown kind also grows the table.
            for ( int i = 0; i < this.m_StringKindList.Count; i++ )
            {
                if ( this.m_StringKindList[i].m_iKind == iKind )
                {
                    return this.m_StringKindList[i];
                }
            }

            StringKindData _KindData = new StringKindData();
            _KindData.m_iKind = iKind;
            this.m_StringKindList.Add( _KindData );

            return _KindData;
        }

        #endregion

        #region -- 取得文字 --

        public string GetWord(int iKind, int iID)
        {
            // Groups only enter the list through CheckStringKindData, so each kind appears once. A
            // missing ID therefore ends the search with an empty string, and duplicate IDs within
            // a kind resolve to the first one loaded.
            for (int i = 0; i < this.m_StringKindList.Count; i++)
            {
                if (this.m_StringKindList[i].m_iKind != iKind)
                    continue;

                for (int j = 0; j < this.m_StringKindList[i].m_StringDataList.Count; j++)
                {
                    if (this.m_StringKindList[i].m_StringDataList[j].m_iID == iID)
                    {
                        return this.m_StringKindList[i].m_StringDataList[j].m_strMessage;
                    }
                }

                return string.Empty;
            }

            return string.Empty;
        }

        #endregion

        #region -- 預設字串 --

        /// <summary>
        /// 讀取預設字串檔
        /// </summary>
        private void LoadPreString()
        {
            TextAsset _TextAsset = null;
            string AssetPath = "Config/PreStringData";
            this.m_PreStringKindList.Clear();

            // This table has no base-name file. "zh-tw" loads "Config/PreStringDataTW", and every
            // other style loads "Config/PreStringDataCN".
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
            {
                _TextAsset = Resources.Load(AssetPath + "TW") as TextAsset;
            }
            else
            {
                _TextAsset = Resources.Load(AssetPath + "CN") as TextAsset;
            }

            if (_TextAsset == null)
                return;

            // Lines are split on '\n' only. The message column is stored as is, without "<br>"
            // conversion and without removing a '\r'.
            string[] m_readLine = _TextAsset.text.Split("\n"[0]);
            if (m_readLine == null) return;

            for (int i = 0; i < m_readLine.Length; i++)
            {
                string each = m_readLine[i];
                if (string.IsNullOrEmpty(each)) continue;
                if (each[0] == '#') continue;
                try
                {
                    string[] temp = each.Split("\t"[0]);

                    StringDataNode _DataNode = new StringDataNode();
                    // Preset rows have two columns, ID then message, and no kind grouping.
                    _DataNode.m_iID = int.Parse(temp[0]);
                    _DataNode.m_strMessage = temp[1];

                    this.m_PreStringKindList.Add(_DataNode);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + AssetPath + " 時發生錯誤 : " + each);
                }
            }
        }

        /// <summary>
        /// 取得預設文字
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public string GetPreString(int iID)
        {
            for (int i = 0; i < this.m_PreStringKindList.Count; i++)
            {
                if (this.m_PreStringKindList[i].m_iID == iID)
                {
                    return this.m_PreStringKindList[i].m_strMessage;
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
