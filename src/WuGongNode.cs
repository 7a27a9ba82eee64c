using UnityEngine;

/// <summary>
/// Plain data record of integer, float and flag fields; every field starts at its default.
/// </summary>
public class WuGongNode
{
    public int m_iID;
    public int m_iLv;
    public int m_iMp;
    public int m_iUseType;
    public bool m_bMoveAtk;
    public float m_fHurt;
    public int m_iExp;
    public int m_iKofuAttachData;
    public int m_iAttributes;
    public int m_iKind;
}
