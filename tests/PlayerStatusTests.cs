using System.IO;
using System.Linq;
using UnityEngine;
using OBRERIX.CW;
using Xunit;

/// <summary>
/// The rules of PlayerStatus (issue 4), each on a run of its own (not PlayerStatus.m_Instance).
/// </summary>
public class PlayerStatusTests
{
    private static PlayerStatus NewRun()
    {
        TestGame.Boot();
        PlayerStatus p = new PlayerStatus();
        p.m_iSmart = p.m_iSavvy = p.m_iCourage = p.m_iDingli = p.m_iCharm = 1;
        p.m_iHp = 500;
        p.m_iAtk = 50;
        p.m_iDef = 30;
        p.m_fHit = 90;
        p.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        return p;
    }

    [Fact]
    public void NewGameStartMakesTheRunReady()
    {
        Random.InitState(4);
        PlayerStatus p = NewRun();
        Assert.Equal(new[] { 1, 3, 1, 0, 0, 1 }, new[] { p.m_iNowRound, p.m_iMonth, p.m_iTenDay * 10 + p.m_iDay, p.m_iWeek, p.m_iMoney, p.m_iPlayerIndex });
        Assert.Equal(-1, p.m_iMainType);
        Assert.Equal(5, p.m_EquipWugong.Count);
        Assert.Equal(Game.NpcData.m_IndividualityGroupNodeList.Sum(g => g.m_NpcDataNodeList.Count), p.m_NpcStatusNodeList.Count);
        Assert.All(p.m_NpcStatusNodeList, n => Assert.True(n.m_iFeelingLv >= 1));
        Assert.Equal(5, p.m_LastBattleIDList.Distinct().Count());
        Assert.All(p.m_LastBattleIDList, id => Assert.True(id <= 1000 && p.GetNpcStatus(id).m_bShowInUI));
        Assert.NotNull(p.GetFixedMainData());
    }

    [Fact]
    public void AddPlayerValueByType()
    {
        PlayerStatus p = NewRun();
        p.AddPlayerValue(1, 100);
        p.AddPlayerValue(1, -30);
        p.AddPlayerValue(2, 40);
        Assert.Equal(70, p.m_iMoney);
        Assert.Equal(40, p.m_iEssenceExp);

        // attribute exp: the level rises at the shipped threshold, the rest carries, up to 5
        int first = Game.RoutineExp.GetRoutineExpNode(1).m_iExpList[0];
        Assert.Equal(first, p.m_TalentExp[0]);
        p.AddPlayerValue(3, first - 1);
        Assert.Equal(1, p.m_iSmart);
        p.AddPlayerValue(3, 3);
        Assert.Equal(2, p.m_iSmart);
        Assert.Equal(2f, p.m_fSmartExp);
        p.AddPlayerValue(7, 100000);
        Assert.Equal(5, p.m_iCharm);

        p.AddPlayerValue(22, 1);
        p.AddPlayerValue(22, 1);
        Assert.Single(p.m_WuGongList);
        Assert.Equal(1, p.GetWuGongLv(1));
        p.AddPlayerValue(23, 2);
        p.AddPlayerValue(23, 2);
        Assert.Equal(new[] { 2 }, p.m_TalentList);
        Assert.True(p.CheckTalent(2));

        p.AddPlayerValue(25, 1001);
        p.AddPlayerValue(25, 1001);
        Assert.Equal(2, p.m_CarryItemList.Single().m_iAmount);
        p.LessItem(1001);
        Assert.True(p.CheckItem(1001));
        p.LessItem(1001);
        Assert.False(p.CheckItem(1001));
        Assert.Empty(p.m_CarryItemList);

        // mission 1 is a field mission (map 4): it waits in the field list until given again
        p.AddPlayerValue(26, 1);
        Assert.Contains(1, p.m_FieldList);
        Assert.False(p.CheckMissionID(1));
        p.AddPlayerValue(26, 1);
        Assert.True(p.CheckMissionID(1));
        p.AddPlayerValue(26, 14001);
        Assert.True(p.CheckMissionID(14001));
    }

    [Fact]
    public void MartialArtLevelsWithItsGrowth()
    {
        PlayerStatus p = NewRun();
        p.AddPlayerValue(22, 1);
        KofuDataNode kofu = Game.KofuData.GetKofuDataNode(1);
        KofuAddDataNode growth = Game.KofuAddData.GetKofuAddDataNode(kofu.m_GrowingIDLiat[0]);
        Assert.False(p.AddWuGongExp(1, kofu.m_iExpDemand - 1));
        Assert.True(p.AddWuGongExp(1, 1));
        Assert.Equal(2, p.GetWuGongLv(1));
        Assert.Equal(500 + (int)growth.m_UtilityList.First(u => u.m_iType == 0).m_fValue, p.m_iHp);
        Assert.Equal(50 + (int)growth.m_UtilityList.First(u => u.m_iType == 2).m_fValue, p.m_iAtk);
        Assert.Equal(kofu.m_iMpConsume + (int)kofu.m_fMpConsumeLvAdd, p.GetKofu(1).m_iMp);
        Assert.Equal(kofu.m_iExpDemand, p.GetKofu(1).m_iExp);
    }

    [Fact]
    public void EquipAndUnequipMoveTheStats()
    {
        PlayerStatus p = NewRun();
        p.AddPlayerValue(25, 2001);                         // sword: Atk 10, Hit 2
        p.Equipment(0, p.m_CarryItemList[0]);
        Assert.Equal(2001, p.m_Weaponry.m_iID);
        Assert.False(p.CheckItem(2001));
        Assert.Equal(60, p.m_iAtk);
        Assert.Equal(92f, p.m_fHit);

        p.AddPlayerValue(25, 2002);                         // replaced: Atk 15, ViolentP 5
        p.Equipment(0, p.m_CarryItemList.First(c => c.m_iID == 2002));
        Assert.Equal(2002, p.m_Weaponry.m_iID);
        Assert.True(p.CheckItem(2001));
        Assert.Equal(new[] { 65f, 90f, 5f }, new[] { p.m_iAtk, p.m_fHit, p.m_fViolentProbability });
        p.RemoveEquip(0, true);
        Assert.Null(p.m_Weaponry);
        Assert.True(p.CheckItem(2002));
        Assert.Equal(50, p.m_iAtk);

        p.AddPlayerValue(25, 3001);                         // cloth: HP 50, Def 8
        p.Equipment(1, p.m_CarryItemList.First(c => c.m_iID == 3001));
        Assert.Equal(new[] { 550, 38 }, new[] { p.m_iHp, p.m_iDef });
        p.RemoveEquip(1, false);
        Assert.Equal(new[] { 500, 30 }, new[] { p.m_iHp, p.m_iDef });
        Assert.False(p.CheckItem(3001));

        p.AddPlayerValue(25, 4002);                         // restore charm: its HP heals, no stat
        p.Equipment(2, p.m_CarryItemList.First(c => c.m_iID == 4002));
        Assert.Equal(4002, p.m_Accessories.m_iID);
        Assert.Equal(500, p.m_iHp);
    }

    [Fact]
    public void CalendarCrossesTheMonthEnd()
    {
        PlayerStatus p = NewRun();
        p.m_bRead = p.m_bWorking2 = p.m_bSteal = true;
        p.m_iWildTalkID = 5;
        p.AddRound(29);
        Assert.Equal(new[] { 2, 3, 3, 0, 1 }, new[] { p.m_iNowRound, p.m_iMonth, p.m_iTenDay, p.m_iDay, p.m_iWeek });
        Assert.False(p.m_bRead || p.m_bWorking2 || p.m_bSteal);
        Assert.Equal(0, p.m_iWildTalkID);
        p.AddRound(1);
        Assert.Equal(new[] { 3, 4, 0, 1, 2 }, new[] { p.m_iNowRound, p.m_iMonth, p.m_iTenDay, p.m_iDay, p.m_iWeek });
    }

    [Fact]
    public void OneTimeAdventureAndStoreItem()
    {
        PlayerStatus p = NewRun();
        // UIMap's place 0 is AdventureData place 1; event 2 there happens once
        Assert.False(p.GetAdventurePlaceNode(0).m_OneAdventureDataList.Single(a => a.m_iEventID == 2).m_bExecuted);
        AdventureDataNode once = p.GetAdventureTalk(0, 2);
        Assert.True(once.m_bExecuted);
        Assert.True(p.GetAdventurePlaceNode(0).m_OneAdventureDataList.Single(a => a.m_iEventID == 2).m_bExecuted);
        Assert.False(Game.AdventureData.GetAdventurePlaceNodeList(1).m_OneAdventureDataList.Single(a => a.m_iEventID == 2).m_bExecuted);
        Assert.False(p.GetAdventureTalk(0, 1).m_bExecuted);
        Assert.False(NewRun().GetAdventurePlaceNode(0).m_OneAdventureDataList.Single(a => a.m_iEventID == 2).m_bExecuted);

        Assert.True(p.CheckOneTimeStoreItem(1, 6001));
        p.OneTimeStoreItem(1, 6001);
        Assert.False(p.CheckOneTimeStoreItem(1, 6001));
        Assert.True(p.CheckOneTimeStoreItem(2, 6001));
    }

    [Fact]
    public void StudyStopsAtTheBooksMaximum()
    {
        PlayerStatus p = NewRun();
        p.AddPlayerValue(25, 6001);
        StudyDataNode study = p.m_StudyDataList.Single();
        Assert.Equal(Game.ReadingData.GetReadingTime(6001), study.m_iMaxTime);
        for (int i = 0; i < study.m_iMaxTime + 2; i++) p.AddBookStudyTime(6001);
        Assert.Equal(study.m_iMaxTime, p.GetStudyDataNode(6001).m_iStudyTime);
    }

    [Fact]
    public void SaveTitlesAreReadAtStart()
    {
        TestGame.Boot();
        string folder = Path.Combine(TestGame.DataPath, "Config", "SaveData");
        foreach (string file in Directory.GetFiles(folder, "SaveTitleData*.Save")) File.Delete(file);
        SaveDataTitleNode title = new SaveDataTitleNode { m_bHaveData = true, m_strPlayerName = "阿青", m_iRound = 7, m_bEnd = true };
        JsonFx.Json.JsonWriter writer = new JsonFx.Json.JsonWriter(Path.Combine(folder, "SaveTitleData2.Save"));
        writer.Write(title);
        writer.TextWriter.Close();

        PlayerStatus p = new PlayerStatus();
        Assert.Equal(4, p.m_SaveDataTitleList.Count);
        Assert.Equal(new[] { false, false, true, false }, p.m_SaveDataTitleList.Select(t => t.m_bHaveData));
        Assert.Equal("阿青", p.m_SaveDataTitleList[2].m_strPlayerName);
        Assert.Equal(7, p.m_SaveDataTitleList[2].m_iRound);
        Assert.True(p.m_SaveDataTitleList[2].m_bEnd);
    }
}
