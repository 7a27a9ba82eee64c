/*
 * Holds the saved state of one player character as plain public fields with no logic of its own:
 * map and weapon type, calendar and turn counters, once-per-turn action flags, attributes and
 * combat stats, equipment, and lists of missions, NPC states, martial arts, carried items, study
 * data, storage, main-story data, inn adventure places and five shops. Reference-type fields,
 * including every list and array, have no initializer, so they stay null on a new instance until
 * something assigns them.
 */
using OBRERIX.CW;
using OBRERIX.CW.UI;
using System.Collections.Generic;
using UnityEngine;

#region 角色存檔用資料結構(SavePlayerData)
public class SavePlayerDataNode
{
    public int m_iMapIndex; //存檔角色所在的地圖編號(在遊戲起始時使用)
    public int m_iBattleType;//存檔角色發生戰鬥時所用的武器種類(在遊戲起始時使用)
    public int m_iBattleStrategy;//戰鬥策略
    public int m_iPlayerIndex;//存檔時採用的角色模式之編號1~21
    public int m_iPlayerGender;//0=男性 1=女性
    public string m_strName; //存檔角色的名稱
    public string m_PlayerIconName; //存檔時角色大頭像的名稱
    public bool m_bItemTeaching;	//true=物品教授使用中
    public bool m_bWuGongTeaching;//true=武功教授使用中
    public bool m_bWuxiaTeaching; // 武俠獎勵(根據內力提升給屬性)
    public string m_strMonth; //月份字串
    /// <summary>
    /// These per-turn flags are plain booleans that start false on a new instance. Nothing in this
    /// class clears them, so whatever code reads or writes the save must reset them.
    /// </summary>
    public bool m_bSteal; //是否偷竊過,以限制每回合只能偷一次
    public bool m_bRead; //是否讀書過,以限制每回合只能讀一次
    public bool m_bEat;  //是否打坐過,以限制每回合只能打坐一次
    public bool m_bAttack;//是否家暴過,以限制每回合只能打人一次
    /// <summary>
    /// The four work-class flags are told apart only by their number.
    /// </summary>
    public bool m_bWorking1;//是否上工作課過
    public bool m_bWorking2;//是否上工作課過
    public bool m_bWorking3;//是否上工作課過
    public bool m_bWorking4;//是否上工作課過
    public int m_iWeek; //週幾
    public int m_iTurnAmount;//玩家輪次
    public int m_iNowRound;//現在的輪次
    public int m_iNpcAddRound;//npc會面輪次
    public int m_iDate;//日期
    public int m_iMonth;//月份
    public int m_iDay;//幾日
    public int m_iTenDay;//旬數
    public int m_iMoney;	            //使用者持有的金錢
    //新增資質的資料
    public int m_iEssenceExp;

    /// <summary>
    /// Each of the five attributes has a float experience field of matching name below it, in the
    /// same order.
    /// </summary>
    public int m_iSmart;        // 機智-->造成戰鬥的攻擊數值力道,學武的速度
    public int m_iSavvy;        // 慧根-->戰鬥的迴避與打坐時恢復內力的效果
    public int m_iCourage;      // 膽識-->戰鬥的命中
    public int m_iDingli;       // 定力-->戰鬥的抵抗異常狀態(暗器)
    public int m_iCharm;        // 魅力-->影響談判與說服或店家戰鬥時的結果
    public float m_fSmartExp;
    public float m_fSavvyExp;
    public float m_fCourageExp;
    public float m_fDingliExp;
    public float m_fCharmExp;

    public int m_iHp;
    public int m_iMp;
    public int m_iAtk;
    public int m_iDef;
    public float m_fViolentProbability;
    public float m_fViolentMagnification;
    public float m_fDodge;
    public float m_fHit;
    public float m_fSpeed;
    /// <summary>
    /// The five resistances are separate fields rather than an array, so adding one means adding a
    /// field.
    /// </summary>
    public float m_fResistance1;
    public float m_fResistance2;
    public float m_fResistance3;
    public float m_fResistance4;
    public float m_fResistance5;
    /// <summary>
    /// The equipment slots are references that stay null until assigned, so an empty slot can
    /// simply be left null.
    /// </summary>
    public ItemDataNode m_Weaponry;
    public ItemDataNode m_Armor;
    public ItemDataNode m_Accessories;
    public int m_iMainType; // 本命武器

    public int m_iWildTalkID;
    public List<int> m_MissionIDList;//存檔角色目前有接哪些任務
    public List<int> m_TemporarilyMissionList;//暫時性的任務
    public List<NpcStatusNode> m_NpcStatusNodeList;
    public List<WuGongNode> m_WuGongList;
    public List<CarryItemNode> m_CarryItemList;
    public List<int> m_TalentList;//目前技能清單內容,陣列數為技能的種類需與talent column內的種類數相同
    public List<int> m_EquipWugong; // 裝備武功
    public List<int> m_FieldList;  //存檔時角色所在地的資料結構
    public List<int> m_Field2List;  //存檔時角色所在地的資料結構2(根據地形來記錄)
    //用戶學習技能的資料內容
    public List<StudyDataNode> m_StudyDataList;
    //用戶倉庫的物品清單
    public List<StoreOneItem> m_StoreOneItemList;
    //主線
    public List<MainDataNode> m_FixedMainData;
    public List<MainDataNode> m_FreeMainData;

    // 客棧.歷練地點
    public AdventurePlaceNode m_AdventurePlace1;
    public AdventurePlaceNode m_AdventurePlace2;
    public AdventurePlaceNode m_AdventurePlace3;
    public AdventurePlaceNode m_AdventurePlace4;

    // 客棧.最後一次歷練
    public List<int> m_LastBattleIDList;

    /// <summary>
    /// Each open flag pairs by number with the item list of the same number below it.
    /// </summary>
    public bool m_bStore1Open; // 南宮
    public bool m_bStore2Open;
    public bool m_bStore3Open;
    public bool m_bStore4Open;
    public bool m_bStore5Open;

    public List<StoreItem> m_Store1ItemList; // 南宮
    public List<StoreItem> m_Store2ItemList;
    public List<StoreItem> m_Store3ItemList;
    public List<StoreItem> m_Store4ItemList;
    public List<StoreItem> m_Store5ItemList;

    /// <summary>
    /// These arrays have no fixed length here; their size comes from whatever allocates them.
    /// </summary>
    public int[] m_AdventureID;        // 目前使用怪物圖片編號
    public int[] m_AdventureIconType;  // 怪物立繪尺寸
}
#endregion

#region 攜帶物品表(CarryItem)
/// <summary>
/// Records one carried item as an ID and a count, and is the element type of m_CarryItemList. The
/// count has no range check, so zero or negative values are not rejected here.
/// </summary>
public class CarryItemNode
{
    public int m_iID;
    public int m_iAmount;
}
#endregion
