/*
 * Drives UIStatus through its NGUI handlers on a node tree built from StatusNodes plus the four
 * pooled lists that StatusRows makes, opened from the map or from a battle. Each test calls NewRun
 * for a fresh PlayerStatus.m_Instance with fixed base stats, then builds the map, tutorial and
 * status layers. Dispose clears the screens after every test. The helpers at the end send hover,
 * press, click, double-click and drag-drop messages in the order a mouse would, and Shown reads
 * which item textures are enabled to learn what the filtered list drew. The numbers in the
 * assertions are NewRun's base stats plus the shipped item, art and talent tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The status screen (UIStatus) opened from the map or from battle: gear and items,
/// martial arts, talents, characters and the system tab, driven through its handlers.
/// </summary>
public class StatusScreenTests : IDisposable
{
    /// <summary>
    /// Set by NewRun. xUnit makes a new class instance for every test, so these never carry between
    /// tests.
    /// </summary>
    UIStatus Status;
    UIMap Map;
    UITeaching Teach;
    PlayerStatus Ps;

    /// <summary>
    /// Node specs in Layer's form: "*n" for indexed copies, components after the colon.
    /// </summary>
    static readonly string[] StatusNodes =
    {
        "!Group", "StatusGroup", "!StatusExplanationGroup", "PlayerImage:SkeletonAnimator", "BtnTab*5:UISprite,BtnIndex",
        "LabelTab*5:UILabel,LabelIndex", "BtnClose:UISprite", "LabelName:UILabel", "WeaponryBox", "ArmorBox", "AccessoriesBox",
        "!WeaponryImage:UITexture", "!ArmorImage:UITexture", "!AccessoriesImage:UITexture", "BtnChange:UISprite",
        "LabelHp:UILabel", "LabelMp:UILabel", "LabelAtk:UILabel", "LabelDef:UILabel", "LabelViolentM:UILabel", "LabelViolentP:UILabel",
        "LabelDodg:UILabel", "LabelHit:UILabel", "LabelSpeed:UILabel", "LabelResistance*5:UILabel,LabelIndex",
        "LabelSavvy:UILabel", "LabelSmart:UILabel", "LabelCourage:UILabel", "LabelDingli:UILabel", "LabelCharm:UILabel",
        "LabelSavvyLv:UILabel", "LabelSmartLv:UILabel", "LabelCourageLv:UILabel", "LabelDingliLv:UILabel", "LabelCharmLv:UILabel",
        "UpDownImage*14:UISprite,ImageIndex", "LineImage", "!StatusTip", "LabelStatusTip:UILabel",
        "!ItemTooltipGroup", "LabelTooltip:UILabel", "LabelItemName:UILabel", "TooltipBackgroud:UISprite", "AddIcon*14:UISprite,ImageIndex",
        "LabelItemAdd*14:UILabel,LabelIndex", "LabelEffect", "ItemScrollView:UIPanel", "ItemWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds",
        "ItemScrollBar:UISlider", "BtnKindGroup", "BtnKind*5:UISprite,BtnIndex", "LabelKind*5:UILabel,LabelIndex",
        "!KofuGroup", "KofuBox*5:ImageIndex", "!KofuIcon*5:UITexture,ImageIndex", "!WugongScrollView:UIPanel",
        "WugongWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "!WugongScrollBar:UISlider", "!WugongTooltip:UILabel",
        "WugongColorImage:UISprite", "LabelWugongName:UILabel", "WugongAddIcon*14:UISprite,ImageIndex", "LabelWugongAdd*14:UILabel,LabelIndex",
        "LabelAttributes:UILabel", "LabelAdd", "LabelWugongMp:UILabel", "WugongTooltipBackgroud:UISprite",
        "!UpWugongGroup", "BtnCloseUpWugong", "LabelUpWugongName:UILabel", "BtnPractice:UISprite", "LabelPractice:UILabel",
        "LabelNowLv:UILabel", "LabelUpLv:UILabel", "LabelLessExp:UILabel", "LabelNowExp:UILabel", "AttributesImage*6:UISprite,ImageIndex",
        "LabelNowValue*6:UILabel,LabelIndex", "LabelUpDataValue*6:UILabel,LabelIndex",
        "!TalentGroup", "LabelTalent:UILabel", "LabelTalentName:UILabel", "!TalentScrollView:UIPanel", "!TalentScrollBar:UISlider",
        "TalentWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds",
        "!WuxiaGroup:AudioSource", "LabelWuxiaName:UILabel", "LabelPlace:UILabel", "LabelFriendly:UILabel", "LabelPersonality:UILabel",
        "LabelFeeling:UILabel", "BtnVoice", "BtnExplanation", "!WuxiaTooltipGroup", "LabelWuxiaNarrative:UILabel", "BtnCloseWuxiaTooltip",
        "!WuxiaScrollView:UIPanel", "WuxiaWrapContent:UIWrapContent,UIScrollWrapBounds", "!WuxiaScrollBar:UISlider",
        "!SystemGroup", "BtnSave:UISprite", "LabelSave:UILabel", "BtnLoad:UISprite", "LabelLoad:UILabel", "BtnGoStart:UISprite",
        "LabelGoStart:UILabel", "BtnSaveSystem:UISprite", "LabelSaveSystem:UILabel,SetLabelWord", "LabelWidth:UILabel", "LabelHeight:UILabel",
        "LabelTraditional:UILabel", "LabelSimplified:UILabel", "BtnLeft:UISprite", "BtnRight:UISprite", "BtnWindows:UISprite",
        "BtnTraditional:UISprite", "BtnSimplified:UISprite", "MusicBar:UISlider", "SoundEffectBar:UISlider",
    };

    /// <summary>The four pooled lists: rows of four cells, the cells' inner nodes nested as the
    /// handlers reach them (a clicked image lights its parent cell).</summary>
    static void StatusRows(Transform root)
    {
        // All four lists share one layout. Only the inner nodes and their components differ.
        Rows(root, "ItemRow", "ItemBackgroud", "ItemImage:UITexture,UIDragScrollView,DragDropItem", "LabelAmount:UILabel");
        Rows(root, "WugongRow", "WugongBackgroud", "WugongImage:UISprite,UIDragScrollView,DragDropItem", "LabelLv:UILabel", "UpIcon");
        Rows(root, "TalentRow", "TalentBackgroud", "TalentIcon:UITexture,UIDragScrollView");
        Rows(root, "WuxiaRow", "WuxiaBackgroud", "WuxiaHead:UISprite,UIDragScrollView");
    }

    public void Dispose()
    {
        // Runs after each test so the next Boot starts without this test's screen objects.
        TestGame.ClearScreens();
    }

    /// <summary>A fresh run (hero 1, attribute levels 1, stats as below) with the map, the tutorials and the status screen.</summary>
    void NewRun(int turn = 2)
    {
        TestGame.Boot();
        // A fixed seed keeps anything random repeatable.
        UnityEngine.Random.InitState(3);
        Ps = PlayerStatus.m_Instance = new PlayerStatus();
        Ps.m_iSmart = Ps.m_iSavvy = Ps.m_iCourage = Ps.m_iDingli = Ps.m_iCharm = 1;
        Ps.m_strName = "小明";
        Ps.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        Ps.m_iTurnAmount = turn;
        // The base stats every assertion builds on. For example, weapon 2001 adds 10 Atk and 2
        // Hit, which gives the 60 and 92% shown.
        Ps.m_iHp = 500; Ps.m_iMp = 100; Ps.m_iAtk = 50; Ps.m_iDef = 30;
        Ps.m_fViolentProbability = 5; Ps.m_fViolentMagnification = 150; Ps.m_fDodge = 5; Ps.m_fHit = 90; Ps.m_fSpeed = 10;
        Map = TestGame.Layer<UIMap>("Group", "MapImage:UISprite,TweenPosition,TweenAlpha", "BtnStatus:TweenPosition,TweenAlpha",
            "!PromptGroup", "BtnOk:UISprite", "BtnClose:UISprite", "BtnConfirm:UISprite", "LabelMsg:UILabel", "BigMapGroup");
        // The slide target is set so that opening the status screen moves the map image to a known
        // position.
        N(Map, "MapImage").GetComponent<TweenPosition>().to = new Vector3(0f, -300f, 0f);
        Teach = TestGame.Layer<UITeaching>("!Group", "!TeachingBackground:UITexture", "TeachingImage*6:UISprite,ImageIndex",
            "LabelTeaching*4:UILabel,LabelIndex", "!Teaching2Group", "BtnRead:UISprite", "LabelRead:UILabel");
        Status = TestGame.Layer<UIStatus>(StatusRows, StatusNodes);
        // One frame lets each screen's Start run.
        TestGame.Frames(1);
    }

    // ---- open and close ----

    [Fact]
    public void Open_FillsStatsGearAndItems_TabsSwitch_TutorialsOnce_CloseAndEscapeBackToMap()
    {
        // Turn 1 makes the first visit show tutorial 3.
        NewRun(turn: 1);
        Ps.AddPlayerValue(25, 2001);
        // 2001 is worn. The two 3001s stack into one cell with amount 2.
        Ps.Equipment(0, Ps.m_CarryItemList[0]);
        Ps.AddPlayerValue(25, 3001);
        Ps.AddPlayerValue(25, 3001);
        Click(Map, "BtnStatus");

        Assert.True(On(Status, "Group"));
        Assert.Equal(new Vector3(0f, -300f, 0f), N(Map, "MapImage").transform.localPosition);   // the map's controls slid away
        // Atk 50 + 10 and Hit 90 + 2 from the worn 2001. Resistance 0 is shown with one decimal.
        Assert.Equal(("小明", "500", "60", "92%", "0.0%"), (Text(Status, "LabelName"), Text(Status, "LabelHp"), Text(Status, "LabelAtk"),
            Text(Status, "LabelHit"), Text(Status, "LabelResistance", 0)));
        Assert.Equal(("1", Word(2, 1)), (Text(Status, "LabelSavvyLv"), Text(Status, "LabelSavvy")));
        Assert.Equal("hero1_SkeletonData", N(Status, "PlayerImage").GetComponent<SkeletonAnimator>().skeletonDataAsset.name);
        Assert.True(On(Status, "WeaponryImage") && !On(Status, "ArmorImage"));
        Assert.Equal("Item2001", N(Status, "WeaponryImage").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal(new[] { "Item3001" }, Shown());
        Assert.Equal("2", Text(Status, "LabelAmount", 0));

        // Tutorial 3 on the first visit of turn 1; Escape waits until it is read.
        Assert.True(On(Teach, "Group"));
        Escape();
        Assert.True(On(Status, "Group"));
        Click(Teach, "TeachingBackground");
        Assert.False(On(Teach, "Group"));

        string[] groups = { "BtnKindGroup", "KofuGroup", "TalentGroup", "WuxiaGroup", "SystemGroup" };
        // Each tab lights its own group and turns the previous one off. Tab n's sprite is
        // UIStatusBtn 14 + 2n, so tab 4 is 22.
        for (int tab = 1; tab < 5; tab++)
        {
            Click(Status, "BtnTab", tab);
            Assert.True(On(Status, groups[tab]));
            Assert.False(On(Status, groups[tab - 1]));
            Assert.Equal("UIStatusBtn" + (14 + 2 * tab), Sprite(Status, "BtnTab", tab));
            Assert.Equal(tab == 1, On(Teach, "Group"));   // tutorial 4 with the martial arts
            if (tab == 1) Click(Teach, "TeachingBackground");
        }
        // The line image belongs only to the gear tab.
        Assert.False(On(Status, "LineImage"));
        Click(Status, "BtnTab", 0);
        Assert.True(On(Status, "BtnKindGroup") && On(Status, "LineImage") && !On(Status, "SystemGroup"));

        Click(Status, "BtnClose");
        Assert.False(On(Status, "Group"));
        Assert.Equal(Vector3.zero, N(Map, "MapImage").transform.localPosition);   // and back
        Click(Map, "BtnStatus");
        Click(Status, "BtnTab", 1);
        // The screen reopens without either tutorial.
        Assert.False(On(Teach, "Group"));   // both tutorials only once
        Escape();
        Assert.False(On(Status, "Group"));
        Assert.Equal(Vector3.zero, N(Map, "MapImage").transform.localPosition);
    }

    [Fact]
    public void Open_FromBattle_GearTabOnly_CloseHandsTheNewStatsBackToTheBattle()
    {
        NewRun();
        // A battle screen with only the nodes that closing the status screen touches.
        UIBattle battle = TestGame.Layer<UIBattle>("!Group", "PlayerItemIcon:UITexture");
        TestGame.Frames(1);   // its Start reads the talent table
        BattleUseData use = new BattleUseData();
        // The private use data is set by reflection so closing can write the new stats into it.
        Field<UIBattle>("m_PlayerUseData").SetValue(battle, use);   // a battle under way (UIBattle.Show makes it)
        Ps.AddPlayerValue(25, 2001);

        // Opened from battle, only the gear tab is on.
        Status.BattleShow(1);
        Assert.True(On(Status, "BtnTab", 0));
        Assert.All(Enumerable.Range(1, 4), t => Assert.False(On(Status, "BtnTab", t)));
        EquipByDoubleClick(0);
        Escape();
        Assert.False(On(Status, "Group"));
        Assert.True(On(battle, "Group"));
        // Escape hands the worn 2001's Atk (50 + 10) to the battle and leaves the map image where
        // it was.
        Assert.Equal(60, use.m_iAtk);
        Assert.Equal(Vector3.zero, N(Map, "MapImage").transform.localPosition);   // the map was not touched

        Status.Show();   // from the map again: every tab
        Assert.All(Enumerable.Range(0, 5), t => Assert.True(On(Status, "BtnTab", t)));
    }

    // ---- items ----

    [Fact]
    public void Items_KindFilters_Tooltip_CompareArrows_EquipByDoubleClickAndDrop_UnequipBySlot()
    {
        NewRun();
        // One or more items of every kind. The kind buttons filter the list.
        foreach (int id in new[] { 2001, 2002, 3001, 1001, 4001, 4002, 5001, 14000, 6001, 7001 }) Ps.AddPlayerValue(25, id);
        Status.Show();
        // Kind 0 holds weapons and armour. The kinds array gives what buttons 1 to 4 show.
        Assert.Equal(new[] { "Item2001", "Item2002", "Item3001" }, Shown());
        string[][] kinds = { null, new[] { "Item5001", "Item14000" }, new[] { "Item1001", "Item4001", "Item4002" }, new[] { "Item6001" }, new[] { "Item7001" } };
        for (int k = 1; k < 5; k++)
        {
            Click(Status, "BtnKind", k);
            Assert.Equal(kinds[k], Shown());
        }
        Click(Status, "BtnKind", 1);
        Hover(Status, "ItemImage", 1);   // item 14000 names its people by id
        Assert.Equal("[FFF3D6]" + Word(1, 1) + "託你轉交給" + Word(1, 3) + "的書信。[-]", Text(Status, "LabelTooltip"));
        Assert.False(On(Status, "LabelEffect"));

        Click(Status, "BtnKind", 0);
        // Cell 1 of kind 0 is 2002: its tooltip lists +15 Atk and +5% critical chance, and no
        // third line.
        Hover(Status, "ItemImage", 1);
        Assert.True(On(Status, "ItemTooltipGroup"));
        Assert.Equal(("鐵劍", "[FFF3D6]鍛鐵打成的長劍。[-]"), (Text(Status, "LabelItemName"), Text(Status, "LabelTooltip")));
        Assert.Equal(("UIStatusImage5", "+15", "UIStatusImage7", "+5%"), (Sprite(Status, "AddIcon", 0), Text(Status, "LabelItemAdd", 0),
            Sprite(Status, "AddIcon", 1), Text(Status, "LabelItemAdd", 1)));
        Assert.False(On(Status, "AddIcon", 2));
        N(Status, "ItemImage", 1).SendMessage("OnHover", false);
        Assert.False(On(Status, "ItemTooltipGroup"));

        // Double-clicking cell 0 (2001) equips it, plays the equip sound and takes it out of the
        // list.
        EquipByDoubleClick(0);
        Assert.Equal("Sys11_1", NGUITools.lastClip.name);
        Assert.Equal(("60", "92%", "Item2001"), (Text(Status, "LabelAtk"), Text(Status, "LabelHit"), N(Status, "WeaponryImage").GetComponent<UITexture>().mainTexture.name));
        Assert.Equal(new[] { "Item2002", "Item3001" }, Shown());

        // Selecting compares with the worn weapon: Atk 60 - 10 + 15 = 65 with an up arrow, Hit 92
        // - 2 = 90 with a down arrow, critical chance 5 + 5 = 10%. An unchanged stat such as Def
        // stays white with no arrow.
        Select(0);   // 2002 against the 2001 worn
        Assert.Equal("UIStatusBase14", Sprite(Status, "ItemBackgroud", 0));
        Assert.Equal(("65", "UIStatusImage1", Color.red), (Text(Status, "LabelAtk"), Sprite(Status, "UpDownImage", 2), Label(Status, "LabelAtk").color));
        Assert.Equal(("90%", "UIStatusImage2"), (Text(Status, "LabelHit"), Sprite(Status, "UpDownImage", 7)));
        Assert.Equal(("10%", "UIStatusImage1"), (Text(Status, "LabelViolentP"), Sprite(Status, "UpDownImage", 4)));
        Assert.True(On(Status, "UpDownImage", 2) && !On(Status, "UpDownImage", 3));
        Assert.Equal(("30", Color.white), (Text(Status, "LabelDef"), Label(Status, "LabelDef").color));

        // Dropping on the weapon box swaps: 2002 is worn and 2001 returns to the list in no fixed
        // order, hence the sort.
        Drop("ItemImage", 0, N(Status, "WeaponryBox"));
        Assert.Equal((2002, 65, 90f, 10f), (Ps.m_Weaponry.m_iID, Ps.m_iAtk, Ps.m_fHit, Ps.m_fViolentProbability));
        Assert.Equal(("65", Color.white), (Text(Status, "LabelAtk"), Label(Status, "LabelAtk").color));
        Assert.Equal("Item2002", N(Status, "WeaponryImage").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal(new[] { "Item2001", "Item3001" }, Shown().OrderBy(s => s));

        int armour = Array.IndexOf(Shown(), "Item3001");
        // A drop on a box of the wrong kind is ignored.
        Drop("ItemImage", armour, N(Status, "WeaponryBox"));   // not a weapon: stays
        Assert.Equal(2002, Ps.m_Weaponry.m_iID);
        Assert.Null(Ps.m_Armor);
        Drop("ItemImage", armour, N(Status, "ArmorBox"));
        // Armour 3001 gives Def 30 + 8 and HP 500 + 50.
        Assert.Equal(("38", "550"), (Text(Status, "LabelDef"), Text(Status, "LabelHp")));
        Assert.True(On(Status, "ArmorImage"));

        // Double-clicking the box takes the weapon off, brings all three stats back to base and
        // returns it to the list.
        N(Status, "WeaponryBox").SendMessage("OnDoubleClick");
        Assert.Null(Ps.m_Weaponry);
        Assert.False(On(Status, "WeaponryImage"));
        Assert.Equal(("50", "90%", "5%"), (Text(Status, "LabelAtk"), Text(Status, "LabelHit"), Text(Status, "LabelViolentP")));
        Assert.Equal(new[] { "Item2001", "Item2002" }, Shown().OrderBy(s => s));

        // Cell 10 has no item, so selecting and double-clicking it change nothing.
        EquipByDoubleClick(10);                      // an emptied cell: no tooltip, nothing to compare or equip
        Assert.False(On(Status, "ItemTooltipGroup"));
        Assert.Equal(("50", Color.white), (Text(Status, "LabelAtk"), Label(Status, "LabelAtk").color));
        Assert.Equal(new[] { "Item2001", "Item2002" }, Shown().OrderBy(s => s));
    }

    // ---- martial arts ----

    [Fact]
    public void MartialArts_LevelsAndUpMark_Tooltip_PractiseSpendsEssence_DropEquipsAndDoubleClickEmpties()
    {
        NewRun();
        Ps.AddPlayerValue(22, 3);
        Ps.AddPlayerValue(22, 1);
        Ps.AddPlayerValue(2, 9);   // savvy 1: rate 10 + 1 x 2 = 12; art 3 costs 120 / 12 = 10, art 1 100 / 12 = 8
        Status.Show();
        Click(Status, "BtnTab", 1);
        // Arts are listed in the order they were learned: art 3 first, then art 1.
        Assert.Equal(("UIWugongImage3", "UIWugongImage1", "1"), (Sprite(Status, "WugongImage", 0), Sprite(Status, "WugongImage", 1), Text(Status, "LabelLv", 0)));
        Assert.False(On(Status, "WugongImage", 2));
        // The up mark shows only on an art whose cost the held essence covers: 9 pays art 1's 8
        // but not art 3's 10.
        Assert.Equal((false, true), (On(Status, "UpIcon", 0), On(Status, "UpIcon", 1)));

        Hover(Status, "WugongImage", 0);
        Assert.True(On(Status, "WugongTooltip"));
        Assert.Equal((Word(3, 3), "12", Word(5, 40), "UIStatusImage25"), (Text(Status, "LabelWugongName"), Text(Status, "LabelWugongMp"),
            Text(Status, "LabelAttributes"), Sprite(Status, "WugongColorImage")));
        // The tooltip is the description, a formatted level line, then the attached skill's
        // explanation in its own colour.
        Assert.Equal("[FFF3D6]腿法連環，快如疾風。\n" + string.Format(Word(5, 138), 110, 8) + "[-]\n[30BBA6]"
            + Game.KofuAttachData.GetKofuAttachNode(1).m_strExplanation + "[-]", Text(Status, "WugongTooltip"));
        // Art 3's growth row at level 1: +10 HP and +2 Atk.
        Assert.Equal(("UIStatusImage3", "+10", "UIStatusImage5", "+2"), (Sprite(Status, "WugongAddIcon", 0), Text(Status, "LabelWugongAdd", 0),
            Sprite(Status, "WugongAddIcon", 1), Text(Status, "LabelWugongAdd", 1)));
        Assert.False(On(Status, "WugongAddIcon", 2));

        // A click on an art the player cannot afford opens no level-up panel.
        Click(Status, "WugongImage", 0);   // too dear
        Assert.False(On(Status, "UpWugongGroup"));
        PressClick(Status, "WugongImage", 1);
        Assert.True(On(Status, "UpWugongGroup"));
        Assert.Equal((Word(3, 1), "1", "2", "8", "9"), (Text(Status, "LabelUpWugongName"), Text(Status, "LabelNowLv"), Text(Status, "LabelUpLv"),
            Text(Status, "LabelLessExp"), Text(Status, "LabelNowExp")));
        // Art 1 levelling to 2 would give HP 500 + 20 and Atk 50 + 3. Its row has no fifth
        // attribute.
        Assert.Equal(("UIStatusImage3", "500", "520"), (Sprite(Status, "AttributesImage", 0), Text(Status, "LabelNowValue", 0), Text(Status, "LabelUpDataValue", 0)));
        Assert.Equal(("UIStatusImage5", "53"), (Sprite(Status, "AttributesImage", 2), Text(Status, "LabelUpDataValue", 2)));
        Assert.False(On(Status, "AttributesImage", 4));

        // Practising spends 8 of the 9 essence, raises the art to level 2, applies the growth and
        // clears its up mark.
        Press(Status, "BtnPractice");
        Assert.Equal((1, 2, 520, 53), (Ps.m_iEssenceExp, Ps.GetWuGongLv(1), Ps.m_iHp, Ps.m_iAtk));
        Assert.Equal(("520", "53", "2"), (Text(Status, "LabelHp"), Text(Status, "LabelAtk"), Text(Status, "LabelLv", 1)));
        Assert.False(On(Status, "UpWugongGroup") || On(Status, "UpIcon", 1));

        // m_EquipWugong holds one art id per slot, 0 for empty.
        Drop("WugongImage", 0, N(Status, "KofuBox", 2));
        Assert.Equal(new[] { 0, 0, 3, 0, 0 }, Ps.m_EquipWugong);
        Assert.True(On(Status, "KofuIcon", 2));
        Assert.Equal("Wugong3", N(Status, "KofuIcon", 2).GetComponent<UITexture>().mainTexture.name);
        Drop("WugongImage", 1, N(Status, "KofuBox", 0));
        // An art can sit in only one slot: dropping it on slot 4 empties slot 2.
        Drop("WugongImage", 0, N(Status, "KofuBox", 4));   // one slot a skill: the old one empties
        Assert.Equal(new[] { 1, 0, 0, 0, 3 }, Ps.m_EquipWugong);
        Assert.False(On(Status, "KofuIcon", 2));
        N(Status, "KofuBox", 4).SendMessage("OnDoubleClick");
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Ps.m_EquipWugong);
        Assert.False(On(Status, "KofuIcon", 4));
    }

    // ---- talents ----

    [Fact]
    public void Talents_ListAndEachExplanation()
    {
        NewRun();
        // The talent list shows exactly these three, and the first one's name and explanation are
        // shown until another is clicked.
        foreach (int id in new[] { 1, 12, 13 }) Ps.AddPlayerValue(23, id);
        Status.Show();
        Click(Status, "BtnTab", 2);
        Assert.True(On(Status, "TalentIcon", 2) && !On(Status, "TalentIcon", 3));
        Assert.Equal("Talent1", N(Status, "TalentIcon", 0).GetComponent<UITexture>().mainTexture.name);
        Assert.Equal((Game.TalentData.GetTalentDataNode(1).m_strName, "修練武功所需的精華減少。"), (Text(Status, "LabelTalentName"), Text(Status, "LabelTalent")));
        Click(Status, "TalentIcon", 2);
        Assert.Equal(("堅甲護身", "防具防禦效果提升。"), (Text(Status, "LabelTalentName"), Text(Status, "LabelTalent")));
    }

    // ---- characters ----

    [Fact]
    public void Characters_FriendsShownInUi_DetailsNarrativeAndVoice()
    {
        NewRun();
        Status.Show();
        // Nobody is known yet: no heads, an empty name, and the explanation button does nothing.
        Click(Status, "BtnTab", 3);   // nobody known yet
        Assert.False(On(Status, "WuxiaHead", 0));
        Assert.Equal("", Text(Status, "LabelWuxiaName"));
        Click(Status, "BtnExplanation");
        Assert.False(On(Status, "WuxiaTooltipGroup"));

        // AddFeelingLv raises the NPC named by m_iOpenWuxiaID, so the id is set before each call.
        Ps.m_iOpenWuxiaID = 2;
        Ps.AddFeelingLv(1);
        Ps.m_iOpenWuxiaID = 3;
        Ps.AddFeelingLv(2);
        Ps.GetNpcStatus(6).m_iFeelingLv = 3;   // a friend the UI does not show (NpcData UIShow 0)
        // Switching tabs away and back redraws the list with the new friends.
        Click(Status, "BtnTab", 0);
        Click(Status, "BtnTab", 3);
        // Heads are drawn from the NPC's id (2 and 3). The hidden NPC 6 gets no third cell.
        Assert.Equal(("UIFeelingImage2", "UIFeelingImage3"), (Sprite(Status, "WuxiaHead", 0), Sprite(Status, "WuxiaHead", 1)));
        Assert.False(On(Status, "WuxiaHead", 2));
        Assert.Equal("UIFeelingBase2", Sprite(Status, "WuxiaBackgroud", 0));
        Assert.Equal((Word(1, 2), Word(5, 34), Word(2, 33), Word(2, 27), "0"), (Text(Status, "LabelWuxiaName"), Text(Status, "LabelPlace"),
            Text(Status, "LabelPersonality"), Text(Status, "LabelFriendly"), Text(Status, "LabelFeeling")));

        // Clicking a head moves the highlight to it and shows that NPC's details.
        Click(Status, "WuxiaHead", 1);
        Assert.Equal(("UIFeelingBase1", "UIFeelingBase2"), (Sprite(Status, "WuxiaBackgroud", 0), Sprite(Status, "WuxiaBackgroud", 1)));
        Assert.Equal((Word(1, 3), Word(2, 34), Word(2, 28)), (Text(Status, "LabelWuxiaName"), Text(Status, "LabelPersonality"), Text(Status, "LabelFriendly")));
        Click(Status, "BtnExplanation");
        Assert.True(On(Status, "WuxiaTooltipGroup"));
        Assert.Equal("愛讀書的書生。", Text(Status, "LabelWuxiaNarrative"));
        Click(Status, "BtnCloseWuxiaTooltip");
        Assert.False(On(Status, "WuxiaTooltipGroup"));
        Click(Status, "BtnVoice");
        AudioSource voice = N(Status, "WuxiaGroup").GetComponent<AudioSource>();
        Assert.Equal(("npc3_voice", true), (voice.clip.name, voice.isPlaying));
    }

    // ---- system ----

    [Fact]
    public void System_SaveAndLoadOpenSaveLoad_FieldSaveTalks_BackToTitleAsksFirst()
    {
        NewRun();
        UISaveLoad saveLoad = TestGame.Layer<UISaveLoad>("!Group", "BtnClose", "!PromptGroup", "LabelMsg:UILabel", "DataBox*4:UISprite,UIButtonScale,ImageIndex",
            "PlayerImage*4:UITexture,ImageIndex", "LabelName*4:UILabel,LabelIndex", "LabelTurn*4:UILabel,LabelIndex", "LabelDay*4:UILabel,LabelIndex",
            "LabelRound*4:UILabel,LabelIndex", "LabelPlace*4:UILabel,LabelIndex", "LabelTime*4:UILabel,LabelIndex", "PassImage*4:UISprite,ImageIndex");
        UITalk talk = TestGame.Layer<UITalk>("!Group", "MemoryBtnGroup", "MemoryGroup", "DrinkTalkGroup", "YizhuangBtnGroup", "YizhuangBackground",
            "SelectBtnGroup", "TalkGroup", "LabelName:UILabel", "LabelMsg:UILabel", "MsgBackground:UISprite,TweenAlpha,AudioSource",
            "NextImage", "TalkHead*3:SkeletonAnimator,ImageIndex", "TalkBackground");
        // Slot 2 holds data, so pressing it opens the Yes/No prompt, whose question shows which
        // mode the screen is in.
        Ps.m_SaveDataTitleList[2] = new SaveDataTitleNode { m_bHaveData = true, m_strPlayerName = "小明", m_iRound = 3 };

        OpenSystem();
        // Save hides the status screen and opens the save screen in mode 1.
        Press(Status, "BtnSave");
        Assert.False(On(Status, "Group") || On(Status, "SystemGroup"));
        Assert.True(On(saveLoad, "Group"));
        N(saveLoad, "DataBox", 2).SendMessage("OnPress", true);
        Assert.Equal(Word(5, 177), Text(saveLoad, "LabelMsg"));   // mode 1 writes

        OpenSystem();
        Press(Status, "BtnLoad");
        Assert.False(On(Status, "Group"));
        N(saveLoad, "DataBox", 2).SendMessage("OnPress", true);
        Assert.Equal(Word(5, 176), Text(saveLoad, "LabelMsg"));   // mode 2 reads

        // On a field map, Save starts talk 40101 instead of opening the save screen.
        Field<UIMap>("m_iMapIndex").SetValue(Map, 4);   // on a field map
        N(saveLoad, "Group").SetActive(false);
        OpenSystem();
        Press(Status, "BtnSave");
        Assert.False(On(saveLoad, "Group"));
        Assert.True(On(talk, "Group"));
        Assert.Equal("[FFF3D6]" + Game.TalkData.GetTalkGroupNode(40101).m_TalkNodeList[0].m_strMsg + "[-]", Text(talk, "LabelMsg"));

        OpenSystem();
        // Back-to-title asks first, through the map's prompt.
        Press(Status, "BtnGoStart");
        Assert.False(On(Status, "Group"));
        Assert.True(On(Map, "PromptGroup"));
        Assert.Equal(Word(5, 227), Text(Map, "LabelMsg"));
    }

    [Fact]
    public void System_SettingsAsOnTheTitle_SaveWritesTheFile_LanguageReloadsDataAndLabels()
    {
        NewRun();
        TestGame.Layer<UIStart>("Group", "!SystemGroup");
        SettingDataNode setting = GameSetting.m_Instance.m_SettingDataNode;
        (bool windows, int rect) = (setting.m_bWindows, setting.m_iRectIndex);
        setting.m_bWindows = true;
        setting.m_iRectIndex = 2;
        PlayerPrefs.SetFloat("music", 0.5f);
        PlayerPrefs.SetFloat("SoundEffect", 0.25f);
        // The label is set to show word (1, 2) so the check after the language change proves the
        // labels were relabelled.
        SetLabelWord word = N(Status, "LabelSaveSystem").GetComponent<SetLabelWord>();
        word.m_iKind = 1;
        word.m_iID = 2;
        string file = Path.Combine(TestGame.DataPath, "Config", "GameSetting", "GameSetting.Save");
        // The settings file is read now and written back in finally, since a later start reads it.
        string before = File.ReadAllText(file);   // a later start reads the file: it is put back
        try
        {
            OpenSystem();
            // Rect index 2 is 1280 x 720. In window mode the height label is shown.
            Assert.Equal(("1280", "720", true), (Text(Status, "LabelWidth"), Text(Status, "LabelHeight"), On(Status, "LabelHeight")));
            Assert.Equal(("UIStatusImage22", "UIStatusImage22", "UIStatusImage21"), (Sprite(Status, "BtnWindows"), Sprite(Status, "BtnTraditional"), Sprite(Status, "BtnSimplified")));
            Assert.Equal((0.5f, 0.25f), (N(Status, "MusicBar").GetComponent<UISlider>().value, N(Status, "SoundEffectBar").GetComponent<UISlider>().value));

            // Right steps to rect index 3, 1366 x 768.
            Press(Status, "BtnRight");
            Assert.Equal(("1366", "768"), (Text(Status, "LabelWidth"), Text(Status, "LabelHeight")));
            Click(Status, "BtnWindows");
            // Turning window mode off hides the height label.
            Assert.Equal((false, "UIStatusImage21"), (On(Status, "LabelHeight"), Sprite(Status, "BtnWindows")));
            Click(Status, "BtnSimplified");
            Assert.Equal(("UIStatusImage21", "UIStatusImage22"), (Sprite(Status, "BtnTraditional"), Sprite(Status, "BtnSimplified")));
            N(Status, "MusicBar").GetComponent<UISlider>().value = 0.3f;
            // Slider changes apply on drag: music goes to the prefs and the main camera's
            // AudioSource, sound effects to the prefs and NGUITools.soundVolume.
            N(Status, "MusicBar").SendMessage("OnDrag", Vector2.zero);
            Assert.Equal((0.3f, 0.3f), (PlayerPrefs.GetFloat("music"), Camera.main.GetComponent<AudioSource>().volume));
            N(Status, "SoundEffectBar").GetComponent<UISlider>().value = 0.7f;
            N(Status, "SoundEffectBar").SendMessage("OnDrag", Vector2.zero);
            Assert.Equal((0.7f, 0.7f), (PlayerPrefs.GetFloat("SoundEffect"), NGUITools.soundVolume));

            Press(Status, "BtnSaveSystem");
            Assert.Equal((1920, 1080, true), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen));   // full screen is always 1920 x 1080
            // Saving stores window mode off, rect 3 and the simplified word style.
            Assert.Equal((false, 3, "zh-cn"), (setting.m_bWindows, setting.m_iRectIndex, setting.m_strWordStyle));
            // Spaces are stripped so the check does not depend on how the JSON is spaced.
            string saved = File.ReadAllText(file).Replace(" ", "");
            Assert.Contains("\"m_iRectIndex\":3", saved);
            Assert.Contains("zh-cn", saved);
            Assert.Equal("赵大山", Word(1, 2));   // the tables were read again
            Assert.Equal(("赵大山", "愚钝"), (Text(Status, "LabelSaveSystem"), Text(Status, "LabelSavvy")));
        }
        finally
        {
            File.WriteAllText(file, before);
            // The traditional tables are reloaded so later tests read the same words as before.
            if (setting.m_strWordStyle != "zh-tw")
            {
                setting.m_strWordStyle = "zh-tw";
                GameSetting.m_Instance.SetWordStyle();
                Game.ReLoadData();
            }
            (setting.m_bWindows, setting.m_iRectIndex) = (windows, rect);
            PlayerPrefs.SetFloat("music", 1f);
            PlayerPrefs.SetFloat("SoundEffect", 1f);
            NGUITools.soundVolume = 1f;
        }
    }

    // ---- the rules ----

    [Fact]
    public void Equip_SwapPutsTheOldWeaponBack_Talent12ScalesItsAtk_InCompareAndOnEquip()
    {
        NewRun();
        Ps.AddPlayerValue(23, 12);   // x 1.2
        foreach (int id in new[] { 2001, 2002 }) Ps.AddPlayerValue(25, id);
        Status.Show();
        Select(0);
        // 2001's 10 Atk counts as 12 under talent 12.
        Assert.Equal("62", Text(Status, "LabelAtk"));   // empty slot: 50 + 10 x 1.2
        EquipByDoubleClick(0);
        Assert.Equal((62, 92f), (Ps.m_iAtk, Ps.m_fHit));
        Select(0);
        // The swap takes off the scaled 12 before adding 2002's 15 x 1.2 = 18.
        Assert.Equal("68", Text(Status, "LabelAtk"));   // 62 - 12 + 15 x 1.2
        EquipByDoubleClick(0);
        Assert.Equal((68, 90f, 10f), (Ps.m_iAtk, Ps.m_fHit, Ps.m_fViolentProbability));
        // The swapped-out weapon returns to the bag and the new one leaves it.
        Assert.True(Ps.CheckItem(2001) && !Ps.CheckItem(2002));
        N(Status, "WeaponryBox").SendMessage("OnDoubleClick");
        // Unequipping takes off the full scaled 18: 68 - 18 = 50.
        Assert.Equal((50, 5f), (Ps.m_iAtk, Ps.m_fViolentProbability));
        Assert.True(Ps.CheckItem(2001) && Ps.CheckItem(2002));
    }

    [Fact]
    public void Armour_Talent13GainedWhileWorn_TakingItOffGivesBackItsDefence()
    {
        NewRun();
        Ps.AddPlayerValue(25, 3001);
        Status.Show();
        EquipByDoubleClick(0);
        Assert.Equal(38, Ps.m_iDef);
        // With talent 13, armour 3001's 8 Def becomes 9.6, counted as 9.
        Ps.AddPlayerValue(23, 13);   // x 1.2 from now on: 30 + 9
        Assert.Equal(39, Ps.m_iDef);
        N(Status, "ArmorBox").SendMessage("OnDoubleClick");
        // Taking it off removes the scaled 9, so Def returns exactly to 30.
        Assert.Equal(30, Ps.m_iDef);
    }

    [Fact]
    public void Accessories_RestoreHpIsAHealNotAStat_MedicineGivesNothing_OtherKindsDoNotDrag()
    {
        NewRun();
        foreach (int id in new[] { 1001, 4001, 4002, 5001 }) Ps.AddPlayerValue(25, id);
        Status.Show();
        Click(Status, "BtnKind", 2);
        // 4002 heals in battle, so hovering shows no stat line and selecting shows no HP arrow.
        Hover(Status, "ItemImage", 2);   // 4002: HP 20 restored in battle
        Assert.False(On(Status, "LabelEffect") || On(Status, "AddIcon", 0));
        Select(2);
        Assert.False(On(Status, "UpDownImage", 0));
        EquipByDoubleClick(2);
        // Wearing 4002 leaves HP at 500.
        Assert.Equal((4002, 500), (Ps.m_Accessories.m_iID, Ps.m_iHp));

        Select(Array.IndexOf(Shown(), "Item4001"));
        // 4001 raises Dodge 5 to 8%. HP still shows no arrow.
        Assert.Equal(("8%", "UIStatusImage1"), (Text(Status, "LabelDodg"), Sprite(Status, "UpDownImage", 6)));
        Assert.False(On(Status, "UpDownImage", 0));
        Drop("ItemImage", Array.IndexOf(Shown(), "Item4001"), N(Status, "AccessoriesBox"));
        Assert.Equal((4001, 8f, 500), (Ps.m_Accessories.m_iID, Ps.m_fDodge, Ps.m_iHp));
        Drop("ItemImage", Array.IndexOf(Shown(), "Item1001"), N(Status, "AccessoriesBox"));
        // Swapping accessories takes 4001's Dodge off again and both earlier accessories return to
        // the bag.
        Assert.Equal((1001, 5f, 500), (Ps.m_Accessories.m_iID, Ps.m_fDodge, Ps.m_iHp));
        Assert.True(Ps.CheckItem(4001) && Ps.CheckItem(4002));

        Click(Status, "BtnKind", 1);
        // Kind 1 items cannot be dragged, so their drop changes nothing.
        Assert.False(N(Status, "ItemImage", 0).GetComponent<DragDropItem>().enabled);
        Drop("ItemImage", 0, N(Status, "AccessoriesBox"));
        Assert.Equal(1001, Ps.m_Accessories.m_iID);
    }

    [Fact]
    public void LevelUp_CostIsExpOverSavvyRate_Talent1LowersIt_GrowthRowFollowsTheLevel_NoneAt10()
    {
        NewRun();
        Ps.m_iSavvy = 3;             // rate 10 + 3 x 2 = 16 (ParameterData 9)
        Ps.AddPlayerValue(22, 3);    // 120 exp a level: 120 / 16 = 7
        // 6 essence is one short of the cost of 7.
        Ps.AddPlayerValue(2, 6);
        Status.Show();
        Click(Status, "BtnTab", 1);
        Assert.False(On(Status, "UpIcon", 0));
        PressClick(Status, "WugongImage", 0);
        Assert.False(On(Status, "UpWugongGroup"));

        Ps.AddPlayerValue(2, 1);
        // The up mark only updates when the list is redrawn.
        Retab();
        Assert.True(On(Status, "UpIcon", 0));
        PressClick(Status, "WugongImage", 0);
        // Growth 103 at level 1: HP 500 + 10 and Atk 50 + 2, with no third row.
        Assert.Equal(("7", "510", "52"), (Text(Status, "LabelLessExp"), Text(Status, "LabelUpDataValue", 0), Text(Status, "LabelUpDataValue", 1)));
        Assert.False(On(Status, "AttributesImage", 2));   // growth 103: HP and Atk
        Press(Status, "BtnPractice");
        WuGongNode art = Ps.GetKofu(3);
        // After the level-up the art's MP cost is 15 and its exp need 120.
        Assert.Equal((0, 2, 510, 52, 15, 120), (Ps.m_iEssenceExp, art.m_iLv, Ps.m_iHp, Ps.m_iAtk, art.m_iMp, art.m_iExp));

        Ps.AddPlayerValue(23, 1);    // rate x 150%: 24, cost 5
        Ps.AddPlayerValue(2, 5);
        Retab();
        PressClick(Status, "WugongImage", 0);
        // Cost 120 / 24 = 5. Growth 104 at level 2 gives Atk 52 + 5 and Dodge 5 + 1.5.
        Assert.Equal(("5", "UIStatusImage5", "57", "UIStatusImage9", "6.5"), (Text(Status, "LabelLessExp"), Sprite(Status, "AttributesImage", 0),
            Text(Status, "LabelUpDataValue", 0), Sprite(Status, "AttributesImage", 1), Text(Status, "LabelUpDataValue", 1)));   // growth 104 at level 2
        Press(Status, "BtnPractice");
        Assert.Equal((0, 3, 57, 6.5f), (Ps.m_iEssenceExp, art.m_iLv, Ps.m_iAtk, Ps.m_fDodge));

        // Nine more level-ups from level 3 would pass 10, but the level shows 10 and the up mark
        // stays off.
        for (int lv = 3; lv < 12; lv++) Ps.WuGongLvUp(3);
        Ps.AddPlayerValue(2, 100);
        Retab();
        Assert.Equal(("10", false), (Text(Status, "LabelLv", 0), On(Status, "UpIcon", 0)));
        PressClick(Status, "WugongImage", 0);
        // At the top level no panel opens and the tooltip drops its growth row.
        Assert.False(On(Status, "UpWugongGroup"));
        Hover(Status, "WugongImage", 0);
        Assert.False(On(Status, "LabelAdd"));
        Assert.StartsWith("[FFF3D6]腿法連環，快如疾風。\n" + string.Format(Word(5, 152), 182) + "[-]", Text(Status, "WugongTooltip"));
    }

    [Fact]
    public void Escape_ClosesTheLevelUpPanelAndTheNarrativeFirst_ThenTheScreen()
    {
        NewRun();
        Ps.AddPlayerValue(22, 1);
        Ps.AddPlayerValue(2, 100);
        Ps.m_iOpenWuxiaID = 2;
        Ps.AddFeelingLv(1);
        Click(Map, "BtnStatus");
        Click(Status, "BtnTab", 1);
        PressClick(Status, "WugongImage", 0);
        // The first Escape closes only the level-up panel without spending the 100 essence. The
        // next closes the narrative, and the last closes the screen and slides the map back.
        Escape();
        Assert.True(On(Status, "Group") && !On(Status, "UpWugongGroup"));
        Assert.Equal(100, Ps.m_iEssenceExp);
        Click(Status, "BtnTab", 3);
        Click(Status, "BtnExplanation");
        Escape();
        Assert.True(On(Status, "Group") && !On(Status, "WuxiaTooltipGroup"));
        Escape();
        Assert.False(On(Status, "Group"));
        Assert.Equal(Vector3.zero, N(Map, "MapImage").transform.localPosition);
    }

    // ---- helpers ----

    void OpenSystem()
    {
        Status.Show();
        Click(Status, "BtnTab", 4);
    }

    /// <summary>The martial-arts list is drawn when its tab opens.</summary>
    void Retab()
    {
        // Switching to another tab and back redraws the martial-arts list.
        Click(Status, "BtnTab", 0);
        Click(Status, "BtnTab", 1);
    }

    /// <summary>The item images of the filtered list now drawn, in cell order.</summary>
    string[] Shown()
    {
        // Only the first 16 cells are read. A cell counts as drawn when its texture is enabled.
        return Enumerable.Range(0, 16).Select(i => N(Status, "ItemImage", i).GetComponent<UITexture>())
            .Where(t => t.enabled).Select(t => t.mainTexture.name).ToArray();
    }

    /// <summary>As the mouse does: over the cell, press, release, click.</summary>
    void Select(int cell)
    {
        Hover(Status, "ItemImage", cell);
        PressClick(Status, "ItemImage", cell);
    }

    void EquipByDoubleClick(int cell)
    {
        Select(cell);
        // The double click comes after a full select, as a real double click would.
        N(Status, "ItemImage", cell).SendMessage("OnDoubleClick");
    }

    /// <summary>Pressed on the cell, dragged and let go over the surface (NGUI's drag-drop release).</summary>
    void Drop(string name, int cell, GameObject surface)
    {
        N(Status, name, cell).SendMessage("OnPress", true);
        // The press starts the drag, then the release is called directly with the surface it lands
        // on.
        N(Status, name, cell).GetComponent<DragDropItem>().OnDragDropRelease(surface);
    }

    static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        // One frame lets the screens' Update read the key.
        TestGame.Frames(1);
    }

    static FieldInfo Field<T>(string name) { return typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance); }
    static string Word(int kind, int id) { return Game.StringData.GetWord(kind, id); }
    static UILabel Label(Component layer, string name, int i = 0) { return N(layer, name, i).GetComponent<UILabel>(); }
    static string Sprite(Component layer, string name, int i = 0) { return N(layer, name, i).GetComponent<UISprite>().spriteName; }
    static void Hover(Component layer, string name, int i = 0) { N(layer, name, i).SendMessage("OnHover", true); }
    /// <summary>
    /// Press first, then click, the order NGUI sends them.
    /// </summary>
    static void PressClick(Component layer, string name, int i = 0)
    {
        Press(layer, name, i);
        Click(layer, name, i);
    }

    /// <summary>Five rows (RowIndex 0..4) of four cells; the cell and the nodes in it carry BackpackData (slot, row).</summary>
    static void Rows(Transform root, string row, string cell, params string[] inner)
    {
        for (int r = 0; r < 5; r++)
        {
            Transform rowNode = TestGame.Make(root, row + ":RowIndex,UIDragScrollView", r, 0).transform;
            for (int s = 0; s < 4; s++)
            {
                Transform cellNode = TestGame.Make(rowNode, cell + ":UISprite,BackpackData", s, r).transform;
                foreach (string spec in inner)
                {
                    // BackpackData is added to every inner node: "LabelAmount:UILabel" becomes
                    // "LabelAmount:UILabel,BackpackData" and "UpIcon" becomes
                    // "UpIcon:BackpackData". The slot and row go to Make as its indices.
                    TestGame.Make(cellNode, spec + (spec.Contains(':') ? "," : ":") + "BackpackData", s, r);
                }
            }
        }
    }
}
