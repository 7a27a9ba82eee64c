/*
 * Runs xUnit tests of the title flow on a booted test game: the licence refusal at launch, the
 * opening's warning, logo and intro branches, the title menu, and the settings panel's resolution,
 * language and volume controls. Each test first builds the UI layers it touches with the Movie,
 * Title, CreatePlayer and SaveLoad helpers. These declare child paths with their components, then
 * set the widget values the code under test reads. The PlayerPrefs file, the GameSetting
 * singleton, the saved settings file and NGUITools.soundVolume all outlive a single test, so tests
 * that change them put them back in finally blocks. Time moves only through TestGame.Frames, and
 * videos end when Finish is called, so the order of these calls decides what each assert sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Xunit;

/// <summary>
/// The start (GameOpen's licence check), the opening (UIStartMovie) and the title
/// (UIStart: menu, maker menu, settings panel).
/// </summary>
public class TitleTests
{
    // ---- the start ----

    [Fact]
    public void Start_GameOpenRefusesWithoutSteamAndQuits()
    {
        // The log keeps growing across tests, so the counts taken here are baselines and the
        // asserts below compare against them plus one.
        TestGame.Boot();
        int quits = Count("Application.Quit"), refusals = Count("Steam is not running");
        GameObject open = new GameObject("GameOpen");
        // No frame runs before the asserts, so the refusal and the quit request must both happen
        // while the component is being added.
        open.AddComponent<GameOpen>();

        Assert.False(SteamManager.Initialized);
        Assert.True(Application.isQuitRequested);
        Assert.Equal(quits + 1, Count("Application.Quit"));
        Assert.Equal(refusals + 1, Count("Steam is not running"));
        UnityEngine.Object.Destroy(open);   // its Start never runs: the Player stops on the quit
    }

    // ---- the opening ----

    [Fact]
    public void Opening_WarningThenLogoThenIntroThenTitle()
    {
        // With no saved prefs the "Look" key is absent, which is what makes its presence checkable
        // after the intro.
        ForgetPrefs();
        UIStartMovie movie = Movie();
        UIStart start = Title();
        TestGame.N(start, "Group").SetActive(false);   // the title waits for the opening
        ShowWarning(movie, "zh-cn");   // the tweened logo and the CN intro

        UIWidget warning = TestGame.N(movie, "WarningImage").GetComponent<UIWidget>();
        Assert.True(warning.gameObject.activeSelf);
        // At 140 frames the alpha is still 1 and at 160 it is 0, so the whole fade falls inside
        // those last 20 frames.
        TestGame.Frames(140);
        Assert.Equal(1f, warning.alpha);   // the warning stays 3 s before it fades
        TestGame.Frames(20);
        Assert.Equal(0f, warning.alpha);

        // The logo stage begins only when WarningEnd is called, and the test calls it directly.
        movie.WarningEnd();
        GameObject logo = TestGame.N(movie, "GameLogo");
        Assert.True(logo.activeSelf);
        // Movie sets the logo tween to start from 0, yet the alpha here is already 1, so the tween
        // has reached its fully faded-in state.
        Assert.Equal(1f, logo.GetComponent<UIWidget>().alpha);
        movie.PlayLogoEnd();   // faded in: fade out
        Assert.Equal(0f, logo.GetComponent<UIWidget>().alpha);
        VideoPlayer intro = TestGame.N(movie, "StartMovieCN").GetComponent<VideoPlayer>();
        Assert.False(intro.isPlaying);
        movie.PlayLogoEnd();   // faded out: the intro
        Assert.False(logo.activeSelf);
        Assert.True(intro.isPlaying);

        // Two frames into the intro the title is still hidden: the opening holds it back until the
        // video ends.
        TestGame.Frames(2);
        Assert.False(TestGame.N(start, "Group").activeSelf);
        // Ending the intro closes the movie group, records "Look" as seen, and shows the title
        // behind a fully opaque black base that BlackOutEnd then removes.
        intro.Finish();
        TestGame.Frames(1);
        Assert.False(TestGame.N(movie, "Group").activeSelf);
        Assert.True(PlayerPrefs.HasKey("Look"));
        Assert.True(TestGame.N(start, "Group").activeSelf);
        Assert.True(TestGame.N(start, "BlackBaseGroup").activeSelf);
        Assert.Equal(1f, TestGame.N(start, "BlackBase").GetComponent<UIWidget>().alpha);
        start.BlackOutEnd();
        Assert.False(TestGame.N(start, "BlackBaseGroup").activeSelf);
    }

    /// <summary>
    /// Under Traditional, a logo video replaces the tweened logo, and the intro is StartMovie
    /// rather than StartMovieCN.
    /// </summary>
    [Fact]
    public void Opening_TraditionalPlaysLogoVideo_AndClickSkipsIntroOnlyOnceSeen()
    {
        ForgetPrefs();
        UIStartMovie movie = Movie();
        UIStart start = Title();
        TestGame.N(start, "Group").SetActive(false);
        ShowWarning(movie, "zh-tw");
        movie.WarningEnd();
        Assert.False(TestGame.N(movie, "GameLogo").activeSelf);
        VideoPlayer logo = TestGame.N(movie, "LogoMovie").GetComponent<VideoPlayer>();
        VideoPlayer intro = TestGame.N(movie, "StartMovie").GetComponent<VideoPlayer>();
        Assert.True(logo.isPlaying && logo.gameObject.activeSelf);
        // One frame passes before the logo video is finished and two after, before the intro is
        // checked as playing.
        TestGame.Frames(1);
        logo.Finish();
        TestGame.Frames(2);
        Assert.True(intro.isPlaying);

        TestGame.Click(movie, "WarningImage");   // never seen to its end: no skip
        Assert.False(TestGame.N(start, "Group").activeSelf);
        Assert.True(TestGame.N(movie, "Group").activeSelf);

        // Marking the intro as seen by hand makes the same click skip straight to the title.
        PlayerPrefs.SetInt("Look", 1);
        TestGame.Click(movie, "WarningImage");
        Assert.True(TestGame.N(start, "Group").activeSelf);
        Assert.False(TestGame.N(movie, "Group").activeSelf);
    }

    /// <summary>
    /// The prefs file written in one session has to carry "Look" and both volumes into the next
    /// one.
    /// </summary>
    [Fact]
    public void Restart_TheIntroWatchedAndTheVolumesSetAreKept()
    {
        ForgetPrefs();
        UIStartMovie movie = Movie();
        UIStart start = Title();
        // Finishing the intro here is what saves "Look" before the restart.
        PlayIntro(movie);
        TestGame.N(movie, "StartMovie").GetComponent<VideoPlayer>().Finish();
        TestGame.Frames(1);
        OpenSettings(start);
        // Setting a slider's value does not store it by itself; the OnDrag message is what makes
        // the panel write the volume to prefs.
        TestGame.N(start, "MusicBar").GetComponent<UISlider>().value = 0.3f;
        TestGame.N(start, "MusicBar").SendMessage("OnDrag", Vector2.zero);
        TestGame.N(start, "SoundEffectBar").GetComponent<UISlider>().value = 0.7f;
        TestGame.N(start, "SoundEffectBar").SendMessage("OnDrag", Vector2.zero);
        // The prefs must already be on disk, since the restart below leaves the file as the only
        // thing that carries them over.
        Assert.True(File.Exists(PrefsFile()));
        try
        {
            // The layers are rebuilt after the restart, and a frame passes before the camera's
            // music volume is read back.
            TestGame.Restart();
            movie = Movie();
            start = Title();
            TestGame.Frames(1);
            Assert.Equal(0.3f, Camera.main.GetComponent<AudioSource>().volume);
            OpenSettings(start);
            Assert.Equal((0.3f, 0.7f), (TestGame.N(start, "MusicBar").GetComponent<UISlider>().value, TestGame.N(start, "SoundEffectBar").GetComponent<UISlider>().value));
            // The title is hidden again so that the click's skip becomes visible when the title
            // reappears.
            TestGame.N(start, "Group").SetActive(false);
            PlayIntro(movie);
            TestGame.Click(movie, "WarningImage");
            Assert.True(TestGame.N(start, "Group").activeSelf);
            Assert.False(TestGame.N(movie, "Group").activeSelf);
        }
        finally
        {
            // ForgetPrefs only deletes the file, so the static sound volume set by the drag is
            // reset separately.
            ForgetPrefs();
            NGUITools.soundVolume = 1f;
        }
    }

    // ---- the title menu ----

    [Fact]
    public void TitleMenu_NewGameLoadMakerMenuHoverAndQuit()
    {
        UIStart start = Title();
        UICreatePlayer create = CreatePlayer();
        UISaveLoad saveLoad = SaveLoad();
        GameObject menu = TestGame.N(start, "Group");

        // Hovering swaps each button's sprite between UIStartBtn2 and UIStartBtn1 and switches
        // between its ON and Off labels.
        foreach (string b in new[] { "Start", "Load", "System", "Leave" })
        {
            GameObject btn = TestGame.N(start, "Btn" + b);
            btn.SendMessage("OnHover", true);
            Assert.Equal("UIStartBtn2", btn.GetComponent<UISprite>().spriteName);
            Assert.False(TestGame.N(start, "Label" + b + "Off").activeSelf);
            Assert.True(TestGame.N(start, "Label" + b + "ON").activeSelf);
            btn.SendMessage("OnHover", false);
            Assert.Equal("UIStartBtn1", btn.GetComponent<UISprite>().spriteName);
            Assert.True(TestGame.N(start, "Label" + b + "Off").activeSelf);
            Assert.False(TestGame.N(start, "Label" + b + "ON").activeSelf);
        }

        // New game: character creation for a fresh game, Show(0, null), after the click sound.
        TestGame.N(start, "BtnStart").SendMessage("OnPress", true);
        // The button acts on release, so the press is sent first and then the release.
        TestGame.N(start, "BtnStart").SendMessage("OnPress", false);
        // After 10 frames creation is still closed and after 20 it is open, so the switch waits
        // out a delay that falls between those counts.
        TestGame.Frames(10);
        Assert.False(TestGame.N(create, "Group").activeSelf);
        TestGame.Frames(10);
        Assert.True(TestGame.N(create, "Group").activeSelf);
        Assert.True(TestGame.N(create, "NameGruop").activeSelf);
        Assert.False(TestGame.N(create, "DifficultyGroup").activeSelf);
        // This button position and the hidden difficulty step are the layout the creation screen
        // uses for a fresh game.
        Assert.Equal(new Vector3(862f, 455f, 0f), TestGame.N(create, "BtnGoStart").transform.localPosition);
        Assert.False(menu.activeSelf);
        // Hidden again so the open creation screen does not carry over into the load steps below.
        TestGame.N(create, "Group").SetActive(false);

        // Load: the save list in mode 0, whose close goes back to the title.
        start.Show();
        // The menu is shown again before Load is pressed, because starting a new game hid it.
        TestGame.N(start, "BtnLoad").SendMessage("OnPress", true);
        TestGame.N(start, "BtnLoad").SendMessage("OnPress", false);
        Assert.True(TestGame.N(saveLoad, "Group").activeSelf);
        Assert.False(menu.activeSelf);
        // Closing a list opened in mode 0 brings back the title menu, not some other screen.
        TestGame.Click(saveLoad, "BtnClose");
        Assert.False(TestGame.N(saveLoad, "Group").activeSelf);
        Assert.True(menu.activeSelf);

        TestGame.Click(start, "BtnMakerMenu");
        Assert.True(TestGame.N(start, "MakerMenuGroup").activeSelf);
        // Only a release is sent, and that alone is enough to close the maker menu.
        TestGame.N(start, "BtnCloseMakerMenu").SendMessage("OnPress", false);
        Assert.False(TestGame.N(start, "MakerMenuGroup").activeSelf);

        // A fresh baseline is taken, as in the launch test, so only this click's quit is counted.
        int quits = Count("Application.Quit");
        TestGame.Click(start, "BtnLeave");
        Assert.Equal(quits + 1, Count("Application.Quit"));
        Assert.True(Application.isQuitRequested);
    }

    // ---- the title settings ----

    [Fact]
    public void TitleSettings_ShowStepChangeAndSave()
    {
        UIStart start = Title();
        SettingDataNode setting = GameSetting.m_Instance.m_SettingDataNode;
        // Windowed mode at index 2 makes the panel show 1280 x 720 with its height label visible.
        setting.m_bWindows = true;
        setting.m_iRectIndex = 2;
        // The sliders show the volumes saved in prefs, not values held by the panel.
        PlayerPrefs.SetFloat("music", 0.5f);
        PlayerPrefs.SetFloat("SoundEffect", 0.25f);
        // One frame lets the word components fill the title and button labels in the current
        // language.
        TestGame.Frames(1);
        UILabel width = Label(start, "LabelWidth"), height = Label(start, "LabelHeight");
        UILabel title = Label(start, "Title"), startOff = Label(start, "LabelStartOff");
        Assert.Equal("趙大山", title.text);
        Assert.Equal("確定", startOff.text);
        string file = Path.Combine(TestGame.DataPath, "Config", "GameSetting", "GameSetting.Save");
        string before = File.ReadAllText(file);   // a later start reads the file: it is put back
        try
        {
            // The panel marks the chosen option with UIStartBtn10 and the other with UIStartBtn9.
            OpenSettings(start);
            Assert.True(TestGame.N(start, "SystemGroup").activeSelf);
            Assert.Equal(("1280", "720"), (width.text, height.text));
            Assert.True(height.gameObject.activeSelf);
            Assert.Equal("UIStartBtn10", Sprite(start, "BtnWindows"));
            Assert.Equal("UIStartBtn10", Sprite(start, "BtnTraditional"));
            Assert.Equal("UIStartBtn9", Sprite(start, "BtnSimplified"));
            Assert.Equal(0.5f, TestGame.N(start, "MusicBar").GetComponent<UISlider>().value);
            Assert.Equal(0.25f, TestGame.N(start, "SoundEffectBar").GetComponent<UISlider>().value);

            // The sizes run in a list: index 1 is 854 x 480, 2 is 1280 x 720 and 3 is 1366 x 768.
            // So Right goes 2 to 3, and Left twice goes 3 to 1.
            TestGame.Press(start, "BtnRight");
            Assert.Equal(("1366", "768"), (width.text, height.text));
            TestGame.Press(start, "BtnLeft");
            TestGame.Press(start, "BtnLeft");
            Assert.Equal(("854", "480"), (width.text, height.text));
            // Clicking Windows turns windowed mode off, which hides the height label and unmarks
            // the button.
            TestGame.Click(start, "BtnWindows");
            Assert.False(height.gameObject.activeSelf);
            Assert.Equal("UIStartBtn9", Sprite(start, "BtnWindows"));
            TestGame.Click(start, "BtnSimplified");
            Assert.Equal("UIStartBtn9", Sprite(start, "BtnTraditional"));
            Assert.Equal("UIStartBtn10", Sprite(start, "BtnSimplified"));

            // Each drag stores its volume in prefs and applies it at once: music to the main
            // camera's AudioSource, effects to NGUITools.soundVolume.
            TestGame.N(start, "MusicBar").GetComponent<UISlider>().value = 0.3f;
            TestGame.N(start, "MusicBar").SendMessage("OnDrag", Vector2.zero);
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("music"));
            Assert.Equal(0.3f, Camera.main.GetComponent<AudioSource>().volume);
            TestGame.N(start, "SoundEffectBar").GetComponent<UISlider>().value = 0.7f;
            TestGame.N(start, "SoundEffectBar").SendMessage("OnDrag", Vector2.zero);
            Assert.Equal(0.7f, PlayerPrefs.GetFloat("SoundEffect"));
            Assert.Equal(0.7f, NGUITools.soundVolume);

            // The file is deleted first, so its existence after saving proves that the save wrote
            // it.
            File.Delete(file);
            TestGame.Press(start, "BtnSaveSystem");
            // The stored index stays 1 even though full screen is applied at 1920 x 1080.
            Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));   // full screen is always 1920 x 1080
            Assert.Equal((false, 1, "zh-cn"), (setting.m_bWindows, setting.m_iRectIndex, setting.m_strWordStyle));
            string saved = File.ReadAllText(file);
            // Spaces are stripped so the match holds whatever spacing the JSON is written with.
            Assert.Contains("\"m_iRectIndex\":1", saved.Replace(" ", ""));
            Assert.Contains("zh-cn", saved);
            // Saving a new language reloads the string data, and the labels on screen follow with
            // their Simplified forms.
            Assert.Equal("赵大山", Game.StringData.GetWord(1, 2));   // the data was reloaded
            Assert.Equal("赵大山", title.text);
            Assert.Equal("确定", startOff.text);
        }
        finally
        {
            // The saved file, the language, the size index and both volumes are reset here,
            // because later tests and later starts read them.
            File.WriteAllText(file, before);
            ToTraditional();
            setting.m_iRectIndex = 5;
            PlayerPrefs.SetFloat("music", 1f);
            PlayerPrefs.SetFloat("SoundEffect", 1f);
            NGUITools.soundVolume = 1f;
        }
    }

    // ---- the rules ----

    [Fact]
    public void Settings_ResolutionStaysWithinItsSixSizes()
    {
        // Left at index 0 and Right at index 5 leave the index where it is, so the six sizes never
        // wrap around.
        UIStart start = Title();
        SettingDataNode setting = GameSetting.m_Instance.m_SettingDataNode;
        setting.m_bWindows = true;
        setting.m_iRectIndex = 0;
        OpenSettings(start);
        TestGame.Press(start, "BtnLeft");
        Assert.Equal(("640", "360"), (Label(start, "LabelWidth").text, Label(start, "LabelHeight").text));
        TestGame.Press(start, "BtnSaveSystem");
        // Saving in windowed mode applies the chosen size itself, not the full-screen size.
        Assert.Equal((640, 360, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0, setting.m_iRectIndex);

        setting.m_iRectIndex = 5;
        OpenSettings(start);
        TestGame.Press(start, "BtnRight");
        Assert.Equal(("1920", "1080"), (Label(start, "LabelWidth").text, Label(start, "LabelHeight").text));
        TestGame.Press(start, "BtnSaveSystem");
        Assert.Equal(5, setting.m_iRectIndex);
        // Windowed mode is switched off again after this test.
        setting.m_bWindows = false;
    }

    [Fact]
    public void Settings_LanguageSwitchesBothWaysAndReloadsOnlyOnAChange()
    {
        UIStart start = Title();
        GameSetting gs = GameSetting.m_Instance;
        TestGame.Frames(1);
        UILabel title = Label(start, "Title"), startOff = Label(start, "LabelStartOff");
        try
        {
            OpenSettings(start);
            TestGame.Click(start, "BtnSimplified");
            TestGame.Press(start, "BtnSaveSystem");
            Assert.Equal("zh-cn", gs.m_SettingDataNode.m_strWordStyle);
            // Switching language also swaps the dynamic font behind the shared font, using the CN
            // font for Simplified and the TW font for Traditional.
            Assert.Same(gs.m_CnFont, gs.m_wt064Font.dynamicFont);
            Assert.Equal(("赵大山", "确定"), (title.text, startOff.text));

            OpenSettings(start);   // the panel shows the saved Simplified
            Assert.Equal("UIStartBtn10", Sprite(start, "BtnSimplified"));
            TestGame.Click(start, "BtnTraditional");
            TestGame.Press(start, "BtnSaveSystem");
            Assert.Equal("zh-tw", gs.m_SettingDataNode.m_strWordStyle);
            Assert.Same(gs.m_Tw064Font, gs.m_wt064Font.dynamicFont);
            Assert.Equal("趙大山", Game.StringData.GetWord(1, 2));
            Assert.Equal(("趙大山", "確定"), (title.text, startOff.text));

            // The labels are overwritten with a dash, so any reload would show up as them being
            // rewritten.
            title.text = startOff.text = "-";
            OpenSettings(start);
            // Choosing the language already saved and then saving leaves the dashes in place, so
            // no reload happened.
            TestGame.Click(start, "BtnTraditional");   // already chosen: nothing changes
            TestGame.Press(start, "BtnSaveSystem");
            Assert.Equal(("-", "-"), (title.text, startOff.text));
        }
        finally
        {
            ToTraditional();
        }
    }

    [Fact]
    public void Settings_LanguageSwitchAlsoSwitchesTheMartialArtAttachmentText()
    {
        // The reload on a language change also covers the martial art attachment data, not just
        // the UI words.
        UIStart start = Title();
        try
        {
            OpenSettings(start);
            TestGame.Click(start, "BtnSimplified");
            TestGame.Press(start, "BtnSaveSystem");
            Assert.Equal("附带：命中时回复少量内力。", Game.KofuAttachData.GetKofuAttachNode(1).m_strExplanation);
        }
        finally
        {
            ToTraditional();
        }
    }

    // ---- helpers ----

    private static int Count(string text) { return TestGame.Log.Count(l => l.Contains(text)); }
    /// <summary>
    /// Boots before reading TestGame.DataPath, so the path holds even when called before any test
    /// has booted.
    /// </summary>
    private static string PrefsFile() { TestGame.Boot(); return Path.Combine(TestGame.DataPath, "Config", "PlayerPrefs.txt"); }
    /// <summary>No PlayerPrefs kept: the intro never seen, the volumes at their defaults.</summary>
    private static void ForgetPrefs() { File.Delete(PrefsFile()); }
    private static UILabel Label(Component layer, string name) { return TestGame.N(layer, name).GetComponent<UILabel>(); }
    private static string Sprite(Component layer, string name) { return TestGame.N(layer, name).GetComponent<UISprite>().spriteName; }


    /// <summary>The traditional opening up to its intro playing.</summary>
    private static void PlayIntro(UIStartMovie movie)
    {
        // Finishes the logo video so that the intro is playing when this returns; the intro itself
        // is left running.
        ShowWarning(movie, "zh-tw");
        movie.WarningEnd();
        TestGame.Frames(1);
        TestGame.N(movie, "LogoMovie").GetComponent<VideoPlayer>().Finish();
        TestGame.Frames(2);
    }

    /// <summary>The warning under that saved language, which picks the opening's branch.</summary>
    private static void ShowWarning(UIStartMovie movie, string wordStyle)
    {
        // The word style is set only for the ShowWarning call and restored in finally, so the
        // choice affects nothing but the opening's branch.
        SettingDataNode setting = GameSetting.m_Instance.m_SettingDataNode;
        string saved = setting.m_strWordStyle;
        setting.m_strWordStyle = wordStyle;
        try { movie.ShowWarning(); } finally { setting.m_strWordStyle = saved; }
    }

    /// <summary>
    /// Opens the settings panel by pressing the menu's system button.
    /// </summary>
    private static void OpenSettings(UIStart start) { TestGame.Press(start, "BtnSystem"); }

    /// <summary>
    /// Does nothing when Traditional is already set, which avoids a needless reload of the data.
    /// </summary>
    private static void ToTraditional()
    {
        // Otherwise sets the style, applies it with SetWordStyle, then reloads the game data in
        // that language.
        if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle == "zh-tw") return;
        GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle = "zh-tw";
        GameSetting.m_Instance.SetWordStyle();
        Game.ReLoadData();
    }

    private static UIStartMovie Movie()
    {
        // Each entry names a child path and, after the colon, the components that child gets.
        UIStartMovie movie = TestGame.Layer<UIStartMovie>("Group/WarningImage:UISprite,TweenAlpha", "Group/GameLogo:UISprite,TweenAlpha",
            "Group/LogoMovie:VideoPlayer", "Group/StartMovie:VideoPlayer", "Group/StartMovieCN:VideoPlayer");
        // The warning tween runs from 1 to 0, matching the alphas checked in the opening test.
        TweenAlpha warning = TestGame.N(movie, "WarningImage").GetComponent<TweenAlpha>();
        warning.from = 1f;
        warning.to = 0f;
        // The logo starts from 0 so its first tween is a fade-in.
        TestGame.N(movie, "GameLogo").GetComponent<TweenAlpha>().from = 0f;
        // These start inactive, so each one is turned on by the stage of the opening that shows
        // it.
        foreach (string n in new[] { "WarningImage", "GameLogo", "LogoMovie" }) TestGame.N(movie, n).SetActive(false);
        return movie;
    }

    /// <summary>The title, with a SetLabelWord label (word 1/2) and Start's off label on pre-string 2.</summary>
    private static UIStart Title()
    {
        // Entries with {i} and a trailing *N are used for repeated children, as the helper
        // summaries describe.
        List<string> n = new List<string> { "Group/BtnMakerMenu", "Group/Title:UILabel,SetLabelWord", "MakerMenuGroup/BtnCloseMakerMenu",
            "BlackBaseGroup/BlackBase:UISprite,TweenAlpha", "SystemGroup/BtnSaveSystem:UISprite", "SystemGroup/BtnSaveSystem/LabelSaveSystem:UILabel",
            "SystemGroup/BtnSystemClose", "SystemGroup/MusicBar:UISlider", "SystemGroup/SoundEffectBar:UISlider" };
        // Each menu button gets an Off and an ON label, which the hover checks switch between.
        foreach (string b in new[] { "Start", "Load", "System", "Leave" })
            n.AddRange(new[] { "Group/Btn" + b + ":UISprite", "Group/Btn" + b + "/Label" + b + "Off:UILabel,SetPreLabelWord", "Group/Btn" + b + "/Label" + b + "ON:UILabel,SetPreLabelWord" });
        foreach (string s in new[] { "LabelWidth", "LabelHeight", "LabelTraditional", "LabelSimplified" }) n.Add("SystemGroup/" + s + ":UILabel");
        foreach (string s in new[] { "BtnLeft", "BtnRight", "BtnWindows", "BtnTraditional", "BtnSimplified" }) n.Add("SystemGroup/" + s + ":UISprite");
        UIStart start = TestGame.Layer<UIStart>(n.ToArray());
        // Kind 1 with ID 2 is the word the settings test reads back through GetWord(1, 2).
        SetLabelWord word = TestGame.N(start, "Title").GetComponent<SetLabelWord>();
        word.m_iKind = 1;
        word.m_iID = 2;
        TestGame.N(start, "LabelStartOff").GetComponent<SetPreLabelWord>().m_iID = 2;
        // Only the main menu group starts active, while the maker menu, black base and settings
        // groups start hidden.
        foreach (string g in new[] { "Group", "MakerMenuGroup", "BlackBaseGroup", "SystemGroup" }) TestGame.N(start, g).SetActive(g == "Group");
        // The black base tween starts from 0, yet the opening test finds it fully opaque once the
        // intro ends.
        TestGame.N(start, "BlackBase").GetComponent<TweenAlpha>().from = 0f;
        return start;
    }

    /// <summary>Character creation with what Show(0, null) reaches: the name step, three heads, the stats.</summary>
    private static UICreatePlayer CreatePlayer()
    {
        // "NameGruop" is the child name that UICreatePlayer looks up, spelled as it stands.
        List<string> n = new List<string> { "Group/PlayerModel:SkeletonAnimator,AudioSource", "Group/NameGruop/LabelName:UILabel", "Group/NameGruop/BtnGoStart",
            "Group/DifficultyGroup", "Group/GoodScrollView", "Group/BadScrollView", "Group/OnPlayerImage", "Group/UnderPlayerImage", "Group/ConfirmGroup" };
        // Each of the three heads gets the same five children, indexed through the ImageIndex,
        // LabelIndex and BtnIndex components.
        foreach (string s in new[] { "UserIcon:UITexture,ImageIndex", "SelectUserIcon:UITexture,ImageIndex", "LockImage:ImageIndex", "LabelLock:UILabel,LabelIndex", "SelectUserBtn:BtnIndex" })
            n.Add("Group/NameGruop/Head{i}/" + s + "*3");
        n.Add("Group/Status/R{i}/LabelResistance:UILabel,LabelIndex*5");
        foreach (string s in "Hp Mp Atk Def ViolentP ViolentM Dodg Hit Speed Savvy Smart Courage Dingli Charm SavvyLv SmartLv CourageLv DingliLv CharmLv".Split(' '))
            n.Add("Group/Status/Label" + s + ":UILabel");
        UICreatePlayer create = TestGame.Layer<UICreatePlayer>(n.ToArray());
        // Hidden so the test can see the moment the new-game button opens it.
        TestGame.N(create, "Group").SetActive(false);
        return create;
    }

    /// <summary>The save list: four slots with what Show and a slot summary reach.</summary>
    private static UISaveLoad SaveLoad()
    {
        List<string> n = new List<string> { "Group/BtnClose", "Group/PromptGroup/LabelMsg:UILabel" };
        // Four slots, each with its box, player image and pass image.
        n.AddRange(new[] { "Group/Slot{i}/DataBox:UISprite,UIButtonScale,ImageIndex*4", "Group/Slot{i}/PlayerImage:UITexture,ImageIndex*4", "Group/Slot{i}/PassImage:UISprite,ImageIndex*4" });
        foreach (string s in new[] { "Name", "Turn", "Day", "Round", "Place", "Time" }) n.Add("Group/Slot{i}/Label" + s + ":UILabel,LabelIndex*4");
        UISaveLoad saveLoad = TestGame.Layer<UISaveLoad>(n.ToArray());
        // The list and its prompt start hidden, so opening the save list is what shows them.
        TestGame.N(saveLoad, "Group").SetActive(false);
        TestGame.N(saveLoad, "PromptGroup").SetActive(false);
        return saveLoad;
    }
}
