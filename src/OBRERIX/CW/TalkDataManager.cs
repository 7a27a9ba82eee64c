/*
 * Loads dialogue rows into groups when the static singleton is first created, and returns a whole
 * group by its ID. LoadFile clears the list, picks the "CN" asset when the word style is "zh-cn",
 * and parses each tab-separated row into a TalkNode. CheckTalkGroupNode finds the row's group or
 * makes an unregistered one, and LoadFile appends the node to that group. It then appends the
 * group to the list. ReLoadData reruns LoadFile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{

    #region -- Class 資料單位 --

    public class TalkNode
    {
        public int m_iTalkID;
        public string m_strMsg;
        public string m_strAudioName;
        public string m_strEffect;
        public string m_strMiddleIcon;
        public int m_iTalkPlace;
        public List<string> m_strHeadImageList;
        public int m_iEndType;
        public int m_iEndValue;
        public int m_iCheckType;
        public int m_iItemID;
        public int m_iCheckValue;
        public int m_iCheckMode;
        public int m_iSuccessTalk;
        public int m_iFailTalk;
        public int m_iEndReward;
        public int m_iAllEndTalk;
        public int m_iBtnAmount;
        public List<string> m_strBtnMsgList;
        public List<int> m_iBtnEventTypeList;
        public List<int> m_iBtnTalkList;

        public TalkNode()
        {
            // Loading always adds three head images and four entries to each button list, whatever
            // m_iBtnAmount says.
            this.m_strHeadImageList = new List<string>();
            this.m_strBtnMsgList = new List<string>();
            this.m_iBtnEventTypeList = new List<int>();
            this.m_iBtnTalkList = new List<int>();
        }

    }

    public class TalkGroupNode
    {
        public int m_iGroupID;
        public List<TalkNode> m_TalkNodeList;

        public TalkGroupNode()
        {
            this.m_TalkNodeList = new List<TalkNode>();
        }
    }

    #endregion

    public class TalkDataManager
    {
        #region -- 資料宣告 --

        //對話群組資料
        private List<TalkGroupNode> m_TalkGroupNodeList;

        #endregion

        #region -- 單例模式 --

        /// <summary>
        /// Building this instance loads the file, which reads GameSetting.m_Instance, so that
        /// setting must exist before first use.
        /// </summary>
        private static readonly TalkDataManager instance = new TalkDataManager();

        public TalkDataManager()
        {
            this.m_TalkGroupNodeList = new List<TalkGroupNode>();

            this.LoadFile("TalkData");
        }

        public static TalkDataManager Singleton
        {
            get
            {
                return TalkDataManager.instance;
            }
        }

        #endregion

        #region -- 重讀TalkData --

        /// <summary>
        /// 重讀TalkData
        /// </summary>
        public void ReLoadData()
        {
            this.LoadFile("TalkData");
        }

        #endregion

        #region -- 讀取檔案 --

        /// <summary>
        /// 讀取 Talk 檔案
        /// </summary>
        /// <param name="assetName"></param>
        private void LoadFile(string assetName)
        {
            //語系
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName += "CN";
            }

            this.m_TalkGroupNodeList.Clear();
            string[] txtFile = Game.ExtractTextFile(assetName);
            if (txtFile == null) return;

            foreach (var each in txtFile)
            {
                if (string.IsNullOrEmpty(each)) continue;
                if (each[0] == '#') continue;
                try
                {
                    // Each row needs 33 columns. They are group, talk ID, message, audio, effect,
                    // middle icon and place, then three head images and eleven integers. Four
                    // button triples follow: message, event type and target talk. A short row
                    // throws and is logged and skipped.
                    string[] temp = each.Split("\t"[0]);

                    // The group is resolved before the rest of the row is parsed. A new group is
                    // only added to the list if the whole row succeeds, so a failing row leaves no
                    // trace.
                    TalkGroupNode _TalkGroupNode = CheckTalkGroupNode(int.Parse(temp[0]));
                    TalkNode _TalkNode = new TalkNode();
                    _TalkNode.m_iTalkID = int.Parse(temp[1]);
                    _TalkNode.m_strMsg = temp[2].Replace("<br>", "\n");
                    _TalkNode.m_strAudioName = temp[3];
                    _TalkNode.m_strEffect = temp[4];
                    _TalkNode.m_strMiddleIcon = temp[5];
                    _TalkNode.m_iTalkPlace = int.Parse(temp[6]);
                    _TalkNode.m_strHeadImageList.Add(temp[7]);
                    _TalkNode.m_strHeadImageList.Add(temp[8]);
                    _TalkNode.m_strHeadImageList.Add(temp[9]);
                    _TalkNode.m_iEndType = int.Parse(temp[10]);
                    _TalkNode.m_iEndValue = int.Parse(temp[11]);
                    _TalkNode.m_iCheckType = int.Parse(temp[12]);
                    _TalkNode.m_iItemID = int.Parse(temp[13]);
                    _TalkNode.m_iCheckValue = int.Parse(temp[14]);
                    _TalkNode.m_iCheckMode = int.Parse(temp[15]);
                    _TalkNode.m_iSuccessTalk = int.Parse(temp[16]);
                    _TalkNode.m_iFailTalk = int.Parse(temp[17]);
                    _TalkNode.m_iEndReward = int.Parse(temp[18]);
                    _TalkNode.m_iAllEndTalk = int.Parse(temp[19]);
                    _TalkNode.m_iBtnAmount = int.Parse(temp[20]);

                    _TalkNode.m_strBtnMsgList.Add(temp[21]);
                    _TalkNode.m_iBtnEventTypeList.Add(int.Parse(temp[22]));
                    _TalkNode.m_iBtnTalkList.Add(int.Parse(temp[23]));

                    _TalkNode.m_strBtnMsgList.Add(temp[24]);
                    _TalkNode.m_iBtnEventTypeList.Add(int.Parse(temp[25]));
                    _TalkNode.m_iBtnTalkList.Add(int.Parse(temp[26]));

                    _TalkNode.m_strBtnMsgList.Add(temp[27]);
                    _TalkNode.m_iBtnEventTypeList.Add(int.Parse(temp[28]));
                    _TalkNode.m_iBtnTalkList.Add(int.Parse(temp[29]));

                    _TalkNode.m_strBtnMsgList.Add(temp[30]);
                    _TalkNode.m_iBtnEventTypeList.Add(int.Parse(temp[31]));
                    _TalkNode.m_iBtnTalkList.Add(int.Parse(temp[32]));

                    // Nodes keep file order within a group, so talk order follows row order.
                    _TalkGroupNode.m_TalkNodeList.Add(_TalkNode);

                    // The group is appended once per row, even when it is already in the list. A
                    // group with three rows appears three times as the same object, so Count is
                    // not the number of groups. Lookups still return that one object.
                    this.m_TalkGroupNodeList.Add(_TalkGroupNode);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + each);
                }
            }
        }

        /// <summary>
        /// 檢查Group資料是否存
        /// </summary>
        /// <param name="iGroupID">群組編號</param>
        /// <returns></returns>
        public TalkGroupNode CheckTalkGroupNode(int iGroupID)
        {
            // Returns the first group with this ID. Otherwise it returns a new group that is not
            // added to the list; only LoadFile adds it.
            for (int i = 0; i < this.m_TalkGroupNodeList.Count; i++)
            {
                if (this.m_TalkGroupNodeList[i].m_iGroupID == iGroupID)
                {
                    return this.m_TalkGroupNodeList[i];
                }
            }

            return new TalkGroupNode() { m_iGroupID = iGroupID };
        }


        #endregion

        #region -- 取得物件 --

        public TalkGroupNode GetTalkGroupNode(int iGroupID)
        {
            // Logs an error and returns null when no group has this ID, so callers must check for
            // null.
            for (int i = 0; i < this.m_TalkGroupNodeList.Count; i++)
            {
                if (this.m_TalkGroupNodeList[i].m_iGroupID == iGroupID)
                {
                    return this.m_TalkGroupNodeList[i];
                }
            }
            Debug.LogError("抓不到對話資料 " + iGroupID);
            return null;
        }

        #endregion
    }
}
