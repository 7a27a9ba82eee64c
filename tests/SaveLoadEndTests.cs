/*
 * Drives UISaveLoad, UIEnd, UIMap, UIStart and UIStore through their NGUI message handlers and
 * tween-end callbacks, with real save files written into the test data's SaveData folder. NewRun
 * resets everything for each test: it boots the game, clears the screens, deletes every save file,
 * makes a fresh PlayerStatus.m_Instance at round 2, and builds each screen's node tree with
 * TestGame.Layer into the static fields the helpers use. The tests then press slots and Yes or No,
 * play endings by calling the fade callbacks and stepping frames, and check files, title nodes,
 * labels and the log. NewRun must run before any helper, because the fields point at that run's
 * screens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Save, load, new game+ and the endings: UISaveLoad and UIEnd driven through their
/// handlers, with the map, store, title and battle screens they reach.
/// </summary>
public class SaveLoadEndTests
{
    /// <summary>
    /// Static so the static helpers (Press, SaveTo, PlayMainEnding) can reach the screens. Every
    /// NewRun replaces them.
    /// </summary>
    static UISaveLoad Save;
    static UIMap Map;
    static UIStore Store;
    static UIStart Title;
    static UIEnd End;
    static string SaveDir { get { return Path.Combine(TestGame.DataPath, "Config", "SaveData"); } }

    /// <summary>A run at round 2 on the world map (no save files yet) with the screens save, load and the endings reach.</summary>
    static PlayerStatus NewRun()
    {
        TestGame.Boot();
        TestGame.ClearScreens();
        // Every test starts with no save files, so an empty slot really is empty and the
        // file-exists checks mean something.
        foreach (string file in Directory.GetFiles(SaveDir)) File.Delete(file);
        // The achievement manager is made once if missing. Its "not unlocked" log lines are what
        // the load and ending tests look for.
        if (AchievementManager.instance == null) new GameObject("Steam").AddComponent<AchievementManager>();
        // A fixed seed keeps anything random in the run repeatable.
        UnityEngine.Random.InitState(3);
        PlayerStatus ps = PlayerStatus.m_Instance = new PlayerStatus();
        ps.m_strName = "小明";
        ps.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        // Round 2, turn 1 and this month string are what the slot labels are expected to show
        // after a save.
        ps.m_iNowRound = 2;
        ps.m_iTurnAmount = 1;
        ps.m_strMonth = "三月初二";
        ps.CheckMainAndAdventure();
        // Each spec names a node: "*n" makes n indexed copies and the names after the colon are
        // the components added to it.
        Map = TestGame.Layer<UIMap>("!Group", "MapImage:UISprite,TweenPosition,TweenAlpha", "BigMapPart", "LabelDay:UILabel", "LabelReciprocal:UILabel",
            "BtnPractice:UIButton,SphereCollider", "LabelMoney:UILabel", "LabelEssenceExp:UILabel", "BtnStatus:TweenPosition,TweenAlpha",
            "BtnBreak:TweenPosition,TweenAlpha", "MainGroup", "MapBackground:UITexture", "BigMapGroup", "ImperialCity", "AdventureBtn*4:UISprite,BtnIndex",
            "NameBase*6:ImageIndex", "MapBtn*6:BtnIndex", "MapGroup*6:BtnIndex", "Map1TalkBubbie*4:CartoonBalloonsIndex",
            "Map1WuxiaBtn*6:UISprite,WuxiaBtnIndex,TweenAlpha", "Socialize1Image*6:ImageIndex", "Map1FacilityImage*4:ImageIndex",
            "Map1FacilityBtn*4:FacilityIndex", "!ChapterGroup", "!ChapterTitleGroup:TweenAlpha", "LabelChapter:UILabel", "LabelChapterName:UILabel");
        Save = TestGame.Layer<UISaveLoad>("!Group", "BtnClose", "GoMap:UISprite,TweenAlpha", "!BlackBase", "DataBox*4:UISprite,UIButtonScale,ImageIndex",
            "PlayerImage*4:UITexture,ImageIndex", "LabelName*4:UILabel,LabelIndex", "LabelTurn*4:UILabel,LabelIndex", "LabelDay*4:UILabel,LabelIndex",
            "LabelRound*4:UILabel,LabelIndex", "LabelPlace*4:UILabel,LabelIndex", "LabelTime*4:UILabel,LabelIndex", "!PassImage*4:UISprite,ImageIndex",
            "!PromptGroup", "BtnYes:UISprite", "BtnNo:UISprite", "LabelYes:UILabel", "LabelNo:UILabel", "LabelMsg:UILabel");
        Store = TestGame.Layer<UIStore>("!Group");
        Title = TestGame.Layer<UIStart>("!Group", "!SystemGroup", "BtnLoad:UISprite", "LabelLoadOff", "LabelLoadON");
        TestGame.Layer<UIBattle>();
        End = TestGame.Layer<UIEnd>("!Group", "!EndImage:UITexture", "!BlackBase:UISprite,TweenAlpha", "!EndBlackBase:UISprite,TweenAlpha",
            "!BranchBlackBase:UISprite,TweenAlpha", "!LabelMsg*11:UILabel,LabelIndex,TweenAlpha", "!LabelExplanation:UILabel,TweenAlpha");
        // One frame lets the new screens run their Start before any handler is called.
        TestGame.Frames(1);
        return ps;
    }


    /// <summary>
    /// Kind 5 words hold the save prompts, place names and map labels asserted here.
    /// </summary>
    static string Word(int id) { return Game.StringData.GetWord(5, id); }
    static string SaveFile(string name) { return Path.Combine(SaveDir, name + ".Save"); }
    /// <summary>
    /// The ending's lines, one label each. PlayMainEnding calls ShowMsgEnd once per line.
    /// </summary>
    static List<string> Lines(int id) { return Game.EndWordData.GetEndWordDataNode(id).m_strWordList; }
    /// <summary>
    /// Only log lines written after count, so an assertion sees just the step under test.
    /// </summary>
    static IEnumerable<string> LogSince(int count) { return TestGame.Log.Skip(count); }

    /// <summary>A button or slot pressed and released, as NGUI sends it.</summary>
    static void Press(string name, int i = 0)
    {
        // The slot or button gets a press and then a release, in the same order a real click sends
        // them.
        N(Save, name, i).SendMessage("OnPress", true);
        N(Save, name, i).SendMessage("OnPress", false);
    }

    static void PressSlot(int i) { Press("DataBox", i); }

    /// <summary>
    /// Opens the screen in mode, picks slot and confirms. The tests use mode 0 to load at the
    /// title, 1 to save, 2 to load and 3 to save an ended run.
    /// </summary>
    static void SaveTo(int mode, int slot)
    {
        Save.Show(mode);
        PressSlot(slot);
        Press("BtnYes");
    }

    /// <summary>Ending id from its fade in through its lines and picture to the fade out and the wait after it.</summary>
    static void PlayMainEnding(int id)
    {
        End.Show(id);
        // First callback: the fade-in has finished and the lines start.
        End.BlackBaseTweenEnd();
        for (int i = 0; i < Lines(id).Count; i++) End.ShowMsgEnd();
        // Holds the picture, then the second BlackBaseTweenEnd ends the fade-out. After the
        // 160-frame wait, either a held branch ending or the closing fade has begun.
        TestGame.Frames(180);
        End.BlackBaseTweenEnd();
        TestGame.Frames(160);
    }

    // ---- Play -------------------------------------------------------------------------------

    [Fact]
    public void Save_SlotAsksThenYesWritesBothFilesAndShowsTheTitle_Slot0OnlyByAutoSave()
    {
        PlayerStatus ps = NewRun();
        // Map 0 gives place word 122 on the slot.
        Map.ChangeBackground(0, 0);
        Save.Show(1);

        // In mode 1, slot 0 never asks: only the autosave writes it.
        PressSlot(0);
        Assert.False(On(Save, "PromptGroup"));
        PressSlot(2);
        Assert.Equal(Word(177), Text(Save, "LabelMsg"));
        Assert.True(On(Save, "PromptGroup"));
        // The chosen slot's sprite changes while the prompt waits, but nothing is written until
        // Yes.
        Assert.Equal("UISaveLoadBase2", N(Save, "DataBox", 2).GetComponent<UISprite>().spriteName);
        Assert.False(File.Exists(SaveFile("SaveData2")));

        Press("BtnYes");
        Assert.False(On(Save, "PromptGroup"));
        // A save writes two files: the title file the slot list reads and the data file a load
        // reads.
        Assert.True(File.Exists(SaveFile("SaveTitleData2")) && File.Exists(SaveFile("SaveData2")));
        Assert.True(On(Save, "PlayerImage", 2));
        Assert.Equal("SaveBase" + ps.m_iPlayerIndex, N(Save, "PlayerImage", 2).GetComponent<UITexture>().mainTexture.name);
        Assert.Equal(new[] { "小明", "1", "三月初二", "2", Word(122) },
            new[] { "LabelName", "LabelTurn", "LabelDay", "LabelRound", "LabelPlace" }.Select(l => Text(Save, l, 2)));
        // The time label has a four-digit year and a full-width colon between hour and minute.
        Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d：\d\d$", Text(Save, "LabelTime", 2));
        Assert.StartsWith(DateTime.Now.ToString("yyyy/MM/dd"), Text(Save, "LabelTime", 2));
        Assert.False(On(Save, "PassImage", 2));
        // the title file is what the next start of the game shows
        SaveDataTitleNode title = new PlayerStatus().m_SaveDataTitleList[2];
        Assert.True(title.m_bHaveData);
        Assert.Equal(("小明", 2, 122, false), (title.m_strPlayerName, title.m_iRound, title.m_iPlace, title.m_bEnd));

        // the next round's change autosaves into slot 0
        Assert.False(File.Exists(SaveFile("SaveData0")));
        // AddRound followed by ChangeRound triggers the autosave into slot 0, which records round
        // 3, the new month and place 181.
        ps.AddRound(1);
        Map.ChangeRound("三月初三", false);
        Assert.True(File.Exists(SaveFile("SaveTitleData0")) && File.Exists(SaveFile("SaveData0")));
        Assert.Equal((3, "三月初三", 181), (ps.m_SaveDataTitleList[0].m_iRound, ps.m_SaveDataTitleList[0].m_strMonth, ps.m_SaveDataTitleList[0].m_iPlace));
        // The slot-0 labels are redrawn from the autosave.
        Assert.Equal("3", Text(Save, "LabelRound", 0));
    }

    [Fact]
    public void Load_FromTheTitle_EmptySlotRefused_RestoresPlayerShopsAdventuresRoundAndMap_AutosavesTheLoadedDistrict()
    {
        PlayerStatus ps = NewRun();
        Map.ChangeBackground(0, 0);
        // Each of these lives somewhere else (player, NPC list, store, map), so the load must
        // restore all of them.
        ps.m_iMoney = 123;
        ps.m_MissionIDList.Add(7);
        ps.GetNpcStatus(1).m_iFeelingLv = 6;
        Store.m_Store1ItemList.Add(new StoreItem { m_iItemID = 2001, m_iMoney = 50 });
        Store.m_bStore1Open = true;
        Map.m_AdventureID = new[] { 1, 3, 0, 0 };
        SaveTo(1, 1);

        // the game starts again: a blank player, empty shops, the map on the world map, the title menu
        PlayerStatus loaded = PlayerStatus.m_Instance = new PlayerStatus();
        Store.m_Store1ItemList = new List<StoreItem>();
        Store.m_bStore1Open = false;
        Map.m_AdventureID = new int[4];
        Map.ChangeBackground(6, 0);
        Map.CloseUI();
        Title.Show();
        // The title's load button acts on release alone.
        N(Title, "BtnLoad").SendMessage("OnPress", false);
        Assert.True(On(Save, "Group"));
        Assert.False(On(Title, "Group"));
        // Slot 3 has no file, so pressing it opens no prompt.
        PressSlot(3);
        Assert.False(On(Save, "PromptGroup"));
        PressSlot(1);
        // Word 176 asks about loading; the save prompt uses 177.
        Assert.Equal(Word(176), Text(Save, "LabelMsg"));
        int log = TestGame.Log.Count;
        Press("BtnYes");

        Assert.Equal(("小明", 123, 2), (loaded.m_strName, loaded.m_iMoney, loaded.m_iNowRound));
        Assert.Contains(7, loaded.m_MissionIDList);
        Assert.Equal(ps.m_NpcStatusNodeList.Count, loaded.m_NpcStatusNodeList.Count);
        Assert.Equal(2001, Store.m_Store1ItemList.Single().m_iItemID);
        Assert.True(Store.m_bStore1Open);
        // Adventure ids 1 and 3 sit in the first two places, so buttons 0 and 1 are on and the
        // zero in place 2 keeps its button off.
        Assert.Equal(new[] { 1, 3, 0, 0 }, Map.m_AdventureID);
        Assert.True(On(Map, "AdventureBtn", 1) && !On(Map, "AdventureBtn", 2));
        Assert.Equal("三月初二 " + Word(141), Text(Map, "LabelDay"));
        // The black base stays up to cover the move to the map until the fade callbacks below.
        Assert.True(On(Save, "BlackBase"));
        Assert.Contains(LogSince(log), l => l.Contains("achievement 0 is not unlocked"));
        Assert.Equal(122, loaded.m_SaveDataTitleList[0].m_iPlace);    // the load's autosave is in the loaded district

        // the scene's fade calls PlayGoMapEnd twice: out to the saved map, then the round starts
        Save.PlayGoMapEnd();
        Assert.False(On(Save, "Group"));
        Assert.Equal(0, Map.GetMapImdex());
        Assert.True(On(Map, "Group") && On(Map, "MapGroup", 0));
        Save.PlayGoMapEnd();
        Assert.False(On(Save, "BlackBase"));
        Assert.Equal("123", Text(Map, "LabelMoney"));
    }

    [Fact]
    public void NewGamePlus_LoadingAnEndedSlotOpensCharacterCreationWithThatSave()
    {
        PlayerStatus ps = NewRun();
        // Builds the character-creation screen the new game+ path opens.
        UICreatePlayer create = CreatePlayerTests.Screen();
        Map.ChangeBackground(6, 0);
        ps.m_iTurnAmount = 4;
        // Mode 3 saves an ended run: the turn amount goes with it and the slot shows the pass
        // image.
        SaveTo(3, 2);
        Assert.True(On(Save, "PassImage", 2));

        // Loading an ended slot at the title opens character creation with the difficulty group
        // instead of returning to the map.
        Save.Show(0);
        PressSlot(2);
        Press("BtnYes");
        Assert.True(On(create, "Group"));
        Assert.True(CreatePlayerTests.N(create, "DifficultyGroup").activeSelf);
        // The screen keeps the carried save in a private field, so reflection reads it to check
        // that the name and turn amount came across.
        SavePlayerDataNode carried = (SavePlayerDataNode)typeof(UICreatePlayer).GetField("m_SavePlayerDataNode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(create);
        Assert.Equal(("小明", 4), (carried.m_strName, carried.m_iTurnAmount));
        Assert.False(On(Save, "Group") || On(Save, "PromptGroup") || On(Map, "Group"));
    }

    [Fact]
    public void Ending_LinesPictureHeldBranchThenSaveTheEndedRunAndTheExplanation()
    {
        PlayerStatus ps = NewRun();
        // With only mission 1 held, the ending below plays branch 10 and skips branch 19.
        ps.m_MissionIDList.Add(1);   // branch 10 needs mission 1; branch 19 needs 1 and 2
        Map.ChangeBackground(6, 0);
        int log = TestGame.Log.Count;

        // Show sets the picture and fills every line label at once. The lines then appear one at a
        // time through ShowMsgEnd.
        End.Show(3);
        Assert.True(On(End, "Group") && On(End, "BlackBase"));
        Assert.Equal("End3", N(End, "EndImage").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal(Lines(3), Enumerable.Range(0, Lines(3).Count).Select(i => Text(End, "LabelMsg", i)));
        Assert.Contains(LogSince(log), l => l.Contains("achievement 26 is not unlocked"));

        End.BlackBaseTweenEnd();   // faded in: the map closes and the first line shows
        Assert.False(On(Map, "Group"));
        Assert.True(On(End, "LabelMsg", 0));
        Assert.False(On(End, "LabelMsg", 1));
        End.ShowMsgEnd();
        Assert.True(On(End, "LabelMsg", 1));
        Assert.False(On(End, "EndImage"));
        End.ShowMsgEnd();          // after the last line the picture shows
        Assert.True(On(End, "EndImage"));
        TestGame.Frames(180);      // 3.5 s, then the black base fades out
        End.BlackBaseTweenEnd();
        Assert.False(On(End, "BlackBase"));
        TestGame.Frames(160);      // 3 s, then the held branch ending fades in
        Assert.True(On(End, "BranchBlackBase"));
        // End of the branch fade-in: picture and first line switch to branch 10.
        End.BranchBlackBasePlayEnd();
        Assert.Equal("End10", N(End, "EndImage").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal(Lines(10)[0], Text(End, "LabelMsg", 0));
        End.ShowMsgEnd();
        TestGame.Frames(180);
        End.BranchBlackBasePlayEnd();
        TestGame.Frames(160);      // no other branch held: the closing fade
        Assert.False(On(End, "BranchBlackBase"));
        Assert.True(On(End, "EndBlackBase"));

        // The closing fade's end opens the save screen in ended mode and shows the explanation
        // instead of the picture.
        End.EndBlackBasePlayEnd();
        Assert.True(On(Save, "Group"));
        Assert.True(On(End, "LabelExplanation"));
        Assert.False(On(End, "EndImage"));
        // Slot 0 is refused here just as in mode 1.
        PressSlot(0);
        Assert.False(On(Save, "PromptGroup"));
        PressSlot(1);
        Assert.Equal(Word(177), Text(Save, "LabelMsg"));
        Press("BtnYes");
        // The slot saved after an ending is marked ended and shows the pass image.
        Assert.True(ps.m_SaveDataTitleList[1].m_bEnd);
        Assert.True(On(Save, "PassImage", 1));

        // Clicking the explanation starts the closing fade. Its end callback then closes the
        // ending screen.
        N(End, "LabelExplanation").SendMessage("OnClick");
        End.EndBlackBasePlayEnd();  // faded out: the ending screen closes
        Assert.False(On(End, "Group") || On(End, "EndBlackBase"));
    }

    [Fact]
    public void Close_ButtonAndEscapeLeaveForTheMapOrTheTitle_NotWhileAsking()
    {
        NewRun();
        Map.ChangeBackground(6, 0);
        // Mode 1 closes back to the map and restores the controls this call hid.
        Map.InOutEffect(true, 1);   // the status screen hid the map's controls
        Assert.False(On(Map, "BigMapGroup"));
        Save.Show(1);
        TestGame.Click(Save, "BtnClose");
        Assert.False(On(Save, "Group"));
        Assert.True(On(Map, "BigMapGroup"));

        Save.Show(1);
        PressSlot(1);
        // Escape is ignored while the Yes/No prompt is open. After No closes the prompt, the same
        // key leaves mode 1 for the map, not the title.
        Input.PressKey(KeyCode.Escape);
        TestGame.Frames(1);
        Assert.True(On(Save, "Group"));   // the prompt is asking
        Press("BtnNo");
        Assert.False(On(Save, "PromptGroup"));
        Input.PressKey(KeyCode.Escape);
        TestGame.Frames(1);
        Assert.False(On(Save, "Group"));
        Assert.False(On(Title, "Group"));

        // Modes 0 and 3 leave for the title instead of the map.
        foreach (int mode in new[] { 0, 3 })
        {
            Save.Show(mode);
            Input.PressKey(KeyCode.Escape);
            TestGame.Frames(1);
            Assert.False(On(Save, "Group"));
            Assert.True(On(Title, "Group"));
            // The title is hidden again so the next mode's assertion starts from off.
            N(Title, "Group").SetActive(false);
        }
    }

    // ---- Rules --------------------------------------------------------------------------------

    [Fact]
    public void Slots_MissingFileLoggedNothingChanges_NoWritesNothing_EndedMarkOnlyFromMode3()
    {
        PlayerStatus ps = NewRun();
        Map.ChangeBackground(0, 0);
        SaveTo(1, 1);
        // Changed after saving, so a load that wrongly went through would show up as money back at
        // its saved value.
        ps.m_iMoney = 77;

        // No: the prompt closes and nothing is written
        Save.Show(1);
        PressSlot(3);
        Press("BtnNo");
        Assert.False(On(Save, "PromptGroup"));
        Assert.False(File.Exists(SaveFile("SaveData3")) || ps.m_SaveDataTitleList[3].m_bHaveData);

        // the title claims slot 1 but its data file is gone
        File.Delete(SaveFile("SaveData1"));
        int log = TestGame.Log.Count;
        Save.Show(2);
        PressSlot(1);
        Press("BtnYes");
        // The failed load logs the slot and leaves the player, the instance and the open prompt as
        // they were, with no black base.
        Assert.Contains(LogSince(log), l => l == "Error: 抓不到存檔資料 1");
        Assert.Equal(77, ps.m_iMoney);
        Assert.Same(ps, PlayerStatus.m_Instance);
        Assert.True(On(Save, "PromptGroup") && !On(Save, "BlackBase"));

        // the ended mark's sprite follows the language; saved over in mode 1 the slot is ordinary again
        string style = GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle;
        try
        {
            foreach ((string lang, string sprite) in new[] { ("zh-tw", "UISaveLoadImage7"), ("zh-cn", "UISaveLoadImage8") })
            {
                GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle = lang;
                SaveTo(3, 2);
                Assert.Equal(sprite, N(Save, "PassImage", 2).GetComponent<UISprite>().spriteName);
            }
        }
        finally { GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle = style; }
        // Saving over the slot in mode 1 clears the ended flag and the pass image.
        SaveTo(1, 2);
        Assert.False(ps.m_SaveDataTitleList[2].m_bEnd || On(Save, "PassImage", 2));

        // the next run's autosave after an ended run was saved is not an ended slot
        SaveTo(3, 3);
        Map.ChangeRound("三月初二", false);
        Assert.True(ps.m_SaveDataTitleList[0].m_bHaveData);
        Assert.False(ps.m_SaveDataTitleList[0].m_bEnd);
    }

    [Theory]
    [InlineData(3, 125)]
    [InlineData(6, 181)]
    [InlineData(7, 181)]
    public void SlotPlace_IsTheMapsWord_OtherMapsShowTheWorldMap(int map, int word)
    {
        NewRun();
        // m_iMapIndex is private; setting it by reflection changes the place word without running
        // ChangeBackground. Maps 6 and 7 both give the world map word 181.
        typeof(UIMap).GetField("m_iMapIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Map, map);
        SaveTo(1, 1);
        Assert.Equal(Word(word), Text(Save, "LabelPlace", 1));
    }

    [Fact]
    public void Endings_BranchNeedsAllItsMissions_EndingOneGoesBackToTheTitle()
    {
        PlayerStatus ps = NewRun();
        // With missions 1 and 2 both held, branch 10 is followed by branch 19.
        ps.m_MissionIDList.AddRange(new[] { 1, 2 });
        int log = TestGame.Log.Count;
        PlayMainEnding(3);
        End.BranchBlackBasePlayEnd();
        Assert.Equal("End10", N(End, "EndImage").GetComponent<UITexture>().mainTexture.name);
        End.ShowMsgEnd();
        TestGame.Frames(180);
        End.BranchBlackBasePlayEnd();
        TestGame.Frames(160);
        Assert.True(On(End, "BranchBlackBase"));   // both missions held: branch 19 follows
        End.BranchBlackBasePlayEnd();
        Assert.Equal("End19", N(End, "EndImage").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal(Lines(19)[0], Text(End, "LabelMsg", 0));
        Assert.Contains(LogSince(log), l => l.Contains("achievement 24 is not unlocked"));

        // ending 1 has no branches and leads to the title, not the save screen
        NewRun();
        PlayMainEnding(1);
        Assert.False(On(End, "BranchBlackBase"));
        Assert.True(On(End, "EndBlackBase"));
        End.EndBlackBasePlayEnd();
        // The closing fade of ending 1 ends on the title instead of the save screen.
        Assert.True(On(Title, "Group"));
        Assert.False(On(Save, "Group") || On(End, "LabelExplanation"));
        // The fade out toward the title runs for 1 second. When the screen closes, the tween's
        // duration is 4 again.
        Assert.Equal(1f, N(End, "EndBlackBase").GetComponent<TweenAlpha>().duration);
        End.EndBlackBasePlayEnd();
        Assert.Equal(4f, N(End, "EndBlackBase").GetComponent<TweenAlpha>().duration);
        Assert.False(On(End, "Group"));
    }
}
