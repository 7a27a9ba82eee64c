/*
 * Walks character creation end to end by sending the messages a player's input would send
 * (OnClick, OnPress false, OnHover) to nodes of a UICreatePlayer layer. It then checks the labels,
 * the button states and the PlayerStatus that results. N finds a node by name and, for nodes
 * carrying an index component, by that index; Text, Click, Release, Active and Usable are thin
 * wrappers over it. BuildScreens first builds and hides every screen the creation hands over to,
 * so that their later activation can be asserted, and then builds the creation screen itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Xunit;

/// <summary>
/// Character creation: UICreatePlayer driven through its buttons, handing
/// over to UIMap.GameStart.
/// </summary>
public class CreatePlayerTests
{
    /// <summary>The child of that name (and index, for indexed nodes).</summary>
    public static GameObject N(Component layer, string name, int index = 0)
    {
        // Only direct children of the layer's transform are searched. A child with no index
        // component matches whatever index is asked for, because IndexOf's null falls back to the
        // requested index: N(ui, "BtnUse", 3) still returns BtnUse.
        foreach (Transform t in layer.transform)
            if (t.name == name && (IndexOf(t.gameObject) ?? index) == index) return t.gameObject;
        // A lookup that finds nothing throws, so a misspelt name fails the test at that call
        // instead of surfacing later as a null reference.
        throw new ArgumentException("no node " + name + "#" + index);
    }

    private static System.Reflection.FieldInfo IndexField(Component c)
    {
        // Type.GetField(string) sees only public fields, so the index must be a public m_iRowIndex
        // or m_iIndex; m_iRowIndex wins when a component has both.
        return c.GetType().GetField("m_iRowIndex") ?? c.GetType().GetField("m_iIndex");
    }

    private static int? IndexOf(GameObject go)
    {
        Component c = go.GetComponents<Component>().FirstOrDefault(x => IndexField(x) != null);
        // The field's value is unboxed to int, so an index field of another type would throw here;
        // a node with no such component gets null.
        return c == null ? null : (int)IndexField(c).GetValue(c);
    }

    public static string Text(Component layer, string name, int index = 0) { return N(layer, name, index).GetComponent<UILabel>().text; }
    /// <summary>
    /// OnPress with false is the release half of a press, which is what these buttons act on; Click
    /// sends OnClick instead.
    /// </summary>
    private static void Release(Component layer, string name, int index = 0) { N(layer, name, index).SendMessage("OnPress", false); }
    private static void Click(Component layer, string name, int index = 0) { N(layer, name, index).SendMessage("OnClick"); }
    private static bool Active(Component layer, string name, int index = 0) { return N(layer, name, index).activeSelf; }
    /// <summary>
    /// A button counts as usable when its collider is enabled, so the assertions read a disabled
    /// collider as a greyed-out button.
    /// </summary>
    private static bool Usable(Component layer, string name) { return N(layer, name).GetComponent<Collider>().enabled; }

    /// <summary>
    /// The screens the creation crosses: UITeaching, UIStore and UISaveLoad (the map's autosave),
    /// UIMap (GameStart on the world map) and UICreatePlayer itself.
    /// </summary>
    public static UICreatePlayer BuildScreens()
    {
        UITeaching teaching = TestGame.Layer<UITeaching>(new[] { "Group", "TeachingBackground:UITexture", "Teaching2Group" }
            .Append("TeachingImage*6:UISprite,ImageIndex").Append("LabelTeaching*4:UILabel,LabelIndex").ToArray());
        // Each screen the creation can open is hidden right after it is built, so a later Active
        // check shows whether the creation opened it.
        N(teaching, "Group").SetActive(false);
        N(TestGame.Layer<UIStore>("Group"), "Group").SetActive(false);
        UISaveLoad save = TestGame.Layer<UISaveLoad>("Group", "PromptGroup", "PlayerImage:UITexture,ImageIndex", "LabelName:UILabel,LabelIndex", "LabelTurn:UILabel,LabelIndex",
            "LabelDay:UILabel,LabelIndex", "LabelRound:UILabel,LabelIndex", "LabelPlace:UILabel,LabelIndex", "LabelTime:UILabel,LabelIndex", "PassImage:UISprite,ImageIndex");
        N(save, "Group").SetActive(false);
        UIMap map = TestGame.Layer<UIMap>(new[] { "Group", "MapImage:UISprite,TweenPosition,TweenAlpha", "BigMapPart", "LabelDay:UILabel", "LabelReciprocal:UILabel",
            "BtnPractice:UIButton,SphereCollider", "LabelMoney:UILabel", "LabelEssenceExp:UILabel", "BtnBreak:TweenPosition,TweenAlpha", "MapBackground:UITexture",
            "BigMapGroup", "ImperialCity", "ChapterGroup", "ChapterTitleGroup:TweenAlpha", "LabelChapter:UILabel", "LabelChapterName:UILabel" }
            .Append("AdventureBtn*4:BtnIndex,UISprite").Append("MapGroup*6:BtnIndex").Append("MapBtn*6:BtnIndex")
            .Append("NameBase*6:ImageIndex").ToArray());
        N(map, "Group").SetActive(false);
        return Screen();
    }

    /// <summary>UICreatePlayer alone.</summary>
    public static UICreatePlayer Screen()
    {
        // The components each node carries follow the colon, and they match the GetComponent calls
        // the tests make on those nodes.
        List<string> specs = new List<string> { "Group", "PlayerModel:SkeletonAnimator,AudioSource", "OnPlayerImage", "UnderPlayerImage", "BtnStart",
            "NameGruop", "LabelName:UILabel,UIInput", "BtnNext", "BtnGoStart", "DifficultyGroup", "LabelDifficultyTip:UILabel",
            "GoodScrollView:UIPanel", "GoodWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "GoodScrollBar:UISlider",
            "BadScrollView:UIPanel", "BadWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "BadScrollBar:UISlider",
            "TalentTypeImage:UISprite", "BtnUse:UISprite,BoxCollider", "BtnUnUse:UISprite,BoxCollider",
            "ConfirmGroup", "BtnConfirm:UISprite", "BtnClose:UISprite", "BtnOk:UISprite", "GameStartBase:TweenAlpha", "GameStartTransitions" };
        specs.AddRange(new[] { "LabelPoint", "LabelGoodPoint", "LabelBadPoint", "LabelExplanation", "LabelTalentPoint", "LabelUse", "LabelUnUse",
            "LabelMsg", "LabelOk", "LabelClose", "LabelConfirm", "LabelHp", "LabelMp", "LabelAtk", "LabelDef", "LabelViolentM", "LabelViolentP",
            "LabelDodg", "LabelHit", "LabelSpeed", "LabelSavvy", "LabelSmart", "LabelCourage", "LabelDingli", "LabelCharm",
            "LabelSavvyLv", "LabelSmartLv", "LabelCourageLv", "LabelDingliLv", "LabelCharmLv" }.Select(n => n + ":UILabel"));
        specs.AddRange(new[] { "BtnAddAtk", "BtnLessAtk", "BtnAddDef", "BtnLessDef", "BtnAddResistance", "BtnLessResistance" }.Select(n => n + ":UISprite,SphereCollider"));
        specs.AddRange(new[] { "UserIcon*3:UITexture,ImageIndex" }.Append("SelectUserIcon*3:UITexture,ImageIndex")
            .Append("SelectUserBtn*3:BtnIndex").Append("LockImage*3:ImageIndex").Append("LabelLock*3:UILabel,LabelIndex")
            .Append("DifficultyImage*4:ImageIndex").Append("DifficultyBase*4:UISprite,ImageIndex").Append("LabelDifficulty*4:UILabel,LabelIndex")
            .Append("GoodTalentRow*6%1:TalentIndex,UIDragScrollView").Append("SelectBox*6:ImageIndex")
            .Append("LabelTalentName*6:UILabel,LabelIndex").Append("TalentImage*6:UITexture,ImageIndex")
            .Append("BadTalentRow*6%1:TalentIndex,UIDragScrollView").Append("BadSelectBox*6:ImageIndex")
            .Append("LabelBTalentName*6:UILabel,LabelIndex").Append("BadTalentImage*6:UITexture,ImageIndex")
            .Append("LabelResistance*5:UILabel,LabelIndex"));
        return TestGame.Layer<UICreatePlayer>(specs.ToArray());
    }

    /// <summary>
    /// The click selects the row, and releasing BtnUse then takes that row's talent, so the two
    /// must come in this order.
    /// </summary>
    private static void UseTalent(UICreatePlayer ui, string row, int index)
    {
        Click(ui, row, index);
        Release(ui, "BtnUse");
    }

    [Fact]
    public void CreateCharacterStartsTheMap()
    {
        UICreatePlayer ui = BuildScreens();
        UITeaching teaching = Game.UI.Get<UITeaching>();
        List<UserDataNode> heroes = Game.UserData.m_UserDataNodeList;
        // Row 9999 of KofuAddData holds the starting values; utility types 2, 3 and 0 are read as
        // attack, defence and HP, and every later stat assertion is relative to them.
        KofuAddDataNode baseStats = Game.KofuAddData.GetKofuAddDataNode(9999);
        int atk = (int)baseStats.m_UtilityList.First(u => u.m_iType == 2).m_fValue;
        int def = (int)baseStats.m_UtilityList.First(u => u.m_iType == 3).m_fValue;
        int hp = (int)baseStats.m_UtilityList.First(u => u.m_iType == 0).m_fValue;

        // Mode 0 with no save node is a first run; the next test's mode 1 with a save is the new
        // game+.
        ui.Show(0, null);
        // heroes 1 and 2 are open; hero 3 (unlock type 1, turn 2) is locked on turn 1
        Assert.False(Active(ui, "DifficultyGroup"));
        Assert.True(Active(ui, "SelectUserBtn", 1));
        Assert.False(Active(ui, "LockImage", 1));
        Assert.True(Active(ui, "LockImage", 2));
        Assert.False(Active(ui, "SelectUserBtn", 2));
        Assert.Equal(heroes[2].m_strUnlockExplanation, Text(ui, "LabelLock", 2));
        Click(ui, "SelectUserBtn", 1);
        Assert.True(Active(ui, "SelectUserIcon", 1));

        // no name: the message and the single confirm button, and the name page stays
        Click(ui, "BtnNext");
        Assert.Equal(Game.StringData.GetWord(5, 82), Text(ui, "LabelMsg"));
        Assert.True(Active(ui, "ConfirmGroup") && Active(ui, "BtnConfirm") && !Active(ui, "BtnOk"));
        Assert.True(Active(ui, "NameGruop"));
        // The tutorial screen opens only once a name is accepted.
        Assert.False(Active(teaching, "Group"));

        N(ui, "LabelName").GetComponent<UIInput>().value = "小明";
        Click(ui, "BtnNext");
        // With a name on a first run, BtnNext leaves the name page and opens UITeaching.
        Assert.True(Active(teaching, "Group"));
        Assert.False(Active(ui, "NameGruop"));
        // LabelPoint starts at TotalPoint; the steps below imply six, since it reads 4 after two
        // points are spent.
        Assert.Equal(ui.TotalPoint.ToString(), Text(ui, "LabelPoint"));
        Assert.Equal(Game.TalentData.GetTalentDataNode(1).m_strName, Text(ui, "LabelTalentName", 0));
        Assert.Equal(Game.TalentData.GetTalentDataNode(4).m_strName, Text(ui, "LabelBTalentName", 0));

        // add and less: attack +4, defence +8 and HP +50, resistance +1.5 each point
        Release(ui, "BtnAddAtk");
        Release(ui, "BtnAddDef");
        Release(ui, "BtnAddResistance");
        Assert.Equal((atk + 4).ToString(), Text(ui, "LabelAtk"));
        Assert.Equal((def + 8).ToString(), Text(ui, "LabelDef"));
        Assert.Equal((hp + 50).ToString(), Text(ui, "LabelHp"));
        Assert.EndsWith("1.5%", Text(ui, "LabelResistance", 4));
        Release(ui, "BtnLessResistance");
        // One Less undoes one Add, so resistance returns to 0.0% and its Less button is disabled,
        // because a stat cannot go below its start.
        Assert.EndsWith("0.0%", Text(ui, "LabelResistance", 4));
        Assert.False(Usable(ui, "BtnLessResistance"));
        // Worked: six free points minus one for attack and one for defence leaves 4, because the
        // resistance point was given back.
        Assert.Equal("4", Text(ui, "LabelPoint"));

        // talents: a good one costs free points, a bad one gives them
        UseTalent(ui, "GoodTalentRow", 0);                   // talent 1, 3 points
        // Talent 1 costs 3, so 4 − 3 = 1 point is left, and LabelGoodPoint sums the good talents
        // taken.
        Assert.Equal("1", Text(ui, "LabelPoint"));
        Assert.Equal("3", Text(ui, "LabelGoodPoint"));
        Click(ui, "GoodTalentRow", 1);                       // talent 2 costs 2: too dear
        // With 1 point left, BtnUse is disabled for talent 2 rather than letting the total go
        // negative.
        Assert.False(Usable(ui, "BtnUse"));
        UseTalent(ui, "BadTalentRow", 0);                    // talent 4 gives 2
        // Bad talent 4 gives 2, so 1 + 2 = 3 points are free; talent 2 can now be taken, which
        // leaves 1.
        Assert.Equal("3", Text(ui, "LabelPoint"));
        Assert.Equal("2", Text(ui, "LabelBadPoint"));
        UseTalent(ui, "GoodTalentRow", 1);
        Assert.Equal("1", Text(ui, "LabelPoint"));
        Click(ui, "BadTalentRow", 0);                        // dropping it would take back 2 of 1
        Assert.False(Usable(ui, "BtnUnUse"));
        Release(ui, "BtnAddAtk");
        // The last free point goes to attack, so the Add buttons are disabled while the Less
        // buttons stay usable.
        Assert.False(Usable(ui, "BtnAddDef"));
        Assert.True(Usable(ui, "BtnLessAtk"));

        Click(ui, "BtnStart");
        Assert.Equal(Game.StringData.GetWord(5, 55), Text(ui, "LabelMsg"));
        // BtnStart asks for confirmation with both OK and Close shown; only releasing OK applies
        // the character.
        Assert.True(Active(ui, "BtnOk") && Active(ui, "BtnClose"));
        Release(ui, "BtnOk");
        Assert.True(Active(ui, "GameStartTransitions"));
        PlayerStatus p = PlayerStatus.m_Instance;
        Assert.Equal("小明", p.m_strName);
        Assert.Equal(heroes[1].m_iID, p.m_iPlayerIndex);
        Assert.Equal(heroes[1].m_iGender, p.m_iPlayerGender);
        // Attack holds two points (+8), while defence and HP hold one, matching the add and less
        // steps above.
        Assert.Equal(atk + 8, p.m_iAtk);
        Assert.Equal(def + 8, p.m_iDef);
        Assert.Equal(hp + 50, p.m_iHp);
        // Talents are stored ascending, though they were taken in the order 1, 4, 2.
        Assert.Equal(new[] { 1, 2, 4 }, p.m_TalentList);
        // A first run starts at turn 1, smart 1, round 1 and battle type 1.
        Assert.Equal(1, p.m_iTurnAmount);
        Assert.Equal(1, p.m_iSmart);
        Assert.Equal(1, p.m_iNowRound);
        Assert.Equal(1, p.m_iBattleType);

        // End closes the creation and starts the map, which shows the first day with weekday word
        // 141 and writes autosave title slot 0 under the new name.
        ui.End();
        Assert.False(Active(ui, "Group"));
        UIMap map = Game.UI.Get<UIMap>();
        Assert.True(Active(map, "Group"));
        Assert.Equal("三月初一 " + Game.StringData.GetWord(5, 141), Text(map, "LabelDay"));
        Assert.Equal("小明", p.m_SaveDataTitleList[0].m_strPlayerName);
    }

    [Fact]
    public void NewGamePlusCarriesTheEndedSave()
    {
        UICreatePlayer ui = BuildScreens();
        UITeaching teaching = Game.UI.Get<UITeaching>();
        SavePlayerDataNode save = new SavePlayerDataNode { m_iTurnAmount = 1, m_iSmart = 3, m_iSavvy = 2, m_iCourage = 4, m_iDingli = 5, m_iCharm = 1, m_fSmartExp = 50 };

        // Mode 1 with a save opens the difficulty group and shows the save's attribute levels,
        // smart 3 and savvy 2.
        ui.Show(1, save);
        Assert.True(Active(ui, "DifficultyGroup"));
        Assert.True(Active(ui, "SelectUserBtn", 2));         // turn 2 opens hero 3
        Assert.Equal("3", Text(ui, "LabelSmartLv"));
        Assert.Equal(Game.StringData.GetWord(2, 5 + 3), Text(ui, "LabelSmart"));
        Assert.Equal(Game.StringData.GetWord(2, 2), Text(ui, "LabelSavvy"));
        // Hovering a difficulty base fills the tip label, and clicking one swaps its sprite to the
        // selected image.
        N(ui, "DifficultyBase", 3).SendMessage("OnHover", true);
        Assert.Equal(Game.StringData.GetWord(5, 243), Text(ui, "LabelDifficultyTip"));
        Assert.NotEmpty(Text(ui, "LabelDifficultyTip"));
        Click(ui, "DifficultyBase", 2);
        Assert.Equal("UICreateNameBase5", N(ui, "DifficultyBase", 2).GetComponent<UISprite>().spriteName);

        N(ui, "LabelName").GetComponent<UIInput>().value = "阿青";
        Click(ui, "BtnNext");
        Assert.False(Active(teaching, "Group"));              // no tutorial on a new game+
        // talent 6 opens on turn 2; with 7 good points taken it would pass the 10-point cap
        Assert.Equal(Game.TalentData.GetTalentDataNode(6).m_strName, Text(ui, "LabelTalentName", 3));
        UseTalent(ui, "BadTalentRow", 0);
        UseTalent(ui, "BadTalentRow", 1);
        UseTalent(ui, "GoodTalentRow", 0);
        UseTalent(ui, "GoodTalentRow", 1);
        UseTalent(ui, "GoodTalentRow", 2);
        Assert.Equal("4", Text(ui, "LabelPoint"));
        Click(ui, "GoodTalentRow", 3);
        Assert.Equal("4", Text(ui, "LabelTalentPoint"));
        // LabelTalentPoint shows talent 6 costs 4, exactly the free points left, so only the cap
        // can be what disables BtnUse.
        Assert.False(Usable(ui, "BtnUse"));
        Release(ui, "BtnAddAtk");                            // a point given back keeps the cap
        Release(ui, "BtnLessAtk");
        Assert.False(Usable(ui, "BtnUse"));

        Click(ui, "BtnStart");
        Release(ui, "BtnOk");
        PlayerStatus p = PlayerStatus.m_Instance;
        // The new run's turn is the save's turn plus one: 1 → 2.
        Assert.Equal(2, p.m_iTurnAmount);
        Assert.Equal(new[] { 3, 2, 4, 5, 1 }, new[] { p.m_iSmart, p.m_iSavvy, p.m_iCourage, p.m_iDingli, p.m_iCharm });
        // Attribute levels and smart experience pass through from the save unchanged.
        Assert.Equal(50f, p.m_fSmartExp);
        // Difficulty 2 was clicked above, and afterwards hero 0's level coefficient reads 2.
        Assert.Equal(2, Game.UserData.m_UserDataNodeList[0].m_iLvCoefficient);
        // The five talents taken, stored ascending.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, p.m_TalentList);
    }
}
