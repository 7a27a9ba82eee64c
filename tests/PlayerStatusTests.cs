/*
 * Checks PlayerStatus's value rules on a standalone instance built from the shipped tables.
 * AddPlayerValue routes each type code to money, essence, attribute experience, martial arts,
 * talents, items or missions, and the tests check the effect of each. The other tests cover
 * levelling an art with its growth row and the cap on book study. Every test makes its own run
 * through NewRun, so nothing carries between them.
 */
using System.Linq;
using UnityEngine;
using OBRERIX.CW;
using Xunit;

/// <summary>
/// The rules of PlayerStatus, each on a run of its own (not PlayerStatus.m_Instance).
/// </summary>
public class PlayerStatusTests
{
    private static PlayerStatus NewRun()
    {
        // Boot comes first so Game's tables are loaded before NewGameStart reads user data node 0.
        TestGame.Boot();
        PlayerStatus p = new PlayerStatus();
        // Attribute levels and base stats are set before NewGameStart; the later assertions add
        // growth onto these numbers (500 HP, 50 Atk), so they must still hold after the start.
        p.m_iSmart = p.m_iSavvy = p.m_iCourage = p.m_iDingli = p.m_iCharm = 1;
        p.m_iHp = 500;
        p.m_iAtk = 50;
        p.m_iDef = 30;
        p.m_fHit = 90;
        p.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        return p;
    }

    [Fact]
    public void AddPlayerValueByType()
    {
        PlayerStatus p = NewRun();
        // Money adds signed amounts: 100 then -30 leaves 70. Type 2 is essence experience.
        p.AddPlayerValue(1, 100);
        p.AddPlayerValue(1, -30);
        p.AddPlayerValue(2, 40);
        Assert.Equal(70, p.m_iMoney);
        Assert.Equal(40, p.m_iEssenceExp);

        // attribute exp: the level rises at the shipped threshold, the rest carries, up to 5
        int first = Game.RoutineExp.GetRoutineExpNode(1).m_iExpList[0];
        // A fresh run's first talent threshold is the first entry of routine-exp node 1.
        Assert.Equal(first, p.m_TalentExp[0]);
        // One short of the threshold keeps level 1. Adding 3 more gives first + 2, which crosses
        // it: the level becomes 2 and the extra 2 carries into m_fSmartExp.
        p.AddPlayerValue(3, first - 1);
        Assert.Equal(1, p.m_iSmart);
        p.AddPlayerValue(3, 3);
        Assert.Equal(2, p.m_iSmart);
        Assert.Equal(2f, p.m_fSmartExp);
        // Even a huge amount stops charm at level 5.
        p.AddPlayerValue(7, 100000);
        Assert.Equal(5, p.m_iCharm);

        // Granting the same art twice keeps a single entry at level 1. Talents below are not
        // repeated either.
        p.AddPlayerValue(22, 1);
        p.AddPlayerValue(22, 1);
        Assert.Single(p.m_WuGongList);
        Assert.Equal(1, p.GetWuGongLv(1));
        p.AddPlayerValue(23, 2);
        p.AddPlayerValue(23, 2);
        Assert.Equal(new[] { 2 }, p.m_TalentList);
        Assert.True(p.CheckTalent(2));

        // Items stack into one carried entry. LessItem takes one at a time and removes the entry
        // when it reaches zero.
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
        // The second grant is what makes the field mission count as held.
        p.AddPlayerValue(26, 1);
        Assert.True(p.CheckMissionID(1));
        // A mission that is not a field mission counts at once.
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
        // AddWuGongExp returns false until the art's exp reaches m_iExpDemand. The final point
        // returns true and raises the level to 2.
        Assert.False(p.AddWuGongExp(1, kofu.m_iExpDemand - 1));
        Assert.True(p.AddWuGongExp(1, 1));
        Assert.Equal(2, p.GetWuGongLv(1));
        // The level-up applies the first growth row: utility type 0 adds to HP and type 2 adds to
        // Atk, on top of NewRun's 500 and 50.
        Assert.Equal(500 + (int)growth.m_UtilityList.First(u => u.m_iType == 0).m_fValue, p.m_iHp);
        Assert.Equal(50 + (int)growth.m_UtilityList.First(u => u.m_iType == 2).m_fValue, p.m_iAtk);
        // At level 2 the MP cost is the base cost plus one level's increase.
        Assert.Equal(kofu.m_iMpConsume + (int)kofu.m_fMpConsumeLvAdd, p.GetKofu(1).m_iMp);
        Assert.Equal(kofu.m_iExpDemand, p.GetKofu(1).m_iExp);
    }

    [Fact]
    public void StudyStopsAtTheBooksMaximum()
    {
        PlayerStatus p = NewRun();
        // Type 25 with a book id also opens a study entry whose maximum comes from the reading
        // table.
        p.AddPlayerValue(25, 6001);
        StudyDataNode study = p.m_StudyDataList.Single();
        Assert.Equal(Game.ReadingData.GetReadingTime(6001), study.m_iMaxTime);
        // Two calls past the maximum check that study time is clamped rather than overflowing.
        for (int i = 0; i < study.m_iMaxTime + 2; i++) p.AddBookStudyTime(6001);
        Assert.Equal(study.m_iMaxTime, p.GetStudyDataNode(6001).m_iStudyTime);
    }
}
