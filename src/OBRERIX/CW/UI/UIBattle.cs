/*
 * Runs one timed duel between the player and a single opponent inside a UI layer. It loads both
 * sides' stats, plays the opening slide-in, and fills two action gauges in FixedUpdate. It
 * resolves plain attacks, wugong, items and status effects, animates the damage numbers, and
 * finally shows the win or lose rewards. Show resets the per-battle state and builds
 * m_PlayerUseData and m_TargetUseData, then StartFight, Update and StartBasePlayEnd walk through
 * the opening until StartBattle sets m_bGather. Each attack first computes its result into
 * m_iAtkValue (PlayerAtk, TargetAtk); SetTargetSuffer or SetPlayerSuffer applies it later, and
 * AtkEnd, SufferAtkEnd and Update's check of the phase flags restart the gauges. Talents are read
 * from m_PlayerTalentList by fixed index, and combat constants from parameter tables 8 and 5.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UIBattle : UILayer
    {
        /// <summary>
        /// Root object of the whole battle layer. Show and a nonzero SetEquipData turn it on;
        /// BattleEndReSet and the exit path of PlayerItemIconOnClick turn it off.
        /// </summary>
        private Control m_Group;
        /// <summary>
        /// Spine animators of the two fighters. SetBattleHead swaps their skeleton data, the hit
        /// code tints their material, and Update fades the loser's skeleton alpha at the end.
        /// </summary>
        private SkeletonAnimator m_PSkeletonAnimator;
        private SkeletonAnimator m_TSkeletonAnimator;
        /// <summary>
        /// Voice sources for the two characters, passed to PlayCharacterVoide for attack,
        /// restraint, dodge, violent and end lines.
        /// </summary>
        private AudioSource m_PlayerSource;
        private AudioSource m_TargetSource;
        /// <summary>
        /// Per-fighter animation drivers. This class sets and reads their m_bHit and m_bMissAni
        /// flags and asks them to play attack, self-hit, skill, hit, heal and debuff effects.
        /// </summary>
        private PlayerBattleControl m_PlayerBattleControl;
        private TargetBattleControl m_TargetBattleControl;
        private BattleUseData m_PlayerUseData; //我方使用戰鬥數據
        private BattleUseData m_TargetUseData; //對方使用戰鬥數據
        /// <summary>
        /// Combat constants from parameter table 8. Index 0 weighs hit against dodge; 1 to 3 turn
        /// defense into a capped damage cut; 4 is the number of rounds that adds one step to an
        /// enemy wugong's cost and damage. Index 5 is the max-HP fraction lost under debuff 1, 6
        /// the stop time after debuff 2, 7 the self-hit chance under debuff 4, 8 the max-MP
        /// fraction drained under debuff 5, and 9 the debuff length.
        /// </summary>
        private ParameterDataNode m_ParameterDataNode;
        /// <summary>
        /// Values from parameter table 5 used by the color rules. Index 0 multiplies damage for
        /// restraint 1, 1 is the gauge bonus for restraint 3, 2 scales the next damage after
        /// restraint 2, and 3 scales the MP drained by restraint 4.
        /// </summary>
        private ParameterDataNode m_ParameterWugongColor;
        /// <summary>
        /// The five equipped wugong IDs, one per slot, with 0 for an empty slot. Show points this
        /// field at PlayerStatus's own list, so both names refer to the same list object.
        /// </summary>
        private List<int> m_EquipWugong;
        /// <summary>
        /// Setup of the current battle: target id, next battle, win and lose talks, and reward id.
        /// It is either loaded from Game.BattleData or built in Show for the replay id 99999.
        /// </summary>
        private BattleDataNode m_BattleDataNode;
        /// <summary>
        /// One entry per row of Game.TalentData, in the same order; the list index is the talent id
        /// minus 1. StartCheckTalent refills m_bHave each battle, and m_iValue holds per-battle
        /// values or one-shot counters for a few talents.
        /// </summary>
        private List<PlayerTalentNode> m_PlayerTalentList;
        private int m_iTotalHurt; //傷害數
        private int m_iTotalAtkValue; //傷對方數
        /// <summary>
        /// Position in PlayerStatus.m_LastBattleIDList for the 99999 replay chain. It runs from 0
        /// to 4 and is kept between battles until Show wraps it or ClearLastBattleIndex resets it.
        /// </summary>
        private int m_iLastBattleIndex;
        /// <summary>
        /// Lowers the target's chance of another plain attack. RandomTargetAtk adds 10 for each
        /// plain attack and sets it back to 0 on a wugong roll.
        /// </summary>
        private int m_iSkillCorrection;
        private float m_fPlayerSpeed; //玩家速度
        /// <summary>
        /// The enemy's healing wugong (use type 1) when one is unlocked, else null. It is kept
        /// apart from m_TargetSkillList so RandomTargetAtk only picks it when the target's HP is
        /// low.
        /// </summary>
        private SkillUseNode m_TargetRestoreHpSkill;
        private NpcDataNode m_NpcDataNode;
        /// <summary>
        /// Enemy damage wugong unlocked for the current round. CheckTargetSkill has already raised
        /// their MP and damage by the round count.
        /// </summary>
        private List<SkillUseNode> m_TargetSkillList;
        /// <summary>
        /// Positions of the opening banners. On the way in, the left and right images tween from
        /// Start to End; on the way out, from End to Out.
        /// </summary>
        private Vector3 m_LeftStartPos = new Vector3(-618f, -1149f, 0f);
        private Vector3 m_LeftEndPos = new Vector3(-83f, 80f, 0f);
        private Vector3 m_RightStartPos = new Vector3(594f, 1125f, 0f);
        private Vector3 m_RightEndPos = new Vector3(63f, 14f, 0f);
        private Vector3 m_LeftOutPos = new Vector3(542f, 1555f, 0f);
        private Vector3 m_RightOutPos = new Vector3(-441f, -1148f, 0f);
        private Control m_StartGroup;
        private Control m_LeftImage;
        private Control m_RightImage;
        private TweenPosition m_UpBase_TweenPosition;
        private TweenPosition m_BottomBase_TweenPosition;
        private TweenPosition m_LeftImage_TweenPosition;
        private TweenPosition m_RightImage_TweenPosition;
        /// <summary>
        /// False while the opening banners slide in; true once StartWordPlayend has queued the
        /// slide-out. StartBasePlayEnd reads it to tell the two phases of the opening apart.
        /// </summary>
        private bool m_bOut;
        /// <summary>
        /// Set by StartFight. When m_fWaitTime passes, Update plays the frame and fighter tweens.
        /// </summary>
        private bool m_bStartWait = false;
        /// <summary>
        /// Set by StartWordPlayend. When m_fWaitTime passes, Update sends the banners out. Both
        /// waits share m_fWaitTime, and they never overlap.
        /// </summary>
        private bool m_bWait = false;
        private float m_fWaitTime;
        private Control m_ExplanationGroup;
        private Control m_HideGroup;
        private Control m_TragetStatusGropu;
        private Control m_LabelHp;
        private Control m_LabelMp;
        private Control m_LabelAtk;
        private Control m_LabelDef;
        private Control m_LabelSpeed;
        private Control m_LabelViolentP;
        private Control m_LabelViolentM;
        private Control m_LabelDodg;
        private Control m_LabelHit;
        private Control m_WugongEffectTooltip;
        private Control m_LabelWugongEffect;
        private Control m_PlayerItemIcon;
        private Control m_TargetItemIcon;
        private Control m_PlayerWugongEffect;
        private Control m_TargetWugongEffect;
        private Control m_ExplanationBase;
        private Control m_LabelTooltip;
        private Control m_LabelItemName;
        private Control m_ItemTooltipGroup;
        private Control m_WugongTooltip;
        private Control m_LabelWugongName;
        private Control m_LabelAttributes;
        private Control m_LabelWugongMp;
        private Control m_WugongTooltipBackgroud;
        /// <summary>
        /// Per-slot controls indexed 0 to 4 by each object's ImageIndex or LabelIndex. Awake
        /// pre-sizes these lists.
        /// </summary>
        private List<Control> m_WugongColor;
        private List<Control> m_WugongBtnList;
        private List<Control> m_LabelResistance;
        private List<Control> m_WugongMask;
        /// <summary>
        /// Gauge level each slot needs before its wugong unlocks, computed as energy / 100 (energy
        /// 60 gives 0.6). A value of 0 marks an empty slot, which FixedUpdate skips.
        /// </summary>
        private float[] m_UseTime = new float[5];
        /// <summary>
        /// True once a slot's wugong has unlocked for the current gauge. PlayerUseWugong refuses a
        /// slot that is still false, and ReSetSkillGather clears every slot.
        /// </summary>
        private bool[] m_ShowWuGongColor = new bool[5];
        private Control m_BattleGroup;
        private Control m_BtnStrategy;
        private Control m_BattleBtnGroup;
        private Control m_PlayerHead;
        private Control m_TargetHead;
        private Control m_AtkBtn;
        private Control m_BtnExplanation;
        private Control m_BtnExplanationClose;
        private Control m_LabelPrompt;
        private Control m_PlayerAtkAfterimage;
        private Control m_TargetAtkAfterimage;
        private Control m_PlayerDeBuffIcon;
        private Control m_TargetDeBuffIcon;
        private Control m_BtnAutomatic;
        private UISprite m_AccumulationBar; //我方進度條
        private UISlider m_AccumulationSlider;
        private UISprite m_TargetAccumulationBar; //對方進度條
        private UISlider m_TargetAccumulationSlider;
        private UISprite m_PlayerHpBar;
        private UISprite m_PlayerMpBar;
        private UISprite m_TargetMpBar;
        private UISprite m_TargetHpBar;
        private UISprite m_AtkBtnSprite;
        private UISlider m_TargetAtkBar;
        private UITexture m_PlayerItem_UITexture; //玩家物品圖片貼圖

        private int m_iAtkValue; //攻擊值
        /// <summary>
        /// The target's next action: 0 plain attack, 1 healing wugong, 2 damage wugong.
        /// RandomTargetAtk chooses it ahead of time, TargetAtk drops it to 0 when MP is short, and
        /// AtkEnd resets it.
        /// </summary>
        private int m_iTragetAtkType;
        /// <summary>
        /// Index into m_TargetSkillList of the damage wugong chosen for action type 2.
        /// </summary>
        private int m_iTargetAtkIndex;
        /// <summary>
        /// Slot of the wugong the player is about to use or used last. Attach effect 7 reads it,
        /// and so does auto mode in Update.
        /// </summary>
        private int m_iPlayerSkillIndex;
        /// <summary>
        /// Restraint code (1 to 4) set by the color rules while damage is computed. It is consumed
        /// when the hit lands to choose the popup image and voice; 0 means none.
        /// </summary>
        private int m_iPlayerAtkRestraint;
        private int m_iTargetAtkRestraint;
        /// <summary>
        /// Which side lost: 0 the player, 1 the target. It picks the skeleton that fades out and
        /// the end panel that BattleEnd shows.
        /// </summary>
        private int m_iLoseIndex;
        /// <summary>
        /// Seconds between repeated ticks of an accessory or lasting item, from parameter table 10,
        /// index 1.
        /// </summary>
        private float m_fSpacingTime;
        /// <summary>
        /// How long a lasting item keeps ticking after use, from parameter table 10, index 0.
        /// </summary>
        private float m_fItemTime;
        private float m_fAtkBarValue; //我方行動條
        /// <summary>
        /// Gauge level the target needs for its chosen action: 0.3 for a plain attack, or the
        /// wugong's energy / 100.
        /// </summary>
        private float m_fTargetAtkValue;
        /// <summary>
        /// Target gauge. FixedUpdate fills it, with no cap, and sets it back to 0 when TargetAtk
        /// fires.
        /// </summary>
        private float m_fTargetAtkBarValue;
        /// <summary>
        /// Next Time.time for the periodic HP gift of talent index 19; the field below does the
        /// same for MP and talent index 18.
        /// </summary>
        private float m_fTalentHpTime;
        private float m_fTalentMpTime;
        /// <summary>
        /// Overall gauge rate: 0.7 in manual mode and 1.4 in auto mode, so auto mode fills both
        /// gauges twice as fast.
        /// </summary>
        private float m_fSpeed;
        /// <summary>
        /// While true, FixedUpdate fills the gauges and Update reads battle input. It is false
        /// during the opening, while an action plays and after the end.
        /// </summary>
        private bool m_bGather;
        /// <summary>
        /// Whether the attack being resolved was a violent hit. Both sides share it, and the end of
        /// AtkEnd clears it.
        /// </summary>
        private bool m_bViolent;
        /// <summary>
        /// Set when either side's HP reaches 0. TargetAtk then returns at once and ReStartGather
        /// will not restart the gauges; the revive talent can clear it again.
        /// </summary>
        private bool m_bEnd;
        /// <summary>
        /// Enables the lasting item and accessory ticks in Update. StartBattle sets it, and any HP
        /// reaching 0 clears it.
        /// </summary>
        private bool m_bReStore;
        private bool m_bWildBattle = false;
        /// <summary>
        /// True from the start of an attack until Update finds the four phase flags below all
        /// clear. While it is set, new attacks are blocked, including the target's.
        /// </summary>
        private bool m_bAtking = false;
        /// <summary>
        /// Phase flags of the running attack. The AtkSelf flags mark a self-hit under debuff 4, the
        /// Atk flags an attack animation in progress, and the SufferAtk flags a hit reaction in
        /// progress. AtkEnd and SufferAtkEnd clear them.
        /// </summary>
        private bool m_bPlayerAtkSelf;
        private bool m_bPlayerAtk;
        private bool m_bTargetSufferAtk;
        private bool m_bTargetAtkSelf;
        private bool m_bTargetAtk;
        private bool m_bPlayerSufferAtk;
        /// <summary>
        /// True once the player gauge has passed 0.3 and the attack button is live.
        /// ReSetSkillGather clears it.
        /// </summary>
        private bool m_bAtkBtnShow;
        /// <summary>
        /// Starts the end fade in Update. It is set when one side dies.
        /// </summary>
        private bool m_bBattleImageOut;
        private TweenPosition m_LabelPrompt_TweenPosition;
        private TweenAlpha m_LabelPrompt_TweenAlpha;
        private BoxCollider m_AtkBtn_BoxCollider;
        /// <summary>
        /// The player wugong used by the current or queued action; null means a plain attack. Auto
        /// mode fills it ahead of time in PlayerStrategyAtk, and AtkEnd clears it.
        /// </summary>
        private WuGongNode m_WuGongNode;
        /// <summary>
        /// Table row of the target's current wugong, or null for a plain attack. AtkEnd clears it;
        /// SetPlayerSuffer checks it to tell a plain attack from a wugong.
        /// </summary>
        private KofuDataNode m_KofuDataNode;

        /// <summary>
        /// 0 manual, 1 auto. The value is also written to PlayerStatus, so it carries over to the
        /// next battle.
        /// </summary>
        private int m_iBattleType;
        /// <summary>
        /// Auto strategy in use, from 0 to 5. m_iSelectStrategy holds the choice being browsed in
        /// the strategy panel until OK applies it.
        /// </summary>
        private int m_iBattleStrategy;
        private int m_iSelectStrategy;
        private Control m_StrategyGroup;
        private Control m_BtnStrategyClose;
        private List<Control> m_StrategyIconList;
        private Transform m_StrategySelectBox;
        private Control m_BtnStrategyOk;
        private Control m_LabelStrategy;
        private UILabel m_LabelStrategyOk;
        /// <summary>
        /// Auto mode's pick. True means use the wugong in slot m_iPlayerSkillIndex once it unlocks;
        /// false means make a plain attack once the button opens.
        /// </summary>
        private bool m_bSkill;
        /// <summary>
        /// Slots holding damage wugong. m_ReturnHpList holds the slots of healing wugong (use type
        /// 1).
        /// </summary>
        private List<int> m_WugongIndexList;
        private List<int> m_ReturnHpList;
        private List<WugongSortNode> m_WugongHurtList;//傷害
        private List<WugongSortNode> m_WugongEnergyList;//氣消耗量
        /// <summary>
        /// Cursor that auto strategies 0 to 2 move through their slot order. Show and a strategy
        /// change reset it.
        /// </summary>
        private int m_iUseIndex;
        /// <summary>
        /// Step counter of strategy 3, cycling from 0 to 3; only step 0 tries a healing wugong.
        /// </summary>
        private int m_iAtkWugongCount;
        private Control m_RestraintImage;
        private TweenScale m_RestraintImage_TweenScale;
        private TweenAlpha m_RestraintImage_TweenAlpha;

        private Control m_PlayerViolentWord;
        private Control m_PlayerViolentLight;
        private TweenScale m_PViolentWord_TweenScale;
        private TweenPosition m_PViolentWord_TweenPosition;
        private TweenAlpha m_PViolentWord_TweenAlpha;
        private TweenScale m_PViolentLight_TweenScale;
        private TweenPosition m_PViolentLight_TweenPosition;
        private TweenAlpha m_PViolentLight_TweenAlpha;
        /// <summary>
        /// Number of pieces a hit's damage number is split into, taken from the effect's
        /// m_iDamageTime. m_iShowIndex is the piece on screen and m_iOutAmount counts the pieces
        /// that have faded out.
        /// </summary>
        private int m_iShowAmount;
        private int m_iShowIndex;
        private int m_iOutAmount;
        /// <summary>
        /// Marks that a violent word is shrinking away, so WordOutEnd and TargetWordOutEnd run
        /// their reset only then.
        /// </summary>
        private bool m_bOutScale;
        /// <summary>
        /// Flags that hold the last piece of a violent number for 0.4 s before Update shrinks it
        /// away.
        /// </summary>
        private bool m_bShowValue;
        private bool m_bShowTargetValue;
        /// <summary>
        /// Violent flag of the number sequence now on screen.
        /// </summary>
        private bool m_bPWordViolent;
        /// <summary>
        /// Busy flag of the main damage number. Both sides share it, so a new number is skipped
        /// while any sequence runs.
        /// </summary>
        private bool m_bShowPValue;
        /// <summary>
        /// Three number labels per side, one per piece. Awake creates the nodes, and AssignControl
        /// fills in their label and tweens.
        /// </summary>
        private List<LabelValueNode> m_PlayerHurtValueList;
        private List<Control> m_LabelPlayerValuePosList;
        private List<TweenPosition> m_LabelPlayerValuePos_TweenPositionList;
        private List<TweenAlpha> m_LabelPlayerValuePos_TweenAlpha;
        /// <summary>
        /// Three slots per side for secondary numbers such as heals, MP changes and side damage. A
        /// slot is free when its position object is inactive.
        /// </summary>
        private List<Control> m_LabelPOtherValuePos;
        private List<LabelValueNode> m_LabelPOtherValue;
        /// <summary>
        /// Time.time at which a held violent number begins to shrink.
        /// </summary>
        private float m_ShowWaitTime;

        private Control m_TargetViolentWord;
        private Control m_TargetViolentLight;
        private TweenScale m_TViolentWord_TweenScale;
        private TweenPosition m_TViolentWord_TweenPosition;
        private TweenAlpha m_TViolentWord_TweenAlpha;
        private TweenScale m_TViolentLight_TweenScale;
        private TweenPosition m_TViolentLight_TweenPosition;
        private TweenAlpha m_TViolentLight_TweenAlpha;
        private List<LabelValueNode> m_TargetHurtValueList;
        private List<Control> m_LabelTargetValuePosList;
        private List<TweenPosition> m_LabelTargetValuePos_TweenPositionList;
        private List<TweenAlpha> m_LabelTargetValuePos_TweenAlpha;
        private List<Control> m_LabelTOtherValuePos;
        private List<LabelValueNode> m_LabelTOtherValue;
        private float m_ShowTargetWaitTime;

        /// <summary>
        /// True for 0.45 s after a player-side secondary number is queued. Any further number
        /// queued in that window waits 0.5 s.
        /// </summary>
        private bool m_bWaitOtherValue;
        private float m_fPlayerWordTime;

        /// <summary>
        /// Bitmap fonts for secondary numbers: type 0 red, 1 blue, 2 green, 3 yellow.
        /// </summary>
        public UIFont m_BattleRed;
        public UIFont m_BattleBlue;
        public UIFont m_BattleGreen;
        public UIFont m_BattelYellow;

        private Control m_WinIcon;
        private Control m_LoseIcon;
        private Control m_EndGroupBase;
        private Control m_EndGroup;
        private Control m_WinGroup;
        private Control m_LoseGroup;
        private TweenAlpha m_EndBase_TweenAlpha;
        private TweenPosition m_WinIcon_TweenPosition;
        private TweenPosition m_WinBase_TweenPosition;
        /// <summary>
        /// Rows of the win panel. Row 0 is the base reward that every win gives; rows 1 and 2 show
        /// the battle's own reward list.
        /// </summary>
        private List<Control> m_RewardBaseList;
        /// <summary>
        /// Filled in the order AssignControl meets the RewardBase objects, not by their ImageIndex.
        /// </summary>
        private List<TweenPosition> m_RewardBase_TweenPositionList;
        private List<Control> m_RewardIcon;
        private List<Control> m_LabelRewardName;
        private List<Control> m_LabelRewardAmount;

        private TweenPosition m_LoseIcon_TweenPosition;
        private TweenPosition m_LoseBase_TweenPosition;
        private TweenPosition m_LoseRewardBase_TweenPosition;
        private Control m_LoseRewardIcon;
        private Control m_LabelLoseRewardName;
        private Control m_LabelLoseRewardAmount;
        /// <summary>
        /// Number of reward rows shown. PlayRewardTweenEnd waits for the row with this count to
        /// finish.
        /// </summary>
        private int m_iRewardAmount;
        /// <summary>
        /// Lets the end panel be clicked away. It is set 0.5 s after the last reward tween, through
        /// m_bWin and m_fShowWinTime.
        /// </summary>
        private bool m_bClose;
        private bool m_bWin;
        private float m_fShowWinTime;

        public UIBattle()
        { }

        /// <summary>
        /// Creates every list and pre-sizes the indexed ones, because AssignControl writes into
        /// them by the index on each object (ImageIndex or LabelIndex) rather than adding. The
        /// sizes are 5 wugong slots and resistances, 3 reward rows, 3 number labels per side and 6
        /// strategy icons; an index outside these sizes throws.
        /// </summary>
        protected override void Awake()
        {
            m_PlayerTalentList = new List<PlayerTalentNode>();
            m_WugongColor = new List<Control>();
            m_WugongMask = new List<Control>();
            m_WugongBtnList = new List<Control>();
            m_LabelResistance = new List<Control>();
            m_EquipWugong = new List<int>();
            m_TargetSkillList = new List<SkillUseNode>();
            m_RewardBaseList = new List<Control>();
            m_RewardIcon = new List<Control>();
            m_LabelRewardName = new List<Control>();
            m_LabelRewardAmount = new List<Control>();
            m_RewardBase_TweenPositionList = new List<TweenPosition>();
            m_PlayerHurtValueList = new List<LabelValueNode>();
            m_LabelPlayerValuePosList = new List<Control>();
            m_LabelPlayerValuePos_TweenPositionList = new List<TweenPosition>();
            m_LabelPlayerValuePos_TweenAlpha = new List<TweenAlpha>();
            m_LabelPOtherValuePos = new List<Control>();
            m_LabelPOtherValue = new List<LabelValueNode>();
            m_TargetHurtValueList = new List<LabelValueNode>();
            m_LabelTargetValuePosList = new List<Control>();
            m_LabelTargetValuePos_TweenPositionList = new List<TweenPosition>();
            m_LabelTargetValuePos_TweenAlpha = new List<TweenAlpha>();
            m_LabelTOtherValuePos = new List<Control>();
            m_LabelTOtherValue = new List<LabelValueNode>();
            m_StrategyIconList = new List<Control>();
            m_WugongIndexList = new List<int>();
            m_ReturnHpList = new List<int>();
            m_WugongHurtList = new List<WugongSortNode>();
            m_WugongEnergyList = new List<WugongSortNode>();

            for (int i = 0; i < 5; i++)
            {
                m_WugongColor.Add(null);
                m_WugongMask.Add(null);
                m_WugongBtnList.Add(null);
            }
            for (int i = 0; i < 5; i++)
            {
                m_LabelResistance.Add(null);
            }
            for (int i = 0; i < 3; i++)
            {
                m_RewardBaseList.Add(null);
                m_RewardIcon.Add(null);
                m_LabelRewardName.Add(null);
                m_LabelRewardAmount.Add(null);
            }
            for (int i = 0; i < 3; i++)
            {
                // Real nodes rather than nulls, because AssignControl sets fields on the node
                // already stored at that index.
                m_PlayerHurtValueList.Add(new LabelValueNode());
                m_LabelPlayerValuePosList.Add(null);
                m_LabelPlayerValuePos_TweenPositionList.Add(null);
                m_LabelPlayerValuePos_TweenAlpha.Add(null);
                m_LabelPOtherValuePos.Add(null);
                m_LabelPOtherValue.Add(new LabelValueNode());
                m_TargetHurtValueList.Add(new LabelValueNode());
                m_LabelTargetValuePosList.Add(null);
                m_LabelTargetValuePos_TweenPositionList.Add(null);
                m_LabelTargetValuePos_TweenAlpha.Add(null);
                m_LabelTOtherValuePos.Add(null);
                m_LabelTOtherValue.Add(new LabelValueNode());
            }
            for (int i = 0; i < 6; i++)
            {
                m_StrategyIconList.Add(null);
            }
            base.Awake();
        }

        /// <summary>
        /// Reads the tables once per object. It takes node 8 (combat constants), node 5 (color-rule
        /// values) and node 10 (item timing). It also builds one talent entry per talent row with
        /// m_bHave false; StartCheckTalent marks the owned talents at each battle.
        /// </summary>
        private void Start()
        {
            m_ParameterDataNode = Game.ParameterData.GetParameterDataNode(8);
            m_ParameterWugongColor = Game.ParameterData.GetParameterDataNode(5);
            m_iLastBattleIndex = 0;

            ParameterDataNode _ParameterDataNode = Game.ParameterData.GetParameterDataNode(10);
            // In table 10, index 1 is the tick spacing and index 0 the length of a lasting item.
            m_fSpacingTime = _ParameterDataNode.m_ParameterList[1];
            m_fItemTime = _ParameterDataNode.m_ParameterList[0];

            for (int i = 0; i < Game.TalentData.m_TalentDataNodeList.Count; i++)
            {
                PlayerTalentNode _PlayerTalentNode = new PlayerTalentNode();
                _PlayerTalentNode.m_bHave = false;
                _PlayerTalentNode.m_fValue1 = Game.TalentData.m_TalentDataNodeList[i].m_fValue1;
                _PlayerTalentNode.m_fValue2 = Game.TalentData.m_TalentDataNodeList[i].m_fValue2;
                _PlayerTalentNode.m_iValue = 0;
                m_PlayerTalentList.Add(_PlayerTalentNode);
            }
        }

        /// <summary>
        /// Handles one child object by its name: it stores the control or its components and hooks
        /// the click, press and hover handlers. Names that repeat, such as WugongBtn,
        /// LabelPlayerValue or StrategyIcon, carry an ImageIndex or LabelIndex component that picks
        /// the slot in a list pre-sized by Awake.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "PlayerImage":
                    m_PlayerBattleControl = sender.GetComponent<PlayerBattleControl>();
                    m_PSkeletonAnimator = sender.GetComponent<SkeletonAnimator>();
                    m_PlayerSource = sender.GetComponent<AudioSource>();
                    break;
                case "TargetImage":
                    m_TargetBattleControl = sender.GetComponent<TargetBattleControl>();
                    m_TSkeletonAnimator = sender.GetComponent<SkeletonAnimator>();
                    m_TargetSource = sender.GetComponent<AudioSource>();
                    break;
                case "PlayerAtkAfterimage":
                    m_PlayerAtkAfterimage = sender;
                    break;
                case "TargetAtkAfterimage":
                    m_TargetAtkAfterimage = sender;
                    break;
                case "StartGroup":
                    m_StartGroup = sender;
                    break;
                case "UpBase":
                    m_UpBase_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "BottomBase":
                    m_BottomBase_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "LeftImage":
                    m_LeftImage = sender;
                    m_LeftImage_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "RightImage":
                    m_RightImage = sender;
                    m_RightImage_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "ExplanationGroup":
                    m_ExplanationGroup = sender;
                    break;
                case "HideGroup":
                    m_HideGroup = sender;
                    break;
                case "WugongColor":
                    Control _Control = sender;
                    // The slot comes from the object's ImageIndex; a duplicate index overwrites
                    // the earlier control.
                    m_WugongColor[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "WugongMask":
                    _Control = sender;
                    m_WugongMask[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "WugongBtn":
                    _Control = sender;
                    _Control.OnClick += WugongBtnOnClick;
                    _Control.OnHover += WugongBtnOnHover;
                    m_WugongBtnList[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "TragetStatusGropu":
                    m_TragetStatusGropu = sender;
                    break;
                case "LabelHp":
                    m_LabelHp = sender;
                    break;
                case "LabelMp":
                    m_LabelMp = sender;
                    break;
                case "LabelAtk":
                    m_LabelAtk = sender;
                    break;
                case "LabelDef":
                    m_LabelDef = sender;
                    break;
                case "LabelSpeed":
                    m_LabelSpeed = sender;
                    break;
                case "LabelViolentP":
                    m_LabelViolentP = sender;
                    break;
                case "LabelViolentM":
                    m_LabelViolentM = sender;
                    break;
                case "LabelDodg":
                    m_LabelDodg = sender;
                    break;
                case "LabelHit":
                    m_LabelHit = sender;
                    break;
                case "LabelResistance":
                    _Control = sender;
                    m_LabelResistance[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "WugongEffectTooltip":
                    m_WugongEffectTooltip = sender;
                    break;
                case "LabelWugongEffect":
                    m_LabelWugongEffect = sender;
                    break;

                case "TargetItemIcon":
                    m_TargetItemIcon = sender;
                    m_TargetItemIcon.OnHover += TargetItemIconOnHover;
                    break;
                case "PlayerItemIcon":
                    m_PlayerItemIcon = sender;
                    m_PlayerItemIcon.OnHover += PlayerItemIconOnHover;
                    m_PlayerItemIcon.OnClick += PlayerItemIconOnClick;
                    m_PlayerItem_UITexture = sender.GetComponent<UITexture>();
                    break;
                case "PlayerWugongEffect":
                    m_PlayerWugongEffect = sender;
                    break;
                case "TargetWugongEffect":
                    m_TargetWugongEffect = sender;
                    break;
                case "ExplanationBase":
                    m_ExplanationBase = sender;
                    break;
                case "PlayerWugongEffectBox":
                    _Control = sender;
                    _Control.OnHover += PlayerWugongEffectBoxOnHover;
                    break;
                case "TargetWugongEffectBox":
                    _Control = sender;
                    _Control.OnHover += TargetWugongEffectBoxOnHover;
                    break;

                case "LabelTooltip":
                    m_LabelTooltip = sender;
                    break;
                case "LabelItemName":
                    m_LabelItemName = sender;
                    break;
                case "ItemTooltipGroup":
                    m_ItemTooltipGroup = sender;
                    break;
                case "WugongTooltip":
                    m_WugongTooltip = sender;
                    break;
                case "LabelWugongName":
                    m_LabelWugongName = sender;
                    break;
                case "LabelAttributes":
                    m_LabelAttributes = sender;
                    break;
                case "LabelWugongMp":
                    m_LabelWugongMp = sender;
                    break;
                case "WugongTooltipBackgroud":
                    m_WugongTooltipBackgroud = sender;
                    break;

                case "BattleGroup":
                    m_BattleGroup = sender;
                    break;
                case "BattleBtnGroup":
                    m_BattleBtnGroup = sender;
                    break;
                case "AccumulationBar":
                    m_AccumulationBar = sender.GetComponent<UISprite>();
                    m_AccumulationSlider = sender.GetComponent<UISlider>();
                    break;
                case "PlayerHead":
                    m_PlayerHead = sender;
                    break;
                case "TargetAccumulationBar":
                    m_TargetAccumulationBar = sender.GetComponent<UISprite>();
                    m_TargetAccumulationSlider = sender.GetComponent<UISlider>();
                    break;
                case "TargetHead":
                    m_TargetHead = sender;
                    break;

                case "AtkBtn":
                    m_AtkBtn = sender;
                    m_AtkBtnSprite = m_AtkBtn.GetComponent<UISprite>();
                    m_AtkBtn_BoxCollider = m_AtkBtn.GetComponent<BoxCollider>();
                    m_AtkBtn.OnPress += AtkBtnOnPress;
                    break;
                case "BtnExplanation":
                    m_BtnExplanation = sender;
                    m_BtnExplanation.OnPress += BtnExplanationOnPress;
                    break;
                case "BtnExplanationClose":
                    m_BtnExplanationClose = sender;
                    m_BtnExplanationClose.OnPress += BtnExplanationCloseOnPress;
                    break;

                case "LabelPrompt":
                    m_LabelPrompt = sender;
                    m_LabelPrompt_TweenPosition = m_LabelPrompt.GetComponent<TweenPosition>();
                    m_LabelPrompt_TweenAlpha = m_LabelPrompt.GetComponent<TweenAlpha>();
                    break;
                case "PlayerHpBar":
                    m_PlayerHpBar = sender.GetComponent<UISprite>();
                    break;
                case "PlayerMpBar":
                    m_PlayerMpBar = sender.GetComponent<UISprite>();
                    break;
                case "TargetMpBar":
                    m_TargetMpBar = sender.GetComponent<UISprite>();
                    break;
                case "TargetHpBar":
                    m_TargetHpBar = sender.GetComponent<UISprite>();
                    break;
                case "PlayerDeBuffIcon":
                    m_PlayerDeBuffIcon = sender;
                    m_PlayerDeBuffIcon.OnHover += PlayerDeBuffIconOnHover;
                    break;
                case "TargetDeBuffIcon":
                    m_TargetDeBuffIcon = sender;
                    m_TargetDeBuffIcon.OnHover += TargetDeBuffIconOnHover;
                    break;
                case "TargetAtkBar":
                    m_TargetAtkBar = sender.GetComponent<UISlider>();
                    break;
                case "BtnStrategy":
                    m_BtnStrategy = sender;
                    m_BtnStrategy.OnPress += BtnStrategyOnPress;
                    break;
                case "BtnAutomatic":
                    m_BtnAutomatic = sender;
                    m_BtnAutomatic.OnClick += BtnAutomaticOnClick;
                    break;
                case "RestraintImage":
                    m_RestraintImage = sender;
                    m_RestraintImage_TweenScale = sender.GetComponent<TweenScale>();
                    m_RestraintImage_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;

                case "PlayerViolentWord":
                    m_PlayerViolentWord = sender;
                    m_PViolentWord_TweenScale = sender.GetComponent<TweenScale>();
                    m_PViolentWord_TweenPosition = sender.GetComponent<TweenPosition>();
                    m_PViolentWord_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;
                case "PlayerViolentLight":
                    m_PlayerViolentLight = sender;
                    m_PViolentLight_TweenScale = sender.GetComponent<TweenScale>();
                    m_PViolentLight_TweenPosition = sender.GetComponent<TweenPosition>();
                    m_PViolentLight_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;
                // Fills the node that Awake already created for this index; the same control
                // supplies the label and its three tweens.
                case "LabelPlayerValue":
                    _Control = sender;
                    int iValueIndex = _Control.GetComponent<LabelIndex>().m_iIndex;
                    m_PlayerHurtValueList[iValueIndex].m_LabelValue = _Control.GetComponent<UILabel>();
                    m_PlayerHurtValueList[iValueIndex].m_Value_TweenAlpha = _Control.GetComponent<TweenAlpha>();
                    m_PlayerHurtValueList[iValueIndex].m_Value_TweenPosition = _Control.GetComponent<TweenPosition>();
                    m_PlayerHurtValueList[iValueIndex].m_Value_TweenScale = _Control.GetComponent<TweenScale>();
                    break;
                case "LabelPlayerValuePos":
                    _Control = sender;
                    int iPosValueIndex = _Control.GetComponent<ImageIndex>().m_iIndex;
                    m_LabelPlayerValuePosList[iPosValueIndex] = _Control;
                    m_LabelPlayerValuePos_TweenPositionList[iPosValueIndex] = _Control.GetComponent<TweenPosition>();
                    m_LabelPlayerValuePos_TweenAlpha[iPosValueIndex] = _Control.GetComponent<TweenAlpha>();
                    break;
                case "LabelPOtherValuePos":
                    _Control = sender;
                    m_LabelPOtherValuePos[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "LabelPOtherValue":
                    _Control = sender;
                    int iPOtherIndex = _Control.GetComponent<LabelIndex>().m_iIndex;
                    m_LabelPOtherValue[iPOtherIndex].m_LabelValue = _Control.GetComponent<UILabel>();
                    m_LabelPOtherValue[iPOtherIndex].m_Value_TweenAlpha = _Control.GetComponent<TweenAlpha>();
                    m_LabelPOtherValue[iPOtherIndex].m_Value_TweenPosition = _Control.GetComponent<TweenPosition>();
                    m_LabelPOtherValue[iPOtherIndex].m_Value_TweenScale = _Control.GetComponent<TweenScale>();
                    break;

                case "TargetViolentWord":
                    m_TargetViolentWord = sender;
                    m_TViolentWord_TweenScale = sender.GetComponent<TweenScale>();
                    m_TViolentWord_TweenPosition = sender.GetComponent<TweenPosition>();
                    m_TViolentWord_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;
                case "TargetViolentLight":
                    m_TargetViolentLight = sender;
                    m_TViolentLight_TweenScale = sender.GetComponent<TweenScale>();
                    m_TViolentLight_TweenPosition = sender.GetComponent<TweenPosition>();
                    m_TViolentLight_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;
                case "LabelTargetValue":
                    _Control = sender;
                    iValueIndex = _Control.GetComponent<LabelIndex>().m_iIndex;
                    m_TargetHurtValueList[iValueIndex].m_LabelValue = _Control.GetComponent<UILabel>();
                    m_TargetHurtValueList[iValueIndex].m_Value_TweenAlpha = _Control.GetComponent<TweenAlpha>();
                    m_TargetHurtValueList[iValueIndex].m_Value_TweenPosition = _Control.GetComponent<TweenPosition>();
                    m_TargetHurtValueList[iValueIndex].m_Value_TweenScale = _Control.GetComponent<TweenScale>();
                    break;
                case "LabelTargetValuePos":
                    _Control = sender;
                    iPosValueIndex = _Control.GetComponent<ImageIndex>().m_iIndex;
                    m_LabelTargetValuePosList[iPosValueIndex] = _Control;
                    m_LabelTargetValuePos_TweenPositionList[iPosValueIndex] = _Control.GetComponent<TweenPosition>();
                    m_LabelTargetValuePos_TweenAlpha[iPosValueIndex] = _Control.GetComponent<TweenAlpha>();
                    break;
                case "LabelTOtherValuePos":
                    _Control = sender;
                    m_LabelTOtherValuePos[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "LabelTOtherValue":
                    _Control = sender;
                    iPOtherIndex = _Control.GetComponent<LabelIndex>().m_iIndex;
                    m_LabelTOtherValue[iPOtherIndex].m_LabelValue = _Control.GetComponent<UILabel>();
                    m_LabelTOtherValue[iPOtherIndex].m_Value_TweenAlpha = _Control.GetComponent<TweenAlpha>();
                    m_LabelTOtherValue[iPOtherIndex].m_Value_TweenPosition = _Control.GetComponent<TweenPosition>();
                    m_LabelTOtherValue[iPOtherIndex].m_Value_TweenScale = _Control.GetComponent<TweenScale>();
                    break;

                case "StrategyGroup":
                    m_StrategyGroup = sender;
                    break;
                case "BtnStrategyClose":
                    m_BtnStrategyClose = sender;
                    m_BtnStrategyClose.OnPress += BtnStrategyCloseOnPress;
                    break;
                case "StrategyIcon":
                    _Control = sender;
                    _Control.OnClick += StrategyIconOnClick;
                    m_StrategyIconList[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "StrategySelectBox":
                    m_StrategySelectBox = sender;
                    break;
                case "BtnStrategyOk":
                    m_BtnStrategyOk = sender;
                    m_BtnStrategyOk.OnPress += BtnStrategyOkOnPress;
                    break;
                case "LabelStrategy":
                    m_LabelStrategy = sender;
                    break;
                case "LabelStrategyOk":
                    m_LabelStrategyOk = sender.GetComponent<UILabel>();
                    break;

                case "EndGroupBase":
                    m_EndGroupBase = sender;
                    m_EndGroupBase.OnClick += EndGroupBaseOnClick;
                    break;
                case "EndGroup":
                    m_EndGroup = sender;
                    break;
                case "WinGroup":
                    m_WinGroup = sender;
                    break;
                case "LoseGroup":
                    m_LoseGroup = sender;
                    break;
                case "EndBase":
                    m_EndBase_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;
                case "WinIcon":
                    m_WinIcon = sender;
                    m_WinIcon_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "WinBase":
                    m_WinBase_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "RewardBase":
                    _Control = sender;
                    m_RewardBaseList[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    // Appended in the order the objects are met, unlike the other reward lists,
                    // which are indexed.
                    m_RewardBase_TweenPositionList.Add(sender.GetComponent<TweenPosition>());
                    break;
                case "RewardIcon":
                    _Control = sender;
                    m_RewardIcon[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "LabelRewardName":
                    _Control = sender;
                    m_LabelRewardName[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "LabelRewardAmount":
                    _Control = sender;
                    m_LabelRewardAmount[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;

                case "LoseIcon":
                    m_LoseIcon = sender;
                    m_LoseIcon_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "LoseBase":
                    m_LoseBase_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "LoseRewardBase":
                    m_LoseRewardBase_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "LoseRewardIcon":
                    m_LoseRewardIcon = sender;
                    break;
                case "LabelLoseRewardName":
                    m_LabelLoseRewardName = sender;
                    break;
                case "LabelLoseRewardAmount":
                    m_LabelLoseRewardAmount = sender;
                    break;
            }
        }

        /// <summary>
        /// Restarts the 99999 replay chain at its first entry.
        /// </summary>
        public void ClearLastBattleIndex()
        {
            m_iLastBattleIndex = 0;
        }

        /// <summary>
        /// Same as Show, but marks the battle as a wild one so that a win notifies UIMap.
        /// EndGroupBaseOnClick clears the flag.
        /// </summary>
        public void WildBattle(int iID)
        {
            m_bWildBattle = true;
            Show(iID);
        }

        /// <summary>
        /// Entry point for every battle. It switches the music, hides the reward rows, zeroes
        /// counters and flags, picks the battle data and empties both gauges. It then recomputes
        /// talents, builds both fighters, greys the attack button and item, sets the
        /// language-specific sprites and starts the opening. The order matters: StartCheckTalent
        /// runs before SetPlayerData, which reads talent index 43, and ReSetSkillGather clears
        /// m_bAtkBtnShow before SetEquipData reads it.
        /// </summary>
        public void Show(int iID)
        {
            AudioSourceController.Singleton.PlayBgm("Battle");

            for (int i = 0; i < m_RewardBaseList.Count; i++)
            {
                m_RewardBaseList[i].GameObject.SetActive(false);
            }

            m_bGather = false;
            m_iTotalAtkValue = 0;
            m_iTotalHurt = 0;
            // One number piece unless an effect asks for more. The reward count starts at 1 for
            // the base reward row.
            m_iShowAmount = 1;
            m_iShowIndex = 0;
            m_iRewardAmount = 1;
            m_iUseIndex = 0;
            m_iAtkWugongCount = 0;
            m_bEnd = false;
            m_bBattleImageOut = false;
            m_bClose = false;
            m_bWin = false;
            m_EquipWugong = PlayerStatus.m_Instance.m_EquipWugong;

            // Id 99999 replays the stored recent battles in order. Index 4 is the last of five and
            // ends on the win talk; the index goes back to 0, so the trial taken again starts from
            // the first. Earlier indexes chain into 99999 again and move to the next entry.
            if (iID == 99999)
            {
                m_BattleDataNode = new BattleDataNode();
                m_BattleDataNode.m_iTarget = PlayerStatus.m_Instance.m_LastBattleIDList[m_iLastBattleIndex];
                m_BattleDataNode.m_iLoseTalk = 15999;
                if (m_iLastBattleIndex == 4)
                {
                    m_BattleDataNode.m_iWinTalkID = 15070;
                    m_iLastBattleIndex = 0;
                }
                else
                {
                    m_BattleDataNode.m_iNextBattleID = 99999;
                    m_iLastBattleIndex++;
                }
            }
            else
            {
                m_BattleDataNode = Game.BattleData.GetBattleData(iID);
            }

            // Both gauges start empty. The bars and sliders are written here directly, because
            // FixedUpdate does not fill them until m_bGather is set.
            m_Group.GameObject.SetActive(true);
            m_fAtkBarValue = 0;
            m_fTargetAtkBarValue = 0;
            m_iSkillCorrection = 0;
            m_AccumulationBar.fillAmount = m_fAtkBarValue;
            m_AccumulationSlider.value = m_fAtkBarValue;
            m_TargetAccumulationBar.fillAmount = m_fTargetAtkBarValue;
            m_TargetAccumulationSlider.value = m_fTargetAtkBarValue;

            StartCheckTalent();
            ReSetSkillGather();
            SetPlayerData();
            SetTargetData();
            // The attack button stays dead and grey until the gauge opens it in AtkBtnOpen.
            m_AtkBtn_BoxCollider.enabled = false;
            m_AtkBtnSprite.color = new Color(0.43f, 0.43f, 0.43f, 1f);
            m_PlayerItem_UITexture.color = new Color(0.43f, 0.43f, 0.43f, 1f);

            // Any word style other than zh-cn uses the first sprite set, and zh-cn uses the
            // second.
            if (!GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                m_WinIcon.SpriteName = "UIBattleEndImage2";
                m_LoseIcon.SpriteName = "UIBattleEndImage1";
                m_LeftImage.SpriteName = "UIBattleStratImage1";
                m_RightImage.SpriteName = "UIBattleStratImage2";
                m_TargetViolentWord.SpriteName = "UIBattleImage12";
                m_PlayerViolentWord.SpriteName = "UIBattleImage12";
            }
            else
            {
                m_WinIcon.SpriteName = "UIBattleEndImage4";
                m_LoseIcon.SpriteName = "UIBattleEndImage3";
                m_LeftImage.SpriteName = "UIBattleStratImage3";
                m_RightImage.SpriteName = "UIBattleStratImage4";
                m_TargetViolentWord.SpriteName = "UIBattleImage18";
                m_PlayerViolentWord.SpriteName = "UIBattleImage18";
            }

            StartFight();
        }


        /// <summary>
        /// Tutorial hooks. Step 6 shows the enemy's color icon; step 7 opens the effect tooltip
        /// beside it with text 5/201. TeachingClose undoes both and starts the battle, which the
        /// tutorial branch of StartBasePlayEnd held back.
        /// </summary>
        public void TeachingStepCall(int iIndex)
        {
            if (iIndex == 6)
            {
                m_TargetWugongEffect.SpriteName = "UIBattleImage10";
            }
            else if (iIndex == 7)
            {
                m_WugongEffectTooltip.GameObject.SetActive(true);
                m_LabelWugongEffect.Text = Game.StringData.GetWord(5, 201);
                m_WugongEffectTooltip.GameObject.transform.position = new Vector3(m_TargetWugongEffect.GameObject.transform.position.x - 0.18f, m_TargetWugongEffect.GameObject.transform.position.y - 0.07f, 0f);
            }
        }

        public void TeachingClose()
        {
            m_TargetWugongEffect.SpriteName = "UIBattleImage14";
            m_WugongEffectTooltip.GameObject.SetActive(false);
            StartBattle();
        }

        /// <summary>
        /// Masks and locks every slot and closes the attack button, so each slot needs the gauge to
        /// climb past its level again before it reopens.
        /// </summary>
        private void ReSetSkillGather()
        {
            for (int i = 0; i < m_WugongMask.Count; i++)
            {
                m_WugongMask[i].GameObject.SetActive(true);
                m_ShowWuGongColor[i] = false;
            }
            m_bAtkBtnShow = false;
        }

        /// <summary>
        /// Loads the character's Spine data by name into the animator. Clear drops any skeleton
        /// data cached on the asset, so Initialize(true) rebuilds the skeleton from the newly
        /// loaded data.
        /// </summary>
        private void SetBattleHead(SkeletonAnimator _SkeletonAnimator, string strName)
        {
            _SkeletonAnimator.skeletonDataAsset = ResourceManager.LoadCharacter(strName);
            _SkeletonAnimator.skeletonDataAsset.Clear();
            _SkeletonAnimator.Initialize(true);
        }

        /// <summary>
        /// Marks the owned talents and fills the value-based ones. PlayerStatus ids are 1-based, so
        /// id 5 becomes index 4. Index 4 comes from money and is capped at 15, index 9 from the
        /// highest feeling level and capped at fValue2, and index 17 is primed to 1 so its one-time
        /// effect in CheckTalent fires once. Example for index 4: money 2500, fValue1 100 and
        /// fValue2 1 give 25, capped to 15.
        /// </summary>
        private void StartCheckTalent()
        {
            for (int i = 0; i < m_PlayerTalentList.Count; i++)
            {
                m_PlayerTalentList[i].m_bHave = false;
            }
            for (int i = 0; i < PlayerStatus.m_Instance.m_TalentList.Count; i++)
            {
                int iIndex = PlayerStatus.m_Instance.m_TalentList[i] - 1;
                m_PlayerTalentList[iIndex].m_bHave = true;
                if (iIndex == 4)
                {
                    m_PlayerTalentList[iIndex].m_iValue = (int)((PlayerStatus.m_Instance.m_iMoney / m_PlayerTalentList[iIndex].m_fValue1) * m_PlayerTalentList[iIndex].m_fValue2);
                    if (m_PlayerTalentList[iIndex].m_iValue > 15)
                    {
                        m_PlayerTalentList[iIndex].m_iValue = 15;
                    }
                }
                else if (iIndex == 9)
                {
                    int iLv = PlayerStatus.m_Instance.CheckFeelingLvMax();
                    // Example: level 3, fValue1 5 and fValue2 12 give 15, which is more than 12,
                    // so the value is 12.
                    if (iLv * (int)m_PlayerTalentList[iIndex].m_fValue1 > m_PlayerTalentList[iIndex].m_fValue2)
                    {
                        m_PlayerTalentList[iIndex].m_iValue = (int)m_PlayerTalentList[iIndex].m_fValue2;
                    }
                    else
                    {
                        m_PlayerTalentList[iIndex].m_iValue = iLv * (int)m_PlayerTalentList[iIndex].m_fValue1;
                    }
                }
                else if (iIndex == 17)
                {
                    m_PlayerTalentList[iIndex].m_iValue = 1;
                }
            }
        }

        /// <summary>
        /// Flips between manual and auto and saves the choice to PlayerStatus. It applies the
        /// choice with iType 1 so that auto mode picks its first action at once.
        /// </summary>
        private void BtnAutomaticOnClick(GameObject go)
        {
            if (m_iBattleType == 0)
            {
                m_iBattleType = 1;
            }
            else
            {
                m_iBattleType = 0;
            }
            PlayerStatus.m_Instance.m_iBattleType = m_iBattleType;
            CheckBattleType(1);
        }

        /// <summary>
        /// Applies the mode. Manual hides the strategy button, turns the attack collider back on if
        /// the gauge had already opened the button, and sets the rate to 0.7. Auto shows the
        /// strategy button and sets the rate to 1.4. iType 1 also chooses the next auto action;
        /// setup passes 0 because StartBattle makes that choice later.
        /// </summary>
        private void CheckBattleType(int iType)
        {
            if (m_iBattleType == 0)
            {
                m_BtnStrategy.GameObject.SetActive(false);
                m_BtnAutomatic.SpriteName = "UIBattleImage27";
                if (m_bAtkBtnShow)
                {
                    m_AtkBtn_BoxCollider.enabled = true;
                }
                m_fSpeed = 0.7f;
            }
            else
            {
                m_BtnStrategy.GameObject.SetActive(true);
                m_BtnAutomatic.SpriteName = "UIBattleImage28";
                if (iType == 1)
                {
                    PlayerStrategyAtk();
                }
                m_fSpeed = 1.4f;
            }
        }

        /// <summary>
        /// Builds m_PlayerUseData from PlayerStatus through SetEquipData, fills HP and MP, clears
        /// the debuff and color, and loads the head and afterimage. It then walks the five slots:
        /// empty ones are disabled, and the others get an icon, color frame and unlock level and
        /// join the healing or damage lists that auto mode reads. Last, the damage lists are
        /// sorted: m_WugongHurtList by damage from high to low, m_WugongEnergyList by energy from
        /// low to high.
        /// </summary>
        private void SetPlayerData()
        {
            m_iBattleType = PlayerStatus.m_Instance.m_iBattleType;
            m_iBattleStrategy = PlayerStatus.m_Instance.m_iBattleStrategy;
            m_iSelectStrategy = m_iBattleStrategy;
            m_WugongIndexList.Clear();
            m_ReturnHpList.Clear();
            m_WugongHurtList.Clear();
            m_WugongEnergyList.Clear();

            m_PlayerUseData = new BattleUseData();
            m_PlayerUseData.m_iType = 0;
            SetEquipData(0);
            m_PlayerUseData.m_iNowHp = m_PlayerUseData.m_iHp;
            m_PlayerUseData.m_iNowMp = m_PlayerUseData.m_iMp;
            m_PlayerUseData.m_iDeBuff = 0;
            m_PlayerUseData.m_fDebuffTime = 0;
            m_PlayerUseData.m_iWugongEffect = -1;
            m_PlayerWugongEffect.SpriteName = "UIBattleImage14";
            m_fPlayerSpeed = m_PlayerUseData.m_fSpeed;
            SetPlayerHpBar();
            SetPlayerMpBar();
            CheckBattleType(0);

            string strHeadName = PlayerStatus.m_Instance.m_PlayerIconName;
            m_PlayerHead.SpriteName = "UIBattle" + PlayerStatus.m_Instance.m_PlayerIconName;
            SetBattleHead(m_PSkeletonAnimator, strHeadName);
            m_PlayerAtkAfterimage.Texture = ResourceManager.LoadBattleTexture(strHeadName);

            // With talent 3, every wugong unlocks earlier: its level is cut by the talent's
            // fValue1. For example, energy 60 and fValue1 0.2 give 0.48 instead of 0.6.
            bool bYiengAtk = PlayerStatus.m_Instance.CheckTalent(3);
            TalentDataNode _TalentDataNode = null;
            if (bYiengAtk)
            {
                _TalentDataNode = Game.TalentData.GetTalentDataNode(3);
            }

            for (int i = 0; i < m_WugongBtnList.Count; i++)
            {
                if (m_EquipWugong[i] == 0)
                {
                    m_WugongBtnList[i].SpriteName = "UIWugongBase1";
                    m_WugongBtnList[i].GetComponent<BoxCollider>().enabled = false;
                    m_UseTime[i] = 0;
                    m_WugongMask[i].GameObject.SetActive(false);
                    m_WugongColor[i].GameObject.SetActive(false);
                }
                else
                {
                    string strWugongIcon = "UIWugongImage" + m_EquipWugong[i].ToString();
                    m_WugongBtnList[i].SpriteName = strWugongIcon;
                    KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_EquipWugong[i]);
                    WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[i]);
                    m_WugongBtnList[i].GetComponent<BoxCollider>().enabled = true;

                    // Healing wugong (use type 1) stay out of the damage and energy lists, so
                    // strategies 0 to 2 reach them only through strategy 0's slot walk.
                    if (_KofuDataNode.m_iUseType == 1)
                    {
                        m_ReturnHpList.Add(i);
                    }
                    else
                    {
                        m_WugongIndexList.Add(i);

                        WugongSortNode _WugongSortNode = new WugongSortNode();
                        _WugongSortNode.m_iIndex = i;
                        _WugongSortNode.m_fValue = _WuGongNode.m_fHurt;
                        m_WugongHurtList.Add(_WugongSortNode);

                        WugongSortNode _WugongSortNode2 = new WugongSortNode();
                        _WugongSortNode2.m_iIndex = i;
                        _WugongSortNode2.m_fValue = _KofuDataNode.m_iEnergy;
                        m_WugongEnergyList.Add(_WugongSortNode2);
                    }

                    if (bYiengAtk)
                    {
                        float fV = 1 - _TalentDataNode.m_fValue1;
                        m_UseTime[i] = _KofuDataNode.m_iEnergy * fV * 0.01f;
                    }
                    else
                    {
                        m_UseTime[i] = _KofuDataNode.m_iEnergy * 0.01f;
                    }

                    // The frame sprite number is 3 plus the wugong color.
                    m_WugongColor[i].SpriteName = "UIWugongBase" + (3 + _KofuDataNode.m_iKofuColor).ToString();

                    m_WugongMask[i].GameObject.SetActive(true);
                    m_WugongColor[i].GameObject.SetActive(true);
                }
            }

            m_WugongHurtList.Sort(
                delegate (WugongSortNode x, WugongSortNode y)
                {
                    // The compare is negated, so the list is in descending order of damage.
                    return -x.m_fValue.CompareTo(y.m_fValue);
                }
            );

            m_WugongEnergyList.Sort(
                delegate (WugongSortNode x, WugongSortNode y)
                {
                    // Ascending order of energy, so the cheapest wugong comes first.
                    return x.m_fValue.CompareTo(y.m_fValue);
                }
            );
        }

        /// <summary>
        /// Recomputes the player's battle stats from PlayerStatus. HP, MP and attack are flat, and
        /// defense gains Dingli times a factor. Each percent stat is base plus attribute times a
        /// factor from parameter table 4, then times 0.01: violent chance and multiplier, dodge,
        /// hit, speed and five resistances. Example: dodge 5 with charm 10 and factor 0.5 gives (5
        /// + 5) × 0.01 = 0.1. It also reads the equipped accessory. Any nonzero iType also shows
        /// the layer and restarts the gauges.
        /// </summary>
        public void SetEquipData(int iType)
        {
            if (iType != 0)
            {
                m_Group.GameObject.SetActive(true);
                m_bGather = true;
            }
            ParameterDataNode _ParameterDataNode = Game.ParameterData.GetParameterDataNode(4);

            m_PlayerUseData.m_iHp = PlayerStatus.m_Instance.m_iHp;
            m_PlayerUseData.m_iMp = PlayerStatus.m_Instance.m_iMp;
            m_PlayerUseData.m_iAtk = PlayerStatus.m_Instance.m_iAtk;
            // The cast truncates the factor before multiplying, so a factor of 2.5 acts as 2.
            m_PlayerUseData.m_iDef = PlayerStatus.m_Instance.m_iDef
                                                + PlayerStatus.m_Instance.m_iDingli * (int)_ParameterDataNode.m_ParameterList[1];

            m_PlayerUseData.m_fViolentProbability = (PlayerStatus.m_Instance.m_fViolentProbability
                                                                        + (PlayerStatus.m_Instance.m_iCourage * _ParameterDataNode.m_ParameterList[2])) * 0.01f;

            m_PlayerUseData.m_fViolentMagnification = (PlayerStatus.m_Instance.m_fViolentMagnification
                                                                        + (PlayerStatus.m_Instance.m_iCourage * _ParameterDataNode.m_ParameterList[3])) * 0.01f;
            m_PlayerUseData.m_fDodge = (PlayerStatus.m_Instance.m_fDodge
                                                        + (PlayerStatus.m_Instance.m_iCharm * _ParameterDataNode.m_ParameterList[6])) * 0.01f;
            m_PlayerUseData.m_fHit = (PlayerStatus.m_Instance.m_fHit
                                                + (PlayerStatus.m_Instance.m_iCharm * _ParameterDataNode.m_ParameterList[7])) * 0.01f;
            m_PlayerUseData.m_fSpeed = (PlayerStatus.m_Instance.m_fSpeed
                                                + (PlayerStatus.m_Instance.m_iSmart * _ParameterDataNode.m_ParameterList[4])) * 0.01f;

            m_PlayerUseData.m_fResistance1 = (PlayerStatus.m_Instance.m_fResistance1
                                                + (PlayerStatus.m_Instance.m_iDingli * _ParameterDataNode.m_ParameterList[0])) * 0.01f;
            m_PlayerUseData.m_fResistance2 = (PlayerStatus.m_Instance.m_fResistance2
                                                + (PlayerStatus.m_Instance.m_iDingli * _ParameterDataNode.m_ParameterList[0])) * 0.01f;
            m_PlayerUseData.m_fResistance3 = (PlayerStatus.m_Instance.m_fResistance3
                                                + (PlayerStatus.m_Instance.m_iDingli * _ParameterDataNode.m_ParameterList[0])) * 0.01f;
            m_PlayerUseData.m_fResistance4 = (PlayerStatus.m_Instance.m_fResistance4
                                                + (PlayerStatus.m_Instance.m_iDingli * _ParameterDataNode.m_ParameterList[0])) * 0.01f;
            m_PlayerUseData.m_fResistance5 = (PlayerStatus.m_Instance.m_fResistance5
                                                + (PlayerStatus.m_Instance.m_iDingli * _ParameterDataNode.m_ParameterList[0])) * 0.01f;

            // Talent index 43 adds fValue1 per friend to all five resistances, after they were
            // already scaled to fractions.
            if (m_PlayerTalentList[43].m_bHave)
            {
                float fResistanceValue = m_PlayerTalentList[43].m_fValue1 * PlayerStatus.m_Instance.CheckFriend();
                m_PlayerUseData.m_fResistance1 += fResistanceValue;
                m_PlayerUseData.m_fResistance2 += fResistanceValue;
                m_PlayerUseData.m_fResistance3 += fResistanceValue;
                m_PlayerUseData.m_fResistance4 += fResistanceValue;
                m_PlayerUseData.m_fResistance5 += fResistanceValue;
            }

            if (PlayerStatus.m_Instance.m_Accessories != null)
            {
                m_PlayerUseData.m_bHaveMedicine = false;
                m_PlayerUseData.m_bHaveAccessories = false;
                m_PlayerUseData.m_ItemData = PlayerStatus.m_Instance.m_Accessories;

                // A kind 0 accessory is a usable medicine. Other kinds only count if they carry an
                // HP or MP restore flag of 1; those are the ones Update ticks.
                if (PlayerStatus.m_Instance.m_Accessories.m_iKind == 0)
                {
                    m_PlayerUseData.m_bHaveMedicine = true;
                }
                else
                {
                    if (PlayerStatus.m_Instance.m_Accessories.m_iHpRestore == 1 || PlayerStatus.m_Instance.m_Accessories.m_iMpRestore == 1)
                    {
                        m_PlayerUseData.m_bHaveAccessories = true;
                    }
                }

                m_PlayerItemIcon.Texture = ResourceManager.LoadItemTexture(PlayerStatus.m_Instance.m_Accessories.m_iID);

                // Lights the item icon only if the gauge has already opened the attack button.
                if (m_bAtkBtnShow)
                {
                    m_PlayerItem_UITexture.color = Color.white;
                }
            }
            else
            {
                m_PlayerUseData.m_bHaveMedicine = false;
                m_PlayerUseData.m_bHaveAccessories = false;
                m_PlayerUseData.m_ItemData = null;
                m_PlayerItem_UITexture.mainTexture = null;
            }
            m_PlayerItem_UITexture.enabled = false;
            m_PlayerItem_UITexture.enabled = true;
        }

        /// <summary>
        /// Builds m_TargetUseData. It unlocks the enemy wugong, then takes stats from the NPC table
        /// when the target id is above 1000 or the player has no saved status for it, otherwise
        /// from PlayerStatus.GetNpcStatus. Weapon, armor and item add their utility values, and the
        /// info labels are filled. Only after that are the percent stats scaled by 0.01. Last, it
        /// loads the head, afterimage and skeleton named char plus the id, where ids above 1000 are
        /// taken modulo 1000 (1023 gives char23).
        /// </summary>
        private void SetTargetData()
        {
            m_TargetRestoreHpSkill = null;
            m_TargetUseData = new BattleUseData();
            m_TargetUseData.m_iType = 1;
            m_NpcDataNode = Game.NpcData.GetNpcDataNode(m_BattleDataNode.m_iTarget);
            CheckTargetSkill();
            bool bNPCData = false;
            NpcStatusNode _NpcStatusNode = null;
            if (m_BattleDataNode.m_iTarget > 1000)
            {
                bNPCData = true;
            }
            else
            {
                _NpcStatusNode = PlayerStatus.m_Instance.GetNpcStatus(m_BattleDataNode.m_iTarget);
                if (_NpcStatusNode == null)
                {
                    bNPCData = true;
                }
            }
            m_TargetUseData.m_iWugongEffect = -1;
            m_TargetWugongEffect.SpriteName = "UIBattleImage14";

            if (bNPCData)
            {
                m_TargetUseData.m_iHp = m_NpcDataNode.m_iHP;
                m_TargetUseData.m_iMp = m_NpcDataNode.m_iMp;
                m_TargetUseData.m_iAtk = m_NpcDataNode.m_iAtk;
                m_TargetUseData.m_iDef = m_NpcDataNode.m_iDef;
                m_TargetUseData.m_fViolentProbability = m_NpcDataNode.m_fViolentProbability;
                m_TargetUseData.m_fViolentMagnification = m_NpcDataNode.m_fViolentMagnification;
                m_TargetUseData.m_fDodge = m_NpcDataNode.m_fDodge;
                m_TargetUseData.m_fHit = m_NpcDataNode.m_fHit;
                m_TargetUseData.m_fSpeed = m_NpcDataNode.m_fSpeed;
                m_TargetUseData.m_fResistance1 = m_NpcDataNode.m_fResistance1;
                m_TargetUseData.m_fResistance2 = m_NpcDataNode.m_fResistance2;
                m_TargetUseData.m_fResistance3 = m_NpcDataNode.m_fResistance3;
                m_TargetUseData.m_fResistance4 = m_NpcDataNode.m_fResistance4;
                m_TargetUseData.m_fResistance5 = m_NpcDataNode.m_fResistance5;
                // Equipment adds to the raw stats, so percent values add in percent points before
                // the scaling below.
                if (m_NpcDataNode.m_iWeaponry != 0)
                {
                    AddEquipValue(m_NpcDataNode.m_iWeaponry);
                }
                if (m_NpcDataNode.m_iArmor != 0)
                {
                    AddEquipValue(m_NpcDataNode.m_iArmor);
                }
                if (m_NpcDataNode.m_iItem != 0)
                {
                    AddItemValue(m_NpcDataNode.m_iItem);
                    m_TargetItemIcon.GameObject.SetActive(true);
                }
                else
                {
                    m_TargetItemIcon.GameObject.SetActive(false);
                }
            }
            else
            {
                m_TargetUseData.m_iHp = _NpcStatusNode.m_iHp;
                m_TargetUseData.m_iMp = _NpcStatusNode.m_iMp;
                m_TargetUseData.m_iAtk = _NpcStatusNode.m_iAtk;
                m_TargetUseData.m_iDef = _NpcStatusNode.m_iDef;
                m_TargetUseData.m_fViolentProbability = _NpcStatusNode.m_fViolentProbability;
                m_TargetUseData.m_fViolentMagnification = _NpcStatusNode.m_fViolentMagnification;
                m_TargetUseData.m_fDodge = _NpcStatusNode.m_fDodge;
                m_TargetUseData.m_fHit = _NpcStatusNode.m_fHit;
                m_TargetUseData.m_fSpeed = _NpcStatusNode.m_fSpeed;
                m_TargetUseData.m_fResistance1 = _NpcStatusNode.m_fResistance1;
                m_TargetUseData.m_fResistance2 = _NpcStatusNode.m_fResistance2;
                m_TargetUseData.m_fResistance3 = _NpcStatusNode.m_fResistance3;
                m_TargetUseData.m_fResistance4 = _NpcStatusNode.m_fResistance4;
                m_TargetUseData.m_fResistance5 = _NpcStatusNode.m_fResistance5;
                if (_NpcStatusNode.m_iWeaponry != 0)
                {
                    AddEquipValue(_NpcStatusNode.m_iWeaponry);
                }
                if (_NpcStatusNode.m_iArmor != 0)
                {
                    AddEquipValue(_NpcStatusNode.m_iArmor);
                }
                if (_NpcStatusNode.m_iItem != 0)
                {
                    AddItemValue(_NpcStatusNode.m_iItem);
                    m_TargetItemIcon.GameObject.SetActive(true);
                }
                else
                {
                    m_TargetItemIcon.GameObject.SetActive(false);
                }
            }

            // The labels are written before the 0.01 scaling below, so a stored 15 shows as 15.0%
            // while battle math later uses 0.15.
            m_LabelHp.Text = m_TargetUseData.m_iHp.ToString();
            m_LabelMp.Text = m_TargetUseData.m_iMp.ToString();
            m_LabelAtk.Text = m_TargetUseData.m_iAtk.ToString();
            m_LabelDef.Text = m_TargetUseData.m_iDef.ToString();
            m_LabelSpeed.Text = m_TargetUseData.m_fSpeed.ToString("0.0");
            m_LabelViolentP.Text = m_TargetUseData.m_fViolentProbability.ToString("0.0") + "%";
            m_LabelViolentM.Text = m_TargetUseData.m_fViolentMagnification.ToString("0.0") + "%";
            m_LabelDodg.Text = m_TargetUseData.m_fDodge.ToString("0.0") + "%";
            m_LabelHit.Text = m_TargetUseData.m_fHit.ToString("0.0") + "%";
            m_LabelResistance[0].Text = m_TargetUseData.m_fResistance1.ToString("0.0") + "%";
            m_LabelResistance[1].Text = m_TargetUseData.m_fResistance2.ToString("0.0") + "%";
            m_LabelResistance[2].Text = m_TargetUseData.m_fResistance3.ToString("0.0") + "%";
            m_LabelResistance[3].Text = m_TargetUseData.m_fResistance4.ToString("0.0") + "%";
            m_LabelResistance[4].Text = m_TargetUseData.m_fResistance5.ToString("0.0") + "%";

            AudioSourceController.Singleton.PlayCharacterVoide(m_NpcDataNode.m_strBattle);

            m_TargetUseData.m_iDeBuff = 0;
            m_TargetUseData.m_fDebuffTime = 0;
            // The target starts at full HP and MP, and the bars are drawn now.
            m_TargetUseData.m_iNowHp = m_TargetUseData.m_iHp;
            m_TargetUseData.m_iNowMp = m_TargetUseData.m_iMp;
            SetTargetHpBar();
            SetTargetMpBar();
            // From here on these are fractions: chances lie between 0 and 1, and the violent value
            // is a damage multiplier.
            m_TargetUseData.m_fViolentProbability = m_TargetUseData.m_fViolentProbability * 0.01f;
            m_TargetUseData.m_fViolentMagnification = m_TargetUseData.m_fViolentMagnification * 0.01f;
            m_TargetUseData.m_fDodge = m_TargetUseData.m_fDodge * 0.01f;
            m_TargetUseData.m_fHit = m_TargetUseData.m_fHit * 0.01f;
            m_TargetUseData.m_fSpeed = m_TargetUseData.m_fSpeed * 0.01f;
            m_TargetUseData.m_fResistance1 = m_TargetUseData.m_fResistance1 * 0.01f;
            m_TargetUseData.m_fResistance2 = m_TargetUseData.m_fResistance2 * 0.01f;
            m_TargetUseData.m_fResistance3 = m_TargetUseData.m_fResistance3 * 0.01f;
            m_TargetUseData.m_fResistance4 = m_TargetUseData.m_fResistance4 * 0.01f;
            m_TargetUseData.m_fResistance5 = m_TargetUseData.m_fResistance5 * 0.01f;

            int iTextureIndex = 0;
            if (m_BattleDataNode.m_iTarget > 1000)
            {
                iTextureIndex = m_BattleDataNode.m_iTarget % 1000;
            }
            else
            {
                iTextureIndex = m_BattleDataNode.m_iTarget;
            }
            string strHeadName = "char" + iTextureIndex.ToString();
            m_TargetAtkAfterimage.Texture = ResourceManager.LoadBattleTexture(strHeadName);
            m_TargetHead.SpriteName = "UIBattle" + strHeadName;
            SetBattleHead(m_TSkeletonAnimator, strHeadName);
        }

        /// <summary>
        /// Unlocks each enemy wugong whose open round has been reached and scales it by round. The
        /// step count is 1 + floor(round / parameter 4); each step after the first adds
        /// m_fMpConsumeLvAdd MP (truncated after each add) and m_iPromoteHurt percent damage.
        /// Example: round 7 with parameter 4 equal to 3 gives 3 steps, and base hurt 120 with
        /// promote 10 gives (120 + 20) × 0.01 = 1.4 times attack. A later healing wugong replaces
        /// an earlier one.
        /// </summary>
        private void CheckTargetSkill()
        {
            m_TargetRestoreHpSkill = null;
            m_TargetSkillList.Clear();
            for (int i = 0; i < m_NpcDataNode.m_SkillList.Count; i++)
            {
                if (m_NpcDataNode.m_SkillList[i].m_iOpenRound <= PlayerStatus.m_Instance.m_iNowRound)
                {
                    KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_NpcDataNode.m_SkillList[i].m_iSkillID);
                    SkillUseNode _SkillUseNode = new SkillUseNode();
                    _SkillUseNode.m_iID = m_NpcDataNode.m_SkillList[i].m_iSkillID;
                    _SkillUseNode.m_iColor = _KofuDataNode.m_iKofuColor;

                    int iMp = 0;
                    // The division is done in floating point before Floor, because the parameter
                    // list holds floats.
                    int iNumber = 1 + (int)Mathf.Floor((PlayerStatus.m_Instance.m_iNowRound / m_ParameterDataNode.m_ParameterList[4]));
                    for (int j = 0; j < iNumber - 1; j++)
                    {
                        iMp = (int)(iMp + _KofuDataNode.m_fMpConsumeLvAdd);
                    }
                    _SkillUseNode.m_iMp = _KofuDataNode.m_iMpConsume + iMp;
                    _SkillUseNode.m_fHurt = (_KofuDataNode.m_iHurt + ((float)(iNumber - 1) * (float)_KofuDataNode.m_iPromoteHurt)) * 0.01f;

                    if (_KofuDataNode.m_iUseType == 1)
                    {
                        m_TargetRestoreHpSkill = _SkillUseNode;
                    }
                    else
                    {
                        m_TargetSkillList.Add(_SkillUseNode);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each nonzero utility line of the item to the target's raw stats through AddValue.
        /// </summary>
        private void AddEquipValue(int iItemID)
        {
            ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(iItemID);
            for (int i = 0; i < _ItemDataNode.m_UtilityList.Count; i++)
            {
                if (_ItemDataNode.m_UtilityList[i].m_fValue == 0)
                {
                    continue;
                }

                AddValue(_ItemDataNode.m_UtilityList[i].m_iType, _ItemDataNode.m_UtilityList[i].m_fValue);
            }
        }

        /// <summary>
        /// A kind 0 item becomes the target's usable medicine and adds no stats now; any other kind
        /// adds its utility lines at once. Either way it is stored as the target's item, and its
        /// icon is loaded.
        /// </summary>
        private void AddItemValue(int iItemID)
        {
            ItemDataNode _ItemDataNode = Game.ItemData.GetItemDataNode(iItemID);
            if (_ItemDataNode.m_iKind == 0)
            {
                m_TargetUseData.m_bHaveMedicine = true;
            }
            else
            {
                for (int i = 0; i < _ItemDataNode.m_UtilityList.Count; i++)
                {
                    if (_ItemDataNode.m_UtilityList[i].m_fValue == 0)
                    {
                        continue;
                    }

                    AddValue(_ItemDataNode.m_UtilityList[i].m_iType, _ItemDataNode.m_UtilityList[i].m_fValue);
                }
            }
            m_TargetUseData.m_ItemData = _ItemDataNode;
            m_TargetItemIcon.Texture = ResourceManager.LoadItemTexture(_ItemDataNode.m_iID);
        }

        /// <summary>
        /// Maps utility type codes to target stats: 0 HP, 1 MP, 2 attack, 3 defense, 4 violent
        /// chance, 5 violent multiplier, 6 dodge, 7 hit, 8 speed, and 9 to 13 the five resistances.
        /// Codes 0 to 3 are truncated to int; any other code is ignored.
        /// </summary>
        private void AddValue(int iType, float fValue)
        {
            if (iType == 0)
            {
                m_TargetUseData.m_iHp += (int)fValue;
            }
            else if (iType == 1)
            {
                m_TargetUseData.m_iMp += (int)fValue;
            }
            else if (iType == 2)
            {
                m_TargetUseData.m_iAtk += (int)fValue;
            }
            else if (iType == 3)
            {
                m_TargetUseData.m_iDef += (int)fValue;
            }
            else if (iType == 4)
            {
                m_TargetUseData.m_fViolentProbability += fValue;
            }
            else if (iType == 5)
            {
                m_TargetUseData.m_fViolentMagnification += fValue;
            }
            else if (iType == 6)
            {
                m_TargetUseData.m_fDodge += fValue;
            }
            else if (iType == 7)
            {
                m_TargetUseData.m_fHit += fValue;
            }
            else if (iType == 8)
            {
                m_TargetUseData.m_fSpeed += fValue;
            }
            else if (iType == 9)
            {
                m_TargetUseData.m_fResistance1 += fValue;
            }
            else if (iType == 10)
            {
                m_TargetUseData.m_fResistance2 += fValue;
            }
            else if (iType == 11)
            {
                m_TargetUseData.m_fResistance3 += fValue;
            }
            else if (iType == 12)
            {
                m_TargetUseData.m_fResistance4 += fValue;
            }
            else if (iType == 13)
            {
                m_TargetUseData.m_fResistance5 += fValue;
            }
        }

        /// <summary>
        /// Fill is current over max, so 350 of 500 gives 0.7. CheckItemUse later reads these fills
        /// back as percentages, so they must stay current.
        /// </summary>
        public void SetPlayerHpBar()
        {
            float fRange = (float)m_PlayerUseData.m_iNowHp / (float)m_PlayerUseData.m_iHp;
            m_PlayerHpBar.fillAmount = fRange;
        }

        public void SetPlayerMpBar()
        {
            float fRange = (float)m_PlayerUseData.m_iNowMp / (float)m_PlayerUseData.m_iMp;
            m_PlayerMpBar.fillAmount = fRange;
        }

        public void SetTargetHpBar()
        {
            float fRange = (float)m_TargetUseData.m_iNowHp / (float)m_TargetUseData.m_iHp;
            m_TargetHpBar.fillAmount = fRange;
        }

        public void SetTargetMpBar()
        {
            float fRange = (float)m_TargetUseData.m_iNowMp / (float)m_TargetUseData.m_iMp;
            m_TargetMpBar.fillAmount = fRange;
        }

        /// <summary>
        /// Adds HP, clamping at max, and shows the amount passed in as a green secondary number.
        /// </summary>
        private void AddPlayerHp(int iHp)
        {
            m_PlayerUseData.m_iNowHp = m_PlayerUseData.m_iNowHp + iHp > m_PlayerUseData.m_iHp ? m_PlayerUseData.m_iHp : m_PlayerUseData.m_iNowHp + iHp;
            ShowOtherWord(iHp, 2);
            SetPlayerHpBar();
        }

        private void AddPlayerMp(int iMp)
        {
            m_PlayerUseData.m_iNowMp = m_PlayerUseData.m_iNowMp + iMp > m_PlayerUseData.m_iMp ? m_PlayerUseData.m_iMp : m_PlayerUseData.m_iNowMp + iMp;
            // MP gains show in blue.
            ShowOtherWord(iMp, 1);
            SetPlayerMpBar();
        }

        /// <summary>
        /// Target twin of AddPlayerHp; its numbers go through the target's one-second queue.
        /// </summary>
        private void AddTargetHp(int iHp)
        {
            m_TargetUseData.m_iNowHp = m_TargetUseData.m_iNowHp + iHp > m_TargetUseData.m_iHp ? m_TargetUseData.m_iHp : m_TargetUseData.m_iNowHp + iHp;
            ShowTargetOtherWord(iHp, 2);
            SetTargetHpBar();
        }

        private void AddTargetMp(int iMp)
        {
            m_TargetUseData.m_iNowMp = m_TargetUseData.m_iNowMp + iMp > m_TargetUseData.m_iMp ? m_TargetUseData.m_iMp : m_TargetUseData.m_iNowMp + iMp;
            ShowTargetOtherWord(iMp, 1);
            SetTargetMpBar();
        }

        /// <summary>
        /// Subtracts HP, clamping at 0, and adds the full amount to m_iTotalHurt, which feeds the
        /// reward. iType 0 shows it as the main split number, starting from the first piece; other
        /// types show a red secondary number. At 0 HP it ends the battle and stops the item ticks;
        /// the outcome is settled later in SufferAtkEnd, PlayerDieTalentCheck or ReSetHeadColor.
        /// </summary>
        private void LessPlayerHp(int iHp, bool bViolent, int iType)
        {
            m_PlayerUseData.m_iNowHp = m_PlayerUseData.m_iNowHp - iHp <= 0 ? 0 : m_PlayerUseData.m_iNowHp - iHp;
            m_iTotalHurt += iHp;
            if (iType == 0)
            {
                m_iShowIndex = 0;
                ShowPlayerHurtValue(iHp, bViolent);
            }
            else
            {
                ShowOtherWord(iHp, 0);
            }

            SetPlayerHpBar();

            if (m_PlayerUseData.m_iNowHp == 0)
            {
                m_bEnd = true;
                m_bReStore = false;
            }
        }

        /// <summary>
        /// Target twin of LessPlayerHp. The damage dealt goes to m_iTotalAtkValue, which also feeds
        /// the reward.
        /// </summary>
        private void LessTargetHp(int iHp, bool bViolent, int iType)
        {
            m_TargetUseData.m_iNowHp = m_TargetUseData.m_iNowHp - iHp <= 0 ? 0 : m_TargetUseData.m_iNowHp - iHp;
            m_iTotalAtkValue += iHp;

            if (iType == 0)
            {
                m_iShowIndex = 0;
                ShowTargetHurtValue(iHp, bViolent);
            }
            else
            {
                ShowTargetOtherWord(iHp, 0);
            }

            SetTargetHpBar();

            if (m_TargetUseData.m_iNowHp == 0)
            {
                m_bEnd = true;
                m_bReStore = false;
            }
        }

        /// <summary>
        /// Starts the opening. It shows the start group, points both banners at their slide-in path
        /// and rewinds them, and arms a 0.2 s wait, after which Update plays the frame and fighter
        /// tweens.
        /// </summary>
        private void StartFight()
        {
            m_StartGroup.GameObject.SetActive(true);
            m_bOut = false;
            m_bStartWait = true;
            m_fWaitTime = Time.time + 0.2f;
            m_LeftImage_TweenPosition.from = m_LeftStartPos;
            m_LeftImage_TweenPosition.to = m_LeftEndPos;
            m_RightImage_TweenPosition.from = m_RightStartPos;
            m_RightImage_TweenPosition.to = m_RightEndPos;
            m_LeftImage_TweenPosition.ResetToBeginning();
            m_RightImage_TweenPosition.ResetToBeginning();
        }

        /// <summary>
        /// Acts at two points in the opening. With m_bOut false it slides the banners in. With
        /// m_bOut true (set by StartWordPlayend, after which Update sends the banners out) it swaps
        /// to the battle view and begins. The exception is battles 10101 and 10102 when
        /// m_iTurnAmount is 1: there the tutorial opens, and TeachingClose starts the fight
        /// instead.
        /// </summary>
        public void StartBasePlayEnd()
        {
            if (!m_bOut)
            {
                m_LeftImage_TweenPosition.Play(true);
                m_RightImage_TweenPosition.Play(true);
            }
            else
            {
                m_BattleGroup.GameObject.SetActive(true);
                m_ExplanationGroup.GameObject.SetActive(true);
                m_StartGroup.GameObject.SetActive(false);
                m_bOut = false;

                if (m_BattleDataNode.m_iBattleID == 10101 || m_BattleDataNode.m_iBattleID == 10102)
                {
                    if (PlayerStatus.m_Instance.m_iTurnAmount == 1)
                    {
                        Game.UI.Get<UITeaching>().Show(2, 0);
                    }
                    else
                    {
                        StartBattle();
                    }
                }
                else
                {
                    StartBattle();
                }
            }
        }

        /// <summary>
        /// Arms the first round. It picks the target's first action and, in auto mode, the
        /// player's. Accessory ticks start one spacing from now, and the periodic HP (index 19) and
        /// MP (index 18) talents are scheduled. Talent index 17 starts the player gauge full.
        /// Setting m_bGather and m_bReStore last starts FixedUpdate and the item ticks.
        /// </summary>
        private void StartBattle()
        {
            RandomTargetAtk();
            if (m_iBattleType != 0)
            {
                PlayerStrategyAtk();
            }

            if (m_PlayerUseData.m_bHaveAccessories)
            {
                m_PlayerUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
            }
            if (m_TargetUseData.m_bHaveAccessories)
            {
                m_TargetUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
            }
            if (m_PlayerTalentList[19].m_bHave)
            {
                m_fTalentHpTime = Time.time + m_PlayerTalentList[19].m_fValue1;
            }
            if (m_PlayerTalentList[18].m_bHave)
            {
                m_fTalentMpTime = Time.time + m_PlayerTalentList[18].m_fValue1;
            }
            if (m_PlayerTalentList[17].m_bHave)
            {
                m_fAtkBarValue = 1;
            }

            m_bGather = true;
            m_bReStore = true;
        }

        /// <summary>
        /// Acts only once per opening. The first call sets m_bOut, and Update sends the banners out
        /// 0.4 s later.
        /// </summary>
        public void StartWordPlayend()
        {
            if (!m_bOut)
            {
                m_fWaitTime = Time.time + 0.4f;
                m_bWait = true;
                m_bOut = true;
            }
        }

        /// <summary>
        /// Rewinds both tweens before playing, so a repeated prompt animates again from the start.
        /// </summary>
        private void SetPrompt(string strMsg)
        {
            m_LabelPrompt.Text = strMsg;
            m_LabelPrompt.GameObject.SetActive(true);
            m_LabelPrompt_TweenPosition.ResetToBeginning();
            m_LabelPrompt_TweenAlpha.ResetToBeginning();
            m_LabelPrompt_TweenPosition.Play(true);
            m_LabelPrompt_TweenAlpha.Play(true);
        }

        /// <summary>
        /// Auto mode's choice of the next player action, stored in m_bSkill, m_WuGongNode and
        /// m_iPlayerSkillIndex; Update carries it out once the slot unlocks or the button opens.
        /// Strategy 0 walks slots 0 to 4 in turn, 1 walks damage wugong from the cheapest energy,
        /// and 2 from the highest damage. Strategy 3 tries a healing wugong every fourth action, 4
        /// always attacks plainly, and 5 tries a healing wugong one time in four. A wugong the
        /// player cannot pay for becomes a plain attack for that turn, and the cursor still moves
        /// on.
        /// </summary>
        private void PlayerStrategyAtk()
        {
            m_bSkill = true;
            if (m_iBattleStrategy == 0)
            {
                if (m_EquipWugong[m_iUseIndex] == 0)
                {
                    m_bSkill = false;
                    m_WuGongNode = null;
                }
                else
                {
                    WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_iUseIndex]);
                    if (m_PlayerUseData.m_iNowMp < _WuGongNode.m_iMp)
                    {
                        m_bSkill = false;
                        m_WuGongNode = null;
                    }
                    else
                    {
                        m_WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_iUseIndex]);
                        m_bSkill = true;
                        m_iPlayerSkillIndex = m_iUseIndex;
                    }
                }
                // Wraps after slot 4 (4 goes to 0). An empty slot still uses up a turn as a plain
                // attack.
                m_iUseIndex = m_iUseIndex + 1 > 4 ? 0 : m_iUseIndex + 1;

            }
            else if (m_iBattleStrategy == 1)
            {
                if (m_WugongEnergyList.Count == 0)
                {
                    m_bSkill = false;
                    m_WuGongNode = null;
                }
                else
                {
                    WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_WugongEnergyList[m_iUseIndex].m_iIndex]);
                    if (m_PlayerUseData.m_iNowMp < _WuGongNode.m_iMp)
                    {
                        m_bSkill = false;
                        m_WuGongNode = null;
                    }
                    else
                    {
                        m_WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_WugongEnergyList[m_iUseIndex].m_iIndex]);
                        m_bSkill = true;
                        m_iPlayerSkillIndex = m_WugongEnergyList[m_iUseIndex].m_iIndex;
                    }
                    // Wraps at the list length; with 3 entries, 2 goes to 0.
                    m_iUseIndex = m_iUseIndex + 1 >= m_WugongEnergyList.Count ? 0 : m_iUseIndex + 1;
                }
            }
            else if (m_iBattleStrategy == 2)
            {
                if (m_WugongHurtList.Count == 0)
                {
                    m_bSkill = false;
                    m_WuGongNode = null;
                }
                else
                {
                    WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_WugongHurtList[m_iUseIndex].m_iIndex]);
                    if (m_PlayerUseData.m_iNowMp < _WuGongNode.m_iMp)
                    {
                        m_bSkill = false;
                        m_WuGongNode = null;
                    }
                    else
                    {
                        m_WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_WugongHurtList[m_iUseIndex].m_iIndex]);
                        m_bSkill = true;
                        m_iPlayerSkillIndex = m_WugongHurtList[m_iUseIndex].m_iIndex;
                    }
                    m_iUseIndex = m_iUseIndex + 1 >= m_WugongHurtList.Count ? 0 : m_iUseIndex + 1;
                }
            }
            else if (m_iBattleStrategy == 3)
            {
                // Count trace: 0 tries a heal and becomes 1; then 1 goes to 2, 2 to 3 and 3 to 0,
                // each picking at random. So a heal is tried every fourth action, and it falls
                // back to a random pick when no healing wugong is affordable.
                if (m_iAtkWugongCount == 0)
                {
                    if (m_ReturnHpList.Count == 0)
                    {
                        RandomPlayerAtk();
                    }
                    else
                    {
                        List<int> _List = new List<int>();
                        for (int i = 0; i < m_ReturnHpList.Count; i++)
                        {
                            WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_ReturnHpList[i]]);
                            if (m_PlayerUseData.m_iNowMp >= _WuGongNode.m_iMp)
                            {
                                _List.Add(m_ReturnHpList[i]);
                            }
                        }

                        if (_List.Count == 0)
                        {
                            RandomPlayerAtk();
                        }
                        else
                        {
                            RandomPlayerReturnHpWuGong(_List);
                        }
                    }
                    m_iAtkWugongCount++;
                }
                else
                {
                    m_iAtkWugongCount = m_iAtkWugongCount + 1 > 3 ? 0 : m_iAtkWugongCount + 1;
                    RandomPlayerAtk();
                }
            }
            else if (m_iBattleStrategy == 4)
            {
                m_bSkill = false;
                m_WuGongNode = null;
            }
            else if (m_iBattleStrategy == 5)
            {
                if (m_ReturnHpList.Count != 0)
                {
                    List<int> _List = new List<int>();
                    // Range(0, 4) gives 0 to 3, so a heal is tried one time in four.
                    int iRandom = UnityEngine.Random.Range(0, 4);
                    if (iRandom == 0)
                    {
                        for (int i = 0; i < m_ReturnHpList.Count; i++)
                        {
                            WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_ReturnHpList[i]]);
                            if (m_PlayerUseData.m_iNowMp >= _WuGongNode.m_iMp)
                            {
                                _List.Add(m_ReturnHpList[i]);
                            }
                        }

                        if (_List.Count == 0)
                        {
                            RandomPlayerAtk();
                        }
                        else
                        {
                            RandomPlayerReturnHpWuGong(_List);
                        }
                    }
                    else
                    {
                        RandomPlayerAtk();
                    }
                }
                else
                {
                    RandomPlayerAtk();
                }
            }
        }

        /// <summary>
        /// Picks one affordable healing slot, each with the same chance.
        /// </summary>
        private void RandomPlayerReturnHpWuGong(List<int> _List)
        {
            int iRandom = UnityEngine.Random.Range(0, _List.Count);

            m_WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[_List[iRandom]]);
            m_bSkill = true;
            m_iPlayerSkillIndex = _List[iRandom];
        }

        /// <summary>
        /// One time in three (Range(0, 3) returns 0, 1 or 2) this is a plain attack. Otherwise it
        /// picks a random damage wugong the player has MP for, or a plain attack if none is
        /// affordable.
        /// </summary>
        private void RandomPlayerAtk()
        {
            int iRandom = UnityEngine.Random.Range(0, 3);

            if (iRandom == 0)
            {
                m_bSkill = false;
                m_WuGongNode = null;
            }
            else
            {
                List<int> _List = new List<int>();
                for (int i = 0; i < m_WugongIndexList.Count; i++)
                {
                    WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[m_WugongIndexList[i]]);
                    if (m_PlayerUseData.m_iNowMp >= _WuGongNode.m_iMp)
                    {
                        _List.Add(m_WugongIndexList[i]);
                    }
                }

                if (_List.Count == 0)
                {
                    m_bSkill = false;
                    m_WuGongNode = null;
                }
                else
                {
                    int iRandomIndex = UnityEngine.Random.Range(0, _List.Count);

                    m_WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[_List[iRandomIndex]]);
                    m_bSkill = true;
                    m_iPlayerSkillIndex = _List[iRandomIndex];
                }
            }
        }

        /// <summary>
        /// Chooses the target's next action and the gauge level it needs, and shows that level on
        /// m_TargetAtkBar. Under debuff 2 it is always a plain attack. Otherwise a roll below 40 −
        /// m_iSkillCorrection means a plain attack, and each plain attack lowers that limit by 10:
        /// 40, 30, 20, 10, then 0, which no roll can be below. So at most four plain attacks come
        /// in a row before a wugong roll. A wugong roll picks the healing wugong 30% of the time
        /// when HP is under half, otherwise a damage wugong.
        /// </summary>
        private void RandomTargetAtk()
        {
            if (m_TargetUseData.m_iDeBuff == 2)
            {
                m_fTargetAtkValue = 0.3f;
                m_iTragetAtkType = 0;
                return;
            }

            // With int bounds the maximum is excluded, so the roll runs from 0 to 100.
            int iRandom = UnityEngine.Random.Range(0, 101);
            int iLastValue = 40 - m_iSkillCorrection;
            if (iRandom < iLastValue)
            {
                m_fTargetAtkValue = 0.3f;
                m_iTragetAtkType = 0;
                m_iSkillCorrection += 10;
            }
            else
            {
                m_iSkillCorrection = 0;
                // fRandom ≥ 0.7 gives the 30% healing chance.
                if (m_TargetRestoreHpSkill != null && m_TargetUseData.m_iNowHp < (m_TargetUseData.m_iHp * 0.5f))
                {
                    float fRandom = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (fRandom >= 0.7f)
                    {
                        m_iTragetAtkType = 1;
                    }
                    else
                    {
                        m_iTragetAtkType = 2;
                    }
                }
                else
                {
                    m_iTragetAtkType = 2;
                }
            }

            if (m_iTragetAtkType == 1)
            {
                KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_TargetRestoreHpSkill.m_iID);
                // Cost of the healing wugong is its energy / 100, so 50 energy needs half the
                // gauge.
                m_fTargetAtkValue = _KofuDataNode.m_iEnergy * 0.01f;
            }
            else if (m_iTragetAtkType == 2)
            {
                if (m_TargetSkillList.Count == 0)
                {
                    // With no damage skills unlocked, a skill roll turns back into a plain attack,
                    // at the plain attack's cost.
                    m_iTragetAtkType = 0;
                    m_fTargetAtkValue = 0.3f;
                }
                else
                {
                    m_iTargetAtkIndex = UnityEngine.Random.Range(0, m_TargetSkillList.Count);

                    // When the player's last color is known, the first enemy wugong of the color
                    // that beats it in TargetAtk replaces the random pick: player 0 is met by
                    // target 2, 1 by 0, 2 by 1, and 3 by 3. With no such wugong the random pick
                    // stays.
                    if (m_PlayerUseData.m_iWugongEffect != -1)
                    {
                        for (int i = 0; i < m_TargetSkillList.Count; i++)
                        {
                            if (m_PlayerUseData.m_iWugongEffect == 0 && m_TargetSkillList[i].m_iColor == 2)
                            {
                                m_iTargetAtkIndex = i;
                                break;
                            }
                            if (m_PlayerUseData.m_iWugongEffect == 1 && m_TargetSkillList[i].m_iColor == 0)
                            {
                                m_iTargetAtkIndex = i;
                                break;
                            }
                            if (m_PlayerUseData.m_iWugongEffect == 2 && m_TargetSkillList[i].m_iColor == 1)
                            {
                                m_iTargetAtkIndex = i;
                                break;
                            }
                            if (m_PlayerUseData.m_iWugongEffect == 3 && m_TargetSkillList[i].m_iColor == 3)
                            {
                                m_iTargetAtkIndex = i;
                                break;
                            }
                        }
                    }
                    KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_TargetSkillList[m_iTargetAtkIndex].m_iID);
                    m_fTargetAtkValue = _KofuDataNode.m_iEnergy * 0.01f;
                }
            }
            m_TargetAtkBar.value = m_fTargetAtkValue;
        }

        /// <summary>
        /// Starts the target's action. It stops the gauges, applies the debuffs that act before
        /// attacking, settles whether the chosen wugong can still be paid for, and computes the
        /// result into m_iAtkValue and m_PlayerBattleControl.m_bHit before the animation starts.
        /// The damage itself is subtracted later, in SetPlayerSuffer.
        /// </summary>
        private void TargetAtk()
        {
            if (m_bEnd)
            {
                return;
            }

            m_bGather = false;
            m_bTargetAtk = true;
            m_bAtking = true;

            // Debuff 1 costs parameter 5 of max HP before each action, so 0.05 of 800 is 40. If
            // that kills the target, the action is dropped and ReSetHeadColor handles the death.
            if (m_TargetUseData.m_iDeBuff == 1)
            {
                int iHp = (int)(m_TargetUseData.m_iHp * m_ParameterDataNode.m_ParameterList[5]);
                LessTargetHp(iHp, false, 1);
                if (m_TargetUseData.m_iNowHp == 0)
                {
                    ReSetHeadColor(0);
                    return;
                }
            }
            else if (m_TargetUseData.m_iDeBuff == 4)
            {
                // Debuff 4: with chance parameter 7 the target hits itself instead, and
                // TargetAtkSelf computes that hit.
                float fRodom = UnityEngine.Random.Range(0.0f, 1.0f);
                if (fRodom < m_ParameterDataNode.m_ParameterList[7])
                {
                    m_bTargetAtkSelf = true;
                    TargetAtkSelf();
                    return;
                }
            }

            SkillUseNode _SkillUseNode = null;
            if (m_iTragetAtkType == 1)
            {
                // Not enough MP turns the chosen wugong back into a plain attack; _SkillUseNode
                // then stays null.
                if (m_TargetUseData.m_iNowMp < m_TargetRestoreHpSkill.m_iMp)
                {
                    m_iTragetAtkType = 0;
                }
                else
                {
                    _SkillUseNode = m_TargetRestoreHpSkill;
                }
            }
            else if (m_iTragetAtkType == 2)
            {
                if (m_TargetUseData.m_iNowMp < m_TargetSkillList[m_iTargetAtkIndex].m_iMp)
                {
                    m_iTragetAtkType = 0;
                }
                else
                {
                    _SkillUseNode = m_TargetSkillList[m_iTargetAtkIndex];
                }
            }

            // A plain attack clears the target's shown color. A wugong sets it, and sprite number
            // 10 plus the color displays it.
            if (m_iTragetAtkType == 0)
            {
                m_TargetUseData.m_iWugongEffect = -1;
                m_TargetWugongEffect.SpriteName = "UIBattleImage14";
            }
            else
            {
                m_KofuDataNode = Game.KofuData.GetKofuDataNode(_SkillUseNode.m_iID);
                m_TargetUseData.m_iWugongEffect = m_KofuDataNode.m_iKofuColor;
                m_TargetWugongEffect.SpriteName = "UIBattleImage" + (10 + m_KofuDataNode.m_iKofuColor).ToString();
            }

            KofuAttachNode _KofuAttachNode = null;
            if ((m_KofuDataNode != null) && (m_KofuDataNode.m_iKofuOneEffect != 0))
            {
                _KofuAttachNode = Game.KofuAttachData.GetKofuAttachNode(m_KofuDataNode.m_iKofuOneEffect);
            }

            int iAtkValue = 0;
            // Healing wugong: the amount is attack times the wugong's damage factor, added as HP.
            // Effect 100 also adds it as MP. Effect 101 raises the extra debuff resistance by
            // fValue1, up to fValue2. Effect 102 sets a current debuff's timer to 0 so FixedUpdate
            // ends it, and scales the heal. Effect 103 sets a shield of max MP × fValue1, which
            // PlayerAtk subtracts from the player's damage.
            if (m_iTragetAtkType == 1)
            {
                iAtkValue = (int)(m_TargetUseData.m_iAtk * _SkillUseNode.m_fHurt);
                m_TargetUseData.m_iNowMp -= _SkillUseNode.m_iMp;

                if (m_KofuDataNode.m_iKofuOneEffect == 100)
                {
                    AddTargetMp(iAtkValue);
                }
                else if (m_KofuDataNode.m_iKofuOneEffect == 101)
                {
                    m_TargetUseData.m_fAddResistance = m_TargetUseData.m_fAddResistance + _KofuAttachNode.m_fValue1 > _KofuAttachNode.m_fValue2 ? _KofuAttachNode.m_fValue2 : m_TargetUseData.m_fAddResistance + _KofuAttachNode.m_fValue1;
                }
                else if (m_KofuDataNode.m_iKofuOneEffect == 102)
                {
                    if (m_TargetUseData.m_iDeBuff != 0)
                    {
                        m_TargetUseData.m_fDebuffTime = 0;
                        iAtkValue = (int)(iAtkValue * _KofuAttachNode.m_fValue1);
                    }
                }
                else if (m_KofuDataNode.m_iKofuOneEffect == 103)
                {
                    m_TargetUseData.m_iWeaken = (int)(m_TargetUseData.m_iMp * _KofuAttachNode.m_fValue1);
                }

                SetTargetMpBar();
                AddTargetHp(iAtkValue);

                // A heal does not hit the player, so SetPlayerSuffer will treat it as no hit.
                m_PlayerBattleControl.m_bHit = false;
            }
            else
            {
                float fWugongColorX;
                // The hit roll. Talent index 57 forces 1.0, which passes any dodge below 1. Target
                // color 1 against player color 2 also forces a hit (restraint 2) and marks the
                // target's next damage taken for scaling. Otherwise attach effect 1 fixes the roll
                // at fValue1.
                if (m_PlayerTalentList[57].m_bHave)
                {
                    fWugongColorX = 1.0f;
                }
                else
                {
                    fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (m_TargetUseData.m_iWugongEffect == 1 && m_PlayerUseData.m_iWugongEffect == 2)
                    {
                        m_iTargetAtkRestraint = 2;
                        fWugongColorX = 1.0f;
                        m_TargetUseData.m_bHurtWeaken = true;
                    }
                    else
                    {
                        if ((m_KofuDataNode != null) && m_KofuDataNode.m_iKofuOneEffect == 1)
                        {
                            fWugongColorX = _KofuAttachNode.m_fValue1;
                        }
                    }
                }

                // Hit when the roll is above player dodge minus target hit × parameter 0. Example:
                // dodge 0.2, hit 0.1 and parameter 0.5 give 0.15, so a roll of 0.4 hits. Talent
                // index 24 scales the player's dodge by fValue2 while the player gauge is at least
                // fValue1.
                float fDodge = m_PlayerUseData.m_fDodge - (m_TargetUseData.m_fHit * m_ParameterDataNode.m_ParameterList[0]);
                if (m_PlayerTalentList[24].m_bHave && (m_fAtkBarValue >= m_PlayerTalentList[24].m_fValue1))
                {
                    fDodge *= m_PlayerTalentList[24].m_fValue2;
                }

                if (fWugongColorX > fDodge)
                {
                    // Defense cut is def / parameter 1 × parameter 2, capped at parameter 3, and
                    // none at all under debuff 3. Example: def 100 with 50, 0.1 and cap 0.5 gives
                    // 0.2, so attack 200 deals 200 − 40 = 160 before other factors.
                    float fResistance = 0;
                    if (m_PlayerUseData.m_iDeBuff != 3)
                    {
                        fResistance = (m_PlayerUseData.m_iDef / m_ParameterDataNode.m_ParameterList[1]) * m_ParameterDataNode.m_ParameterList[2];
                        if (fResistance > m_ParameterDataNode.m_ParameterList[3])
                        {
                            fResistance = m_ParameterDataNode.m_ParameterList[3];
                        }
                    }

                    m_PlayerBattleControl.m_bHit = true;

                    if (m_iTragetAtkType == 0)
                    {
                        iAtkValue = m_TargetUseData.m_iAtk - (int)(fResistance * m_TargetUseData.m_iAtk);
                    }
                    else
                    {
                        // The wugong is paid for only here or in the miss branch, after the MP
                        // check above.
                        m_TargetUseData.m_iNowMp -= _SkillUseNode.m_iMp;
                        SetTargetMpBar();
                        iAtkValue = (int)(m_TargetUseData.m_iAtk * _SkillUseNode.m_fHurt);
                        // Wugong damage is attack times the damage factor minus the same cut as a
                        // plain attack, so 200 × 1.4 − 40 = 240.
                        iAtkValue -= (int)(fResistance * m_TargetUseData.m_iAtk);
                    }

                    // Talent indexes 14 and 64 scale the damage the player takes.
                    if (m_PlayerTalentList[14].m_bHave)
                    {
                        iAtkValue = (int)(iAtkValue * m_PlayerTalentList[14].m_fValue1);
                    }
                    if (m_PlayerTalentList[64].m_bHave)
                    {
                        iAtkValue = (int)(iAtkValue * m_PlayerTalentList[64].m_fValue1);
                    }

                    // Target color 0 against player color 1 is restraint 1 and multiplies damage
                    // by color parameter 0. Target 2 against player 0 is restraint 3 and gives the
                    // target a gauge bonus in AtkEnd.
                    if (m_TargetUseData.m_iWugongEffect == 0 && m_PlayerUseData.m_iWugongEffect == 1)
                    {
                        m_iTargetAtkRestraint = 1;
                        iAtkValue = (int)(iAtkValue * m_ParameterWugongColor.m_ParameterList[0]);
                    }
                    if (m_TargetUseData.m_iWugongEffect == 2 && m_PlayerUseData.m_iWugongEffect == 0)
                    {
                        m_iTargetAtkRestraint = 3;
                        m_TargetUseData.m_bAddGather = true;
                    }
                    if (m_KofuDataNode != null)
                    {
                        if (m_KofuDataNode.m_iKofuOneEffect == 4)
                        {
                            // Effect 4 grows with the target's own lost HP: 1 + (lost / max /
                            // fValue1) × fValue2. Example: max 1000, current 400, fValue1 0.1 and
                            // fValue2 0.05 give 1 + 6 × 0.05 = 1.3.
                            float fXmul = 1 + ((float)(m_TargetUseData.m_iHp - m_TargetUseData.m_iNowHp) / m_TargetUseData.m_iHp / _KofuAttachNode.m_fValue1) * _KofuAttachNode.m_fValue2;
                            iAtkValue = (int)(iAtkValue * fXmul);
                        }
                        else if (m_KofuDataNode.m_iKofuOneEffect == 5)
                        {
                            // Effect 5 boosts damage against a player who has a debuff; effect 6
                            // boosts it when the target itself has one.
                            if (m_PlayerUseData.m_iDeBuff != 0)
                            {
                                iAtkValue = (int)(iAtkValue * _KofuAttachNode.m_fValue1);
                            }
                        }
                        else if (m_KofuDataNode.m_iKofuOneEffect == 6)
                        {
                            if (m_TargetUseData.m_iDeBuff != 0)
                            {
                                iAtkValue = (int)(iAtkValue * _KofuAttachNode.m_fValue1);
                            }
                        }
                    }

                    // Consumes the player's one-time flag from restraint 2, using talent index
                    // 49's factor in place of color parameter 2.
                    if (m_PlayerUseData.m_bHurtWeaken)
                    {
                        m_PlayerUseData.m_bHurtWeaken = false;
                        if (m_PlayerTalentList[49].m_bHave)
                        {
                            iAtkValue = (int)(iAtkValue * m_PlayerTalentList[49].m_fValue1);
                        }
                        else
                        {
                            iAtkValue = (int)(iAtkValue * m_ParameterWugongColor.m_ParameterList[2]);
                        }
                    }

                    // Violent hit: a roll below the chance multiplies damage by the violent
                    // multiplier. Effect 2 raises the chance, and effect 9 also scales the player
                    // gauge by fValue1 on a violent hit.
                    float fViolent = m_TargetUseData.m_fViolentProbability;
                    fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);

                    if ((m_KofuDataNode != null) && (m_KofuDataNode.m_iKofuOneEffect == 2))
                    {
                        fViolent += _KofuAttachNode.m_fValue1;
                    }

                    if (fWugongColorX < fViolent)
                    {
                        m_bViolent = true;
                        iAtkValue = (int)(iAtkValue * m_TargetUseData.m_fViolentMagnification);
                        if (m_KofuDataNode != null && m_KofuDataNode.m_iKofuOneEffect == 9)
                        {
                            m_fAtkBarValue = m_fAtkBarValue * _KofuAttachNode.m_fValue1;
                        }
                    }

                    // The minimum of 1 comes before the spread. The spread adds or removes up to
                    // 10%: 160 with 0.05 becomes 168 or 152, while 1 stays 1 because the truncated
                    // change is 0.
                    if (iAtkValue <= 0) { iAtkValue = 1; }
                    float fValue = UnityEngine.Random.Range(0f, 0.1f);
                    int iFValue2 = UnityEngine.Random.Range(0, 2);

                    if (iFValue2 == 0)
                    {
                        iAtkValue += (int)(iAtkValue * fValue);
                    }
                    else
                    {
                        iAtkValue -= (int)(iAtkValue * fValue);
                    }
                    m_iAtkValue = iAtkValue;
                }
                else
                {
                    // A miss still pays the wugong's MP.
                    m_PlayerBattleControl.m_bHit = false;
                    if (m_iTragetAtkType != 0)
                    {
                        m_TargetUseData.m_iNowMp -= _SkillUseNode.m_iMp;
                        SetTargetMpBar();
                    }
                }
            }

            // A plain attack uses the NPC's own effect. A wugong that does not move first shows
            // the afterimage.
            if (m_iTragetAtkType == 0)
            {
                NpcDataNode _NpcDataNode = Game.NpcData.GetNpcDataNode(m_BattleDataNode.m_iTarget);
                m_TargetBattleControl.Atk(_NpcDataNode.m_strAtkEffect);
            }
            else
            {
                if (!m_KofuDataNode.m_bMoveAtk)
                {
                    ShowTargetAfterimage();
                }
                m_TargetBattleControl.SkillAtk(m_KofuDataNode);
            }

            // Debuff 5: after acting, the target loses parameter 8 of its max MP (not below 0),
            // and the player gains that amount.
            if (m_TargetUseData.m_iDeBuff == 5)
            {
                int iValue = (int)(m_TargetUseData.m_iMp * m_ParameterDataNode.m_ParameterList[8]);
                m_TargetUseData.m_iNowMp = m_TargetUseData.m_iNowMp - iValue < 0 ? 0 : m_TargetUseData.m_iNowMp - iValue;
                SetTargetMpBar();
                AddPlayerMp(iValue);
            }
        }

        /// <summary>
        /// Self-hit under debuff 4. The target's own attack is checked against its own dodge, hit
        /// and defense, then gets a violent roll and the ±10% spread, with the minimum of 1 applied
        /// after the spread. It clears the target's color and sets m_TargetBattleControl.m_bHit and
        /// m_iAtkValue, which SetTargetSuffer reads.
        /// </summary>
        private void TargetAtkSelf()
        {
            int iAtkValue = 0;
            float fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);
            float fDodge = m_TargetUseData.m_fDodge
                                - (m_TargetUseData.m_fHit * m_ParameterDataNode.m_ParameterList[0]);

            m_TargetUseData.m_iWugongEffect = -1;
            m_TargetWugongEffect.SpriteName = "UIBattleImage14";

            if (fWugongColorX > fDodge)
            {
                float fResistance = 0;
                if (m_TargetUseData.m_iDeBuff != 3)
                {
                    fResistance = (m_TargetUseData.m_iDef / m_ParameterDataNode.m_ParameterList[1]) * m_ParameterDataNode.m_ParameterList[2];
                    if (fResistance > m_ParameterDataNode.m_ParameterList[3])
                    {
                        fResistance = m_ParameterDataNode.m_ParameterList[3];
                    }
                }

                m_TargetBattleControl.m_bHit = true;
                iAtkValue = m_TargetUseData.m_iAtk - (int)(fResistance * m_TargetUseData.m_iAtk);

                fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);
                if (fWugongColorX < m_TargetUseData.m_fViolentProbability)
                {
                    m_bViolent = true;
                    iAtkValue = (int)(iAtkValue * m_TargetUseData.m_fViolentMagnification);
                }

                float fValue = UnityEngine.Random.Range(0f, 0.1f);
                int iFValue2 = UnityEngine.Random.Range(0, 2);

                if (iFValue2 == 0)
                {
                    iAtkValue += (int)(iAtkValue * fValue);
                }
                else
                {
                    iAtkValue -= (int)(iAtkValue * fValue);
                }
                if (iAtkValue <= 0) { iAtkValue = 1; }
                m_iAtkValue = iAtkValue;
            }
            else
            {
                m_TargetBattleControl.m_bHit = false;
            }
            NpcDataNode _NpcDataNode = Game.NpcData.GetNpcDataNode(m_BattleDataNode.m_iTarget);
            m_TargetBattleControl.AtkSelf(_NpcDataNode.m_strAtkEffect);
        }

        /// <summary>
        /// Applies a stored attack result to the target. It picks the effect names: the NPC's own
        /// for a self-hit, the weapon's (or 100) for a plain player attack, and the table's for a
        /// wugong. On a hit it subtracts m_iAtkValue, tints the skeleton, plays a voice or the
        /// restraint popup, rolls the wugong's debuff and lets the target use its medicine. On a
        /// miss it plays a dodge voice and the afterimage. A healing wugong skips all this and ends
        /// the phase at once.
        /// </summary>
        public void SetTargetSuffer(bool bSelf)
        {
            string strHitEffect = string.Empty;
            string strAtkEffect = string.Empty;

            m_bTargetSufferAtk = true;

            if (bSelf)
            {
                strHitEffect = m_NpcDataNode.m_strHitEffect;
                strAtkEffect = m_NpcDataNode.m_strAtkEffect;
            }
            else
            {
                if (m_WuGongNode == null)
                {
                    if (PlayerStatus.m_Instance.m_Weaponry != null)
                    {
                        strHitEffect = "hit" + PlayerStatus.m_Instance.m_Weaponry.m_iEffectType;
                        strAtkEffect = "skill" + PlayerStatus.m_Instance.m_Weaponry.m_iEffectType;
                    }
                    else
                    {
                        strHitEffect = "hit100";
                        strAtkEffect = "skill100";
                    }
                }
                else
                {
                    if (m_WuGongNode.m_iUseType == 1)
                    {
                        SufferAtkEnd();
                        return;
                    }
                    KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_WuGongNode.m_iID);
                    strHitEffect = _KofuDataNode.m_strHitEffect;
                    strAtkEffect = "skill" + m_WuGongNode.m_iID;
                }
            }
            // Being hit wakes the target from debuff 4: the timer goes to 0 and FixedUpdate clears
            // the debuff.
            if (m_TargetUseData.m_iDeBuff == 4)
            {
                m_TargetUseData.m_fDebuffTime = 0;
            }

            KofuAttachNode _KofuAttachNode = null;
            if (m_WuGongNode != null)
            {
                _KofuAttachNode = Game.KofuAttachData.GetKofuAttachNode(m_WuGongNode.m_iKofuAttachData);
            }

            if (m_TargetBattleControl.m_bHit)
            {
                // Both colors 3 is restraint 4. It drains target MP by damage × color parameter 3
                // and sets m_bNoResistance and m_bNextHurt. The first CheckDebuff call that gets
                // past its early returns only clears m_bNextHurt and rolls normally; the call
                // after that ignores resistance.
                if (m_PlayerUseData.m_iWugongEffect == 3 && m_TargetUseData.m_iWugongEffect == 3)
                {
                    m_iPlayerAtkRestraint = 4;
                    m_TargetUseData.m_iNowMp -= (int)(this.m_iAtkValue * m_ParameterWugongColor.m_ParameterList[3]);
                    SetTargetMpBar();
                    m_TargetUseData.m_bNoResistance = true;
                    m_TargetUseData.m_bNextHurt = true;
                }

                LessTargetHp(m_iAtkValue, m_bViolent, 0);
                // Reddish tint on the material's _Black color; ReSetHeadColor sets it back to
                // black.
                m_TSkeletonAnimator.GetComponent<Renderer>().material.SetColor("_Black", new Color(0.31f, 0f, 0f, 0f));
                // Attach effect 3 heals the player by fValue1 of the damage dealt.
                if (m_WuGongNode != null && m_WuGongNode.m_iKofuAttachData == 3)
                {
                    AddPlayerHp((int)(m_iAtkValue * _KofuAttachNode.m_fValue1));
                }
                // The restraint voice index is the code minus 1, and a clip name of "0" means no
                // voice. The target's color is cleared once a restraint fires.
                if (m_iPlayerAtkRestraint != 0)
                {
                    string strAudioName = Game.UserData.GetRestraintAudio(PlayerStatus.m_Instance.m_iPlayerIndex, m_iPlayerAtkRestraint - 1);
                    if (!strAudioName.Equals("0"))
                    {
                        AudioSourceController.Singleton.PlayCharacterVoide(m_PlayerSource, strAudioName);
                    }
                    m_TargetUseData.m_iWugongEffect = -1;
                    m_TargetWugongEffect.SpriteName = "UIBattleImage14";
                    ShowRestraintImage(m_iPlayerAtkRestraint);
                    m_iPlayerAtkRestraint = 0;
                }
                else
                {
                    string strAudioName = Game.UserData.GetAtkAudio(PlayerStatus.m_Instance.m_iPlayerIndex);
                    if (!strAudioName.Equals("0"))
                    {
                        AudioSourceController.Singleton.PlayCharacterVoide(m_PlayerSource, strAudioName);
                    }
                }

                // A debuff is rolled only while the battle continues; sprite 4 plus the attribute
                // shows it. Talent index 44 lengthens attribute 2 on the target by fValue2.
                if (m_WuGongNode != null && m_WuGongNode.m_iUseType != 1 && !m_bEnd)
                {
                    KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_WuGongNode.m_iID);
                    if (CheckDebuff(_KofuDataNode.m_iAttributes, m_TargetUseData))
                    {
                        m_TargetDeBuffIcon.GameObject.SetActive(true);
                        m_TargetDeBuffIcon.SpriteName = "UIBattleImage" + (4 + _KofuDataNode.m_iAttributes).ToString();
                        m_TargetBattleControl.ShowDebuffEffect(_KofuDataNode.m_iAttributes);
                        if (m_PlayerTalentList[44].m_bHave && _KofuDataNode.m_iAttributes == 2)
                        {
                            m_TargetUseData.m_fDebuffTime += m_PlayerTalentList[44].m_fValue2;
                        }
                    }
                }
                // The target checks its medicine after every hit it takes.
                if (m_TargetUseData.m_bHaveMedicine && !m_bEnd)
                {
                    CheckItemUse(m_TargetUseData, 1);
                }
            }
            else
            {
                if (m_NpcDataNode.m_DodgeAudioList.Count != 0)
                {
                    int iAudioIndex = UnityEngine.Random.Range(0, m_NpcDataNode.m_DodgeAudioList.Count);
                    AudioSourceController.Singleton.PlayCharacterVoide(m_TargetSource, m_NpcDataNode.m_DodgeAudioList[iAudioIndex]);
                }

                // Attach effect 8 still deals fValue1 of the computed damage on a miss, shown as a
                // red secondary number; the dodge animation plays only if the target survives.
                if (m_WuGongNode != null && m_WuGongNode.m_iKofuAttachData == 8)
                {
                    int iHurt = (int)(m_iAtkValue * _KofuAttachNode.m_fValue1);
                    LessTargetHp(iHurt, false, 1);

                    if (m_TargetUseData.m_iNowHp != 0)
                    {
                        ShowTargetAfterimage();
                        m_TargetBattleControl.m_bMissAni = true;
                    }

                    if (m_TargetUseData.m_bHaveMedicine && !m_bEnd)
                    {
                        CheckItemUse(m_TargetUseData, 1);
                        AudioSourceController.Singleton.PlayUISource("Sys26");
                    }
                }
                else
                {
                    ShowTargetAfterimage();
                    m_TargetBattleControl.m_bMissAni = true;
                }
            }
            m_TargetBattleControl.SetSufferAni(strHitEffect, strAtkEffect);
        }

        /// <summary>
        /// Sprite number is the restraint code, plus 8 for zh-cn text.
        /// </summary>
        private void ShowRestraintImage(int iIndex)
        {
            m_RestraintImage.GameObject.SetActive(true);

            if (!GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                m_RestraintImage.SpriteName = "UIBattleWordImage" + iIndex;
            }
            else
            {
                m_RestraintImage.SpriteName = "UIBattleWordImage" + (iIndex + 8);
            }

            m_RestraintImage_TweenScale.Play(true);
            m_RestraintImage_TweenAlpha.Play(true);
        }

        /// <summary>
        /// Hides the restraint popup and rewinds its tweens for the next use.
        /// </summary>
        public void PlayRestraintEnd()
        {
            m_RestraintImage.GameObject.SetActive(false);
            m_RestraintImage_TweenScale.ResetToBeginning();
            m_RestraintImage_TweenAlpha.ResetToBeginning();
        }

        /// <summary>
        /// Rewinds both tweens before playing, so the afterimage can repeat.
        /// </summary>
        private void ShowTargetAfterimage()
        {
            m_TargetAtkAfterimage.GameObject.SetActive(true);
            TweenScale _TweenScale = m_TargetAtkAfterimage.GetComponent<TweenScale>();
            TweenAlpha _TweenAlpha = m_TargetAtkAfterimage.GetComponent<TweenAlpha>();
            _TweenScale.ResetToBeginning();
            _TweenAlpha.ResetToBeginning();
            _TweenScale.Play(true);
            _TweenAlpha.Play(true);
        }
        //攻擊結束
        public void AtkEnd()
        {
            // Ends the attack phase of whichever side was attacking. It clears that side's wugong
            // and flag and adds the restraint 3 gauge bonus. After a violent hit, talent index 54
            // (target's hit) or 32 (player's hit) adds to the player gauge. It then chooses the
            // next action: always for the target, and only in auto mode for the player. m_bViolent
            // is cleared for both sides.
            if (m_bTargetAtk)
            {
                m_bTargetAtk = false;
                m_KofuDataNode = null;
                m_iTragetAtkType = 0;
                if (m_TargetUseData.m_bAddGather)
                {
                    m_TargetUseData.m_bAddGather = false;
                    m_fTargetAtkBarValue += m_ParameterWugongColor.m_ParameterList[1];
                }

                if ((m_bViolent) && m_PlayerTalentList[54].m_bHave)
                {
                    m_fAtkBarValue += m_PlayerTalentList[54].m_fValue1;
                }

                RandomTargetAtk();
            }

            if (m_bPlayerAtk)
            {
                m_bPlayerAtk = false;
                m_WuGongNode = null;
                if (m_PlayerUseData.m_bAddGather)
                {
                    m_PlayerUseData.m_bAddGather = false;
                    // Talent index 46 replaces color parameter 1 as the gauge bonus.
                    if (m_PlayerTalentList[46].m_bHave)
                    {
                        m_fAtkBarValue += m_PlayerTalentList[46].m_fValue1;
                    }
                    else { m_fAtkBarValue += m_ParameterWugongColor.m_ParameterList[1]; }
                }

                if ((m_bViolent) && m_PlayerTalentList[32].m_bHave)
                {
                    m_fAtkBarValue += m_PlayerTalentList[32].m_fValue1;
                }

                if (m_iBattleType != 0)
                {
                    PlayerStrategyAtk();
                }
            }
            m_bViolent = false;
        }
        //受攻擊效果播放結束
        public void SufferAtkEnd()
        {
            // Ends the hit phase for both sides and checks deaths. A dead target starts the end
            // fade with m_iLoseIndex 1; a dead player goes through PlayerDieTalentCheck, which may
            // revive.
            m_bTargetSufferAtk = false;
            m_bPlayerSufferAtk = false;

            if (m_TargetUseData.m_iNowHp == 0)
            {
                m_bGather = false;
                m_bBattleImageOut = true;
                m_iLoseIndex = 1;
            }

            if (m_PlayerUseData.m_iNowHp == 0)
            {
                PlayerDieTalentCheck();
            }
        }

        /// <summary>
        /// Runs from Update once every phase flag is clear. A fresh debuff 2 starts its stop timer
        /// here, parameter 6 seconds from now, so the stop counts from the end of the action that
        /// caused it. The gauges restart unless the battle has ended.
        /// </summary>
        public void ReStartGather()
        {
            m_bPlayerAtkSelf = false;
            m_bTargetAtkSelf = false;

            if (m_PlayerUseData.m_bSetStopeTime)
            {
                m_PlayerUseData.m_bSetStopeTime = false;
                m_PlayerUseData.m_fDebuffTime = Time.time + m_ParameterDataNode.m_ParameterList[6];
            }
            if (m_TargetUseData.m_bSetStopeTime)
            {
                m_TargetUseData.m_bSetStopeTime = false;
                m_TargetUseData.m_fDebuffTime = Time.time + m_ParameterDataNode.m_ParameterList[6];
            }

            if (!m_bEnd)
            {
                m_bGather = true;
            }
        }

        /// <summary>
        /// Called when the gauge reaches 0.3. The collider is enabled only in manual mode, because
        /// auto mode presses through Update.
        /// </summary>
        private void AtkBtnOpen()
        {
            m_bAtkBtnShow = true;
            m_AtkBtnSprite.color = Color.white;
            if (m_PlayerUseData.m_bHaveMedicine)
            {
                m_PlayerItem_UITexture.color = Color.white;
            }
            if (m_iBattleType == 0)
            {
                m_AtkBtn_BoxCollider.enabled = true;
            }
        }

        /// <summary>
        /// Unmasks the slot and marks it usable until the next gauge reset.
        /// </summary>
        private void SkillOpen(int iIndex)
        {
            m_WugongMask[iIndex].GameObject.SetActive(false);
            m_ShowWuGongColor[iIndex] = true;
        }

        /// <summary>
        /// Split over press and release. The press computes the plain attack through PlayerAtk(0,
        /// 0), so m_iAtkValue and the hit flag are ready. The release empties the gauge, closes the
        /// buttons and starts the animation, or the self-hit if PlayerAtk set m_bPlayerAtkSelf.
        /// Update's Space key and auto mode send both calls in a row with a null object.
        /// </summary>
        private void AtkBtnOnPress(GameObject go, bool bState)
        {
            if (m_bAtking || m_bEnd) return;

            if (bState)
            {
                m_AtkBtnSprite.spriteName = "UIBattleBtn2";
                m_PlayerUseData.m_iWugongEffect = -1;
                // An art left from auto play or from a use short of MP plays no part in it.
                m_WuGongNode = null;
                this.PlayerAtk(0, 0);
                AudioSourceController.Singleton.PlayUISource("Sys24");
            }
            else
            {
                m_PlayerWugongEffect.SpriteName = "UIBattleImage14";
                ReSetBtnStatus();
                m_bAtking = true;
                m_bPlayerAtk = true;

                if (m_bPlayerAtkSelf)
                {
                    m_PlayerBattleControl.AtkSelf("skill4");
                }
                else
                {
                    // With no weapon the effect name stays empty.
                    string strAtkEffect = string.Empty;
                    if (PlayerStatus.m_Instance.m_Weaponry != null)
                    {
                        if (PlayerStatus.m_Instance.m_Weaponry.m_iEffectType != 0)
                        {
                            strAtkEffect = "skill" + PlayerStatus.m_Instance.m_Weaponry.m_iEffectType.ToString();
                        }
                        else
                        {
                            strAtkEffect = "skill100";
                        }
                    }
                    m_PlayerBattleControl.Atk(strAtkEffect);
                }
            }
        }

        /// <summary>
        /// Manual mode only; auto mode calls PlayerUseWugong directly from Update.
        /// </summary>
        private void WugongBtnOnClick(GameObject go)
        {
            if (m_bAtking || m_bEnd || m_iBattleType != 0) { return; }
            PlayerUseWugong(go);
        }

        /// <summary>
        /// Uses the wugong in the clicked slot if it is unlocked. It prompts when MP is short;
        /// otherwise it sets the player's color, computes the result through PlayerAtk(1, cost),
        /// starts the skill or self-hit animation and empties the gauge. Unlike the plain attack,
        /// computing and animating happen in one call.
        /// </summary>
        private void PlayerUseWugong(GameObject go)
        {
            int iIndex = go.GetComponent<ImageIndex>().m_iIndex;
            m_iPlayerSkillIndex = iIndex;
            if (!m_ShowWuGongColor[iIndex]) { return; }
            m_WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[iIndex]);
            if (m_PlayerUseData.m_iNowMp < m_WuGongNode.m_iMp)
            {
                SetPrompt(Game.StringData.GetWord(5, 121));
            }
            else
            {
                AudioSourceController.Singleton.PlayUISource("Sys24");

                m_PlayerUseData.m_iWugongEffect = Game.KofuData.GetKofuDataNode(m_WuGongNode.m_iID).m_iKofuColor;
                m_bAtking = true;
                m_bPlayerAtk = true;
                if (!m_WuGongNode.m_bMoveAtk)
                {
                    ShowPlayerAfterimage();
                }
                this.PlayerAtk(1, m_WuGongNode.m_iMp);
                if (m_bPlayerAtkSelf)
                {
                    m_PlayerBattleControl.AtkSelf("skill4");
                }
                else
                {
                    KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_WuGongNode.m_iID);
                    m_PlayerBattleControl.SkillAtk(_KofuDataNode);
                }
                ReSetBtnStatus();
                // Sprite 10 plus the color marks the player's current color.
                if(m_PlayerUseData.m_iWugongEffect != -1)
                {
                    m_PlayerWugongEffect.SpriteName = "UIBattleImage" + (10 + m_PlayerUseData.m_iWugongEffect).ToString();
                }
            }
        }

        /// <summary>
        /// Closes the attack button, greys the medicine icon, empties the gauge and stops
        /// gathering. Every slot is masked again, so all of them must re-earn their level.
        /// </summary>
        private void ReSetBtnStatus()
        {
            m_AtkBtnSprite.spriteName = "UIBattleBtn1";
            m_AtkBtn_BoxCollider.enabled = false;
            m_AtkBtnSprite.color = new Color(0.43f, 0.43f, 0.43f, 1f);
            if (m_PlayerUseData.m_bHaveMedicine)
            {
                m_PlayerItem_UITexture.color = new Color(0.43f, 0.43f, 0.43f, 1f);
            }
            m_fAtkBarValue = 0;
            m_AccumulationBar.fillAmount = m_fAtkBarValue;
            m_AccumulationSlider.value = m_fAtkBarValue;
            m_bGather = false;
            ReSetSkillGather();
        }

        private void ShowPlayerAfterimage()
        {
            m_PlayerAtkAfterimage.GameObject.SetActive(true);
            TweenScale _TweenScale = m_PlayerAtkAfterimage.GetComponent<TweenScale>();
            TweenAlpha _TweenAlpha = m_PlayerAtkAfterimage.GetComponent<TweenAlpha>();
            _TweenScale.ResetToBeginning();
            _TweenAlpha.ResetToBeginning();
            _TweenScale.Play(true);
            _TweenAlpha.Play(true);

        }

        /// <summary>
        /// Computes the player's action into m_iAtkValue and m_TargetBattleControl.m_bHit; iType 0
        /// is a plain attack and 1 a wugong costing iMp. A healing wugong is applied at once. A
        /// damage attack goes through the hit roll, the defense cut, attack (talent 61), wugong
        /// factor and MP, CheckTalent, the auto-strategy ±10% and the color rules. Then come attach
        /// effects, the restraint-2 scaling, the violent roll, the 0.6 cuts, the ±10% spread,
        /// talent 40, the minimum of 1 and the target's shield. SetTargetSuffer applies the result.
        /// </summary>
        private void PlayerAtk(int iType, int iMp)
        {
            int iAtkValue = 0;

            // Debuff 1 costs parameter 5 of max HP before acting, scaled by talent index 60. If
            // that kills the player, the action stops and ReSetHeadColor(1) handles it.
            if (m_PlayerUseData.m_iDeBuff == 1)
            {
                int iHp = (int)(m_PlayerUseData.m_iHp * m_ParameterDataNode.m_ParameterList[5]);
                if (m_PlayerTalentList[60].m_bHave)
                {
                    iHp = (int)(iHp * m_PlayerTalentList[60].m_fValue1);
                }
                LessPlayerHp(iHp, false, 1);
                if (m_PlayerUseData.m_iNowHp == 0)
                {
                    ReSetHeadColor(1);
                    return;
                }
            }
            else if (m_PlayerUseData.m_iDeBuff == 4)
            {
                // Debuff 4 may turn the action into a self-hit; the caller still plays the
                // animation and chooses AtkSelf from m_bPlayerAtkSelf.
                float fRodom = UnityEngine.Random.Range(0.0f, 1.0f);
                if (fRodom < m_ParameterDataNode.m_ParameterList[7])
                {
                    m_bPlayerAtkSelf = true;
                    this.PlayerAtkSelf();
                    return;
                }
            }

            KofuAttachNode _KofuAttachNode = null;
            if (m_WuGongNode != null && m_WuGongNode.m_iKofuAttachData != 0)
            {
                _KofuAttachNode = Game.KofuAttachData.GetKofuAttachNode(m_WuGongNode.m_iKofuAttachData);
            }

            // Healing wugong, with the same attach effects 100 to 103 as the enemy's. Talent index
            // 52 scales the heal, and the amount healed also counts as wugong experience; a prompt
            // shows when AddWuGongExp returns true.
            if ((m_WuGongNode != null) && (m_WuGongNode.m_iUseType == 1))
            {
                iAtkValue = (int)(m_PlayerUseData.m_iAtk * m_WuGongNode.m_fHurt);
                m_PlayerUseData.m_iNowMp -= iMp;

                if (m_WuGongNode.m_iKofuAttachData == 100)
                {
                    AddPlayerMp(iAtkValue);
                }
                else if (m_WuGongNode.m_iKofuAttachData == 101)
                {
                    m_PlayerUseData.m_fAddResistance = m_PlayerUseData.m_fAddResistance + _KofuAttachNode.m_fValue1 > _KofuAttachNode.m_fValue2 ? _KofuAttachNode.m_fValue2 : m_PlayerUseData.m_fAddResistance + _KofuAttachNode.m_fValue1;
                }
                else if (m_WuGongNode.m_iKofuAttachData == 102)
                {
                    if (m_PlayerUseData.m_iDeBuff != 0)
                    {
                        m_PlayerUseData.m_fDebuffTime = 0;
                        iAtkValue = (int)(iAtkValue * _KofuAttachNode.m_fValue1);
                    }
                }
                else if (m_WuGongNode.m_iKofuAttachData == 103)
                {
                    m_PlayerUseData.m_iWeaken = (int)(m_PlayerUseData.m_iMp * _KofuAttachNode.m_fValue1);
                }

                SetPlayerMpBar();
                if (m_PlayerTalentList[52].m_bHave)
                {
                    iAtkValue = (int)(iAtkValue * m_PlayerTalentList[52].m_fValue1);
                }

                AddPlayerHp(iAtkValue);

                if (PlayerStatus.m_Instance.AddWuGongExp(m_WuGongNode.m_iID, iAtkValue))
                {
                    string strPrompt = Game.KofuData.GetKofuName(m_WuGongNode.m_iID) + Game.StringData.GetWord(5, 140);
                    SetPrompt(strPrompt);
                }
                m_TargetBattleControl.m_bHit = false;
            }
            else
            {
                float fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);

                // Player color 1 against target color 2 is restraint 2: a forced hit, with the
                // player's next damage taken scaled. Otherwise attach effect 1 fixes the roll at
                // fValue1, and talent index 20 forces a hit while HP is above half.
                if (m_PlayerUseData.m_iWugongEffect == 1 && m_TargetUseData.m_iWugongEffect == 2)
                {
                    m_iPlayerAtkRestraint = 2;
                    fWugongColorX = 1.0f;
                    m_PlayerUseData.m_bHurtWeaken = true;
                }
                else
                {
                    if (m_WuGongNode != null)
                    {
                        if (m_WuGongNode.m_iKofuAttachData == 1)
                        {
                            fWugongColorX = _KofuAttachNode.m_fValue1;
                        }
                    }

                    if (m_PlayerTalentList[20].m_bHave && (m_PlayerUseData.m_iNowHp > ((float)m_PlayerUseData.m_iHp * 0.5f)))
                    {
                        fWugongColorX = 1.0f;
                    }
                }

                // The same hit and defense rules as TargetAtk, with the roles swapped.
                float fDodge = m_TargetUseData.m_fDodge - (m_PlayerUseData.m_fHit * m_ParameterDataNode.m_ParameterList[0]);
                if (fWugongColorX > fDodge)
                {
                    float fResistance = 0;
                    if (m_TargetUseData.m_iDeBuff != 3)
                    {
                        fResistance = (m_TargetUseData.m_iDef / m_ParameterDataNode.m_ParameterList[1]) * m_ParameterDataNode.m_ParameterList[2];
                        if (fResistance > m_ParameterDataNode.m_ParameterList[3])
                        {
                            fResistance = m_ParameterDataNode.m_ParameterList[3];
                        }
                    }

                    m_TargetBattleControl.m_bHit = true;

                    int iAtk = m_PlayerUseData.m_iAtk;
                    if (m_PlayerTalentList[61].m_bHave && m_PlayerUseData.m_iDeBuff == 3)
                    {
                        iAtk = (int)(m_PlayerUseData.m_iAtk * m_PlayerTalentList[61].m_fValue1);
                    }

                    if (iType == 0)
                    {
                        iAtkValue = iAtk - (int)(fResistance * iAtk);
                    }
                    else
                    {
                        m_PlayerUseData.m_iNowMp -= iMp;
                        SetPlayerMpBar();
                        iAtkValue = (int)(iAtk * m_WuGongNode.m_fHurt);
                        iAtkValue -= (int)(fResistance * iAtk);

                        // Only damage wugong that land give experience, by the damage before
                        // talents and color rules.
                        if (PlayerStatus.m_Instance.AddWuGongExp(m_WuGongNode.m_iID, iAtkValue))
                        {
                            string strPrompt = Game.KofuData.GetKofuName(m_WuGongNode.m_iID) + Game.StringData.GetWord(5, 140);
                            SetPrompt(strPrompt);
                        }
                    }
                    iAtkValue = CheckTalent(iType, iAtkValue);

                    // In auto mode, strategies 4 and 2 deal 10% more and strategy 1 deals 10%
                    // less, so 200 becomes 220 or 180.
                    if (m_iBattleType == 1)
                    {
                        if (m_iBattleStrategy == 4 || m_iBattleStrategy == 2)
                        {
                            iAtkValue += (int)(iAtkValue * 0.1f);
                        }
                        else if (m_iBattleStrategy == 1)
                        {
                            iAtkValue -= (int)(iAtkValue * 0.1f);
                        }
                    }

                    // Player color 0 against target 1 is restraint 1: damage times color parameter
                    // 0, or talent index 50's factor. Player 2 against target 0 is restraint 3, a
                    // gauge bonus in AtkEnd.
                    if (m_PlayerUseData.m_iWugongEffect == 0 && m_TargetUseData.m_iWugongEffect == 1)
                    {
                        m_iPlayerAtkRestraint = 1;
                        if (m_PlayerTalentList[50].m_bHave)
                        {
                            iAtkValue = (int)(iAtkValue * m_PlayerTalentList[50].m_fValue1);
                        }
                        else
                        {
                            iAtkValue = (int)(iAtkValue * m_ParameterWugongColor.m_ParameterList[0]);
                        }
                    }

                    if (m_PlayerUseData.m_iWugongEffect == 2 && m_TargetUseData.m_iWugongEffect == 0)
                    {
                        m_iPlayerAtkRestraint = 3;
                        m_PlayerUseData.m_bAddGather = true;
                    }

                    if (m_WuGongNode != null)
                    {
                        if (m_WuGongNode.m_iKofuAttachData == 4)
                        {
                            // Effect 4 grows with the player's lost HP; TargetAtk has a worked
                            // example of the same formula.
                            float fXmul = 1 + ((float)(m_PlayerUseData.m_iHp - m_PlayerUseData.m_iNowHp) / m_PlayerUseData.m_iHp / _KofuAttachNode.m_fValue1) * _KofuAttachNode.m_fValue2;
                            iAtkValue = (int)(iAtkValue * fXmul);
                        }
                        else if (m_WuGongNode.m_iKofuAttachData == 5)
                        {
                            if (m_TargetUseData.m_iDeBuff != 0)
                            {
                                iAtkValue = (int)(iAtkValue * _KofuAttachNode.m_fValue1);
                            }
                        }
                        else if (m_WuGongNode.m_iKofuAttachData == 6)
                        {
                            if (m_PlayerUseData.m_iDeBuff != 0)
                            {
                                iAtkValue = (int)(iAtkValue * _KofuAttachNode.m_fValue1);
                            }
                        }
                        else if (m_WuGongNode.m_iKofuAttachData == 7)
                        {
                            // Effect 7 rewards a fuller gauge: 1 + ((gauge − unlock level) /
                            // fValue1) × fValue2. Gauge 0.9, level 0.5, fValue1 0.1 and fValue2
                            // 0.1 give 1.4. PlayerUseWugong empties the gauge only after this
                            // call, so the full gauge is read.
                            float fXmul = 1 + ((m_fAtkBarValue - m_UseTime[m_iPlayerSkillIndex]) / _KofuAttachNode.m_fValue1) * _KofuAttachNode.m_fValue2;
                            iAtkValue = (int)(iAtkValue * fXmul);
                        }
                    }

                    // After the target's restraint 2, this damage is scaled once by color
                    // parameter 2.
                    if (m_TargetUseData.m_bHurtWeaken)
                    {
                        m_TargetUseData.m_bHurtWeaken = false;
                        iAtkValue = (int)(iAtkValue * m_ParameterWugongColor.m_ParameterList[2]);
                    }

                    // Talent index 21 scales the violent chance under debuff 4, and attach effect
                    // 2 and talent index 47 (wugong kind 2) add to it. On a violent hit, effect 9
                    // scales the target gauge by fValue1 and talent index 56 adds a further
                    // factor.
                    float fViolent = m_PlayerUseData.m_fViolentProbability;
                    fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (m_PlayerTalentList[21].m_bHave && m_PlayerUseData.m_iDeBuff == 4)
                    {
                        fViolent *= m_PlayerTalentList[21].m_fValue1;
                    }
                    if (m_WuGongNode != null)
                    {
                        if (m_WuGongNode.m_iKofuAttachData == 2)
                        {
                            fViolent += _KofuAttachNode.m_fValue1;
                        }
                        if (m_PlayerTalentList[47].m_bHave && m_WuGongNode.m_iKind == 2)
                        {
                            fViolent += m_PlayerTalentList[47].m_fValue1;
                        }
                    }

                    if (fWugongColorX < fViolent)
                    {
                        m_bViolent = true;
                        iAtkValue = (int)(iAtkValue * m_PlayerUseData.m_fViolentMagnification);
                        if (m_WuGongNode != null && m_WuGongNode.m_iKofuAttachData == 9)
                        {
                            m_fTargetAtkBarValue = m_fTargetAtkBarValue * _KofuAttachNode.m_fValue1;
                        }
                        if (m_PlayerTalentList[56].m_bHave)
                        {
                            iAtkValue = (int)(iAtkValue * m_PlayerTalentList[56].m_fValue1);
                        }
                    }
                    // The three reverse pairs of the color cycle (0 on 2, 1 on 0, 2 on 1) cut
                    // damage to 60%, so 200 becomes 120.
                    if (m_PlayerUseData.m_iWugongEffect == 0 && m_TargetUseData.m_iWugongEffect == 2)
                    {
                        iAtkValue = (int)(iAtkValue * 0.6f);
                    }
                    if (m_PlayerUseData.m_iWugongEffect == 1 && m_TargetUseData.m_iWugongEffect == 0)
                    {
                        iAtkValue = (int)(iAtkValue * 0.6f);
                    }
                    if (m_PlayerUseData.m_iWugongEffect == 2 && m_TargetUseData.m_iWugongEffect == 1)
                    {
                        iAtkValue = (int)(iAtkValue * 0.6f);
                    }

                    float fValue = UnityEngine.Random.Range(0f, 0.1f);
                    int iFValue2 = UnityEngine.Random.Range(0, 2);

                    if (iFValue2 == 0)
                    {
                        iAtkValue += (int)(iAtkValue * fValue);
                    }
                    else
                    {
                        iAtkValue -= (int)(iAtkValue * fValue);
                    }

                    // Talent index 40: when this is its chosen wugong and the player has at least
                    // fValue2 money, that much money is spent and added as flat damage.
                    if (m_WuGongNode != null && m_PlayerTalentList[40].m_bHave && m_WuGongNode.m_iID == (int)m_PlayerTalentList[40].m_fValue1 && PlayerStatus.m_Instance.m_iMoney >= m_PlayerTalentList[40].m_fValue2)
                    {
                        iAtkValue += (int)m_PlayerTalentList[40].m_fValue2;
                        PlayerStatus.m_Instance.AddPlayerValue(1, -m_PlayerTalentList[40].m_fValue2);
                    }

                    if (iAtkValue <= 0) { iAtkValue = 1; }

                    // The target's shield from attach 103 takes damage first. Shield 50 against
                    // damage 30 leaves shield 20 and damage 0; against damage 80, 30 gets through
                    // and the shield is gone.
                    if (m_TargetUseData.m_iWeaken > iAtkValue)
                    {
                        m_TargetUseData.m_iWeaken -= iAtkValue;
                        iAtkValue = 0;
                    }
                    else
                    {
                        iAtkValue -= m_TargetUseData.m_iWeaken;
                        m_TargetUseData.m_iWeaken = 0;
                    }

                    m_iAtkValue = iAtkValue;
                }
                else
                {
                    m_TargetBattleControl.m_bHit = false;
                    // A missed wugong still costs its MP.
                    if (iType != 0)
                    {
                        m_PlayerUseData.m_iNowMp -= iMp;
                        SetPlayerMpBar();
                    }
                }
            }

            // Debuff 5 drains parameter 8 of the player's max MP to the target after the action.
            if (m_PlayerUseData.m_iDeBuff == 5)
            {
                int iValue = (int)(m_PlayerUseData.m_iMp * m_ParameterDataNode.m_ParameterList[8]);
                m_PlayerUseData.m_iNowMp = m_PlayerUseData.m_iNowMp - iValue < 0 ? 0 : m_PlayerUseData.m_iNowMp - iValue;
                SetPlayerMpBar();
                AddTargetMp(iValue);
            }
        }

        /// <summary>
        /// The player's self-hit under debuff 4: own attack against own dodge, hit and defense. It
        /// then applies the plain-attack talents through CheckTalent(0, ...), the violent roll with
        /// talent index 21, the ±10% spread, the minimum of 1 and the player's own shield. Talent
        /// index 20 still forces the hit above half HP.
        /// </summary>
        private void PlayerAtkSelf()
        {
            int iAtkValue = 0;
            float fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);
            if (m_PlayerTalentList[20].m_bHave && (m_PlayerUseData.m_iNowHp > ((float)m_PlayerUseData.m_iHp * 0.5f)))
            {
                fWugongColorX = 1.0f;
            }

            m_PlayerUseData.m_iWugongEffect = -1;
            m_PlayerWugongEffect.SpriteName = "UIBattleImage14";

            if (fWugongColorX > m_PlayerUseData.m_fDodge - (m_PlayerUseData.m_fHit * m_ParameterDataNode.m_ParameterList[0]))
            {
                float fResistance = 0;
                if (m_PlayerUseData.m_iDeBuff != 3)
                {
                    fResistance = (m_PlayerUseData.m_iDef / m_ParameterDataNode.m_ParameterList[1]) * m_ParameterDataNode.m_ParameterList[2];
                    if (fResistance > m_ParameterDataNode.m_ParameterList[3])
                    {
                        fResistance = m_ParameterDataNode.m_ParameterList[3];
                    }
                }

                m_PlayerBattleControl.m_bHit = true;
                iAtkValue = m_PlayerUseData.m_iAtk - (int)(fResistance * m_PlayerUseData.m_iAtk);
                iAtkValue = CheckTalent(0, iAtkValue);

                float fViolent = m_PlayerUseData.m_fViolentProbability;
                fWugongColorX = UnityEngine.Random.Range(0.0f, 1.0f);
                if (m_PlayerTalentList[21].m_bHave && m_PlayerUseData.m_iDeBuff == 4)
                {
                    fViolent *= m_PlayerTalentList[21].m_fValue1;
                }
                if (fWugongColorX < fViolent)
                {
                    m_bViolent = true;
                    iAtkValue = (int)(iAtkValue * m_PlayerUseData.m_fViolentMagnification);
                }

                float fValue = UnityEngine.Random.Range(0f, 0.1f);
                int iFValue2 = UnityEngine.Random.Range(0, 2);

                if (iFValue2 == 0)
                {
                    iAtkValue += (int)(iAtkValue * fValue);
                }
                else
                {
                    iAtkValue -= (int)(iAtkValue * fValue);
                }

                if (iAtkValue <= 0) { iAtkValue = 1; }

                if (m_PlayerUseData.m_iWeaken > iAtkValue)
                {
                    m_PlayerUseData.m_iWeaken -= iAtkValue;
                    iAtkValue = 0;
                }
                else
                {
                    iAtkValue -= m_PlayerUseData.m_iWeaken;
                    m_PlayerUseData.m_iWeaken = 0;
                }

                m_iAtkValue = iAtkValue;
            }
            else
            {
                m_PlayerBattleControl.m_bHit = false;
            }
        }
        //玩家受傷播放特效
        public void SetPlayerSuffer(bool bSelf)
        {
            // Applies a stored attack result to the player. A self-hit uses the weapon's effects,
            // a plain target attack the NPC's own, and a target wugong its table effects; a
            // healing wugong ends the phase at once. On a hit it handles restraint 4, drain effect
            // 3, the number split, the HP loss, voices or the restraint popup, the violent voice,
            // talent 34's counter damage, the wugong's debuff with talents 13, 59 and 38, and
            // talent 33. On a miss it plays the dodge voice and dodge talents.
            string strHitEffect = string.Empty;
            string strAtkEffect = string.Empty;

            m_bPlayerSufferAtk = true;

            if (bSelf)
            {
                if (PlayerStatus.m_Instance.m_Weaponry != null)
                {
                    strAtkEffect = "skill" + PlayerStatus.m_Instance.m_Weaponry.m_iEffectType;
                    strHitEffect = "hit" + PlayerStatus.m_Instance.m_Weaponry.m_iEffectType;
                }
                else
                {
                    strAtkEffect = "skill100";
                    strHitEffect = "hit100";
                }
            }
            else
            {
                if (m_KofuDataNode == null)
                {
                    strHitEffect = m_NpcDataNode.m_strHitEffect;
                    strAtkEffect = m_NpcDataNode.m_strAtkEffect;
                }
                else
                {
                    if (m_KofuDataNode.m_iUseType == 1)
                    {
                        SufferAtkEnd();
                        return;
                    }

                    strHitEffect = m_KofuDataNode.m_strHitEffect;
                    strAtkEffect = "skill" + m_KofuDataNode.m_iKofuID;
                }
            }

            m_PlayerBattleControl.SetSufferAni(strHitEffect, strAtkEffect);

            // Being hit clears the player's debuff 4 at the next FixedUpdate.
            if (m_PlayerUseData.m_iDeBuff == 4)
            {
                m_PlayerUseData.m_fDebuffTime = 0;
            }

            KofuAttachNode _KofuAttachNode = null; //武學附加資料
            if (m_KofuDataNode != null)
            {
                _KofuAttachNode = Game.KofuAttachData.GetKofuAttachNode(m_KofuDataNode.m_iKofuOneEffect);
            }

            if (m_PlayerBattleControl.m_bHit)
            {
                if (m_PlayerUseData.m_iWugongEffect == 3 && m_TargetUseData.m_iWugongEffect == 3)
                {
                    m_iTargetAtkRestraint = 4;
                    m_PlayerUseData.m_iNowMp -= (int)(m_iAtkValue * m_ParameterWugongColor.m_ParameterList[3]);
                    SetPlayerMpBar();
                    m_PlayerUseData.m_bNoResistance = true;
                    m_PlayerUseData.m_bNextHurt = true;
                }

                if (m_KofuDataNode != null && m_KofuDataNode.m_iKofuOneEffect == 3)
                {
                    AddTargetHp((int)(m_iAtkValue * _KofuAttachNode.m_fValue1));
                }

                // The damage number is split into the effect's m_iDamageTime pieces by integer
                // division, so 100 over 3 shows 33 three times; an unknown effect gives 1 piece. A
                // self-hit looks up the hit effect, and other attacks the attack effect.
                EffectDataNode _EffectDataNode = null;
                if (bSelf)
                {
                    _EffectDataNode = Game.EffectData.GetEffectDataNode(strHitEffect);
                }
                else
                {
                    _EffectDataNode = Game.EffectData.GetEffectDataNode(strAtkEffect);
                }

                if (_EffectDataNode == null)
                {
                    m_iShowAmount = 1;
                }
                else
                {
                    m_iShowAmount = _EffectDataNode.m_iDamageTime;
                }
                LessPlayerHp(m_iAtkValue, m_bViolent, 0);
                m_PSkeletonAnimator.GetComponent<Renderer>().material.SetColor("_Black", new Color(0.31f, 0f, 0f, 0f));

                if (m_iTargetAtkRestraint != 0)
                {
                    if (!m_NpcDataNode.m_strAtkAudio.Equals("0"))
                    {
                        AudioSourceController.Singleton.PlayCharacterVoide(m_TargetSource, m_NpcDataNode.m_strAtkAudio);
                    }
                    ShowRestraintImage(m_iTargetAtkRestraint);
                    m_iTargetAtkRestraint = 0;
                    m_PlayerUseData.m_iWugongEffect = -1;
                    m_PlayerWugongEffect.SpriteName = "UIBattleImage14";
                }
                else
                {
                    if (m_NpcDataNode.m_AtkAudioList.Count != 0)
                    {
                        int iAudioIndex = UnityEngine.Random.Range(0, m_NpcDataNode.m_AtkAudioList.Count);
                        AudioSourceController.Singleton.PlayCharacterVoide(m_TargetSource, m_NpcDataNode.m_AtkAudioList[iAudioIndex]);
                    }
                }

                // These side effects apply only while the battle goes on.
                if (!m_bEnd)
                {
                    if (m_bViolent)
                    {
                        string strAudioName = Game.UserData.GetViolentAudio(PlayerStatus.m_Instance.m_iPlayerIndex);
                        if (!strAudioName.Equals("0"))
                        {
                            AudioSourceController.Singleton.PlayCharacterVoide(m_PlayerSource, strAudioName);
                        }
                    }

                    // Talent index 34 returns fValue1 of the damage to the target, except on
                    // self-hits.
                    if (m_PlayerTalentList[34].m_bHave && !bSelf)
                    {
                        int iHurt = (int)(m_iAtkValue * m_PlayerTalentList[34].m_fValue1);
                        LessTargetHp(iHurt, false, 1);
                    }

                    if (m_KofuDataNode != null && m_KofuDataNode.m_iUseType != 1)
                    {
                        if (CheckDebuff(m_KofuDataNode.m_iAttributes, m_PlayerUseData))
                        {
                            m_PlayerDeBuffIcon.GameObject.SetActive(true);
                            m_PlayerDeBuffIcon.SpriteName = "UIBattleImage" + (4 + m_KofuDataNode.m_iAttributes).ToString();
                            // Talent index 13 lengthens a new debuff (fValue2 for attribute 2,
                            // else fValue1). Index 59 multiplies the stored time for attribute 2.
                            // Index 38 raises the player's gauge speed until FixedUpdate ends the
                            // debuff.
                            if (m_PlayerTalentList[13].m_bHave)
                            {
                                if (m_KofuDataNode.m_iAttributes == 2)
                                {
                                    m_PlayerUseData.m_fDebuffTime += m_PlayerTalentList[13].m_fValue2;
                                }
                                else
                                {
                                    m_PlayerUseData.m_fDebuffTime += m_PlayerTalentList[13].m_fValue1;
                                }
                            }
                            if (m_PlayerTalentList[59].m_bHave && m_KofuDataNode.m_iAttributes == 2)
                            {
                                m_PlayerUseData.m_fDebuffTime = m_PlayerUseData.m_fDebuffTime * m_PlayerTalentList[59].m_fValue1;
                            }
                            if (m_PlayerTalentList[38].m_bHave)
                            {
                                m_fPlayerSpeed += m_PlayerTalentList[38].m_fValue1;
                            }
                            m_PlayerBattleControl.ShowDebuffEffect(m_KofuDataNode.m_iAttributes);
                        }
                    }
                    // Talent index 33: each hit has a 30% chance to drop the medicine and
                    // accessory flags and the item, and to call PlayerStatus.RemoveEquip(2, true).
                    if (m_PlayerTalentList[33].m_bHave)
                    {
                        if (PlayerStatus.m_Instance.m_Accessories != null)
                        {
                            float fValue = UnityEngine.Random.Range(0f, 1f);
                            if (fValue < 0.3)
                            {
                                if (m_PlayerUseData.m_bHaveMedicine)
                                {
                                    m_PlayerUseData.m_bHaveMedicine = false;
                                }
                                if (m_PlayerUseData.m_bHaveAccessories)
                                {
                                    m_PlayerUseData.m_bHaveAccessories = false;
                                }
                                m_PlayerItem_UITexture.mainTexture = null;
                                m_PlayerItem_UITexture.enabled = false;
                                m_PlayerItem_UITexture.enabled = true;
                                m_PlayerUseData.m_ItemData = null;
                                PlayerStatus.m_Instance.RemoveEquip(2, true);
                            }
                        }
                    }
                }
            }
            else
            {
                string strDodgeAudio = Game.UserData.GetDodgeAudio(PlayerStatus.m_Instance.m_iPlayerIndex);
                if (!strDodgeAudio.Equals("0"))
                {
                    AudioSourceController.Singleton.PlayCharacterVoide(m_PlayerSource, strDodgeAudio);
                }

                // On a dodge, talent index 53 restores fValue1 of max HP and MP, and index 55
                // primes a one-time factor that CheckTalent applies to the next attack.
                if (m_PlayerTalentList[53].m_bHave)
                {
                    AddPlayerHp((int)(m_PlayerUseData.m_iHp * m_PlayerTalentList[53].m_fValue1));
                    AddPlayerMp((int)(m_PlayerUseData.m_iMp * m_PlayerTalentList[53].m_fValue1));
                }

                if (m_PlayerTalentList[55].m_bHave)
                {
                    m_PlayerTalentList[55].m_iValue = 1;
                }

                // Attach effect 8 still deals fValue1 of the damage on a miss.
                if (m_KofuDataNode != null && m_KofuDataNode.m_iKofuOneEffect == 8)
                {
                    int iHurt = (int)(m_iAtkValue * _KofuAttachNode.m_fValue1);
                    LessPlayerHp(iHurt, false, 1);
                    if (m_PlayerUseData.m_iNowHp != 0)
                    {
                        ShowPlayerAfterimage();
                        m_PlayerBattleControl.m_bMissAni = true;
                    }
                }
                else
                {
                    ShowPlayerAfterimage();
                    m_PlayerBattleControl.m_bMissAni = true;
                }
            }
        }

        /// <summary>
        /// Talent index 10 revives the player once per battle with fValue1 of max HP. Its owned
        /// flag is dropped until StartCheckTalent sets it again for the next battle. Without it the
        /// player's skeleton fades and the loss screen follows.
        /// </summary>
        private void PlayerDieTalentCheck()
        {
            if (m_PlayerTalentList[10].m_bHave)
            {
                m_PlayerTalentList[10].m_bHave = false;
                m_bEnd = false;
                AddPlayerHp((int)(m_PlayerUseData.m_iHp * m_PlayerTalentList[10].m_fValue1));
            }
            else
            {
                m_bGather = false;
                m_bBattleImageOut = true;
                m_iLoseIndex = 0;
            }
        }

        /// <summary>
        /// Removes the hit tint (type 0 for the target, otherwise the player) and checks deaths. It
        /// is used when a debuff-1 loss kills before an attack.
        /// </summary>
        public void ReSetHeadColor(int iType)
        {
            if (iType == 0)
            {
                m_TSkeletonAnimator.GetComponent<Renderer>().material.SetColor("_Black", Color.black);
                if (m_TargetUseData.m_iNowHp == 0)
                {
                    m_bGather = false;
                    m_bBattleImageOut = true;
                    m_iLoseIndex = 1;
                }
            }
            else
            {
                m_PSkeletonAnimator.GetComponent<Renderer>().material.SetColor("_Black", Color.black);
                if (m_PlayerUseData.m_iNowHp == 0)
                {
                    PlayerDieTalentCheck();
                }
                if (m_TargetUseData.m_iNowHp == 0)
                {
                    m_bGather = false;
                    m_bBattleImageOut = true;
                    m_iLoseIndex = 1;
                }
            }
        }

        /// <summary>
        /// Adds the player's percent talents, then applies the multiplying ones. Percent: indexes 4
        /// and 9 always; for a plain attack, 6 when a weapon is held; for a wugong, 7, 8 and 6 by
        /// kind 1, 0 and 2; and 23 while HP is below fValue1 of max. Example: 15 + 5 = 20% on 150
        /// gives 180. Multipliers: 17 halves one hit once, 35 to 39 by attach id, 45, 48 and 51 by
        /// attribute, 41 when money is low, 42 per continuous battle, and 55 once after a dodge.
        /// </summary>
        private int CheckTalent(int iAtkType, int iLessValue)
        {
            int iPercentage = m_PlayerTalentList[4].m_iValue + m_PlayerTalentList[9].m_iValue;
            if (iAtkType == 0)
            {
                if (m_PlayerTalentList[6].m_bHave)
                {
                    if (PlayerStatus.m_Instance.m_Weaponry != null)
                    {
                        iPercentage += (int)m_PlayerTalentList[6].m_fValue1;
                    }
                }
            }
            else
            {
                KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(m_WuGongNode.m_iID);
                if (m_PlayerTalentList[7].m_bHave)
                {
                    if (_KofuDataNode.m_iKind == 1)
                    {
                        iPercentage += (int)m_PlayerTalentList[7].m_fValue1;
                    }
                }
                if (m_PlayerTalentList[8].m_bHave)
                {
                    if (_KofuDataNode.m_iKind == 0)
                    {
                        iPercentage += (int)m_PlayerTalentList[8].m_fValue1;
                    }
                }
                if (m_PlayerTalentList[6].m_bHave)
                {
                    if (_KofuDataNode.m_iKind == 2)
                    {
                        iPercentage += (int)m_PlayerTalentList[6].m_fValue1;
                    }
                }
            }
            if (m_PlayerTalentList[23].m_bHave && (m_PlayerUseData.m_iNowHp < (m_PlayerUseData.m_iHp * m_PlayerTalentList[23].m_fValue1)))
            {
                iPercentage += (int)m_PlayerTalentList[23].m_fValue2;
            }

            iLessValue += (int)(iLessValue * iPercentage * 0.01f);

            if (m_PlayerTalentList[17].m_bHave && m_PlayerTalentList[17].m_iValue == 1)
            {
                iLessValue = (int)(iLessValue * 0.5f);
                m_PlayerTalentList[17].m_iValue = 0;
            }
            if (m_WuGongNode != null)
            {
                if (m_PlayerTalentList[35].m_bHave && m_WuGongNode.m_iKofuAttachData == (int)m_PlayerTalentList[35].m_fValue1)
                {
                    iLessValue = (int)(iLessValue * m_PlayerTalentList[35].m_fValue2);
                }
                if (m_PlayerTalentList[36].m_bHave && m_WuGongNode.m_iKofuAttachData == (int)m_PlayerTalentList[36].m_fValue1)
                {
                    iLessValue = (int)(iLessValue * m_PlayerTalentList[36].m_fValue2);
                }
                if (m_PlayerTalentList[37].m_bHave && m_WuGongNode.m_iKofuAttachData == (int)m_PlayerTalentList[37].m_fValue1)
                {
                    iLessValue = (int)(iLessValue * m_PlayerTalentList[37].m_fValue2);
                }
                if (m_PlayerTalentList[39].m_bHave && m_WuGongNode.m_iKofuAttachData == (int)m_PlayerTalentList[39].m_fValue1)
                {
                    iLessValue = (int)(iLessValue * m_PlayerTalentList[39].m_fValue2);
                }
                if (m_PlayerTalentList[45].m_bHave && m_WuGongNode.m_iAttributes == (int)m_PlayerTalentList[45].m_fValue1)
                {
                    iLessValue = (int)(iLessValue * m_PlayerTalentList[45].m_fValue2);
                }
                if (m_PlayerTalentList[48].m_bHave && m_WuGongNode.m_iAttributes == (int)m_PlayerTalentList[48].m_fValue1)
                {
                    iLessValue = (int)(iLessValue * m_PlayerTalentList[48].m_fValue2);
                }
                if (m_PlayerTalentList[51].m_bHave && m_WuGongNode.m_iAttributes == (int)m_PlayerTalentList[51].m_fValue1)
                {
                    iLessValue = (int)(iLessValue * m_PlayerTalentList[51].m_fValue2);
                }
            }
            if (m_PlayerTalentList[41].m_bHave && PlayerStatus.m_Instance.m_iMoney < (int)m_PlayerTalentList[41].m_fValue1)
            {
                iLessValue = (int)(iLessValue * m_PlayerTalentList[41].m_fValue2);
            }
            if (m_PlayerTalentList[42].m_bHave)
            {
                if (PlayerStatus.m_Instance.m_iContinuousBattle != 0)
                {
                    // Example: fValue1 0.05 with 4 battles in a row gives ×1.2.
                    iLessValue = (int)(iLessValue * (1 + m_PlayerTalentList[42].m_fValue1 * PlayerStatus.m_Instance.m_iContinuousBattle));
                }
            }

            if (m_PlayerTalentList[55].m_bHave && m_PlayerTalentList[55].m_iValue == 1)
            {
                m_PlayerTalentList[55].m_iValue = 0;
                iLessValue = (int)(iLessValue * m_PlayerTalentList[55].m_fValue1);
            }
            return iLessValue;
        }

        /// <summary>
        /// Decides whether a side uses its item. iType 0 is a manual use and always triggers. iType
        /// 1 is the check after being hit: use type 1 triggers below UseValue percent HP, 2 below
        /// that percent MP, and 3 to 7 when the matching debuff 1 to 5 is on. On use the heal
        /// effect plays and AddUtility applies the item. A single-use item is then gone; a lasting
        /// one stays for Update's ticks.
        /// </summary>
        public void CheckItemUse(BattleUseData _BattleUseData, int iType)
        {
            bool bTrigger = false;
            float fValue = 0;

            if (iType == 1)
            {
                if (_BattleUseData.m_ItemData.m_iUseType == 1)
                {
                    if (_BattleUseData.m_iType == 0)
                    {
                        // The percentages come from the bar fills: a fill of 0.25 gives 25, which
                        // triggers against a UseValue of 30.
                        fValue = m_PlayerHpBar.fillAmount * 100;
                    }
                    else
                    {
                        fValue = m_TargetHpBar.fillAmount * 100;
                    }

                    if (fValue < _BattleUseData.m_ItemData.m_iUseValue)
                    {
                        bTrigger = true;
                    }
                }
                else if (_BattleUseData.m_ItemData.m_iUseType == 2)
                {
                    if (_BattleUseData.m_iType == 0)
                    {
                        fValue = m_PlayerMpBar.fillAmount * 100;
                    }
                    else
                    {
                        fValue = m_TargetMpBar.fillAmount * 100;
                    }

                    if (fValue < _BattleUseData.m_ItemData.m_iUseValue)
                    {
                        bTrigger = true;
                    }
                }
                else
                {
                    if (_BattleUseData.m_iDeBuff != 0)
                    {
                        if (_BattleUseData.m_ItemData.m_iUseType == 3 && _BattleUseData.m_iDeBuff == 1)
                        {
                            // Setting the resistance to 100 makes CheckDebuff's limit 1 − 100 −
                            // extra, below any roll, so the cure also blocks that debuff for the
                            // rest of the battle.
                            _BattleUseData.m_fResistance1 = 100f;
                            bTrigger = true;
                        }
                        if (_BattleUseData.m_ItemData.m_iUseType == 4 && _BattleUseData.m_iDeBuff == 2)
                        {
                            _BattleUseData.m_fResistance2 = 100f;
                            bTrigger = true;
                        }
                        if (_BattleUseData.m_ItemData.m_iUseType == 5 && _BattleUseData.m_iDeBuff == 3)
                        {
                            _BattleUseData.m_fResistance3 = 100f;
                            bTrigger = true;
                        }
                        if (_BattleUseData.m_ItemData.m_iUseType == 6 && _BattleUseData.m_iDeBuff == 4)
                        {
                            _BattleUseData.m_fResistance4 = 100f;
                            bTrigger = true;
                        }
                        if (_BattleUseData.m_ItemData.m_iUseType == 7 && _BattleUseData.m_iDeBuff == 5)
                        {
                            _BattleUseData.m_fResistance5 = 100f;
                            bTrigger = true;
                        }

                        if (bTrigger)
                        {
                            _BattleUseData.m_iDeBuff = 0;
                            _BattleUseData.m_bStop = false;
                            if (_BattleUseData.m_iType == 0)
                            {
                                m_PlayerDeBuffIcon.GameObject.SetActive(false);
                            }
                            else
                            {
                                m_TargetDeBuffIcon.GameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            else
            {
                bTrigger = true;
            }

            if (bTrigger)
            {
                AudioSourceController.Singleton.PlayUISource("Sys26");

                // Using medicine costs the player's whole gauge: ReSetBtnStatus empties it, and
                // then gathering resumes.
                if (_BattleUseData.m_iType == 0)
                {
                    m_PlayerBattleControl.ShowReBloodEffect();
                    m_PlayerUseData.m_bHaveMedicine = false;
                    m_PlayerItemIcon.Texture = null;
                    m_PlayerItem_UITexture.enabled = false;
                    m_PlayerItem_UITexture.enabled = true;
                    ReSetBtnStatus();
                    m_bGather = true;
                }
                else
                {
                    m_TargetBattleControl.ShowReBloodEffect();
                    m_TargetUseData.m_bHaveMedicine = false;
                    m_TargetItemIcon.Texture = null;
                    m_TargetItemIcon.GameObject.SetActive(false);
                }

                AddUtility(_BattleUseData.m_ItemData, _BattleUseData);
                // AddUtility sets m_bItemTrigger for a kind 0 item with a restore flag; without it
                // the item is used up now.
                if (!_BattleUseData.m_bItemTrigger)
                {
                    _BattleUseData.m_ItemData = null;

                    if (_BattleUseData.m_iType == 0)
                    {
                        PlayerStatus.m_Instance.m_Accessories = null;
                    }
                }
                else
                {
                    if (_BattleUseData.m_iType == 0)
                    {
                        // A lasting player item moves to m_ItemContinuedData, which Update's tick
                        // reads. The equipped slot is cleared either way.
                        if (_BattleUseData.m_ItemData.m_iHpRestore != 0 || _BattleUseData.m_ItemData.m_iMpRestore != 0)
                        {
                            _BattleUseData.m_ItemContinuedData = PlayerStatus.m_Instance.m_Accessories;
                            PlayerStatus.m_Instance.m_Accessories = null;
                        }
                        else
                        {
                            _BattleUseData.m_ItemData = null;
                            PlayerStatus.m_Instance.m_Accessories = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides both afterimages.
        /// </summary>
        public void PlayAfterimageEnd()
        {
            m_PlayerAtkAfterimage.GameObject.SetActive(false);
            m_TargetAtkAfterimage.GameObject.SetActive(false);
        }

        /// <summary>
        /// Tries to put debuff iAttributes (1 to 5) on a side; 0, or a debuff already of that kind,
        /// does nothing. A roll below 1 − resistance − extra resistance applies it, so resistance
        /// 0.3 with extra 0.1 gives a 60% chance. The debuff lasts parameter 9 seconds. Attribute 2
        /// also stops the gauge, and its timer restarts in ReStartGather. An attribute above 5
        /// keeps the limit at 100 and always applies.
        /// </summary>
        private bool CheckDebuff(int iAttributes, BattleUseData _BattleUseData)
        {
            if (iAttributes == 0)
            {
                return false;
            }
            if (_BattleUseData.m_iDeBuff == iAttributes)
            {
                return false;
            }

            float fValue = UnityEngine.Random.Range(0.0f, 1.0f);

            // After restraint 4 both flags are set. The first call here only clears m_bNextHurt;
            // the next one sets the roll to −1, which passes any limit above −1.
            if (_BattleUseData.m_bNextHurt)
            {
                _BattleUseData.m_bNextHurt = false;
            }
            else if (_BattleUseData.m_bNoResistance)
            {
                fValue = -1;
                _BattleUseData.m_bNoResistance = false;
            }

            float fLimit = 100;
            if (iAttributes == 1)
            {
                fLimit = 1 - _BattleUseData.m_fResistance1 - _BattleUseData.m_fAddResistance;
            }
            else if (iAttributes == 2)
            {
                fLimit = 1 - _BattleUseData.m_fResistance2 - _BattleUseData.m_fAddResistance;
            }
            else if (iAttributes == 3)
            {
                fLimit = 1 - _BattleUseData.m_fResistance3 - _BattleUseData.m_fAddResistance;
            }
            else if (iAttributes == 4)
            {
                fLimit = 1 - _BattleUseData.m_fResistance4 - _BattleUseData.m_fAddResistance;
            }
            else if (iAttributes == 5)
            {
                fLimit = 1 - _BattleUseData.m_fResistance5 - _BattleUseData.m_fAddResistance;
            }

            if (fValue < fLimit)
            {
                _BattleUseData.m_fDebuffTime = Time.time + m_ParameterDataNode.m_ParameterList[9];
                _BattleUseData.m_iDeBuff = iAttributes;
                if (iAttributes == 2)
                {
                    _BattleUseData.m_bSetStopeTime = true;
                    _BattleUseData.m_bStop = true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies an item's nonzero utility lines to one side. Type 0 heals value percent of max
        /// HP (20 on 500 gives 100), and type 1 does the same for MP. A kind 0 item with a restore
        /// flag starts a lasting effect here on its first application: m_bItemTrigger, an end time
        /// and the next tick time. Talent index 5 scales player heals, and with talent 58 the HP
        /// line hurts instead. Types 2 to 13 add the raw value to the stat, as AddValue does.
        /// </summary>
        private void AddUtility(ItemDataNode _ItemDataNode, BattleUseData _BattleUseData)
        {
            for (int i = 0; i < _ItemDataNode.m_UtilityList.Count; i++)
            {
                if (_ItemDataNode.m_UtilityList[i].m_fValue == 0)
                {
                    continue;
                }

                int iType = _ItemDataNode.m_UtilityList[i].m_iType;
                float fValue = _ItemDataNode.m_UtilityList[i].m_fValue;

                if (iType == 0)
                {
                    if (_ItemDataNode.m_iHpRestore == 1 && !_BattleUseData.m_bItemTrigger)
                    {
                        if (_ItemDataNode.m_iKind == 0)
                        {
                            _BattleUseData.m_bItemTrigger = true;
                        }
                        _BattleUseData.m_fContinuedTime = Time.time + m_fItemTime;
                        _BattleUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
                    }
                    int iValue = (int)(fValue * _BattleUseData.m_iHp * 0.01f);

                    if (_BattleUseData.m_iType == 0)
                    {
                        if (m_PlayerTalentList[5].m_bHave)
                        {
                            iValue = (int)(iValue * m_PlayerTalentList[5].m_fValue1);
                        }
                        if (m_PlayerTalentList[58].m_bHave)
                        {
                            LessPlayerHp(iValue, false, 1);
                            if (_BattleUseData.m_iNowHp == 0)
                            {
                                PlayerDieTalentCheck();
                            }
                        }
                        else
                        {
                            AddPlayerHp(iValue);
                        }
                    }
                    else
                    {
                        AddTargetHp(iValue);
                    }
                }
                else if (iType == 1)
                {
                    if (_ItemDataNode.m_iMpRestore == 1 && !_BattleUseData.m_bItemTrigger)
                    {
                        if (_ItemDataNode.m_iKind == 0)
                        {
                            _BattleUseData.m_bItemTrigger = true;
                        }
                        _BattleUseData.m_fContinuedTime = Time.time + m_fItemTime;
                        _BattleUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
                    }
                    int iValue = (int)(fValue * _BattleUseData.m_iMp * 0.01f);

                    if (_BattleUseData.m_iType == 0)
                    {
                        if (m_PlayerTalentList[5].m_bHave)
                        {
                            // Computed in one expression, so there is only one truncation.
                            iValue = (int)(_BattleUseData.m_iMp * (fValue * 0.01f * m_PlayerTalentList[5].m_fValue1));
                        }
                        AddPlayerMp(iValue);
                    }
                    else
                    {
                        AddTargetMp(iValue);
                    }
                }
                else if (iType == 2)
                {
                    _BattleUseData.m_iAtk += (int)fValue;
                }
                else if (iType == 3)
                {
                    _BattleUseData.m_iDef += (int)fValue;
                }
                else if (iType == 4)
                {
                    _BattleUseData.m_fViolentProbability += fValue;
                }
                else if (iType == 5)
                {
                    _BattleUseData.m_fViolentMagnification += fValue;
                }
                else if (iType == 6)
                {
                    _BattleUseData.m_fDodge += fValue;
                }
                else if (iType == 7)
                {
                    _BattleUseData.m_fHit += fValue;
                }
                else if (iType == 8)
                {
                    _BattleUseData.m_fSpeed += fValue;
                }
                else if (iType == 9)
                {
                    _BattleUseData.m_fResistance1 += fValue;
                }
                else if (iType == 10)
                {
                    _BattleUseData.m_fResistance2 += fValue;
                }
                else if (iType == 11)
                {
                    _BattleUseData.m_fResistance3 += fValue;
                }
                else if (iType == 12)
                {
                    _BattleUseData.m_fResistance4 += fValue;
                }
                else if (iType == 13)
                {
                    _BattleUseData.m_fResistance5 += fValue;
                }
            }
        }

        /// <summary>
        /// Pressing slows time almost to a stop (timeScale 1e-7), which also halts FixedUpdate's
        /// gauges and every wait based on Time.time; releasing opens the target stat panel.
        /// BtnExplanationCloseOnPress restores normal time.
        /// </summary>
        private void BtnExplanationOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnExplanation.SpriteName = "UIBattleBtn4";
                Time.timeScale = 0.0000001f;
            }
            else
            {
                m_BtnExplanation.SpriteName = "UIBattleBtn3";
                m_ExplanationBase.GameObject.SetActive(true);
                m_TragetStatusGropu.GameObject.SetActive(true);
                m_BtnExplanation.GameObject.SetActive(false);
                m_BtnExplanationClose.GameObject.SetActive(true);
            }
        }

        private void BtnExplanationCloseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnExplanationClose.SpriteName = "UIBattleBtn6";
            }
            else
            {
                m_BtnExplanationClose.SpriteName = "UIBattleBtn5";
                m_ExplanationBase.GameObject.SetActive(false);
                m_TragetStatusGropu.GameObject.SetActive(false);
                m_BtnExplanation.GameObject.SetActive(true);
                m_BtnExplanationClose.GameObject.SetActive(false);
                Time.timeScale = 1f;
            }
        }

        /// <summary>
        /// Releasing pauses time the same way and opens the strategy panel, with the select box on
        /// the current strategy and its text 5/260 plus the strategy number.
        /// </summary>
        private void BtnStrategyOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnStrategy.SpriteName = "UIBattleBtn10";
            }
            else
            {
                m_BtnStrategy.SpriteName = "UIBattleBtn9";
                Time.timeScale = 0.0000001f;
                m_StrategyGroup.GameObject.SetActive(true);
                m_StrategySelectBox.parent = m_StrategyIconList[m_iBattleStrategy].GameObject.transform;
                m_StrategySelectBox.localPosition = new Vector3(68f, 0f, 0f);
                m_LabelStrategy.Text = Game.StringData.GetWord(5, 260 + m_iBattleStrategy);
            }
        }

        /// <summary>
        /// Closing without OK drops the browsed choice.
        /// </summary>
        private void BtnStrategyCloseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnStrategyClose.SpriteName = "UIBattleStrategyBtn1";
            }
            else
            {
                m_BtnStrategyClose.SpriteName = "UIBattleStrategyBtn2";
                m_StrategyGroup.GameObject.SetActive(false);
                m_iSelectStrategy = m_iBattleStrategy;
                Time.timeScale = 1f;
            }
        }

        /// <summary>
        /// Only moves the select box and its text; nothing changes until OK.
        /// </summary>
        private void StrategyIconOnClick(GameObject go)
        {
            int iIndex = go.GetComponent<ImageIndex>().m_iIndex;
            if (iIndex == m_iSelectStrategy)
            {
                return;
            }
            m_iSelectStrategy = iIndex;
            m_StrategySelectBox.parent = m_StrategyIconList[iIndex].GameObject.transform;
            m_StrategySelectBox.localPosition = new Vector3(68f, 0f, 0f);
            m_LabelStrategy.Text = Game.StringData.GetWord(5, 260 + iIndex);
        }

        /// <summary>
        /// On release, a different choice resets the auto cursors, saves the strategy to
        /// PlayerStatus and picks the next action under it; time then runs again.
        /// </summary>
        private void BtnStrategyOkOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnStrategyOk.SpriteName = "UIBattleStrategyBtn4";
                m_LabelStrategyOk.color = new Color(0.07f, 0.07f, 0.07f);
                m_LabelStrategyOk.effectColor = Color.white;
            }
            else
            {
                m_BtnStrategyOk.SpriteName = "UIBattleStrategyBtn3";
                m_LabelStrategyOk.color = new Color(0.96f, 0.94f, 0.86f);
                m_LabelStrategyOk.effectColor = new Color(0.24f, 0.18f, 0.14f);
                if (m_iBattleStrategy != m_iSelectStrategy)
                {
                    m_iUseIndex = 0;
                    m_iAtkWugongCount = 0;
                    m_iBattleStrategy = m_iSelectStrategy;
                    PlayerStatus.m_Instance.m_iBattleStrategy = m_iBattleStrategy;
                    PlayerStrategyAtk();
                }
                m_StrategyGroup.GameObject.SetActive(false);
                Time.timeScale = 1f;
            }
        }

        /// <summary>
        /// Hover text id is 201 plus the color; the tooltip sits right of the player icon. Nothing
        /// shows while there is no color.
        /// </summary>
        private void PlayerWugongEffectBoxOnHover(GameObject go, bool bState)
        {
            if (m_PlayerUseData.m_iWugongEffect == -1)
            {
                return;
            }
            if (bState)
            {
                m_WugongEffectTooltip.GameObject.SetActive(true);
                int iValue = 201 + m_PlayerUseData.m_iWugongEffect;
                m_LabelWugongEffect.Text = Game.StringData.GetWord(5, iValue);
                m_WugongEffectTooltip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.18f, go.transform.position.y - 0.07f, 0);
            }
            else
            {
                m_WugongEffectTooltip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same as the player version, placed left of the target icon.
        /// </summary>
        private void TargetWugongEffectBoxOnHover(GameObject go, bool bState)
        {
            if (m_TargetUseData.m_iWugongEffect == -1)
            {
                return;
            }
            if (bState)
            {
                m_WugongEffectTooltip.GameObject.SetActive(true);
                int iValue = 201 + m_TargetUseData.m_iWugongEffect;
                m_LabelWugongEffect.Text = Game.StringData.GetWord(5, iValue);
                m_WugongEffectTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 0.18f, go.transform.position.y - 0.07f, 0);
            }
            else
            {
                m_WugongEffectTooltip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Debuff text id is 204 plus the debuff number. Nothing shows without a debuff.
        /// </summary>
        private void PlayerDeBuffIconOnHover(GameObject go, bool bState)
        {
            if (m_PlayerUseData.m_iDeBuff == 0)
            {
                return;
            }
            if (bState)
            {
                m_WugongEffectTooltip.GameObject.SetActive(true);
                int iValue = 204 + m_PlayerUseData.m_iDeBuff;
                m_LabelWugongEffect.Text = Game.StringData.GetWord(5, iValue);
                m_WugongEffectTooltip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.21f, go.transform.position.y - 0.1f, 0);
            }
            else
            {
                m_WugongEffectTooltip.GameObject.SetActive(false);
            }
        }

        private void TargetDeBuffIconOnHover(GameObject go, bool bState)
        {
            if (m_TargetUseData.m_iDeBuff == 0)
            {
                return;
            }
            if (bState)
            {
                m_WugongEffectTooltip.GameObject.SetActive(true);
                int iValue = 204 + m_TargetUseData.m_iDeBuff;
                m_LabelWugongEffect.Text = Game.StringData.GetWord(5, iValue);
                m_WugongEffectTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 0.21f, go.transform.position.y - 0.1f, 0);
            }
            else
            {
                m_WugongEffectTooltip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The [FFF3D6] and [-] around the text are an NGUI color tag.
        /// </summary>
        private void SetItemTip(ItemDataNode _ItemDataNode)
        {
            m_LabelItemName.Text = _ItemDataNode.m_strName;
            m_LabelTooltip.Text = "[FFF3D6]" + _ItemDataNode.m_strInstructions + "[-]";
        }

        private void TargetItemIconOnHover(GameObject go, bool bState)
        {
            if (m_TargetUseData.m_ItemData == null)
            {
                return;
            }

            if (bState)
            {
                SetItemTip(m_TargetUseData.m_ItemData);
                m_LabelTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 1f, go.transform.position.y, 0f);
                m_ItemTooltipGroup.GameObject.SetActive(true);
            }
            else
            {
                m_ItemTooltipGroup.GameObject.SetActive(false);
            }
        }

        private void PlayerItemIconOnHover(GameObject go, bool bState)
        {
            if (m_PlayerUseData.m_ItemData == null)
            {
                return;
            }

            if (bState)
            {
                SetItemTip(m_PlayerUseData.m_ItemData);
                m_LabelTooltip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.2f, go.transform.position.y, 0f);
                m_ItemTooltipGroup.GameObject.SetActive(true);
            }
            else
            {
                m_ItemTooltipGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Acts only while the gauges run. With medicine and the attack button open, it uses the
        /// item, and death is checked because talent 58 turns the heal into damage. Otherwise it
        /// stops the battle, hands off to UIStatus with the next battle id and hides this layer.
        /// </summary>
        private void PlayerItemIconOnClick(GameObject go)
        {
            if (!m_bGather) { return; }

            m_ItemTooltipGroup.GameObject.SetActive(false);

            if (m_PlayerUseData.m_bHaveMedicine && m_bAtkBtnShow)
            {
                CheckItemUse(m_PlayerUseData, 0);
                if (m_PlayerUseData.m_iNowHp == 0)
                {
                    PlayerDieTalentCheck();
                }
            }
            else
            {
                m_bGather = false;
                m_PlayerBattleControl.ReBloodEffectCheck();
                Game.UI.Get<UIStatus>().BattleShow(m_BattleDataNode.m_iNextBattleID);
                m_Group.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the wugong tooltip: name, MP, damage as a percent of attack (1.4 shows "140"),
        /// text 153 for healing or 152 for damage, attribute text 39 plus the attribute, and the
        /// one-effect explanation. The background is the label height plus 119. If its bottom would
        /// fall below the screen, the tooltip moves to the screen bottom and is raised by that
        /// height.
        /// </summary>
        private void WugongBtnOnHover(GameObject go, bool bState)
        {
            int iIndex = go.GetComponent<ImageIndex>().m_iIndex;
            if (this.m_EquipWugong[iIndex] == 0)
            {
                return;
            }
            if (bState)
            {
                WuGongNode _WuGongNode = PlayerStatus.m_Instance.GetKofu(m_EquipWugong[iIndex]);
                KofuDataNode _KofuDataNode = Game.KofuData.GetKofuDataNode(_WuGongNode.m_iID);
                m_LabelWugongName.Text = _KofuDataNode.m_strName;
                m_LabelWugongMp.Text = _WuGongNode.m_iMp.ToString();
                string strTooltip = string.Empty;
                string strHurt = string.Empty;
                if (_WuGongNode.m_iUseType == 1)
                {
                    strHurt = (_WuGongNode.m_fHurt * 100).ToString("0");
                    strTooltip = string.Format(Game.StringData.GetWord(5, 153), strHurt);
                }
                else
                {
                    strHurt = (_WuGongNode.m_fHurt * 100).ToString("0");
                    strTooltip = string.Format(Game.StringData.GetWord(5, 152), strHurt);
                }
                m_WugongTooltip.Text = strTooltip;
                m_LabelAttributes.Text = Game.StringData.GetWord(5, 39 + _KofuDataNode.m_iAttributes);

                if (_KofuDataNode.m_iKofuOneEffect != 0)
                {
                    KofuAttachNode _KofuAttachNode = Game.KofuAttachData.GetKofuAttachNode(_KofuDataNode.m_iKofuOneEffect);
                    m_WugongTooltip.Text += "\n[30BBA6]" + _KofuAttachNode.m_strExplanation + "[-]";
                }
                UISprite _UISprite = this.m_WugongTooltipBackgroud.GetComponent<UISprite>();
                _UISprite.height = m_WugongTooltip.GetComponent<UILabel>().height + 119;

                m_WugongTooltip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.2f, go.transform.position.y, 0);
                Vector3 _Vector3 = Camera.main.WorldToScreenPoint(m_WugongTooltip.GameObject.transform.position);
                float fYLimit = _Vector3.y - _UISprite.height;
                if (fYLimit < 0)
                {
                    m_WugongTooltip.GameObject.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(_Vector3.x, 0, _Vector3.z));
                    m_WugongTooltip.GameObject.transform.localPosition = new Vector3(m_WugongTooltip.GameObject.transform.localPosition.x, m_WugongTooltip.GameObject.transform.localPosition.y + _UISprite.height, m_WugongTooltip.GameObject.transform.localPosition.z);
                }
                m_WugongTooltip.GameObject.SetActive(true);
            }
            else
            {
                m_WugongTooltip.GameObject.SetActive(false);
            }
        }

        //顯示玩家傷害數值
        private void ShowTargetHurtValue(int iValue, bool bViolent)
        {
            // Shows the main damage number over the target, split into m_iShowAmount equal pieces.
            // The sequence is skipped while another one runs on either side. A violent hit also
            // plays the violent word and light. Only the first piece starts here;
            // ShowTargetWordEnd chains the rest.
            if (m_bShowPValue)
            {
                return;
            }
            m_bShowPValue = true;
            int iWordValue = iValue / m_iShowAmount;
            m_bPWordViolent = bViolent;
            m_iOutAmount = 0;
            for (int i = 0; i < m_iShowAmount; i++)
            {
                m_TargetHurtValueList[i].m_LabelValue.text = iWordValue.ToString();
            }

            if (bViolent)
            {
                m_TargetViolentWord.GameObject.SetActive(true);
                m_TViolentWord_TweenScale.Play(true);
                m_TViolentWord_TweenPosition.Play(true);
                m_TargetViolentLight.GameObject.SetActive(true);
                m_TViolentLight_TweenScale.Play(true);
                m_TViolentLight_TweenPosition.Play(true);
                m_TViolentLight_TweenAlpha.Play(true);
            }

            m_LabelTargetValuePosList[m_iShowIndex].GameObject.SetActive(true);
            m_TargetHurtValueList[m_iShowIndex].m_Value_TweenScale.Play(true);
            m_TargetHurtValueList[m_iShowIndex].m_Value_TweenPosition.Play(true);
        }

        /// <summary>
        /// Runs after a piece lands. On a violent hit it shakes the camera and, from the second
        /// piece on, flashes the light for 0.1 s. With pieces left, this one fades out and the next
        /// shows 0.1 s later. The last one fades out, or on a violent hit waits 0.4 s in Update
        /// before TargetValueScaleOut.
        /// </summary>
        public void ShowTargetWordEnd()
        {
            if (m_bPWordViolent)
            {
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.StopShaking();
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakeUsingPreset(0);
                if (m_iShowIndex != 0)
                {
                    m_TargetViolentLight.GetComponent<UISprite>().color = new Color(1, 1, 1, 1f);
                    StartCoroutine(ShowTargetLight(0.1f));
                }
            }

            if (m_iShowIndex + 1 < m_iShowAmount)
            {
                TargetValuePosOut();
                StartCoroutine(TargetWaitNext(0.1f));
            }
            else
            {
                if (!m_bPWordViolent)
                {
                    TargetValuePosOut();
                }
                else
                {
                    m_bShowTargetValue = true;
                    m_ShowTargetWaitTime = Time.time + 0.4f;
                }
            }
        }

        /// <summary>
        /// Hides the flash light again after the delay.
        /// </summary>
        IEnumerator ShowTargetLight(float fWaitTime)
        {
            yield return new WaitForSeconds(fWaitTime);
            m_TargetViolentLight.GetComponent<UISprite>().color = new Color(1, 1, 1, 0f);
        }

        /// <summary>
        /// Advances to the next piece after the delay and starts it.
        /// </summary>
        IEnumerator TargetWaitNext(float fWaitTime)
        {
            yield return new WaitForSeconds(fWaitTime);
            m_iShowIndex++;
            m_LabelTargetValuePosList[m_iShowIndex].GameObject.SetActive(true);
            m_TargetHurtValueList[m_iShowIndex].m_Value_TweenScale.Play(true);
            m_TargetHurtValueList[m_iShowIndex].m_Value_TweenPosition.Play(true);
        }

        /// <summary>
        /// Fades the current piece's position object out.
        /// </summary>
        private void TargetValuePosOut()
        {
            m_LabelTargetValuePos_TweenPositionList[m_iShowIndex].Play(true);
            m_LabelTargetValuePos_TweenAlpha[m_iShowIndex].Play(true);
        }

        /// <summary>
        /// Counts faded pieces. When all have gone, it hides and rewinds every slot and frees
        /// m_bShowPValue. After a violent hit the last piece never fades this way, so
        /// TargetWordOutEnd does the reset instead.
        /// </summary>
        public void TargetValuePosOutEnd()
        {
            m_iOutAmount++;
            if (m_iOutAmount >= m_iShowAmount)
            {
                m_iShowIndex = 0;
                m_iOutAmount = 0;
                m_bShowPValue = false;
                for (int i = 0; i < m_LabelTargetValuePosList.Count; i++)
                {
                    m_LabelTargetValuePosList[i].GameObject.SetActive(false);
                    m_TargetHurtValueList[i].m_Value_TweenPosition.ResetToBeginning();
                    m_TargetHurtValueList[i].m_Value_TweenScale.ResetToBeginning();
                    m_LabelTargetValuePos_TweenPositionList[i].ResetToBeginning();
                    m_LabelTargetValuePos_TweenAlpha[i].ResetToBeginning();
                }
            }
        }

        /// <summary>
        /// Shrinks the violent word and the last piece backward and fades them; m_bOutScale tells
        /// TargetWordOutEnd to reset.
        /// </summary>
        private void TargetValueScaleOut()
        {
            m_bOutScale = true;
            m_TViolentWord_TweenScale.Play(false);
            m_TViolentWord_TweenAlpha.Play(true);
            m_TargetHurtValueList[m_iShowAmount - 1].m_Value_TweenScale.Play(false);
            m_TargetHurtValueList[m_iShowAmount - 1].m_Value_TweenAlpha.Play(true);
        }

        /// <summary>
        /// Full reset after a violent sequence: hides the word and light, rewinds every tween and
        /// frees the number display.
        /// </summary>
        public void TargetWordOutEnd()
        {
            if (m_bOutScale)
            {
                m_bOutScale = false;
                m_TargetViolentWord.GameObject.SetActive(false);
                m_TargetViolentLight.GameObject.SetActive(false);
                m_TViolentWord_TweenAlpha.ResetToBeginning();
                m_TViolentWord_TweenPosition.ResetToBeginning();
                m_TViolentLight_TweenScale.ResetToBeginning();
                m_TViolentLight_TweenPosition.ResetToBeginning();
                m_TViolentLight_TweenAlpha.ResetToBeginning();
                m_iShowIndex = 0;
                m_iOutAmount = 0;
                m_bShowPValue = false;
                for (int i = 0; i < m_LabelTargetValuePosList.Count; i++)
                {
                    m_LabelTargetValuePosList[i].GameObject.SetActive(false);
                    m_TargetHurtValueList[i].m_Value_TweenPosition.ResetToBeginning();
                    m_TargetHurtValueList[i].m_Value_TweenScale.ResetToBeginning();
                    m_TargetHurtValueList[i].m_Value_TweenAlpha.ResetToBeginning();
                    m_LabelTargetValuePos_TweenPositionList[i].ResetToBeginning();
                    m_LabelTargetValuePos_TweenAlpha[i].ResetToBeginning();
                }
            }
        }

        //追加
        private void ShowTargetOtherWord(int iValue, int iType)
        {
            // Queues a secondary number over the target, shown one second later.
            StartCoroutine(WatiTargetOtherWord(1f, iValue, iType));
        }

        IEnumerator WatiTargetOtherWord(float fWaitTime, int iValue, int iType)
        {
            yield return new WaitForSeconds(fWaitTime);
            DoTargetOtherWord(iValue, iType);
        }

        /// <summary>
        /// Uses the first free of the three slots and colors it by type (0 red, 1 blue, 2 green, 3
        /// yellow). With all three busy, the number is dropped.
        /// </summary>
        private void DoTargetOtherWord(int iValue, int iType)
        {
            for (int i = 0; i < m_LabelTOtherValuePos.Count; i++)
            {
                if (!m_LabelTOtherValuePos[i].GameObject.activeSelf)
                {
                    m_LabelTOtherValuePos[i].GameObject.SetActive(true);
                    m_LabelTOtherValue[i].m_LabelValue.text = iValue.ToString();
                    if (iType == 0)
                    {
                        m_LabelTOtherValue[i].m_LabelValue.bitmapFont = m_BattleRed;
                    }
                    else if (iType == 1)
                    {
                        m_LabelTOtherValue[i].m_LabelValue.bitmapFont = m_BattleBlue;
                    }
                    else if (iType == 2)
                    {
                        m_LabelTOtherValue[i].m_LabelValue.bitmapFont = m_BattleGreen;
                    }
                    else if (iType == 3)
                    {
                        m_LabelTOtherValue[i].m_LabelValue.bitmapFont = m_BattelYellow;
                    }
                    m_LabelTOtherValue[i].m_Value_TweenScale.Play(true);
                    m_LabelTOtherValue[i].m_Value_TweenPosition.Play(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Second stage of a secondary number: it moves and fades out.
        /// </summary>
        public void ShowTargetOtherWordEnd(TweenPosition _TweenPosition, TweenAlpha _TweenAlpha)
        {
            _TweenPosition.Play(true);
            _TweenAlpha.Play(true);
        }

        /// <summary>
        /// Frees the slot named by goPos's ImageIndex and rewinds its tweens so it can be reused.
        /// </summary>
        public void TargetOtherValuePosOutEnd(GameObject goPos, TweenPosition _TweenPosition, TweenAlpha _TweenAlpha)
        {
            int iIndex = goPos.GetComponent<ImageIndex>().m_iIndex;
            m_LabelTOtherValuePos[iIndex].GameObject.SetActive(false);
            m_LabelTOtherValue[iIndex].m_Value_TweenScale.ResetToBeginning();
            m_LabelTOtherValue[iIndex].m_Value_TweenPosition.ResetToBeginning();
            _TweenPosition.ResetToBeginning();
            _TweenAlpha.ResetToBeginning();
        }

        //顯示敵方傷害數值
        private void ShowPlayerHurtValue(int iValue, bool bViolent)
        {
            // Player-side twin of ShowTargetHurtValue, using the same busy flag and piece
            // counters.
            if (m_bShowPValue)
            {
                return;
            }
            m_bShowPValue = true;
            int iWordValue = iValue / m_iShowAmount;
            m_bPWordViolent = bViolent;
            m_iOutAmount = 0;
            for (int i = 0; i < m_iShowAmount; i++)
            {
                m_PlayerHurtValueList[i].m_LabelValue.text = iWordValue.ToString();
            }

            if (bViolent)
            {
                m_PlayerViolentWord.GameObject.SetActive(true);
                m_PViolentWord_TweenScale.Play(true);
                m_PViolentWord_TweenPosition.Play(true);
                m_PlayerViolentLight.GameObject.SetActive(true);
                m_PViolentLight_TweenScale.Play(true);
                m_PViolentLight_TweenPosition.Play(true);
                m_PViolentLight_TweenAlpha.Play(true);
            }

            m_LabelPlayerValuePosList[m_iShowIndex].GameObject.SetActive(true);
            m_PlayerHurtValueList[m_iShowIndex].m_Value_TweenScale.Play(true);
            m_PlayerHurtValueList[m_iShowIndex].m_Value_TweenPosition.Play(true);
        }

        /// <summary>
        /// Player-side twin of ShowTargetWordEnd.
        /// </summary>
        public void ShowWordEnd()
        {
            if (m_bPWordViolent)
            {
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.StopShaking();
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakeUsingPreset(0);
                if (m_iShowIndex != 0)
                {
                    m_PlayerViolentLight.GetComponent<UISprite>().color = new Color(1, 1, 1, 1f);
                    StartCoroutine(ShowLight(0.1f));
                }
            }

            if (m_iShowIndex + 1 < m_iShowAmount)
            {
                ValuePosOut();
                StartCoroutine(WaitNext(0.1f));
            }
            else
            {
                if (!m_bPWordViolent)
                {
                    ValuePosOut();
                }
                else
                {
                    m_bShowValue = true;
                    m_ShowWaitTime = Time.time + 0.4f;
                }
            }
        }

        IEnumerator ShowLight(float fWaitTime)
        {
            yield return new WaitForSeconds(fWaitTime);
            m_PlayerViolentLight.GetComponent<UISprite>().color = new Color(1, 1, 1, 0f);
        }

        /// <summary>
        /// Advances to the next piece after the delay and starts it.
        /// </summary>
        IEnumerator WaitNext(float fWaitTime)
        {
            yield return new WaitForSeconds(fWaitTime);
            m_iShowIndex++;
            m_LabelPlayerValuePosList[m_iShowIndex].GameObject.SetActive(true);
            m_PlayerHurtValueList[m_iShowIndex].m_Value_TweenScale.Play(true);
            m_PlayerHurtValueList[m_iShowIndex].m_Value_TweenPosition.Play(true);
        }

        private void ValuePosOut()
        {
            m_LabelPlayerValuePos_TweenPositionList[m_iShowIndex].Play(true);
            m_LabelPlayerValuePos_TweenAlpha[m_iShowIndex].Play(true);
        }

        /// <summary>
        /// Player-side twin of TargetValuePosOutEnd; WordOutEnd handles the violent case.
        /// </summary>
        public void ValuePosOutEnd()
        {
            m_iOutAmount++;
            if (m_iOutAmount >= m_iShowAmount)
            {
                m_iShowIndex = 0;
                m_iOutAmount = 0;
                m_bShowPValue = false;
                for (int i = 0; i < m_LabelPlayerValuePosList.Count; i++)
                {
                    m_LabelPlayerValuePosList[i].GameObject.SetActive(false);
                    m_PlayerHurtValueList[i].m_Value_TweenPosition.ResetToBeginning();
                    m_PlayerHurtValueList[i].m_Value_TweenScale.ResetToBeginning();
                    m_LabelPlayerValuePos_TweenPositionList[i].ResetToBeginning();
                    m_LabelPlayerValuePos_TweenAlpha[i].ResetToBeginning();
                }
            }
        }

        /// <summary>
        /// Shrinks the player's violent word and last piece; WordOutEnd resets once m_bOutScale is
        /// seen.
        /// </summary>
        private void ValueScaleOut()
        {
            m_bOutScale = true;
            m_PViolentWord_TweenScale.Play(false);
            m_PViolentWord_TweenAlpha.Play(true);
            m_PlayerHurtValueList[m_iShowAmount - 1].m_Value_TweenScale.Play(false);
            m_PlayerHurtValueList[m_iShowAmount - 1].m_Value_TweenAlpha.Play(true);
        }

        public void WordOutEnd()
        {
            if (m_bOutScale)
            {
                m_bOutScale = false;
                m_PlayerViolentWord.GameObject.SetActive(false);
                m_PlayerViolentLight.GameObject.SetActive(false);
                m_PViolentWord_TweenAlpha.ResetToBeginning();
                m_PViolentWord_TweenPosition.ResetToBeginning();
                m_PViolentLight_TweenScale.ResetToBeginning();
                m_PViolentLight_TweenPosition.ResetToBeginning();
                m_PViolentLight_TweenAlpha.ResetToBeginning();
                m_iShowIndex = 0;
                m_iOutAmount = 0;
                m_bShowPValue = false;
                for (int i = 0; i < m_LabelPlayerValuePosList.Count; i++)
                {
                    m_LabelPlayerValuePosList[i].GameObject.SetActive(false);
                    m_PlayerHurtValueList[i].m_Value_TweenPosition.ResetToBeginning();
                    m_PlayerHurtValueList[i].m_Value_TweenScale.ResetToBeginning();
                    m_PlayerHurtValueList[i].m_Value_TweenAlpha.ResetToBeginning();
                    m_LabelPlayerValuePos_TweenPositionList[i].ResetToBeginning();
                    m_LabelPlayerValuePos_TweenAlpha[i].ResetToBeginning();
                }
            }
        }

        /// <summary>
        /// Player-side secondary numbers. The first shows at once; any queued within 0.45 s of the
        /// last one waits 0.5 s, so numbers queued close together are spaced out.
        /// </summary>
        private void ShowOtherWord(int iValue, int iType)
        {
            float fValue = 0;
            if (m_bWaitOtherValue)
            {
                fValue = 0.5f;
            }

            StartCoroutine(WatiOtherWord(fValue, iValue, iType));
        }

        /// <summary>
        /// Sets the window before waiting, so the flag also covers the call that opened it.
        /// </summary>
        IEnumerator WatiOtherWord(float fWaitTime, int iValue, int iType)
        {
            m_bWaitOtherValue = true;
            m_fPlayerWordTime = Time.time;
            yield return new WaitForSeconds(fWaitTime);
            DoOtherWord(iValue, iType);
        }

        /// <summary>
        /// Same slot search and colors as DoTargetOtherWord, on the player side.
        /// </summary>
        private void DoOtherWord(int iValue, int iType)
        {
            for (int i = 0; i < m_LabelPOtherValuePos.Count; i++)
            {
                if (!m_LabelPOtherValuePos[i].GameObject.activeSelf)
                {
                    m_LabelPOtherValuePos[i].GameObject.SetActive(true);
                    m_LabelPOtherValue[i].m_LabelValue.text = iValue.ToString();
                    if (iType == 0)
                    {
                        m_LabelPOtherValue[i].m_LabelValue.bitmapFont = m_BattleRed;
                    }
                    else if (iType == 1)
                    {
                        m_LabelPOtherValue[i].m_LabelValue.bitmapFont = m_BattleBlue;
                    }
                    else if (iType == 2)
                    {
                        m_LabelPOtherValue[i].m_LabelValue.bitmapFont = m_BattleGreen;
                    }
                    else if (iType == 3)
                    {
                        m_LabelPOtherValue[i].m_LabelValue.bitmapFont = m_BattelYellow;
                    }
                    m_LabelPOtherValue[i].m_Value_TweenScale.Play(true);
                    m_LabelPOtherValue[i].m_Value_TweenPosition.Play(true);
                    break;
                }
            }
        }

        public void ShowOtherWordEnd(TweenPosition _TweenPosition, TweenAlpha _TweenAlpha)
        {
            _TweenPosition.Play(true);
            _TweenAlpha.Play(true);
        }

        public void OtherValuePosOutEnd(GameObject goPos, TweenPosition _TweenPosition, TweenAlpha _TweenAlpha)
        {
            int iIndex = goPos.GetComponent<ImageIndex>().m_iIndex;
            m_LabelPOtherValuePos[iIndex].GameObject.SetActive(false);
            m_LabelPOtherValue[iIndex].m_Value_TweenScale.ResetToBeginning();
            m_LabelPOtherValue[iIndex].m_Value_TweenPosition.ResetToBeginning();
            _TweenPosition.ResetToBeginning();
            _TweenAlpha.ResetToBeginning();
        }

        /// <summary>
        /// Shows the end panel after the fade. Base reward is (damage dealt + damage taken) /
        /// parameter 0 of table 13 plus round / parameter 1; 3000 + 1200 over 100 gives 42, and
        /// round 10 over 5 adds 2, for 44. A loss shows only that. A win also grants and lists the
        /// battle's rewards. Talent index 30 adds to the amount after the labels are set, and the
        /// total goes to PlayerStatus value 2.
        /// </summary>
        public void BattleEnd()
        {
            ParameterDataNode _ParameterDataNode = Game.ParameterData.GetParameterDataNode(13);
            int iRewardAmount = (int)((m_iTotalAtkValue + m_iTotalHurt) / _ParameterDataNode.m_ParameterList[0]);
            iRewardAmount += (int)(PlayerStatus.m_Instance.m_iNowRound / _ParameterDataNode.m_ParameterList[1]);

            m_EndGroup.GameObject.SetActive(true);
            m_HideGroup.GameObject.SetActive(false);
            m_BattleBtnGroup.GameObject.SetActive(false);

            string strAudioName = string.Empty;
            if (m_iLoseIndex == 0)
            {
                AudioSourceController.Singleton.PlayUISource("Sys28");
                strAudioName = Game.UserData.GetBattleLoseAudio(PlayerStatus.m_Instance.m_iPlayerIndex);

                m_LoseGroup.GameObject.SetActive(true);
                m_LoseRewardIcon.Texture = ResourceManager.LoadItemTexture(2);
                m_LabelLoseRewardName.Text = Game.StringData.GetWord(5, 112) + Game.StringData.GetWord(5, 115);
                m_LabelLoseRewardAmount.Text = iRewardAmount.ToString();
            }
            else if (m_iLoseIndex == 1)
            {
                AudioSourceController.Singleton.PlayUISource("Sys33");
                strAudioName = Game.UserData.GetBattleWinAudio(PlayerStatus.m_Instance.m_iPlayerIndex);

                m_WinGroup.GameObject.SetActive(true);
                m_RewardIcon[0].Texture = ResourceManager.LoadItemTexture(2);
                m_LabelRewardName[0].Text = Game.StringData.GetWord(5, 112) + Game.StringData.GetWord(5, 115);
                m_LabelRewardAmount[0].Text = iRewardAmount.ToString();
                m_RewardBaseList[0].GameObject.SetActive(true);

                // Reward rows 1 and 2 follow the base row, and m_iRewardAmount counts them so
                // PlayRewardTweenEnd knows which row is last. Type 1 adds money and type 25 gives
                // the item whose id is the value.
                if (m_BattleDataNode.m_iRewardID != 0)
                {
                    RewardDataNode _RewardDataNode = Game.RewardData.GetReward(m_BattleDataNode.m_iRewardID);
                    m_iRewardAmount += _RewardDataNode.m_RewardTypeList.Count;

                    for (int i = 0; i < _RewardDataNode.m_RewardTypeList.Count; i++)
                    {
                        string strName = string.Empty;
                        string strValue = string.Empty;
                        if (_RewardDataNode.m_RewardTypeList[i].m_iType == 1)
                        {
                            m_RewardIcon[i + 1].Texture = ResourceManager.LoadItemTexture(1);

                            strName = Game.StringData.GetWord(5, 112) + Game.StringData.GetWord(5, 114);
                            strValue = _RewardDataNode.m_RewardTypeList[i].m_fValue.ToString();
                            PlayerStatus.m_Instance.AddPlayerValue(1, _RewardDataNode.m_RewardTypeList[i].m_fValue);
                        }
                        else if (_RewardDataNode.m_RewardTypeList[i].m_iType == 25)
                        {
                            m_RewardIcon[i + 1].Texture = ResourceManager.LoadItemTexture((int)_RewardDataNode.m_RewardTypeList[i].m_fValue);

                            strName = Game.ItemData.GetItemName((int)_RewardDataNode.m_RewardTypeList[i].m_fValue);
                            strValue = "1";
                            PlayerStatus.m_Instance.AddPlayerValue(25, _RewardDataNode.m_RewardTypeList[i].m_fValue);
                        }

                        m_LabelRewardName[i + 1].Text = strName;
                        m_LabelRewardAmount[i + 1].Text = strValue;

                        m_RewardBaseList[i + 1].GameObject.SetActive(true);
                    }
                }
            }

            if (!strAudioName.Equals("0"))
            {
                AudioSourceController.Singleton.PlayCharacterVoide(m_PlayerSource, strAudioName);
            }

            if (m_PlayerTalentList[30].m_bHave)
            {
                iRewardAmount += (int)m_PlayerTalentList[30].m_fValue1;
            }
            PlayerStatus.m_Instance.AddPlayerValue(2, iRewardAmount);

            m_EndBase_TweenAlpha.ResetToBeginning();
            m_EndBase_TweenAlpha.Play(true);

            if (m_iLoseIndex == 0)
            {
                m_LoseIcon_TweenPosition.ResetToBeginning();
                m_LoseIcon_TweenPosition.Play(true);
                m_LoseBase_TweenPosition.ResetToBeginning();
                m_LoseBase_TweenPosition.Play(true);
                m_LoseRewardBase_TweenPosition.ResetToBeginning();
                m_LoseRewardBase_TweenPosition.Play(true);
            }
            else if (m_iLoseIndex == 1)
            {
                m_WinIcon_TweenPosition.ResetToBeginning();
                m_WinBase_TweenPosition.ResetToBeginning();
                m_WinIcon_TweenPosition.Play(true);
                m_WinBase_TweenPosition.Play(true);
                for (int i = 0; i < m_RewardBase_TweenPositionList.Count; i++)
                {
                    m_RewardBase_TweenPositionList[i].ResetToBeginning();
                    m_RewardBase_TweenPositionList[i].Play(true);
                }
            }
        }

        /// <summary>
        /// Leaves the battle once m_bClose allows it. A loss opens the lose talk, or the end screen
        /// when there is none, and resets the win streak. A win opens the win talk, resetting the
        /// streak, or else chains into the next battle with the streak raised; a wild battle also
        /// tells UIMap and resets the streak. BattleEndReSet then restores the layer.
        /// </summary>
        private void EndGroupBaseOnClick(GameObject go)
        {
            if (m_bClose)
            {
                if (m_iLoseIndex == 0)
                {
                    if (m_BattleDataNode.m_iLoseTalk == 0)
                    {
                        Game.UI.Get<UIEnd>().Show((int)EndIndex.EndIndex_End1);
                    }
                    else
                    {
                        UITalk _UITalk = Game.UI.Get<UITalk>();
                        _UITalk.m_bAfterTalk = false;
                        _UITalk.Show(m_BattleDataNode.m_iLoseTalk);
                    }
                    PlayerStatus.m_Instance.m_iContinuousBattle = 0;
                }
                else
                {
                    if (m_BattleDataNode.m_iWinTalkID != 0)
                    {
                        UITalk _UITalk = Game.UI.Get<UITalk>();
                        _UITalk.m_bAfterTalk = false;
                        _UITalk.Show(m_BattleDataNode.m_iWinTalkID);
                        PlayerStatus.m_Instance.m_iContinuousBattle = 0;
                    }
                    else
                    {
                        if (m_BattleDataNode.m_iNextBattleID != 0)
                        {
                            PlayerStatus.m_Instance.m_iContinuousBattle++;
                            Game.UI.Get<UITransitions>().ShowTransitionsBattle(m_BattleDataNode.m_iNextBattleID);
                        }
                    }
                    if (m_bWildBattle)
                    {
                        Game.UI.Get<UIMap>().WildBattleWin();
                        PlayerStatus.m_Instance.m_iContinuousBattle = 0;
                    }
                }
                BattleEndReSet();
                m_bWildBattle = false;
            }
        }

        /// <summary>
        /// Clears effects and phase flags, drops lasting items already used, plays the current
        /// map's music, returns every group to its pre-battle visibility and rewinds both fighters'
        /// slide tweens, so the next Show starts from the same layout.
        /// </summary>
        private void BattleEndReSet()
        {
            m_PlayerBattleControl.ClearEffect();
            m_TargetBattleControl.ClearEffect();

            if (m_PlayerUseData.m_bItemTrigger)
            {
                PlayerStatus.m_Instance.m_Accessories = null;
            }
            if (m_TargetUseData.m_bItemTrigger)
            {
                m_TargetUseData.m_ItemData = null;
            }
            m_bClose = false;

            int iMapIndex = Game.UI.Get<UIMap>().GetMapImdex();
            AudioSourceController.Singleton.PlayBgm("Map" + iMapIndex);

            if (m_bAtking)
            {
                m_bAtking = false;
            }
            if (m_bPlayerAtk)
            {
                m_bPlayerAtk = false;
            }
            if (m_bTargetAtk)
            {
                m_bTargetAtk = false;
            }
            if (m_bTargetSufferAtk)
            {
                m_bTargetSufferAtk = false;
            }
            if (m_bPlayerSufferAtk)
            {
                m_bPlayerSufferAtk = false;
            }

            m_Group.GameObject.SetActive(false);
            m_BattleGroup.GameObject.SetActive(false);
            m_ExplanationGroup.GameObject.SetActive(false);
            m_BattleBtnGroup.GameObject.SetActive(true);
            m_HideGroup.GameObject.SetActive(true);
            m_EndGroup.GameObject.SetActive(false);
            m_WinGroup.GameObject.SetActive(false);
            m_LoseGroup.GameObject.SetActive(false);
            m_PlayerDeBuffIcon.GameObject.SetActive(false);
            m_TargetDeBuffIcon.GameObject.SetActive(false);
            m_WugongEffectTooltip.GameObject.SetActive(false);
            m_WugongTooltip.GameObject.SetActive(false);
            m_ItemTooltipGroup.GameObject.SetActive(false);
            m_PlayerBattleControl.GetComponent<TweenPosition>().ResetToBeginning();
            m_TargetBattleControl.GetComponent<TweenPosition>().ResetToBeginning();
        }

        /// <summary>
        /// Rows finish in turn. When row iIndex + 1 equals the shown count, the panel becomes
        /// clickable 0.5 s later.
        /// </summary>
        public void PlayRewardTweenEnd(int iIndex)
        {
            if (m_iRewardAmount == (iIndex + 1))
            {
                m_bWin = true;
                m_fShowWinTime = Time.time + 0.5f;
            }
        }

        /// <summary>
        /// Moves the battle clock each fixed step while m_bGather is on. The player gauge grows by
        /// speed × rate / 60 and stops at 1: 0.5 × 0.7 / 60 ≈ 0.0058 per step, about 52 steps to
        /// reach 0.3. It opens the button and unlocks slots, and the target gauge fires TargetAtk
        /// at its level unless an attack is playing. Periodic talents and debuff expiry for both
        /// sides are checked here too.
        /// </summary>
        void FixedUpdate()
        {
            if (m_bGather)
            {
                if (!m_PlayerUseData.m_bStop)
                {
                    m_fAtkBarValue += m_fPlayerSpeed * m_fSpeed / 60;
                    if (m_fAtkBarValue > 1)
                    {
                        m_fAtkBarValue = 1;
                    }
                    m_AccumulationBar.fillAmount = m_fAtkBarValue;
                    m_AccumulationSlider.value = m_fAtkBarValue;

                    if (m_fAtkBarValue >= 0.3f && !m_bAtkBtnShow)
                    {
                        AtkBtnOpen();
                    }

                    for (int i = 0; i < m_UseTime.Length; i++)
                    {
                        if (m_UseTime[i] == 0) { continue; }
                        if (m_iBattleType == 0)
                        {
                            if (m_fAtkBarValue >= m_UseTime[i] && !m_ShowWuGongColor[i])
                            {
                                SkillOpen(i);
                            }
                        }
                        else
                        {
                            // Auto strategies shift unlock levels: 1 lowers them by 10% and 2
                            // raises them by 10%, so 0.6 becomes 0.54 or 0.66.
                            float fValue = m_UseTime[i];
                            if (m_iBattleStrategy == 1)
                            {
                                fValue -= fValue * 0.1f;
                            }
                            else if (m_iBattleStrategy == 2)
                            {
                                fValue += fValue * 0.1f;
                            }

                            if (m_fAtkBarValue >= fValue && !m_ShowWuGongColor[i])
                            {
                                SkillOpen(i);
                            }
                        }
                    }
                }
                if (!m_TargetUseData.m_bStop)
                {
                    m_fTargetAtkBarValue += m_TargetUseData.m_fSpeed * m_fSpeed / 60;
                    m_TargetAccumulationBar.fillAmount = m_fTargetAtkBarValue;
                    m_TargetAccumulationSlider.value = m_fTargetAtkBarValue;
                    // The target gauge is not capped. While an attack plays it keeps rising, and
                    // it fires as soon as m_bAtking clears.
                    if (m_fTargetAtkBarValue >= m_fTargetAtkValue && !m_bAtking)
                    {
                        m_fTargetAtkBarValue = 0;
                        TargetAtk();
                    }
                }

                if (m_PlayerTalentList[19].m_bHave && (Time.time >= m_fTalentHpTime))
                {
                    m_fTalentHpTime = Time.time + m_PlayerTalentList[19].m_fValue1;
                    AddPlayerHp((int)(m_PlayerUseData.m_iHp * m_PlayerTalentList[19].m_fValue2));
                }
                if (m_PlayerTalentList[18].m_bHave && (Time.time >= m_fTalentMpTime))
                {
                    m_fTalentMpTime = Time.time + m_PlayerTalentList[18].m_fValue1;
                    AddPlayerMp((int)(m_PlayerUseData.m_iMp * m_PlayerTalentList[18].m_fValue2));
                }

                if (m_TargetUseData.m_iDeBuff != 0 && Time.time >= m_TargetUseData.m_fDebuffTime)
                {
                    m_TargetUseData.m_iDeBuff = 0;
                    m_TargetUseData.m_bStop = false;
                    m_TargetDeBuffIcon.GameObject.SetActive(false);
                }
                // Talent index 38's speed bonus is taken back when the player's debuff ends.
                if (m_PlayerUseData.m_iDeBuff != 0 && Time.time >= m_PlayerUseData.m_fDebuffTime)
                {
                    m_PlayerUseData.m_iDeBuff = 0;
                    m_PlayerUseData.m_bStop = false;
                    m_PlayerDeBuffIcon.GameObject.SetActive(false);
                    if (m_PlayerTalentList[38].m_bHave)
                    {
                        m_fPlayerSpeed -= m_PlayerTalentList[38].m_fValue1;
                    }
                }
            }
        }

        /// <summary>
        /// Per-frame work: input and auto actions while gathering, the end of the attack phase, the
        /// secondary number window, lasting item and accessory ticks, the end fade, the opening
        /// waits, the win delay and the timed shrink of violent numbers.
        /// </summary>
        void Update()
        {
            if (m_bGather)
            {
                // In manual mode, keys 1 to 5 fire unlocked slots, and Space presses and releases
                // the attack button in one frame.
                if (m_iBattleType == 0)
                {
                    if (Input.GetKeyDown(KeyCode.Alpha1))
                    {
                        if (m_EquipWugong[0] != 0 && !m_WugongMask[0].GameObject.activeSelf)
                        {
                            WugongBtnOnClick(m_WugongBtnList[0].GameObject);
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.Alpha2))
                    {
                        if (m_EquipWugong[1] != 0 && !m_WugongMask[1].GameObject.activeSelf)
                        {
                            WugongBtnOnClick(m_WugongBtnList[1].GameObject);
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.Alpha3))
                    {
                        if (m_EquipWugong[2] != 0 && !m_WugongMask[2].GameObject.activeSelf)
                        {
                            WugongBtnOnClick(m_WugongBtnList[2].GameObject);
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.Alpha4))
                    {
                        if (m_EquipWugong[3] != 0 && !m_WugongMask[3].GameObject.activeSelf)
                        {
                            WugongBtnOnClick(m_WugongBtnList[3].GameObject);
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.Alpha5))
                    {
                        if (m_EquipWugong[4] != 0 && !m_WugongMask[4].GameObject.activeSelf)
                        {
                            WugongBtnOnClick(m_WugongBtnList[4].GameObject);
                        }
                    }
                    if (Input.GetKeyDown(KeyCode.Space) && m_bAtkBtnShow)
                    {
                        AtkBtnOnPress(null, true);
                        AtkBtnOnPress(null, false);
                    }
                }
                else
                {
                    // Auto mode runs the action PlayerStrategyAtk chose as soon as it is
                    // available. Using it clears m_bGather, so it runs once per gauge.
                    if (m_bSkill)
                    {
                        if (m_EquipWugong[m_iPlayerSkillIndex] != 0 && !m_WugongMask[m_iPlayerSkillIndex].GameObject.activeSelf)
                        {
                            PlayerUseWugong(m_WugongBtnList[m_iPlayerSkillIndex].GameObject);
                        }
                    }
                    else
                    {
                        if (m_bAtkBtnShow)
                        {
                            AtkBtnOnPress(null, true);
                            AtkBtnOnPress(null, false);
                        }
                    }
                }

                // B uses the medicine, or leaves the battle when there is none to use.
                if (Input.GetKeyDown(KeyCode.B))
                {
                    PlayerItemIconOnClick(m_PlayerItemIcon.GameObject);
                }
            }

            // The attack phase is over when neither side is attacking or reacting; gathering then
            // restarts.
            if (m_bAtking && !m_bPlayerAtk && !m_bTargetAtk && !m_bTargetSufferAtk && !m_bPlayerSufferAtk)
            {
                m_bAtking = false;
                ReStartGather();
            }

            if (m_bWaitOtherValue && Time.time >= m_fPlayerWordTime + 0.45f)
            {
                m_bWaitOtherValue = false;
            }

            // Lasting effects tick every m_fSpacingTime seconds until their end time, while
            // accessories tick for as long as the battle runs.
            if (m_bReStore)
            {
                //玩家持續性藥品修補
                if (m_PlayerUseData.m_bItemTrigger)
                {
                    //持續性修補時間已過
                    if (Time.time > m_PlayerUseData.m_fContinuedTime)
                    {
                        m_PlayerUseData.m_bItemTrigger = false;
                        m_PlayerUseData.m_ItemContinuedData = null;
                    }
                    else
                    {
                        if (Time.time >= m_PlayerUseData.m_fTriggerTime)
                        {
                            m_PlayerUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
                            AddUtility(m_PlayerUseData.m_ItemContinuedData, m_PlayerUseData);
                        }
                    }
                }
                //敵方持續性藥品修補
                if (m_TargetUseData.m_bItemTrigger)
                {
                    //持續性修補時間已過
                    if (Time.time > m_TargetUseData.m_fContinuedTime)
                    {
                        m_TargetUseData.m_bItemTrigger = false;
                        m_TargetUseData.m_ItemData = null;
                    }
                    else
                    {
                        if (Time.time >= m_TargetUseData.m_fTriggerTime)
                        {
                            m_TargetUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
                            AddUtility(m_TargetUseData.m_ItemData, m_TargetUseData);
                        }
                    }
                }
                //玩家持續性飾物修補
                if (m_PlayerUseData.m_bHaveAccessories)
                {
                    if (Time.time >= m_PlayerUseData.m_fTriggerTime)
                    {
                        m_PlayerUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
                        AddUtility(PlayerStatus.m_Instance.m_Accessories, m_PlayerUseData);
                    }
                }
                //敵方持續性飾物修補
                if (m_TargetUseData.m_bHaveAccessories)
                {
                    if (Time.time >= m_TargetUseData.m_fTriggerTime)
                    {
                        m_TargetUseData.m_fTriggerTime = Time.time + m_fSpacingTime;
                        AddUtility(m_TargetUseData.m_ItemData, m_TargetUseData);
                    }
                }
            }

            // Fades the loser's skeleton alpha by 1 per second, about one second in all, then
            // opens the end panel.
            if (m_bBattleImageOut)
            {
                SkeletonAnimator _SkeletonAnimator = null;
                if (m_iLoseIndex == 0)
                {
                    _SkeletonAnimator = m_PSkeletonAnimator;
                }
                else
                {
                    _SkeletonAnimator = m_TSkeletonAnimator;
                }
                _SkeletonAnimator.skeleton.A -= 1f * Time.deltaTime;

                if (_SkeletonAnimator.skeleton.A <= 0)
                {
                    _SkeletonAnimator.skeleton.A = 0;
                    m_bBattleImageOut = false;
                    BattleEnd();
                }
            }

            //開場等待結束
            if (m_bStartWait)
            {
                if (Time.time >= m_fWaitTime)
                {
                    m_bStartWait = false;
                    m_UpBase_TweenPosition.Play(true);
                    m_BottomBase_TweenPosition.Play(true);
                    m_PlayerBattleControl.GetComponent<TweenPosition>().Play(true);
                    m_TargetBattleControl.GetComponent<TweenPosition>().Play(true);
                }
            }

            // Sends the banners out along End to Out and plays the frame tweens backward.
            // StartBasePlayEnd, with m_bOut now true, finishes the opening.
            if (m_bWait)
            {
                if (Time.time >= m_fWaitTime)
                {
                    m_LeftImage_TweenPosition.from = m_LeftEndPos;
                    m_LeftImage_TweenPosition.to = m_LeftOutPos;
                    m_RightImage_TweenPosition.from = m_RightEndPos;
                    m_RightImage_TweenPosition.to = m_RightOutPos;
                    m_LeftImage_TweenPosition.ResetToBeginning();
                    m_RightImage_TweenPosition.ResetToBeginning();
                    m_bWait = false;

                    m_LeftImage_TweenPosition.Play(true);
                    m_RightImage_TweenPosition.Play(true);
                    m_UpBase_TweenPosition.Play(false);
                    m_BottomBase_TweenPosition.Play(false);
                    AudioSourceController.Singleton.PlayUISource("Sys05");
                }
            }

            // The end panel accepts clicks once the delay after the last reward row has passed.
            if (m_bWin)
            {
                if (Time.time >= m_fShowWinTime)
                {
                    m_bWin = false;
                    m_bClose = true;
                }
            }

            // After the 0.4 s hold, a violent number shrinks away; the target-side check below
            // does the same.
            if (m_bShowValue)
            {
                if (Time.time >= m_ShowWaitTime)
                {
                    m_bShowValue = false;
                    ValueScaleOut();
                }
            }
            if (m_bShowTargetValue)
            {
                if (Time.time >= m_ShowTargetWaitTime)
                {
                    m_bShowTargetValue = false;
                    TargetValueScaleOut();
                }
            }
        }

    }
}
