/*
 * Holds an NPC's state as public fields: integer and float values, two flags, equipment and item
 * numbers, a KofuAddDataNode reference and three integer ID lists. It has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

using OBRERIX.CW;

public class NpcStatusNode
{
    public int m_iID;
    public bool m_bShowInUI;
    public int m_iHp;
    public int m_iMp;
    public int m_iAtk;
    public int m_iDef;
    public float m_fViolentProbability;
    public float m_fViolentMagnification;
    public float m_fDodge;
    public float m_fHit;
    public float m_fSpeed;
    public float m_fResistance1;
    public float m_fResistance2;
    public float m_fResistance3;
    public float m_fResistance4;
    public float m_fResistance5;
    public int m_iNowFeeling;
    public int m_iWeaponry;
    public int m_iArmor;
    public int m_iItem;
    public int m_iFeelingLv;
    public bool m_bSteal;
    public KofuAddDataNode m_KofuAddDataNode;
    public List<int> m_GiftIDList;
    public List<int> m_CarryItemList;
    public List<int> m_SpecialCarryList;
    /// <summary>
    /// The three lists start empty so callers can Add to them at once. m_KofuAddDataNode is not
    /// created here and stays null until it is assigned.
    /// </summary>
    public NpcStatusNode()
    {
        m_GiftIDList = new List<int>();
        m_CarryItemList = new List<int>();
        m_SpecialCarryList = new List<int>();
    }
}
