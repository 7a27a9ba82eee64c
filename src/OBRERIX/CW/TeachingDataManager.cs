/*
 * Loads tutorial pages into numbered groups when the static singleton is first created, and
 * returns a group by its number. LoadFile clears the list, picks the "CN" asset when the word
 * style is "zh-cn", and parses each tab-separated row into one TeachingDataNode.
 * CheckTeachingGroupNode finds or registers the row's group. AddTeachingImage and AddTeachingMsg
 * turn fixed column triples into image and message entries. ReLoadData reruns LoadFile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{

    #region -- Class 資料單位 --

    public class TeachingImageNode
    {
        public string m_strImageName;
        public Vector3 m_ImagePos;
        public Vector3 m_ImageRot;
    }

    public class TeachingMsgNode
    {
        public string m_strMsg;
        public Vector3 m_MsgPos;
        public Vector2 m_MsgSize;
    }

    public class TeachingDataNode
    {
        public string m_strBackgroundName;
        public List<TeachingImageNode> m_TeachingImageNodeList;
        public List<TeachingMsgNode> m_TeachingMsgNodeList;
        public string m_CallUIName;
        public TeachingDataNode()
        {
            m_TeachingImageNodeList = new List<TeachingImageNode>();
            m_TeachingMsgNodeList = new List<TeachingMsgNode>();
        }
    }

    public class TeachingGroupNode
    {
        public int m_iGroup;
        public List<TeachingDataNode> m_TeachingDataList;
        public TeachingGroupNode()
        {
            this.m_TeachingDataList = new List<TeachingDataNode>();
        }
    }

    #endregion

    public class TeachingDataManager
    {
        #region -- 資料宣告 --

        public List<TeachingGroupNode> m_TeachingGroupList;


        #endregion

        #region -- 單例模式 --

        /// <summary>
        /// Building this instance loads the file, which reads GameSetting.m_Instance, so that
        /// setting must exist before first use.
        /// </summary>
        private static readonly TeachingDataManager instance = new TeachingDataManager();

        public TeachingDataManager()
        {
            m_TeachingGroupList = new List<TeachingGroupNode>();

            this.LoadFile("TeachingData");
        }

        public static TeachingDataManager Singleton
        {
            get
            {
                return TeachingDataManager.instance;
            }
        }

        #endregion

        #region -- 重讀TeachingData --

        /// <summary>
        /// 重讀TeachingData
        /// </summary>
        public void ReLoadData()
        {
            this.LoadFile("TeachingData");
        }

        #endregion

        #region -- 讀取檔案 --

        private void LoadFile(string assetName)
        {
            // The list is cleared before the file check, so a missing asset leaves no groups.
            m_TeachingGroupList.Clear();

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
                    // Each row needs 33 columns. They are group and background, then six image
                    // triples from column 2 and four message triples from column 20, then the UI
                    // name in the last column. A short row throws and is logged and skipped.
                    string[] temp = each.Split("\t"[0]);

                    // The group is registered before the row is fully parsed, so a row that later
                    // fails can leave an empty group in the list.
                    TeachingGroupNode _TeachingGroup = CheckTeachingGroupNode(int.Parse(temp[0]));
                    TeachingDataNode _TeachingDataNode = new TeachingDataNode();

                    _TeachingDataNode.m_strBackgroundName = temp[1];

                    // A name of exactly "0" marks an unused slot, and its position and rotation
                    // columns are not read. Any other value, even an empty one, adds an entry.
                    if (!temp[2].Equals("0"))
                    {
                        AddTeachingImage(temp[2], temp[3], temp[4], _TeachingDataNode);
                    }
                    if (!temp[5].Equals("0"))
                    {
                        AddTeachingImage(temp[5], temp[6], temp[7], _TeachingDataNode);
                    }
                    if (!temp[8].Equals("0"))
                    {
                        AddTeachingImage(temp[8], temp[9], temp[10], _TeachingDataNode);
                    }
                    if (!temp[11].Equals("0"))
                    {
                        AddTeachingImage(temp[11], temp[12], temp[13], _TeachingDataNode);
                    }
                    if (!temp[14].Equals("0"))
                    {
                        AddTeachingImage(temp[14], temp[15], temp[16], _TeachingDataNode);
                    }
                    if (!temp[17].Equals("0"))
                    {
                        AddTeachingImage(temp[17], temp[18], temp[19], _TeachingDataNode);
                    }

                    if (!temp[20].Equals("0"))
                    {
                        AddTeachingMsg(temp[20], temp[21], temp[22], _TeachingDataNode);
                    }
                    if (!temp[23].Equals("0"))
                    {
                        AddTeachingMsg(temp[23], temp[24], temp[25], _TeachingDataNode);
                    }
                    if (!temp[26].Equals("0"))
                    {
                        AddTeachingMsg(temp[26], temp[27], temp[28], _TeachingDataNode);
                    }
                    if (!temp[29].Equals("0"))
                    {
                        AddTeachingMsg(temp[29], temp[30], temp[31], _TeachingDataNode);
                    }

                    // Only the last column can carry the line's trailing '\r', so only it is
                    // stripped.
                    _TeachingDataNode.m_CallUIName = temp[32].Replace("\r", string.Empty);

                    // The page joins its group only after every column has parsed, so a failing
                    // row adds no page. Pages keep file order within a group.
                    _TeachingGroup.m_TeachingDataList.Add(_TeachingDataNode);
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
        /// <param name="iGroup">群組編號</param>
        /// <returns></returns>
        private TeachingGroupNode CheckTeachingGroupNode(int iGroup)
        {
            for (int i = 0; i < this.m_TeachingGroupList.Count; i++)
            {
                if (this.m_TeachingGroupList[i].m_iGroup == iGroup)
                {
                    return this.m_TeachingGroupList[i];
                }
            }

            TeachingGroupNode _TeachingGroup = new TeachingGroupNode();
            _TeachingGroup.m_iGroup = iGroup;
            m_TeachingGroupList.Add(_TeachingGroup);

            return _TeachingGroup;
        }

        private void AddTeachingImage(string strImageName, string strPos, string strRot, TeachingDataNode _TeachingDataNode)
        {

            TeachingImageNode _Image = new TeachingImageNode();
            _Image.m_strImageName = strImageName;
            string[] temp = strPos.Split(","[0]);
            // Coordinates are comma-separated integers: "5,-10,0" becomes (5, -10, 0). A decimal
            // such as "1.5" or fewer than three parts throws, and the whole row is dropped.
            _Image.m_ImagePos = new Vector3(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]));

            string[] temp2 = strRot.Split(","[0]);
            _Image.m_ImageRot = new Vector3(int.Parse(temp2[0]), int.Parse(temp2[1]), int.Parse(temp2[2]));
            _TeachingDataNode.m_TeachingImageNodeList.Add(_Image);
        }

        private void AddTeachingMsg(string strMsg, string strPos, string strSize, TeachingDataNode _TeachingDataNode)
        {
            TeachingMsgNode _Msg = new TeachingMsgNode();
            _Msg.m_strMsg = strMsg;
            string[] temp = strPos.Split(","[0]);
            _Msg.m_MsgPos = new Vector3(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]));

            string[] temp2 = strSize.Split(","[0]);
            // The size takes the first two integers, so "300,80" becomes a 300 by 80 Vector2.
            _Msg.m_MsgSize = new Vector2(int.Parse(temp2[0]), int.Parse(temp2[1]));
            _TeachingDataNode.m_TeachingMsgNodeList.Add(_Msg);
        }

        #endregion

        public TeachingGroupNode GetTeachingGroupNode( int iIndex)
        {
            // iIndex is matched against the group number, not a position in the list. Returns null
            // when no group has that number.
            for (int i = 0; i < this.m_TeachingGroupList.Count; i++)
            {
                if ( this.m_TeachingGroupList[i].m_iGroup == iIndex)
                {
                    return this.m_TeachingGroupList[i];
                }
            }

            return null;
        }
    }
}
