/*
 * A plain mutable record of one fighter's numbers for the length of a battle, with no methods:
 * maximum and current HP and MP, attack, defence, rates and resistances, plus the flags, timers
 * and item slots the battle code reads and sets while the fight runs.
 */
namespace OBRERIX.CW
{
    /// <summary>
    /// 戰鬥中一方使用的數據，UIBattle 在開戰時由角色或 NPC 的數值填入。
    /// </summary>
    public class BattleUseData
    {
        public int m_iType;                     // 0 我方, 1 對方
        public int m_iHp;
        public int m_iMp;
        /// <summary>
        /// m_iHp and m_iMp hold the maxima and the Now fields hold what is left; the tests read a
        /// 400 HP opponent hit for 100 as 300 of 400.
        /// </summary>
        public int m_iNowHp;
        public int m_iNowMp;
        public int m_iAtk;
        public int m_iDef;
        public float m_fViolentProbability;     // 爆擊機率
        public float m_fViolentMagnification;   // 爆擊倍率
        public float m_fDodge;
        public float m_fHit;
        public float m_fSpeed;
        public float m_fResistance1;
        public float m_fResistance2;
        public float m_fResistance3;
        public float m_fResistance4;
        public float m_fResistance5;
        public float m_fAddResistance;
        public int m_iWugongEffect;             // 目前武功顏色
        public int m_iDeBuff;                   // 目前負面狀態, 0 為無
        public float m_fDebuffTime;
        public bool m_bSetStopeTime;
        public bool m_bStop;
        public bool m_bNextHurt;
        public bool m_bNoResistance;
        public bool m_bAddGather;
        public bool m_bHurtWeaken;
        public int m_iWeaken;
        public bool m_bHaveMedicine;
        public bool m_bHaveAccessories;
        public ItemDataNode m_ItemData;         // 戰鬥中使用的道具
        public ItemDataNode m_ItemContinuedData;
        public bool m_bItemTrigger;
        public float m_fContinuedTime;
        public float m_fTriggerTime;
    }
}
