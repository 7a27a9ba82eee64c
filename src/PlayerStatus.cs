using System.Collections.Generic;
using System.IO;
using UnityEngine;

using OBRERIX.CW;

/// <summary>
/// The running player's state. It holds every field of SavePlayerDataNode under the same name and
/// type (UISaveLoad copies them one by one), plus the state a save does not keep. m_Instance is
/// made by its static initializer on first use, which the screens reach only after Game.Awake has
/// loaded the tables.
/// </summary>
public class PlayerStatus : SavePlayerDataNode
{
    public static PlayerStatus m_Instance = new PlayerStatus();

    public int m_iOpenWuxiaID;          //目前交談中的NPC
    public int m_iContinuousBattle;     //連續戰鬥次數
    /// <summary>
    /// Exp each attribute level needs: entry L-1 takes level L to L+1 (RoutineExpData kind 1).
    /// </summary>
    public List<int> m_TalentExp;
    /// <summary>
    /// The four save slot titles, slot 0 the autosave.
    /// </summary>
    public List<SaveDataTitleNode> m_SaveDataTitleList;

    // Explicit static constructor to tell C# compiler  
    // not to mark type as beforefieldinit  
    static PlayerStatus()
    {
    }

    public PlayerStatus()
    {
        m_TalentExp = new List<int>();
        RoutineExpNode _RoutineExpNode = Game.RoutineExp.GetRoutineExpNode(1);
        if (_RoutineExpNode != null)
        {
            m_TalentExp.AddRange(_RoutineExpNode.m_iExpList);
        }

        // 讀取存檔標頭, 沒有檔案的欄位是空的標頭
        m_SaveDataTitleList = new List<SaveDataTitleNode>();
        for (int i = 0; i < 4; i++)
        {
            SaveDataTitleNode _SaveDataTitleNode = null;
            string strPath = Application.dataPath + "/Config/SaveData/SaveTitleData" + i.ToString() + ".Save";
            if (File.Exists(strPath))
            {
                StreamReader SaveFileReader = new StreamReader(strPath);
                JsonFx.Json.JsonReader SpawnJsonLoadReader = new JsonFx.Json.JsonReader(SaveFileReader);
                _SaveDataTitleNode = SpawnJsonLoadReader.Deserialize<SaveDataTitleNode>();
                SaveFileReader.Close();
            }
            if (_SaveDataTitleNode == null)
            {
                _SaveDataTitleNode = new SaveDataTitleNode();
                _SaveDataTitleNode.m_bHaveData = false;
            }
            m_SaveDataTitleList.Add(_SaveDataTitleNode);
        }
    }

    #region -- 新遊戲 --
    /// <summary>
    /// Begins a run from the chosen hero. UICreatePlayer has already set the turn, name, battle
    /// type, stats and the five attribute levels, so those are kept. _Carried is the ended save of
    /// a new game+ (null for a fresh game): its attribute exp, seen tutorials and battle strategy go
    /// on into the new run.
    /// </summary>
    public void NewGameStart(UserDataNode _Hero, SavePlayerDataNode _Carried)
    {
        m_iPlayerIndex = _Hero.m_iID;
        m_PlayerIconName = _Hero.m_strModelName;
        m_iPlayerGender = _Hero.m_iGender;

        m_iMoney = 0;
        m_iEssenceExp = 0;
        m_fSmartExp = 0;
        m_fSavvyExp = 0;
        m_fCourageExp = 0;
        m_fDingliExp = 0;
        m_fCharmExp = 0;
        m_bItemTeaching = false;
        m_bWuGongTeaching = false;
        m_bWuxiaTeaching = false;
        m_iBattleStrategy = 0;
        if (_Carried != null)
        {
            m_fSmartExp = _Carried.m_fSmartExp;
            m_fSavvyExp = _Carried.m_fSavvyExp;
            m_fCourageExp = _Carried.m_fCourageExp;
            m_fDingliExp = _Carried.m_fDingliExp;
            m_fCharmExp = _Carried.m_fCharmExp;
            m_bItemTeaching = _Carried.m_bItemTeaching;
            m_bWuGongTeaching = _Carried.m_bWuGongTeaching;
            m_bWuxiaTeaching = _Carried.m_bWuxiaTeaching;
            m_iBattleStrategy = _Carried.m_iBattleStrategy;
        }

        //日曆
        m_iNowRound = 1;
        m_iNpcAddRound = 0;
        m_iMonth = 3;
        m_iDate = 1;
        m_iTenDay = 0;
        m_iDay = 1;
        m_iWeek = 0;
        m_strMonth = string.Empty;
        ClearRoundFlag();

        m_iMainType = -1;
        m_iOpenWuxiaID = 0;
        m_iContinuousBattle = 0;
        m_Weaponry = null;
        m_Armor = null;
        m_Accessories = null;

        m_MissionIDList = new List<int>();
        m_TemporarilyMissionList = new List<int>();
        m_WuGongList = new List<WuGongNode>();
        m_CarryItemList = new List<CarryItemNode>();
        m_TalentList = new List<int>();
        m_EquipWugong = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            m_EquipWugong.Add(0);
        }
        m_FieldList = new List<int>();
        m_Field2List = new List<int>();
        m_StudyDataList = new List<StudyDataNode>();
        m_StoreOneItemList = new List<StoreOneItem>();

        // 每個NPC一份狀態
        m_NpcStatusNodeList = new List<NpcStatusNode>();
        List<int> LastBattleList = new List<int>();
        for (int i = 0; i < Game.NpcData.m_IndividualityGroupNodeList.Count; i++)
        {
            List<NpcDataNode> _NpcDataNodeList = Game.NpcData.m_IndividualityGroupNodeList[i].m_NpcDataNodeList;
            for (int j = 0; j < _NpcDataNodeList.Count; j++)
            {
                NpcStatusNode _NpcStatusNode = NewNpcStatus(_NpcDataNodeList[j]);
                m_NpcStatusNodeList.Add(_NpcStatusNode);
                // 客棧最後一次歷練的對手: 有立繪的劇情人物(ID 1000 以下)
                if (_NpcStatusNode.m_bShowInUI && _NpcStatusNode.m_iID <= 1000)
                {
                    LastBattleList.Add(_NpcStatusNode.m_iID);
                }
            }
        }

        // 隨機取五位不同的對手
        m_LastBattleIDList = new List<int>();
        while (m_LastBattleIDList.Count < 5 && LastBattleList.Count != 0)
        {
            int iIndex = Random.Range(0, LastBattleList.Count);
            m_LastBattleIDList.Add(LastBattleList[iIndex]);
            LastBattleList.RemoveAt(iIndex);
        }

        // 本局的主線與歷練資料
        m_FixedMainData = null;
        m_FreeMainData = null;
        m_AdventurePlace1 = null;
        m_AdventurePlace2 = null;
        m_AdventurePlace3 = null;
        m_AdventurePlace4 = null;
        CheckMainAndAdventure();

        // 第一回合開啟的NPC技能與物品
        CheckRoundToNpcStatus();
    }

    private NpcStatusNode NewNpcStatus(NpcDataNode _NpcDataNode)
    {
        NpcStatusNode _NpcStatusNode = new NpcStatusNode();
        _NpcStatusNode.m_iID = _NpcDataNode.m_iNpcID;
        _NpcStatusNode.m_bShowInUI = _NpcDataNode.m_iUIShow == 1;
        _NpcStatusNode.m_iHp = _NpcDataNode.m_iHP;
        _NpcStatusNode.m_iMp = _NpcDataNode.m_iMp;
        _NpcStatusNode.m_iAtk = _NpcDataNode.m_iAtk;
        _NpcStatusNode.m_iDef = _NpcDataNode.m_iDef;
        _NpcStatusNode.m_fViolentProbability = _NpcDataNode.m_fViolentProbability;
        _NpcStatusNode.m_fViolentMagnification = _NpcDataNode.m_fViolentMagnification;
        _NpcStatusNode.m_fDodge = _NpcDataNode.m_fDodge;
        _NpcStatusNode.m_fHit = _NpcDataNode.m_fHit;
        _NpcStatusNode.m_fSpeed = _NpcDataNode.m_fSpeed;
        _NpcStatusNode.m_fResistance1 = _NpcDataNode.m_fResistance1;
        _NpcStatusNode.m_fResistance2 = _NpcDataNode.m_fResistance2;
        _NpcStatusNode.m_fResistance3 = _NpcDataNode.m_fResistance3;
        _NpcStatusNode.m_fResistance4 = _NpcDataNode.m_fResistance4;
        _NpcStatusNode.m_fResistance5 = _NpcDataNode.m_fResistance5;
        _NpcStatusNode.m_iWeaponry = _NpcDataNode.m_iWeaponry;
        _NpcStatusNode.m_iArmor = _NpcDataNode.m_iArmor;
        _NpcStatusNode.m_iItem = _NpcDataNode.m_iItem;
        _NpcStatusNode.m_iNowFeeling = 0;
        _NpcStatusNode.m_iFeelingLv = 1;
        for (int i = 0; i < _NpcDataNode.m_CarryItemList.Count; i++)
        {
            // 0 = 沒有物品
            if (_NpcDataNode.m_CarryItemList[i] != 0)
            {
                _NpcStatusNode.m_CarryItemList.Add(_NpcDataNode.m_CarryItemList[i]);
            }
        }
        for (int i = 0; i < _NpcDataNode.m_GiftIDList.Count; i++)
        {
            _NpcStatusNode.m_GiftIDList.Add(_NpcDataNode.m_GiftIDList[i].m_iID);
        }
        return _NpcStatusNode;
    }
    #endregion

    #region -- 數值 --
    /// <summary>
    /// 1 money (a gain times talent 32's value1, rounded as UIMap's reward card shows it), 2
    /// essence exp, 3 to 7 the exp of smart, savvy, courage, dingli and charm, 22 learn the martial
    /// art of that KofuData id, 23 add the talent, 25 add one of that item, 26 add the mission.
    /// Negative values spend.
    /// </summary>
    public void AddPlayerValue(int iType, float fValue)
    {
        int iID = (int)fValue;
        if (iType == 1)
        {
            m_iMoney += iID > 0 && CheckTalent(32) ? (int)(fValue * Game.TalentData.GetTalentDataNode(32).m_fValue1 + 0.5f) : iID;
        }
        else if (iType == 2)
        {
            m_iEssenceExp += iID;
        }
        else if (iType == 3)
        {
            AddTalentExp(ref m_iSmart, ref m_fSmartExp, fValue);
        }
        else if (iType == 4)
        {
            AddTalentExp(ref m_iSavvy, ref m_fSavvyExp, fValue);
        }
        else if (iType == 5)
        {
            AddTalentExp(ref m_iCourage, ref m_fCourageExp, fValue);
        }
        else if (iType == 6)
        {
            AddTalentExp(ref m_iDingli, ref m_fDingliExp, fValue);
        }
        else if (iType == 7)
        {
            AddTalentExp(ref m_iCharm, ref m_fCharmExp, fValue);
        }
        else if (iType == 22)
        {
            AddWuGong(iID);
        }
        else if (iType == 23)
        {
            if (!m_TalentList.Contains(iID))
            {
                // 穿著的武器與防具以新的天賦(12、13)重算, 卸下時扣回的才與加上的相同
                SetEquipValue(m_Weaponry, -1);
                SetEquipValue(m_Armor, -1);
                m_TalentList.Add(iID);
                SetEquipValue(m_Weaponry, 1);
                SetEquipValue(m_Armor, 1);
            }
        }
        else if (iType == 25)
        {
            AddItem(iID);
        }
        else if (iType == 26)
        {
            AddMission(iID);
        }
    }

    /// <summary>
    /// The level rises each time the exp reaches m_TalentExp[level-1], keeping the rest, up to 5.
    /// </summary>
    private void AddTalentExp(ref int iLv, ref float fExp, float fValue)
    {
        fExp += fValue;
        while (iLv < 5 && iLv - 1 < m_TalentExp.Count && fExp >= m_TalentExp[iLv - 1])
        {
            fExp -= m_TalentExp[iLv - 1];
            iLv++;
        }
    }

    /// <summary>
    /// A field mission (a BattleMissionData row on field map 4 or 5) first waits in that field's
    /// list; UIMap gives it again when the field's boss falls, and then it is held. Any other
    /// mission is held at once. Mission 0 is none (a MainData event without a mission).
    /// </summary>
    private void AddMission(int iID)
    {
        if (iID == 0 || m_MissionIDList.Contains(iID))
        {
            return;
        }
        BattleMissionNode _BattleMissionNode = Game.BattleMissionData.GetBattleMissionNode(iID);
        if (_BattleMissionNode != null && (_BattleMissionNode.m_iMapID == 4 || _BattleMissionNode.m_iMapID == 5))
        {
            List<int> FieldList = _BattleMissionNode.m_iMapID == 4 ? m_FieldList : m_Field2List;
            if (!FieldList.Contains(iID))
            {
                FieldList.Add(iID);
                return;
            }
        }
        m_MissionIDList.Add(iID);
    }

    public bool CheckTalent(int iID)
    {
        return m_TalentList.Contains(iID);
    }

    public bool CheckMissionID(int iID)
    {
        return m_MissionIDList.Contains(iID);
    }
    #endregion

    #region -- 物品 --
    private CarryItemNode GetCarryItem(int iID)
    {
        for (int i = 0; i < m_CarryItemList.Count; i++)
        {
            if (m_CarryItemList[i].m_iID == iID)
            {
                return m_CarryItemList[i];
            }
        }
        return null;
    }

    private void AddItem(int iID)
    {
        CarryItemNode _CarryItemNode = GetCarryItem(iID);
        if (_CarryItemNode == null)
        {
            _CarryItemNode = new CarryItemNode();
            _CarryItemNode.m_iID = iID;
            m_CarryItemList.Add(_CarryItemNode);
        }
        _CarryItemNode.m_iAmount++;

        // 書本帶著研讀紀錄
        if (Game.ReadingData.GetBookNode(iID) != null)
        {
            GetStudyDataNode(iID);
        }
    }

    public bool CheckItem(int iID)
    {
        CarryItemNode _CarryItemNode = GetCarryItem(iID);
        return _CarryItemNode != null && _CarryItemNode.m_iAmount > 0;
    }

    /// <summary>
    /// One fewer; when none is left the entry goes.
    /// </summary>
    public void LessItem(int iID)
    {
        CarryItemNode _CarryItemNode = GetCarryItem(iID);
        if (_CarryItemNode == null)
        {
            return;
        }
        _CarryItemNode.m_iAmount--;
        if (_CarryItemNode.m_iAmount <= 0)
        {
            m_CarryItemList.Remove(_CarryItemNode);
        }
    }

    /// <summary>
    /// iSlot 0 weapon, 1 armour, 2 accessory. The item leaves the carried items for the slot, the
    /// one it replaces goes back, and the stats follow.
    /// </summary>
    public void Equipment(int iSlot, CarryItemNode _CarryItemNode)
    {
        ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(_CarryItemNode.m_iID);
        RemoveEquip(iSlot, true);
        LessItem(_ItemDataNode.m_iID);
        SetEquip(iSlot, _ItemDataNode);
        SetEquipValue(_ItemDataNode, 1);
    }

    /// <summary>
    /// Empties the slot and takes the item's effects off the stats; bBack true puts the item back
    /// among the carried items, false loses it.
    /// </summary>
    public void RemoveEquip(int iSlot, bool bBack)
    {
        ItemDataNode _ItemDataNode = GetEquip(iSlot);
        if (_ItemDataNode == null)
        {
            return;
        }
        SetEquipValue(_ItemDataNode, -1);
        SetEquip(iSlot, null);
        if (bBack)
        {
            AddItem(_ItemDataNode.m_iID);
        }
    }

    private ItemDataNode GetEquip(int iSlot)
    {
        if (iSlot == 0)
        {
            return m_Weaponry;
        }
        if (iSlot == 1)
        {
            return m_Armor;
        }
        return m_Accessories;
    }

    private void SetEquip(int iSlot, ItemDataNode _ItemDataNode)
    {
        if (iSlot == 0)
        {
            m_Weaponry = _ItemDataNode;
        }
        else if (iSlot == 1)
        {
            m_Armor = _ItemDataNode;
        }
        else
        {
            m_Accessories = _ItemDataNode;
        }
    }

    /// <summary>
    /// Adds (fSign 1) or takes off (fSign -1) an item's effects, counted as UIStatus's tooltip and
    /// comparison count them: kind 0 gives nothing, nor do HP or MP values of a restore item;
    /// talents 12 and 13 scale a weapon's attack and an armour's defence.
    /// </summary>
    private void SetEquipValue(ItemDataNode _ItemDataNode, float fSign)
    {
        if (_ItemDataNode == null || _ItemDataNode.m_iKind == 0)
        {
            return;
        }
        for (int i = 0; i < _ItemDataNode.m_UtilityList.Count; i++)
        {
            UtilityNode _UtilityNode = _ItemDataNode.m_UtilityList[i];
            if (_UtilityNode.m_fValue == 0)
            {
                continue;
            }
            if ((_UtilityNode.m_iType == 0 && _ItemDataNode.m_iHpRestore == 1) || (_UtilityNode.m_iType == 1 && _ItemDataNode.m_iMpRestore == 1))
            {
                continue;
            }
            float fValue = _UtilityNode.m_fValue;
            if (_ItemDataNode.m_iKind == 2 && _UtilityNode.m_iType == 2 && CheckTalent(12))
            {
                fValue *= Game.TalentData.GetTalentDataNode(12).m_fValue1;
            }
            if (_ItemDataNode.m_iKind == 3 && _UtilityNode.m_iType == 3 && CheckTalent(13))
            {
                fValue *= Game.TalentData.GetTalentDataNode(13).m_fValue1;
            }
            AddStatusValue(_UtilityNode.m_iType, fValue * fSign);
        }
    }

    /// <summary>
    /// Utility type numbering of UIStatus: 0 HP, 1 MP, 2 Atk, 3 Def, 4 violent probability, 5
    /// violent magnification, 6 dodge, 7 hit, 8 speed, 9 to 13 resistance 1 to 5. Other types change
    /// nothing.
    /// </summary>
    private void AddStatusValue(int iType, float fValue)
    {
        if (iType == 0)
        {
            m_iHp += (int)fValue;
        }
        else if (iType == 1)
        {
            m_iMp += (int)fValue;
        }
        else if (iType == 2)
        {
            m_iAtk += (int)fValue;
        }
        else if (iType == 3)
        {
            m_iDef += (int)fValue;
        }
        else if (iType == 4)
        {
            m_fViolentProbability += fValue;
        }
        else if (iType == 5)
        {
            m_fViolentMagnification += fValue;
        }
        else if (iType == 6)
        {
            m_fDodge += fValue;
        }
        else if (iType == 7)
        {
            m_fHit += fValue;
        }
        else if (iType == 8)
        {
            m_fSpeed += fValue;
        }
        else if (iType == 9)
        {
            m_fResistance1 += fValue;
        }
        else if (iType == 10)
        {
            m_fResistance2 += fValue;
        }
        else if (iType == 11)
        {
            m_fResistance3 += fValue;
        }
        else if (iType == 12)
        {
            m_fResistance4 += fValue;
        }
        else if (iType == 13)
        {
            m_fResistance5 += fValue;
        }
    }

    /// <summary>
    /// The same utility types added to an NPC's stats.
    /// </summary>
    private void AddNpcStatusValue(NpcStatusNode _NpcStatusNode, int iType, float fValue)
    {
        if (iType == 0)
        {
            _NpcStatusNode.m_iHp += (int)fValue;
        }
        else if (iType == 1)
        {
            _NpcStatusNode.m_iMp += (int)fValue;
        }
        else if (iType == 2)
        {
            _NpcStatusNode.m_iAtk += (int)fValue;
        }
        else if (iType == 3)
        {
            _NpcStatusNode.m_iDef += (int)fValue;
        }
        else if (iType == 4)
        {
            _NpcStatusNode.m_fViolentProbability += fValue;
        }
        else if (iType == 5)
        {
            _NpcStatusNode.m_fViolentMagnification += fValue;
        }
        else if (iType == 6)
        {
            _NpcStatusNode.m_fDodge += fValue;
        }
        else if (iType == 7)
        {
            _NpcStatusNode.m_fHit += fValue;
        }
        else if (iType == 8)
        {
            _NpcStatusNode.m_fSpeed += fValue;
        }
        else if (iType == 9)
        {
            _NpcStatusNode.m_fResistance1 += fValue;
        }
        else if (iType == 10)
        {
            _NpcStatusNode.m_fResistance2 += fValue;
        }
        else if (iType == 11)
        {
            _NpcStatusNode.m_fResistance3 += fValue;
        }
        else if (iType == 12)
        {
            _NpcStatusNode.m_fResistance4 += fValue;
        }
        else if (iType == 13)
        {
            _NpcStatusNode.m_fResistance5 += fValue;
        }
    }
    #endregion

    #region -- 研讀 --
    /// <summary>
    /// The study record of a book; one is made (maximum from ReadingData) when it has none yet.
    /// </summary>
    public StudyDataNode GetStudyDataNode(int iBookID)
    {
        for (int i = 0; i < m_StudyDataList.Count; i++)
        {
            if (m_StudyDataList[i].m_iBookID == iBookID)
            {
                return m_StudyDataList[i];
            }
        }
        StudyDataNode _StudyDataNode = new StudyDataNode();
        _StudyDataNode.m_iBookID = iBookID;
        _StudyDataNode.m_iStudyTime = 0;
        _StudyDataNode.m_iMaxTime = Game.ReadingData.GetReadingTime(iBookID);
        m_StudyDataList.Add(_StudyDataNode);
        return _StudyDataNode;
    }

    public void AddBookStudyTime(int iBookID)
    {
        StudyDataNode _StudyDataNode = GetStudyDataNode(iBookID);
        if (_StudyDataNode.m_iStudyTime < _StudyDataNode.m_iMaxTime)
        {
            _StudyDataNode.m_iStudyTime++;
        }
    }
    #endregion

    #region -- 商店一次性道具 --
    /// <summary>
    /// m_StoreOneItemList keeps, per store, the one-time items already bought there.
    /// </summary>
    private StoreOneItem GetStoreOneItem(int iStoreID)
    {
        for (int i = 0; i < m_StoreOneItemList.Count; i++)
        {
            if (m_StoreOneItemList[i].m_iStoreID == iStoreID)
            {
                return m_StoreOneItemList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True while the one-time item is still offered in that store (not bought there yet).
    /// </summary>
    public bool CheckOneTimeStoreItem(int iStoreID, int iItemID)
    {
        StoreOneItem _StoreOneItem = GetStoreOneItem(iStoreID);
        return _StoreOneItem == null || !_StoreOneItem.m_ItemIDList.Contains(iItemID);
    }

    public void OneTimeStoreItem(int iStoreID, int iItemID)
    {
        StoreOneItem _StoreOneItem = GetStoreOneItem(iStoreID);
        if (_StoreOneItem == null)
        {
            _StoreOneItem = new StoreOneItem();
            _StoreOneItem.m_iStoreID = iStoreID;
            m_StoreOneItemList.Add(_StoreOneItem);
        }
        if (!_StoreOneItem.m_ItemIDList.Contains(iItemID))
        {
            _StoreOneItem.m_ItemIDList.Add(iItemID);
        }
    }
    #endregion

    #region -- 武功 --
    public WuGongNode GetKofu(int iID)
    {
        for (int i = 0; i < m_WuGongList.Count; i++)
        {
            if (m_WuGongList[i].m_iID == iID)
            {
                return m_WuGongList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 0 when the martial art is not learned.
    /// </summary>
    public int GetWuGongLv(int iID)
    {
        WuGongNode _WuGongNode = GetKofu(iID);
        if (_WuGongNode == null)
        {
            return 0;
        }
        return _WuGongNode.m_iLv;
    }

    private void AddWuGong(int iID)
    {
        KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(iID);
        if (_KofuDataNode == null || GetKofu(iID) != null)
        {
            return;
        }
        WuGongNode _WuGongNode = new WuGongNode();
        _WuGongNode.m_iID = iID;
        _WuGongNode.m_iLv = 1;
        _WuGongNode.m_iUseType = _KofuDataNode.m_iUseType;
        _WuGongNode.m_bMoveAtk = _KofuDataNode.m_bMoveAtk;
        _WuGongNode.m_iKofuAttachData = _KofuDataNode.m_iKofuOneEffect;
        _WuGongNode.m_iAttributes = _KofuDataNode.m_iAttributes;
        _WuGongNode.m_iKind = _KofuDataNode.m_iKind;
        SetWuGongLvData(_WuGongNode, _KofuDataNode);
        m_WuGongList.Add(_WuGongNode);
    }

    /// <summary>
    /// MP and hurt of the level (as the NPC skills in UIBattle grow: m_iPromoteHurt percent per
    /// level), and m_iExp, the exp still needed for the next level.
    /// </summary>
    private void SetWuGongLvData(WuGongNode _WuGongNode, KofuDataNode _KofuDataNode)
    {
        int iStep = _WuGongNode.m_iLv - 1;
        _WuGongNode.m_iMp = _KofuDataNode.m_iMpConsume + (int)(_KofuDataNode.m_fMpConsumeLvAdd * iStep);
        _WuGongNode.m_fHurt = (_KofuDataNode.m_iHurt + iStep * _KofuDataNode.m_iPromoteHurt) * 0.01f;
        _WuGongNode.m_iExp = _WuGongNode.m_iLv < 10 ? _KofuDataNode.m_iExpDemand : 0;
    }

    /// <summary>
    /// One level more: the stats gain the KofuAddData growth that KofuData names for the current
    /// level, as UIStatus's level-up panel previews it.
    /// </summary>
    public void WuGongLvUp(int iID)
    {
        WuGongNode _WuGongNode = GetKofu(iID);
        if (_WuGongNode == null || _WuGongNode.m_iLv >= 10)
        {
            return;
        }
        KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(iID);
        KofuAddDataNode _KofuAddDataNode = Game.KofuAddData.GetKofuAddDataNode(_KofuDataNode.m_GrowingIDLiat[_WuGongNode.m_iLv - 1]);
        if (_KofuAddDataNode != null)
        {
            for (int i = 0; i < _KofuAddDataNode.m_UtilityList.Count; i++)
            {
                AddStatusValue(_KofuAddDataNode.m_UtilityList[i].m_iType, _KofuAddDataNode.m_UtilityList[i].m_fValue);
            }
        }
        _WuGongNode.m_iLv++;
        SetWuGongLvData(_WuGongNode, _KofuDataNode);
    }

    /// <summary>
    /// Use in battle: the exp counts down the exp still needed; true when that levels it up.
    /// </summary>
    public bool AddWuGongExp(int iID, int iExp)
    {
        WuGongNode _WuGongNode = GetKofu(iID);
        if (_WuGongNode == null || _WuGongNode.m_iLv >= 10 || iExp <= 0)
        {
            return false;
        }
        _WuGongNode.m_iExp -= iExp;
        if (_WuGongNode.m_iExp > 0)
        {
            return false;
        }
        WuGongLvUp(iID);
        return true;
    }
    #endregion

    #region -- NPC --
    public NpcStatusNode GetNpcStatus(int iNpcID)
    {
        for (int i = 0; i < m_NpcStatusNodeList.Count; i++)
        {
            if (m_NpcStatusNodeList[i].m_iID == iNpcID)
            {
                return m_NpcStatusNodeList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 0 for an NPC without status.
    /// </summary>
    public int CheckNpcFeelingLV(int iNpcID)
    {
        NpcStatusNode _NpcStatusNode = GetNpcStatus(iNpcID);
        if (_NpcStatusNode == null)
        {
            return 0;
        }
        return _NpcStatusNode.m_iFeelingLv;
    }

    /// <summary>
    /// Moves the talked-to NPC's feeling level by iValue. Level L reads FeelingData entry L-1, so
    /// with its five entries the level runs 1 to 6 (6: every entry passed).
    /// </summary>
    public void AddFeelingLv(int iValue)
    {
        NpcStatusNode _NpcStatusNode = GetNpcStatus(m_iOpenWuxiaID);
        NpcFeelingNode _NpcFeelingNode = Game.FeelingData.GetNpcFeelingNode(m_iOpenWuxiaID);
        if (_NpcStatusNode == null || _NpcFeelingNode == null)
        {
            return;
        }
        _NpcStatusNode.m_iFeelingLv = Mathf.Clamp(_NpcStatusNode.m_iFeelingLv + iValue, 1, _NpcFeelingNode.m_FeelingNodeList.Count + 1);
    }

    /// <summary>
    /// The highest feeling level among the NPCs.
    /// </summary>
    public int CheckFeelingLvMax()
    {
        int iMax = 0;
        for (int i = 0; i < m_NpcStatusNodeList.Count; i++)
        {
            if (m_NpcStatusNodeList[i].m_iFeelingLv > iMax)
            {
                iMax = m_NpcStatusNodeList[i].m_iFeelingLv;
            }
        }
        return iMax;
    }

    /// <summary>
    /// How many NPCs are friends: feeling level 2 and more, the level from which UIStatus lists a
    /// character.
    /// </summary>
    public int CheckFriend()
    {
        int iCount = 0;
        for (int i = 0; i < m_NpcStatusNodeList.Count; i++)
        {
            if (m_NpcStatusNodeList[i].m_iFeelingLv >= 2)
            {
                iCount++;
            }
        }
        return iCount;
    }

    /// <summary>
    /// For each round since m_iNpcAddRound up to this one: the carried items that NpcData opens in
    /// that round join the NPC's special items, and each skill that opens gives the NPC its level 1
    /// growth (KofuAddData), kept summed in m_KofuAddDataNode.
    /// </summary>
    public void CheckRoundToNpcStatus()
    {
        for (int i = 0; i < m_NpcStatusNodeList.Count; i++)
        {
            NpcStatusNode _NpcStatusNode = m_NpcStatusNodeList[i];
            NpcDataNode _NpcDataNode = Game.NpcData.GetNpcDataNode(_NpcStatusNode.m_iID);
            if (_NpcDataNode == null)
            {
                continue;
            }
            for (int j = 0; j < _NpcDataNode.m_SpecialCarryList.Count; j++)
            {
                if (CheckOpenRound(_NpcDataNode.m_SpecialCarryList[j].m_iOpenRound))
                {
                    _NpcStatusNode.m_SpecialCarryList.Add(_NpcDataNode.m_SpecialCarryList[j].m_iItemID);
                }
            }
            for (int j = 0; j < _NpcDataNode.m_SkillList.Count; j++)
            {
                if (CheckOpenRound(_NpcDataNode.m_SkillList[j].m_iOpenRound))
                {
                    AddNpcSkillGrowth(_NpcStatusNode, _NpcDataNode.m_SkillList[j].m_iSkillID);
                }
            }
        }
        m_iNpcAddRound = m_iNowRound;
    }

    private bool CheckOpenRound(int iOpenRound)
    {
        // 0 視為第一回合開啟
        if (iOpenRound < 1)
        {
            iOpenRound = 1;
        }
        return iOpenRound > m_iNpcAddRound && iOpenRound <= m_iNowRound;
    }

    private void AddNpcSkillGrowth(NpcStatusNode _NpcStatusNode, int iSkillID)
    {
        KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(iSkillID);
        if (_KofuDataNode == null)
        {
            return;
        }
        KofuAddDataNode _KofuAddDataNode = Game.KofuAddData.GetKofuAddDataNode(_KofuDataNode.m_GrowingIDLiat[0]);
        if (_KofuAddDataNode == null)
        {
            return;
        }
        if (_NpcStatusNode.m_KofuAddDataNode == null)
        {
            _NpcStatusNode.m_KofuAddDataNode = new KofuAddDataNode();
            _NpcStatusNode.m_KofuAddDataNode.m_iID = _NpcStatusNode.m_iID;
        }
        List<UtilityNode> SumList = _NpcStatusNode.m_KofuAddDataNode.m_UtilityList;
        for (int i = 0; i < _KofuAddDataNode.m_UtilityList.Count; i++)
        {
            UtilityNode _UtilityNode = _KofuAddDataNode.m_UtilityList[i];
            float fValue = _UtilityNode.m_fValue;
            AddNpcStatusValue(_NpcStatusNode, _UtilityNode.m_iType, fValue);
            // 累計的成長, 每個類型一筆
            UtilityNode _SumNode = null;
            for (int j = 0; j < SumList.Count; j++)
            {
                if (SumList[j].m_iType == _UtilityNode.m_iType)
                {
                    _SumNode = SumList[j];
                }
            }
            if (_SumNode == null)
            {
                _SumNode = new UtilityNode();
                _SumNode.m_iType = _UtilityNode.m_iType;
                SumList.Add(_SumNode);
            }
            _SumNode.m_fValue += fValue;
        }
    }
    #endregion

    #region -- 回合 --
    /// <summary>
    /// One round more and iDays days on: 30-day months, weekdays 0 to 6. m_iTenDay and m_iDay are
    /// the tens and units of the day of the month, as UITransitions.SetDate reads them. The
    /// once-per-round flags are cleared.
    /// </summary>
    public void AddRound(int iDays)
    {
        m_iNowRound++;
        m_iWeek = (m_iWeek + iDays) % 7;
        m_iDate += iDays;
        while (m_iDate > 30)
        {
            m_iDate -= 30;
            m_iMonth++;
            if (m_iMonth > 12)
            {
                m_iMonth = 1;
            }
        }
        m_iTenDay = m_iDate / 10;
        m_iDay = m_iDate % 10;
        ClearRoundFlag();
    }

    /// <summary>
    /// Stealing, reading, eating and attacking are once a round (SavePlayerData's comments), and
    /// so are the four jobs and the inn's wild talk, which UIMap keeps only until it is cleared.
    /// </summary>
    private void ClearRoundFlag()
    {
        m_bSteal = false;
        m_bRead = false;
        m_bEat = false;
        m_bAttack = false;
        m_bWorking1 = false;
        m_bWorking2 = false;
        m_bWorking3 = false;
        m_bWorking4 = false;
        m_iWildTalkID = 0;
    }
    #endregion

    #region -- 主線與歷練 --
    /// <summary>
    /// This round's fixed main event when it has not been played, else null.
    /// </summary>
    public MainDataNode GetFixedMainData()
    {
        for (int i = 0; i < m_FixedMainData.Count; i++)
        {
            if (m_FixedMainData[i].m_iRound == m_iNowRound && !m_FixedMainData[i].m_bOpen)
            {
                return m_FixedMainData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// UIMap's place 0 to 3 is AdventureData's place 1 to 4; this run's copy.
    /// </summary>
    public AdventurePlaceNode GetAdventurePlaceNode(int iPlace)
    {
        if (iPlace == 0)
        {
            return m_AdventurePlace1;
        }
        if (iPlace == 1)
        {
            return m_AdventurePlace2;
        }
        if (iPlace == 2)
        {
            return m_AdventurePlace3;
        }
        if (iPlace == 3)
        {
            return m_AdventurePlace4;
        }
        return null;
    }

    /// <summary>
    /// The event of that place; a one-time event is marked executed. Null when the place has none.
    /// </summary>
    public AdventureDataNode GetAdventureTalk(int iPlace, int iEventID)
    {
        AdventurePlaceNode _AdventurePlaceNode = GetAdventurePlaceNode(iPlace);
        if (_AdventurePlaceNode == null)
        {
            return null;
        }
        for (int i = 0; i < _AdventurePlaceNode.m_OneAdventureDataList.Count; i++)
        {
            if (_AdventurePlaceNode.m_OneAdventureDataList[i].m_iEventID == iEventID)
            {
                _AdventurePlaceNode.m_OneAdventureDataList[i].m_bExecuted = true;
                return _AdventurePlaceNode.m_OneAdventureDataList[i];
            }
        }
        for (int i = 0; i < _AdventurePlaceNode.m_AdventureDataList.Count; i++)
        {
            if (_AdventurePlaceNode.m_AdventureDataList[i].m_iEventID == iEventID)
            {
                return _AdventurePlaceNode.m_AdventureDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Brings this run's main-story and adventure copies in line with the tables and the round:
    /// a missing list or place is made, a table row the run lacks is added, and the fixed events
    /// of rounds already past count as played. A new game starts from empty copies.
    /// </summary>
    public void CheckMainAndAdventure()
    {
        if (m_FixedMainData == null)
        {
            m_FixedMainData = new List<MainDataNode>();
        }
        if (m_FreeMainData == null)
        {
            m_FreeMainData = new List<MainDataNode>();
        }
        CheckMainData(m_FixedMainData, Game.MainData.m_FixedMainDataList);
        CheckMainData(m_FreeMainData, Game.MainData.m_FreeMainDataList);
        for (int i = 0; i < m_FixedMainData.Count; i++)
        {
            if (m_FixedMainData[i].m_iRound < m_iNowRound)
            {
                m_FixedMainData[i].m_bOpen = true;
            }
        }

        m_AdventurePlace1 = CheckAdventurePlace(m_AdventurePlace1, Game.AdventureData.GetAdventurePlaceNodeList(1));
        m_AdventurePlace2 = CheckAdventurePlace(m_AdventurePlace2, Game.AdventureData.GetAdventurePlaceNodeList(2));
        m_AdventurePlace3 = CheckAdventurePlace(m_AdventurePlace3, Game.AdventureData.GetAdventurePlaceNodeList(3));
        m_AdventurePlace4 = CheckAdventurePlace(m_AdventurePlace4, Game.AdventureData.GetAdventurePlaceNodeList(4));
    }

    private void CheckMainData(List<MainDataNode> RunList, List<MainDataNode> DataList)
    {
        for (int i = 0; i < DataList.Count; i++)
        {
            bool bHave = false;
            for (int j = 0; j < RunList.Count; j++)
            {
                if (RunList[j].m_iID == DataList[i].m_iID)
                {
                    bHave = true;
                    break;
                }
            }
            if (!bHave)
            {
                // 複製一份, 本局的開啟狀態不影響表格資料
                MainDataNode _DataNode = DataList[i];
                MainDataNode _MainDataNode = new MainDataNode();
                _MainDataNode.m_iID = _DataNode.m_iID;
                _MainDataNode.m_iRound = _DataNode.m_iRound;
                _MainDataNode.m_iChapter = _DataNode.m_iChapter;
                _MainDataNode.m_iEventType = _DataNode.m_iEventType;
                _MainDataNode.m_iPlotTalk = _DataNode.m_iPlotTalk;
                _MainDataNode.m_iOpenMission = _DataNode.m_iOpenMission;
                _MainDataNode.m_iPlotMissionID = _DataNode.m_iPlotMissionID;
                _MainDataNode.m_iPlace1 = _DataNode.m_iPlace1;
                _MainDataNode.m_iCamp1PlayerTalk = _DataNode.m_iCamp1PlayerTalk;
                _MainDataNode.m_iCamp1MissionID = _DataNode.m_iCamp1MissionID;
                _MainDataNode.m_iPlace2 = _DataNode.m_iPlace2;
                _MainDataNode.m_iCamp2PlayerTalk = _DataNode.m_iCamp2PlayerTalk;
                _MainDataNode.m_iCamp2MissionID = _DataNode.m_iCamp2MissionID;
                _MainDataNode.m_iPlace3 = _DataNode.m_iPlace3;
                _MainDataNode.m_iCamp3PlayerTalk = _DataNode.m_iCamp3PlayerTalk;
                _MainDataNode.m_iCamp3MissionID = _DataNode.m_iCamp3MissionID;
                _MainDataNode.m_bOpen = false;
                RunList.Add(_MainDataNode);
            }
        }
    }

    private AdventurePlaceNode CheckAdventurePlace(AdventurePlaceNode _RunPlace, AdventurePlaceNode _DataPlace)
    {
        if (_RunPlace == null)
        {
            _RunPlace = new AdventurePlaceNode();
        }
        CheckAdventureList(_RunPlace.m_AdventureDataList, _DataPlace.m_AdventureDataList);
        CheckAdventureList(_RunPlace.m_OneAdventureDataList, _DataPlace.m_OneAdventureDataList);
        return _RunPlace;
    }

    private void CheckAdventureList(List<AdventureDataNode> RunList, List<AdventureDataNode> DataList)
    {
        for (int i = 0; i < DataList.Count; i++)
        {
            bool bHave = false;
            for (int j = 0; j < RunList.Count; j++)
            {
                if (RunList[j].m_iEventID == DataList[i].m_iEventID)
                {
                    bHave = true;
                    break;
                }
            }
            if (!bHave)
            {
                AdventureDataNode _AdventureDataNode = new AdventureDataNode();
                _AdventureDataNode.m_iEventID = DataList[i].m_iEventID;
                _AdventureDataNode.m_iTalkID = DataList[i].m_iTalkID;
                _AdventureDataNode.m_bChangeScene = DataList[i].m_bChangeScene;
                _AdventureDataNode.m_ConditionNodeList.AddRange(DataList[i].m_ConditionNodeList);
                _AdventureDataNode.m_iIconType = DataList[i].m_iIconType;
                _AdventureDataNode.m_bExecuted = false;
                RunList.Add(_AdventureDataNode);
            }
        }
    }
    #endregion
}
