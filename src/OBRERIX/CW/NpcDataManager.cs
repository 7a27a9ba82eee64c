/*
 * Builds NPC records from a 37-column tab-separated table, loading the CN-suffixed table when the
 * word style setting is zh-cn. Each row becomes an NpcDataNode filed under an
 * IndividualityGroupNode keyed by column 1, with groups kept in first-seen order. Several columns
 * pack lists, either as comma lists or as parenthesised pairs joined by '*', and a lone 0 means
 * empty. ReLoadData clears and rebuilds everything. The ID lookups scan every group and return the
 * first match in group order, then file order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

namespace OBRERIX.CW
{
    /// <summary>
    /// One (ID, talk) pair from column 24. Unlike the other pair lists, a pair whose first value is
    /// 0 is kept.
    /// </summary>
    public class GiftItemNode : object
    {
        public int m_iID;
        public int m_iTalk;
    }

    /// <summary>
    /// One (skill, round) pair from column 17. Pairs whose skill is 0 are skipped.
    /// </summary>
    public class NpcSkillNode : object
    {
        public int m_iSkillID;
        public int m_iOpenRound;
    }
	
	/// <summary>
	/// One (item, round) pair from column 22. Pairs whose item is 0 are skipped.
	/// </summary>
	public class SpecialCarryNode : object
    {
        public int m_iItemID;
        public int m_iOpenRound;
    }

    /// <summary>
    /// One (condition, value) pair from column 28. Pairs whose condition is 0 are skipped.
    /// </summary>
    public class SpecialShowNode : object
    {
        public int m_iCondition;
        public int m_iValue;
    }

    /// <summary>
    /// One (condition, value) pair from column 29. Pairs whose condition is 0 are skipped.
    /// </summary>
    public class SpecialHideNode : object
    {
        public int m_iCondition;
        public int m_iValue;
    }

    /// <summary>
    /// Holds one NPC row. The constructor creates every list, so a list column of 0 leaves an empty
    /// list rather than null.
    /// </summary>
    public class NpcDataNode : object
    {
        public int m_iNpcID;
        public int m_iIndividuality; //個性
        public string m_strName; //姓名
        public int m_iHP; //血量
        public int m_iMp; //魔力
        public int m_iAtk; //攻擊力
        public int m_iDef; //防禦力
        public float m_fViolentProbability; //暈眩機率
        public float m_fViolentMagnification; //暈眩傷害倍率
        public float m_fDodge; //迴避率
        public float m_fHit; //命中率
        public float m_fSpeed; //速度
        public float m_fResistance1; //抗性 啊哈 1
        public float m_fResistance2; //抗性 嘩啦 2
        public float m_fResistance3; //抗性 唉咿 3
        public float m_fResistance4; //抗性 嘩啦 4
        public float m_fResistance5; //抗性 呼唔 5
        public int m_iLvCoefficient; //攻防command成長倍率

        public List<NpcSkillNode> m_SkillList = null; //技能

        public int m_iWeaponry; //武器
        public int m_iArmor; //防具
        public int m_iItem; //道具

        /// <summary>
        /// Filled from column 21 with no zero check, so a 0 there gives a list holding one 0.
        /// </summary>
        public List<int> m_CarryItemList = null;//背包物品

        public List<SpecialCarryNode> m_SpecialCarryList = null;

        public List<int> m_iDrinkTalkList = null;//飲料對白

        public List<GiftItemNode> m_GiftIDList = null;//送對禮物ID對話

        public string m_strNarrative;//旁白

        /// <summary>
        /// Column 26 as raw strings. A 0 there gives a list holding the string "0".
        /// </summary>
        public List<string> m_VoiceList = null;//語音

        public string m_strPlace;//地點

        public List<SpecialShowNode> m_SpecialShowList = null;//特殊顯示條件

        public List<SpecialHideNode> m_SpecialHideList = null;//特殊隱藏條件

        public int m_iUIShow;//UI顯示

        public string m_strAtkEffect; //攻擊效果
        public string m_strHitEffect;//命中效果
        public string m_strBattle; //出現戰場
        /// <summary>
        /// Column 34 with 0 entries dropped, while m_strAtkAudio below is column 35 kept whole.
        /// </summary>
        public List<string> m_AtkAudioList = null;//攻擊音效
        public string m_strAtkAudio; //攻擊音效
        public List<string> m_DodgeAudioList = null;//閃避音效

        // an explicit default constructor  
        public NpcDataNode()
        {
            this.m_SkillList = new List<NpcSkillNode>();
            this.m_CarryItemList = new List<int>();
            this.m_SpecialCarryList = new List<SpecialCarryNode>();
            this.m_GiftIDList = new List<GiftItemNode>();
            this.m_iDrinkTalkList = new List<int>();
            this.m_VoiceList = new List<string>();
            this.m_SpecialShowList = new List<SpecialShowNode>();
            this.m_SpecialHideList = new List<SpecialHideNode>();
            this.m_AtkAudioList = new List<string>();
            this.m_DodgeAudioList = new List<string>();
        }
    }

    public class IndividualityGroupNode : object
    {
        public int m_iIndividuality = 0;
        public List<NpcDataNode> m_NpcDataNodeList = null;

        // an explicit default constructor  
        public IndividualityGroupNode()
        {
            this.m_NpcDataNodeList = new List<NpcDataNode>();
        }
    }

    public class NpcDataManager : object
    {
        /// <summary>
        /// Searched linearly by the lookups below. It is public, so callers can also walk every NPC
        /// directly.
        /// </summary>
        public List<IndividualityGroupNode> m_IndividualityGroupNodeList = null;// <iIndividuality, data>        

        // get my instance of the class
        public static NpcDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static NpcDataManager()
        {
        }

        // an explicit default constructor  
        public NpcDataManager()
        {
            this.m_IndividualityGroupNodeList = new List<IndividualityGroupNode>();
   
            LoadFile("NpcData");
        }

        public void ReLoadData()
        {
            LoadFile("NpcData");
        }

        private void LoadFile(string assetName)
        {
            // Cleared first, so after a reload with a missing file no NPC is found and
            // GetNpcIndividuality returns 4 for every ID.
            this.m_IndividualityGroupNodeList.Clear();

            //判斷文字是否為中文
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                assetName = assetName + "CN";
            }

            string[] rowData = Game.ExtractTextFile(assetName);
            if (rowData == null)
            {
                return;
            }

            foreach (string cur in rowData)
            {
                // Skips blank and '#' lines. A row with fewer than 37 columns throws at the first
                // missing index and is logged and dropped.
                if (string.IsNullOrEmpty(cur)) continue;
                if (cur[0] == '#') continue;

                try
                {
                    string[] BaseData = cur.Split('\t');
                    // The group is fetched or created before parsing, so a row that fails later
                    // can leave an empty group.
                    IndividualityGroupNode currentGroup = CheckIndividualityGroupNode(int.Parse(BaseData[1]));
                    NpcDataNode newNode = new NpcDataNode();

                    newNode.m_iNpcID = int.Parse(BaseData[0]);
                    newNode.m_iIndividuality = int.Parse(BaseData[1]);
                    // The name comes from GetWord(1, NPC ID), not from any column of the row.
                    newNode.m_strName = Game.StringData.GetWord(1, int.Parse(BaseData[0]));
                    newNode.m_iHP = int.Parse(BaseData[2]);
                    newNode.m_iMp = int.Parse(BaseData[3]);
                    newNode.m_iAtk = int.Parse(BaseData[4]);
                    newNode.m_iDef = int.Parse(BaseData[5]);
                    // The invariant culture makes '.' the decimal point on every device locale, so
                    // a value such as 0.25 reads the same everywhere.
                    newNode.m_fViolentProbability = float.Parse(BaseData[6], CultureInfo.InvariantCulture);
                    newNode.m_fViolentMagnification = float.Parse(BaseData[7], CultureInfo.InvariantCulture);
                    newNode.m_fDodge = float.Parse(BaseData[8], CultureInfo.InvariantCulture);
                    newNode.m_fHit = float.Parse(BaseData[9], CultureInfo.InvariantCulture);
                    newNode.m_fSpeed = float.Parse(BaseData[10], CultureInfo.InvariantCulture);
                    newNode.m_fResistance1 = float.Parse(BaseData[11], CultureInfo.InvariantCulture);
                    newNode.m_fResistance2 = float.Parse(BaseData[12], CultureInfo.InvariantCulture);
                    newNode.m_fResistance3 = float.Parse(BaseData[13], CultureInfo.InvariantCulture);
                    newNode.m_fResistance4 = float.Parse(BaseData[14], CultureInfo.InvariantCulture);
                    newNode.m_fResistance5 = float.Parse(BaseData[15], CultureInfo.InvariantCulture);
                    newNode.m_iLvCoefficient = int.Parse(BaseData[16]);

                    // Worked example: "(10,3)*(15,2)" becomes "(10,3*15,2)" after Replace, then
                    // "10,3*15,2" after Substring. Splitting on '*' gives "10,3" and "15,2", which
                    // yield skill 10 opening at round 3 and skill 15 opening at round 2.
                    if (!BaseData[17].Equals("0"))
                    {
                        //1*(10,3)*(15,2)*(20,1)*(25,0)*(30,0)*(35,0)*(40,0)*(45,0)
                        string strSkilllist = BaseData[17].Replace(")*(", "*");
                        // Substring drops the first and last characters, so a non-0 value must
                        // start with '(' and end with ')'. A value shorter than 2 characters
                        // throws and drops the row.
                        strSkilllist = strSkilllist.Substring(1, strSkilllist.Length - 2);
                        string[] strSkill = strSkilllist.Split('*');

                        for (int i = 0; i < strSkill.Length; ++i)
                        {
                            string[] strSkill_Ele = strSkill[i].Split(',');
                            // Pairs such as (0,0) are skipped here, and their second value is
                            // never read.
                            if (strSkill_Ele[0].Equals("0")) continue;

                            NpcSkillNode skillNode = new NpcSkillNode();
                            skillNode.m_iSkillID = int.Parse(strSkill_Ele[0]);
                            skillNode.m_iOpenRound = int.Parse(strSkill_Ele[1]);
                            newNode.m_SkillList.Add(skillNode);
                        }
                    }

                    newNode.m_iWeaponry = int.Parse(BaseData[18]);
                    newNode.m_iArmor = int.Parse(BaseData[19]);
                    newNode.m_iItem = int.Parse(BaseData[20]); 

                    string[] arrayItemlist = BaseData[21].Split(',');
                    for(int i=0; i< arrayItemlist.Length; ++i)
                    {
                        newNode.m_CarryItemList.Add(int.Parse(arrayItemlist[i]));
                    }

                    // Uses the same pair format as column 17. For example, (7,12) yields one
                    // SpecialCarryNode with item 7 opening at round 12.
                    if (!BaseData[22].Equals("0"))
                    {
                        //1*(10,3)*(15,2)*(20,1)*(25,0)*(30,0)*(35,0)*(40,0)*(45,0)
                        string strSpeciallist = BaseData[22].Replace(")*(", "*");
                        strSpeciallist = strSpeciallist.Substring(1, strSpeciallist.Length - 2);
                        string[] strSpecialset = strSpeciallist.Split('*');

                        for (int i = 0; i < strSpecialset.Length; ++i)
                        {
                            string[] strSpecial_Ele = strSpecialset[i].Split(',');
                            if (strSpecial_Ele[0].Equals("0")) continue;

                            SpecialCarryNode specialNode = new SpecialCarryNode();
                            specialNode.m_iItemID = int.Parse(strSpecial_Ele[0]);
                            specialNode.m_iOpenRound = int.Parse(strSpecial_Ele[1]);
                            newNode.m_SpecialCarryList.Add(specialNode);
                        }
                    }

                    // Column 23 is a plain comma list. For example, 4,9 gives 4 and 9, while a
                    // lone 0 gives an empty list.
                    if (!BaseData[23].Equals("0"))
                    {
                        string[] arrayDrink = BaseData[23].Split(',');
                        for (int i = 0; i < arrayDrink.Length; ++i)
                        {
                            newNode.m_iDrinkTalkList.Add(int.Parse(arrayDrink[i]));
                        }
                    }

                    if (!BaseData[24].Equals("0"))
                    {
                        string strGiftlist = BaseData[24].Replace(")*(", "*");
                        strGiftlist = strGiftlist.Substring(1, strGiftlist.Length - 2);
                        string[] strGift = strGiftlist.Split('*');

                        for (int i = 0; i < strGift.Length; ++i)
                        {
                            // There is no zero check here, and each piece needs a comma, or
                            // strGift_Ele[1] throws and the whole NPC row is dropped.
                            string[] strGift_Ele = strGift[i].Split(',');

                            GiftItemNode giftNode = new GiftItemNode();
                            giftNode.m_iID = int.Parse(strGift_Ele[0]);
                            giftNode.m_iTalk = int.Parse(strGift_Ele[1]);
                            newNode.m_GiftIDList.Add(giftNode);
                        }
                    }

                    // Turns each <br> marker in the text into a line break.
                    newNode.m_strNarrative = BaseData[25].Replace("<br>", "\n");

                    string[] arrayVoice = BaseData[26].Split(',');
                    for (int i = 0; i < arrayVoice.Length; ++i)
                    {                        
                        newNode.m_VoiceList.Add(arrayVoice[i]);
                    }

                    int iPlace = int.Parse(BaseData[27]);
                    // Example: a column value of 2 looks up GetWord(5, 35).
                    newNode.m_strPlace = Game.StringData.GetWord(5, 33 + iPlace);

                    // Show conditions (28) and hide conditions (29) use the same pair format and
                    // skip pairs whose first value is 0.
                    if (!BaseData[28].Equals("0"))
                    {
                        string strShowlist = BaseData[28].Replace(")*(", "*");
                        strShowlist = strShowlist.Substring(1, strShowlist.Length - 2);
                        string[] strShow = strShowlist.Split('*');

                        for (int i = 0; i < strShow.Length; ++i)
                        {
                            string[] strShow_Ele = strShow[i].Split(',');
                            if (strShow_Ele[0].Equals("0")) continue;

                            SpecialShowNode specialNode = new SpecialShowNode();
                            specialNode.m_iCondition = int.Parse(strShow_Ele[0]);
                            specialNode.m_iValue = int.Parse(strShow_Ele[1]);
                            newNode.m_SpecialShowList.Add(specialNode);
                        }
                    }

                    if (!BaseData[29].Equals("0"))
                    {
                        string strHidelist = BaseData[29].Replace(")*(", "*");
                        strHidelist = strHidelist.Substring(1, strHidelist.Length - 2);
                        string[] strHide = strHidelist.Split('*');

                        for (int i = 0; i < strHide.Length; ++i)
                        {
                            string[] strHide_Ele = strHide[i].Split(',');
                            if (strHide_Ele[0].Equals("0")) continue;

                            SpecialHideNode specialNode = new SpecialHideNode();
                            specialNode.m_iCondition = int.Parse(strHide_Ele[0]);
                            specialNode.m_iValue = int.Parse(strHide_Ele[1]);
                            newNode.m_SpecialHideList.Add(specialNode);
                        }
                    }
                    
                    //戰鬥頭像顯示('0'不顯示；'1'顯示)
                    newNode.m_iUIShow = int.Parse(BaseData[30]);

                    //近戰動畫類型：file name
                    newNode.m_strAtkEffect = BaseData[31];

                    //受擊效果
                    newNode.m_strHitEffect = BaseData[32];

                    //識別碼 : 出現戰場
                    newNode.m_strBattle = BaseData[33];

                    //音效名稱：UImanager file name
                    string[] arrayAtkAudio = BaseData[34].Split(',');
                    // Entries equal to 0 are dropped, so 0 alone gives an empty list and a,0,b
                    // gives a and b.
                    for (int i = 0; i < arrayAtkAudio.Length; ++i)
                    {
                        if (!arrayAtkAudio[i].Equals("0"))
                        {
                            newNode.m_AtkAudioList.Add(arrayAtkAudio[i]);
                        }
                    }
                    
                    //音效名稱：UImanager file name
                    newNode.m_strAtkAudio = BaseData[35];

                    //閃避音效名稱：UImanager file name
                    string[] arrayDodgeAudio = BaseData[36].Replace("\r", string.Empty).Split(',');
                    // Column 36 is the last one, so any carriage return from the line ending is
                    // removed before splitting. Otherwise the final sound name would keep it, and
                    // a lone 0 would not match "0".
                    for (int i = 0; i < arrayDodgeAudio.Length; ++i)
                    {
                        if (!arrayDodgeAudio[i].Equals("0"))
                        {
                            newNode.m_DodgeAudioList.Add(arrayDodgeAudio[i]);
                        }
                    }

                    // Added only after every column parses, so a failed row never leaves a
                    // half-filled NPC in the group.
                    currentGroup.m_NpcDataNodeList.Add(newNode);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        /// <summary>
        /// Linear find-or-create. New groups go to the end of the list.
        /// </summary>
        public IndividualityGroupNode CheckIndividualityGroupNode(int iIndividuality)
        {
            for (int i = 0; i < this.m_IndividualityGroupNodeList.Count; ++i)
            {
                if (this.m_IndividualityGroupNodeList[i].m_iIndividuality == iIndividuality)
                {
                    return this.m_IndividualityGroupNodeList[i];
                }
            }

            IndividualityGroupNode newNode = new IndividualityGroupNode();
            newNode.m_iIndividuality = iIndividuality;
            this.m_IndividualityGroupNodeList.Add(newNode);

            return newNode;
        }

        /// <summary>
        /// Searches group by group, then NPC by NPC. With duplicate IDs, the NPC in the earlier
        /// group wins even if it came later in the file. Returns null when none match.
        /// </summary>
        public NpcDataNode GetNpcDataNode(int iID)
        {
            for (int i = 0; i < this.m_IndividualityGroupNodeList.Count; ++i)
            {
                for (int j = 0; j < this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList.Count; ++j)
                {
                    if (this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList[j].m_iNpcID == iID)
                    {
                        return this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList[j];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same scan as GetNpcDataNode, but returns string.Empty rather than null when no
        /// NPC matches.
        /// </summary>
        public string GetNpcName(int iID)
        {
            for (int i = 0; i < this.m_IndividualityGroupNodeList.Count; ++i)
            {
                for (int j = 0; j < this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList.Count; ++j)
                {
                    if (this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList[j].m_iNpcID == iID)
                    {
                        return this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList[j].m_strName;
                    }
                }
            }

            return string.Empty;
        }


        /// <summary>
        /// Uses the same scan and returns 4 when no NPC matches, so a caller cannot tell a missing
        /// ID from an NPC whose individuality is 4.
        /// </summary>
        public int GetNpcIndividuality(int iID)
        {
            for (int i = 0; i < this.m_IndividualityGroupNodeList.Count; ++i)
            {
                for (int j = 0; j < this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList.Count; ++j)
                {
                    if (this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList[j].m_iNpcID == iID)
                    {
                        return this.m_IndividualityGroupNodeList[i].m_NpcDataNodeList[j].m_iIndividuality;
                    }
                }
            }
            return 4;
        }

        /// <summary>
        /// Built on first use of the type, which runs the load. Later language changes take effect
        /// only through ReLoadData.
        /// </summary>
        static readonly NpcDataManager instance = new NpcDataManager();
    }
}
