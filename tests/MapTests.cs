/*
 * Plays the world map through whole scenarios. Each test starts a seeded run at a chosen round
 * with NewRun and builds the UIMap, UITalk, UITransitions, UIStore and other layers it needs. It
 * then drives them by calling the handlers and messages the scene would fire (button presses,
 * tween ends, talk clicks) and checks labels, node states and PlayerStatus. The helpers stand in
 * for the scene's timing: NextLine waits frames before clicking a talk on, and PassCard and
 * PassRoundBanner report tween ends in order. Screens live in static fields shared by the helpers
 * and are cleared in Dispose after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The map (UIMap, UITransitions, UIWuxia): rounds, travel, practice, facilities, adventures,
/// fields and reward cards, driven through their handlers on the screens they cross.
/// </summary>
public class MapTests : IDisposable
{
    /// <summary>
    /// Set by NewRun and read by every helper; each test overwrites them, so a test must call
    /// NewRun before using any of them.
    /// </summary>
    static UIMap Map;
    static UITalk Talk;
    static UITransitions Trans;
    static UIStore Store;

    /// <summary>
    /// Node specs for the UIMap layer: each names a node and, after the colon, the components it is
    /// read through.
    /// </summary>
    static readonly string[] MapNodes =
    {
        "!Group", "MapImage:UISprite,TweenPosition,TweenAlpha", "BigMapPart", "LabelDay:UILabel", "LabelReciprocal:UILabel",
        "BtnPractice:UIButton,SphereCollider", "LabelMoney:UILabel", "LabelEssenceExp:UILabel", "!LabelCurrencyTip:UILabel",
        "BtnStatus:TweenPosition,TweenAlpha", "BtnBreak:TweenPosition,TweenAlpha", "MainGroup", "MapBackground:UITexture,AudioSource",
        "BigMapGroup", "!AdventureTip", "LabelAdventureName:UILabel", "AdventureBtn*4:UISprite,BtnIndex",
        "NameBase*6:ImageIndex", "Light*6:ImageIndex", "MapBtn*6:BtnIndex", "MapGroup*6:BtnIndex",
        "!TalkBubbieBase", "!LabelTalkBubbie:UILabel",
        "Map1TalkBubbie*4:CartoonBalloonsIndex", "Map2TalkBubbie*2:CartoonBalloonsIndex",
        "Map3TalkBubbie*2:CartoonBalloonsIndex", "Map6TalkBubbie*2:CartoonBalloonsIndex",
        "Map1WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha", "Socialize1Image*6:ImageIndex",
        "Map1FacilityImage*4:ImageIndex", "Map1FacilityBtn*4:FacilityIndex",
        "Map2WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha", "Socialize2Image*6:ImageIndex",
        "Map2FacilityImage*2:ImageIndex", "Map2FacilityBtn*2:FacilityIndex",
        "Map3WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha", "Socialize3Image*6:ImageIndex", "Map3FacilityBtn", "Map3FacilityImage",
        "Map4WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha", "Socialize4Image*6:ImageIndex",
        "Map4FacilityImage*2:ImageIndex", "Map4FacilityBtn*2:FacilityIndex",
        "Map5WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha", "Map6WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha",
        "!PromptGroup", "BtnOk:UISprite", "BtnClose:UISprite", "LabelClose:UILabel", "LabelOk:UILabel", "LabelMsg:UILabel",
        "BtnConfirm:UISprite", "LabelConfirm:UILabel", "ImperialCity",
        "!ObtainGroup", "ItemBase:UISprite,TweenPosition", "ItemIcon:UITexture", "LabelTitel:UILabel", "LabelItemName:UILabel",
        "LabelAmount:UILabel", "!ObtainBase",
        "!ChapterGroup", "!ChapterTitleGroup:TweenAlpha", "LabelChapter:UILabel", "LabelChapterName:UILabel",
        "!PlotExplanationBase:TweenPosition", "!PlotSelectBtnGroup:TweenPosition", "SelectBox*3:ImageIndex", "PlotBtn*3:BtnIndex",
    };

    /// <summary>A fresh run at that round (hero 0, every attribute level 1, dingli 3) with the map and the screens it reaches.</summary>
    static PlayerStatus NewRun(int round)
    {
        TestGame.Boot();
        // A fixed seed makes every random roll in the run (bubbles, adventures, tips, meals)
        // repeat between runs, which the reroll loops in the adventure tests rely on.
        UnityEngine.Random.InitState(5);
        // A new PlayerStatus replaces the singleton, so nothing an earlier test did to the player
        // carries over.
        PlayerStatus ps = PlayerStatus.m_Instance = new PlayerStatus();
        // Every attribute is at level 1 and dingli at 3; the practice test's experience is dingli
        // times a parameter, so three times it.
        ps.m_iSmart = ps.m_iSavvy = ps.m_iCourage = ps.m_iCharm = 1;
        ps.m_iDingli = 3;
        ps.m_strName = "小明";
        ps.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        // The round is set after NewGameStart, so the round the test asks for is the one in force.
        ps.m_iNowRound = round;
        Map = TestGame.Layer<UIMap>(MapNodes);
        Trans = TestGame.Layer<UITransitions>("!Group", "TransitionsImage:TweenPosition", "TransitionsRound", "DateImage:TweenRotation",
            "LabelDate:UILabel,TweenAlpha", "TransitionsRoundImage:TweenPosition", "TransitionsMap:TweenAlpha");
        // The talk layer reuses TalkTests.TalkNodes, so TalkTests' memory and quiz helpers can
        // drive it here.
        Talk = TestGame.Layer<UITalk>(TalkTests.TalkNodes);
        TestGame.Layer<UISaveLoad>("!Group", "BtnClose", "!PromptGroup", "PlayerImage:UITexture,ImageIndex", "LabelName:UILabel,LabelIndex",
            "LabelTurn:UILabel,LabelIndex", "LabelDay:UILabel,LabelIndex", "LabelRound:UILabel,LabelIndex",
            "LabelPlace:UILabel,LabelIndex", "LabelTime:UILabel,LabelIndex", "PassImage:UISprite,ImageIndex");
        Store = TestGame.Layer<UIStore>("!Group", "LabelPlayerMoney:UILabel", "ItemScrollBar:UISlider", "ItemScrollView:UIPanel",
            "ItemWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "ItemRow*5:RowIndex,UIDragScrollView",
            "BtnBuy*5:BackpackData,UISprite", "LabelBuy*5:UILabel,LabelIndex", "LabelBuyMoney*5:UILabel,LabelIndex",
            "LabeltemName*5:UILabel,LabelIndex", "ItemIcon*5:UITexture,BackpackData");
        TestGame.Layer<UIWuxia>();
        // One frame passes after building, so anything the new layers do on their first frame has
        // run before the test drives them.
        TestGame.Frames(1);
        return ps;
    }

    /// <summary>
    /// UIBattle for a field boss: every node its AssignControl names, each with the widgets,
    /// tweens and index components any of them is read with.
    /// </summary>
    static UIBattle Battle()
    {
        // Every node of the battle layer gets all of these components, so whichever one UIBattle
        // reads a node through is present.
        const string K = ":UISprite,UILabel,UITexture,UISlider,BoxCollider,TweenPosition,TweenAlpha,TweenScale,ImageIndex,LabelIndex";
        // Names are separated by single spaces, so the string splits straight into one spec per
        // node.
        string[] nodes = ("!Group PlayerAtkAfterimage TargetAtkAfterimage StartGroup UpBase BottomBase LeftImage RightImage ExplanationGroup " +
            "HideGroup WugongColor*5 WugongMask*5 WugongBtn*5 TragetStatusGropu LabelHp LabelMp LabelAtk LabelDef LabelSpeed LabelViolentP " +
            "LabelViolentM LabelDodg LabelHit LabelResistance*5 WugongEffectTooltip LabelWugongEffect TargetItemIcon PlayerItemIcon " +
            "PlayerWugongEffect TargetWugongEffect ExplanationBase PlayerWugongEffectBox TargetWugongEffectBox LabelTooltip LabelItemName " +
            "ItemTooltipGroup WugongTooltip LabelWugongName LabelAttributes LabelWugongMp WugongTooltipBackgroud BattleGroup BattleBtnGroup " +
            "AccumulationBar PlayerHead TargetAccumulationBar TargetHead AtkBtn BtnExplanation BtnExplanationClose LabelPrompt PlayerHpBar " +
            "PlayerMpBar TargetMpBar TargetHpBar PlayerDeBuffIcon TargetDeBuffIcon TargetAtkBar BtnStrategy BtnAutomatic RestraintImage " +
            "PlayerViolentWord PlayerViolentLight LabelPlayerValue*3 LabelPlayerValuePos*3 LabelPOtherValuePos*3 LabelPOtherValue*3 " +
            "TargetViolentWord TargetViolentLight LabelTargetValue*3 LabelTargetValuePos*3 LabelTOtherValuePos*3 LabelTOtherValue*3 " +
            "StrategyGroup BtnStrategyClose StrategyIcon*6 StrategySelectBox BtnStrategyOk LabelStrategy LabelStrategyOk EndGroupBase EndGroup " +
            "WinGroup LoseGroup EndBase WinIcon WinBase RewardBase*3 RewardIcon*3 LabelRewardName*3 LabelRewardAmount*3 LoseIcon LoseBase " +
            "LoseRewardBase LoseRewardIcon LabelLoseRewardName LabelLoseRewardAmount").Split(' ');
        // The two fighter images get their own component lists instead of K, which carries no
        // animator or battle control.
        return TestGame.Layer<UIBattle>(nodes.Select(n => n + K).Concat(new[]
        {
            "PlayerImage:SkeletonAnimator,AudioSource,Animator,PlayerBattleControl,TweenPosition",
            "TargetImage:SkeletonAnimator,AudioSource,Animator,TargetBattleControl,TweenPosition",
        }).ToArray());
    }

    /// <summary>After each test its screens go, so nothing of them runs on in later tests.</summary>
    public void Dispose()
    {
        // xUnit calls Dispose after every test, so each test's screens are gone before the next
        // one builds its own.
        TestGame.ClearScreens();
    }


    /// <summary>
    /// Word reads table 5 of StringData, the table the map's labels and prompts are compared with
    /// here.
    /// </summary>
    static string Word(int id) { return Game.StringData.GetWord(5, id); }

    /// <summary>Group id's first line as the talk shows it.</summary>
    static string Line(int id) { return "[FFF3D6]" + Game.TalkData.GetTalkGroupNode(id).m_TalkNodeList[0].m_strMsg + "[-]"; }

    /// <summary>The talk now on screen is the first line of group id.</summary>
    static void AssertTalk(int id)
    {
        Assert.True(On(Talk, "Group"));
        Assert.Equal(Line(id), Text(Talk, "LabelMsg"));
    }

    /// <summary>Waits out the talk's click delay and clicks on to its next line or its end.</summary>
    static void NextLine()
    {
        TestGame.Frames(40);
        Click(Talk, "TalkBackground");
    }

    /// <summary>The talk ends: its screen closes, as UITalk does once its heads have faded.</summary>
    static void EndTalk() { N(Talk, "Group").SetActive(false); }

    /// <summary>A reward card slides in, rests 1.5 s and slides out (the tween ends the scene would report).</summary>
    static void PassCard()
    {
        Map.PlayItemBaseTweenEnd();
        // Eighty frames cover the card's rest between the two tween ends.
        TestGame.Frames(80);
        Map.PlayItemBaseTweenEnd();
    }

    /// <summary>
    /// Keeps passing cards while CheckShowReward reports one to show, so it returns only when the
    /// reward queue is empty.
    /// </summary>
    static void FinishCards()
    {
        while (Map.CheckShowReward()) PassCard();
    }

    /// <summary>The round banner's four tween ends and the date label's fade end, in the scene's order.</summary>
    static void PassRoundBanner()
    {
        Trans.TransitionsRoundMoveEnd();
        Trans.TransitionsRoundMoveEnd();
        Trans.LabelEnd();
        Trans.TransitionsRoundMoveEnd();
        Trans.TransitionsRoundMoveEnd();
    }

    static void OpenAllMainEvents(PlayerStatus ps)
    {
        // Marks every fixed and free main event as already opened, so a round change starts none
        // of them and the round is left to what the test drives. Tests that want one event close
        // it again afterwards.
        foreach (MainDataNode m in ps.m_FixedMainData.Concat(ps.m_FreeMainData)) m.m_bOpen = true;
    }

    // ---- Play -------------------------------------------------------------------------------

    [Fact]
    public void GameStart_ShowsDateAndRoundsLeft_PlaysChapterAndPlotTalk_Autosaves_ThenTheTutorialBattle()
    {
        PlayerStatus ps = NewRun(1);
        // Turn 1 makes this a first run, which adds the battle tutorial before the instructor's
        // bout.
        ps.m_iTurnAmount = 1;
        UITeaching teaching = TestGame.Layer<UITeaching>("!Group", "TeachingBackground:UITexture", "TeachingImage*6:UISprite,ImageIndex",
            "LabelTeaching*4:UILabel,LabelIndex", "!Teaching2Group");
        UIBattle battle = Battle();
        TestGame.Frames(1);
        // GameStart shows the first day with weekday word 141, 140 rounds left and the chapter
        // banner, and it autosaves into slot 0 straight away.
        Map.GameStart();

        Assert.Equal("三月初一 " + Word(141), Text(Map, "LabelDay"));
        Assert.Equal(string.Format(Word(2), 140), Text(Map, "LabelReciprocal"));
        Assert.True(On(Map, "ChapterTitleGroup"));
        Assert.Equal(Word(171), Text(Map, "LabelChapter"));
        Assert.Equal(Word(164), Text(Map, "LabelChapterName"));
        Assert.True(ps.m_SaveDataTitleList[0].m_bHaveData);
        Assert.Equal(1, ps.m_SaveDataTitleList[0].m_iRound);
        // The autosave exists on disk as well as in the title list.
        Assert.True(File.Exists(Path.Combine(TestGame.DataPath, "Config", "SaveData", "SaveData0.Save")));

        // The chapter banner's end opens round 1's fixed event and plays its plot talk.
        Map.PlayChapterEnd();
        MainDataNode main = ps.m_FixedMainData.First(m => m.m_iRound == 1);
        Assert.True(main.m_bOpen);
        Assert.DoesNotContain(0, ps.m_MissionIDList);   // its mission column 0 is none
        Assert.False(On(Map, "ChapterGroup"));
        AssertTalk(main.m_iPlotTalk);
        NextLine();
        NextLine();                                  // the instructor's bout: battle 10101 for a man (10006: 10102 for a woman)
        AssertTalk(10005);
        NextLine();
        // TalkEnd after the last line starts the bout and opens the battle screen.
        Talk.TalkEnd();
        Assert.True(On(battle, "Group"));
        // The battle's opening tweens are reported in the scene's order; the second base end,
        // after 30 frames, brings up the tutorial.
        battle.StartBasePlayEnd();
        battle.StartWordPlayend();
        TestGame.Frames(30);
        battle.StartBasePlayEnd();                   // the first run's battle tutorial before the bout
        Assert.True(On(teaching, "Group") && !On(teaching, "Teaching2Group"));
        // The tutorial shows teaching group 2's first message.
        Assert.Equal(Game.TeachingData.GetTeachingGroupNode(2).m_TeachingDataList[0].m_TeachingMsgNodeList[0].m_strMsg, Text(teaching, "LabelTeaching"));
        foreach (int bout in new[] { 10101, 10102 })  // won or lost, the instructor's word and then the one-page guide (22)
            Assert.Equal(new[] { 10007, 10007 }, new[] { Game.BattleData.GetBattleData(bout).m_iWinTalkID, Game.BattleData.GetBattleData(bout).m_iLoseTalk });
    }

    [Fact]
    public void Travel_WorldMapButtonOpensDistrictWithItsNpcsBubblesAndFacilities_RestGoesBack()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初二", false);
        // All four bubbles of district 0 are given balloon 1, whose messages the clicked bubble
        // must show.
        for (int i = 0; i < 4; i++) N(Map, "Map1TalkBubbie", i).GetComponent<CartoonBalloonsIndex>().m_iID = 1;
        MapDataNode row = Game.MapData.GetMapDataNode(0, 2);
        NpcStatusNode friend = ps.GetNpcStatus(row.m_CharacterList[0]);
        // The first NPC's feeling is set to the first threshold in its feeling list, so only its
        // social marker should show.
        friend.m_iNowFeeling = Game.FeelingData.GetNpcFeelingNode(friend.m_iID).m_FeelingNodeList[0].m_iFeeling;

        // A world-map button starts the map transition; the district opens only when
        // TransitionsMapEnd is reported.
        Press(Map, "MapBtn", 0);
        Assert.True(On(Trans, "TransitionsMap"));
        Trans.TransitionsMapEnd();
        Assert.Equal(0, Map.GetMapImdex());
        Assert.True(On(Map, "MapGroup", 0));
        Assert.False(On(Map, "BigMapGroup"));
        Assert.True(On(Map, "BtnBreak"));
        for (int i = 0; i < row.m_CharacterList.Count; i++)
        {
            // Row entries pair a character id with a place index. Character 0 leaves that button
            // hidden, while any other id shows the icon UIMapIcon followed by the id and is stored
            // on the button.
            GameObject npc = N(Map, "Map1WuxiaBtn", row.m_PlaceList[i]);
            Assert.Equal(row.m_CharacterList[i] != 0, npc.activeSelf);
            if (row.m_CharacterList[i] != 0)
            {
                Assert.Equal("UIMapIcon" + row.m_CharacterList[i], npc.GetComponent<UISprite>().spriteName);
                Assert.Equal(row.m_CharacterList[i], npc.GetComponent<WuxiaBtnIndex>().m_iNpcID);
                // the social marker shows once the feeling reaches the NPC's level threshold
                Assert.Equal(i == 0, On(Map, "Socialize1Image", row.m_PlaceList[i]));
            }
        }
        for (int i = 0; i < 4; i++) Assert.True(On(Map, "Map1FacilityImage", i));

        // Which bubbles show is rolled, so the test clicks the first visible one.
        int bubble = Enumerable.Range(0, 4).First(i => On(Map, "Map1TalkBubbie", i));
        Click(Map, "Map1TalkBubbie", bubble);
        Assert.False(On(Map, "Map1TalkBubbie", bubble));
        Assert.True(On(Map, "LabelTalkBubbie"));
        Assert.Contains(Text(Map, "LabelTalkBubbie"), Game.CartoonBalloonsData.GetCartoonBalloonsDataNode(1).m_iMsgList.Select(m => Game.StringData.GetWord(6, m)));
        // Clicking the bubble base hides the text again.
        Click(Map, "TalkBubbieBase");
        Assert.False(On(Map, "LabelTalkBubbie"));

        // The second TransitionsMapEnd closes the transition group, as the scene's fade-out end
        // would.
        Trans.TransitionsMapEnd();
        Assert.False(On(Trans, "Group"));
        Click(Map, "BtnBreak");
        Trans.TransitionsMapEnd();
        // BtnBreak in a district goes back to the world map, whose index is 6.
        Assert.Equal(6, Map.GetMapImdex());
        Assert.True(On(Map, "BigMapGroup"));
        Assert.False(On(Map, "BtnBreak"));
    }

    [Fact]
    public void Practice_AsksThenQueuesExpCard_AfterTheLastCardTheRoundPasses()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初一", false);

        // Practice first asks with word 81; nothing is granted until OK is released.
        Click(Map, "BtnPractice");
        Assert.Equal(Word(81), Text(Map, "LabelMsg"));
        Press(Map, "BtnOk");
        // Worked: experience is dingli × the third value of parameter row 9, so with dingli 3 and
        // a value of 10 it would be 30.
        int exp = ps.m_iDingli * (int)Game.ParameterData.GetParameterDataNode(9).m_ParameterList[2];
        Assert.Equal(exp, ps.m_iEssenceExp);
        Assert.True(On(Map, "ObtainBase"));
        Assert.Equal(Word(115), Text(Map, "LabelItemName"));
        Assert.Equal(exp.ToString(), Text(Map, "LabelAmount"));
        // The round is still 2 while the card shows; it passes only after the card's tweens end.
        Assert.Equal(2, ps.m_iNowRound);

        PassCard();
        Assert.False(On(Map, "ObtainBase"));
        Assert.Equal(3, ps.m_iNowRound);
        // The round banner starts once the last card is gone.
        Assert.True(On(Trans, "TransitionsRoundImage"));
        PassRoundBanner();
        // The banner moves the date on from day 1 by parameter 15's first value, and the day label
        // uses word 95 + day.
        int day = 1 + (int)Game.ParameterData.GetParameterDataNode(15).m_ParameterList[0];
        Assert.Equal(Word(88) + Word(1) + Word(95 + day), Text(Trans, "LabelDate"));
        Assert.Equal(Text(Trans, "LabelDate") + " " + Word(141 + ps.m_iWeek), Text(Map, "LabelDay"));
        Assert.Equal(3, ps.m_iNpcAddRound);          // the NPCs were brought up to the new round
        // The map's essence label is refreshed after the banner.
        Assert.Equal(exp.ToString(), Text(Map, "LabelEssenceExp"));
        Assert.False(On(Trans, "Group"));
    }

    [Fact]
    public void RestInField_AsksThenPassesParameter15Days_NoPracticeThere()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初一", false);
        // Background 4 is a field, where practice opens no prompt.
        Map.ChangeBackground(4, 0);
        Click(Map, "BtnPractice");
        Assert.False(On(Map, "PromptGroup"));

        Click(Map, "BtnBreak");
        // BtnBreak in a field asks to rest (word 85) instead of leaving.
        Assert.Equal(Word(85), Text(Map, "LabelMsg"));
        Press(Map, "BtnOk");
        Assert.Equal(3, ps.m_iNowRound);
        // Resting moves the round to 3 and the date from 1 to 1 plus parameter 15's third value.
        Assert.Equal(1 + (int)Game.ParameterData.GetParameterDataNode(15).m_ParameterList[2], ps.m_iDate);
    }

    [Fact]
    public void Facilities_EachJobPays_TheMemoryGameDrinkChatAndQuizByScore_ThenOnlyTheNotice()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(0, 0);
        int[] jobs = { 22001, 20001, 21001, 23061 };  // the work talk each button holds in the scene
        // Each facility button is given the work talk the scene would hold, so the jobs below play
        // known talks.
        for (int i = 0; i < 4; i++) N(Map, "Map1FacilityBtn", i).GetComponent<FacilityIndex>().m_iTalkID = jobs[i];

        Click(Map, "Map1FacilityBtn", 0);            // the inn asks, then pays at the day's end
        Assert.Equal(Word(117), Text(Map, "LabelMsg"));
        Press(Map, "BtnOk");
        // Accepting the inn's job sets m_bWorking3 before its talk plays.
        Assert.True(ps.m_bWorking3);
        AssertTalk(22001);
        NextLine();
        AssertTalk(100);
        Assert.Equal("50", Text(Map, "LabelAmount"));   // the pay's card, then the tip's
        FinishCards();
        int pay = ps.m_iMoney;
        Assert.InRange(pay, 50 + 10, 50 + 200);      // 50 and a tip (rewards 600-619)
        EndTalk();
        // Working again the same day shows notice 172 with Confirm only, and Confirm closes the
        // prompt.
        Click(Map, "Map1FacilityBtn", 0);
        Assert.Equal(Word(172), Text(Map, "LabelMsg"));
        Assert.False(On(Map, "BtnOk"));
        Press(Map, "BtnConfirm");
        Assert.False(On(Map, "PromptGroup"));

        Click(Map, "Map1FacilityBtn", 1);            // the tea house asks in its talk, then the memory game
        AssertTalk(24025);
        // Choice 1 of the tea house's talk leads to its job prompt (word 116).
        Click(Talk, "TalkSelectBase", 1);
        Assert.Equal(Word(116), Text(Map, "LabelMsg"));
        Press(Map, "BtnOk");
        Assert.True(ps.m_bWorking1);
        AssertTalk(20001);
        NextLine();
        // Five correct answers in the memory game pay 70 on top of the inn's pay.
        TalkTests.PlayMemory(Talk, 1, true, true, true, true, true);
        FinishCards();
        Assert.Equal(pay + 70, ps.m_iMoney);
        EndTalk();

        Click(Map, "Map1FacilityBtn", 2);            // the herb shop, then drinks: the memory game of what was heard
        AssertTalk(24024);
        Click(Talk, "TalkSelectBase", 1);
        Assert.Equal(Word(118), Text(Map, "LabelMsg"));
        Press(Map, "BtnOk");
        AssertTalk(21001);
        NextLine();
        // At the drinks, choice 0 is taken, and then the memory game asks what was heard; a full
        // score pays another 70.
        Click(Talk, "DrinkSelectBase", 0);
        NextLine();
        TalkTests.PlayMemory(Talk, 2, true, true, true, true, true);
        FinishCards();
        Assert.Equal(pay + 70 + 70, ps.m_iMoney);
        EndTalk();

        Click(Map, "Map1FacilityBtn", 3);            // the Yizhuang: its quiz
        Assert.Equal(Word(119), Text(Map, "LabelMsg"));
        Press(Map, "BtnOk");
        AssertTalk(23061);
        NextLine();
        // Three correct quiz answers pay 50, bringing the total to pay + 190.
        TalkTests.PlayQuiz(Talk, true, true, true);
        FinishCards();
        Assert.Equal(pay + 140 + 50, ps.m_iMoney);
        EndTalk();

        ps.m_iNowRound = 10;                         // a later round, the work places closed
        ps.m_bWorking2 = false;
        Click(Map, "Map1FacilityBtn", 2);
        Click(Talk, "TalkSelectBase", 1);
        Press(Map, "BtnOk");
        // In round 10 the herb shop's job is closed: the flag stays false and talk 21002 plays
        // instead.
        Assert.False(ps.m_bWorking2);
        AssertTalk(21002);
    }

    [Fact]
    public void Facilities_ShopOpensStore3_InnMealOncePerRound()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(2, 0);
        // District 2's facility opens store 3, whose first item heads the list.
        Click(Map, "Map3FacilityBtn");
        Assert.True(On(Store, "Group"));
        Assert.Equal(Game.ItemData.GetItemName(Game.StoreData.GetStoreNode(3).m_StoreItemNodeList[0].m_iItemID), Text(Store, "LabeltemName"));

        Map.ChangeBackground(3, 0);
        Click(Map, "Map4FacilityBtn", 1);
        // The inn's meal talk is rolled between 24004 and 24008 and kept in m_iWildTalkID for the
        // rest of the round, so a second visit plays the same one.
        int meal = ps.m_iWildTalkID;
        Assert.InRange(meal, 24004, 24008);
        AssertTalk(meal);
        EndTalk();
        Click(Map, "Map4FacilityBtn", 1);
        Assert.Equal(meal, ps.m_iWildTalkID);
        EndTalk();
        ps.m_bEat = true;                            // the meal was eaten through the talk's button
        Click(Map, "Map4FacilityBtn", 1);
        // Once the meal is eaten, the inn shows notice 150 instead.
        Assert.Equal(Word(150), Text(Map, "LabelMsg"));
        Press(Map, "BtnConfirm");

        ps.m_bEat = false;
        ps.m_iNowRound = 10;                         // the inn has no meal this round
        Click(Map, "Map4FacilityBtn", 1);
        // In round 10 the inn shows notice 158.
        Assert.Equal(Word(158), Text(Map, "LabelMsg"));
    }

    [Fact]
    public void StudyAndStore1_OpenFromTheAcademysAndTheBlacksmithsTalkChoices()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        UIStudy study = TestGame.Layer<UIStudy>("!Group", "BtnStudy:UISprite,BoxCollider", "LabelAdd:UILabel", "BookScrollBar:UISlider", "BookScrollView:UIPanel",
            "BookWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "BookRowBtn*6:UISprite,BackpackData,UIDragScrollView", "LabelBookName*6:UILabel,LabelIndex");
        TestGame.Frames(1);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(1, 0);
        Click(Map, "Map2FacilityBtn", 1);            // the academy
        AssertTalk(24026);
        // Choice 1 of the academy's talk opens UIStudy once the talk ends.
        Click(Talk, "TalkSelectBase", 1);
        Talk.TalkEnd();
        Assert.True(On(study, "Group"));
        TestGame.Frames(1);

        Map.ChangeBackground(3, 0);
        Click(Map, "Map4FacilityBtn", 0);            // the blacksmith
        AssertTalk(24019);
        // The blacksmith's choice 1 opens store 1 the same way.
        Click(Talk, "TalkSelectBase", 1);
        Talk.TalkEnd();
        Assert.True(On(Store, "Group"));
        Assert.Equal(Game.ItemData.GetItemName(Game.StoreData.GetStoreNode(1).m_StoreItemNodeList[0].m_iItemID), Text(Store, "LabeltemName"));
    }

    [Fact]
    public void Shop_StockIsRolledAgainAtEachRoundAndAtANewGame()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        string sword = Game.ItemData.GetItemName(2001);   // store 1 lists it from round 3
        // Opens store 1 and reports whether any visible row of its five shows the sword.
        Func<bool> listed = () =>
        {
            Store.Show(1, 0);
            return Enumerable.Range(0, 5).Any(i => On(Store, "ItemRow", i) && Text(Store, "LabeltemName", i) == sword);
        };
        Assert.False(listed());
        // A one-day round banner moves the run to round 3, where the stock is rolled again and the
        // sword appears.
        Trans.ShowTransitionsRound(1);
        PassRoundBanner();
        Assert.True(listed());

        ps.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        // After NewGameStart and GameStart the sword is gone again, as at round 2.
        Map.GameStart();
        Assert.False(listed());
    }

    [Fact]
    public void Adventure_ButtonPlaysItsTalkOrMovesTheScene_AndClearsTheButtons_AQuarrelWithoutMedicineLeavesBadTalents()
    {
        PlayerStatus ps = NewRun(6);
        OpenAllMainEvents(ps);
        // Preset adventure ids and a type for button 1; ChangeRound with true treats the round as
        // loaded, so these are shown rather than rolled again.
        Map.m_AdventureID[0] = 1;
        Map.m_AdventureID[1] = 6;
        Map.m_AdventureType[1] = 2;
        Map.ChangeRound("三月初七", true);             // as a load: the saved buttons come back
        Assert.True(On(Map, "AdventureBtn", 1));
        Assert.False(On(Map, "AdventureBtn", 2));
        Assert.Equal("UIMapImage24", N(Map, "AdventureBtn", 1).GetComponent<UISprite>().spriteName);
        // A press that is not released yet only changes the sprite.
        N(Map, "AdventureBtn", 1).SendMessage("OnPress", true);
        Assert.Equal("UIMapImage25", N(Map, "AdventureBtn", 1).GetComponent<UISprite>().spriteName);

        Press(Map, "AdventureBtn", 0);
        AssertTalk(ps.GetAdventureTalk(0, 1).m_iTalkID);
        // Taking one adventure clears all four ids and hides every button, not just the one
        // pressed.
        Assert.Equal(new[] { 0, 0, 0, 0 }, Map.m_AdventureID);
        Assert.False(On(Map, "AdventureBtn", 0));
        Assert.False(On(Map, "AdventureBtn", 1));

        EndTalk();
        // Event 6 is set again on a new loaded round for the second half of the test.
        Map.m_AdventureID[1] = 6;
        Map.ChangeRound("三月初八", true);
        Press(Map, "AdventureBtn", 1);                // event 6 moves to district 1 first
        Assert.True(On(Trans, "TransitionsImage"));
        Trans.TransitionsMoveEnd();
        Assert.Equal(1, Map.GetMapImdex());
        AssertTalk(31003);
        NextLine();                                  // no medicine: a beating, and its lasting talents
        AssertTalk(31007);
        FinishCards();
        // The talents the beating leaves, in ascending order.
        Assert.Equal(new[] { 14, 16, 34, 58, 59, 60, 65 }, ps.m_TalentList);

        // m_bHide is private, so it is read through reflection.
        Func<bool> hidden = () => (bool)typeof(UIMap).GetField("m_bHide", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Map);
        NextLine();
        Talk.TalkEnd();                              // the talk's fade ends: the map's controls are back
        TestGame.Frames(40);
        Map.ChangeBackground(3, 0);
        Assert.False(hidden());
        Click(Map, "Map4FacilityBtn", 0);            // talent 65: the blacksmith has no talk, and the map's controls stay
        Assert.False(Talk.CheckOpen());
        Assert.False(hidden());
    }

    [Fact]
    public void TalkToNpc_ItsTalkOffersChatWithTheCommunicationEvent_AHeartToHeartThatRaisesTheFeeling_AndASpar()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        UIBattle battle = Battle();
        TestGame.Frames(1);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(0, 0);
        // The first NPC of district 0's round-2 row and the place its button sits at.
        int npc = Game.MapData.GetMapDataNode(0, 2).m_CharacterList[0], place = Game.MapData.GetMapDataNode(0, 2).m_PlaceList[0];
        Click(Map, "Map1WuxiaBtn", place);
        Assert.Equal(npc, ps.m_iOpenWuxiaID);
        AssertTalk(npc);
        // All four choices of the NPC's talk are offered.
        Assert.True(Enumerable.Range(0, 4).All(i => On(Talk, "TalkSelectBase", i)));

        Click(Talk, "TalkSelectBase", 0);            // chat: one of the communication event's talks
        AssertTalk(40040);
        NextLine();
        // The chat ends in the NPC's own talk, one of five communication talks, or one of the
        // other listed groups.
        int[] outcomes = { npc, 40027, 40028, 40029, 40030, 40031, 50, 51, 52, 53, 56 };
        Assert.Contains(Text(Talk, "LabelMsg"), outcomes.Select(g => "[FFF3D6]" + Game.TalkData.GetTalkGroupNode(g).m_TalkNodeList[0].m_strMsg + "[-]"));
        FinishCards();
        EndTalk();

        Click(Map, "Map1WuxiaBtn", place);
        Click(Talk, "TalkSelectBase", 1);            // a heart-to-heart: the feeling rises and the day passes
        Assert.Equal("[FFF3D6]小明和林小芸聊起了心事，兩人更親近了。[-]", Text(Talk, "LabelMsg"));
        NextLine();
        Talk.TalkEnd();
        // The heart-to-heart raises the NPC's feeling level to 2 and starts the round banner.
        Assert.Equal(2, ps.GetNpcStatus(npc).m_iFeelingLv);
        Assert.True(On(Trans, "TransitionsRoundImage"));

        Click(Map, "Map1WuxiaBtn", place);
        Click(Talk, "TalkSelectBase", 2);            // a spar: the NPC's battle
        Assert.True(On(battle, "Group"));
    }

    [Fact]
    public void NoticeBoards_District0sTellsTheRoundsNews_District2sAsksTheAcademysFeeForALectureWithTalents()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初二", false);
        Press(Map, "MapBtn", 0);
        Trans.TransitionsMapEnd();
        // Place 5 of district 0 holds the notice board, a button with no social marker.
        Assert.True(On(Map, "Map1WuxiaBtn", 5));
        Assert.False(On(Map, "Socialize1Image", 5));
        Click(Map, "Map1WuxiaBtn", 5);
        AssertTalk(32801);
        NextLine();                                  // news of the round: 28303 not before round 4
        Assert.Contains(Text(Talk, "LabelMsg"), new[] { 28300, 28301, 28302, 28304 }.Select(Line));
        EndTalk();

        Map.ChangeBackground(2, 0);
        Click(Map, "Map3WuxiaBtn", 5);
        AssertTalk(32701);
        NextLine();                                  // the fee is 100
        // Without the fee the lecture is refused with talk 32703.
        AssertTalk(32703);
        EndTalk();
        ps.m_iMoney = 150;
        Click(Map, "Map3WuxiaBtn", 5);
        NextLine();
        AssertTalk(32702);
        // With 150 the fee is taken: 150 − 100 = 50 left.
        Assert.Equal(50, ps.m_iMoney);
        FinishCards();                               // the lecture's talents
        // The lecture's three talents.
        Assert.Equal(new[] { 23, 28, 31 }, ps.m_TalentList);
    }

    [Fact]
    public void EscortAgency_ItsTalkOffersPractice_AnEscortRunForTheStrong_AndOddJobsWhereTheFacilityIsOpen()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(1, 0);
        Click(Map, "Map2FacilityBtn", 0);
        AssertTalk(24001);
        Click(Talk, "TalkSelectBase", 1);            // practice in its yard
        Talk.TalkEnd();
        TestGame.Frames(1);
        Assert.False(On(Talk, "Group"));
        Assert.Equal(Word(81), Text(Map, "LabelMsg"));
        // Close dismisses the practice prompt without practising.
        Press(Map, "BtnClose");

        Click(Map, "Map2FacilityBtn", 0);            // an escort run wants attack above 55
        Click(Talk, "TalkSelectBase", 2);
        AssertTalk(24010);
        NextLine();
        AssertTalk(24012);
        EndTalk();
        // Attack 60 is above 55, so the next try is accepted.
        ps.m_iAtk = 60;
        Click(Map, "Map2FacilityBtn", 0);
        Click(Talk, "TalkSelectBase", 2);
        NextLine();
        AssertTalk(24011);
        NextLine();                                  // the run goes to district 3, where it pays and the day passes
        Trans.TransitionsMoveEnd();
        // The run moves the player to district 3.
        Assert.Equal(3, Map.GetMapImdex());
        AssertTalk(24013);
        // The escort run pays 50, shown on a card.
        Assert.Equal(50, ps.m_iMoney);
        FinishCards();
        Trans.TransitionsMoveEnd();
        NextLine();
        Talk.TalkEnd();
        TestGame.Frames(1);
        // The round moves to 3 only after the talk ends.
        Assert.Equal(3, ps.m_iNowRound);
        PassRoundBanner();

        Map.ChangeBackground(1, 0);
        Click(Map, "Map2FacilityBtn", 0);            // odd jobs: pay, and the day passes
        Click(Talk, "TalkSelectBase", 0);
        AssertTalk(24002);
        // The odd jobs pay another 50: 50 + 50 = 100.
        Assert.Equal(100, ps.m_iMoney);
        FinishCards();
        NextLine();
        Talk.TalkEnd();
        TestGame.Frames(1);
        // A second day has passed, so the round is 4.
        Assert.Equal(4, ps.m_iNowRound);
        PassRoundBanner();
        ps.m_iNowRound = 10;                         // its third facility is closed that round
        Map.ChangeBackground(1, 0);
        Click(Map, "Map2FacilityBtn", 0);
        Click(Talk, "TalkSelectBase", 0);
        AssertTalk(24003);
    }

    [Fact]
    public void Inn_TheMealEndsInOneOfTheRoundsInnScenes_TheTrialFromRound120FightsTheFiveLastOpponents()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        UIBattle battle = Battle();
        TestGame.Frames(1);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(3, 0);
        ps.m_iMoney = 1000;
        Click(Map, "Map4FacilityBtn", 1);
        Click(Talk, "TalkSelectBase", 1);            // the meal
        AssertTalk(24009);
        NextLine();                                  // before round 4 only 200014 and 200016 of the six
        Assert.Contains(Text(Talk, "LabelMsg"), new[] { 200014, 200016 }.Select(Line));
        EndTalk();

        // Clearing m_bEat makes the inn offer its choices again.
        ps.m_bEat = false;
        Click(Map, "Map4FacilityBtn", 1);
        Click(Talk, "TalkSelectBase", 0);            // the trial
        AssertTalk(24030);
        NextLine();
        // Before round 120 the trial is refused with talk 24032.
        AssertTalk(24032);
        EndTalk();
        ps.m_iNowRound = 120;
        Click(Map, "Map4FacilityBtn", 1);
        Click(Talk, "TalkSelectBase", 0);
        NextLine();
        AssertTalk(24031);
        NextLine();
        Talk.TalkEnd();
        Assert.True(On(battle, "Group"));
        // The trial's opponent is the first of m_LastBattleIDList, named in the target head's
        // sprite.
        Assert.Equal("UIBattlechar" + ps.m_LastBattleIDList[0], N(battle, "TargetHead").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void MartialArt_FinishingTheLegManualTeachesItsArtAndTalents_TheSparThenOffersTheArt()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        UIStudy study = TestGame.Layer<UIStudy>("!Group", "BtnClose", "BtnStudy:UISprite,BoxCollider", "LabelStudy:UILabel",
            "LabelAdd:UILabel", "BookScrollBar:UISlider", "BookScrollView:UIPanel", "BookWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds",
            "BookRowBtn*6:UISprite,BackpackData,UIDragScrollView", "LabelBookName*6:UILabel,LabelIndex", "StudyIcon*24%4:UISprite,BackpackData");
        UIBattle battle = Battle();
        TestGame.Frames(1);
        ps.AddPlayerValue(25, 6001);                 // bought at the blacksmith's store 1 and read twice
        ps.AddBookStudyTime(6001);
        ps.AddBookStudyTime(6001);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(1, 0);
        Click(Map, "Map2FacilityBtn", 1);            // the academy: the third reading
        Click(Talk, "TalkSelectBase", 1);
        Talk.TalkEnd();
        Press(study, "BtnStudy");
        // The third reading finishes the manual: talk 40013 plays, and reward cards are passed
        // until the martial-art card (title word 113) is reached.
        AssertTalk(40013);
        while (Text(Map, "LabelTitel") != Word(113)) PassCard();
        Assert.Equal(Game.KofuData.GetKofuName(3), Text(Map, "LabelItemName"));
        // The art is learned at level 1.
        Assert.Equal(1, ps.GetWuGongLv(3));
        PassCard();                                  // then the talents of the notes in its margins
        Assert.Equal(Game.TalentData.GetTalentName(8), Text(Map, "LabelItemName"));
        FinishCards();
        // The run's talents after the manual, in ascending order.
        Assert.Equal(new[] { 8, 9, 19, 20, 36, 37, 38, 40, 41, 53 }, ps.m_TalentList);
        EndTalk();

        ps.m_EquipWugong[0] = 3;                     // as the status screen's martial-art tab puts it in a slot
        Map.ChangeBackground(0, 0);
        Click(Map, "Map1WuxiaBtn", Game.MapData.GetMapDataNode(0, 2).m_PlaceList[0]);
        Click(Talk, "TalkSelectBase", 2);            // a spar
        Assert.True(On(battle, "Group"));
        // The equipped art appears on the first battle button with its collider enabled.
        Assert.Equal("UIWugongImage3", N(battle, "WugongBtn").GetComponent<UISprite>().spriteName);
        Assert.True(N(battle, "WugongBtn").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void StoryBattle_TheGovernmentRoutesChapter3TalkEndsInTheAssassinsAmbush()
    {
        PlayerStatus ps = NewRun(8);
        UIBattle battle = Battle();
        TestGame.Frames(1);
        OpenAllMainEvents(ps);
        // Only the free chapter 3 event is closed again, so the round start plays it.
        ps.m_FreeMainData.First(m => m.m_iChapter == 3).m_bOpen = false;
        ps.m_iMainType = 1;                          // the government's route, taken in chapter 2
        Map.ChangeRound("三月初八", false);
        // RoundStart, then the chapter banner's end, lead into the route's talk.
        Map.RoundStart();
        Map.PlayChapterEnd();
        AssertTalk(10031);
        NextLine();
        AssertTalk(10034);
        NextLine();
        Talk.TalkEnd();
        Assert.True(On(battle, "Group"));
        Assert.Equal("UIBattlechar1", N(battle, "TargetHead").GetComponent<UISprite>().spriteName);
        // Battle 1 has no lose talk.
        Assert.Equal(0, Game.BattleData.GetBattleData(1).m_iLoseTalk);   // its loss ends the run (ending 1)
    }

    [Fact]
    public void TalkToNpc_FirstTalkOfTheFirstTurnShowsTutorial0ThenTheTalk_TheNextGoesStraightToTheTalk()
    {
        PlayerStatus ps = NewRun(2);
        // Turn 1 makes the first NPC talk open the teaching screen first.
        ps.m_iTurnAmount = 1;
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初一", false);
        Map.ChangeBackground(0, 0);
        UITeaching teaching = TestGame.Layer<UITeaching>("!Group", "TeachingBackground:UITexture", "TeachingImage*6:UISprite,ImageIndex",
            "LabelTeaching*4:UILabel,LabelIndex", "!Teaching2Group", "BtnRead:UISprite", "LabelRead:UILabel");
        MapDataNode district = Game.MapData.GetMapDataNode(0, 2);
        Click(Map, "Map1WuxiaBtn", district.m_PlaceList[0]);
        Assert.True(On(teaching, "Group"));
        Assert.False(On(Talk, "Group"));
        // One click on the teaching background per page of group 0 closes it, and the NPC's talk
        // follows.
        for (int i = 0; i < Game.TeachingData.GetTeachingGroupNode(0).m_TeachingDataList.Count; i++) Click(teaching, "TeachingBackground");
        Assert.False(On(teaching, "Group"));
        AssertTalk(district.m_CharacterList[0]);

        EndTalk();
        Click(Map, "Map1WuxiaBtn", district.m_PlaceList[1]);
        // A second NPC goes straight to its talk.
        Assert.False(On(teaching, "Group"));
        AssertTalk(district.m_CharacterList[1]);
    }

    [Fact]
    public void RewardCards_EachAppliesAndShowsInTurn_AStatThatDoesNotRiseIsSkipped()
    {
        PlayerStatus ps = NewRun(2);
        Map.AddRewardTitle(1, 100);
        Map.AddRewardTitle(4, 10);                   // savvy exp below the next level: no card
        Map.AddRewardTitle(3, ps.m_TalentExp[0]);    // smart rises to 2
        Map.AddRewardTitle(25, 1001);
        // ShowObtainUI applies and shows the first queued reward at once. Each later reward is
        // applied only when the previous card has passed, as the smart level checks below trace.
        Map.ShowObtainUI();
        Assert.Equal(100, ps.m_iMoney);
        Assert.Equal(Word(114), Text(Map, "LabelItemName"));
        Assert.Equal("100", Text(Map, "LabelAmount"));
        Assert.Equal(1, ps.m_iSmart);

        PassCard();
        // Savvy experience 10 is applied but raises no level, so it gets no card and the smart
        // card comes straight after the money card.
        Assert.Equal(10f, ps.m_fSavvyExp);
        Assert.Equal(2, ps.m_iSmart);
        Assert.Equal(string.Format(Word(120), "[ff0000]" + Word(5) + "[-]") + "2 " + Game.StringData.GetWord(2, 2), Text(Map, "LabelTitel"));
        // The item is not given before its own card shows.
        Assert.False(ps.CheckItem(1001));

        PassCard();
        Assert.True(ps.CheckItem(1001));
        Assert.Equal(Game.ItemData.GetItemName(1001), Text(Map, "LabelItemName"));
        PassCard();
        // After the last card the obtain group closes.
        Assert.False(On(Map, "ObtainGroup"));
    }

    [Fact]
    public void RewardCard_WithTalent32TheMoneyGainedIsTheAmountShown()
    {
        PlayerStatus ps = NewRun(2);
        // Value type 23 gives talent 32, under which money rewards are raised by a fifth.
        ps.AddPlayerValue(23, 32);
        Map.AddRewardTitle(1, 33);
        Map.ShowObtainUI();
        Assert.Equal("40", Text(Map, "LabelAmount"));   // 33 × 1.2, rounded
        Assert.Equal(40, ps.m_iMoney);
    }

    [Fact]
    public void Field_Round5NoticeGivesTheFieldMissions_TheBossAfterFiveWinsHandsOneOverWithAReward()
    {
        PlayerStatus ps = NewRun(5);
        UIBattle battle = Battle();
        TestGame.Frames(1);
        Map.ChangeRound("三月初五", false);
        Map.RoundStart();                            // round 5's notice: field 4 opens, missions 1 and 2 wait for their bosses
        AssertTalk(10003);
        // Missions 1 and 2 are held across the two field lists, and mission 1 is not yet done.
        Assert.Equal(new[] { 1, 2 }, ps.m_FieldList.Concat(ps.m_Field2List));
        Assert.False(ps.CheckMissionID(1));
        NextLine();
        Talk.TalkEnd();
        TestGame.Frames(1);
        Press(Map, "MapBtn", 0);                     // the world map shows the field after a trip
        // Two map-transition ends per trip, there and back, as the scene reports them.
        Trans.TransitionsMapEnd();
        Trans.TransitionsMapEnd();
        Click(Map, "BtnBreak");
        Trans.TransitionsMapEnd();
        Trans.TransitionsMapEnd();
        Assert.True(On(Map, "MapBtn", 4));
        Press(Map, "MapBtn", 4);
        // Going to a field asks first (word 84).
        Assert.Equal(Word(84), Text(Map, "LabelMsg"));
        Press(Map, "BtnOk");
        Trans.TransitionsMoveEnd();
        Assert.Equal(4, Map.GetMapImdex());
        // The boss's button stays hidden until five wins.
        Assert.False(On(Map, "Map5WuxiaBtn", 5));

        for (int i = 0; i < 5; i++)
        {
            // Each of the five field fighters plays talk 80000, and each reported win hides its
            // button.
            Click(Map, "Map5WuxiaBtn", i);
            AssertTalk(80000);
            EndTalk();
            Map.WildBattleWin();                     // UIBattle reports each win
            Assert.False(On(Map, "Map5WuxiaBtn", i));
        }
        Assert.False(On(Map, "Map5WuxiaBtn", 5));
        // The boss appears 30 frames after the fifth win, with talk 40006.
        TestGame.Frames(30);
        Assert.True(On(Map, "Map5WuxiaBtn", 5));
        AssertTalk(40006);
        Click(Map, "Map5WuxiaBtn", 5);               // not while the talk is open
        Assert.False(On(battle, "Group"));
        EndTalk();
        Click(Map, "Map5WuxiaBtn", 5);
        Assert.True(On(battle, "Group"));

        // Beating the boss completes mission 1, clears the field list, plays 40007 and shows a
        // reward of at least 100 money.
        Map.WildBattleWin();
        Assert.True(ps.CheckMissionID(1));
        Assert.Empty(ps.m_FieldList);
        AssertTalk(40007);
        Assert.True(On(Map, "ObtainBase"));
        Assert.True(ps.m_iMoney >= 100);
    }

    [Fact]
    public void RouteChoice_PlotButtonPicksCampMissionTalkAndTalents_LaterChaptersKeepTheRoute()
    {
        PlayerStatus ps = NewRun(3);
        MainDataNode route = ps.m_FreeMainData.First(m => m.m_iEventType == 2);
        OpenAllMainEvents(ps);
        // The first route event is closed again and the round set to its own, so RoundStart starts
        // that chapter.
        route.m_bOpen = false;
        ps.m_iNowRound = route.m_iRound;
        Map.ChangeRound("三月初三", false);
        Map.RoundStart();
        // The chapter label formats word 163 with the chapter's word, 85 + chapter − 1.
        Assert.Equal(string.Format(Word(163), Word(85 + route.m_iChapter - 1)), Text(Map, "LabelChapter"));

        Map.PlayChapterEnd();
        Assert.True(On(Map, "PlotSelectBtnGroup"));
        Click(Map, "PlotBtn", 0);                    // still sliding in
        Assert.Equal(-1, ps.m_iMainType);
        // Once the buttons' slide-in ends, a click takes effect.
        Map.ShowPlotBtnEnd();
        Click(Map, "PlotBtn", 0);                    // button 0 is camp 3
        Assert.Equal(0, ps.m_iMainType);
        // Camp 3's mission is granted, the player moves to camp 3's place and its talk plays.
        Assert.True(ps.CheckMissionID(route.m_iCamp3MissionID));
        Trans.TransitionsMoveEnd();
        Assert.Equal(route.m_iPlace3, Map.GetMapImdex());
        AssertTalk(route.m_iCamp3PlayerTalk);
        FinishCards();                               // the knight's ways as talents
        Assert.Equal(new[] { 10, 11, 22, 24, 26, 35, 39, 44, 46, 51, 54, 61 }, ps.m_TalentList);

        MainDataNode next = ps.m_FreeMainData.First(m => m.m_iEventType == 2 && m != route);
        next.m_bOpen = false;
        ps.m_iNowRound = next.m_iRound;
        EndTalk();
        Map.ChangeRound("三月初四", false);
        Map.RoundStart();
        Map.PlayChapterEnd();
        // With the route chosen, the next route chapter shows no buttons and grants camp 3's
        // mission again.
        Assert.False(On(Map, "PlotSelectBtnGroup"));
        Assert.True(ps.CheckMissionID(next.m_iCamp3MissionID));
    }

    [Fact]
    public void RoundFlow_PlotEventTalksAtOnce_NoEventRollsAdventures()
    {
        PlayerStatus ps = NewRun(6);
        MainDataNode plot = ps.m_FixedMainData.First(m => m.m_iEventType == 4);
        OpenAllMainEvents(ps);
        plot.m_bOpen = false;
        ps.m_iNowRound = plot.m_iRound;
        Map.ChangeRound("三月初六", false);
        Map.RoundStart();
        AssertTalk(plot.m_iPlotTalk);
        // A plot event plays its talk as soon as the round starts and grants its mission.
        Assert.True(ps.CheckMissionID(plot.m_iPlotMissionID));

        EndTalk();
        // Round 6 with no closed event rolls an adventure for all four buttons.
        ps.m_iNowRound = 6;
        Map.ChangeRound("三月初七", false);
        for (int i = 0; i < 4; i++)
        {
            Assert.NotEqual(0, Map.m_AdventureID[i]);
            Assert.True(On(Map, "AdventureBtn", i));
        }
    }

    [Fact]
    public void LastRound_ItsTalkLeadsToEnding3AndItsBranchesWithTheFieldMissionsHeld_ElseEnding2()
    {
        // One AchievementManager is created if none exists yet, and it is kept for both passes.
        if (AchievementManager.instance == null) new GameObject("Steam").AddComponent<AchievementManager>();
        // Each pass starts a new run, so nothing from the first pass carries into the second.
        foreach (bool held in new[] { true, false })
        {
            PlayerStatus ps = NewRun(142);
            if (held) ps.m_MissionIDList.AddRange(new[] { 1, 2 });   // both field bosses beaten
            UIEnd end = TestGame.Layer<UIEnd>("!Group", "!EndImage:UITexture", "!BlackBase:UISprite,TweenAlpha",
                "!EndBlackBase:UISprite,TweenAlpha", "!BranchBlackBase:UISprite,TweenAlpha", "!LabelMsg*11:UILabel,LabelIndex,TweenAlpha");
            Map.ChangeRound("八月初一", false);
            // The last round hides the world map and plays talk 40033.
            Assert.False(On(Map, "BigMapGroup"));
            AssertTalk(40033);
            NextLine();
            NextLine();
            Talk.TalkEnd();
            Assert.Equal(held ? "End3" : "End2", N(end, "EndImage").GetComponent<UITexture>().mainTexture.name);
            end.BlackBaseTweenEnd();
            // One ShowMsgEnd per line of the ending's words, then 180 frames before the fade.
            for (int i = 0; i < Game.EndWordData.GetEndWordDataNode(held ? 3 : 2).m_strWordList.Count; i++) end.ShowMsgEnd();
            TestGame.Frames(180);
            end.BlackBaseTweenEnd();
            // With both field missions held, branches End10 and End19 follow, each image shown for
            // its message; without them there are none.
            foreach (string branch in held ? new[] { "End10", "End19" } : new string[0])
            {
                TestGame.Frames(160);
                end.BranchBlackBasePlayEnd();
                Assert.Equal(branch, N(end, "EndImage").GetComponent<UITexture>().mainTexture.name);
                end.ShowMsgEnd();
                TestGame.Frames(180);
                end.BranchBlackBasePlayEnd();
            }
            TestGame.Frames(160);
            // The run closes on the final black fade.
            Assert.True(On(end, "EndBlackBase"));
        }
    }

    // ---- Rules --------------------------------------------------------------------------------

    [Theory]
    [InlineData(28, 2, "三月三十")]
    [InlineData(30, 1, "四月初一")]
    [InlineData(9, 1, "三月初十")]
    [InlineData(12, 1, "三月十三")]
    [InlineData(19, 2, "三月二十一")]
    public void Calendar_RoundBannerAndMapShowTheDateAcrossAMonthEnd(int date, int days, string shown)
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        ps.m_iMonth = 3;
        ps.m_iDate = date;
        // The date is split into tens and units: 28 → ten-day 2, day 8.
        ps.m_iTenDay = date / 10;
        ps.m_iDay = date % 10;
        ps.m_iWeek = 6;
        // Worked: date 28 plus 2 days still shows the third month, while 30 plus 1 day moves into
        // the next.
        Trans.ShowTransitionsRound(days);
        PassRoundBanner();
        Assert.Equal(3, ps.m_iNowRound);
        Assert.Equal(shown, Text(Trans, "LabelDate"));
        // The weekday word is 141 + (6 + days) mod 7: from 6, 2 days give 1, so word 142.
        Assert.Equal(shown + " " + Word(141 + (6 + days) % 7), Text(Map, "LabelDay"));
        // The rounds left fall to 138, two fewer than the 140 shown at round 1.
        Assert.Equal(string.Format(Word(2), 138), Text(Map, "LabelReciprocal"));
    }

    [Fact]
    public void OneTimeAdventure_TakenOnce_IsNeverRolledAgain()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        int once = ps.GetAdventurePlaceNode(0).m_OneAdventureDataList[0].m_iEventID;
        // Rerolls round 2 up to 50 times until place 0 offers the one-time event; the fixed seed
        // makes this reach it the same way on every run.
        for (int i = 0; i < 50 && Map.m_AdventureID[0] != once; i++) Map.ChangeRound("三月初二", false);
        Assert.Equal(once, Map.m_AdventureID[0]);
        Press(Map, "AdventureBtn", 0);
        Assert.True(ps.GetAdventurePlaceNode(0).m_OneAdventureDataList[0].m_bExecuted);
        // Only the run's copy of place 0 is marked; the shared data table's entry stays
        // unexecuted.
        Assert.False(Game.AdventureData.GetAdventurePlaceNodeList(1).m_OneAdventureDataList[0].m_bExecuted);
        for (int i = 0; i < 30; i++)
        {
            Map.ChangeRound("三月初二", false);
            // Thirty further rolls never offer the event again.
            Assert.NotEqual(once, Map.m_AdventureID[0]);
        }
    }

    [Fact]
    public void AdventurePlaces_ButtonIRollsFromDataPlaceI_LaterButtonsOpenByRound_ConditionsHoldEventsBack()
    {
        PlayerStatus ps = NewRun(2);
        OpenAllMainEvents(ps);
        Map.ChangeRound("三月初二", false);
        // At round 2 only the first two buttons open.
        Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(i => On(Map, "AdventureBtn", i)));
        // At round 2, button 1 never rolls an event whose type-1 condition value is above 2.
        Assert.DoesNotContain(Map.m_AdventureID[1], ps.GetAdventurePlaceNode(1).m_AdventureDataList
            .Where(a => a.m_ConditionNodeList.Any(c => c.m_iCondition == 1 && c.m_iConditionValue > 2)).Select(a => a.m_iEventID));

        ps.m_iNowRound = 6;
        Map.ChangeRound("三月初六", false);
        for (int i = 0; i < 4; i++)
        {
            AdventurePlaceNode data = Game.AdventureData.GetAdventurePlaceNodeList(i + 1);
            // Each run holds its own copy of data place i + 1, not the table's node.
            Assert.NotSame(data, ps.GetAdventurePlaceNode(i));
            // The rolled id belongs to exactly one event of data place i + 1, and the run's lookup
            // gives the same talk.
            AdventureDataNode rolled = data.m_AdventureDataList.Concat(data.m_OneAdventureDataList).Single(a => a.m_iEventID == Map.m_AdventureID[i]);
            Assert.Equal(rolled.m_iTalkID, ps.GetAdventureTalk(i, rolled.m_iEventID).m_iTalkID);
        }
    }

    [Fact]
    public void WorldMap_DistrictButtonsOpenByRoundAndMission()
    {
        PlayerStatus ps = NewRun(3);
        OpenAllMainEvents(ps);
        // Missions 14001 and 14002 are granted through value type 26.
        ps.AddPlayerValue(26, 14001);
        ps.AddPlayerValue(26, 14002);
        Map.ChangeRound("三月初三", false);
        Assert.False(On(Map, "MapBtn", 2));
        ps.m_iNowRound = 4;
        Map.ChangeRound("三月初四", false);
        // District 2 opens at round 4.
        Assert.True(On(Map, "MapBtn", 2));
        Assert.False(On(Map, "MapBtn", 4));
        ps.m_iNowRound = 6;
        Map.ChangeRound("三月初六", false);
        // District 4 opens at round 6.
        Assert.True(On(Map, "MapBtn", 4));
        Assert.False(On(Map, "MapBtn", 3));          // no mission 14003 yet
    }
}
