/*
 * Drives the game's start-up through TestGame.Boot and checks what it leaves behind: the settings
 * file on disk, the text, audio and character bundles, the parsed data tables and the lookups the
 * data managers answer. Tests that edit a table or the settings file keep its original text and
 * write it back in a finally block, then reload. A failed assertion therefore never leaves a
 * changed file behind for later tests. The culture test restores CurrentCulture the same way.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using OBRERIX.CW;
using Xunit;

/// <summary>Game's boot, the language tables and the managers' lookups.</summary>
public class BootTests
{
    [Fact]
    public void BootLoadsSettingsBundlesAndEveryTable()
    {
        TestGame.Boot();
        Assert.True(File.Exists(Path.Combine(TestGame.DataPath, "Config/GameSetting/GameSetting.Save")));
        Assert.NotNull(Game.g_TextFiles);
        Assert.NotNull(Game.g_AudioEffectBundle);
        Assert.NotNull(Game.g_CharacterBundle);
        // None of the three failure markers may appear anywhere in the boot log, so any bundle,
        // parse or instantiation problem during start-up fails this test.
        Assert.DoesNotContain(TestGame.Log, l => l.Contains("包檔讀取失敗") || l.Contains("解析") || l.Contains("Can not instantiate"));
        Assert.Equal("金創藥", Game.ItemData.GetItemName(1001));
        // Boot fills four talent experience entries; the map's reward-card test later reads the
        // first of them as a level threshold.
        Assert.Equal(4, PlayerStatus.m_Instance.m_TalentExp.Count);
    }

    [Fact]
    public void SettingsFileIsReadOnTheNextStart()
    {
        TestGame.Boot();
        string path = Path.Combine(TestGame.DataPath, "Config/GameSetting/GameSetting.Save");
        string saved = File.ReadAllText(path);
        try
        {
            // Rect index 2 is expected to give a 1280-pixel-wide screen, and m_bWindows true a
            // windowed one, so SetGameSetting must read the file again rather than keep what it
            // loaded at boot.
            File.WriteAllText(path, "{\"m_bWindows\":true,\"m_iRectIndex\":2,\"m_strWordStyle\":\"zh-tw\"}");
            GameSetting.m_Instance.SetGameSetting();
            Assert.Equal(1280, Screen.width);
            Assert.False(Screen.fullScreen);
            Assert.True(GameSetting.m_Instance.m_SettingDataNode.m_bWindows);
        }
        finally
        {
            // Writing the saved text back and applying it again returns both the file and the
            // screen mode to their boot state.
            File.WriteAllText(path, saved);
            GameSetting.m_Instance.SetGameSetting();
        }
    }

    [Fact]
    public void LookupsAnswerFromTheirTables()
    {
        TestGame.Boot();
        ItemDataNode item = Game.ItemData.GetItemDataNode(1001);
        Assert.Equal(0, item.m_iKind);
        Assert.Equal(50, item.m_iBuyMoney);
        Assert.Equal(100f, item.m_UtilityList[0].m_fValue);
        // An id with no row returns null rather than throwing; the store lookup below behaves the
        // same for store 6.
        Assert.Null(Game.ItemData.GetItemDataNode(424242));

        StoreNode store = Game.StoreData.GetStoreNode(1);
        StoreItemNode medicine = store.m_StoreItemNodeList.First(s => s.m_iItemID == 1001);
        Assert.Equal(1001, medicine.m_ItemDataNode.m_iID);
        Assert.Equal(50, medicine.m_iBuyMoney);
        // Store 5 holds only entries whose limit is 2.
        Assert.Empty(Game.StoreData.GetStoreNode(5).m_StoreItemNodeList.Where(s => s.m_iLimit != 2));
        Assert.Null(Game.StoreData.GetStoreNode(6));

        Assert.Equal(new[] { 100, 200, 400, 800 }, Game.RoutineExp.GetRoutineExpNode(1).m_iExpList);
    }

    [Fact]
    public void BadRowIsLoggedAndDroppedWhileTheOthersLoad()
    {
        TestGame.Boot();
        string path = Path.Combine(TestGame.DataPath, "Package/textfiles/ItemData.txt");
        string table = File.ReadAllText(path);
        try
        {
            // Appends a row whose kind column is not a number; the reload must log an error naming
            // its id, drop only that row and still load the rest of the table.
            File.WriteAllText(path, table + "9001\t壞資料\tx\tnot-a-kind\n");
            // Cleared so the assertion below sees only this reload's lines.
            TestGame.Log.Clear();
            Game.ItemData.ReLoadData();
            Assert.Contains(TestGame.Log, l => l.StartsWith("Error") && l.Contains("9001"));
            Assert.Null(Game.ItemData.GetItemDataNode(9001));
            Assert.NotNull(Game.ItemData.GetItemDataNode(1002));
        }
        finally
        {
            File.WriteAllText(path, table);
            Game.ItemData.ReLoadData();
        }
    }

    [Fact]
    public void CrlfRowsAndNoClipColumnsReadAsTheirValues()
    {
        TestGame.Boot();
        string folder = Path.Combine(TestGame.DataPath, "Package/textfiles");
        Dictionary<string, string> kept = new[] { "BGMData", "CartoonBalloonsData", "UserData" }
            .ToDictionary(t => t, t => File.ReadAllText(Path.Combine(folder, t + ".txt")));
        try
        {
            // Header lines start with '#' and rows end in CRLF, so the carriage return must not
            // stick to the last column: Map6 has to read as Map6.
            File.WriteAllText(Path.Combine(folder, "BGMData.txt"), "#SceneName\tBGMName\r\nMap\tMap6\r\n");
            File.WriteAllText(Path.Combine(folder, "CartoonBalloonsData.txt"), "#ID\tMessages\r\n7\t3,0\r\n");
            // A UserData row with 0 in its audio columns; the getters below must hand that 0 back
            // as text.
            File.WriteAllText(Path.Combine(folder, "UserData.txt"), "1\t0\t0\t0\t0\thero1\tvoice_hit\t0\t0\t0\thero1_select\t0\t0\t0\n");
            Assert.Equal("Map6", new BGMDataManager().GetBGMName("Map"));
            // The message list 3,0 reads as just 3, so a 0 in that column is not kept as a
            // message.
            Assert.Equal(new List<int> { 3 }, new CartoonBalloonsDataManager().GetCartoonBalloonsDataNode(7).m_iMsgList);
            UserDataManager users = new UserDataManager();
            Assert.Equal("0", users.GetBattleLoseAudio(1));
            Assert.Equal("0", users.GetBattleWinAudio(1));
            Assert.Equal("0", users.GetRestraintAudio(1, 0));
        }
        finally
        {
            foreach (KeyValuePair<string, string> t in kept) File.WriteAllText(Path.Combine(folder, t.Key + ".txt"), t.Value);
        }
    }

    [Fact]
    public void DecimalsReadTheSameUnderACommaCulture()
    {
        TestGame.Boot();
        CultureInfo before = CultureInfo.CurrentCulture;
        // A clone of the invariant culture with comma and dot swapped, so any parse that follows
        // the current culture would misread 0.05.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        try
        {
            CultureInfo.CurrentCulture = comma;
            // Under that culture the tables must still read 0.05 and 0.2, which holds only if
            // their decimals are parsed independently of CurrentCulture.
            Assert.Equal(0.05f, new ParameterDataManager().GetParameterDataNode(8).m_ParameterList[5]);
            Assert.Equal(0.2f, new TalentDataManager().GetTalentDataNode(3).m_fValue1);
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }
}
