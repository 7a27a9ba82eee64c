/*
 * Loads one record per selectable character into a public list when the static singleton is first
 * created, and serves audio clip names from those records. LoadFile parses tab-separated rows. It
 * splits the audio columns on commas and drops each "0" entry, so "0" alone gives an empty list.
 * The getters find a record by ID and return a clip name, or the marker "0" when the record or
 * clip list is missing. Most getters pick a random entry with UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{

    #region -- Class 資料單位 --

    public class UserDataNode
    {
        public int m_iID;
        public int m_iUnlockType;
        public int m_iUnlockvalue;
        public int m_iLvCoefficient;
        public string m_strUnlockExplanation;
        public int m_iGender;
        public string m_strModelName;
        public List<string> m_strHitAudioIDList;
        public List<string> m_strRestraintAudioList;
        public List<string> m_strBattleLoseAudioList;
        public List<string> m_strBattleWinAudioList;
        public string m_strSelectAudio;
        public List<string> m_ViolentAudioList;
        public List<string> m_DodgeAudioList;
        public List<string> m_AtkAudioList;

        public UserDataNode()
        {
            this.m_strHitAudioIDList = new List<string>();
            this.m_strRestraintAudioList = new List<string>();
            this.m_strBattleLoseAudioList = new List<string>();
            this.m_strBattleWinAudioList = new List<string>();
            this.m_ViolentAudioList = new List<string>();
            this.m_DodgeAudioList = new List<string>();
            this.m_AtkAudioList = new List<string>();
        }
    }

    #endregion

    public class UserDataManager
    {
        #region -- 資料宣告 --

        public List<UserDataNode> m_UserDataNodeList;


        #endregion

        #region -- 單例模式 --

        /// <summary>
        /// This loader never clears the list and no reload method exists, so the file is read once
        /// for the life of the singleton.
        /// </summary>
        private static readonly UserDataManager instance = new UserDataManager();

        public UserDataManager()
        {
            this.m_UserDataNodeList = new List<UserDataNode>();

            this.LoadFile("UserData");
        }

        public static UserDataManager Singleton
        {
            get
            {
                return UserDataManager.instance;
            }
        }

        #endregion

        #region -- 讀取檔案 --

        private void LoadFile(string assetName)
        {
            // No language suffix is added here; the same asset is read for every word style.
            string[] txtFile = Game.ExtractTextFile(assetName);
            if (txtFile == null) return;

            foreach (var each in txtFile)
            {
                if (string.IsNullOrEmpty(each)) continue;
                if (each[0] == '#') continue;
                try
                {
                    // Each row needs 14 columns. They are ID, unlock type, unlock value, unlock
                    // text, gender and model name, then four comma-separated audio lists, the
                    // select clip and three more lists. A short row throws and is logged and
                    // skipped.
                    string[] temp = each.Split("\t"[0]);

                    UserDataNode _UserDataNode = new UserDataNode();
                    _UserDataNode.m_iID = int.Parse(temp[0]);
                    _UserDataNode.m_iUnlockType = int.Parse(temp[1]);
                    _UserDataNode.m_iUnlockvalue = int.Parse(temp[2]);
                    _UserDataNode.m_strUnlockExplanation = temp[3];
                    _UserDataNode.m_iGender = int.Parse(temp[4]);
                    _UserDataNode.m_strModelName = temp[5];

                    string[] temp1 = temp[6].Split(","[0]);
                    for (int i = 0; i < temp1.Length; i++)
                    {
                        // For example "a,0,b" gives [a, b] and "0" gives an empty list. An empty
                        // piece from "a,,b" is kept as an empty string.
                        if (!temp1[i].Equals("0")) _UserDataNode.m_strHitAudioIDList.Add(temp1[i]);
                    }

                    string[] temp2 = temp[7].Split(","[0]);
                    for (int i = 0; i < temp2.Length; i++)
                    {
                        if (!temp2[i].Equals("0")) _UserDataNode.m_strRestraintAudioList.Add(temp2[i]);
                    }

                    string[] temp3 = temp[8].Split(","[0]);
                    for (int i = 0; i < temp3.Length; i++)
                    {
                        if (!temp3[i].Equals("0")) _UserDataNode.m_strBattleLoseAudioList.Add(temp3[i]);
                    }
                    string[] temp4 = temp[9].Split(","[0]);
                    for (int i = 0; i < temp4.Length; i++)
                    {
                        if (!temp4[i].Equals("0")) _UserDataNode.m_strBattleWinAudioList.Add(temp4[i]);
                    }

                    _UserDataNode.m_strSelectAudio = temp[10];

                    string[] temp5 = temp[11].Split(","[0]);
                    for (int i = 0; i < temp5.Length; i++)
                    {
                        if (!temp5[i].Equals("0"))
                            _UserDataNode.m_ViolentAudioList.Add(temp5[i]);
                    }

                    string[] temp6 = temp[12].Split(","[0]);
                    for (int i = 0; i < temp6.Length; i++)
                    {
                        if (!temp6[i].Equals("0"))
                            _UserDataNode.m_DodgeAudioList.Add(temp6[i]);
                    }

                    // Only the last column can carry the line's trailing '\r', so it is stripped
                    // before splitting, otherwise the last clip name would end with it.
                    string[] temp7 = temp[13].Replace("\r", string.Empty).Split(","[0]);
                    for (int i = 0; i < temp7.Length; i++)
                    {
                        if (!temp7[i].Equals("0"))
                            _UserDataNode.m_AtkAudioList.Add(temp7[i]);
                    }


                    // A row is added only after every column parses. IDs are not checked for
                    // duplicates, and lookups use the first match.
                    this.m_UserDataNodeList.Add(_UserDataNode);
                }
                catch (Exception)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + each);
                }
            }
        }

        #endregion

        #region -- 取得數據 --

        public List<string> GetHitAudioIDList( int iIndex )
        {
            // Returns the stored list itself, not a copy, so changes made by the caller alter the
            // loaded data. Returns null for an unknown ID.
            for (int i = 0; i < this.m_UserDataNodeList.Count; i++)
            {
                if (this.m_UserDataNodeList[i].m_iID == iIndex)
                {
                    return this.m_UserDataNodeList[i].m_strHitAudioIDList;
                }
            }

            return null;
        
        }

        public string GetRestraintAudio(int iPlayerIndex, int iRestraint)
        {
            // Unlike the other getters, this one is not random. iRestraint must be between 0 and
            // Count - 1 of a non-empty list; an index outside that range throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < this.m_UserDataNodeList.Count; i++)
            {
                if (this.m_UserDataNodeList[i].m_iID == iPlayerIndex)
                {
                    if (this.m_UserDataNodeList[i].m_strRestraintAudioList.Count == 0)
                        return "0";
                    return this.m_UserDataNodeList[i].m_strRestraintAudioList[iRestraint];
                }
            }
            return "0";
        }

        public string GetBattleLoseAudio(int iPlayerIndex)
        {
            for (int i = 0; i < this.m_UserDataNodeList.Count; i++)
            {
                if (this.m_UserDataNodeList[i].m_iID == iPlayerIndex)
                {
                    // An empty list gives "0", the no-clip marker.
                    if (this.m_UserDataNodeList[i].m_strBattleLoseAudioList.Count == 0)
                        return "0";

                    // The integer overload excludes the maximum, so with three clips the index is
                    // 0, 1 or 2, each equally likely.
                    int temp = UnityEngine.Random.Range(0, this.m_UserDataNodeList[i].m_strBattleLoseAudioList.Count);
                    return this.m_UserDataNodeList[i].m_strBattleLoseAudioList[temp];
                }
            }
            return "0";
        }

        public string GetBattleWinAudio(int iPlayerIndex)
        {
            for (int i = 0; i < this.m_UserDataNodeList.Count; i++)
            {
                if (this.m_UserDataNodeList[i].m_iID == iPlayerIndex)
                {
                    if (this.m_UserDataNodeList[i].m_strBattleWinAudioList.Count == 0)
                        return "0";

                    int temp = UnityEngine.Random.Range(0, this.m_UserDataNodeList[i].m_strBattleWinAudioList.Count);
                    return this.m_UserDataNodeList[i].m_strBattleWinAudioList[temp];
                }
            }
            // An unknown player ID also gives "0", so callers cannot tell a missing record from an
            // empty clip list.
            return "0";
        }

        public string GetViolentAudio(int iPlayerIndex)
        {
            for (int i = 0; i < this.m_UserDataNodeList.Count; i++)
            {
                if (this.m_UserDataNodeList[i].m_iID == iPlayerIndex)
                {
                    if (this.m_UserDataNodeList[i].m_ViolentAudioList.Count == 0)
                        return "0";

                    int temp = UnityEngine.Random.Range(0, this.m_UserDataNodeList[i].m_ViolentAudioList.Count);
                    return this.m_UserDataNodeList[i].m_ViolentAudioList[temp];
                }
            }
            return "0";
        }

        public string GetDodgeAudio(int iPlayerIndex)
        {
            for (int i = 0; i < this.m_UserDataNodeList.Count; i++)
            {
                if (this.m_UserDataNodeList[i].m_iID == iPlayerIndex)
                {
                    if (this.m_UserDataNodeList[i].m_DodgeAudioList.Count == 0)
                        return "0";

                    int temp = UnityEngine.Random.Range(0, this.m_UserDataNodeList[i].m_DodgeAudioList.Count);
                    return this.m_UserDataNodeList[i].m_DodgeAudioList[temp];
                }
            }
            return "0";
        }

        public string GetAtkAudio(int iPlayerIndex)
        {
            for (int i = 0; i < this.m_UserDataNodeList.Count; i++)
            {
                if (this.m_UserDataNodeList[i].m_iID == iPlayerIndex)
                {
                    if (this.m_UserDataNodeList[i].m_AtkAudioList.Count == 0)
                        return "0";

                    int temp = UnityEngine.Random.Range(0, this.m_UserDataNodeList[i].m_AtkAudioList.Count);
                    return this.m_UserDataNodeList[i].m_AtkAudioList[temp];
                }
            }
            return "0";
        }

        #endregion

    }
}
