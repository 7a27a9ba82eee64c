using UnityEngine;
using System;

/// <summary>
/// Header of one save slot. When m_bHaveData is false, the other fields hold no save.
/// </summary>
public class SaveDataTitleNode
{
    public bool m_bHaveData; //是否有資料可讀
    public int m_iIconID; //玩家頭像編號
    public String  m_strPlayerName;  //玩家名稱
    public int m_iTurnRound; //回合數
    public String  m_strMonth;  //範例 西元 1213 年 8 月，顯示的遊戲內日期
    public int m_iRound;  //現在為幾回合
    public int m_iPlace; //地點
    public string m_strTrueYear; //現實時間
    public string m_strTrueTime; //現實時間小時分鐘
    public bool m_bEnd; //是否已引發結局
}
