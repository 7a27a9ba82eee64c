/*
 * Exercises the battle screen without rendering. Hero boots a fresh run with round numbers, and
 * NewBattle seeds the random rolls and builds the screens from node specs. Each test then starts a
 * fight and moves frames with Until or Run, replaying the fighters' animation callbacks after
 * every frame through Clips. State is read from the screen's private fields by reflection and from
 * widgets found by path. Every test builds its own run and screens, and Dispose tears them down,
 * so no test depends on another's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Xunit;

/// <summary>
/// UIBattle: starting a battle, the hand fight, auto battle, the opponent, items, the
/// panels and the end, driven through the screen's handlers. Clips() plays what the fighters'
/// animation clips would call (attack hit frame, return, hit and dodge ends).
/// </summary>
public class BattleTests : IDisposable
{
    /// <summary>
    /// The log's length when xUnit makes this instance, one per test; Dispose looks only at entries
    /// after it, so an earlier test's errors cannot fail this one.
    /// </summary>
    private readonly int m_iLog = TestGame.Log.Count;

    /// <summary>
    /// The screens go, so nothing of a battle runs on in the next test; and every table row and
    /// asset the battle asked for was there: nothing logged an error.
    /// </summary>
    public void Dispose()
    {
        TestGame.ClearScreens();
        // Pause panels leave the time scale near zero; restoring it keeps a later test's frames
        // advancing time.
        Time.timeScale = 1f;
        // A test that expects an error removes it from the log, as the missing-effect test does,
        // so only unexpected errors fail here.
        Assert.Empty(TestGame.Log.Skip(m_iLog).Where(l => l.StartsWith("Error")));
    }

    // ---------------------------------------------------------------- start

    [Fact]
    public void StoryBattleShowsOpponentAndIntroStartsTheGauges()
    {
        Hero();
        UIBattle b = NewBattle();
        // Battle 201 is fought against NPC 6, whose head sprite and the 400 HP that Hero gives it
        // show at once.
        b.Show(201);
        Assert.True(N(b, "Group").activeSelf);
        // The attack button's collider stays off until the intro ends, so no exchange can start
        // early.
        Assert.False(C<BoxCollider>(b, "AtkBtn").enabled);
        Assert.Equal("400", C<UILabel>(b, "LabelHp").text);
        Assert.Equal("UIBattlechar6", C<UISprite>(b, "TargetHead").spriteName);
        Assert.Equal("UIBattlehero1", C<UISprite>(b, "PlayerHead").spriteName);
        TestGame.Frames(11);
        // The intro callbacks come in the order the scene's tweens would end them: base, word,
        // then base again. The gauges start only after the last one.
        b.StartBasePlayEnd();
        b.StartWordPlayend();
        TestGame.Frames(21);
        Assert.False(Gathering(b));
        b.StartBasePlayEnd();
        Assert.True(N(b, "BattleGroup").activeSelf);
        Assert.False(N(b, "StartGroup").activeSelf);
        TestGame.Frames(5);
        // With Hero's speed of 300, the player's gauge passes a tenth within five frames.
        Assert.True(C<UISlider>(b, "AccumulationBar").value > 0.1f);
    }

    [Fact]
    public void WildBossFromTheMapEndsInWildBattleWin()
    {
        PlayerStatus p = Hero();
        // One HP, so the first hit that lands ends the fight.
        p.GetNpcStatus(6).m_iHp = 1;
        UIBattle b = NewBattle();
        Talk();
        UIMap map = Game.UI.Get<UIMap>();
        // The map's button for NPC 6 opens the battle straight away: the big map hides and the
        // opponent's head already shows.
        N(map, "M5/Map6WuxiaBtn").SendMessage("OnClick");
        Assert.False(N(map, "BigMapGroup").activeSelf);
        Assert.Equal("UIBattlechar6", C<UISprite>(b, "TargetHead").spriteName);
        Intro(b);
        Attack(b);
        Finish(b, 1);
        // After the win this NPC's map button is gone, the big map is back and the battle screen
        // is closed.
        Assert.False(N(map, "M5/Map6WuxiaBtn").activeSelf);
        Assert.True(N(map, "BigMapGroup").activeSelf);
        Assert.False(N(b, "Group").activeSelf);
    }

    [Fact]
    public void ReplayFightsTheFiveLastBattleOpponentsInTurnThenTalks_TakenAgainStartsFromTheFirst()
    {
        PlayerStatus p = Hero();
        // Each of the five gets 1 HP, no speed and no dodge, so a single plain attack can end its
        // fight before it strikes back.
        foreach (int id in p.m_LastBattleIDList)
        {
            NpcStatusNode n = p.GetNpcStatus(id);
            n.m_iHp = 1; n.m_fSpeed = 0; n.m_fDodge = 0;
        }
        UIBattle b = NewBattle();
        UITalk talk = Talk();
        UITransitions tr = TestGame.Layer<UITransitions>("!Group", "TransitionsImage:TweenPosition");
        b.ClearLastBattleIndex();
        // Show(99999) fights the opponents of m_LastBattleIDList one after another, from the first
        // after ClearLastBattleIndex, as the head check at each turn of the loop shows.
        b.Show(99999);
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal("UIBattlechar" + p.m_LastBattleIDList[i], C<UISprite>(b, "TargetHead").spriteName);
            Intro(b);
            Attack(b);
            Finish(b, 1);
            // Between fights the transition group opens; after the fifth it stays shut and the
            // talk follows instead.
            Assert.Equal(i < 4, N(tr, "Group").activeSelf);
            if (i == 4) break;
            // Two move ends bring up the next opponent, whose head the next turn of the loop
            // checks.
            tr.TransitionsMoveEnd();
            tr.TransitionsMoveEnd();
        }
        // Talk group 15070's first line, inside the colour tag the talk screen puts around it.
        Assert.Equal("[FFF3D6]" + Game.TalkData.GetTalkGroupNode(15070).m_TalkNodeList[0].m_strMsg + "[-]", C<UILabel>(talk, "LabelMsg").text);
        b.Show(99999);                               // taken again with no load between: from the first of the five
        Assert.Equal("UIBattlechar" + p.m_LastBattleIDList[0], C<UISprite>(b, "TargetHead").spriteName);
    }

    [Fact]
    public void TutorialBattleWaitsForTheTeachingStepsAndOnlyOnTheFirstTurn()
    {
        PlayerStatus p = Hero();
        // Turn 1 is when the teaching runs; the second half of the test sets turn 2 and expects
        // none.
        p.m_iTurnAmount = 1;
        UIBattle b = NewBattle();
        UITeaching t = TestGame.Layer<UITeaching>("!Group", "!TeachingBackground:UITexture", "I{i}/TeachingImage:UISprite,ImageIndex*6",
            "L{i}/LabelTeaching:UILabel,LabelIndex*4", "Teaching2Group");
        // Battle 10101 opens the teaching group and keeps the gauges still.
        Begin(b, 10101);
        Assert.True(N(t, "Group").activeSelf);
        Assert.False(Gathering(b));
        // Six background clicks step the teaching on; by then the opponent's colour sprite reads
        // UIBattleImage10.
        for (int i = 0; i < 6; i++) TestGame.Click(t, "TeachingBackground");
        Assert.Equal("UIBattleImage10", C<UISprite>(b, "TargetWugongEffect").spriteName);
        // The seventh click opens the colour tooltip with word 201. The eighth closes the tooltip
        // and the teaching, changes the sprite and starts the gauges.
        TestGame.Click(t, "TeachingBackground");
        Assert.True(N(b, "WugongEffectTooltip").activeSelf);
        Assert.Equal(Game.StringData.GetWord(5, 201), C<UILabel>(b, "LabelWugongEffect").text);
        TestGame.Click(t, "TeachingBackground");
        Assert.False(N(t, "Group").activeSelf);
        Assert.False(N(b, "WugongEffectTooltip").activeSelf);
        Assert.Equal("UIBattleImage14", C<UISprite>(b, "TargetWugongEffect").spriteName);
        Assert.True(Gathering(b));

        p.m_iTurnAmount = 2;
        // At turn 2 another teaching battle, 10102, starts with no teaching and with the gauges
        // running.
        Begin(b, 10102);
        Assert.False(N(t, "Group").activeSelf);
        Assert.True(Gathering(b));
    }

    // ---------------------------------------------------------------- hand fight

    [Fact]
    public void PlainAttackByButtonAndBySpaceHitsTheOpponent()
    {
        Hero();
        UIBattle b = NewBattle();
        Begin(b, 201);
        int first = Attack(b);
        // Attack 100 against defence 0 is 100, and the ±10% spread gives 90 to 110.
        Assert.InRange(first, 90, 110);
        Assert.True(N(b, "T0/LabelTargetValuePos").activeSelf);
        Assert.Equal(first.ToString(), C<UILabel>(b, "T0/LabelTargetValue").text);
        // The bar shows what is left: a hit of 100 leaves 300 of 400, a fill of 0.75.
        Assert.Equal((400f - first) / 400f, C<UISprite>(b, "TargetHpBar").fillAmount, 3);
        b.ShowTargetWordEnd();       // the number's tweens end: it leaves
        b.TargetValuePosOutEnd();
        Assert.False(N(b, "T0/LabelTargetValuePos").activeSelf);

        Until(b, () => C<BoxCollider>(b, "AtkBtn").enabled);
        UITalk talk = Game.UI.Get<UITalk>();
        if (talk) talk.gameObject.SetActive(false);   // it reads Space too, and asks a full map
        // Space attacks as the button does, once the button is enabled again.
        Input.PressKey(KeyCode.Space);
        Until(b, () => Foe(b).m_iNowHp < 400 - first);
        // The label shows the second hit alone: HP before it (400 − first) less HP now.
        Assert.Equal((400 - first - Foe(b).m_iNowHp).ToString(), C<UILabel>(b, "T0/LabelTargetValue").text);
    }

    [Fact]
    public void AnAttackWhoseEffectArtIsMissingStillEnds()
    {
        Hero();
        UIBattle b = NewBattle();
        Begin(b, 201);
        Until(b, () => C<BoxCollider>(b, "AtkBtn").enabled);
        Press(b, "AtkBtn");
        C<PlayerBattleControl>(b, "PlayerImage").m_strEffectName = "skill9";   // a row of EffectData with no art in the bundle
        // The exchange must still finish and return to gathering even though the effect cannot be
        // shown.
        Until(b, () => Gathering(b));
        Assert.True(Foe(b).m_iNowHp < 400);
        // RemoveAll counts the logged error and takes it out of the log, so Dispose does not fail
        // the test for it.
        Assert.Equal(1, TestGame.Log.RemoveAll(l => l == "Error: 抓不到特效 skill9"));
    }

    [Fact]
    public void SkillsOpenAtTheirGaugeCostSpendMpAndPromptWhenShort()
    {
        PlayerStatus p = Hero();
        // MP 30 pays art 3's cost of 12 twice, leaving 6, which is short of a third use and of art
        // 12's 15.
        p.m_iMp = 30;
        Learn(p, 3, 12);                             // art 3, the one the leg manual teaches: MP 12, hurt 110%
        UIBattle b = NewBattle();
        Begin(b, 201);
        // Slot 2 is empty, so its button stays disabled.
        Assert.False(C<BoxCollider>(b, "W2/WugongBtn").enabled);
        N(b, "W0/WugongBtn").SendMessage("OnClick");
        TestGame.Frames(1);
        // A click before the slot opens spends nothing: MP is still 30 a frame later.
        Assert.Equal(30, Me(b).m_iNowMp);
        // Hurt of 110% on attack 100 is 110, so 99 to 121 with the spread; 30 − 12 leaves 18 MP.
        Assert.InRange(Skill(b, 0), 99, 121);
        Assert.Equal(18, Me(b).m_iNowMp);

        Until(b, () => !N(b, "W0/WugongMask").activeSelf);
        // Key 1 uses slot 0 again: 18 − 12 = 6.
        Input.PressKey(KeyCode.Alpha1);
        Until(b, () => Me(b).m_iNowMp == 6);
        Until(b, () => Gathering(b) && !N(b, "W1/WugongMask").activeSelf);
        // Key 2 asks for slot 1, art 12, at MP 15. With 6 left the prompt shows, no MP goes, and
        // the gauge keeps at least art 12's 0.5.
        Input.PressKey(KeyCode.Alpha2);
        TestGame.Frames(1);
        Assert.Equal(Game.StringData.GetWord(5, 121), C<UILabel>(b, "LabelPrompt").text);
        Assert.Equal(6, Me(b).m_iNowMp);
        Assert.True(C<UISlider>(b, "AccumulationBar").value >= 0.5f);
    }

    [Fact]
    public void AttackIsPlainAfterAutoPickedAnArtAndAfterAnArtShortOfMp()
    {
        PlayerStatus p = Hero();
        // The run starts in auto play, which picks art 12; the click below turns auto play off
        // before the gauge is spent.
        p.m_iBattleType = 1;
        Learn(p, 12);                                // its attribute 1 burns
        UIBattle b = NewBattle();
        Begin(b, 201);                               // auto play has picked art 12
        TestGame.Click(b, "BtnAutomatic");
        Assert.InRange(Attack(b), 90, 110);
        // The button's attack is plain all the same: 90 to 110 and no burn on the opponent.
        Assert.Equal(0, Foe(b).m_iDeBuff);

        p = Hero();
        p.m_iMp = 10;
        // MP 10 is short of the heal's 20, so the slot click only prompts and the next attack is
        // plain.
        Learn(p, 15);                                // a heal that needs MP 20
        b = NewBattle();
        Begin(b, 201);
        Until(b, () => !N(b, "W0/WugongMask").activeSelf);
        N(b, "W0/WugongBtn").SendMessage("OnClick");
        Assert.Equal(Game.StringData.GetWord(5, 121), C<UILabel>(b, "LabelPrompt").text);
        Assert.InRange(Attack(b), 90, 110);
    }

    [Fact]
    public void Talent3LowersAnArtsGaugeCostButNotBelowZero()
    {
        // Returns the player's gauge at the frame art 11's slot opens, in a fresh run with or
        // without talent 3.
        Func<bool, float> opensAt = talent =>
        {
            PlayerStatus p = Hero();
            // Kind 23 of AddPlayerValue is how these tests give talents.
            if (talent) p.AddPlayerValue(23, 3);
            Learn(p, 11);                            // energy 40: 0.4 of the gauge
            UIBattle b = NewBattle();
            Begin(b, 201);
            Until(b, () => !N(b, "W0/WugongMask").activeSelf);
            return C<UISlider>(b, "AccumulationBar").value;
        };
        float plain = opensAt(false), lowered = opensAt(true);
        Assert.InRange(lowered, 0.1f, plain - 0.01f);   // a cost of 0 or less would open it on the gauge's first frame
    }

    // ---------------------------------------------------------------- auto battle

    [Fact]
    public void AutoBattleFightsAloneAndTheStrategyWindowChangesIt()
    {
        PlayerStatus p = Hero();
        UIBattle b = NewBattle();
        Begin(b, 201);
        // The strategy button shows only in auto play.
        Assert.False(N(b, "BtnStrategy").activeSelf);
        TestGame.Click(b, "BtnAutomatic");
        Assert.Equal(1, p.m_iBattleType);
        Assert.True(N(b, "BtnStrategy").activeSelf);
        Until(b, () => Foe(b).m_iNowHp < 400);

        // Releasing the strategy button opens the window and freezes time; the label shows
        // strategy 0's word, 260.
        N(b, "BtnStrategy").SendMessage("OnPress", false);
        Assert.True(N(b, "StrategyGroup").activeSelf);
        Assert.True(Time.timeScale < 0.001f);
        Assert.Equal(Game.StringData.GetWord(5, 260), C<UILabel>(b, "LabelStrategy").text);
        // Icon 4 shows word 264, which is 260 plus the icon's index.
        N(b, "S4/StrategyIcon").SendMessage("OnClick");
        Assert.Equal(Game.StringData.GetWord(5, 264), C<UILabel>(b, "LabelStrategy").text);
        // OK stores the choice, closes the window and sets the time scale back to 1.
        N(b, "BtnStrategyOk").SendMessage("OnPress", false);
        Assert.Equal(4, p.m_iBattleStrategy);
        Assert.False(N(b, "StrategyGroup").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // A second click ends auto play and hides the strategy button.
        TestGame.Click(b, "BtnAutomatic");
        Assert.Equal(0, p.m_iBattleType);
        Assert.False(N(b, "BtnStrategy").activeSelf);
    }

    /// <summary>
    /// Slots: 11 (MP 10, energy 40, hurt 150), empty, 12 (MP 15, energy 50, hurt 170), heal 15
    /// (MP 20), empty. Each action is told by the MP it cost; r = any but the heal.
    /// </summary>
    [Theory]
    [InlineData(0, "10,0,15,20,0,10")]
    [InlineData(1, "10,15,10,15")]
    [InlineData(2, "15,10,15,10")]
    [InlineData(3, "20,r,r,r,20,r")]
    [InlineData(4, "0,0,0,0")]
    [InlineData(5, "*,*,*,*,*,*,*,*")]
    public void EachStrategyPicksItsActions(int strategy, string costs)
    {
        PlayerStatus p = Hero();
        // Ample MP keeps every art affordable, and 100000 HP keeps the fight going past the
        // sampled actions.
        p.m_iMp = 1000; p.m_iBattleType = 1; p.m_iBattleStrategy = strategy;
        p.GetNpcStatus(6).m_iHp = 100000;
        Learn(p, 11, 0, 12, 15, 0);
        // Seed 5 fixes the random choices, so each sequence repeats from run to run.
        UIBattle b = NewBattle(5);
        Begin(b, 201);
        // Strategy 0's list walks the slots in order, with an empty slot giving a plain attack:
        // art 11, empty, art 12, heal, empty, then art 11 again.
        string[] want = costs.Split(',');
        List<int> seen = new List<int>();
        while (seen.Count < want.Length)
        {
            // An action is told by the MP gone between the start of the wait and the player's
            // attack flag rising; waiting for gathering after it keeps the next action separate.
            int mp = Me(b).m_iNowMp;
            Until(b, () => (bool)F(b, "m_bPlayerAtk"));
            seen.Add(mp - Me(b).m_iNowMp);
            Until(b, () => Gathering(b));
        }
        for (int i = 0; i < want.Length; i++)
        {
            // 'r' takes any cost except the heal's 20; '*' takes any of the four.
            if (want[i] == "r") Assert.Contains(seen[i], new[] { 0, 10, 15 });
            else if (want[i] == "*") Assert.Contains(seen[i], new[] { 0, 10, 15, 20 });
            else Assert.Equal(int.Parse(want[i]), seen[i]);
        }
        // Strategy 5 must heal at least once and do something else at least once in its eight
        // actions.
        if (strategy == 5) Assert.True(seen.Contains(20) && seen.Any(c => c != 20));
    }

    // ---------------------------------------------------------------- the opponent

    [Fact]
    public void OpponentAttacksAndUsesSkillsOnThePlayerNeverFivePlainInARow()
    {
        PlayerStatus p = Hero();
        // Only the opponent moves: the player is at speed 0 and NPC 6 is at 300 with 1000 MP for
        // its skills. Seed 3 fixes its choices.
        p.m_fSpeed = 0;
        NpcStatusNode n = p.GetNpcStatus(6);
        n.m_fSpeed = 300; n.m_iMp = 1000;
        UIBattle b = NewBattle(3);
        Begin(b, 201);
        List<int> mpUsed = new List<int>();
        for (int i = 0; i < 10; i++)
        {
            int mp = Foe(b).m_iNowMp, hp = Me(b).m_iNowHp;
            Until(b, () => (bool)F(b, "m_bTargetAtk"));
            // A turn is over once the gauges run again and no attack is in flight.
            Until(b, () => Gathering(b) && !(bool)F(b, "m_bAtking"));
            Assert.True(Me(b).m_iNowHp < hp);
            mpUsed.Add(mp - Foe(b).m_iNowMp);
        }
        Assert.Contains(0, mpUsed);
        Assert.Contains(mpUsed, m => m > 0);
        // Joined with commas, five plain moves in a row would read 0,0,0,0,0.
        Assert.DoesNotContain("0,0,0,0,0", string.Join(",", mpUsed));
        Assert.StartsWith("UIBattleImage", C<UISprite>(b, "PlayerDeBuffIcon").spriteName);   // a skill's debuff landed on the player
    }

    [Fact]
    public void OpponentWithNoSkillOpenYetPaysThePlainCostForEveryMove()
    {
        PlayerStatus p = Hero();
        // Only the opponent moves: NPC 4 is at speed 300 and the player at 0.
        p.GetNpcStatus(4).m_fSpeed = 300;
        p.m_fSpeed = 0;
        UIBattle b = NewBattle(1);
        Begin(b, 204);
        for (int i = 0; i < 3; i++)
        {
            // Each turn the attack bar is back at 0.3, the plain move's cost, since no skill has
            // opened yet.
            Assert.Equal(0.3f, C<UISlider>(b, "TargetAtkBar").value, 3);
            Until(b, () => (bool)F(b, "m_bTargetAtk"));
            Until(b, () => Gathering(b) && !(bool)F(b, "m_bAtking"));
        }
    }

    [Fact]
    public void OpponentTakesItsMedicineWhenHurtBelowItsUseValue()
    {
        PlayerStatus p = Hero();
        // Attack 300 takes 270 to 330 of the opponent's 400, and item 1001 brings it back to 400.
        // So the HP taken reads 0 while the label still shows the hit.
        p.m_iAtk = 300;
        p.GetNpcStatus(6).m_iItem = 1001;
        UIBattle b = NewBattle();
        Begin(b, 201);
        Assert.True(N(b, "TargetItemIcon").activeSelf);
        Assert.Equal(0, Attack(b));
        Assert.InRange(int.Parse(C<UILabel>(b, "T0/LabelTargetValue").text), 270, 330);
        // The medicine is used once: its icon hides and m_bHaveMedicine clears.
        Assert.False(N(b, "TargetItemIcon").activeSelf);
        Assert.False(Foe(b).m_bHaveMedicine);
    }

    [Fact]
    public void OpponentsStunCureLiftsTheStunItCures()
    {
        PlayerStatus p = Hero();
        Learn(p, 13);
        p.GetNpcStatus(6).m_iItem = 1003;            // cures debuff 2, the stun
        UIBattle b = NewBattle();
        Begin(b, 201);
        // A little speed, so the gauge rising again shows the stun is gone.
        Foe(b).m_fSpeed = 3;
        Skill(b, 0);
        // After the exchange no debuff remains and the item is spent.
        Assert.Equal(0, Foe(b).m_iDeBuff);
        Assert.False(N(b, "TargetItemIcon").activeSelf);
        float gauge = C<UISlider>(b, "TargetAccumulationBar").value;
        // The opponent's gauge must rise within 50 frames, which the stun would otherwise hold at
        // zero.
        Until(b, () => C<UISlider>(b, "TargetAccumulationBar").value > gauge, 50);
    }

    [Fact]
    public void OpponentBelowHalfHpHealsWithItsHealSkill()
    {
        PlayerStatus p = Hero();
        p.m_fSpeed = 0;
        NpcStatusNode n = p.GetNpcStatus(6);
        n.m_fSpeed = 300; n.m_iMp = 1000;
        UIBattle b = NewBattle(2);
        b.Show(201);
        // HP 100 of 400 is below half. It is set after Show fills the numbers and before the intro
        // ends.
        Foe(b).m_iNowHp = 100;
        Intro(b);
        Until(b, () => Foe(b).m_iNowHp > 100, 3000);
        // Exactly 150: the heal adds 50 to the 100 set above.
        Assert.Equal(150, Foe(b).m_iNowHp);
    }

    // ---------------------------------------------------------------- items

    [Fact]
    public void EquippedMedicineHealsAndTheStatusScreenBringsNewGear()
    {
        PlayerStatus p = Hero();
        // Kind 25 carries items. Medicine 1001 goes into slot 2 now, and 2001 goes into slot 0
        // while the status screen is open.
        p.AddPlayerValue(25, 1001);
        p.AddPlayerValue(25, 2001);
        p.Equipment(2, p.m_CarryItemList.First(c => c.m_iID == 1001));
        UIBattle b = NewBattle();
        UIStatus s = Status();
        Begin(b, 201);
        Me(b).m_iNowHp = 100;
        Until(b, () => C<BoxCollider>(b, "AtkBtn").enabled);
        TestGame.Click(b, "PlayerItemIcon");
        // The medicine fills HP to the full 1000, empties slot 2 and spends the whole gauge.
        Assert.Equal(1000, Me(b).m_iNowHp);
        Assert.Null(p.m_Accessories);
        Assert.False(Me(b).m_bHaveMedicine);
        Assert.True(C<UISlider>(b, "AccumulationBar").value < 0.01f);

        // With slot 2 empty, the same icon opens the status screen, which hides the battle and
        // stops the gauges.
        TestGame.Click(b, "PlayerItemIcon");
        Assert.False(N(b, "Group").activeSelf);
        Assert.False(Gathering(b));
        Assert.True(N(s, "Group").activeSelf);
        p.Equipment(0, p.m_CarryItemList.First(c => c.m_iID == 2001));
        TestGame.Click(s, "BtnClose");
        // Closing the status screen rereads the gear: 2001 lifts attack from 100 to 110, and the
        // battle goes on.
        Assert.Equal(110, Me(b).m_iAtk);
        Assert.True(N(b, "Group").activeSelf);
        Assert.True(Gathering(b));
    }

    [Fact]
    public void AnAccessoryTakenOffInTheStatusScreenStopsRestoring()
    {
        PlayerStatus p = Hero();
        p.AddPlayerValue(25, 4002);
        p.Equipment(2, p.m_CarryItemList.First(c => c.m_iID == 4002));
        UIBattle b = NewBattle();
        UIStatus s = Status();
        Begin(b, 201);
        Assert.True(Me(b).m_bHaveAccessories);
        TestGame.Click(b, "PlayerItemIcon");         // no medicine: the status screen
        p.RemoveEquip(2, true);
        TestGame.Click(s, "BtnClose");
        // After 200 frames the accessory flag follows the gear as the status screen left it.
        Run(b, 200);
        Assert.False(Me(b).m_bHaveAccessories);
    }

    // ---------------------------------------------------------------- panels

    [Fact]
    public void PanelsShowTheOpponentAndTooltipsAndStopTime()
    {
        PlayerStatus p = Hero();
        Learn(p, 16);
        p.AddPlayerValue(25, 1002);
        p.Equipment(2, p.m_CarryItemList.First(c => c.m_iID == 1002));
        p.GetNpcStatus(6).m_iItem = 1001;
        UIBattle b = NewBattle();
        Begin(b, 201);
        // The press alone already freezes time; the release opens the opponent's status panel.
        N(b, "BtnExplanation").SendMessage("OnPress", true);
        Assert.True(Time.timeScale < 0.001f);
        N(b, "BtnExplanation").SendMessage("OnPress", false);
        Assert.True(N(b, "TragetStatusGropu").activeSelf);
        // NPC 6's numbers as Hero set them: attack 50, and resistance shown to one decimal with a
        // percent sign.
        Assert.Equal("50", C<UILabel>(b, "LabelAtk").text);
        Assert.Equal("0.0%", C<UILabel>(b, "R0/LabelResistance").text);
        float t = Time.time;
        TestGame.Frames(50);
        // Fifty frames pass with Time.time barely moving, so the fight is paused while the panel
        // is open.
        Assert.True(Time.time - t < 0.001f);
        N(b, "BtnExplanationClose").SendMessage("OnPress", false);
        Assert.False(N(b, "TragetStatusGropu").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        N(b, "W0/WugongBtn").SendMessage("OnHover", true);
        Assert.True(N(b, "WugongTooltip").activeSelf);
        Assert.Equal(Game.KofuData.GetKofuName(16), C<UILabel>(b, "LabelWugongName").text);
        Assert.Equal("30", C<UILabel>(b, "LabelWugongMp").text);
        // The art tooltip is word 152 filled with 100, followed by attachment 4's explanation in
        // the [30BBA6] colour tag.
        Assert.Equal(string.Format(Game.StringData.GetWord(5, 152), "100") + "\n[30BBA6]" + Game.KofuAttachData.GetKofuAttachNode(4).m_strExplanation + "[-]",
            C<UILabel>(b, "WugongTooltip").text);
        N(b, "W0/WugongBtn").SendMessage("OnHover", false);
        Assert.False(N(b, "WugongTooltip").activeSelf);
        N(b, "TargetItemIcon").SendMessage("OnHover", true);
        // Each item icon names its own item: the opponent's 1001 and the player's 1002.
        Assert.Equal(Game.ItemData.GetItemName(1001), C<UILabel>(b, "LabelItemName").text);
        N(b, "PlayerItemIcon").SendMessage("OnHover", true);
        Assert.Equal(Game.ItemData.GetItemName(1002), C<UILabel>(b, "LabelItemName").text);
        Assert.True(N(b, "ItemTooltipGroup").activeSelf);
        // The colour and debuff tooltips read the current values: colour 2 gives word 203 and
        // debuff 3 gives word 207.
        Foe(b).m_iWugongEffect = 2;
        N(b, "TargetWugongEffectBox").SendMessage("OnHover", true);
        Assert.Equal(Game.StringData.GetWord(5, 203), C<UILabel>(b, "LabelWugongEffect").text);
        Me(b).m_iDeBuff = 3;
        N(b, "PlayerDeBuffIcon").SendMessage("OnHover", true);
        Assert.Equal(Game.StringData.GetWord(5, 207), C<UILabel>(b, "LabelWugongEffect").text);
    }

    // ---------------------------------------------------------------- the end

    [Fact]
    public void WinPaysEssenceAndRewardsThenChainsToTheNextBattleAndItsWinTalk()
    {
        PlayerStatus p = Hero();
        p.AddPlayerValue(23, 31);
        // Attack 500 against 400 HP wins in one hit.
        p.m_iAtk = 500;
        UIBattle b = NewBattle();
        UITalk talk = Talk();
        UITransitions tr = TestGame.Layer<UITransitions>("!Group", "TransitionsImage:TweenPosition");
        Begin(b, 201);
        Attack(b);
        int dealt = int.Parse(C<UILabel>(b, "T0/LabelTargetValue").text);
        Until(b, () => N(b, "EndGroup").activeSelf, 400);
        Assert.True(N(b, "WinGroup").activeSelf);
        Assert.Equal((dealt / 50).ToString(), C<UILabel>(b, "Rw0/LabelRewardAmount").text);
        // Essence is the hit divided by 50, rounded down, and is shown in row 0; the player holds
        // 5 more than that. A hit labelled 480 shows 9 and leaves the player with 14.
        Assert.Equal(dealt / 50 + 5, p.m_iEssenceExp);
        // Rows 1 and 2 show the 30 money and item 1001, and the player now holds both.
        Assert.Equal(30, p.m_iMoney);
        Assert.True(p.CheckItem(1001));
        Assert.Equal("30", C<UILabel>(b, "Rw1/LabelRewardAmount").text);
        Assert.Equal(Game.ItemData.GetItemName(1001), C<UILabel>(b, "Rw2/LabelRewardName").text);
        Assert.True(N(b, "Rw2/RewardBase").activeSelf);

        // Row 0's tween end and 30 frames let the first click on the panel through; the transition
        // does not open yet.
        b.PlayRewardTweenEnd(0);
        TestGame.Frames(30);
        TestGame.Click(b, "EndGroupBase");
        Assert.False(N(tr, "Group").activeSelf);
        // A second end, through Finish with three rows, opens the transition to the chained
        // battle, which m_iContinuousBattle counts as 1.
        Finish(b, 3);
        Assert.True(N(tr, "Group").activeSelf);
        Assert.Equal(1, p.m_iContinuousBattle);
        tr.TransitionsMoveEnd();
        tr.TransitionsMoveEnd();
        Assert.True(N(b, "Group").activeSelf);
        // The chained fight starts with the opponent at a full 400 again.
        Assert.Equal(400, Foe(b).m_iNowHp);
        Intro(b);
        Attack(b);
        Finish(b, 1);
        Assert.Equal("[FFF3D6]" + Game.TalkData.GetTalkGroupNode(30001).m_TalkNodeList[0].m_strMsg + "[-]", C<UILabel>(talk, "LabelMsg").text);
        // Winning the chain's last fight shows talk 30001 and resets the count to 0.
        Assert.Equal(0, p.m_iContinuousBattle);
    }

    [Fact]
    public void SparFromTheShippedDataPaysEveryRewardRowItShows()
    {
        PlayerStatus p = Hero();
        NpcStatusNode n = p.GetNpcStatus(1);
        // NPC 1 is made harmless and weak, so one plain hit wins battle 101.
        n.m_iHp = 1; n.m_fSpeed = 0; n.m_fDodge = 0;
        UIBattle b = NewBattle();
        Begin(b, 101);
        Attack(b);
        Until(b, () => N(b, "EndGroup").activeSelf, 400);
        // Every reward row left showing must carry a name; money 50 and item 1001 are paid.
        Assert.All(Enumerable.Range(0, 3).Where(i => N(b, "Rw" + i + "/RewardBase").activeSelf),
            i => Assert.NotEqual("", C<UILabel>(b, "Rw" + i + "/LabelRewardName").text));
        Assert.Equal(50, p.m_iMoney);
        Assert.True(p.CheckItem(1001));
    }

    [Theory]
    [InlineData(202, true)]
    [InlineData(203, false)]
    public void LossPaysEssenceThenTheLoseTalkOrTheGameOverEnding(int battle, bool talk)
    {
        PlayerStatus p = Hero();
        // HP 1 and speed 0 let the opponent win with its first hit. The count starts at 2 to show
        // that a loss resets it.
        p.m_iHp = 1; p.m_fSpeed = 0; p.m_iContinuousBattle = 2;
        p.GetNpcStatus(6).m_fSpeed = 300;
        UIBattle b = NewBattle();
        UITalk t = Talk();
        UIEnd e = TestGame.Layer<UIEnd>("!Group", "EndImage:UITexture", "BlackBase:UISprite,TweenAlpha", "L{i}/LabelMsg:UILabel,LabelIndex,TweenAlpha*11");
        Begin(b, battle);
        Until(b, () => N(b, "EndGroup").activeSelf);
        Assert.True(N(b, "LoseGroup").activeSelf);
        // The loss panel shows the player's essence after the loss has paid it.
        Assert.Equal(p.m_iEssenceExp.ToString(), C<UILabel>(b, "LabelLoseRewardAmount").text);
        Finish(b, 1);
        // Battle 202 goes on to its lose talk; battle 203 opens the ending screen instead.
        Assert.Equal(talk, N(t, "Group").activeSelf);
        Assert.Equal(!talk, N(e, "Group").activeSelf);
        Assert.Equal(0, p.m_iContinuousBattle);
    }

    // ---------------------------------------------------------------- rules

    [Theory]
    [InlineData(0, 0, 0, 90, 110)]
    [InlineData(2000, 0, 0, 45, 55)]
    [InlineData(200, 100, 0, 144, 176)]
    [InlineData(200, 0, 3, 90, 110)]
    public void PlainDamageIsAttackLessDefenceThenCriticalThenSpread(int def, float crit, int debuff, int min, int max)
    {
        // Each case is defence, crit chance, the opponent's debuff and the range. Defence 0 gives
        // 100 ±10% and defence 2000 expects 50 ±10%. Defence 200 with a certain crit expects 160
        // ±10%, doubled by Hero's magnification of 200. Debuff 3 expects 100 ±10% despite defence
        // 200.
        PlayerStatus p = Hero();
        p.m_fViolentProbability = crit;
        p.GetNpcStatus(6).m_iDef = def;
        UIBattle b = NewBattle();
        Begin(b, 201);
        Foe(b).m_iDeBuff = debuff;
        // A deadline 100 s ahead keeps the debuff through the exchange.
        Foe(b).m_fDebuffTime = Time.time + 100;
        Assert.InRange(Attack(b), min, max);
        // The crit word shows in the certain case and not at chance 0.
        Assert.Equal(crit > 0, N(b, "TargetViolentWord").activeSelf);
    }

    [Fact]
    public void AttachmentFourGrowsWithTheHpTheUserLost()
    {
        PlayerStatus p = Hero();
        Learn(p, 16);
        UIBattle b = NewBattle();
        Begin(b, 201);
        // With 500 of its 1000 HP lost, art 16, shown at 100 in its tooltip, is expected to hit
        // 150 ±10%, that is 135 to 165.
        Me(b).m_iNowHp = 500;
        Assert.InRange(Skill(b, 0), 135, 165);
    }

    [Theory]
    [InlineData(100, 0, 0, false)]
    [InlineData(90, 0, 21, true)]
    public void HitLandsWhenTheRollBeatsDodgeLessHalfTheHit(float dodge, float hit, int talent, bool lands)
    {
        // Dodge 100 with hit 0 misses; dodge 90 with hit 0 lands here with talent 21.
        PlayerStatus p = Hero();
        p.m_fHit = hit;
        if (talent != 0) p.AddPlayerValue(23, talent);
        p.GetNpcStatus(6).m_fDodge = dodge;
        UIBattle b = NewBattle();
        Begin(b, 201);
        Assert.Equal(lands, Attack(b) > 0);
        // A miss shows the opponent's afterimage instead.
        Assert.Equal(!lands, N(b, "TargetAtkAfterimage").activeSelf);
    }

    /// <summary>Player colour (skill 11: 0, 12: 1, 13: 2, 14: 3) against the opponent's.</summary>
    [Theory]
    [InlineData(11, -1, 135, 165, 0)]
    [InlineData(11, 1, 202, 248, 1)]
    [InlineData(11, 2, 81, 99, 0)]
    [InlineData(12, 2, 153, 187, 2)]
    [InlineData(13, 0, 117, 143, 3)]
    [InlineData(14, 3, 117, 143, 4)]
    public void ColourCountersScaleTheHitAndShowTheRestraint(int skill, int foeColour, int min, int max, int restraint)
    {
        // Art 11 hurts 150, so 135 to 165 with no counter. Against colour 1 it expects 225 ±10%
        // with restraint 1, and against colour 2 only 90 ±10%. Art 12 keeps its 170 (153 to 187),
        // and arts 13 and 14 expect 130 ±10%.
        PlayerStatus p = Hero();
        Learn(p, skill);
        UIBattle b = NewBattle();
        Begin(b, 201);
        Foe(b).m_iWugongEffect = foeColour;
        int hurt = Skill(b, 0);
        Assert.InRange(hurt, min, max);
        Assert.Equal(restraint == 0 ? null : "UIBattleWordImage" + restraint, C<UISprite>(b, "RestraintImage").spriteName);
        // A restraint clears the opponent's colour to -1.
        if (restraint != 0) Assert.Equal(-1, Foe(b).m_iWugongEffect);
        if (restraint == 2) Assert.True(Me(b).m_bHurtWeaken);
        if (restraint == 3) Assert.True((float)F(b, "m_fAtkBarValue") >= 0.2f);
        // Restraint 4 takes a tenth of the hit from the opponent's MP: a 130 hit leaves 100 − 13 =
        // 87.
        if (restraint == 4) Assert.Equal(100 - hurt / 10, Foe(b).m_iNowMp);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(100, false)]
    public void DebuffLandsUnlessResistedAndWearsOff(float resistance, bool lands)
    {
        PlayerStatus p = Hero();
        Learn(p, 12);
        // Resistance 1 at 100 stops art 12's burn; at 0 the burn lands as debuff 1, with icon
        // image 5.
        p.GetNpcStatus(6).m_fResistance1 = resistance;
        UIBattle b = NewBattle();
        Begin(b, 201);
        Skill(b, 0);
        Assert.Equal(lands ? 1 : 0, Foe(b).m_iDeBuff);
        Assert.Equal(lands, N(b, "TargetDeBuffIcon").activeSelf);
        if (!lands) return;
        Assert.Equal("UIBattleImage5", C<UISprite>(b, "TargetDeBuffIcon").spriteName);
        // 260 frames outlast the burn, after which the debuff and its icon are gone.
        Run(b, 260);
        Assert.Equal(0, Foe(b).m_iDeBuff);
        Assert.False(N(b, "TargetDeBuffIcon").activeSelf);
    }

    /// <summary>12 burns (5% of max HP at each of its moves), 18 drains (5% of max MP to the other side), 13 stuns (3 s).</summary>
    [Theory]
    [InlineData(12)]
    [InlineData(18)]
    [InlineData(13)]
    public void DebuffsActOnTheSuffererAtItsTurn(int skill)
    {
        PlayerStatus p = Hero();
        Learn(p, skill);
        p.m_fSpeed = 30;
        UIBattle b = NewBattle();
        Begin(b, 201);
        Skill(b, 0);
        int hp = Foe(b).m_iNowHp, mp = Foe(b).m_iNowMp, myMp = Me(b).m_iNowMp;
        // Speed 3 lets the opponent reach its turn, where the debuff acts.
        Foe(b).m_fSpeed = 3;
        if (skill == 13)
        {
            Run(b, 100);
            // Stunned, the opponent's gauge stays at 0 for 100 frames and rises once the stun
            // ends.
            Assert.Equal(0f, C<UISlider>(b, "TargetAccumulationBar").value);
            Until(b, () => C<UISlider>(b, "TargetAccumulationBar").value > 0);
            return;
        }
        Until(b, () => (bool)F(b, "m_bTargetAtk"));
        // Burn: 5% of the maximum 400 HP is 20.
        if (skill == 12) Assert.Equal(hp - 20, Foe(b).m_iNowHp);
        else
        {
            // Drain: 5% of the maximum 100 MP is 5, moved to the player. The opponent may spend
            // more MP on its own move, hence at most mp − 5.
            Assert.True(Foe(b).m_iNowMp <= mp - 5);
            Assert.Equal(myMp + 5, Me(b).m_iNowMp);
        }
    }

    [Fact]
    public void SelfHitUnderDebuffFourThatMissesHurtsNobody()
    {
        PlayerStatus p = Hero();
        NpcStatusNode n = p.GetNpcStatus(6);
        // Zero dodge and 100000 HP keep the opponent in the fight through every try.
        n.m_fDodge = 0; n.m_iHp = 100000;
        UIBattle b = NewBattle();
        Begin(b, 201);
        Attack(b);                                   // an exchange before, whose damage is kept
        Me(b).m_fDodge = 100;                        // the self hit always misses
        int dealt;
        // Attacks again under debuff 4 until one takes no HP from the opponent, which this test
        // takes as the self hit; the player must still have all 1000.
        do
        {
            Me(b).m_iDeBuff = 4;
            Me(b).m_fDebuffTime = Time.time + 100;
            C<PlayerBattleControl>(b, "PlayerImage").m_bHit = true;   // as an opponent's hit whose effect still shows leaves it
            dealt = Attack(b);
        } while (dealt > 0);
        Assert.Equal(1000, Me(b).m_iNowHp);
    }

    [Fact]
    public void TalentsReflectAHitAndReviveOnce()
    {
        PlayerStatus p = Hero();
        // Talents 35 and 11 give the reflect and the revive this test checks.
        p.AddPlayerValue(23, 35);
        p.AddPlayerValue(23, 11);
        p.m_fSpeed = 0;
        p.GetNpcStatus(6).m_fSpeed = 300;
        UIBattle b = NewBattle();
        Begin(b, 201);
        Until(b, () => Me(b).m_iNowHp < 1000);
        // The opponent loses 20% of the player's loss, truncated: a 55 hit costs it 11.
        Assert.Equal(400 - (int)((1000 - Me(b).m_iNowHp) * 0.2f), Foe(b).m_iNowHp);
        Until(b, () => Gathering(b));
        // At 1 HP the next hit would be the end. Instead the player comes back at 300, 30% of
        // 1000, and the fight goes on.
        Me(b).m_iNowHp = 1;
        Until(b, () => Me(b).m_iNowHp != 1);
        Until(b, () => Gathering(b));
        Assert.Equal(300, Me(b).m_iNowHp);
        Assert.False((bool)F(b, "m_bEnd"));
    }

    // ---------------------------------------------------------------- screens

    private static readonly string[] BattleNodes =
    {
        "!Group", "PlayerImage:PlayerBattleControl,SkeletonAnimator,AudioSource,Animator,Renderer,TweenPosition",
        "TargetImage:TargetBattleControl,SkeletonAnimator,AudioSource,Animator,Renderer,TweenPosition",
        "!PlayerAtkAfterimage:UITexture,TweenScale,TweenAlpha", "!TargetAtkAfterimage:UITexture,TweenScale,TweenAlpha",
        "StartGroup", "UpBase:TweenPosition", "BottomBase:TweenPosition", "LeftImage:UISprite,TweenPosition",
        "RightImage:UISprite,TweenPosition", "!ExplanationGroup", "HideGroup", "W{i}/WugongColor:UISprite,ImageIndex*5",
        "W{i}/WugongMask:ImageIndex*5", "W{i}/WugongBtn:UISprite,BoxCollider,ImageIndex*5", "!TragetStatusGropu",
        "LabelHp:UILabel", "LabelMp:UILabel", "LabelAtk:UILabel", "LabelDef:UILabel", "LabelSpeed:UILabel",
        "LabelViolentP:UILabel", "LabelViolentM:UILabel", "LabelDodg:UILabel", "LabelHit:UILabel",
        "R{i}/LabelResistance:UILabel,LabelIndex*5", "!WugongEffectTooltip", "LabelWugongEffect:UILabel",
        "TargetItemIcon:UITexture", "PlayerItemIcon:UITexture", "PlayerWugongEffect:UISprite", "TargetWugongEffect:UISprite",
        "!ExplanationBase", "PlayerWugongEffectBox", "TargetWugongEffectBox", "LabelTooltip:UILabel", "LabelItemName:UILabel",
        "!ItemTooltipGroup", "!WugongTooltip:UILabel", "LabelWugongName:UILabel", "LabelAttributes:UILabel",
        "LabelWugongMp:UILabel", "WugongTooltipBackgroud:UISprite", "!BattleGroup", "BattleBtnGroup",
        "AccumulationBar:UISprite,UISlider", "PlayerHead:UISprite", "TargetAccumulationBar:UISprite,UISlider",
        "TargetHead:UISprite", "AtkBtn:UISprite,BoxCollider", "BtnExplanation:UISprite", "!BtnExplanationClose:UISprite",
        "LabelPrompt:UILabel,TweenPosition,TweenAlpha", "PlayerHpBar:UISprite", "PlayerMpBar:UISprite",
        "TargetMpBar:UISprite", "TargetHpBar:UISprite", "!PlayerDeBuffIcon:UISprite", "!TargetDeBuffIcon:UISprite",
        "TargetAtkBar:UISlider", "BtnStrategy:UISprite", "BtnAutomatic:UISprite", "!RestraintImage:UISprite,TweenScale,TweenAlpha",
        "!PlayerViolentWord:UISprite,TweenScale,TweenPosition,TweenAlpha", "!PlayerViolentLight:UISprite,TweenScale,TweenPosition,TweenAlpha",
        "!TargetViolentWord:UISprite,TweenScale,TweenPosition,TweenAlpha", "!TargetViolentLight:UISprite,TweenScale,TweenPosition,TweenAlpha",
        "P{i}/!LabelPlayerValuePos:TweenPosition,TweenAlpha,ImageIndex*3", "P{i}/LabelPlayerValue:UILabel,TweenAlpha,TweenPosition,TweenScale,LabelIndex*3",
        "PO{i}/!LabelPOtherValuePos:ImageIndex*3", "PO{i}/LabelPOtherValue:UILabel,TweenAlpha,TweenPosition,TweenScale,LabelIndex*3",
        "T{i}/!LabelTargetValuePos:TweenPosition,TweenAlpha,ImageIndex*3", "T{i}/LabelTargetValue:UILabel,TweenAlpha,TweenPosition,TweenScale,LabelIndex*3",
        "TO{i}/!LabelTOtherValuePos:ImageIndex*3", "TO{i}/LabelTOtherValue:UILabel,TweenAlpha,TweenPosition,TweenScale,LabelIndex*3",
        "!StrategyGroup", "BtnStrategyClose:UISprite", "S{i}/StrategyIcon:ImageIndex*6", "StrategySelectBox",
        "BtnStrategyOk:UISprite", "LabelStrategy:UILabel", "LabelStrategyOk:UILabel", "EndGroupBase", "!EndGroup",
        "!WinGroup", "!LoseGroup", "EndBase:TweenAlpha", "WinIcon:UISprite,TweenPosition", "WinBase:TweenPosition",
        "Rw{i}/!RewardBase:ImageIndex,TweenPosition*3", "Rw{i}/RewardIcon:UITexture,ImageIndex*3",
        "Rw{i}/LabelRewardName:UILabel,LabelIndex*3", "Rw{i}/LabelRewardAmount:UILabel,LabelIndex*3",
        "LoseIcon:UISprite,TweenPosition", "LoseBase:TweenPosition", "LoseRewardBase:TweenPosition",
        "LoseRewardIcon:UITexture", "LabelLoseRewardName:UILabel", "LabelLoseRewardAmount:UILabel",
    };

    /// <summary>
    /// NewBattle builds the map with every battle; the wild-battle test reads its nodes.
    /// </summary>
    private static UIMap Map() { return TestGame.Layer<UIMap>("Group", "BigMapGroup", "M{i}/Map6WuxiaBtn:WuxiaBtnIndex,TweenAlpha*6"); }

    private static UITalk Talk()
    {
        return TestGame.Layer<UITalk>("!Group", "MemoryBtnGroup", "MemoryGroup", "DrinkTalkGroup", "YizhuangBtnGroup",
            "YizhuangBackground", "SelectBtnGroup", "TalkGroup", "LabelName:UILabel", "LabelMsg:UILabel",
            "MsgBackground:UISprite,AudioSource,TweenAlpha", "NextImage", "H{i}/TalkHead:SkeletonAnimator,ImageIndex*3");
    }

    /// <summary>UIStatus as far as BattleShow and its close button reach (the gear tab).</summary>
    private static UIStatus Status()
    {
        return TestGame.Layer<UIStatus>("Group", "StatusGroup", "StatusExplanationGroup", "PlayerImage:SkeletonAnimator",
            "Tb{i}/BtnTab:UISprite,BtnIndex*5", "Tb{i}/LabelTab:UILabel,LabelIndex*5", "BtnClose:UISprite", "LabelName:UILabel",
            "WeaponryImage:UITexture", "ArmorImage:UITexture", "AccessoriesImage:UITexture", "LabelHp:UILabel", "LabelMp:UILabel",
            "LabelAtk:UILabel", "LabelDef:UILabel", "LabelViolentM:UILabel", "LabelViolentP:UILabel", "LabelDodg:UILabel",
            "LabelHit:UILabel", "LabelSpeed:UILabel", "Rs{i}/LabelResistance:UILabel,LabelIndex*5", "LabelSavvy:UILabel",
            "LabelSmart:UILabel", "LabelCourage:UILabel", "LabelDingli:UILabel", "LabelCharm:UILabel", "LabelSavvyLv:UILabel",
            "LabelSmartLv:UILabel", "LabelCourageLv:UILabel", "LabelDingliLv:UILabel", "LabelCharmLv:UILabel",
            "U{i}/UpDownImage:UISprite,ImageIndex*14", "LineImage", "ItemScrollView:UIPanel", "IR{i}/ItemRow:RowIndex,UIDragScrollView*5",
            "ItemWrapContent:UIWrapContent,UIGrid,UIScrollWrapBounds",
            "ItemScrollBar:UISlider", "BtnKindGroup", "K{i}/BtnKind:UISprite,BtnIndex*5", "K{i}/LabelKind:UILabel,LabelIndex*5",
            "KofuGroup", "WugongScrollView", "WugongScrollBar:UISlider", "TalentGroup", "TalentScrollView", "TalentScrollBar:UISlider",
            "WuxiaGroup", "WuxiaScrollView", "WuxiaScrollBar:UISlider", "SystemGroup", "LabelWidth:UILabel", "LabelHeight:UILabel",
            "LabelTraditional:UILabel", "LabelSimplified:UILabel", "BtnWindows:UISprite", "BtnTraditional:UISprite",
            "BtnSimplified:UISprite", "MusicBar:UISlider", "SoundEffectBar:UISlider");
    }

    // ---------------------------------------------------------------- the run

    /// <summary>A fresh run with hero 1, plain numbers, and sparring NPC 6 passive (speed 0).</summary>
    private static PlayerStatus Hero()
    {
        // Boot comes first, since NewGameStart reads Game.UserData.
        TestGame.Boot();
        Time.timeScale = 1f;
        PlayerStatus p = PlayerStatus.m_Instance = new PlayerStatus();
        // Turn 2 keeps the first-turn teaching out of every test that does not ask for it.
        p.m_iTurnAmount = 2;
        p.NewGameStart(Game.UserData.m_UserDataNodeList[0], null);
        // Round numbers keep the damage checks simple: attack 100 against defence 0 is 100 before
        // the spread, and magnification 200 doubles a crit.
        p.m_iHp = 1000; p.m_iMp = 100; p.m_iAtk = 100; p.m_iDef = 0;
        p.m_fViolentMagnification = 200; p.m_fSpeed = 300;
        NpcStatusNode n = p.GetNpcStatus(6);
        n.m_iHp = 400; n.m_iMp = 100; n.m_iAtk = 50; n.m_iDef = 0; n.m_fSpeed = 0; n.m_fViolentProbability = 0;
        return p;
    }

    private static UIBattle NewBattle(int seed = 1)
    {
        // Seeding before the screens are built keeps every roll of a test the same from run to
        // run.
        UnityEngine.Random.InitState(seed);
        // Each spec names a node and, after a colon, its components. A {i} prefix with *n makes n
        // numbered nodes, which the tests reach as W0, W1 and so on.
        UIBattle b = TestGame.Layer<UIBattle>(BattleNodes);
        Map();
        TestGame.Frames(1);
        return b;
    }

    private static void Begin(UIBattle b, int id)
    {
        b.Show(id);
        Intro(b);
    }

    /// <summary>The intro: the tweens' ends as the scene would call them.</summary>
    private static void Intro(UIBattle b)
    {
        TestGame.Frames(11);
        b.StartBasePlayEnd();
        b.StartWordPlayend();
        TestGame.Frames(21);
        b.StartBasePlayEnd();
    }

    private static object F(object o, string name)
    {
        // GetField with these flags finds only instance fields declared on UIBattle, by exact
        // name; a renamed field gives null and the GetValue call throws.
        return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    private static BattleUseData Me(UIBattle b) { return (BattleUseData)F(b, "m_PlayerUseData"); }
    private static BattleUseData Foe(UIBattle b) { return (BattleUseData)F(b, "m_TargetUseData"); }
    private static bool Gathering(UIBattle b) { return (bool)F(b, "m_bGather"); }
    private static GameObject N(Component layer, string path)
    {
        string[] p = path.Split('/');
        // The first part goes to TestGame.N and a second part is a direct child name found with
        // Transform.Find, so any third part is ignored.
        Transform t = TestGame.N(layer, p[0]).transform;
        return p.Length > 1 ? t.Find(p[1]).gameObject : t.gameObject;
    }
    private static T C<T>(Component layer, string path) { return N(layer, path).GetComponent<T>(); }
    private static void Press(Component layer, string path)
    {
        // A full press is down then up, the pair NGUI sends.
        N(layer, path).SendMessage("OnPress", true);
        N(layer, path).SendMessage("OnPress", false);
    }

    /// <summary>Calls what the fighters' clips would at this point of their animations.</summary>
    private static void Clips(UIBattle b)
    {
        foreach (BattleBaseAttributes f in new BattleBaseAttributes[] { C<PlayerBattleControl>(b, "PlayerImage"), C<TargetBattleControl>(b, "TargetImage") })
        {
            // GetValueOrDefault reads a bool the animator never set as false.
            Dictionary<string, bool> a = f.m_Animator.bools;
            // ShowEffect, AtkNotMoveEnd and HitEnd are called only while the fighter's matching
            // flag is clear.
            if (a.GetValueOrDefault("Atk1A") && !f.m_bShowEffect) f.ShowEffect();
            if (a.GetValueOrDefault("Atk1B")) f.AtkMoveEnd();
            if (a.GetValueOrDefault("Atk2") && !f.m_bShowEffect) f.AtkNotMoveEnd();
            if (a.GetValueOrDefault("Hit") && !f.m_bShowHitEffect) f.HitEnd();
            if (a.GetValueOrDefault("MissB")) f.MissEnd();
        }
    }

    private static void Until(UIBattle b, Func<bool> done, int max = 800)
    {
        // done is checked before each frame, so a state already reached costs no frame; after max
        // frames the assert fails the test.
        for (int i = 0; i < max && !done(); i++)
        {
            TestGame.Frames(1);
            Clips(b);
        }
        Assert.True(done(), "battle did not get there");
    }

    private static void Run(UIBattle b, int frames) { for (int i = 0; i < frames; i++) { TestGame.Frames(1); Clips(b); } }

    /// <summary>Fills the gauge to the plain attack, attacks with the button and plays the exchange out; the HP it took.</summary>
    private static int Attack(UIBattle b)
    {
        int hp = Foe(b).m_iNowHp;
        Until(b, () => C<BoxCollider>(b, "AtkBtn").enabled);
        Press(b, "AtkBtn");
        // Stops at gathering again or at the battle's end. The difference includes any heal in
        // between, as the medicine test shows.
        Until(b, () => Gathering(b) || (bool)F(b, "m_bEnd"));
        return hp - Foe(b).m_iNowHp;
    }

    /// <summary>Waits for the skill slot to open, clicks it and plays the exchange out; the HP it took.</summary>
    private static int Skill(UIBattle b, int slot)
    {
        int hp = Foe(b).m_iNowHp;
        Until(b, () => !N(b, "W" + slot + "/WugongMask").activeSelf);
        N(b, "W" + slot + "/WugongBtn").SendMessage("OnClick");
        Until(b, () => Gathering(b) || (bool)F(b, "m_bEnd"));
        return hp - Foe(b).m_iNowHp;
    }

    private static void Learn(PlayerStatus p, params int[] skills)
    {
        // The array index is the slot: Learn(p, 11, 0, 12) fills slots 0 and 2 and leaves slot 1
        // untouched. Kind 22 adds each art before it is equipped.
        for (int i = 0; i < skills.Length; i++)
        {
            if (skills[i] == 0) continue;
            p.AddPlayerValue(22, skills[i]);
            p.m_EquipWugong[i] = skills[i];
        }
    }

    /// <summary>Waits for the end panel, ends the last reward row's tween and clicks the panel.</summary>
    private static void Finish(UIBattle b, int rows)
    {
        Until(b, () => N(b, "EndGroup").activeSelf, 400);
        b.PlayRewardTweenEnd(rows - 1);
        TestGame.Frames(30);
        TestGame.Click(b, "EndGroupBase");
    }
}
