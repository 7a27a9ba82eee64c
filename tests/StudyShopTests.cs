/*
 * Tests that boot a test game, build the study, tutorial and shop screens with named child nodes,
 * and drive them through presses, clicks, hovers and key presses. They then check labels, sprites,
 * active flags and the player's status. The screens live in static fields that NewRun replaces for
 * every test, and NewRun also swaps in a fresh PlayerStatus singleton. Tests therefore must call
 * NewRun before touching any screen. Shop stock depends on round, missions, talents and a random
 * threshold. Some tests pin that threshold through NewRun so the rolled stock is predictable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Study (UIStudy), tutorials (UITeaching) and the shop (UIStore), driven through their handlers
/// on the screens they cross (UIMap, UITalk, UIWuxia, UIBattle, UIStatus).
/// </summary>
public class StudyShopTests
{
    /// <summary>
    /// Screens shared by the helpers and every test; NewRun rebuilds all of them, so a value seen
    /// here always belongs to the current run only after NewRun has returned.
    /// </summary>
    static UIMap Map;
    static UITalk Talk;
    static UIStudy Study;
    static UIStore Store;
    static UITeaching Teaching;

    /// <summary>A fresh run at round 1 with the screens; the shop reads its random threshold (ParameterData 16) as it starts.</summary>
    static PlayerStatus NewRun(float threshold = 50)
    {
        TestGame.Boot();
        TestGame.ClearScreens();
        // The new status is stored as the singleton so every screen that reads
        // PlayerStatus.m_Instance works on this run rather than on one left over from an earlier
        // test.
        PlayerStatus ps = PlayerStatus.m_Instance = new PlayerStatus();
        ps.m_iSmart = ps.m_iSavvy = ps.m_iCourage = ps.m_iDingli = ps.m_iCharm = 1;     // as character creation sets them
        // Starts the run from the first user data node; the tests below assume this leaves round
        // 1, no money and no books, as the first study check relies on.
        ps.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        // Each string names a child node and the components it carries; nodes written with a star
        // count are later addressed by index through On, Text and N.
        Map = TestGame.Layer<UIMap>("Group", "BigMapGroup", "!PromptGroup", "BtnOk:UISprite", "BtnClose:UISprite", "LabelMsg:UILabel",
            "BtnConfirm:UISprite", "!ObtainGroup", "ItemBase:UISprite,TweenPosition", "ItemIcon:UITexture", "LabelTitel:UILabel",
            "LabelItemName:UILabel", "LabelAmount:UILabel", "!ObtainBase");
        Talk = TestGame.Layer<UITalk>(TalkTests.TalkNodes);
        // Study icons come four per book row, so icon index is row times four plus slot, which the
        // icon check in the first study test depends on.
        Study = TestGame.Layer<UIStudy>("!Group", "BtnClose", "BtnStudy:UISprite,BoxCollider", "LabelStudy:UILabel", "LabelAdd:UILabel",
            "BookScrollBar:UISlider", "BookScrollView:UIPanel", "BookWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds",
            "BookRowBtn*6:UISprite,BackpackData,UIDragScrollView", "LabelBookName*6:UILabel,LabelIndex", "StudyIcon*24%4:UISprite,BackpackData");
        Store = TestGame.Layer<UIStore>("!Group", "LabelPlayerMoney:UILabel", "ItemScrollBar:UISlider", "ItemScrollView:UIPanel",
            "ItemWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "ItemRow*5:RowIndex,UIDragScrollView",
            "BtnBuy*5:BackpackData,UISprite", "LabelBuy*5:UILabel,LabelIndex", "LabelBuyMoney*5:UILabel,LabelIndex",
            "LabeltemName*5:UILabel,LabelIndex", "ItemIcon*5:UITexture,BackpackData", "!PromptGroup", "BtnYes:UISprite",
            "BtnNo:UISprite", "LabelClose:UILabel", "LabelYes:UILabel", "BtnClose", "!TooltipGroup", "LabelTooltip:UILabel",
            "TooltipBackgroud:UISprite", "LabelEffect", "AddIcon*14:UISprite,ImageIndex", "LabelItemAdd*14:UILabel,LabelIndex");
        Teaching = TestGame.Layer<UITeaching>("!Group", "TeachingBackground:UITexture", "TeachingImage*6:UISprite,ImageIndex",
            "LabelTeaching*4:UILabel,LabelIndex", "!Teaching2Group", "BtnRead:UISprite", "LabelRead:UILabel");
        // This list is the shared game data, not a copy made here, so the overwrite is seen by the
        // shop and must be undone before the run is returned.
        List<float> parameter = Game.ParameterData.GetParameterDataNode(16).m_ParameterList;
        float shipped = parameter[0];
        parameter[0] = threshold;
        // The shop reads the threshold while this frame runs, so the frame has to come between
        // setting it and putting the shipped value back.
        TestGame.Frames(1);
        // Restoring keeps later reads of parameter 16, in this or other tests, on the shipped
        // value.
        parameter[0] = shipped;
        return ps;
    }


    static string ItemName(int id) { return Game.ItemData.GetItemDataNode(id).m_strName; }

    /// <summary>
    /// Passes only if the talk group is open and its message label shows the first message of talk
    /// group id, wrapped in the colour markup the talk screen adds.
    /// </summary>
    static void AssertTalk(int id)
    {
        Assert.True(On(Talk, "Group"));
        Assert.Equal("[FFF3D6]" + Game.TalkData.GetTalkGroupNode(id).m_TalkNodeList[0].m_strMsg + "[-]", Text(Talk, "LabelMsg"));
    }

    /// <summary>The shop's listed goods as "name price", row by row.</summary>
    static List<string> Stock()
    {
        // Inactive rows are skipped, so a shop with three goods yields three entries; the price is
        // the label text, so it reflects any talent factor already applied.
        return Enumerable.Range(0, 5).Where(i => On(Store, "ItemRow", i))
            .Select(i => Text(Store, "LabeltemName", i) + " " + Text(Store, "LabelBuyMoney", i)).ToList();
    }

    static string[] Goods(params int[] idAndPrice)
    {
        // Pairs are read as id then price; for example Goods(1001, 50, 6001, 100) gives two
        // strings, and an odd trailing value is dropped by the integer division.
        return Enumerable.Range(0, idAndPrice.Length / 2).Select(i => ItemName(idAndPrice[2 * i]) + " " + idAndPrice[2 * i + 1]).ToArray();
    }

    // ---- Study ----

    [Fact]
    public void Study_ListsBooksUnfinishedFirst_AndStudyRewardsSetsReadAndOpensTalk40013()
    {
        PlayerStatus ps = NewRun();
        // With no book carried the study button's collider is off, so the button cannot be
        // pressed.
        Study.Show();                                // no book yet: nothing to study
        Assert.False(N(Study, "BtnStudy").GetComponent<BoxCollider>().enabled);
        // Value 25 adds a book; 1001 is added too but never gets a row, so only the two books are
        // listed.
        ps.AddPlayerValue(25, 6001);
        ps.AddPlayerValue(25, 1001);
        ps.AddPlayerValue(25, 6002);
        for (int i = 0; i < 3; i++) ps.AddBookStudyTime(6001);

        // 6002 has none of its 2 studies done and 6001 has all 3 done, so 6002 comes first and is
        // selected, filling LabelAdd.
        Study.Show();
        Assert.True(On(Study, "Group"));
        Assert.Equal(new[] { ItemName(6002), ItemName(6001) }, new[] { Text(Study, "LabelBookName", 0), Text(Study, "LabelBookName", 1) });
        Assert.False(On(Study, "LabelBookName", 2));
        // Row 0 (max 2, none done), row 1 (max 3, all done): one icon per allowed study.
        string[] icons = Enumerable.Range(0, 8).Select(i => On(Study, "StudyIcon", i) ? N(Study, "StudyIcon", i).GetComponent<UISprite>().spriteName : "-").ToArray();
        Assert.Equal(new[] { "UIStudyImage1", "UIStudyImage1", "-", "-", "UIStudyImage2", "UIStudyImage2", "UIStudyImage2", "-" }, icons);
        Assert.Equal(Game.ItemData.GetItemDataNode(6002).m_strInstructions, Text(Study, "LabelAdd"));
        Assert.True(N(Study, "BtnStudy").GetComponent<BoxCollider>().enabled);

        // Selecting the finished book swaps the description, disables the collider and shows the
        // finished button sprite.
        Click(Study, "BookRowBtn", 1);
        Assert.Equal(Game.ItemData.GetItemDataNode(6001).m_strInstructions, Text(Study, "LabelAdd"));
        Assert.False(N(Study, "BtnStudy").GetComponent<BoxCollider>().enabled);
        Assert.Equal("UIStudyBtn6", N(Study, "BtnStudy").GetComponent<UISprite>().spriteName);

        Click(Study, "BookRowBtn", 0);
        Assert.True(N(Study, "BtnStudy").GetComponent<BoxCollider>().enabled);
        // Studying 6002 adds one study, pays its reward, sets m_bRead, closes the study screen and
        // opens talk 40013.
        Press(Study, "BtnStudy");
        Assert.Equal(1, ps.GetStudyDataNode(6002).m_iStudyTime);
        Assert.Equal(20f, ps.m_fSavvyExp);      // RewardData 6002: (4,20)*(1,30), read type 0 rewards every study
        Assert.Equal(30, ps.m_iMoney);
        Assert.True(ps.m_bRead);
        Assert.False(On(Study, "Group"));
        AssertTalk(40013);
    }

    [Fact]
    public void Study_ReadTypeOtherThan0_RewardsOnlyTheStudyThatFinishes_ThenTheBookCannotBeStudied()
    {
        PlayerStatus ps = NewRun();
        // 6001 is the first book listed, so each Show keeps it selected and each press studies it
        // again.
        ps.AddPlayerValue(25, 6001);
        ps.AddPlayerValue(25, 6002);
        List<int> money = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            Study.Show();
            Assert.Equal(ItemName(6001), Text(Study, "LabelBookName", 0));
            Press(Study, "BtnStudy");
            money.Add(ps.m_iMoney);
        }
        // Only the third study, which reaches the cap of 3, pays money; the first two pay nothing.
        Assert.Equal(new[] { 0, 0, 100 }, money);   // RewardData 1 starts with (1,100)

        // Finished: it goes after the unfinished book, its study can't pass the cap and its button is off.
        ps.AddBookStudyTime(6001);
        Assert.Equal(3, ps.GetStudyDataNode(6001).m_iStudyTime);
        Study.Show();
        Assert.Equal(ItemName(6002), Text(Study, "LabelBookName", 0));
        // The finished book is now row 1, and selecting it leaves the button off.
        Click(Study, "BookRowBtn", 1);
        Assert.False(N(Study, "BtnStudy").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void Study_Talent16_LowersAttributeRewardsOnly()
    {
        PlayerStatus ps = NewRun();
        // Talent 16 takes its m_fValue1 off the savvy reward of 20 while the money reward of 30 is
        // unchanged.
        ps.m_TalentList.Add(16);
        ps.AddPlayerValue(25, 6002);
        Study.Show();
        Press(Study, "BtnStudy");
        Assert.Equal(20f - Game.TalentData.GetTalentDataNode(16).m_fValue1, ps.m_fSavvyExp);
        Assert.Equal(30, ps.m_iMoney);
    }

    [Fact]
    public void CloseAndEscape_GoBackToTheMap_StoreEscapeWaitsForThePrompt()
    {
        // Enough money that the first buy button opens a prompt instead of being greyed.
        NewRun().m_iMoney = 1000;
        // The loop runs once with the close buttons and once with Escape, and each screen must
        // hide BigMapGroup while open and bring it back on close.
        foreach (bool escape in new[] { false, true })
        {
            Map.InOutEffect(true, 0);
            Study.Show();
            Assert.False(On(Map, "BigMapGroup"));
            if (escape) { Input.PressKey(KeyCode.Escape); TestGame.Frames(1); } else Click(Study, "BtnClose");
            Assert.False(On(Study, "Group"));
            Assert.True(On(Map, "BigMapGroup"));

            Map.InOutEffect(true, 0);
            Store.Show(3, 0);
            // With the buy prompt open, Escape leaves the shop open; only after BtnNo dismisses
            // the prompt does the second close take effect.
            Press(Store, "BtnBuy", 0);
            Input.PressKey(KeyCode.Escape);
            TestGame.Frames(1);
            Assert.True(On(Store, "Group"));
            Press(Store, "BtnNo");
            if (escape) { Input.PressKey(KeyCode.Escape); TestGame.Frames(1); } else Click(Store, "BtnClose");
            Assert.False(On(Store, "Group"));
            Assert.True(On(Map, "BigMapGroup"));
        }
    }

    // ---- Tutorials ----

    [Fact]
    public void Teaching_StepsOneClickAtATime_ThenClosesIntoTheScreenItNames()
    {
        PlayerStatus ps = NewRun();
        // The Wuxia screen must exist because closing tutorial group 0 hands over to it.
        TestGame.Layer<UIWuxia>();
        // The talk reopened on close is the one with this id, which AssertTalk checks at the end.
        ps.m_iOpenWuxiaID = 2;
        // The second argument 0 gives click-through pages; step 0 shows one image and one label.
        Teaching.Show(0, 0);
        Assert.True(On(Teaching, "Group"));
        Assert.Equal("Teach0", N(Teaching, "TeachingBackground").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("UITeachingImage1", N(Teaching, "TeachingImage", 0).GetComponent<UISprite>().spriteName);
        Assert.False(On(Teaching, "TeachingImage", 1));
        Assert.Equal(new[] { true, false }, new[] { On(Teaching, "LabelTeaching", 0), On(Teaching, "LabelTeaching", 1) });

        // Each background click advances one step; step 1 moves and turns image 0, shows image 1,
        // and sets label 1's text and width.
        Click(Teaching, "TeachingBackground");
        TeachingDataNode step = Game.TeachingData.GetTeachingGroupNode(0).m_TeachingDataList[1];
        Assert.Equal("Teach1", N(Teaching, "TeachingBackground").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("UITeachingImage3", N(Teaching, "TeachingImage", 1).GetComponent<UISprite>().spriteName);
        Assert.Equal(new Vector3(100, 50, 0), N(Teaching, "TeachingImage", 0).transform.localPosition);
        Assert.Equal(new Vector3(0, 0, 90), N(Teaching, "TeachingImage", 0).transform.localEulerAngles);
        Assert.Equal(step.m_TeachingMsgNodeList[1].m_strMsg, Text(Teaching, "LabelTeaching", 1));
        Assert.Equal(400, N(Teaching, "LabelTeaching", 1).GetComponent<UILabel>().width);

        // The third step hides image 0 and still opens no talk; only the fourth click closes the
        // tutorial.
        Click(Teaching, "TeachingBackground");
        Assert.False(On(Teaching, "TeachingImage", 0));
        Assert.False(On(Talk, "Group"));
        Click(Teaching, "TeachingBackground");
        Assert.False(On(Teaching, "Group"));
        AssertTalk(2);      // UIWuxia.TeachingClose goes back to the talk of the NPC talked to
    }

    [Fact]
    public void Teaching_BattleStepsCallUIBattle_StatusGetsTeachingClose_SinglePageClosesOnRead()
    {
        NewRun();
        // Tutorial group 2 writes into these battle nodes, so they must exist, and the frame lets
        // the battle screen start first.
        UIBattle battle = TestGame.Layer<UIBattle>("TargetWugongEffect:UISprite", "!WugongEffectTooltip", "LabelWugongEffect:UILabel");
        TestGame.Frames(1);
        Teaching.Show(2, 0);
        // Six clicks reach the step that sets the effect sprite; the seventh opens the effect
        // tooltip with word 5, 201.
        for (int i = 0; i < 6; i++) Click(Teaching, "TeachingBackground");
        Assert.Equal("UIBattleImage10", N(battle, "TargetWugongEffect").GetComponent<UISprite>().spriteName);
        Assert.False(On(battle, "WugongEffectTooltip"));
        Click(Teaching, "TeachingBackground");
        Assert.True(On(battle, "WugongEffectTooltip"));
        Assert.Equal(Game.StringData.GetWord(5, 201), Text(battle, "LabelWugongEffect"));

        NewRun();
        UIStatus status = TestGame.Layer<UIStatus>();
        // The flag is private, so it is set and read through reflection.
        FieldInfo teaching = typeof(UIStatus).GetField("m_bTeaching", BindingFlags.NonPublic | BindingFlags.Instance);
        teaching.SetValue(status, true);    // as UIStatus.Show sets it when it opens tutorial 3
        Teaching.Show(3, 0);
        // Tutorial 3 has a single page, so one click closes it and clears the status screen's
        // flag.
        Click(Teaching, "TeachingBackground");
        Assert.False(On(Teaching, "Group"));
        Assert.False((bool)teaching.GetValue(status));

        // The second argument 1 shows the read page in Teaching2Group instead of click-through
        // pages.
        Teaching.Show(0, 1);
        Assert.True(On(Teaching, "Group") && On(Teaching, "Teaching2Group"));
        // A press-down message alone leaves the read page open; the full Press closes both groups.
        N(Teaching, "BtnRead").SendMessage("OnPress", true);
        Assert.True(On(Teaching, "Teaching2Group"));
        Press(Teaching, "BtnRead");
        Assert.False(On(Teaching, "Group") || On(Teaching, "Teaching2Group"));
    }

    // ---- Shop ----

    [Fact]
    public void Store_ListsStock_GreysWhatMoneyCantBuy_TooltipShowsEffects_BuyAsksAndGives()
    {
        // Threshold 100 lets no random item in, so the stock holds only fixed items for round 3.
        PlayerStatus ps = NewRun(100);
        ps.m_iNowRound = 3;
        ps.m_iMoney = 150;
        Store.Show(1, 0);
        Assert.True(On(Store, "Group"));
        Assert.Equal("150", Text(Store, "LabelPlayerMoney"));
        Assert.Equal(Goods(1001, 50, 1002, 60, 2001, 200, 6001, 100), Stock());
        // m_iRowIndex 1 marks a greyed row whose price is above the money: 200 is above 150, while
        // 100 for row 3 is not.
        Assert.Equal(1, N(Store, "BtnBuy", 2).GetComponent<BackpackData>().m_iRowIndex);     // grey: 200 > 150
        Assert.Equal(0, N(Store, "BtnBuy", 3).GetComponent<BackpackData>().m_iRowIndex);

        // Hovering an icon opens the tooltip with the item's instructions and one icon and amount
        // per effect; only active effect slots are collected.
        N(Store, "ItemIcon", 2).SendMessage("OnHover", true);
        Assert.True(On(Store, "TooltipGroup"));
        Assert.Equal("[FFF3D6]" + Game.ItemData.GetItemDataNode(2001).m_strInstructions + "[-]", Text(Store, "LabelTooltip"));
        Assert.Equal(new[] { "UIStoreImage5 +10", "UIStoreImage10 +2%" }, Enumerable.Range(0, 14).Where(i => On(Store, "AddIcon", i))
            .Select(i => N(Store, "AddIcon", i).GetComponent<UISprite>().spriteName + " " + Text(Store, "LabelItemAdd", i)));
        N(Store, "ItemIcon", 2).SendMessage("OnHover", false);
        Assert.False(On(Store, "TooltipGroup"));

        // A greyed row opens no prompt, and BtnNo on a prompt keeps the money at 150.
        Press(Store, "BtnBuy", 2);
        Assert.False(On(Store, "PromptGroup"));
        Press(Store, "BtnBuy", 0);
        Assert.True(On(Store, "PromptGroup"));
        Press(Store, "BtnNo");
        Assert.False(On(Store, "PromptGroup"));
        Assert.Equal(150, ps.m_iMoney);

        // Buying 6001 for 100 leaves 50, removes the book from the stock and greys 1002, whose
        // price of 60 is now above 50.
        Press(Store, "BtnBuy", 3);
        Press(Store, "BtnYes");
        Assert.Equal(50, ps.m_iMoney);
        Assert.Equal("50", Text(Store, "LabelPlayerMoney"));
        Assert.True(ps.CheckItem(6001));
        Assert.Equal(Goods(1001, 50, 1002, 60, 2001, 200), Stock());
        Assert.Equal(1, N(Store, "BtnBuy", 1).GetComponent<BackpackData>().m_iRowIndex);     // 60 > 50 now

        // Buying 1001 for the last 50 leaves 0 and a second carried item, while 1001 stays listed.
        Press(Store, "BtnBuy", 0);
        Press(Store, "BtnYes");
        Assert.Equal(0, ps.m_iMoney);
        Assert.Equal(2, ps.m_CarryItemList.Count);
        Assert.Equal(3, Stock().Count);     // an ordinary item stays
    }

    [Fact]
    public void Store_EmptyStock_ShowsNotice173OnTheMap()
    {
        NewRun();
        // Shop 5 has no stock, so the shop stays closed and the map shows notice 173 with its
        // confirm button.
        Store.Show(5, 0);
        Assert.False(On(Store, "Group"));
        Assert.True(On(Map, "PromptGroup") && On(Map, "BtnConfirm"));
        Assert.Equal(Game.StringData.GetWord(5, 173), Text(Map, "LabelMsg"));
    }

    [Fact]
    public void Store_StockIsRolledOnceUntilClear_LimitsByRoundAndMission_BoughtOneTimeItemStaysOut()
    {
        PlayerStatus ps = NewRun(100);
        Store.Show(1, 0);
        Assert.Equal(Goods(1001, 50, 1002, 60, 6001, 100), Stock());
        // Round and mission change after the first Show, yet the stock keeps its three goods until
        // ClearStoreData.
        ps.m_iNowRound = 3;
        ps.m_MissionIDList.Add(1);
        Store.Show(1, 0);
        Assert.Equal(3, Stock().Count);

        Store.ClearStoreData();
        Store.Show(1, 0);
        // After clearing, round 3 and mission 1 add 2001 and 3001.
        Assert.Equal(Goods(1001, 50, 1002, 60, 2001, 200, 3001, 150, 6001, 100), Stock());
        ps.m_iMoney = 100;
        Store.Show(1, 0);
        // Row 4 is 6001 at 100, exactly the money, so it can be bought.
        Press(Store, "BtnBuy", 4);
        Press(Store, "BtnYes");
        Store.ClearStoreData();
        Store.Show(1, 0);
        // The bought book stays out even after the stock is rolled again.
        Assert.Equal(Goods(1001, 50, 1002, 60, 2001, 200, 3001, 150), Stock());
    }

    [Fact]
    public void Store_RandomItemsPassTheirLimitThenRollAgainstParameter16()
    {
        PlayerStatus ps = NewRun(-1);       // every roll (0..100) passes
        // Shop 2 at round 1 lists 1001 and 5001 when every roll passes.
        Store.Show(2, 0);
        Assert.Equal(Goods(1001, 50, 5001, 30), Stock());
        Store.ClearStoreData();
        ps.m_iNowRound = 2;
        ps.m_MissionIDList.Add(1);
        Store.Show(2, 0);
        // Round 2 and mission 1 add 7001 and 3001 once their limits are met.
        Assert.Equal(Goods(1001, 50, 5001, 30, 7001, 80, 3001, 150), Stock());

        ps = NewRun(100);                   // no roll passes
        ps.m_iNowRound = 2;
        ps.m_MissionIDList.Add(1);
        Store.Show(2, 0);
        // With no roll passing, only 1001 is left, so 5001, 7001 and 3001 all depend on the roll.
        Assert.Equal(Goods(1001, 50), Stock());
    }

    [Fact]
    public void Store_PriceFactor_Talent2AndTalent66Multiply_FixedWhenTheStockIsRolled()
    {
        PlayerStatus ps = NewRun();
        // Each talent's m_fValue1 multiplies prices, and the cast truncates, so a factor giving
        // 59.4 lists 59.
        float t2 = Game.TalentData.GetTalentDataNode(2).m_fValue1, t66 = Game.TalentData.GetTalentDataNode(66).m_fValue1;
        ps.m_TalentList.Add(2);
        Store.Show(3, 0);
        string[] withTalent2 = Goods(1001, (int)(50 * t2), 1002, (int)(60 * t2));
        Assert.Equal(withTalent2, Stock());
        ps.m_TalentList.Add(66);
        // Talent 66 added after the roll changes no price, because prices are fixed when the stock
        // is rolled.
        Store.Show(3, 0);
        Assert.Equal(withTalent2, Stock());

        Store.ClearStoreData();
        Store.Show(3, 0);
        // After a new roll both factors apply as one product.
        Assert.Equal(Goods(1001, (int)(50 * (t2 * t66)), 1002, (int)(60 * (t2 * t66))), Stock());
        ps.m_TalentList.Remove(2);
        Store.ClearStoreData();
        Store.Show(3, 0);
        // Removing talent 2 and rolling again leaves only talent 66's factor.
        Assert.Equal(Goods(1001, (int)(50 * t66), 1002, (int)(60 * t66)), Stock());
    }
}
