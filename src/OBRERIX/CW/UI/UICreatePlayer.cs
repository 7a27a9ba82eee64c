/*
 * Runs a two-page character-creation screen. The first page picks an unlocked character head,
 * takes a name and, when save data is supplied, a difficulty. The second page spends a point pool
 * on attack, defence and resistance bonuses and on good or bad talents, showing each result in the
 * stat labels. Show must be called with every control already stored by AssignControl; it loads
 * stats and the turn before the heads, because unlocking reads m_iTurn. Confirming reads the final
 * numbers back from the label texts into PlayerStatus, then End hands over to the map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



namespace OBRERIX.CW.UI
{
    public class UICreatePlayer : UILayer
    {
        /// <summary>
        /// Starting size of the point pool. SetStartTalentPoint copies it into m_iTotalPoint each
        /// time the talent page opens. Because it is public, Unity serializes it, so a value set on
        /// the component in the scene overrides the default of 6.
        /// </summary>
        public int TotalPoint=6;

        #region Control
        private Control m_Group;

        private Transform m_PlayerModel_Transform;
        private Spine.Unity.SkeletonAnimator m_SkeletonAnimator;
        private Control m_UnderPlayerImage;
        private Control m_OnPlayerImage;
        private Control m_BtnBreak;
        private Control m_BtnStart;
        private AudioSource m_PlayerAudioSource;
        private Control m_NameGruop;
        private Control m_LabelName;
        private Control m_BtnNext;
        private Control m_BtnGoStart;
        private Control m_DifficultyGroup;
        private Control m_LabelDifficultyTip;
        /// <summary>
        /// Like the other indexed lists here, this is pre-filled in Awake to a fixed size and
        /// filled slot by slot in AssignControl, using the index component on each child.
        /// </summary>
        private List<Control> m_DifficultyImageList;
        private List<Control> m_DifficultyBaseList;
        private List<UITexture> m_UserIcon;//自创角色头像
        private List<Control> m_SelectUserBtnList;
        private List<Control> m_SelectUserIcon;//选中头像时的框框
        private List<Control> m_LockImageList;//未解锁角色图片
        private List<Control> m_LabelLockList;//解锁条件
        private List<UILabel> m_LabelDifficultyList;

        /// <summary>
        /// Set the first time the talent page opens for a new game, so the teaching overlay is
        /// shown once. BtnGoStartOnClick and BtnOkOnPress clear it, so the next visit shows it
        /// again.
        /// </summary>
        private bool m_bTeaching;
        /// <summary>
        /// Head page offset: slot i of the page shows user entry i + m_iPage*3. Show resets it to
        /// 0, and no code here changes it.
        /// </summary>
        private int m_iPage = 0;
        /// <summary>
        /// Selected head slot on the current page, 0 to 2. It comes from the clicked button's
        /// BtnIndex.
        /// </summary>
        private int m_iSelectIndex = 0;
        /// <summary>
        /// Position in m_UserDataNodeList of the chosen character, computed in SelectUser as
        /// m_iPage*3 + m_iSelectIndex. Voice playback and SetPlayerData read it.
        /// </summary>
        private int m_UserIndex = 0;
        /// <summary>
        /// Difficulty slot, 0 to 3. It matches the four difficulty controls, and SetPlayerData
        /// stores it in the chosen user node's m_iLvCoefficient.
        /// </summary>
        private int m_iDifficultyIndex;
        private Control m_GoodScrollView;
        private Control m_GoodWrapContent;
        private Control m_GoodScrollBar;
        /// <summary>
        /// Six reusable row objects for the good-talent scroll list. Each one collects a row, its
        /// select box, name label and image, all sharing one index.
        /// </summary>
        private List<TalentObjNode> m_TalentObjList;//好特性
        private Control m_BadScrollView;
        private Control m_BadWrapContent;
        private Control m_BadScrollBar;
        private List<TalentObjNode> m_BadTalentObjList;//不好特性
        private UILabel m_LabelUse;
        private UILabel m_LabelUnUse;
        private Control m_TalentTypeImage;
        private Control m_BtnUse;
        private Control m_BtnUnUse;
        private Control m_BtnAddAtk;
        private Control m_BtnLessAtk;
        private Control m_BtnLessDef;
        private Control m_BtnAddDef;
        private Control m_BtnAddResistance;
        private Control m_BtnLessResistance;
        private Control m_BtnChange;
        private Control m_StatusGroup;
        private Control m_StatusExplanationGroup;
        private Control m_LabelPoint;
        private Control m_LabelGoodPoint;
        private Control m_LabelBadPoint;
        private Control m_LabelExplanation;
        private Control m_LabelTalentPoint;

        private Control m_LabelSavvy;
        private Control m_LabelSmart;
        private Control m_LabelCourage;
        private Control m_LabelDingli;
        private Control m_LabelCharm;

        private Control m_LabelSavvyLv;
        private Control m_LabelSmartLv;
        private Control m_LabelCourageLv;
        private Control m_LabelDingliLv;
        private Control m_LabelCharmLv;

        private Control m_StatusTip;
        private Control m_LabelStatusTip;
        private UILabel m_LabelHp;
        private UILabel m_LabelMp;
        private UILabel m_LabelAtk;
        private UILabel m_LabelDef;
        private UILabel m_LabelViolentM;//暴击率
        private UILabel m_LabelViolentP;//暴击率
        private UILabel m_LabelDodg;
        private UILabel m_LabelHit;
        private UILabel m_LabelSpeed;
        private List<UILabel> m_LabelResistanceList;//抗性

        /// <summary>
        /// Base stat values from SetPlayerValue. Labels show base plus any bonus points, always
        /// recomputed from these fields, so repeated presses never compound.
        /// </summary>
        private int m_iHp;
        private int m_iMp;
        private int m_iAtk;
        private int m_iDef;
        private float m_fViolentProbability;//暴击率
        private float m_fViolentMagnification;//暴击倍率
        private float m_fDodge;//闪避
        private float m_fHit;//命中
        private float m_fSpeed;//速度
        private float m_fResistance1;//抗性1
        private float m_fResistance2;//抗性2
        private float m_fResistance3;//抗性3
        private float m_fResistance4;//抗性4
        private float m_fResistance5;//抗性5

        private int m_iSmart;//聪慧
        private int m_iSavvy;//知识
        private int m_iCourage;
        private int m_iDingli;
        private int m_iCharm;
        /// <summary>
        /// Game turn used to gate unlocks and talents: 1 for a fresh open (type 0), otherwise the
        /// saved turn count plus one.
        /// </summary>
        private int m_iTurn;
        /// <summary>
        /// Unspent pool. Good talents and stat bonuses take from it, and bad talents add to it.
        /// </summary>
        private int m_iTotalPoint;//总共特性点数
        /// <summary>
        /// Sum of the costs of the selected good talents. The Use checks cap it at 10; m_iBadPoint
        /// is the same for bad talents.
        /// </summary>
        private int m_iGoodPoint;
        private int m_iBadPoint;
        /// <summary>
        /// Bonus points spent on each stat button group. A count of zero disables the matching
        /// minus button.
        /// </summary>
        private int m_iAddAtkPoint;
        private int m_iAddDefPoint;
        private int m_iAddResistancePoint;
        /// <summary>
        /// Number of entries in the good and bad talent lists, as counted when the scroll views
        /// were last rebuilt.
        /// </summary>
        private int m_iGoodLineCount;
        private int m_iBadLineCount;
        /// <summary>
        /// Selected entry, indexing m_GoodTalentList when m_bOnGood is true and m_BadTalentList
        /// otherwise.
        /// </summary>
        private int m_iSelectTalentIndex;
        /// <summary>
        /// Open mode passed to Show. 0 gives default attributes and turn 1; any other value reads
        /// them from m_SavePlayerDataNode, so a save node must be supplied.
        /// </summary>
        private int m_iOpenType;
        #endregion
        /// <summary>
        /// Copy of the base hit value, kept so the hit label can be restored when the talent with
        /// ID 63 is deselected.
        /// </summary>
        private float m_fTalenLessHit;
        /// <summary>
        /// True while the selection focus is on the good list. It decides which list
        /// SetTalentExplanation and the Use/UnUse handlers act on, and which side may show a select
        /// box.
        /// </summary>
        private bool m_bOnGood;
        /// <summary>
        /// Tracks whether the explanation group is shown instead of the stat numbers.
        /// BtnChangeOnPress toggles it, and BtnBreakOnClick resets it.
        /// </summary>
        private bool m_bShowWord;
        /// <summary>
        /// The shared user list from Game.UserData, set in SetUserData. Entries are changed in
        /// place by SetPlayerData.
        /// </summary>
        private List<UserDataNode> m_UserDataNodeList;
        /// <summary>
        /// Talents offered on this visit, split by add type. Each entry's m_bUse records whether it
        /// is currently selected.
        /// </summary>
        private List<SelectTalentDataNode> m_GoodTalentList;
        private List<SelectTalentDataNode> m_BadTalentList;
        /// <summary>
        /// Save data passed to Show. Null marks a new game: difficulty is hidden and the teaching
        /// overlay may appear.
        /// </summary>
        private SavePlayerDataNode m_SavePlayerDataNode;

        #region Control
        private Control m_ConfirmGroup;
        private Control m_LabelMsg;
        private Control m_BtnClose;
        private Control m_BtnOk;
        private Control m_BtnConfirm;
        private UILabel m_LabelConfirm;
        private UILabel m_LabelOk;
        private UILabel m_LabelClose;
        /// <summary>
        /// Fade played on the start transition when the player confirms.
        /// </summary>
        private TweenAlpha m_GameStartBase_TweenAlpha;
        private Control m_GameStartTransitions;
        #endregion
        private bool m_bChange;

        public UICreatePlayer()
        {
        }

        /// <summary>
        /// Fills every list that AssignControl writes by index to its fixed size: 3 head slots, 6
        /// talent rows per side, 5 resistances and 4 difficulties. Assigning through a List indexer
        /// beyond Count throws, so these entries must exist first. The lists are built before
        /// base.Awake runs.
        /// </summary>
        protected override void Awake()
        {
            m_UserIcon = new List<UITexture>();
            m_SelectUserBtnList = new List<Control>();
            m_SelectUserIcon = new List<Control>();
            m_LockImageList = new List<Control>();
            m_LabelLockList = new List<Control>();
            m_TalentObjList = new List<TalentObjNode>();
            m_BadTalentObjList = new List<TalentObjNode>();
            m_LabelResistanceList = new List<UILabel>();

            m_DifficultyImageList = new List<Control>();
            m_DifficultyBaseList = new List<Control>();
            m_LabelDifficultyList = new List<UILabel>();

            m_GoodTalentList = new List<SelectTalentDataNode>();
            m_BadTalentList = new List<SelectTalentDataNode>();

            for (int i = 0; i < 3; i++)
            {
                m_UserIcon.Add(null);
                m_SelectUserBtnList.Add(null);
                m_SelectUserIcon.Add(null);
                m_LockImageList.Add(null);
                m_LabelLockList.Add(null);
            }

            // The talent lists get real objects, not nulls, because AssignControl sets fields on
            // these entries instead of replacing them.
            for (int i = 0; i < 6; i++)
            {
                TalentObjNode TalentObj = new TalentObjNode();
                m_TalentObjList.Add(TalentObj);
                TalentObjNode BadTalentObj = new TalentObjNode();
                m_BadTalentObjList.Add(BadTalentObj);
            }
            for (int i = 0; i < 5; i++)
            {
                m_LabelResistanceList.Add(null);
            }

            for (int i = 0; i < 4; i++)
            {
                m_DifficultyImageList.Add(null);
                m_DifficultyBaseList.Add(null);
                m_LabelDifficultyList.Add(null);
            }



            base.Awake();
        }

        /// <summary>
        /// Clears the name label once at start-up; Show clears it again on each opening.
        /// </summary>
        void Start()
        {
            m_LabelName.Text = string.Empty;
        }

        /// <summary>
        /// Stores each control by its GameObject name and hooks its handlers. A name with no
        /// matching case is ignored, so renaming a child in the scene leaves its field null. For
        /// repeated children, the ImageIndex, LabelIndex, BtnIndex or TalentIndex component gives
        /// the slot, which must lie within the sizes set in Awake.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                #region Control
                case "Group":
                    m_Group = sender;
                    break;

                // One object supplies the model transform, the Spine animator that SelectUser
                // reloads and the audio source for character voices.
                case "PlayerModel":
                    m_PlayerModel_Transform = sender;
                    m_SkeletonAnimator = sender.GetComponent<Spine.Unity.SkeletonAnimator>();
                    m_PlayerAudioSource = sender.GetComponent<AudioSource>();
                    break;

                case "OnPlayerImage":
                    m_OnPlayerImage = sender;
                    break;

                case "UnderPlayerImage":
                    m_UnderPlayerImage = sender;
                    break;

                case "BtnBreak":
                    m_BtnBreak = sender;
                    m_BtnBreak.OnClick += BtnBreakOnClick;
                    break;

                case "BtnStart":
                    m_BtnStart = sender;
                    m_BtnStart.OnClick += BtnStartOnClick;
                    break;

                case "NameGruop":
                    m_NameGruop = sender;
                    break;

                case "UserIcon":
                    Control CUserIcon = sender;
                    // The index on ImageIndex becomes the slot, and SetUserData later reads the
                    // same component to compute the user entry for that slot.
                    m_UserIcon[CUserIcon.GetComponent<ImageIndex>().m_iIndex] = CUserIcon.GetComponent<UITexture>();
                    break;

                case "SelectUserIcon":
                    CUserIcon = sender;
                    m_SelectUserIcon[CUserIcon.GetComponent<ImageIndex>().m_iIndex] = CUserIcon;
                    break;

                // The button keeps its BtnIndex, which SelectUserBtnOnClick reads again to know
                // which slot was clicked.
                case "SelectUserBtn":
                    CUserIcon = sender;
                    CUserIcon.OnClick += SelectUserBtnOnClick;
                    m_SelectUserBtnList[CUserIcon.GetComponent<BtnIndex>().m_iIndex] = CUserIcon;
                    break;

                case "LockImage":
                    CUserIcon = sender;
                    m_LockImageList[CUserIcon.GetComponent<ImageIndex>().m_iIndex] = CUserIcon;
                    break;

                case "LabelLock":
                    CUserIcon = sender;
                    m_LabelLockList[CUserIcon.GetComponent<LabelIndex>().m_iIndex] = CUserIcon;
                    break;

                case "LabelName":
                    m_LabelName = sender;
                    break;

                case "BtnNext":
                    m_BtnNext = sender;
                    m_BtnNext.OnClick += BtnNextOnClick;
                    break;

                case "BtnGoStart":
                    m_BtnGoStart = sender;
                    m_BtnGoStart.OnClick += BtnGoStartOnClick;
                    break;

                case "DifficultyGroup":
                    m_DifficultyGroup = sender;
                    break;

                case "DifficultyImage":
                    CUserIcon = sender;
                    m_DifficultyImageList[CUserIcon.GetComponent<ImageIndex>().m_iIndex] = CUserIcon;
                    break;

                // Each difficulty base gets both hover (tooltip) and click (select) handlers. Its
                // ImageIndex gives the difficulty slot for both.
                case "DifficultyBase":
                    CUserIcon = sender;
                    CUserIcon.OnHover += DifficultyBaseOnHover;
                    CUserIcon.OnClick += DifficultyBaseOnClick;
                    m_DifficultyBaseList[CUserIcon.GetComponent<ImageIndex>().m_iIndex] = CUserIcon;
                    break;

                case "LabelDifficultyTip":
                    m_LabelDifficultyTip = sender;
                    break;

                case "LabelDifficulty":
                    CUserIcon = sender;
                    m_LabelDifficultyList[CUserIcon.GetComponent<LabelIndex>().m_iIndex] = CUserIcon.GetComponent<UILabel>();
                    break;

                case "GoodScrollView":
                    m_GoodScrollView = sender;
                    break;

                case "GoodWrapContent":
                    m_GoodWrapContent = sender;
                    // The wrap content calls this back whenever it recycles a row while scrolling,
                    // so rows are refilled with the right talent.
                    m_GoodWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItemGoodTalent;
                    break;

                // m_iIndex is set to the row index so SetGoodTalentData can find the object
                // belonging to a row. The select box, name and image of a row must carry the same
                // index to join the same object.
                case "GoodTalentRow":
                    CUserIcon = sender;
                    int iIndex = CUserIcon.GetComponent<TalentIndex>().m_iRowIndex;
                    CUserIcon.OnClick += GoodTalentRowOnClick;
                    m_TalentObjList[iIndex].m_TalentRow = CUserIcon;
                    m_TalentObjList[iIndex].m_iIndex = iIndex;
                    break;

                case "SelectBox":
                    CUserIcon = sender;
                    m_TalentObjList[CUserIcon.GetComponent<ImageIndex>().m_iIndex].m_SelectBox = CUserIcon;
                    break;

                case "LabelTalentName":
                    CUserIcon = sender;
                    m_TalentObjList[CUserIcon.GetComponent<LabelIndex>().m_iIndex].m_LabelTalentName = CUserIcon.GetComponent<UILabel>();
                    break;

                case "TalentImage":
                    CUserIcon = sender;
                    m_TalentObjList[CUserIcon.GetComponent<ImageIndex>().m_iIndex].m_TalentImage = CUserIcon;
                    break;

                case "GoodScrollBar":
                    m_GoodScrollBar = sender;
                    break;

                case "BadScrollView":
                    m_BadScrollView = sender;
                    break;

                case "BadWrapContent":
                    m_BadWrapContent = sender;
                    m_BadWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItemBadTalent;
                    break;

                // Bad rows work exactly like the good ones but fill m_BadTalentObjList.
                case "BadTalentRow":
                    CUserIcon = sender;
                    int iIndex2 = CUserIcon.GetComponent<TalentIndex>().m_iRowIndex;
                    CUserIcon.OnClick += BadTalentRowOnClick;
                    m_BadTalentObjList[iIndex2].m_TalentRow = CUserIcon;
                    m_BadTalentObjList[iIndex2].m_iIndex = iIndex2;
                    break;

                case "BadSelectBox":
                    CUserIcon = sender;
                    m_BadTalentObjList[CUserIcon.GetComponent<ImageIndex>().m_iIndex].m_SelectBox = CUserIcon;
                    break;

                case "LabelBTalentName":
                    CUserIcon = sender;
                    m_BadTalentObjList[CUserIcon.GetComponent<LabelIndex>().m_iIndex].m_LabelTalentName = CUserIcon.GetComponent<UILabel>();
                    break;

                case "BadTalentImage":
                    CUserIcon = sender;
                    m_BadTalentObjList[CUserIcon.GetComponent<ImageIndex>().m_iIndex].m_TalentImage = CUserIcon;
                    break;

                case "BadScrollBar":
                    m_BadScrollBar = sender;
                    break;

                case "LabelPoint":
                    m_LabelPoint = sender;
                    break;

                case "LabelGoodPoint":
                    m_LabelGoodPoint = sender;
                    break;

                case "LabelBadPoint":
                    m_LabelBadPoint = sender;
                    break;

                case "LabelExplanation":
                    m_LabelExplanation = sender;
                    break;

                case "LabelTalentPoint":
                    m_LabelTalentPoint = sender;
                    break;

                case "TalentTypeImage":
                    m_TalentTypeImage = sender;
                    break;

                // Buttons hooked with OnPress swap sprite on press and act only on release (state
                // false). The OnClick buttons act in a single call.
                case "BtnUse":
                    m_BtnUse = sender;
                    m_BtnUse.OnPress += BtnUseOnPress;
                    break;

                case "BtnUnUse":
                    m_BtnUnUse = sender;
                    m_BtnUnUse.OnPress += BtnUnUseOnPress;
                    break;

                case "LabelUse":
                    m_LabelUse = sender.GetComponent<UILabel>();
                    break;

                case "LabelUnUse":
                    m_LabelUnUse = sender.GetComponent<UILabel>();
                    break;

                case "BtnAddAtk":
                    m_BtnAddAtk = sender;
                    m_BtnAddAtk.OnPress += BtnAddAtkOnPress;
                    break;

                case "BtnLessAtk":
                    m_BtnLessAtk = sender;
                    m_BtnLessAtk.OnPress += BtnLessAtkOnPress;
                    break;

                case "BtnLessDef":
                    m_BtnLessDef = sender;
                    m_BtnLessDef.OnPress += BtnLessDefOnPress;
                    break;

                case "BtnAddDef":
                    m_BtnAddDef = sender;
                    m_BtnAddDef.OnPress += BtnAddDefOnPress;
                    break;

                case "BtnAddResistance":
                    m_BtnAddResistance = sender;
                    m_BtnAddResistance.OnPress += BtnAddResistanceOnPress;
                    break;

                case "BtnLessResistance":
                    m_BtnLessResistance = sender;
                    m_BtnLessResistance.OnPress += BtnLessResistanceOnPress;
                    break;

                case "BtnChange":
                    m_BtnChange = sender;
                    m_BtnChange.OnPress += BtnChangeOnPress;
                    break;

                case "StatusGroup":
                    m_StatusGroup = sender;
                    break;

                case "StatusExplanationGroup":
                    m_StatusExplanationGroup = sender;
                    break;

                // Every stat label shares one hover handler. The LabelIndex on each label picks
                // its tooltip text.
                case "LabelHp":
                    CUserIcon = sender;
                    m_LabelHp = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelMp":
                    CUserIcon = sender;
                    m_LabelMp = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelAtk":
                    CUserIcon = sender;
                    m_LabelAtk = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelDef":
                    CUserIcon = sender;
                    m_LabelDef = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelViolentM":
                    CUserIcon = sender;
                    m_LabelViolentM = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelViolentP":
                    CUserIcon = sender;
                    m_LabelViolentP = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelDodg":
                    CUserIcon = sender;
                    m_LabelDodg = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelHit":
                    CUserIcon = sender;
                    m_LabelHit = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                case "LabelSpeed":
                    CUserIcon = sender;
                    m_LabelSpeed = sender.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelStatusOnHover;
                    break;

                // The LabelIndex, 0 to 4, sets the resistance slot and also the tooltip key
                // offset.
                case "LabelResistance":
                    CUserIcon = sender;
                    m_LabelResistanceList[CUserIcon.GetComponent<LabelIndex>().m_iIndex] = CUserIcon.GetComponent<UILabel>();
                    CUserIcon.OnHover += LabelResistanceOnHover;
                    break;

                case "LabelSavvy":
                    m_LabelSavvy = sender;
                    break;

                case "LabelSmart":
                    m_LabelSmart = sender;
                    break;

                case "LabelCourage":
                    m_LabelCourage = sender;
                    break;

                case "LabelDingli":
                    m_LabelDingli = sender;
                    break;

                case "LabelCharm":
                    m_LabelCharm = sender;
                    break;

                case "LabelSavvyLv":
                    m_LabelSavvyLv = sender;
                    break;

                case "LabelSmartLv":
                    m_LabelSmartLv = sender;
                    break;

                case "LabelCourageLv":
                    m_LabelCourageLv = sender;
                    break;

                case "LabelDingliLv":
                    m_LabelDingliLv = sender;
                    break;

                case "LabelCharmLv":
                    m_LabelCharmLv = sender;
                    break;

                case "StatusTip":
                    m_StatusTip = sender;
                    break;

                case "LabelStatusTip":
                    m_LabelStatusTip = sender;
                    break;

                case "ConfirmGroup":
                    m_ConfirmGroup = sender;
                    break;

                case "LabelMsg":
                    m_LabelMsg = sender;
                    break;

                case "BtnConfirm":
                    m_BtnConfirm = sender;
                    m_BtnConfirm.OnPress += BtnConfirmOnPress;
                    break;

                case "BtnClose":
                    m_BtnClose = sender;
                    m_BtnClose.OnPress += BtnCloseOnPress;
                    break;

                case "BtnOk":
                    m_BtnOk = sender;
                    m_BtnOk.OnPress += BtnOkOnPress;
                    break;

                case "LabelOk":
                    m_LabelOk = sender.GetComponent<UILabel>();
                    break;

                case "LabelClose":
                    m_LabelClose = sender.GetComponent<UILabel>();
                    break;

                case "LabelConfirm":
                    m_LabelConfirm = sender.GetComponent<UILabel>();
                    break;

                // Only the TweenAlpha of this object is kept. BtnOkOnPress restarts it.
                case "GameStartBase":
                    m_GameStartBase_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;

                case "GameStartTransitions":
                    m_GameStartTransitions = sender;
                    break;
                #endregion
            }
        }


        /// <summary>
        /// Opens the screen on the name page. Page, head and difficulty selection reset each time.
        /// SetPlayerValue runs first because SetUserData reads m_iTurn for unlocks; SetUserData
        /// loads the user list that SelectUser and PlaySelectAudio read. A non-zero iType needs a
        /// non-null save node, since SetPlayerValue reads from it.
        /// </summary>
        public void Show(int iType, SavePlayerDataNode _SavePlayerDataNode)
        {
            m_iOpenType = iType;
            m_SavePlayerDataNode = _SavePlayerDataNode;

            m_Group.GameObject.SetActive(true);

            // Name-page pose for the model. BtnNextOnClick moves and shrinks it for the talent
            // page, and BtnBreakOnClick restores these exact values.
            m_PlayerModel_Transform.localPosition = new Vector3(332f, -744f, 0f);
            m_PlayerModel_Transform.localScale = new Vector3(175f, 175f, 175f);

            m_LabelName.Text = string.Empty;

            m_iPage = 0;
            m_iSelectIndex = 0;
            m_iDifficultyIndex=0;
            SetPlayerValue();
            SetUserData();
            SelectUser();
            m_NameGruop.GameObject.SetActive(true);
            m_GoodScrollView.GameObject.SetActive(false);
            m_BadScrollView.GameObject.SetActive(false);
            m_OnPlayerImage.GameObject.SetActive(false);
            m_UnderPlayerImage.GameObject.SetActive(false);

            m_ConfirmGroup.GameObject.SetActive(false);

            // Difficulty is offered only when save data exists. The go-start button sits at a
            // different position in each case.
            if (_SavePlayerDataNode == null)
            {
                m_DifficultyGroup.GameObject.SetActive(false);
                m_BtnGoStart.GameObject.transform.localPosition = new Vector3(862f, 455f, 0f);
            }
            else
            {
                m_DifficultyGroup.GameObject.SetActive(true);
                m_BtnGoStart.GameObject.transform.localPosition = new Vector3(862, -330, 0);
                SetDifficultyStatus();
            }

            PlaySelectAudio();
        }

        /// <summary>
        /// Fills the three head slots from the shared user list. Slot index plus m_iPage*3 gives
        /// the entry: slot 2 on page 0 is entry 2, and slot 0 on page 1 would be entry 3. Slots
        /// past the end of the list are hidden. The texture name uses m_iID + 1, so ID 0 loads
        /// "UserHead1", with "UserHead1On" for the selected frame.
        /// </summary>
        private void SetUserData()
        {
            m_UserDataNodeList = Game.UserData.m_UserDataNodeList;

            for (int i = 0; i < m_UserIcon.Count; i++)
            {
                int id = m_UserIcon[i].GetComponent<ImageIndex>().m_iIndex + m_iPage*3;

                if (id >= m_UserDataNodeList.Count)
                {
                    m_UserIcon[i].gameObject.SetActive(false);
                }
                else
                {
                    string sBaseImgName = "UserHead" + (m_UserDataNodeList[id].m_iID + 1).ToString();
                    m_UserIcon[i].gameObject.SetActive(true);
                    m_UserIcon[i].mainTexture = ResourceManager.LoadUserHeadTexture(sBaseImgName);
                    m_SelectUserIcon[i].Texture = ResourceManager.LoadUserHeadTexture(sBaseImgName + "On");
                    m_SelectUserIcon[i].GameObject.SetActive(false);

                    // Unlock type 0 is always open. Type 1 opens once the turn reaches the unlock
                    // value: value 3 stays locked at turn 2 and opens at turn 3. Any other type
                    // leaves the head locked.
                    bool open = false;

                    if (m_UserDataNodeList[id].m_iUnlockType==0)
                    {
                        open = true;
                    }
                    else if (m_UserDataNodeList[id].m_iUnlockType == 1)
                    {
                        if (m_UserDataNodeList[id].m_iUnlockvalue <= m_iTurn)
                        {
                            open = true;
                        }
                        else
                        {
                            open = false;
                        }
                    }

                   

                    // Locked heads hide their button, so SelectUserBtnOnClick can only fire for
                    // open heads. The lock image shows the entry's unlock text.
                    if (open)
                    {
                        m_UserIcon[i].color = Color.white;
                        m_LockImageList[i].GameObject.SetActive(false);
                        m_SelectUserBtnList[i].GameObject.SetActive(true);
                        
                    }
                    else
                    {
                        // Dims a locked head; an open one is set back to white above.
                        m_UserIcon[i].color = new Color(0.35f, 0.35f, 0.35f, 1f);
                        m_LockImageList[i].GameObject.SetActive(true);
                        m_LabelLockList[i].Text = m_UserDataNodeList[id].m_strUnlockExplanation;
                        
                        m_SelectUserBtnList[i].GameObject.SetActive(false);
                    }

                }
            }
        }
        /// <summary>
        /// 点击按钮时播放选中人物的语音
        /// </summary>
        private void PlaySelectAudio()
        {
            // Reads m_UserIndex, so SelectUser must have updated it before this runs, as Show and
            // SelectUserBtnOnClick both ensure.
            AudioSourceController.Singleton.PlayCharacterVoide(m_PlayerAudioSource,m_UserDataNodeList[m_UserIndex].m_strSelectAudio);
        }

        /// <summary>
        /// The clicked button's BtnIndex gives the slot. Selecting then plays that character's
        /// voice.
        /// </summary>
        private void SelectUserBtnOnClick(GameObject go)
        {
            m_iSelectIndex = go.GetComponent<BtnIndex>().m_iIndex;
            SelectUser();
            PlaySelectAudio();
        }

        /// <summary>
        /// Computes the list entry from page and slot, then shows the selected frame on the chosen
        /// slot and hides it on the others. The plain head texture is disabled under the frame,
        /// since the frame carries its own "On" texture.
        /// </summary>
        private void SelectUser()
        {
            m_UserIndex = m_iPage*3 + m_iSelectIndex;

            for (int i = 0; i < m_SelectUserIcon.Count; i++)
            {
                if (i == m_iSelectIndex)
                {
                    m_SelectUserIcon[i].GameObject.SetActive(true);
                    m_UserIcon[i].enabled = false;
                }
                else
                {
                    m_UserIcon[i].enabled = true;
                    m_SelectUserIcon[i].GameObject.SetActive(false);
                }
            }

            string sModelName = m_UserDataNodeList[m_UserIndex].m_strModelName;

            // Loads the chosen character's skeleton data by model name. The asset is cleared and
            // the animator is re-initialised with overwrite, so the new character replaces the
            // previous skeleton.
            Spine.Unity.SkeletonDataAsset skeletonDataAsset = ResourceManager.LoadCharacter(sModelName);
            m_SkeletonAnimator.skeletonDataAsset = skeletonDataAsset;
            m_SkeletonAnimator.skeletonDataAsset.Clear();
            m_SkeletonAnimator.Initialize(true);

        }

        /// <summary>
        /// The tooltip key is 240 plus the difficulty slot, so slots 0 to 3 read keys 240 to 243.
        /// The tip is placed in world units just left of and below the hovered base.
        /// </summary>
        private void DifficultyBaseOnHover(GameObject go, bool bState)
        {
            if(bState)
            {
                int id = go.GetComponent<ImageIndex>().m_iIndex;
                m_LabelDifficultyTip.Text = Game.StringData.GetWord(5, 240+id);
                m_LabelDifficultyTip.GameObject.transform.position = new Vector3(go.transform.position.x-0.55f,go.transform.position.y-0.05f,0);
                m_LabelDifficultyTip.GameObject.SetActive(true);
            }
            else
            {
                m_LabelDifficultyTip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clicking the current difficulty does nothing; any other slot is stored and the four
        /// controls are restyled.
        /// </summary>
        private void DifficultyBaseOnClick(GameObject go)
        {
            int id = go.GetComponent<ImageIndex>().m_iIndex;

            if (id == m_iDifficultyIndex)
                return;

            m_iDifficultyIndex = id;

            SetDifficultyStatus();
        }

        /// <summary>
        /// Resets all four difficulty controls to the normal look, then restyles the selected one:
        /// a different sprite, 3% wider, its image moved from x 3 to x -36 and a brighter label
        /// colour. Resetting first ensures only one slot is ever highlighted.
        /// </summary>
        private void SetDifficultyStatus()
        {
            for(int i=0; i<m_DifficultyBaseList.Count; i++)
            {
                m_DifficultyBaseList[i].SpriteName = "UICreateNameBase4";
                m_DifficultyBaseList[i].GameObject.transform.localScale = Vector3.one;
                Vector3 pos = m_DifficultyImageList[i].GameObject.transform.localPosition;
                m_DifficultyImageList[i].GameObject.transform.localPosition = new Vector3(3, pos.y, pos.z);
                m_LabelDifficultyList[i].color = new Color(0.78f, 0.78f, 0.76f);

                if (i == m_iDifficultyIndex)
                {
                    m_DifficultyBaseList[i].SpriteName = "UICreateNameBase5";
                    m_DifficultyBaseList[i].GameObject.transform.localScale = new Vector3(1.03f, 1, 1);
                    m_DifficultyImageList[i].GameObject.transform.localPosition = new Vector3(-36, pos.y, pos.z);
                    m_LabelDifficultyList[i].color = new Color(0.92f, 1, 0.54f);
                }
            }
        }

		/// <summary>
		/// Moves from the name page to the talent page. An empty name instead opens the message box
		/// with only the Confirm button, so the player stays on this page.
		/// </summary>
		private void BtnNextOnClick(GameObject go)
        {
            if (m_LabelName.Text.Equals(string.Empty) == true)
            {
                m_LabelMsg.Text = Game.StringData.GetWord(5, 82);
                m_BtnOk.GameObject.SetActive(false);
                m_BtnClose.GameObject.SetActive(false);
                m_BtnConfirm.GameObject.SetActive(true);
                m_ConfirmGroup.GameObject.SetActive(true);
                return;
            }

            // The teaching overlay appears only for a new game (no save data) and only while the
            // flag is unset.
            if (!m_bTeaching && m_SavePlayerDataNode == null)
            {
                m_bTeaching = true;
                Game.UI.Get<UITeaching>().Show(1, 0);
            }

            // Focus starts on the first good talent. The steps must run in this order: the pool is
            // reset before the button checks read it, and SetPlayerValue resets labels to base
            // values, dropping earlier bonuses. SetTalentData builds the lists before
            // SetTalentExplanation reads entry 0, so the good list must hold at least one talent.
            m_bOnGood = true;
            m_iSelectTalentIndex = 0;
            SetStartTalentPoint();
            SetPlayerValue();
            SetTalentData();
            SetTalentExplanation();
            SetAddLessBtnStatus();
            m_NameGruop.GameObject.SetActive(false);
            m_DifficultyGroup.GameObject.SetActive(false);
            m_GoodScrollView.GameObject.SetActive(true);
            m_BadScrollView.GameObject.SetActive(true);
            m_OnPlayerImage.GameObject.SetActive(true);
            m_UnderPlayerImage.GameObject.SetActive(true);

            m_PlayerModel_Transform.localPosition = new Vector3(-480.6f, -631.6f, 0f);
            m_PlayerModel_Transform.localScale = new Vector3(160f,160f,160f);

        }

        /// <summary>
        /// Loads base stats from the KofuAddData node with ID 9999. Each utility's type, 0 to 13,
        /// picks a stat; other types are ignored. Labels that stat buttons can turn red are reset
        /// to white here, while MP, hit and speed labels are never recoloured. Percentages use
        /// "0.0", so 5 shows as "5.0%"; speed has no percent sign.
        /// </summary>
        private void SetPlayerValue()
        {
            KofuAddDataNode KofuAddDataNode = Game.KofuAddData.GetKofuAddDataNode(9999);
            for (int i = 0; i < KofuAddDataNode.m_UtilityList.Count; i++)
            {
                int iType = KofuAddDataNode.m_UtilityList[i].m_iType;
                float fValue = KofuAddDataNode.m_UtilityList[i].m_fValue;
                if (iType == 0)
                {
                    m_iHp = (int)fValue;
                    m_LabelHp.text = m_iHp.ToString();
                    m_LabelHp.color = Color.white;
                }
                else if (iType == 1)
                {
                    m_iMp = (int)fValue;
                    m_LabelMp.text = m_iMp.ToString();
                }
                else if (iType == 2)
                {
                    m_iAtk = (int)fValue;
                    m_LabelAtk.text = m_iAtk.ToString();
                    m_LabelAtk.color = Color.white;
                }
                else if (iType == 3)
                {
                    m_iDef = (int)fValue;
                    m_LabelDef.text = m_iDef.ToString();
                    m_LabelDef.color = Color.white;
                }
                else if (iType == 4)
                {
                    m_fViolentProbability = fValue;
                    m_LabelViolentP.text = m_fViolentProbability.ToString("0.0") + "%";
                    m_LabelViolentP.color = Color.white;
                }
                else if (iType == 5)
                {
                    m_fViolentMagnification = fValue;
                    m_LabelViolentM.text = m_fViolentMagnification.ToString("0.0") + "%";
                    m_LabelViolentM.color = Color.white;
                }
                else if (iType == 6)
                {
                    m_fDodge = fValue;
                    m_LabelDodg.text = m_fDodge.ToString("0.0") + "%";
                    m_LabelDodg.color = Color.white;
                }
                else if (iType == 7)
                {
                    // Hit is also copied to m_fTalenLessHit so deselecting talent 63 can restore
                    // this value on the label.
                    m_fHit = fValue;
                    m_fTalenLessHit = fValue;
                    m_LabelHit.text = m_fHit.ToString("0.0") + "%";
                }
                else if (iType == 8)
                {
                    m_fSpeed = fValue;
                    m_LabelSpeed.text = m_fSpeed.ToString("0.0");
                }
                else if (iType == 9)
                {
                    m_fResistance1 = fValue;
                    m_LabelResistanceList[0].text = m_fResistance1.ToString("0.0") + "%";
                    m_LabelResistanceList[0].color = Color.white;
                }
                else if (iType == 10)
                {
                    m_fResistance2 = fValue;
                    m_LabelResistanceList[1].text = m_fResistance2.ToString("0.0") + "%";
                    m_LabelResistanceList[1].color = Color.white;
                }
                else if (iType == 11)
                {
                    m_fResistance3 = fValue;
                    m_LabelResistanceList[2].text = m_fResistance3.ToString("0.0") + "%";
                    m_LabelResistanceList[2].color = Color.white;
                }
                else if (iType == 12)
                {
                    m_fResistance4 = fValue;
                    m_LabelResistanceList[3].text = m_fResistance4.ToString("0.0") + "%";
                    m_LabelResistanceList[3].color = Color.white;
                }
                else if (iType == 13)
                {
                    m_fResistance5 = fValue;
                    m_LabelResistanceList[4].text = m_fResistance5.ToString("0.0") + "%";
                    m_LabelResistanceList[4].color = Color.white;
                }

            }

            // A fresh open starts all five attributes at 1 on turn 1. Otherwise they come from the
            // save, and the turn is the saved count plus one: a save at turn 2 gives turn 3.
            if (m_iOpenType == 0)
            {
                m_iTurn = 1;
                m_iSmart = 1;
                m_iSavvy = 1;
                m_iCourage = 1;
                m_iDingli = 1;
                m_iCharm = 1;
            }
            else
            {
                m_iTurn = m_SavePlayerDataNode.m_iTurnAmount+1;
                m_iSmart = m_SavePlayerDataNode.m_iSmart;
                m_iSavvy = m_SavePlayerDataNode.m_iSavvy;
                m_iCourage = m_SavePlayerDataNode.m_iCourage;
                m_iDingli = m_SavePlayerDataNode.m_iDingli;
                m_iCharm = m_SavePlayerDataNode.m_iCharm;
            }

            m_LabelSavvyLv.Text = m_iSavvy.ToString();
            m_LabelSmartLv.Text = m_iSmart.ToString();
            m_LabelCourageLv.Text = m_iCourage.ToString();
            m_LabelDingliLv.Text = m_iDingli.ToString();
            m_LabelCharmLv.Text = m_iCharm.ToString();

            // The attribute name texts come from string group 2. Savvy uses its value as key. The
            // others use shared key 2 for value 2 and otherwise an offset: Smart 5, Courage 10,
            // Dingli 15, Charm 20. Smart 3 reads key 8, Charm 1 reads key 21, Charm 2 reads key 2.
            m_LabelSavvy.Text=Game.StringData.GetWord(2, m_iSavvy);


            if (m_iSmart == 2)
            {
                m_LabelSmart.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelSmart.Text = Game.StringData.GetWord(2, 5 + m_iSmart);
            }

            if (m_iCourage == 2)
            {
                m_LabelCourage.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelCourage.Text = Game.StringData.GetWord(2, 10 + m_iCourage);
            }

            if (m_iDingli == 2)
            {
                m_LabelDingli.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelDingli.Text = Game.StringData.GetWord(2, 15 + m_iDingli);
            }

            if (m_iCharm == 2)
            {
                m_LabelCharm.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelCharm.Text=Game.StringData.GetWord(2, 20+m_iCharm);
            }
        }

        /// <summary>
        /// The tooltip key is 210 plus the label's LabelIndex. The tip appears 0.08 world units
        /// above the hovered label and hides on exit. Resistance labels share this tip object.
        /// </summary>
        private void LabelStatusOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                int iIndex = go.GetComponent<LabelIndex>().m_iIndex;
                string strText = Game.StringData.GetWord(5,210+iIndex);
                m_StatusTip.GameObject.SetActive(true);
                m_LabelStatusTip.Text = strText;

                m_StatusTip.GameObject.transform.position = new Vector3(go.transform.position.x, go.transform.position.y + 0.08f, 0);
            }
            else
            {
                m_StatusTip.GameObject.SetActive(false);
            }
            
        }

        /// <summary>
        /// Same tip as the stat labels, but keys start at 219, so resistances 0 to 4 read keys 219
        /// to 223.
        /// </summary>
        private void LabelResistanceOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                int iIndex = go.GetComponent<LabelIndex>().m_iIndex;
                string strText = Game.StringData.GetWord(5, 219 + iIndex);
                m_StatusTip.GameObject.SetActive(true);
                m_LabelStatusTip.Text = strText;

                m_StatusTip.GameObject.transform.position = new Vector3(go.transform.position.x, go.transform.position.y + 0.08f, 0);
            }
            else
            {
                m_StatusTip.GameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Resets the pool to TotalPoint and zeroes every spend counter and its labels. Stat labels
        /// are not touched here; BtnNextOnClick resets them through SetPlayerValue.
        /// </summary>
        private void SetStartTalentPoint()
        {
            m_iTotalPoint = TotalPoint;
            m_iGoodPoint = 0;
            m_iBadPoint = 0;
            m_iAddAtkPoint = 0;
            m_iAddDefPoint = 0;
            m_iAddResistancePoint = 0;
            m_LabelPoint.Text = m_iTotalPoint.ToString();
            m_LabelGoodPoint.Text = m_iGoodPoint.ToString();
            m_LabelBadPoint.Text = m_iBadPoint.ToString();
        }

        /// <summary>
        /// Enables or disables the six plus and minus buttons by toggling their SphereCollider and
        /// greying the sprite. Plus buttons turn off when the pool is 0 and on when it is above 0;
        /// a negative pool matches neither branch and leaves them as they were. Each minus button
        /// is off when its own counter is 0.
        /// </summary>
        private void SetAddLessBtnStatus()
        {
            if (m_iTotalPoint == 0)
            {
                m_BtnAddAtk.GetComponent<UISprite>().color = new Color(0.45f, 0.45f, 0.45f,1);
                m_BtnAddDef.GetComponent<UISprite>().color = new Color(0.45f, 0.45f, 0.45f, 1);
                m_BtnAddResistance.GetComponent<UISprite>().color = new Color(0.45f, 0.45f, 0.45f, 1);

                m_BtnAddAtk.GetComponent<SphereCollider>().enabled = false;
                m_BtnAddDef.GetComponent<SphereCollider>().enabled = false;
                m_BtnAddResistance.GetComponent<SphereCollider>().enabled = false;
            }
            else if (m_iTotalPoint > 0)
            {
                m_BtnAddAtk.GetComponent<UISprite>().color = new Color(1,1,1, 1);
                m_BtnAddDef.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                m_BtnAddResistance.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);

                m_BtnAddAtk.GetComponent<SphereCollider>().enabled = true;
                m_BtnAddDef.GetComponent<SphereCollider>().enabled = true;
                m_BtnAddResistance.GetComponent<SphereCollider>().enabled = true;
            }

            if (m_iAddAtkPoint == 0)
            {
                m_BtnLessAtk.GetComponent<UISprite>().color = new Color(0.45f, 0.45f, 0.45f, 1);
                m_BtnLessAtk.GetComponent<SphereCollider>().enabled = false;
            }
            else
            {
                m_BtnLessAtk.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                m_BtnLessAtk.GetComponent<SphereCollider>().enabled = true;
            }

            if (m_iAddDefPoint == 0)
            {
                m_BtnLessDef.GetComponent<UISprite>().color = new Color(0.45f, 0.45f, 0.45f, 1);
                m_BtnLessDef.GetComponent<SphereCollider>().enabled = false;
            }
            else
            {
                m_BtnLessDef.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                m_BtnLessDef.GetComponent<SphereCollider>().enabled = true;
            }

            if (m_iAddResistancePoint == 0)
            {
                m_BtnLessResistance.GetComponent<UISprite>().color = new Color(0.45f, 0.45f, 0.45f, 1);
                m_BtnLessResistance.GetComponent<SphereCollider>().enabled = false;
            }
            else
            {
                m_BtnLessResistance.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                m_BtnLessResistance.GetComponent<SphereCollider>().enabled = true;
            }


        }

        /// <summary>
        /// Rebuilds both talent lists from all talent data. A talent is offered only when m_iCreate
        /// is 0 and its open condition is at most the current turn, so condition 2 is left out on
        /// turn 1. Add type 0 goes to the good list and anything else to the bad one, each entry
        /// starting unselected.
        /// </summary>
        private void SetTalentData()
        {
            m_GoodTalentList.Clear();
            m_BadTalentList.Clear();
            for (int i = 0; i < Game.TalentData.m_TalentDataNodeList.Count; i++)
            {
                if (Game.TalentData.m_TalentDataNodeList[i].m_iCreate == 0 && Game.TalentData.m_TalentDataNodeList[i].m_iOpenCondition <= m_iTurn)
                {
                    SelectTalentDataNode node = new SelectTalentDataNode();
                    node.m_TalentDataNode = Game.TalentData.m_TalentDataNodeList[i];
                    node.m_bUse = false;
                    if (Game.TalentData.m_TalentDataNodeList[i].m_iAddType == 0)
                    {
                        m_GoodTalentList.Add(node);
                    }
                    else
                    {
                        m_BadTalentList.Add(node);
                    }
                }
            }

            SetGoodTalentIndex();
            SetBadTalentIndex();
        }


        /// <summary>
        /// Rebuilds the good scroll list from the top: clip offset zero, panel at its home
        /// position, scrollbar at 0. With five or fewer talents, rows past the count are hidden and
        /// wrapping, dragging and the scrollbar are off. Above five, all six rows stay active and
        /// draggable so the wrap content can recycle them.
        /// </summary>
        public void SetGoodTalentIndex()
        {
            m_iGoodLineCount = m_GoodTalentList.Count;
            m_GoodScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_GoodScrollView.GameObject.transform.localPosition = new Vector3(150, 86, 0);
            m_GoodScrollBar.GetComponent<UISlider>().value = 0;
            if (m_iGoodLineCount <= 5)
            {
                for (int i = 0; i < m_TalentObjList.Count; i++)
                {
                    if (m_TalentObjList[i].m_iIndex >= m_iGoodLineCount)
                    {
                        m_TalentObjList[i].m_TalentRow.GameObject.SetActive(false);
                    }
                    else
                    {
                        m_TalentObjList[i].m_TalentRow.GameObject.SetActive(true);
                        m_TalentObjList[i].m_TalentRow.GetComponent<UIDragScrollView>().enabled = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_TalentObjList.Count; i++)
                {
                    m_TalentObjList[i].m_TalentRow.GameObject.SetActive(true);
                    m_TalentObjList[i].m_TalentRow.GetComponent<UIDragScrollView>().enabled = true;
                }
            }



            // Wrap rows count down from 0, so the lowest row is minus (count - 1). Eight talents
            // give minIndex -7, the last entry.
            m_GoodWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iGoodLineCount - 1);
            if (m_iGoodLineCount <= 5)
            {
                m_GoodWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_GoodScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_GoodWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_GoodScrollBar.GameObject.SetActive(true);
            }

            m_GoodWrapContent.GetComponent<UIGrid>().enabled = true;
            m_GoodWrapContent.GetComponent<UIScrollWrapBounds>().Resize();


            // Fills active rows in order, row i with talent i. It stops at the first hidden row,
            // which works because the rows sit in the list by their row index.
            for (int i = 0; i < m_TalentObjList.Count; i++)
            {
                if (!m_TalentObjList[i].m_TalentRow.GameObject.activeSelf)
                {
                    break;
                }

                SetGoodTalentData(m_TalentObjList[i].m_TalentRow.GameObject, i);
            }

        }

        private void OnInitScrollItemGoodTalent(GameObject go, int wrapIndex, int realIndex)
        {
            // The wrap content gives rows realIndex values 0, -1, -2 and so on, down to minIndex =
            // -(count-1). Negating realIndex gives the list position: realIndex -3 gives
            // iLineIndex -(-3) + 1 = 4, and 4 - 1 = 3 is passed, so it maps to m_GoodTalentList[3].
            int iLineIndex = -realIndex + 1;
            this.SetGoodTalentData(go, iLineIndex - 1);
        }

        /// <summary>
        /// Finds the row object whose m_iIndex matches this row's TalentIndex and fills its name,
        /// image and colour. Selected talents use the bright colour. The talent position is stored
        /// on both the object and the row's TalentIndex, where the click handler reads it. The
        /// select box shows only when this is the selected entry and focus is on the good side.
        /// iLineIndex must be a valid position in m_GoodTalentList.
        /// </summary>
        private void SetGoodTalentData(GameObject go, int iLineIndex)
        {
            int iIndex = go.GetComponent<TalentIndex>().m_iRowIndex;
            TalentDataNode node = null;
            for (int j = 0; j < m_TalentObjList.Count; j++)
            {
                if (m_TalentObjList[j].m_iIndex != iIndex)
                    continue;
                node = m_GoodTalentList[iLineIndex].m_TalentDataNode;

                m_TalentObjList[j].m_LabelTalentName.text = node.m_strName;

                if (m_GoodTalentList[iLineIndex].m_bUse)
                {
                    m_TalentObjList[j].m_LabelTalentName.color = new Color(0.92f, 1f, 0.54f,1);
                }
                else
                {
                    m_TalentObjList[j].m_LabelTalentName.color = new Color(0.78f, 0.78f, 0.76f, 1);
                }

                m_TalentObjList[j].m_iTalentIndex = iLineIndex;
                m_TalentObjList[j].m_TalentRow.GetComponent<TalentIndex>().m_iTalentIndex = iLineIndex;
                m_TalentObjList[j].m_TalentImage.Texture = ResourceManager.LoadTalentTexture(node.m_iTalentID);

                if (m_TalentObjList[j].m_iTalentIndex == m_iSelectTalentIndex && m_bOnGood)
                {
                    m_TalentObjList[j].m_SelectBox.GameObject.SetActive(true);
                }
                else
                {
                    m_TalentObjList[j].m_SelectBox.GameObject.SetActive(false);
                }
            }

        }

        /// <summary>
        /// Mirrors SetGoodTalentIndex for the bad list, whose panel sits at x 589. The same
        /// five-row threshold decides whether wrapping and the scrollbar are used.
        /// </summary>
        public void SetBadTalentIndex()
        {
            m_iBadLineCount = m_BadTalentList.Count;
            m_BadScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_BadScrollView.GameObject.transform.localPosition = new Vector3(589, 86, 0);
            m_BadScrollBar.GetComponent<UISlider>().value = 0;
            if (m_iBadLineCount <= 5)
            {
                for (int i = 0; i < m_BadTalentObjList.Count; i++)
                {
                    if (m_BadTalentObjList[i].m_iIndex >= m_iBadLineCount)
                    {
                        m_BadTalentObjList[i].m_TalentRow.GameObject.SetActive(false);
                    }
                    else
                    {
                        m_BadTalentObjList[i].m_TalentRow.GameObject.SetActive(true);
                        m_BadTalentObjList[i].m_TalentRow.GetComponent<UIDragScrollView>().enabled = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_BadTalentObjList.Count; i++)
                {
                    m_BadTalentObjList[i].m_TalentRow.GameObject.SetActive(true);
                    m_BadTalentObjList[i].m_TalentRow.GetComponent<UIDragScrollView>().enabled = true;
                }
            }

            m_BadWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iBadLineCount - 1);
            if (m_iBadLineCount <= 5)
            {
                m_BadWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_BadScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_BadWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_BadScrollBar.GameObject.SetActive(true);
            }


            m_BadWrapContent.GetComponent<UIGrid>().enabled = true;
            m_BadWrapContent.GetComponent<UIScrollWrapBounds>().Resize();


            for (int i = 0; i < m_BadTalentObjList.Count; i++)
            {
                if (!m_BadTalentObjList[i].m_TalentRow.GameObject.activeSelf)
                {
                    break;
                }

                SetBadTalentData(m_BadTalentObjList[i].m_TalentRow.GameObject, i);
            }
        }

        /// <summary>
        /// Uses the same negation as the good list: realIndex 0 shows entry 0, and realIndex -2
        /// shows entry 2.
        /// </summary>
        private void OnInitScrollItemBadTalent(GameObject go, int wrapIndex, int realIndex)
        {
            int iLineIndex = -realIndex + 1;
            this.SetBadTalentData(go, iLineIndex - 1);
        }

        /// <summary>
        /// Mirrors SetGoodTalentData, except the select box shows only while focus is on the bad
        /// side.
        /// </summary>
        private void SetBadTalentData(GameObject go, int iLineIndex)
        {
            int iIndex = go.GetComponent<TalentIndex>().m_iRowIndex;
            TalentDataNode node = null;
            for (int j = 0; j < m_BadTalentObjList.Count; j++)
            {
                if (m_BadTalentObjList[j].m_iIndex != iIndex)
                    continue;
                node = m_BadTalentList[iLineIndex].m_TalentDataNode;
                m_BadTalentObjList[j].m_LabelTalentName.text = node.m_strName;

                if (m_BadTalentList[iLineIndex].m_bUse)
                {
                    m_BadTalentObjList[j].m_LabelTalentName.color = new Color(0.92f, 1f, 0.54f, 1);
                }
                else
                {
                    m_BadTalentObjList[j].m_LabelTalentName.color = new Color(0.78f, 0.78f, 0.76f, 1);
                }

                m_BadTalentObjList[j].m_iTalentIndex = iLineIndex;
                m_BadTalentObjList[j].m_TalentRow.GetComponent<TalentIndex>().m_iTalentIndex = iLineIndex;
                m_BadTalentObjList[j].m_TalentImage.Texture = ResourceManager.LoadTalentTexture(node.m_iTalentID);
                if (m_BadTalentObjList[j].m_iTalentIndex == m_iSelectTalentIndex && !m_bOnGood)
                {
                    m_BadTalentObjList[j].m_SelectBox.GameObject.SetActive(true);
                }
                else
                {
                    m_BadTalentObjList[j].m_SelectBox.GameObject.SetActive(false);
                }
            }

        }

        /// <summary>
        /// Fills the detail panel for the focused talent and shows either the Use or the UnUse
        /// button pair, based on m_bUse. The amount checked is the focused side's running total.
        /// </summary>
        private void SetTalentExplanation()
        {
            TalentDataNode node = null;
            int iAmonunt = 0;
            if (m_bOnGood)
            {
                node = m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode;
                iAmonunt = m_iGoodPoint;
                if (m_GoodTalentList[m_iSelectTalentIndex].m_bUse)
                {
                    m_LabelUnUse.gameObject.SetActive(true);
                    m_BtnUnUse.GameObject.SetActive(true);
                    m_LabelUse.gameObject.SetActive(false);
                    m_BtnUse.GameObject.SetActive(false);
                }
                else
                {
                    m_LabelUnUse.gameObject.SetActive(false);
                    m_BtnUnUse.GameObject.SetActive(false);
                    m_LabelUse.gameObject.SetActive(true);
                    m_BtnUse.GameObject.SetActive(true);
                }
            }
            else
            {
                node = m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode;
                iAmonunt = m_iBadPoint;
                if (m_BadTalentList[m_iSelectTalentIndex].m_bUse)
                {
                    m_LabelUnUse.gameObject.SetActive(true);
                    m_BtnUnUse.GameObject.SetActive(true);
                    m_LabelUse.gameObject.SetActive(false);
                    m_BtnUse.GameObject.SetActive(false);
                }
                else
                {
                    m_LabelUnUse.gameObject.SetActive(false);
                    m_BtnUnUse.GameObject.SetActive(false);
                    m_LabelUse.gameObject.SetActive(true);
                    m_BtnUse.GameObject.SetActive(true);
                }
            }

            // Use is disabled for a good talent the pool cannot pay, and for any talent that would
            // push its side past 10. With good points at 8, a cost of 3 gives 11, so Use is
            // disabled. Bad talents skip the pool check because taking one adds points.
            if (m_BtnUse.GameObject.activeSelf)
            {
                if (m_iTotalPoint < node.m_iPoint && m_bOnGood)
                {
                    SetBtnUseColor(false);
                }
                else if(iAmonunt+node.m_iPoint>10)
                {
                    SetBtnUseColor(false);
                }
                else
                {
                    SetBtnUseColor(true);
                }
            }
            else
            {
                // UnUse is disabled only for a bad talent whose refund the pool cannot cover: with
                // a pool of 1 and a cost of 2, removing it would go below zero. Good talents can
                // always be removed.
                if (m_iTotalPoint < node.m_iPoint && !m_bOnGood)
                {
                    SetBtnUnUseColor(false);
                }
                else
                {
                    SetBtnUnUseColor(true);
                }
            }

            if (node.m_iAddType == 0)
            {
                m_TalentTypeImage.SpriteName = "UICreatePlayerImage18";
            }
            else
            {
                m_TalentTypeImage.SpriteName = "UICreatePlayerImage19";
            }

            m_LabelExplanation.Text = node.m_strExplanation;
            m_LabelTalentPoint.Text = node.m_iPoint.ToString();
        }

        /// <summary>
        /// Toggling the BoxCollider decides whether the button receives presses at all. The colours
        /// only mirror that state.
        /// </summary>
        private void SetBtnUseColor(bool bStatus)
        {
            m_BtnUse.GetComponent<BoxCollider>().enabled = bStatus;
            if (!bStatus)
            {
                m_LabelUse.color = new Color(0.38f, 0.37f, 0.32f, 1);
                m_BtnUse.GetComponent<UISprite>().color = new Color(0.46f, 0.46f, 0.46f, 1);
            }
            else
            {
                m_LabelUse.color = new Color(0.96f, 0.94f, 0.86f, 1);
                m_BtnUse.GetComponent<UISprite>().color = Color.white;
            }
        }

        private void SetBtnUnUseColor(bool bStatus)
        {
            m_BtnUnUse.GetComponent<BoxCollider>().enabled = bStatus;
            if (!bStatus)
            {
                m_LabelUnUse.color = new Color(0.4f, 0.51f, 0.51f, 1);
                m_BtnUnUse.GetComponent<UISprite>().color = new Color(0.46f, 0.46f, 0.46f, 1);
            }
            else
            {
                m_LabelUnUse.color = new Color(0.66f, 0.92f, 0.93f, 1);
                m_BtnUnUse.GetComponent<UISprite>().color = Color.white;
            }
        }

        /// <summary>
        /// On release, applies the focused talent. A good one moves its cost from the pool to the
        /// good total; a bad one adds its cost to both the bad total and the pool. With a pool of
        /// 6, a good talent costing 2 leaves 4; a bad talent costing 3 then raises it to 7.
        /// </summary>
        private void BtnUseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnUse.SpriteName = "UICreatePlayerBtn10";
                m_LabelUse.color = new Color(0.07f,0.07f,0.07f,1);
                m_LabelUse.effectColor = new Color(1f, 1f, 1f, 1);
            }
            else
            {
                m_BtnUse.SpriteName = "UICreatePlayerBtn9";
                m_LabelUse.color = new Color(0.96f, 0.94f, 0.86f, 1);
                m_LabelUse.effectColor = new Color(0.24f, 0.17f, 0.14f, 1);
                List<TalentObjNode> TalentObjList = null;
                if (m_bOnGood)
                {
                    m_GoodTalentList[m_iSelectTalentIndex].m_bUse = true;
                    TalentObjList = m_TalentObjList;
                    m_iGoodPoint += m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_iTotalPoint -= m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_LabelPoint.Text = m_iTotalPoint.ToString();
                    m_LabelGoodPoint.Text = m_iGoodPoint.ToString();
                }
                else
                {
                    m_BadTalentList[m_iSelectTalentIndex].m_bUse = true;
                    TalentObjList = m_BadTalentObjList;
                    m_iBadPoint += m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_iTotalPoint += m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_LabelPoint.Text = m_iTotalPoint.ToString();
                    m_LabelBadPoint.Text = m_iBadPoint.ToString();


                    // Talent ID 63 sets the hit label to "0%". Because SetPlayerData parses the
                    // labels, hit is then stored as 0.
                    if (m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iTalentID == 63)
                    {
                        m_LabelHit.text = "0%";
                    }
                }

                // Swaps to the UnUse button and brightens the name of the visible row showing this
                // entry. A row that is scrolled off is coloured from m_bUse when the wrap content
                // refills it. The plus and minus buttons are re-evaluated because the pool
                // changed.
                SetBtnUnUseColor(true);
                m_LabelUnUse.gameObject.SetActive(true);
                m_BtnUnUse.GameObject.SetActive(true);
                m_LabelUse.gameObject.SetActive(false);
                m_BtnUse.GameObject.SetActive(false);

                for (int i = 0; i < TalentObjList.Count; i++)
                {
                    if (TalentObjList[i].m_iTalentIndex == m_iSelectTalentIndex)
                    {
                        TalentObjList[i].m_LabelTalentName.color = new Color(0.92f,1f,0.54f,1);
                        break;
                    }
                }

                SetAddLessBtnStatus();
            }

        }

        /// <summary>
        /// On release, reverses BtnUseOnPress. A good talent returns its cost to the pool; a bad
        /// one takes its cost back out of the pool. With a pool of 4 after a good talent costing 2,
        /// removing it restores 6.
        /// </summary>
        private void BtnUnUseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnUnUse.SpriteName = "UICreatePlayerBtn10";
                m_LabelUnUse.color = new Color(0.07f, 0.07f, 0.07f, 1);
                m_LabelUnUse.effectColor = new Color(1f, 1f, 1f, 1);
            }
            else
            {
                m_BtnUnUse.SpriteName = "UICreatePlayerBtn11";
                m_LabelUnUse.color = new Color(0.66f,0.92f,0.93f,1);
                m_LabelUnUse.effectColor = new Color(0.14f, 0.22f, 0.24f, 1);
                List<TalentObjNode> TalentObjList = null;
                if (m_bOnGood)
                {
                    m_GoodTalentList[m_iSelectTalentIndex].m_bUse = false;
                    TalentObjList = m_TalentObjList;
                    m_iGoodPoint -= m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_iTotalPoint += m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_LabelPoint.Text = m_iTotalPoint.ToString();
                    m_LabelGoodPoint.Text = m_iGoodPoint.ToString();
                }
                else
                {
                    m_BadTalentList[m_iSelectTalentIndex].m_bUse = false;
                    TalentObjList = m_BadTalentObjList;
                    m_iBadPoint -= m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_iTotalPoint -= m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint;
                    m_LabelPoint.Text = m_iTotalPoint.ToString();
                    m_LabelBadPoint.Text = m_iBadPoint.ToString();

                    // Removing talent ID 63 restores the hit label from the saved base value.
                    if (m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iTalentID == 63)
                    {
                        m_LabelHit.text = m_fTalenLessHit.ToString("0.0") + "%";
                    }
                }
                m_LabelUnUse.gameObject.SetActive(false);
                m_BtnUnUse.GameObject.SetActive(false);
                m_LabelUse.gameObject.SetActive(true);
                m_BtnUse.GameObject.SetActive(true);

                SetBtnUseColor(true);

                for (int i = 0; i < TalentObjList.Count; i++)
                {
                    if (TalentObjList[i].m_iTalentIndex == m_iSelectTalentIndex)
                    {
                        TalentObjList[i].m_LabelTalentName.color = new Color(0.78f, 0.78f, 0.76f, 1);
                        break;
                    }
                }

                SetAddLessBtnStatus();
            }
        }

        /// <summary>
        /// Focuses a good row using the talent position that SetGoodTalentData wrote onto the row.
        /// Bad select boxes are cleared when focus comes from the other side. m_bOnGood must be set
        /// before SetTalentExplanation, which picks its list from that flag.
        /// </summary>
        private void GoodTalentRowOnClick(GameObject go)
        {
            m_iSelectTalentIndex = go.GetComponent<TalentIndex>().m_iTalentIndex;
            if (!m_bOnGood)
            {
                for (int i = 0; i < m_BadTalentObjList.Count; i++)
                {
                    m_BadTalentObjList[i].m_SelectBox.GameObject.SetActive(false);
                }
            }
            m_bOnGood = true;
            SetTalentExplanation();

            for (int i = 0; i < m_TalentObjList.Count; i++)
            {
                if (m_TalentObjList[i].m_iTalentIndex == m_iSelectTalentIndex)
                {
                    m_TalentObjList[i].m_SelectBox.GameObject.SetActive(true);
                }
                else
                {
                    m_TalentObjList[i].m_SelectBox.GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Mirrors GoodTalentRowOnClick: it clears the good select boxes when focus moves over,
        /// then marks the matching visible bad row.
        /// </summary>
        private void BadTalentRowOnClick(GameObject go)
        {
            m_iSelectTalentIndex = go.GetComponent<TalentIndex>().m_iTalentIndex;

            if (m_bOnGood)
            {
                for (int i = 0; i < m_TalentObjList.Count; i++)
                {
                    m_TalentObjList[i].m_SelectBox.GameObject.SetActive(false);
                }
            }
            m_bOnGood = false;
            SetTalentExplanation();

            for (int i = 0; i < m_BadTalentObjList.Count; i++)
            {
                if (m_BadTalentObjList[i].m_iTalentIndex == m_iSelectTalentIndex)
                {
                    m_BadTalentObjList[i].m_SelectBox.GameObject.SetActive(true);
                }
                else
                {
                    m_BadTalentObjList[i].m_SelectBox.GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// On release, spends one point on attack. Each point gives +4 attack, +0.5 crit chance and
        /// +1.0 crit multiplier, computed from the base fields. With base attack 20 and two points
        /// the label reads 28, and a base crit chance of 5 reads "6.0%". The zero-pool guard
        /// repeats the collider check. Labels turn red on the first point.
        /// </summary>
        private void BtnAddAtkOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnAddAtk.SpriteName = "UICreatePlayerBtn4";
            }
            else
            {
                m_BtnAddAtk.SpriteName = "UICreatePlayerBtn3";
                if (m_iTotalPoint == 0)
                    return;
                m_iTotalPoint--;
                m_LabelPoint.Text = m_iTotalPoint.ToString();
                m_iAddAtkPoint++;
                m_LabelAtk.text = (m_iAtk + (m_iAddAtkPoint * 4)).ToString();
                m_LabelViolentP.text = (m_fViolentProbability + (m_iAddAtkPoint * 0.5f)).ToString("0.0")+"%";
                m_LabelViolentM.text = (m_fViolentMagnification + (m_iAddAtkPoint * 1.0f)).ToString("0.0") + "%";
                
                if (m_iAddAtkPoint == 1)
                {
                    m_LabelAtk.color = Color.red;
                    m_LabelViolentP.color = Color.red;
                    m_LabelViolentM.color = Color.red;
                }

                SetAddLessBtnStatus();

                // Spending can make the focused good talent unaffordable, so Use is disabled. For
                // a used bad talent, UnUse is disabled once the pool falls below its refund.
                if (m_bOnGood)
                {
                    if (!m_GoodTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint < m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUseColor(false);
                    }
                }
                else
                {
                    if (m_BadTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint < m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUnUseColor(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one attack point and recomputes the three labels from base. At zero the labels
        /// turn white again and the minus button is disabled.
        /// </summary>
        private void BtnLessAtkOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnLessAtk.SpriteName = "UICreatePlayerBtn6";
            }
            else
            {
                m_BtnLessAtk.SpriteName = "UICreatePlayerBtn5";
                if (m_iAddAtkPoint == 0)
                    return;
                m_iTotalPoint++;
                m_LabelPoint.Text = m_iTotalPoint.ToString();
                m_iAddAtkPoint--;
                m_LabelAtk.text = (m_iAtk + (m_iAddAtkPoint * 4)).ToString();
                m_LabelViolentP.text = (m_fViolentProbability + (m_iAddAtkPoint * 0.5f)).ToString("0.0")+"%";
                m_LabelViolentM.text = (m_fViolentMagnification + (m_iAddAtkPoint * 1.0f)).ToString("0.0") + "%";

                if (m_iAddAtkPoint == 0)
                {
                    m_LabelAtk.color = Color.white;
                    m_LabelViolentP.color = Color.white;
                    m_LabelViolentM.color = Color.white;
                }

                SetAddLessBtnStatus();

                // Giving a point back can make the selected talent affordable again. Here the
                // button is re-enabled only when the total equals the cost exactly, the point
                // where it first becomes affordable, and the good side stays within its cap of 10.
                if (m_bOnGood)
                {
                    if (!m_GoodTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint == m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint && m_iGoodPoint + m_iTotalPoint <= 10)
                    {
                        SetBtnUseColor(true);
                    }
                }
                else
                {
                    if (m_BadTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint == m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUnUseColor(true);
                    }
                }
            }
        }

        /// <summary>
        /// Spends one point on defence. Each point gives +8 defence, +0.4 dodge and +50 HP, so base
        /// HP 500 with three points shows 650. The Use and UnUse checks after it match the attack
        /// button's.
        /// </summary>
        private void BtnAddDefOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnAddDef.SpriteName = "UICreatePlayerBtn4";
            }
            else
            {
                m_BtnAddDef.SpriteName = "UICreatePlayerBtn3";
                if (m_iTotalPoint == 0)
                    return;
                m_iTotalPoint--;
                m_LabelPoint.Text = m_iTotalPoint.ToString();
                m_iAddDefPoint++;
                m_LabelDef.text = (m_iDef +(m_iAddDefPoint* 8)).ToString();
                m_LabelDodg.text = (m_fDodge + (m_iAddDefPoint * 0.4f)).ToString("0.0") + "%";
                m_LabelHp.text = (m_iHp + (m_iAddDefPoint * 50)).ToString();

                if (m_iAddDefPoint == 1)
                {
                    m_LabelDef.color = Color.red;
                    m_LabelDodg.color = Color.red;
                    m_LabelHp.color = Color.red;
                }

                SetAddLessBtnStatus();

                if (m_bOnGood)
                {
                    if (!m_GoodTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint < m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUseColor(false);
                    }
                }
                else
                {
                    if (m_BadTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint < m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUnUseColor(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one defence point and recomputes from base. At zero the labels turn white, and
        /// the re-enable check matches the attack minus button.
        /// </summary>
        private void BtnLessDefOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnLessDef.SpriteName = "UICreatePlayerBtn6";
            }
            else
            {
                m_BtnLessDef.SpriteName = "UICreatePlayerBtn5";
                if (m_iAddDefPoint == 0)
                    return;
                m_iTotalPoint++;
                m_LabelPoint.Text = m_iTotalPoint.ToString();
                m_iAddDefPoint--;
                m_LabelDef.text = (m_iDef + (m_iAddDefPoint * 8)).ToString();
                m_LabelDodg.text = (m_fDodge + (m_iAddDefPoint * 0.4f)).ToString("0.0") + "%";
                m_LabelHp.text = (m_iHp + (m_iAddDefPoint * 50)).ToString();

                if (m_iAddDefPoint == 0)
                {
                    m_LabelDef.color = Color.white;
                    m_LabelDodg.color = Color.white;
                    m_LabelHp.color = Color.white;
                }

                SetAddLessBtnStatus();

                if (m_bOnGood)
                {
                    if (!m_GoodTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint == m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint && m_iGoodPoint + m_iTotalPoint <= 10)
                    {
                        SetBtnUseColor(true);
                    }
                }
                else
                {
                    if (m_BadTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint == m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUnUseColor(true);
                    }
                }
            }
        }

        /// <summary>
        /// Spends one point on resistance, adding 1.5 to each of the five. The index picks the
        /// matching base field, so a base of 10.0 with two points reads "13.0%". All five turn red
        /// on the first point.
        /// </summary>
        private void BtnAddResistanceOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnAddResistance.SpriteName = "UICreatePlayerBtn4";
            }
            else
            {
                m_BtnAddResistance.SpriteName = "UICreatePlayerBtn3";
                if (m_iTotalPoint == 0)
                    return;
                m_iTotalPoint--;
                m_LabelPoint.Text = m_iTotalPoint.ToString();
                m_iAddResistancePoint++;
                
                for (int i = 0; i < m_LabelResistanceList.Count; i++)
                {
                    float fValue=0;
                    if (i == 0)
                    {
                        fValue = m_fResistance1;
                    }
                    if (i == 1)
                    {
                        fValue = m_fResistance2;
                    }
                    if (i == 2)
                    {
                        fValue = m_fResistance3;
                    }
                    if (i == 3)
                    {
                        fValue = m_fResistance4;
                    }
                    if (i == 4)
                    {
                        fValue = m_fResistance5;
                    }
                    m_LabelResistanceList[i].text = (fValue + (m_iAddResistancePoint * 1.5f)).ToString("0.0") + "%";
                    if (m_iAddResistancePoint == 1)
                    {
                        m_LabelResistanceList[i].color = Color.red;
                    }

                }

                SetAddLessBtnStatus();

                if (m_bOnGood)
                {
                    if (!m_GoodTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint < m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUseColor(false);
                    }
                }
                else
                {
                    if (m_BadTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint < m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUnUseColor(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one resistance point, recomputing all five from base and turning them white at
        /// zero. The affordability re-checks match the other minus buttons.
        /// </summary>
        private void BtnLessResistanceOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnLessResistance.SpriteName = "UICreatePlayerBtn6";
            }
            else
            {
                m_BtnLessResistance.SpriteName = "UICreatePlayerBtn5";
                if (m_iAddResistancePoint == 0)
                    return;
                m_iTotalPoint++;
                m_LabelPoint.Text = m_iTotalPoint.ToString();
                m_iAddResistancePoint--;

                for (int i = 0; i < m_LabelResistanceList.Count; i++)
                {
                    float fValue=0;
                    if (i == 0)
                    {
                        fValue = m_fResistance1;
                    }
                    if (i == 1)
                    {
                        fValue = m_fResistance2;
                    }
                    if (i == 2)
                    {
                        fValue = m_fResistance3;
                    }
                    if (i == 3)
                    {
                        fValue = m_fResistance4;
                    }
                    if (i == 4)
                    {
                        fValue = m_fResistance5;
                    }
                    m_LabelResistanceList[i].text = (fValue + (m_iAddResistancePoint * 1.5f)).ToString("0.0") + "%";
                    if (m_iAddResistancePoint == 0)
                    {
                        m_LabelResistanceList[i].color = Color.white;
                    }

                }

                SetAddLessBtnStatus();

                if (m_bOnGood)
                {
                    if (!m_GoodTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint == m_GoodTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint && m_iGoodPoint + m_iTotalPoint <= 10)
                    {
                        SetBtnUseColor(true);
                    }
                }
                else
                {
                    if (m_BadTalentList[m_iSelectTalentIndex].m_bUse && m_iTotalPoint == m_BadTalentList[m_iSelectTalentIndex].m_TalentDataNode.m_iPoint)
                    {
                        SetBtnUnUseColor(true);
                    }
                }
            }
        }

        /// <summary>
        /// On release, swaps between the stat numbers and the explanation group, flipping
        /// m_bShowWord.
        /// </summary>
        private void BtnChangeOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnChange.SpriteName = "UICreatePlayerBtn15";
            }
            else
            {
                m_BtnChange.SpriteName = "UICreatePlayerBtn14";

                if (!m_bShowWord)
                {
                    m_bShowWord = true;
                    m_StatusGroup.GameObject.SetActive(false);
                    m_StatusExplanationGroup.GameObject.SetActive(true);
                }
                else
                {
                    m_bShowWord = false;
                    m_StatusGroup.GameObject.SetActive(true);
                    m_StatusExplanationGroup.GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Opens the confirm box with the start message and both Ok and Close. Only Ok commits the
        /// character.
        /// </summary>
        private void BtnStartOnClick(GameObject go)
        {
            m_ConfirmGroup.GameObject.SetActive(true);
            m_LabelMsg.Text = Game.StringData.GetWord(5, 55);
            m_BtnClose.GameObject.SetActive(true);
            m_BtnOk.GameObject.SetActive(true);
            m_BtnConfirm.GameObject.SetActive(false);
        }

        /// <summary>
        /// Returns to the name page and restores the model pose and the stat view. Allocations
        /// remain until BtnNextOnClick rebuilds them, which resets the pool, stats and talent
        /// choices, so going back and forward discards them.
        /// </summary>
        private void BtnBreakOnClick(GameObject go)
        {
            m_NameGruop.GameObject.SetActive(true);
            m_GoodScrollView.GameObject.SetActive(false);
            m_BadScrollView.GameObject.SetActive(false);
            m_OnPlayerImage.GameObject.SetActive(false);
            m_UnderPlayerImage.GameObject.SetActive(false);

            m_bShowWord = false;
            m_StatusGroup.GameObject.SetActive(true);
            m_StatusExplanationGroup.GameObject.SetActive(false);

            m_PlayerModel_Transform.localPosition = new Vector3(332f, -744f, 0f);
            m_PlayerModel_Transform.localScale = new Vector3(175f, 175f, 175f);

            if (m_SavePlayerDataNode == null)
            {
                m_DifficultyGroup.GameObject.SetActive(false);
            }
            else
            {
                m_DifficultyGroup.GameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Leaves for the start screen. It clears the name through its UIInput so the text does not
        /// persist, and resets every stat label to white. Clearing m_bTeaching lets the overlay
        /// show on the next new game.
        /// </summary>
        private void BtnGoStartOnClick(GameObject go)
        {
            m_bTeaching = false;
            m_Group.GameObject.SetActive(false);
            Game.UI.Get<UIStart>().Show();
            m_LabelName.GetComponent<UIInput>().value = string.Empty;
            m_LabelHp.color = Color.white;
            m_LabelMp.color = Color.white;
            m_LabelAtk.color = Color.white;
            m_LabelDef.color = Color.white;
            m_LabelViolentM.color = Color.white;
            m_LabelViolentP.color = Color.white;
            m_LabelDodg.color = Color.white;
            m_LabelHit.color = Color.white;
            m_LabelSpeed.color = Color.white;

            for (int i = 0; i < m_LabelResistanceList.Count; i++)
            {
                m_LabelResistanceList[i].color = Color.white;
            }
        }

        /// <summary>
        /// Close and Confirm only hide the message box on release. Confirm is the single button
        /// used for the empty-name message.
        /// </summary>
        private void BtnCloseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnClose.SpriteName = "UICreatePlayerBtn10";
                m_LabelClose.color = new Color(0.07f, 0.07f, 0.07f);
                m_LabelClose.effectColor = new Color(1f, 1f, 1f);
            }
            else
            {
                m_BtnClose.SpriteName = "UICreatePlayerBtn11";
                m_ConfirmGroup.GameObject.SetActive(false);
                m_LabelClose.color = new Color(0.77f, 0.92f, 0.93f);
                m_LabelClose.effectColor = new Color(0.14f, 0.22f, 0.24f);
            }
        }

        private void BtnConfirmOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnConfirm.SpriteName = "UICreatePlayerBtn10";
                m_LabelConfirm.color = new Color(0.07f, 0.07f, 0.07f,1);
                m_LabelConfirm.effectColor = new Color(1f, 1f, 1f,1);
            }
            else
            {
                m_BtnConfirm.SpriteName = "UICreatePlayerBtn9";
                m_ConfirmGroup.GameObject.SetActive(false);
                m_LabelConfirm.color = new Color(0.96f, 0.94f, 0.86f,1);
                m_LabelConfirm.effectColor = new Color(0.24f, 0.17f, 0.14f,1);
            }
        }

        /// <summary>
        /// On release, commits the character: it hides the box, restarts the transition fade from
        /// its beginning and writes the player data.
        /// </summary>
        private void BtnOkOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnOk.SpriteName = "UICreatePlayerBtn10";
                m_LabelOk.color = new Color(0.07f, 0.07f, 0.07f, 1);
                m_LabelOk.effectColor = new Color(1f, 1f, 1f, 1);
            }
            else
            {
                m_BtnOk.SpriteName = "UICreatePlayerBtn9";
                m_ConfirmGroup.GameObject.SetActive(false);
                m_LabelOk.color = new Color(0.96f, 0.94f, 0.86f, 1);
                m_LabelOk.effectColor = new Color(0.24f, 0.17f, 0.14f, 1);
                m_bTeaching = false;
                m_GameStartTransitions.GameObject.SetActive(true);
                m_GameStartBase_TweenAlpha.ResetToBeginning();
                m_GameStartBase_TweenAlpha.Play(true);
                SetPlayerData();
            }
        }

        /// <summary>
        /// Fills PlayerStatus from the stat label texts, not the fields, so the labels must hold
        /// base plus bonuses and any talent override. "%" is stripped before parsing, as in "6.0%"
        /// to 6.0. The labels were formatted and are parsed with the current culture, so the two
        /// match; speed has no sign, and Replace leaves it as it is.
        /// </summary>
        private void SetPlayerData()
        {
            PlayerStatus.m_Instance.m_iTurnAmount=m_iTurn;
            PlayerStatus.m_Instance.m_strName = m_LabelName.Text;
            PlayerStatus.m_Instance.m_iBattleType = 1;
            PlayerStatus.m_Instance.m_iHp = int.Parse(m_LabelHp.text);
            PlayerStatus.m_Instance.m_iMp = int.Parse(m_LabelMp.text);
            PlayerStatus.m_Instance.m_iAtk = int.Parse(m_LabelAtk.text);
            PlayerStatus.m_Instance.m_iDef = int.Parse(m_LabelDef.text);
            string strValue = m_LabelViolentP.text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fViolentProbability = float.Parse(strValue);
            strValue = m_LabelViolentM.text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fViolentMagnification = float.Parse(strValue);
            strValue = m_LabelDodg.text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fDodge = float.Parse(strValue);
            strValue = m_LabelHit.text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fHit = float.Parse(strValue);
            strValue = m_LabelSpeed.text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fSpeed = float.Parse(strValue);
            strValue = m_LabelResistanceList[0].text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fResistance1 = float.Parse(strValue);
            strValue = m_LabelResistanceList[1].text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fResistance2 = float.Parse(strValue);
            strValue = m_LabelResistanceList[2].text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fResistance3 = float.Parse(strValue);
            strValue = m_LabelResistanceList[3].text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fResistance4 = float.Parse(strValue);
            strValue = m_LabelResistanceList[4].text.Replace("%", string.Empty);
            PlayerStatus.m_Instance.m_fResistance5 = float.Parse(strValue);
            PlayerStatus.m_Instance.m_iSmart = m_iSmart;
            PlayerStatus.m_Instance.m_iSavvy = m_iSavvy;
            PlayerStatus.m_Instance.m_iCourage = m_iCourage;
            PlayerStatus.m_Instance.m_iDingli = m_iDingli;
            PlayerStatus.m_Instance.m_iCharm = m_iCharm;
            // The difficulty is written into the chosen node itself. UserDataNode must be a class,
            // since a struct field cannot be set through a List indexer, so the object held by
            // Game.UserData changes. New games keep difficulty 0.
            m_UserDataNodeList[m_UserIndex].m_iLvCoefficient=m_iDifficultyIndex;
            PlayerStatus.m_Instance.NewGameStart(m_UserDataNodeList[m_UserIndex],m_SavePlayerDataNode);
            // After NewGameStart, each selected talent, good then bad, is added with value type 23
            // and its talent ID.
            for (int i = 0; i < m_GoodTalentList.Count; i++)
            {
                if (m_GoodTalentList[i].m_bUse)
                {
                    PlayerStatus.m_Instance.AddPlayerValue(23, m_GoodTalentList[i].m_TalentDataNode.m_iTalentID);
                }
            }

            for (int i = 0; i < m_BadTalentList.Count; i++)
            {
                if (m_BadTalentList[i].m_bUse)
                {
                    PlayerStatus.m_Instance.AddPlayerValue(23, m_BadTalentList[i].m_TalentDataNode.m_iTalentID);
                }
            }
        }

        public void GameLoadMapEnd()
        {
        }

        /// <summary>
        /// Hides the screen and the transition overlay, then starts the game on the map screen.
        /// </summary>
        public void End()
        {
            m_Group.GameObject.SetActive(false);
            m_GameStartTransitions.GameObject.SetActive(false);
            Game.UI.Get<UIMap>().GameStart();
        }
    }
}
