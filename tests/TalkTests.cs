using System;
using System.Collections.Generic;
using System.Linq;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// UITalk: dialogue, choices, the endings of a talk, the memory game, the drink chat, the
/// Yizhuang quiz, the condition check and the communication event, driven through Show, clicks and
/// TalkEnd, with the screens they reach built beside it. Talk groups 60001 and 60118 (tests/Rows) are rows
/// only these tests need; the others are the shipped rows play reaches.
/// </summary>
public class TalkTests : IDisposable
{
    internal static readonly string[] TalkNodes =
    {
        "!Group", "BaseGroup", "LabelMsg:UILabel", "LabelName:UILabel", "MsgBackground:UISprite,TweenAlpha,AudioSource",
        "NextImage", "TalkGroup", "TalkHead*3:SkeletonAnimator,ImageIndex", "TalkBackground", "SelectBtnGroup",
        "TalkSelectBase*4:UISprite,TalkBtnIndex", "LabelTalkSelect*4:UILabel,LabelIndex", "MemoryGroup", "MemoryBackground",
        "MemoryBtnGroup", "LabelSelect*4:UILabel,LabelIndex", "MemorySelectBase*4:UISprite,BtnIndex", "DrinkTalkGroup",
        "TalkSelect*4:UILabel,LabelIndex", "DrinkSelectBase*4:UISprite,DrinkTalkBtn", "YizhuangBtnGroup", "YizhuangBackground",
        "YizhuangSelectBase*4:UISprite,QuestionIndex", "YizhuangSelect*4:UILabel,LabelIndex", "BtnReview:UISprite",
        "!ReviewGroup", "BtnReviewClose:UISprite", "LabelReview:UILabel", "ScrollBar:UISlider", "MsgPanel:UIScrollView",
    };

    /// <summary>The map's nodes that talk reaches: the buttons' tweens, the prompt, the reward cards and the fields.</summary>
    private static readonly string[] MapNodes =
    {
        "Group", "MapImage:UISprite,TweenPosition,TweenAlpha", "BtnStatus:TweenPosition,TweenAlpha",
        "BtnBreak:TweenPosition,TweenAlpha", "BigMapGroup", "MapBackground:UITexture,AudioSource", "LabelMoney:UILabel",
        "LabelEssenceExp:UILabel", "!PromptGroup", "BtnOk:UISprite", "BtnClose:UISprite", "BtnConfirm:UISprite",
        "LabelClose:UILabel", "LabelOk:UILabel", "LabelConfirm:UILabel", "LabelMsg:UILabel", "!ObtainGroup", "!ObtainBase",
        "ItemBase:UISprite,TweenPosition", "ItemIcon:UITexture", "LabelTitel:UILabel", "LabelItemName:UILabel",
        "LabelAmount:UILabel", "Map5WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha", "Map6WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha",
    };

    /// <summary>Every node UIBattle's AssignControl names, each with any widget, tween or index it is read with.</summary>
    private static string[] BattleNodes()
    {
        const string K = ":UISprite,UILabel,UITexture,UISlider,BoxCollider,TweenPosition,TweenAlpha,TweenScale,ImageIndex,LabelIndex";
        return ("!Group PlayerAtkAfterimage TargetAtkAfterimage StartGroup UpBase BottomBase LeftImage RightImage ExplanationGroup " +
            "HideGroup WugongColor*5 WugongMask*5 WugongBtn*5 TragetStatusGropu LabelHp LabelMp LabelAtk LabelDef LabelSpeed " +
            "LabelViolentP LabelViolentM LabelDodg LabelHit LabelResistance*5 WugongEffectTooltip LabelWugongEffect TargetItemIcon " +
            "PlayerItemIcon PlayerWugongEffect TargetWugongEffect ExplanationBase LabelTooltip LabelItemName ItemTooltipGroup " +
            "WugongTooltip LabelWugongName LabelAttributes LabelWugongMp WugongTooltipBackgroud BattleGroup BattleBtnGroup " +
            "AccumulationBar PlayerHead TargetAccumulationBar TargetHead AtkBtn BtnExplanation BtnExplanationClose LabelPrompt " +
            "PlayerHpBar PlayerMpBar TargetMpBar TargetHpBar PlayerDeBuffIcon TargetDeBuffIcon TargetAtkBar BtnStrategy " +
            "BtnAutomatic RestraintImage PlayerViolentWord PlayerViolentLight LabelPlayerValue*3 LabelPlayerValuePos*3 " +
            "LabelPOtherValuePos*3 LabelPOtherValue*3 TargetViolentWord TargetViolentLight LabelTargetValue*3 " +
            "LabelTargetValuePos*3 LabelTOtherValuePos*3 LabelTOtherValue*3 StrategyGroup BtnStrategyClose StrategyIcon*6 " +
            "StrategySelectBox BtnStrategyOk LabelStrategy LabelStrategyOk EndGroupBase EndGroup WinGroup LoseGroup EndBase " +
            "WinIcon WinBase RewardBase*3 RewardIcon*3 LabelRewardName*3 LabelRewardAmount*3 LoseIcon LoseBase LoseRewardBase " +
            "LoseRewardIcon LabelLoseRewardName LabelLoseRewardAmount").Split(' ').Select(n => n + K)
            .Concat(new[] { "PlayerImage:SkeletonAnimator,AudioSource", "TargetImage:SkeletonAnimator,AudioSource" }).ToArray();
    }

    private UIMap m_Map;
    private int m_iLog;

    /// <summary>
    /// Nothing a test plays may log an error (a missing talk, reward or asset).
    /// The screens go after each test.
    /// </summary>
    public void Dispose()
    {
        try
        {
            Assert.DoesNotContain(TestGame.Log.Skip(m_iLog), l => l.StartsWith("Error"));
        }
        finally
        {
            TestGame.ClearScreens();
        }
    }

    /// <summary>
    /// A new run of hero 1, named 小明, talking to NPC npc, with the talk, the map and the screens the
    /// talk reaches (battle, study, store, transitions, ending, tutorial).
    /// </summary>
    private UITalk Talk(int npc = 1)
    {
        TestGame.Boot();
        PlayerStatus.m_Instance = new PlayerStatus();
        Player.m_strName = "小明";
        Player.m_iSmart = Player.m_iSavvy = Player.m_iCourage = Player.m_iDingli = Player.m_iCharm = 1;
        Player.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        Player.m_iOpenWuxiaID = npc;
        m_Map = TestGame.Layer<UIMap>(MapNodes);
        UILayer[] reached =
        {
            TestGame.Layer<UIBattle>(BattleNodes()),
            TestGame.Layer<UIStudy>("!Group", "LabelAdd:UILabel", "BookScrollBar:UISlider", "BookScrollView:UIPanel",
                "BookWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "BookRowBtn*6:UISprite,BackpackData,UIDragScrollView",
                "LabelBookName*6:UILabel,LabelIndex"),
            TestGame.Layer<UIStore>("!Group", "LabelPlayerMoney:UILabel", "ItemScrollBar:UISlider", "ItemScrollView:UIPanel",
                "ItemWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds", "ItemRow*5:RowIndex,UIDragScrollView",
                "BtnBuy*5:BackpackData,UISprite", "LabelBuy*5:UILabel,LabelIndex", "LabelBuyMoney*5:UILabel,LabelIndex",
                "LabeltemName*5:UILabel,LabelIndex", "ItemIcon*5:UITexture,BackpackData"),
            TestGame.Layer<UITransitions>("!Group", "TransitionsImage:TweenPosition", "TransitionsRound", "DateImage:TweenRotation",
                "LabelDate:UILabel,TweenAlpha", "TransitionsRoundImage:TweenPosition", "TransitionsMap:TweenAlpha"),
            TestGame.Layer<UIEnd>("!Group", "EndImage:UITexture", "BlackBase:UISprite,TweenAlpha", "LabelMsg*11:UILabel,LabelIndex,TweenAlpha"),
            TestGame.Layer<UITeaching>("!Group", "!Teaching2Group"),
        };
        UITalk talk = TestGame.Layer<UITalk>(TalkNodes);
        TestGame.Frames(1);
        // From here on only the map and the talk need frames; the others stay bound and reachable.
        foreach (UILayer layer in reached) layer.gameObject.SetActive(false);
        m_iLog = TestGame.Log.Count;
        return talk;
    }

    private static PlayerStatus Player { get { return PlayerStatus.m_Instance; } }




    private static bool Open<T>() where T : UILayer { return On(Game.UI.Get<T>(), "Group"); }


    private static string Msg(UITalk talk) { return Text(talk, "LabelMsg"); }

    private static string Line(string text) { return "[FFF3D6]" + text + "[-]"; }

    /// <summary>Waits out the 0.7 s click delay and clicks the talk background.</summary>
    private static void Next(UITalk talk)
    {
        TestGame.Frames(40);
        Click(talk, "TalkBackground");
    }

    /// <summary>Shows a one-line group and clicks past its end, the roll of that end seeded when asked.</summary>
    private static void End(UITalk talk, int group, int min = 0, int max = 0, int want = 0)
    {
        talk.Show(group);
        TestGame.Frames(40);
        if (max > 0)
        {
            int seed = Enumerable.Range(0, 10000).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(min, max) == want; });
            UnityEngine.Random.InitState(seed);
        }
        Click(talk, "TalkBackground");
    }

    private static string Check(UITalk talk, int group) { End(talk, group); return Msg(talk); }

    /// <summary>Shows a group that ends on a check and clicks past it: true when its success talk follows.</summary>
    private static bool Passes(UITalk talk, int group)
    {
        int success = Game.TalkData.GetTalkGroupNode(group).m_TalkNodeList.Last().m_iSuccessTalk;
        return Check(talk, group) == Line(Game.TalkData.GetTalkGroupNode(success).m_TalkNodeList[0].m_strMsg.Replace("{0}", "小明"));
    }

    /// <summary>Plays the map's reward cards to the end, calling the card tween's callback where the scene would.</summary>
    private void FinishCards()
    {
        while (m_Map.CheckShowReward())
        {
            m_Map.PlayItemBaseTweenEnd();
            TestGame.Frames(80);
            m_Map.PlayItemBaseTweenEnd();
        }
    }

    /// <summary>
    /// Plays the memory game of topic 1 (seen) or 2 (heard) just opened: the five answers for 4 s, the
    /// start word, then each question, answered right where right[q].
    /// </summary>
    internal static void PlayMemory(UITalk talk, int topic, params bool[] right)
    {
        Assert.True(On(talk, "MemoryGroup"));
        Assert.False(On(talk, "TalkGroup"));
        string shown = Msg(talk);
        string[] answers = shown.Substring(8, shown.Length - 11).Split('、');
        Assert.Equal(5, answers.Length);
        TestGame.Frames(190);
        Assert.Equal(shown, Msg(talk));
        TestGame.Frames(20);
        Assert.Equal(Line(Game.StringData.GetWord(4, topic == 1 ? 1 : 3)), Msg(talk));
        TestGame.Frames(40);
        Click(talk, "MemoryBackground");
        Assert.True(On(talk, "MemoryBtnGroup"));
        for (int q = 0; q < 5; q++)
        {
            Assert.Equal(Line(string.Format(Game.StringData.GetWord(4, topic == 1 ? 2 : 4), "一二三四五"[q])), Msg(talk));
            int answer = Enumerable.Range(0, 4).Single(i => Text(talk, "LabelSelect", i) == answers[q]);
            Click(talk, "MemorySelectBase", right[q] ? answer : (answer + 1) % 4);
        }
        Assert.False(On(talk, "MemoryGroup"));
    }

    /// <summary>Plays the Yizhuang quiz just opened: three different questions, answered right where right[q].</summary>
    internal static void PlayQuiz(UITalk talk, params bool[] right)
    {
        HashSet<string> asked = new HashSet<string>();
        for (int q = 0; q < 3; q++)
        {
            Assert.True(On(talk, "YizhuangBackground") && !On(talk, "YizhuangBtnGroup"));
            asked.Add(Msg(talk));
            Click(talk, "YizhuangBackground");                        // reveals the answers
            Assert.True(On(talk, "YizhuangBtnGroup"));
            int answer = Enumerable.Range(0, 4).Single(i => N(talk, "YizhuangSelectBase", i).GetComponent<QuestionIndex>().m_iAnswerType == 1);
            Click(talk, "YizhuangSelectBase", right[q] ? answer : (answer + 1) % 4);
            Assert.Equal(Line(right[q] ? "答對了！" : "答錯了。"), Msg(talk));
            Next(talk);
        }
        Assert.Equal(3, asked.Count);
    }

    [Fact]
    public void Dialogue_ShowsSpeakerTextVoiceHeadsEffectRewardAndAdvances()
    {
        UITalk talk = Talk();
        talk.Show(60001);
        Assert.True(talk.CheckOpen());
        Assert.Equal("小明", Text(talk, "LabelName"));
        Assert.Equal(Line("小明向林小芸問好，林小芸點了點頭。"), Msg(talk));
        AudioSource voice = N(talk, "MsgBackground").GetComponent<AudioSource>();
        Assert.True(voice.isPlaying && voice.clip.name == "talk10001");
        Assert.Equal(new[] { "hero1_SkeletonData", "char1_SkeletonData", "char2_SkeletonData" },
            Enumerable.Range(0, 3).Select(i => N(talk, "TalkHead", i).GetComponent<SkeletonAnimator>().skeletonDataAsset.name));
        Assert.Equal(new[] { 112f, 100f, 100f }, Enumerable.Range(0, 3).Select(i => N(talk, "TalkHead", i).transform.localScale.x));
        GameObject effect = N(talk, "TalkHead", 0).transform.Find("skill1").gameObject;
        Assert.True(effect.activeSelf);
        Click(talk, "TalkBackground");                                // before the 0.7 s delay: ignored
        Assert.Equal("小明", Text(talk, "LabelName"));
        // Reward 1 goes to the map's cards: money 100 on the first card at once, then 10 smart exp.
        Assert.Equal(100, Player.m_iMoney);
        Assert.True(m_Map.CheckShowReward());
        TestGame.Frames(40);
        Input.PressKey(KeyCode.Space);                                // Space waits while a card shows
        TestGame.Frames(1);
        Assert.Equal("小明", Text(talk, "LabelName"));
        FinishCards();
        Assert.Equal(10, Player.m_fSmartExp);

        Next(talk);                                                   // hidden speaker, no heads
        Assert.False(On(talk, "LabelName") || On(talk, "TalkHead") || effect.activeSelf);
        string line = "城裡的茶館一早就坐滿了人，說書先生拍了一下醒木，開始講起昨夜城外的怪事。";
        Assert.Equal(Line(line), Msg(talk));
        TestGame.Frames(40);
        Input.PressKey(KeyCode.Space);
        TestGame.Frames(1);
        Assert.Equal("林小芸", Text(talk, "LabelName"));              // the NPC talked to
        Assert.True(On(talk, "NextImage"));
        Next(talk);
        Assert.Equal("孫青竹", Text(talk, "LabelName"));              // StringData kind 1, id 3
        Assert.Equal(new[] { 112f, 112f, 112f }, Enumerable.Range(0, 3).Select(i => N(talk, "TalkHead", i).transform.localScale.x));
        Assert.False(On(talk, "NextImage"));

        N(talk, "BtnReview").SendMessage("OnPress", false);
        Assert.True(On(talk, "ReviewGroup") && !On(talk, "BaseGroup"));
        Assert.Contains("\n\n  [FFF3D6]" + line.Substring(0, 33) + "\n  " + line.Substring(33) + "[-]\n\n林小芸\n\n", Text(talk, "LabelReview"));
        Next(talk);                                                   // ignored while the log is open
        Assert.Equal("孫青竹", Text(talk, "LabelName"));
        N(talk, "BtnReviewClose").SendMessage("OnPress", false);
        Assert.True(!On(talk, "ReviewGroup") && On(talk, "BaseGroup"));

        Next(talk);
        talk.TalkEnd();
        TestGame.Frames(1);
        Assert.False(talk.CheckOpen());
    }

    [Fact]
    public void Choices_ShowTwoThreeOrFourButtons()
    {
        UITalk talk = Talk();
        foreach (var (group, shown) in new[] { (24026, "0110"), (24004, "1110"), (1, "1111") })
        {
            talk.Show(group);
            Assert.True(On(talk, "SelectBtnGroup"));
            Assert.Equal(shown, string.Concat(Enumerable.Range(0, 4).Select(i => On(talk, "TalkSelectBase", i) ? "1" : "0")));
        }
        Assert.Equal(new[] { "閒聊", "談心", "切磋", "告辭" }, Enumerable.Range(0, 4).Select(i => Text(talk, "LabelTalkSelect", i)));
        Assert.Equal(2 * 37 + 247, N(talk, "TalkSelectBase").GetComponent<UISprite>().width);
    }

    [Fact]
    public void Choices_EachEventType()
    {
        UITalk talk = Talk();
        Action<int, int> choose = (group, button) => { talk.Show(group); Click(talk, "TalkSelectBase", button); };
        choose(24004, 1);                                             // 4: a steamed bun costs 1000, else talk 24023
        Assert.Equal(Line("沒錢可買不了饅頭。"), Msg(talk));
        Player.m_iMoney = 1500;
        choose(24004, 1);
        Assert.True(Player.m_iMoney == 500 && Player.m_bEat);
        Assert.Equal(Line("吃得真飽！"), Msg(talk));
        Player.m_bRead = true;                                        // 1 with id 0: once read, a notice instead of the study
        choose(24026, 1);
        talk.TalkEnd();
        Assert.Equal(Game.StringData.GetWord(5, 111), Text(m_Map, "LabelMsg"));
        choose(24001, 0);                                             // 2: the odd job by district 1's third facility
        Assert.Equal(Line("鏢局正缺人手，你幫忙搬了一整天的貨。"), Msg(talk));
        Player.m_iNowRound = 10;                                      // that facility is closed in round 10
        choose(24001, 0);
        Assert.Equal(Line("今天鏢局沒有雜活可做。"), Msg(talk));
        choose(24001, 3);                                             // 3: closes at TalkEnd
        talk.TalkEnd();
        TestGame.Frames(1);
        Assert.False(talk.CheckOpen());
        choose(24001, 1);                                             // 7: the practice prompt at TalkEnd
        talk.TalkEnd();
        Assert.Equal(Game.StringData.GetWord(5, 81), Text(m_Map, "LabelMsg"));
    }

    [Fact]
    public void Endings_EachEndTypeAndTalkEnd()
    {
        UITalk talk = Talk();
        End(talk, 10031);                                             // 1: the government's errand goes on
        Assert.Equal(Line("夜裡回家的路上，一名黑衣刺客攔住了你！"), Msg(talk));
        foreach (int group in new[] { 10034, 40029, 80000 })         // 2, 13 and 19: battles open at TalkEnd
        {
            N(Game.UI.Get<UIBattle>(), "Group").SetActive(false);
            End(talk, group);
            Assert.False(Open<UIBattle>());
            talk.TalkEnd();
            Assert.True(Open<UIBattle>());
        }
        End(talk, 24011);                                             // 3: the escort's trip to district 3
        Assert.True(Open<UITransitions>() && On(Game.UI.Get<UITransitions>(), "TransitionsImage") && talk.m_bAfterTalk);
        talk.SetDelayClickTime();                                     // as the transition does when it ends
        End(talk, 40040);                                             // 4: the communication event
        Assert.NotEqual(Line("好啊，坐下來聊聊吧。"), Msg(talk));
        End(talk, 20001);                                             // 5: the tea house's memory game
        Assert.True(On(talk, "MemoryGroup"));
        TestGame.Frames(210);                                         // lets the answers' time run out
        End(talk, 21001);                                             // 6: the drink chat after work
        Assert.True(On(talk, "DrinkTalkGroup"));
        End(talk, 23061);                                             // 7: the Yizhuang quiz
        Assert.True(On(talk, "YizhuangBackground"));
        Assert.Equal(Line("你在城裡住慣了，決定就此安頓下來。"), Check(talk, 40033));   // 8: mission 1 not held
        Assert.Equal(Line("義莊在城的哪一邊？"), Check(talk, 23063));  // 9: a quiz question stays, even after TalkEnd
        talk.TalkEnd();
        TestGame.Frames(1);
        Assert.True(talk.CheckOpen());
        End(talk, 40041);                                             // 10: feeling +1, then a round at TalkEnd
        Assert.Equal(2, Player.CheckNpcFeelingLV(1));
        talk.TalkEnd();
        Assert.Equal(2, Player.m_iNowRound);
        End(talk, 23073);                                             // 11: the quiz's next question
        Assert.True(On(talk, "YizhuangBackground"));
        End(talk, 40035);                                             // 12: ending 2 at TalkEnd
        talk.TalkEnd();
        Assert.True(Open<UIEnd>());
        End(talk, 24002);                                             // 14: one round after the odd job's pay
        FinishCards();
        talk.TalkEnd();
        Assert.Equal(new[] { 3, 3 }, new[] { Player.m_iNowRound, Player.m_iDate });
        int money = Player.m_iMoney;
        End(talk, 22001, 600, 620, 613);                              // 15: reward 613, the job's pay and a tip of 140, talk 100
        Assert.Equal(Line("你得到了一些賞錢。"), Msg(talk));
        FinishCards();
        Assert.Equal(money + 50 + 140, Player.m_iMoney);
        End(talk, 40027, 57, 62, 59);                                 // 16
        Assert.Equal(Line("閒聊59"), Msg(talk));
        End(talk, 40031, 0, 5, 2);                                    // 17: one of five groups from 28300
        Assert.Equal(Line("江湖28302"), Msg(talk));
        End(talk, 60118);                                             // 18
        Assert.False(On(m_Map, "Map6WuxiaBtn"));
        End(talk, 24009, 0, 6, 4);                                    // 20
        Assert.Equal(Line("客棧200016"), Msg(talk));
        End(talk, 32801, 0, 5, 4);                                    // 21
        Assert.Equal(Line("江湖28304"), Msg(talk));
        End(talk, 10007);                                             // 22: the one-page guide after the instructor's bout
        Assert.True(Open<UITeaching>() && On(Game.UI.Get<UITeaching>(), "Teaching2Group"));
    }

    [Fact]
    public void Endings_RandomTalksSkipGroupsNotYetOpenByRound()
    {
        UITalk talk = Talk();
        foreach (var (round, pick, shown) in new[] { (1, 1, 200014), (4, 0, 200012), (4, 5, 200014), (6, 1, 200013) })
        {
            Player.m_iNowRound = round;
            End(talk, 24009, 0, 6, pick);
            Assert.Equal(Line("客棧" + shown), Msg(talk));
        }
        foreach (var (round, pick, shown) in new[] { (3, 3, 28301), (4, 3, 28303), (4, 4, 28301), (6, 4, 28304) })
        {
            Player.m_iNowRound = round;
            End(talk, 32801, 0, 5, pick);
            Assert.Equal(Line("江湖" + shown), Msg(talk));
        }
    }

    [Fact]
    public void MemoryGame_AnswersThenQuestionsScoreRewardsAndResult()
    {
        UITalk talk = Talk();
        End(talk, 20001);
        PlayMemory(talk, 1, true, true, false, true, true);
        // 4 right: 10 + 4 * 5 smart exp and 20 + 4 * 10 money (ParameterData 11), and the "some" talk.
        Assert.Equal(Line("記住了一些。"), Msg(talk));
        Assert.Equal(30, Player.m_fSmartExp);
        Assert.Equal(60, Player.m_iMoney);
    }

    [Fact]
    public void MemoryGame_HeardTopicTalentRaisesEachRightAnswer()
    {
        UITalk talk = Talk();
        Player.AddPlayerValue(23, 27);                                // topic 2 (a drink talk): dingli exp, talent 27's bonus
        End(talk, 26001);
        PlayMemory(talk, 2, true, true, true, true, true);
        Assert.Equal(Line("全都聽清了！"), Msg(talk));
        Assert.Equal(10 + 5 * (5 + Game.TalentData.GetTalentDataNode(27).m_fValue2), Player.m_fDingliExp);
        Assert.Equal(70, Player.m_iMoney);
    }

    [Fact]
    public void DrinkChat_OneNpcPerIndividualityOnEachButton()
    {
        UITalk talk = Talk();
        End(talk, 21001);
        Assert.Equal(Line("想找誰喝一杯？"), Msg(talk));
        Assert.False(On(talk, "TalkGroup"));
        // Buttons 0..3: individualities 3, 1, 2 and 0 (words 14, 12, 13, 11): NPCs 4, 2, 3 and 1, 5 or 6.
        Assert.Equal(new[] { "找溫柔的人", "找沉穩的人", "找機靈的人", "找豪爽的人" }, Enumerable.Range(0, 4).Select(i => Text(talk, "TalkSelect", i)));
        int[] talks = Enumerable.Range(0, 4).Select(i => N(talk, "DrinkSelectBase", i).GetComponent<DrinkTalkBtn>().m_iTalkID).ToArray();
        Assert.Equal(new[] { 26004, 26002, 26003 }, talks.Take(3));
        Assert.Contains(talks[3], new[] { 26001, 26005, 26006 });
        Click(talk, "DrinkSelectBase", 0);
        Assert.False(On(talk, "DrinkTalkGroup"));
        Assert.Equal("周白石", Text(talk, "LabelName"));
        Assert.Equal(Line("乾杯！今天喝個痛快。"), Msg(talk));
    }

    [Fact]
    public void YizhuangQuiz_ThreeQuestionsRightOrWrongScoreAndRewards()
    {
        UITalk talk = Talk();
        End(talk, 23061);
        PlayQuiz(talk, true, false, true);
        // 2 right: 10 + 2 * 5 courage exp and 20 + 2 * 10 money (ParameterData 12), and the "some" talk.
        Assert.Equal(Line("答對了幾題，不錯。"), Msg(talk));
        Assert.Equal(20, Player.m_fCourageExp);
        Assert.Equal(40, Player.m_iMoney);
    }

    [Fact]
    public void YizhuangQuiz_TalentRaisesEachRightAnswer()
    {
        UITalk talk = Talk();
        Player.AddPlayerValue(23, 28);
        End(talk, 23061);
        PlayQuiz(talk, true, true, true);
        Assert.Equal(Line("全答對了，了不起！"), Msg(talk));
        Assert.Equal(10 + 3 * (5 + Game.TalentData.GetTalentDataNode(28).m_fValue2), Player.m_fCourageExp);
        Assert.Equal(50, Player.m_iMoney);
    }

    [Fact]
    public void ConditionCheck_EachTypeWithItsMode()
    {
        UITalk talk = Talk();
        Assert.False(Passes(talk, 40032));                            // 8: player model 3 (hero 1 plays)
        Player.m_iPlayerIndex = 3;
        Assert.True(Passes(talk, 40032));
        Assert.False(Passes(talk, 40028));                            // 9: talent 4
        Player.AddPlayerValue(23, 4);
        Assert.True(Passes(talk, 40028));
        Assert.True(Passes(talk, 31001));                             // 10: gender 0
        Player.m_iPlayerGender = 1;
        Assert.False(Passes(talk, 31001));
        Assert.False(Passes(talk, 31003));                            // 12: item 1001, used up on success
        Player.AddPlayerValue(25, 1001);
        Assert.True(Passes(talk, 31003));
        Assert.False(Player.CheckItem(1001));
        Assert.False(Passes(talk, 40030));                            // 1: smart >= 2
        Player.m_iSmart = 2;
        Assert.True(Passes(talk, 40030));
        Player.m_iAtk = 55;
        Assert.False(Passes(talk, 24010));                            // 2: attack > 55
        Player.m_iAtk = 56;
        Assert.True(Passes(talk, 24010));
        Assert.True(Passes(talk, 52));                                // 4: feeling of NPC 2 == 1
        Player.GetNpcStatus(2).m_iFeelingLv = 2;
        Assert.False(Passes(talk, 52));
        Assert.False(Passes(talk, 50));                               // 11: highest feeling <= 1
        Player.GetNpcStatus(2).m_iFeelingLv = 1;
        Assert.True(Passes(talk, 50));
        Player.m_iNowRound = 119;                                     // 5: round >= 120
        Assert.False(Passes(talk, 24030));
        Player.m_iNowRound = 120;
        Assert.True(Passes(talk, 24030));
        Player.m_iMoney = 99;                                         // 6: money >= 100, charged on success
        Assert.False(Passes(talk, 32701));
        Player.m_iMoney = 150;
        Assert.True(Passes(talk, 32701));
        Assert.Equal(50, Player.m_iMoney);
        Assert.True(Passes(talk, 51));                                // 7: martial art 3 level < 2 (unlearned: 0)
        Player.AddPlayerValue(22, 3);
        Player.WuGongLvUp(3);
        Assert.False(Passes(talk, 51));
    }

    [Fact]
    public void ConditionCheck_AttributesAndAbilitiesByItemId()
    {
        UITalk talk = Talk();
        Player.m_iSmart = 1; Player.m_iSavvy = 2; Player.m_iCourage = 3; Player.m_iCharm = 4; Player.m_iDingli = 5;
        Player.m_iHp = 1; Player.m_iMp = 2; Player.m_iAtk = 3; Player.m_iDef = 4; Player.m_fDodge = 5;
        Player.m_fHit = 6; Player.m_fViolentMagnification = 7; Player.m_fViolentProbability = 8; Player.m_fSpeed = 9;
        TalkNode node = Game.TalkData.GetTalkGroupNode(40030).m_TalkNodeList[0];
        try
        {
            node.m_iCheckMode = 0;                                    // equal: item i holds the value i
            foreach (var (type, count) in new[] { (1, 5), (2, 9) })
                for (int item = 1; item <= count; item++)
                {
                    node.m_iCheckType = type;
                    node.m_iItemID = node.m_iCheckValue = item;
                    Assert.True(Passes(talk, 40030));
                }
        }
        finally
        {
            node.m_iCheckType = 1; node.m_iItemID = 1; node.m_iCheckValue = 2; node.m_iCheckMode = 1;
        }
    }

    [Fact]
    public void CommunicationEvent_OneOfFiveOutcomes()
    {
        UITalk talk = Talk();
        End(talk, 40040, 0, 5, 4);
        Assert.Equal(Line("今天就聊到這裡。"), Msg(talk));
        End(talk, 40040, 0, 5, 0);                                    // the NPC's own talk
        Assert.Equal(Line("你好，有什麼事嗎？"), Msg(talk));
    }

    [Fact]
    public void CommunicationEvent_OutcomesFollowTheNpcsIndividuality()
    {
        // NPCs 1..4 have individualities 0..3: dingli (6), courage (5), smart (3), charm (7).
        foreach (var (npc, stat, sport, story) in new[] { (1, 6, "一起喝一杯！", 51), (2, 5, "陪我練練手。", 52), (3, 3, "來猜個謎。", 53), (4, 7, "聽我唱首曲子。", 50) })
        {
            UITalk talk = Talk(npc);
            Player.m_iDingli = 2; Player.m_iCourage = 3; Player.m_iSmart = 4; Player.m_iCharm = 5;
            End(talk, 40040, 0, 5, 1);                                // essence exp: the stat * 10 (ParameterData 2)
            Assert.Equal(Line("和你聊天真開心。"), Msg(talk));
            FinishCards();
            Assert.Equal(new[] { 0, 0, 0, 4, 0, 3, 2, 5 }[stat] * 10, Player.m_iEssenceExp);
            End(talk, 40040, 0, 5, 2);                                // 20 exp of the stat
            Assert.Equal(Line(sport), Msg(talk));
            FinishCards();
            Assert.Equal(20, new[] { 0, 0, 0, Player.m_fSmartExp, 0, Player.m_fCourageExp, Player.m_fDingliExp, Player.m_fCharmExp }[stat]);
            End(talk, 40040, 0, 5, 3);
            Assert.Equal(Line("說起往事" + story), Msg(talk));
        }
    }
}
