/*
 * Runs the main map screen of a round-based game. It binds named scene controls into fields and
 * index slots, and switches between district maps 0 to 5, the world map (6) and the imperial city
 * (7). It routes clicks to talks, scene transitions, the store, field battles and a shared prompt.
 * ChangeRound starts each round: it picks a pending main event or rolls random adventures, then
 * autosaves, and RoundStart and PlayChapterEnd play that event. InOutEffect hides and restores the
 * map controls around talks and sub-screens, and m_iOpenType decides what the prompt's OK does.
 * Rewards wait in m_RewardTitleList and are shown one at a time through SetObtainData, the card
 * tween and Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// AssignControl fills every Control field below from the child's name. Each list field is a
    /// slot table indexed by the index component on its children.
    /// </summary>
    public class UIMap : UILayer
    {
        #region 标准模块成员
        //对象
        private Control m_Group;
        private Control m_MapBackground;
        private Control m_BigMapPart;

        private Control m_MapImage;
        private Control m_LabelDay;
        private Control m_LabelReciprocal;

        private Control m_BtnPractice;

        private Control m_LabelMoney;
        private Control m_LabelEssenceExp;

        private Control m_BtnStatus;
        private Control m_BtnBreak;

        private Control m_Map3FacilityBtn;
        private Control m_Map3FacilityImage;

        private Control m_ImperialCity;

        //控制
        private Control m_MainGroup;

        private Control m_LabelCurrencyTip;

        private Control m_AdventureTip;
        private Control m_LabelAdventureName;
        /// <summary>
        /// Event ID rolled for each of the four adventure slots by RandomAdventure; 0 keeps that
        /// slot's button hidden. AdventureBtnOnPress reads it to fetch the talk and then zeroes
        /// every slot.
        /// </summary>
        [HideInInspector]
        public int[] m_AdventureID = new int[4];
        /// <summary>
        /// Icon type per adventure slot, from 0 to 5. It picks both the normal sprite
        /// (SetAdventureBtnStatus) and the pressed sprite (AdventureBtnOnPress).
        /// </summary>
        [HideInInspector]
        public int[] m_AdventureType = new int[5];
        /// <summary>
        /// Adventure buttons indexed by their BtnIndex. The same index is used in m_AdventureID,
        /// m_AdventureType and the place lookups.
        /// </summary>
        private List<Control> m_AdventureBtnList;

        /// <summary>
        /// Position and alpha tweens of the map image, status button and break button, collected in
        /// AssignControl. InOutEffect plays the position list for type 1 and the alpha list for
        /// type 0.
        /// </summary>
        private List<TweenPosition> m_TweenPositionList;
        private List<TweenAlpha> m_TweenAlphaList;

        //UIPrompt
        private Control m_PromptGroup;
        private Control m_BtnOk;
        private Control m_BtnClose;
        private Control m_BtnConfirm;
        private UILabel m_LabelClose;
        private UILabel m_LabelOk;
        private UILabel m_LabelConfirm;

        private UISprite m_ItemBase;
        private Control m_LabelMsg;

        private Control m_BigMapGroup;

        private Control m_TalkBubbieBase;
        private Control m_LabelTalkBubbie;

        private List<Control> m_MapBtnList;
        private List<Control> m_NameBase;
        private List<Control> m_Light;
        private List<Control> m_MapGroup;

        private List<Control> m_Map1WuxiaBtn;
        private List<Control> m_Socialize1Image;

        private List<Control> m_Map1FacilityImage;
        private List<Control> m_Map1FacilityBtn;

        private List<Control> m_Map1TalkBubbieList;
        private List<Control> m_Map2TalkBubbieList;
        private List<Control> m_Map3TalkBubbieList;
        private List<Control> m_Map6TalkBubbieList;

        private List<Control> m_Map2WuxiaBtn;
        private List<Control> m_Socialize2Image;
        private List<Control> m_Map2FacilityImage;
        private List<Control> m_Map2FacilityBtn;

        private List<Control> m_Map3WuxiaBtn;
        private List<Control> m_Socialize3Image;

        private List<Control> m_Map4WuxiaBtn;
        private List<Control> m_Socialize4Image;
        private List<Control> m_Map4FacilityImage;
        private List<Control> m_Map4FacilityBtn;

        private List<Control> m_Map5WuxiaBtn;
        private List<Control> m_Map6WuxiaBtn;

        private List<TweenAlpha> m_Map1Btn_TweenAlpha;
        private List<TweenAlpha> m_Map2Btn_TweenAlpha;
        private List<TweenAlpha> m_Map3Btn_TweenAlpha;
        private List<TweenAlpha> m_Map4Btn_TweenAlpha;
        private List<TweenAlpha> m_Map5Btn_TweenAlpha;
        private List<TweenAlpha> m_Map6Btn_TweenAlpha;

        //变量
        private MainDataNode m_MainDataNode;

        private AudioSource m_AudioSource;

        /// <summary>
        /// Wild enemies beaten on the current field. It is reset to 0 when a field is entered
        /// through prompt type 1; WildBattleWin shows the boss at 5 and pays out at 6.
        /// </summary>
        private int m_iAmount;

        /// <summary>
        /// Slot of the last clicked field button, so WildBattleWin knows which button to hide after
        /// the win.
        /// </summary>
        private int m_iWildIndex;

        private Control m_ObtainGroup;
        private Control m_ObtainBase;
        private TweenPosition m_ItemBase_TweenPosition;
        private Control m_ItemIcon;
        private Control m_LabelTitel;
        private Control m_LabelItemName;
        private Control m_LabelAmount;

        /// <summary>
        /// True while the reward card is sliding in. PlayItemBaseTweenEnd uses it to tell the
        /// in-slide from the out-slide.
        /// </summary>
        private bool m_bPlayIn;
        /// <summary>
        /// Set while the card pauses on screen; Update waits for m_fWaitTime and then starts the
        /// out-slide.
        /// </summary>
        private bool m_bWait;

        /// <summary>
        /// Set by the practice prompt so that ShowNext starts the next round once the reward queue
        /// is empty.
        /// </summary>
        private bool m_bChangeRound;

        /// <summary>
        /// Whether InOutEffect has the map controls hidden; a second hide while already hidden
        /// plays no tweens.
        /// </summary>
        private bool m_bHide;

        /// <summary>
        /// Time.time at which the paused reward card slides out, 1.5 seconds after it arrived.
        /// </summary>
        private float m_fWaitTime;
        /// <summary>
        /// Position in m_RewardTitleList of the reward on show, with -1 for none. ShowObtainUI and
        /// ShowNext increment it before reading.
        /// </summary>
        private int m_iShowIndex;

        /// <summary>
        /// Queue of rewards waiting to be shown. Each entry is applied to the player only when
        /// SetObtainData reaches it.
        /// </summary>
        private List<RewardTitleNode> m_RewardTitleList;

        /// <summary>
        /// Current map: 0 to 5 are district maps, 6 is the world map and 7 the imperial city. Start
        /// sets 6.
        /// </summary>
        private int m_iMapIndex;

        /// <summary>
        /// Type of the open prompt, dispatched in BtnOkOnPress: 0 practice, 1 enter a field, 2
        /// leave a field, 3 notice with only a confirm button, 4 facility talk, 5 study screen, 6
        /// start screen.
        /// </summary>
        private int m_iOpenType;

        /// <summary>
        /// Field (4 or 5) chosen on the world map, held until the OK press opens its scene.
        /// </summary>
        private int m_iSelectField;

        /// <summary>
        /// Talk for the facility prompt. BtnOkOnPress type 4 shows it and sets the working flag
        /// that matches it.
        /// </summary>
        private int m_iTalkID;

        private Control m_ChapterGroup;

        private Control m_ChapterTitleGroup;
        private Control m_LabelChapter;
        private Control m_LabelChapterName;

        private Control m_PlotExplanationBase;

        private Control m_PlotSelectBtnGroup;
        private List<Control> m_SelectBoxList;
        private List<Control> m_PlotBtnList;

        /// <summary>
        /// True while the route buttons tween in. Hover and click on them are ignored until
        /// ShowPlotBtnEnd clears it.
        /// </summary>
        private bool m_bShowBtn;

        /// <summary>
        /// Lets the first hover on a route button reset every button's scale and box once, whatever
        /// state the scene started them in.
        /// </summary>
        private bool m_bFirst;

        private Control m_BtnTest;
        #endregion

        /// <summary>
        /// Talk played by the test button; BtnTestOnClick is its only reader in this class.
        /// </summary>
        public int TalkID;
        /// <summary>
        /// Pre-fills each slot list with nulls so AssignControl can store controls by index. Map
        /// buttons, groups, lights, name plates and each district's NPC and social lists get six
        /// slots. Adventures, map-0 facilities and map-0 bubbles get four, route buttons and boxes
        /// three, and the other facility and bubble lists two. A child whose index is past its
        /// list's size throws ArgumentOutOfRangeException. base.Awake runs last, after every slot
        /// exists.
        /// </summary>
        protected override void Awake()
        {
            m_MapBtnList = new List<Control>();
            m_TweenPositionList = new List<TweenPosition>();
            m_TweenAlphaList = new List<TweenAlpha>();
            m_AdventureBtnList = new List<Control>();
            m_SelectBoxList = new List<Control>();
            m_PlotBtnList = new List<Control>();

            m_MapGroup = new List<Control>();

            m_Map1WuxiaBtn = new List<Control>();
            m_Socialize1Image = new List<Control>();

            m_Map1FacilityImage = new List<Control>();
            m_Map1FacilityBtn = new List<Control>();

            m_Map2WuxiaBtn = new List<Control>();
            m_Socialize2Image = new List<Control>();
            m_Map2FacilityImage = new List<Control>();
            m_Map2FacilityBtn = new List<Control>();

            m_Map3WuxiaBtn = new List<Control>();
            m_Socialize3Image = new List<Control>();

            m_Map4WuxiaBtn = new List<Control>();
            m_Socialize4Image = new List<Control>();
            m_Map4FacilityImage = new List<Control>();
            m_Map4FacilityBtn = new List<Control>();

            m_Map5WuxiaBtn = new List<Control>();

            m_Map6WuxiaBtn = new List<Control>();

            m_Map1TalkBubbieList = new List<Control>();
            m_Map2TalkBubbieList = new List<Control>();
            m_Map3TalkBubbieList = new List<Control>();
            m_Map6TalkBubbieList = new List<Control>();

            m_Map1Btn_TweenAlpha = new List<TweenAlpha>();
            m_Map2Btn_TweenAlpha = new List<TweenAlpha>();
            m_Map3Btn_TweenAlpha = new List<TweenAlpha>();
            m_Map4Btn_TweenAlpha = new List<TweenAlpha>();
            m_Map5Btn_TweenAlpha = new List<TweenAlpha>();
            m_Map6Btn_TweenAlpha = new List<TweenAlpha>();

            m_RewardTitleList = new List<RewardTitleNode>();

            m_NameBase = new List<Control>();
            m_Light = new List<Control>();

            for (int i = 0; i < 6; i++)
            {
                m_MapBtnList.Add(null);
                m_MapGroup.Add(null);

                m_Map1WuxiaBtn.Add(null);
                m_Socialize1Image.Add(null);

                m_Map2WuxiaBtn.Add(null);
                m_Socialize2Image.Add(null);

                m_Map3WuxiaBtn.Add(null);
                m_Socialize3Image.Add(null);

                m_Map4WuxiaBtn.Add(null);
                m_Socialize4Image.Add(null);

                m_Map5WuxiaBtn.Add(null);

                m_Map6WuxiaBtn.Add(null);

                m_NameBase.Add(null);
                m_Light.Add(null);
            }

            for (int i = 0; i < 4; i++)
            {
                m_AdventureBtnList.Add(null);

                m_Map1FacilityBtn.Add(null);
                m_Map1FacilityImage.Add(null);
            }

            for (int i = 0; i < 3; i++)
            {
                m_SelectBoxList.Add(null);
                m_PlotBtnList.Add(null);
            }

            for (int i = 0; i < 2; i++)
            {
                m_Map2FacilityImage.Add(null);
                m_Map2FacilityBtn.Add(null);

                m_Map4FacilityImage.Add(null);
                m_Map4FacilityBtn.Add(null);

                m_Map2TalkBubbieList.Add(null);
                m_Map3TalkBubbieList.Add(null);
                m_Map6TalkBubbieList.Add(null);
            }

            for(int i = 0;i< 4; i++)
            {
                m_Map1TalkBubbieList.Add(null);
            }
            base.Awake();
        }


        // Use this for initialization
        void Start()
        {
            // The screen opens on the world map (index 6), with no reward on show and the first
            // route-button hover still to come.
            m_iMapIndex = 6;
            m_iShowIndex = -1;

            m_bFirst = true;
        }

        /// <summary>
        /// Binds one child transform by its name. Single controls go to fields, and repeated names
        /// go into the slot lists at the index read from their index component. Clickable controls
        /// get their handlers here, and names not listed are ignored. The per-map TweenAlpha lists
        /// are appended in arrival order, not by slot.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    {
                        this.m_Group = sender;
                        break;
                    }
                case "MapImage":
                    {
                        this.m_MapImage = sender;

                        // The map image's tweens join the shared hide lists used by InOutEffect.
                        m_TweenPositionList.Add(m_MapImage.GetComponent<TweenPosition>());
                        m_TweenAlphaList.Add(m_MapImage.GetComponent<TweenAlpha>());
                        break;
                    }
                case "BigMapPart":
                    {
                        this.m_BigMapPart = sender;
                        break;
                    }
                case "LabelDay":
                    {
                        this.m_LabelDay = sender;
                        break;
                    }
                case "LabelReciprocal":
                    {
                        this.m_LabelReciprocal = sender;
                        break;
                    }
                case "BtnPractice":
                    {
                        this.m_BtnPractice = sender;
                        m_BtnPractice.OnClick += this.BtnPracticeOnClick;
                        break;
                    }
                case "LabelMoney":
                    {
                        this.m_LabelMoney = sender;
                        m_LabelMoney.OnHover += this.LabelMoneyOnHover;
                        break;
                    }
                case "LabelEssenceExp":
                    {
                        this.m_LabelEssenceExp = sender;
                        m_LabelEssenceExp.OnHover += this.LabelEssenceExpOnHover;
                        break;
                    }
                case "LabelCurrencyTip":
                    {
                        this.m_LabelCurrencyTip = sender;
                        break;
                    }
                case "BtnStatus":
                    {
                        this.m_BtnStatus = sender;
                        m_BtnStatus.OnClick += this.BtnStatusOnClick;

                        m_TweenPositionList.Add(m_BtnStatus.GetComponent<TweenPosition>());
                        m_TweenAlphaList.Add(m_BtnStatus.GetComponent<TweenAlpha>());
                        break;
                    }
                case "BtnBreak":
                    {
                        this.m_BtnBreak = sender;

                        m_TweenPositionList.Add(m_BtnBreak.GetComponent<TweenPosition>());
                        m_TweenAlphaList.Add(m_BtnBreak.GetComponent<TweenAlpha>());

                        m_BtnBreak.OnClick += this.BtnBreakOnClick;
                        break;
                    }
                case "MainGroup":
                    {
                        this.m_MainGroup = sender;
                        break;
                    }
                case "MapBackground":
                    {
                        this.m_MapBackground = sender;
                        // This AudioSource is the one passed to PlayUISource for map button
                        // sounds.
                        m_AudioSource = sender.GetComponent<AudioSource>();
                        break;
                    }
                case "BigMapGroup":
                    {
                        this.m_BigMapGroup = sender;
                        break;
                    }
                case "AdventureTip":
                    {
                        this.m_AdventureTip = sender;
                        break;
                    }
                case "LabelAdventureName":
                    {
                        this.m_LabelAdventureName = sender;
                        break;
                    }
                case "AdventureBtn":
                    {
                        Control Obj = sender;
                        Obj.OnPress += this.AdventureBtnOnPress;
                        Obj.OnHover += this.AdventureBtnOnHover;
                        // The slot comes from the child's BtnIndex; the hover and press handlers
                        // read the same index back from the clicked object.
                        m_AdventureBtnList[Obj.GetComponent<BtnIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "NameBase":
                    {
                        Control Obj = sender;
                        m_NameBase[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;

                        break;
                    }
                case "TalkBubbieBase":
                    {
                        this.m_TalkBubbieBase = sender;
                        m_TalkBubbieBase.OnClick += this.TalkBubbieBaseOnClick;
                        break;
                    }
                case "LabelTalkBubbie":
                    {
                        this.m_LabelTalkBubbie = sender;
                        break;
                    }
                case "Light":
                    {
                        Control Obj = sender;
                        m_Light[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;

                        break;
                    }
                case "MapBtn":
                    {
                        Control Obj = sender;
                        Obj.OnPress += this.BtnMapOnPress;
                        Obj.OnHover += this.MapBtnOnHover;
                        m_MapBtnList[Obj.GetComponent<BtnIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "MapGroup":
                    {
                        Control Obj = sender;
                        m_MapGroup[Obj.GetComponent<BtnIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map1WuxiaBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.MapWuxiaBtnOnClick;
                        // WuxiaBtnIndex.m_iIndex is the place slot that ChangeBtnStatus matches
                        // against map data. Slot 5 gets special handling in MapWuxiaBtnOnClick.
                        m_Map1WuxiaBtn[Obj.GetComponent<WuxiaBtnIndex>().m_iIndex] = Obj;

                        m_Map1Btn_TweenAlpha.Add(Obj.GetComponent<TweenAlpha>());
                        break;
                    }
                case "Socialize1Image":
                    {
                        Control Obj = sender;
                        m_Socialize1Image[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map1FacilityImage":
                    {
                        Control Obj = sender;
                        m_Map1FacilityImage[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map1FacilityBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.Map1FacilityBtnOnClick;
                        m_Map1FacilityBtn[Obj.GetComponent<FacilityIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map1TalkBubbie":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.TalkBubbieOnClick;
                        // Bubble slots are shared by TalkBubbieOnClick, which hides the clicked
                        // bubble, and OpenTalkBubbie, which rerolls them.
                        m_Map1TalkBubbieList[Obj.GetComponent<CartoonBalloonsIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map2TalkBubbie":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.TalkBubbieOnClick;
                        m_Map2TalkBubbieList[Obj.GetComponent<CartoonBalloonsIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map3TalkBubbie":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.TalkBubbieOnClick;
                        m_Map3TalkBubbieList[Obj.GetComponent<CartoonBalloonsIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map6TalkBubbie":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.TalkBubbieOnClick;
                        m_Map6TalkBubbieList[Obj.GetComponent<CartoonBalloonsIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map2WuxiaBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.MapWuxiaBtnOnClick;
                        m_Map2WuxiaBtn[Obj.GetComponent<WuxiaBtnIndex>().m_iIndex] = Obj;

                        m_Map2Btn_TweenAlpha.Add(Obj.GetComponent<TweenAlpha>());
                        break;
                    }
                case "Socialize2Image":
                    {
                        Control Obj = sender;
                        m_Socialize2Image[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map2FacilityImage":
                    {
                        Control Obj = sender;
                        m_Map2FacilityImage[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map2FacilityBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.Map2FacilityBtnOnClick;
                        m_Map2FacilityBtn[Obj.GetComponent<FacilityIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map3WuxiaBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.MapWuxiaBtnOnClick;
                        m_Map3WuxiaBtn[Obj.GetComponent<WuxiaBtnIndex>().m_iIndex] = Obj;

                        m_Map3Btn_TweenAlpha.Add(Obj.GetComponent<TweenAlpha>());
                        break;
                    }
                case "Socialize3Image":
                    {
                        Control Obj = sender;
                        m_Socialize3Image[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map3FacilityBtn":
                    {
                        this.m_Map3FacilityBtn = sender;
                        m_Map3FacilityBtn.OnClick += this.Map3FacilityBtnOnClick;
                        break;
                    }
                case "Map3FacilityImage":
                    {
                        this.m_Map3FacilityImage = sender;
                        break;
                    }
                case "Map4WuxiaBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.MapWuxiaBtnOnClick;
                        m_Map4WuxiaBtn[Obj.GetComponent<WuxiaBtnIndex>().m_iIndex] = Obj;

                        m_Map4Btn_TweenAlpha.Add(Obj.GetComponent<TweenAlpha>());
                        break;
                    }
                case "Socialize4Image":
                    {
                        Control Obj = sender;
                        m_Socialize4Image[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map4FacilityImage":
                    {
                        Control Obj = sender;
                        m_Map4FacilityImage[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map4FacilityBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.Map4FacilityBtnOnClick;
                        m_Map4FacilityBtn[Obj.GetComponent<FacilityIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "Map5WuxiaBtn":
                    {
                        Control Obj = sender;
                        // Field buttons on maps 4 and 5 go to WildBtnOnClick instead of the NPC
                        // handler.
                        Obj.OnClick += this.WildBtnOnClick;
                        m_Map5WuxiaBtn[Obj.GetComponent<WuxiaBtnIndex>().m_iIndex] = Obj;

                        m_Map5Btn_TweenAlpha.Add(Obj.GetComponent<TweenAlpha>());
                        break;
                    }
                case "Map6WuxiaBtn":
                    {
                        Control Obj = sender;
                        Obj.OnClick += this.WildBtnOnClick;
                        m_Map6WuxiaBtn[Obj.GetComponent<WuxiaBtnIndex>().m_iIndex] = Obj;

                        m_Map6Btn_TweenAlpha.Add(Obj.GetComponent<TweenAlpha>());
                        break;
                    }
                case "PromptGroup":
                    {
                        m_PromptGroup = sender;
                        break;
                    }
                case "BtnOk":
                    {
                        this.m_BtnOk = sender;
                        m_BtnOk.OnPress += this.BtnOkOnPress;
                        break;
                    }
                case "BtnClose":
                    {
                        this.m_BtnClose = sender;
                        m_BtnClose.OnPress += this.BtnCloseOnPress;
                        break;
                    }
                case "LabelClose":
                    {
                        // The prompt labels keep the UILabel itself, because the press handlers
                        // recolor the text and its outline.
                        this.m_LabelClose = sender.GetComponent<UILabel>();
                        break;
                    }
                case "LabelOk":
                    {
                        this.m_LabelOk = sender.GetComponent<UILabel>();
                        break;
                    }
                case "LabelMsg":
                    {
                        this.m_LabelMsg = sender;
                        break;
                    }
                case "BtnConfirm":
                    {
                        this.m_BtnConfirm = sender;
                        m_BtnConfirm.OnPress += this.BtnConfirmOnPress;
                        break;
                    }
                case "LabelConfirm":
                    {
                        this.m_LabelConfirm = sender.GetComponent<UILabel>();
                        break;
                    }
                case "ImperialCity":
                    {
                        this.m_ImperialCity = sender;
                        break;
                    }
                case "ObtainGroup":
                    {
                        m_ObtainGroup = sender;
                        break;
                    }
                case "ItemBase":
                    {
                        // ItemBase keeps its sprite, which is turned off for stat rewards, and the
                        // TweenPosition that slides the reward card.
                        m_ItemBase = sender.GetComponent<UISprite>();
                        m_ItemBase_TweenPosition = sender.GetComponent<TweenPosition>();
                        break;
                    }
                case "ItemIcon":
                    {
                        m_ItemIcon = sender;
                        break;
                    }
                case "LabelTitel":
                    {
                        m_LabelTitel = sender;
                        break;
                    }
                case "LabelItemName":
                    {
                        m_LabelItemName = sender;
                        break;
                    }
                case "LabelAmount":
                    {
                        m_LabelAmount = sender;
                        break;
                    }
                case "ObtainBase":
                    {
                        m_ObtainBase = sender;
                        break;
                    }
                case "ChapterGroup":
                    {
                        m_ChapterGroup = sender;
                        break;
                    }
                case "ChapterTitleGroup":
                    {
                        m_ChapterTitleGroup = sender;
                        break;
                    }
                case "LabelChapter":
                    {
                        m_LabelChapter = sender;
                        break;
                    }
                case "LabelChapterName":
                    {
                        m_LabelChapterName = sender;
                        break;
                    }
                case "PlotExplanationBase":
                    {
                        m_PlotExplanationBase = sender;
                        break;
                    }
                case "PlotSelectBtnGroup":
                    {
                        m_PlotSelectBtnGroup = sender;
                        break;
                    }
                case "SelectBox":
                    {
                        Control Obj = sender;
                        m_SelectBoxList[Obj.GetComponent<ImageIndex>().m_iIndex] = Obj;
                        break;
                    }
                case "PlotBtn":
                    {
                        Control Obj = sender;
                        Obj.OnHover += this.PlotBtnOnHover;
                        Obj.OnClick += this.PlotBtnOnClick;
                        m_PlotBtnList[Obj.GetComponent<BtnIndex>().m_iIndex] = Obj;
                        break;
                    }
                // A child named Test opens the talk held in TalkID.
                case "Test":
                    {
                        m_BtnTest = sender;
                        m_BtnTest.OnClick += this.BtnTestOnClick;
                        break;
                    }
            }
        }

        /// <summary>
        /// Starts a new run. ChangeRound with bLoad false moves to the world map, clears the store
        /// stock, writes the opening date and picks this round's event. Then the group is shown and
        /// RoundStart plays any chapter or plot event it found.
        /// </summary>
        public void GameStart()
        {
            // Opening date text; ChangeRound copies it into PlayerStatus.m_strMonth and the day
            // label.
            string strMonth = "三月初一";

            ChangeRound(strMonth, false);

            m_Group.GameObject.SetActive(true);
            RoundStart();
        }

        /// <summary>
        /// Current map index, 0 to 7 as described for m_iMapIndex.
        /// </summary>
        public int GetMapImdex()
        {
            return m_iMapIndex;
        }

        /// <summary>
        /// A load's district, so that the load's autosave records it before PlayGoMapEnd switches
        /// the background to it.
        /// </summary>
        public void SetMapIndex(int iIndex)
        {
            m_iMapIndex = iIndex;
        }

        /// <summary>
        /// Hides the whole map layer; ChangeBackground reopens it when needed.
        /// </summary>
        public void CloseUI()
        {
            m_Group.GameObject.SetActive(false);
        }

        /// <summary>
        /// Plays the event that ChangeRound picked, after refreshing the money and essence labels.
        /// Event types 1 and 2 show the chapter title card. Types 3 and 4 start their plot talk at
        /// once and then drop the event. With no event it only refreshes the labels.
        /// </summary>
        public void RoundStart()
        {
            ReSetMoney();
            ReSetEssenceExp();
            if(m_MainDataNode== null)
            {
                return;
            }

            if (m_MainDataNode.m_iEventType == 1 || m_MainDataNode.m_iEventType == 2)
            {
                if (m_MainDataNode.m_iChapter != 1 && m_MainDataNode.m_iChapter != 6)
                {
                    // Chapters other than 1 and 6 use a numbered title: format word 163 with word
                    // 85 + chapter - 1, so chapter 3 uses word 87. Chapters 1 and 6 have their own
                    // words, 171 and 170.
                    m_LabelChapter.Text = string.Format(Game.StringData.GetWord(5, 163), Game.StringData.GetWord(5, 85 + m_MainDataNode.m_iChapter - 1));
                }
                else
                {
                    if(m_MainDataNode.m_iChapter == 1)
                    {
                        m_LabelChapter.Text = Game.StringData.GetWord(5, 171);
                    }
                    else
                    {
                        m_LabelChapter.Text = Game.StringData.GetWord(5, 170);
                    }
                }

                // The chapter name is word 163 + chapter, so chapter 3 takes word 166.
                m_LabelChapterName.Text = Game.StringData.GetWord(5, 163 + m_MainDataNode.m_iChapter);

                m_ChapterTitleGroup.GameObject.SetActive(true);
                // The title fades in with its alpha tween; PlayChapterEnd turns it off and rewinds
                // it for the next chapter.
                m_ChapterTitleGroup.GetComponent<TweenAlpha>().Play(true);

                AudioSourceController.Singleton.PlayUISource("Sys32");
            }
            else if(m_MainDataNode.m_iEventType == 3 || m_MainDataNode.m_iEventType == 4)
            {
                InOutEffect(true, 0);
                Game.UI.Get<UITalk>().Show(m_MainDataNode.m_iPlotTalk);
                // A mission ID of 0 means the event grants no mission.
                if (m_MainDataNode.m_iPlotMissionID != 0)
                {
                    PlayerStatus.m_Instance.AddPlayerValue(26, m_MainDataNode.m_iPlotMissionID);
                }

                // Dropping the event stops later RoundStart calls in this round from replaying it.
                m_MainDataNode = null;
            }
        }

        /// <summary>
        /// Enlarges the hovered route button to 1.05 and shows its box; leaving restores scale 1
        /// and hides the box. Ignored while the buttons are still tweening in.
        /// </summary>
        private void PlotBtnOnHover(GameObject go, bool bState)
        {
            if (m_bShowBtn)
            {
                return;
            }
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;

            if(bState)
            {
                // On the first hover only, all three buttons are reset so a preset highlight from
                // the scene is cleared before one is marked.
                if(m_bFirst)
                {
                    m_bFirst = false;
                    for(int i = 0;i< m_PlotBtnList.Count;i++)
                    {
                        m_PlotBtnList[i].GameObject.transform.localScale = Vector3.one;
                        m_SelectBoxList[i].GameObject.SetActive(false);
                    }
                }
                m_PlotBtnList[iIndex].GameObject.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
                m_SelectBoxList[iIndex].GameObject.SetActive(true);

            }
            else
            {
                m_PlotBtnList[iIndex].GameObject.transform.localScale = Vector3.one;
                m_SelectBoxList[iIndex].GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Picks a route. The index is stored in PlayerStatus, the explanation, buttons and chapter
        /// group are hidden, and that route's talk starts.
        /// </summary>
        private void PlotBtnOnClick(GameObject go)
        {
            if (m_bShowBtn)
            {
                return;
            }

            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;

            // Stored so that later type 2 chapters skip the choice; PlayChapterEnd checks it
            // against -1.
            PlayerStatus.m_Instance.m_iMainType = iIndex;

            m_PlotExplanationBase.GameObject.SetActive(false);
            m_PlotSelectBtnGroup.GameObject.SetActive(false);

            m_ChapterGroup.GameObject.SetActive(false);

            SetMainTalk(iIndex);
        }

        /// <summary>
        /// Maps a route choice to the event's camp data: button 0 takes camp 3, button 1 camp 1 and
        /// button 2 camp 2. The mission is added. Place 6 (the world map) plays the talk here; any
        /// other place transitions to that scene with the talk. Any other index leaves talk,
        /// mission and place at 0, so mission 0 is added and a transition to place 0 runs.
        /// </summary>
        private void SetMainTalk(int iIndex)
        {
            int iTalk = 0;
            int iMission = 0;
            int iMapIndex = 0;
            if (iIndex == 0)
            {
                iTalk = m_MainDataNode.m_iCamp3PlayerTalk;
                iMission = m_MainDataNode.m_iCamp3MissionID;
                iMapIndex = m_MainDataNode.m_iPlace3;
            }
            else if (iIndex == 1)
            {
                iTalk = m_MainDataNode.m_iCamp1PlayerTalk;
                iMission = m_MainDataNode.m_iCamp1MissionID;
                iMapIndex = m_MainDataNode.m_iPlace1;
            }
            else if (iIndex == 2)
            {
                iTalk = m_MainDataNode.m_iCamp2PlayerTalk;
                iMission = m_MainDataNode.m_iCamp2MissionID;
                iMapIndex = m_MainDataNode.m_iPlace2;
            }
            PlayerStatus.m_Instance.AddPlayerValue(26, iMission);

            if (iMapIndex == 6)
            {
                Game.UI.Get<UITalk>().Show(iTalk);
            }
            else
            {
                Game.UI.Get<UITransitions>().ShowTransitionsScene(iMapIndex, iTalk);
            }

            // The event is used up here, whether the route was chosen just now or replayed from a
            // stored choice.
            m_MainDataNode = null;
        }

        /// <summary>
        /// Runs after the chapter title: it hides the card and rewinds its tween. Type 1 adds the
        /// plot mission and plays the plot talk on the main group. Type 2 shows the route choice if
        /// none is stored yet (m_iMainType -1), or replays the stored route through SetMainTalk. It
        /// reads m_MainDataNode, which RoundStart leaves set for types 1 and 2.
        /// </summary>
        public void PlayChapterEnd()
        {
            m_ChapterTitleGroup.GameObject.SetActive(false);
            m_ChapterTitleGroup.GetComponent<TweenAlpha>().ResetToBeginning();
            if (m_MainDataNode.m_iEventType == 1)
            {
                PlayerStatus.m_Instance.AddPlayerValue(26, m_MainDataNode.m_iPlotMissionID);
                m_ChapterGroup.GameObject.SetActive(false);
                m_MainGroup.GameObject.SetActive(true);

                InOutEffect(true, 0);
                Game.UI.Get<UITalk>().Show(m_MainDataNode.m_iPlotTalk);

                m_MainDataNode = null;
            }
            else
            {
                if (PlayerStatus.m_Instance.m_iMainType == -1)
                {
                    m_bShowBtn = true;
                    m_PlotExplanationBase.GameObject.SetActive(true);
                    m_PlotSelectBtnGroup.GameObject.SetActive(true);

                    TweenPosition Btn_TweenPosition = m_PlotSelectBtnGroup.GetComponent<TweenPosition>();
                    TweenPosition Explanation_TweenPosition = m_PlotExplanationBase.GetComponent<TweenPosition>();

                    // Both tweens are rewound before playing, so the slide starts from the
                    // beginning each time the choice reappears.
                    Explanation_TweenPosition.ResetToBeginning();
                    Btn_TweenPosition.ResetToBeginning();

                    Btn_TweenPosition.Play(true);
                    Explanation_TweenPosition.Play(true);
                }
                else
                {
                    m_ChapterGroup.GameObject.SetActive(false);
                    SetMainTalk(PlayerStatus.m_Instance.m_iMainType);
                }
            }
        }

        /// <summary>
        /// Ends the route buttons' entry block so that hover and click work again.
        /// </summary>
        public void ShowPlotBtnEnd()
        {
            m_bShowBtn = false;
        }

        /// <summary>
        /// Opens the status screen after sliding the map controls away (type 1). Like most map
        /// buttons, it does nothing while a prompt is open.
        /// </summary>
        private void BtnStatusOnClick(GameObject go)
        {
            if (m_PromptGroup.GameObject.activeSelf)
            {
                return;
            }
            InOutEffect(true, 1);
            Game.UI.Get<UIStatus>().Show();
        }

        /// <summary>
        /// Practice asks for confirmation with prompt type 0 and word 81. It does nothing on fields
        /// 4 and 5, where ChangeBackground also disables the button.
        /// </summary>
        private void BtnPracticeOnClick(GameObject go)
        {
            if (m_PromptGroup.GameObject.activeSelf)
            {
                return;
            }

            if(m_iMapIndex == 4 || m_iMapIndex == 5)
            {
                return;
            }

            SetPromptData(0, 81);
        }

        /// <summary>
        /// In round 1 the break button plays talk 40032 instead. In later rounds, a field asks
        /// first with prompt type 2 (word 85), which leads to the round transition. Elsewhere it
        /// transitions straight to the world map. The button sound plays in every case.
        /// </summary>
        private void BtnBreakOnClick(GameObject go)
        {
            if (m_PromptGroup.GameObject.activeSelf)
            {
                return;
            }
            if(PlayerStatus.m_Instance.m_iNowRound == 1)
            {
                InOutEffect(true, 0);
                Game.UI.Get<UITalk>().Show(40032);
            }
            else
            {
                if (m_iMapIndex == 4 || m_iMapIndex == 5)
                {
                    SetPromptData(2, 85);
                }
                else
                {
                    Game.UI.Get<UITransitions>().ShowTransitionsMap(6);
                }
            }
            AudioSourceController.Singleton.PlayUISource(m_AudioSource, "Sys02");
        }

        /// <summary>
        /// Hovering a world map button lights it and scales its name plate to 1.1; leaving undoes
        /// both.
        /// </summary>
        private void MapBtnOnHover(GameObject go, bool bState)
        {
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
            if (bState)
            {
                m_Light[iIndex].GameObject.SetActive(true);
                m_NameBase[iIndex].GameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
            else
            {
                m_Light[iIndex].GameObject.SetActive(false);
                m_NameBase[iIndex].GameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Acts on release only (bState false). Fields 4 and 5 ask first with prompt type 1 and
        /// remember the chosen field. Any other district transitions at once and turns on its
        /// facility images.
        /// </summary>
        private void BtnMapOnPress(GameObject go, bool bState)
        {
            if (m_PromptGroup.GameObject.activeSelf)
            {
                return;
            }

            if (bState == true)
            {
                return;
            }

            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;

            if (iIndex == 4 || iIndex == 5)
            {
                SetPromptData(1, 84);
                m_iSelectField = iIndex;
            }
            else
            {
                AudioSourceController.Singleton.PlayUISource(m_AudioSource, "Sys09");
                Game.UI.Get<UITransitions>().ShowTransitionsMap(iIndex);

                // bInOut false means show, because OpenMapFacilityImage sets each image active to
                // !bInOut.
                OpenMapFacilityImage(iIndex, false);
            }
        }

        /// <summary>
        /// On press, the slot's sprite swaps to its pressed version by icon type, for example type
        /// 0 goes from UIMapImage12 to UIMapImage13. On release, it fetches the adventure data for
        /// the slot's rolled ID and plays its sound. It then clears all four slots, so only one
        /// adventure is taken per roll, and opens the adventure's scene or talk.
        /// </summary>
        private void AdventureBtnOnPress(GameObject go,bool bState)
        {
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
            if (bState)
            {
                if(m_AdventureType[iIndex] == 0)
                {
                    m_AdventureBtnList[iIndex].SpriteName = "UIMapImage13";
                }
                else if(m_AdventureType[iIndex] == 1)
                {
                    m_AdventureBtnList[iIndex].SpriteName = "UIMapImage23";
                }
                else if(m_AdventureType[iIndex] == 2)
                {
                    m_AdventureBtnList[iIndex].SpriteName = "UIMapImage25";
                }
                else if(m_AdventureType[iIndex] == 3)
                {
                    m_AdventureBtnList[iIndex].SpriteName = "UIMapImage27";
                }
                else if (m_AdventureType[iIndex] == 4)
                {
                    m_AdventureBtnList[iIndex].SpriteName = "UIMapImage16";
                }
                else if (m_AdventureType[iIndex] == 5)
                {
                    m_AdventureBtnList[iIndex].SpriteName = "UIMapImage18";
                }
            }
            else
            {
                // Read before the loop below zeroes m_AdventureID, because the lookup needs this
                // slot's event ID.
                AdventureDataNode _AdventureDataNode = PlayerStatus.m_Instance.GetAdventureTalk(iIndex, m_AdventureID[iIndex]);

                string strSoundEffect = string.Empty;

                // Icon type 5 plays Sys31; every other type plays Sys03.
                if(m_AdventureType[iIndex] == 4)
                {
                    strSoundEffect = "Sys03";
                }
                else if(m_AdventureType[iIndex] == 5)
                {
                    strSoundEffect = "Sys31";
                }
                else
                {
                    strSoundEffect = "Sys03";
                }

                AudioSourceController.Singleton.PlayUISource(m_AudioSource, strSoundEffect);

                m_AdventureTip.GameObject.SetActive(false);
                for (int i = 0; i < m_AdventureBtnList.Count; i++)
                {
                    m_AdventureBtnList[i].GameObject.SetActive(false);
                    m_AdventureType[i] = 0;
                    m_AdventureID[i] = 0;
                }

                // m_bChangeScene chooses a scene transition (to the slot index, with the talk)
                // over a talk on the map with the controls faded out.
                if (_AdventureDataNode.m_bChangeScene)
                {
                    Game.UI.Get<UITransitions>().ShowTransitionsScene(iIndex, _AdventureDataNode.m_iTalkID);
                }
                else
                {
                    InOutEffect(true, 0);
                    Game.UI.Get<UITalk>().Show(_AdventureDataNode.m_iTalkID);
                }
            }
        }

        /// <summary>
        /// Shows the slot's name, word 228 + index (slot 2 takes word 230). The tip sits 0.1 right
        /// of and 0.07 above the button in world units.
        /// </summary>
        private void AdventureBtnOnHover(GameObject go, bool bState)
        {
            if(bState)
            {
                int iIndex = go.GetComponent<BtnIndex>().m_iIndex;

                m_LabelAdventureName.Text = Game.StringData.GetWord(5, 228 + iIndex);

                m_AdventureTip.GameObject.SetActive(true);
                m_AdventureTip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.1f, go.transform.position.y + 0.07f, 0);
            }
            else
            {
                m_AdventureTip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Public entry for prompts. It stores the type that BtnOkOnPress dispatches on, then opens
        /// the prompt with word iMsgID as its text.
        /// </summary>
        public void SetPromptData(int iType,int iMsgID)
        {
            m_iOpenType = iType;
            OpenPromptUI(iMsgID);
        }

        private void OpenPromptUI(int iMsgID)
        {
            m_PromptGroup.GameObject.SetActive(true);

            // Type 3 is a notice with a single confirm button; all other types offer OK and close.
            if (m_iOpenType != 3)
            {
                m_BtnOk.GameObject.SetActive(true);
                m_BtnClose.GameObject.SetActive(true);
                m_BtnConfirm.GameObject.SetActive(false);
            }
            else
            {
                m_BtnOk.GameObject.SetActive(false);
                m_BtnClose.GameObject.SetActive(false);
                m_BtnConfirm.GameObject.SetActive(true);
            }
            m_LabelMsg.Text = Game.StringData.GetWord(5, iMsgID);
        }

        /// <summary>
        /// Fades out the controls and plays TalkID.
        /// </summary>
        private void BtnTestOnClick(GameObject go)
        {
            InOutEffect(true, 0);
            Game.UI.Get<UITalk>().Show(TalkID);
        }

        /// <summary>
        /// Restores the map controls after a talk. The map image's x position picks the tween set:
        /// away from -824 the position tweens reverse (type 1), and at -824 the alpha tweens
        /// reverse (type 0).
        /// </summary>
        public void TalkEndShowBtn()
        {
            if (m_MapImage.GameObject.transform.localPosition.x != -824)
            {
                InOutEffect(false, 1);
            }
            else
            {
                InOutEffect(false, 0);
            }
        }

        /// <summary>
        /// Used by ChangeBackground to start a talk on arrival, fading the controls out first.
        /// </summary>
        private void AfterChangeTalk(int iTalk)
        {
            InOutEffect(true, 0);
            Game.UI.Get<UITalk>().Show(iTalk);
        }

        /// <summary>
        /// Copies the player's money into its label; RoundStart calls it each round.
        /// </summary>
        public void ReSetMoney()
        {
            m_LabelMoney.Text = PlayerStatus.m_Instance.m_iMoney.ToString();
        }

        public void ReSetEssenceExp()
        {
            m_LabelEssenceExp.Text = PlayerStatus.m_Instance.m_iEssenceExp.ToString();
        }

        /// <summary>
        /// Hides (bInOut true) or restores (false) the map controls. iType 1 plays the position
        /// tweens and iType 0 the alpha tweens, forward to hide and in reverse to show. m_bHide
        /// stops a second hide from replaying the tweens. For example, with hide, hide, restore:
        /// the first hide sets the flag and plays, the second finds it set and skips, and the
        /// restore clears it and plays in reverse. The current map's facility images follow bInOut
        /// in every case.
        /// </summary>
        public void InOutEffect(bool bInOut,int iType)
        {
            bool bIn = false;

            if (m_bHide && bInOut)
            {
                bIn = true;
            }
            else
            {
                if(bInOut)
                {
                    m_bHide = true;
                }
                else
                {
                    m_bHide = false;
                }
            }

            // An iType other than 0 or 1 plays no tweens but still updates m_bHide and the
            // facility images.
            if(iType == 1)
            {
                if (!bIn)
                {
                    for (int i = 0; i < m_TweenPositionList.Count; i++)
                    {
                        m_TweenPositionList[i].Play(bInOut);
                    }
                }
            }
            else if(iType == 0)
            {
                if (!bIn)
                {
                    for (int i = 0; i < m_TweenAlphaList.Count; i++)
                    {
                        m_TweenAlphaList[i].Play(bInOut);
                    }
                }
            }

            OpenMapFacilityImage(m_iMapIndex, bInOut);
        }

        /// <summary>
        /// Sets the facility images of map iIndex active to !bInOut. Maps 0, 1 and 3 use their
        /// image lists, map 2 its single image, and map 6 the world map group. Maps 4, 5 and 7 have
        /// nothing to set.
        /// </summary>
        private void OpenMapFacilityImage(int iIndex,bool bInOut)
        {
            List<Control> FacilityImage = null;

            if (iIndex == 0)
            {
                FacilityImage = m_Map1FacilityImage;
            }
            else if (iIndex == 1)
            {
                FacilityImage = m_Map2FacilityImage;
            }
            else if (iIndex == 2)
            {
                m_Map3FacilityImage.GameObject.SetActive(!bInOut);
            }
            else if (iIndex == 3)
            {
                FacilityImage = m_Map4FacilityImage;
            }
            else if (iIndex == 6)
            {
                m_BigMapGroup.GameObject.SetActive(!bInOut);
            }

            if (FacilityImage == null)
            {
                return;
            }

            for (int i = 0; i < FacilityImage.Count; i++)
            {
                FacilityImage[i].GameObject.SetActive(!bInOut);
            }
        }

        /// <summary>
        /// Reapplies the map image sprite after the text language changes. Does nothing while the
        /// layer is closed.
        /// </summary>
        public void ChangeLanguage()
        {
            if (!m_Group.GameObject.activeSelf)
            {
                return;
            }
            // Only maps 2 and 4 have separate Chinese map images. On the world map the group is
            // rebuilt elsewhere.
            if (m_iMapIndex != 2 && m_iMapIndex != 4)
            {
                return;
            }
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                m_MapImage.SpriteName = m_iMapIndex == 2 ? "UIMapImage20" : "UIMapImage21";
            }
            else
            {
                // The non-Chinese sprite follows 5 + map index: map 2 uses UIMapImage7 and map 4
                // uses UIMapImage9.
                m_MapImage.SpriteName = "UIMapImage" + (5 + m_iMapIndex).ToString();
            }
        }

        /// <summary>
        /// Switches to map iIndex and rebuilds it. It opens the layer and hides the break button on
        /// the world map. It picks the map sprite, background texture and music, and stores the
        /// index. It disables practice on fields, rerolls talk bubbles and resets the visible
        /// buttons. For a nonzero iTalkID it then fades the controls and plays that talk.
        /// </summary>
        public void ChangeBackground(int iIndex,int iTalkID)
        {
            if(!m_Group.GameObject.activeSelf)
            {
                m_Group.GameObject.SetActive(true);
            }
            
            if(iIndex == 6)
            {
                m_BtnBreak.GameObject.SetActive(false);
            }
            else
            {
                m_BtnBreak.GameObject.SetActive(true);
            }

            // Chinese text on maps 2 and 4 uses UIMapImage20 and UIMapImage21, and map 7 uses
            // UIMapImage11. Every other case is UIMapImage followed by 5 + index, so map 3 uses
            // UIMapImage8 and map 6 also uses UIMapImage11.
            if (iIndex == 2)
            {
                if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
                {
                    m_MapImage.SpriteName = "UIMapImage20";
                }
                else
                {
                    m_MapImage.SpriteName = "UIMapImage" + (5 + iIndex).ToString();
                }
            }
            else if (iIndex == 4)
            {
                if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
                {
                    m_MapImage.SpriteName = "UIMapImage21";
                }
                else
                {
                    m_MapImage.SpriteName = "UIMapImage" + (5 + iIndex).ToString();
                }
            }
            else if (iIndex == 7)
            {
                m_MapImage.SpriteName = "UIMapImage11";
            }
            else
            {
                m_MapImage.SpriteName = "UIMapImage" + (5 + iIndex).ToString();
            }

            // The background texture number is index + 1 and the music number is the index itself:
            // map 3 loads texture Map4 and plays music Map3.
            string strImageName = "Map" + (iIndex + 1).ToString();

            AudioSourceController.Singleton.PlayBgm("Map" + iIndex);

            m_MapBackground.Texture = ResourceManager.LoadMapTexture(strImageName);
            // Stored before OpenTalkBubbie and ChangeBtnStatus, since both read m_iMapIndex.
            m_iMapIndex = iIndex;

            if (m_iMapIndex == 4 || m_iMapIndex == 5)
            {
                // On fields the practice button is greyed out and its collider turned off, so it
                // takes no clicks.
                m_BtnPractice.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                m_BtnPractice.GetComponent<SphereCollider>().enabled = false;
            }
            else
            {
                m_BtnPractice.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
                m_BtnPractice.GetComponent<SphereCollider>().enabled = true;
            }

            OpenTalkBubbie();


            ChangeBtnStatus();

            if (iTalkID != 0)
            {
                AfterChangeTalk(iTalkID);
            }
        }

        /// <summary>
        /// Starts a round, or restores one on load. It writes the date with its weekday and the
        /// rounds left, then plays the ending after round 141 or looks for this round's main event.
        /// A new round also returns to the world map, clears the store and rolls adventures. A load
        /// keeps the saved adventure IDs and only shows their buttons. Autosaves at the end.
        /// </summary>
        public void ChangeRound(string strDate,bool bLoad)
        {
            if (!bLoad)
            {
                ChangeBackground(6, 0);
                // A new run or round rolls the stock again; a load keeps the saved stock.
                Game.UI.Get<UIStore>().ClearStoreData();
            }

            // The weekday is word 141 + m_iWeek, so week 2 takes word 143.
            string strWeek = Game.StringData.GetWord(5, 141 + PlayerStatus.m_Instance.m_iWeek);

            PlayerStatus.m_Instance.m_strMonth = strDate;

            m_LabelDay.Text = strDate + " " + strWeek;

            // Rounds left is 141 - m_iNowRound, so round 10 shows 131 through format word 2.
            m_LabelReciprocal.Text = string.Format(Game.StringData.GetWord(5, 2), 141 - PlayerStatus.m_Instance.m_iNowRound);

            // Past round 141 the ending talk 40033 plays over a hidden world map and no event is
            // picked.
            if (PlayerStatus.m_Instance.m_iNowRound > 141)
            {
                InOutEffect(true, 0);
                m_BigMapGroup.GameObject.SetActive(false);
                Game.UI.Get<UITalk>().Show(40033);
            }
            else
            {
                m_MainDataNode = null;
                // A fixed main event for this round comes first; the free list is searched only
                // when no event is fixed.
                m_MainDataNode = PlayerStatus.m_Instance.GetFixedMainData();
                if (m_MainDataNode == null)
                {
                    // Takes the first free event in list order that is not yet opened, whose round
                    // has been reached, and that needs no mission (0) or whose mission
                    // CheckMissionID confirms.
                    for (int i = 0; i < PlayerStatus.m_Instance.m_FreeMainData.Count; i++)
                    {
                        if (!PlayerStatus.m_Instance.m_FreeMainData[i].m_bOpen)
                        {
                            if (PlayerStatus.m_Instance.m_FreeMainData[i].m_iRound <= PlayerStatus.m_Instance.m_iNowRound)
                            {
                                if (PlayerStatus.m_Instance.m_FreeMainData[i].m_iOpenMission == 0)
                                {
                                    m_MainDataNode = PlayerStatus.m_Instance.m_FreeMainData[i];
                                    break;
                                }
                                else
                                {
                                    if (PlayerStatus.m_Instance.CheckMissionID(PlayerStatus.m_Instance.m_FreeMainData[i].m_iOpenMission))
                                    {
                                        m_MainDataNode = PlayerStatus.m_Instance.m_FreeMainData[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }


                if (m_MainDataNode != null)
                {
                    // Chapter events (types 1 and 2) hide the world map and controls and show the
                    // chapter group, and RoundStart then shows the title. Types 3 and 4 are left
                    // for RoundStart to play.
                    if (m_MainDataNode.m_iEventType == 1 || m_MainDataNode.m_iEventType == 2)
                    {
                        m_BigMapGroup.GameObject.SetActive(false);
                        InOutEffect(true, 0);
                        m_ChapterGroup.GameObject.SetActive(true);
                    }
                }
                else
                {
                    // With no event, fresh rounds roll adventures and loads reuse the saved IDs;
                    // both then show the buttons.
                    if (!bLoad)
                    {
                        RandomAdventure();
                    }
                    SetAdventureBtnStatus();
                }
            }

            // The event is marked opened only after AutoSave runs. Once marked, the free-event
            // search passes over it in later rounds.
            Game.UI.Get<UISaveLoad>().AutoSave();

            if (m_MainDataNode != null)
            {
                m_MainDataNode.m_bOpen = true;
            }
        }

        /// <summary>
        /// Shows each talk bubble of the current map on its own 61-in-101 chance: Random.Range(0,
        /// 101) yields 0 to 100, and 0 to 60 shows the bubble. Only maps 0, 1, 2 and 5 have
        /// bubbles.
        /// </summary>
        private void OpenTalkBubbie()
        {
            int i;
            int iResult = 0;
            if (m_iMapIndex == 0)
            {
                for (i = 0; i < m_Map1TalkBubbieList.Count; i++)
                {
                    iResult = Random.Range(0, 101);
                    if (iResult <= 60)
                    {
                        m_Map1TalkBubbieList[i].GameObject.SetActive(true);
                    }
                    else
                    {
                        m_Map1TalkBubbieList[i].GameObject.SetActive(false);
                    }
                }
            }
            else if (m_iMapIndex == 1)
            {
                for (i = 0; i < m_Map2TalkBubbieList.Count; i++)
                {
                    iResult = Random.Range(0, 101);
                    if (iResult <= 60)
                    {
                        m_Map2TalkBubbieList[i].GameObject.SetActive(true);
                    }
                    else
                    {
                        m_Map2TalkBubbieList[i].GameObject.SetActive(false);
                    }
                }
            }
            else if (m_iMapIndex == 2)
            {
                for (i = 0; i < m_Map3TalkBubbieList.Count; i++)
                {
                    iResult = Random.Range(0, 101);
                    if (iResult <= 60)
                    {
                        m_Map3TalkBubbieList[i].GameObject.SetActive(true);
                    }
                    else
                    {
                        m_Map3TalkBubbieList[i].GameObject.SetActive(false);
                    }
                }
            }
            else if (m_iMapIndex == 5)
            {
                for (i = 0; i < m_Map6TalkBubbieList.Count; i++)
                {
                    iResult = Random.Range(0, 101);
                    if (iResult <= 60)
                    {
                        m_Map6TalkBubbieList[i].GameObject.SetActive(true);
                    }
                    else
                    {
                        m_Map6TalkBubbieList[i].GameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Rolls one event per adventure slot for a new round; slot 2 opens from round 4 and slot 3
        /// from round 6. It gathers repeatable events and not-yet-executed one-off events whose
        /// conditions pass. When any one-off is available, that pool is used with a 76-in-101
        /// chance (0 to 75 of 0 to 100); otherwise the repeatable pool is used. A uniform pick sets
        /// the ID and icon type, and an empty pool sets ID 0.
        /// </summary>
        private void RandomAdventure()
        {
            for (int i = 0; i < m_AdventureBtnList.Count; i++)
            {
                if (i == 2)
                {
                    if (PlayerStatus.m_Instance.m_iNowRound < 4)
                    {
                        continue;
                    }
                }
                else if (i == 3)
                {
                    if (PlayerStatus.m_Instance.m_iNowRound < 6)
                    {
                        continue;
                    }
                }

                AdventurePlaceNode _AdventurePlaceNode = PlayerStatus.m_Instance.GetAdventurePlaceNode(i);
                List<int> AdventureList = new List<int>();
                List<int> OneAdventureList = new List<int>();
                List<int> AdventureIconList = new List<int>();
                List<int> OneAdventureIconList = new List<int>();
                // A slot with no place data has its button hidden.
                if (_AdventurePlaceNode == null)
                {
                    m_AdventureBtnList[i].GameObject.SetActive(false);
                }
                else
                {
                    for (int j = 0; j < _AdventurePlaceNode.m_AdventureDataList.Count; j++)
                    {
                        // An event with no conditions is always eligible; otherwise
                        // CheckAdventureOpen must pass every condition.
                        if(_AdventurePlaceNode.m_AdventureDataList[j].m_ConditionNodeList.Count == 0)
                        {
                            AdventureList.Add(_AdventurePlaceNode.m_AdventureDataList[j].m_iEventID);
                            AdventureIconList.Add(_AdventurePlaceNode.m_AdventureDataList[j].m_iIconType);
                        }
                        else
                        {
                            if (CheckAdventureOpen(_AdventurePlaceNode.m_AdventureDataList[j].m_ConditionNodeList))
                            {
                                AdventureList.Add(_AdventurePlaceNode.m_AdventureDataList[j].m_iEventID);
                                AdventureIconList.Add(_AdventurePlaceNode.m_AdventureDataList[j].m_iIconType);
                            }
                        }
                    }

                    for (int j = 0; j < _AdventurePlaceNode.m_OneAdventureDataList.Count; j++)
                    {
                        if(_AdventurePlaceNode.m_OneAdventureDataList[j].m_bExecuted)
                        {
                            continue;
                        }

                        if (_AdventurePlaceNode.m_OneAdventureDataList[j].m_ConditionNodeList.Count == 0)
                        {
                            OneAdventureList.Add(_AdventurePlaceNode.m_OneAdventureDataList[j].m_iEventID);
                            OneAdventureIconList.Add(_AdventurePlaceNode.m_OneAdventureDataList[j].m_iIconType);
                        }
                        else
                        {
                            if (CheckAdventureOpen(_AdventurePlaceNode.m_OneAdventureDataList[j].m_ConditionNodeList))
                            {
                                OneAdventureList.Add(_AdventurePlaceNode.m_OneAdventureDataList[j].m_iEventID);
                                OneAdventureIconList.Add(_AdventurePlaceNode.m_OneAdventureDataList[j].m_iIconType);
                            }
                        }
                    }

                    List<int> AdvactureTemp;
                    List<int> AdventureIconTemp;
                    if (OneAdventureList.Count != 0)
                    {
                        if (Random.Range(0, 101) <= 75)
                        {
                            AdvactureTemp = OneAdventureList;
                            AdventureIconTemp = OneAdventureIconList;
                        }
                        else
                        {
                            AdvactureTemp = AdventureList;
                            AdventureIconTemp = AdventureIconList;
                        }
                    }
                    else
                    {
                        AdvactureTemp = AdventureList;
                        AdventureIconTemp = AdventureIconList;
                    }

                    if (AdvactureTemp.Count != 0)
                    {
                        // The ID and icon lists were filled together, so the same index gives a
                        // matching ID and icon.
                        int iIndex = Random.Range(0, AdvactureTemp.Count);
                        m_AdventureID[i] = AdvactureTemp[iIndex];
                        m_AdventureType[i] = AdventureIconTemp[iIndex];
                    }
                    else
                    {
                        m_AdventureID[i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Shows each slot with a nonzero rolled ID, using its normal sprite by icon type: 0
        /// UIMapImage12, 1 UIMapImage22, 2 UIMapImage24, 3 UIMapImage26, 4 UIMapImage15, 5
        /// UIMapImage19. Slots with ID 0 are hidden.
        /// </summary>
        private void SetAdventureBtnStatus()
        {
            for (int i = 0; i < m_AdventureID.Length; i++)
            {
                if (m_AdventureID[i] == 0)
                {
                    m_AdventureBtnList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_AdventureBtnList[i].GameObject.SetActive(true);
                    if (m_AdventureType[i] == 0)
                    {
                        m_AdventureBtnList[i].SpriteName = "UIMapImage12";
                    }
                    else if (m_AdventureType[i] == 1)
                    {
                        m_AdventureBtnList[i].SpriteName = "UIMapImage22";
                    }
                    else if (m_AdventureType[i] == 2)
                    {
                        m_AdventureBtnList[i].SpriteName = "UIMapImage24";
                    }
                    else if (m_AdventureType[i] == 3)
                    {
                        m_AdventureBtnList[i].SpriteName = "UIMapImage26";
                    }
                    else if (m_AdventureType[i] == 4)
                    {
                        m_AdventureBtnList[i].SpriteName = "UIMapImage15";
                    }
                    else if (m_AdventureType[i] == 5)
                    {
                        m_AdventureBtnList[i].SpriteName = "UIMapImage19";
                    }
                }
            }
        }

        /// <summary>
        /// True only when every condition holds. Code 1 needs the round to be at least the value, 2
        /// needs m_iAtk at least the value, 3 needs CheckMissionID to return true for the value,
        /// and 4 needs the player gender to equal it. Unknown codes are ignored, and an empty list
        /// returns true. For example, round 5 fails a code 1 condition with value 6.
        /// </summary>
        private bool CheckAdventureOpen(List<ConditionNode> _ConditionNodeList)
        {
            bool bResult = true;

            for (int i = 0; i < _ConditionNodeList.Count; i++)
            {
                if (_ConditionNodeList[i].m_iCondition == 1)
                {
                    if (_ConditionNodeList[i].m_iConditionValue > PlayerStatus.m_Instance.m_iNowRound)
                    {
                        bResult = false;
                    }
                }
                else if (_ConditionNodeList[i].m_iCondition == 2)
                {
                    if (_ConditionNodeList[i].m_iConditionValue > PlayerStatus.m_Instance.m_iAtk)
                    {
                        bResult = false;
                    }
                }
                else if (_ConditionNodeList[i].m_iCondition == 3)
                {
                    if (!PlayerStatus.m_Instance.CheckMissionID(_ConditionNodeList[i].m_iConditionValue))
                    {
                        bResult = false;
                    }
                }
                else if (_ConditionNodeList[i].m_iCondition == 4)
                {
                    if (_ConditionNodeList[i].m_iConditionValue != PlayerStatus.m_Instance.m_iPlayerGender)
                    {
                        bResult = false;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Rebuilds which map parts show for m_iMapIndex, after first hiding every district group,
        /// the imperial city and the world map part. On the world map, the map group and unlockable
        /// district buttons show only when no main event is pending. The imperial city shows its
        /// own group. A district shows its group plus NPC and social markers from map data
        /// (districts 0 to 3); on fields 4 and 5 the last button is hidden.
        /// </summary>
        private void ChangeBtnStatus()
        {
            for (int i = 0; i < m_MapGroup.Count; i++)
            {
                m_MapGroup[i].GameObject.SetActive(false);
            }

            m_ImperialCity.GameObject.SetActive(false);
            m_BigMapPart.GameObject.SetActive(false);
            if (m_iMapIndex == 6)
            {
                m_BigMapPart.GameObject.SetActive(true);
                if (m_MainDataNode == null)
                {
                    m_BigMapGroup.GameObject.SetActive(true);
                    // District buttons 2, 4 and 3 unlock at rounds 4, 5 and 6 with missions 14001,
                    // 14002 and 14003. Both the round and the mission are needed, so round 5
                    // without mission 14002 keeps button 4 hidden. Other buttons keep their scene
                    // state.
                    if (PlayerStatus.m_Instance.m_iNowRound >= 4)
                    {
                        if (PlayerStatus.m_Instance.CheckMissionID(14001))
                        {
                            m_MapBtnList[2].GameObject.SetActive(true);
                            m_NameBase[2].GameObject.SetActive(true);
                        }
                        else
                        {
                            m_MapBtnList[2].GameObject.SetActive(false);
                            m_NameBase[2].GameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        m_MapBtnList[2].GameObject.SetActive(false);
                        m_NameBase[2].GameObject.SetActive(false);
                    }

                    if (PlayerStatus.m_Instance.m_iNowRound >= 5)
                    {
                        if (PlayerStatus.m_Instance.CheckMissionID(14002))
                        {
                            m_MapBtnList[4].GameObject.SetActive(true);
                            m_NameBase[4].GameObject.SetActive(true);
                        }
                        else
                        {
                            m_MapBtnList[4].GameObject.SetActive(false);
                            m_NameBase[4].GameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        m_MapBtnList[4].GameObject.SetActive(false);
                        m_NameBase[4].GameObject.SetActive(false);
                    }

                    if (PlayerStatus.m_Instance.m_iNowRound >= 6)
                    {
                        if (PlayerStatus.m_Instance.CheckMissionID(14003))
                        {
                            m_MapBtnList[3].GameObject.SetActive(true);
                            m_NameBase[3].GameObject.SetActive(true);
                        }
                        else
                        {
                            m_MapBtnList[3].GameObject.SetActive(false);
                            m_NameBase[3].GameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        m_MapBtnList[3].GameObject.SetActive(false);
                        m_NameBase[3].GameObject.SetActive(false);
                    }
                }
            }
            else if (m_iMapIndex == 7)
            {
                m_BigMapGroup.GameObject.SetActive(false);
                m_ImperialCity.GameObject.SetActive(true);
            }
            else
            {
                m_BigMapGroup.GameObject.SetActive(false);
                m_MapGroup[m_iMapIndex].GameObject.SetActive(true);

                List<Control> Wuxia = null;
                List<Control> Socialize = null;

                if (m_iMapIndex == 0)
                {
                    Wuxia = m_Map1WuxiaBtn;
                    Socialize = m_Socialize1Image;
                }
                else if (m_iMapIndex == 1)
                {
                    Wuxia = m_Map2WuxiaBtn;
                    Socialize = m_Socialize2Image;
                }
                else if (m_iMapIndex == 2)
                {
                    Wuxia = m_Map3WuxiaBtn;
                    Socialize = m_Socialize3Image;
                }
                else if (m_iMapIndex == 3)
                {
                    Wuxia = m_Map4WuxiaBtn;
                    Socialize = m_Socialize4Image;
                }
                else if (m_iMapIndex == 4)
                {
                    Wuxia = m_Map5WuxiaBtn;
                }
                else if (m_iMapIndex == 5)
                {
                    Wuxia = m_Map6WuxiaBtn;
                }

                if (m_iMapIndex < 4)
                {
                    // Map data for this district and round lists characters and places in
                    // parallel. Entry i puts character m_CharacterList[i] on the button whose slot
                    // equals m_PlaceList[i]. Buttons that no place matches keep their last state.
                    MapDataNode _MapDataNode = Game.MapData.GetMapDataNode(m_iMapIndex, PlayerStatus.m_Instance.m_iNowRound);
                    for (int i = 0; i < _MapDataNode.m_CharacterList.Count; i++)
                    {
                        for (int j = 0; j < Wuxia.Count; j++)
                        {
                            WuxiaBtnIndex _ButIndex = Wuxia[j].GetComponent<WuxiaBtnIndex>();
                            if (_ButIndex.m_iIndex == _MapDataNode.m_PlaceList[i])
                            {
                                // Character 0 means the place is empty this round.
                                if (_MapDataNode.m_CharacterList[i] == 0)
                                {
                                    Wuxia[j].GameObject.SetActive(false);
                                }
                                else
                                {
                                    Wuxia[j].SpriteName = "UIMapIcon" + (_MapDataNode.m_CharacterList[i]).ToString();
                                    _ButIndex.m_iNpcID = _MapDataNode.m_CharacterList[i];
                                    // The icon sprite is UIMapIcon followed by the NPC ID, for
                                    // example UIMapIcon12 for NPC 12. The ID is stored for the
                                    // click handler.
                                    Wuxia[j].GameObject.SetActive(CheckSpecialShow(_MapDataNode.m_CharacterList[i]));

                                    NpcStatusNode _NpcStatus = PlayerStatus.m_Instance.GetNpcStatus(_ButIndex.m_iNpcID);

                                    // The social marker is hidden at feeling level 6 or more, for
                                    // NPCs 27 and 28, and when the NPC has no feeling data.
                                    // Otherwise the level is capped at 5 and list entry level - 1
                                    // holds the threshold; the marker shows once current feeling
                                    // reaches it. For example, level 2 reads entry 1, and with
                                    // threshold 40 and feeling 45 the marker shows.
                                    if (_NpcStatus.m_iFeelingLv >= 6)
                                    {
                                        Socialize[j].GameObject.SetActive(false);
                                    }
                                    else
                                    {
                                        if(_NpcStatus.m_iID == 28 || _NpcStatus.m_iID == 27)
                                        {
                                            Socialize[j].GameObject.SetActive(false);
                                        }
                                        else
                                        {
                                            NpcFeelingNode _NpcFeelingNode = Game.FeelingData.GetNpcFeelingNode(_ButIndex.m_iNpcID);

                                            if (_NpcFeelingNode == null)
                                            {
                                                Socialize[j].GameObject.SetActive(false);
                                            }
                                            else
                                            {
                                                int iIndex = _NpcStatus.m_iFeelingLv;
                                                if (_NpcStatus.m_iFeelingLv > 5)
                                                {
                                                    iIndex = 5;
                                                }

                                                int iFeeling = _NpcFeelingNode.m_FeelingNodeList[iIndex - 1].m_iFeeling;
                                                if (_NpcStatus.m_iNowFeeling >= iFeeling)
                                                {
                                                    Socialize[j].GameObject.SetActive(true);
                                                }
                                                else
                                                {
                                                    Socialize[j].GameObject.SetActive(false);
                                                }
                                            }
                                        }    
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Fields 4 and 5 hide their last button (slot 5); ShowBoss turns it on after
                    // five wins.
                    Wuxia[Wuxia.Count - 1].GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Decides whether an NPC's button may show. It returns false with no NPC data; otherwise
        /// true, unless a condition 1 entry asks for more than m_iTurnAmount. Other condition codes
        /// are ignored.
        /// </summary>
        private bool CheckSpecialShow(int iID)
        {
            NpcDataNode _NpcDataNode = Game.NpcData.GetNpcDataNode(iID);
            if(_NpcDataNode != null)
            {
                bool bResult = true;
                for(int i = 0;i< _NpcDataNode.m_SpecialShowList.Count;i++)
                {
                    if (_NpcDataNode.m_SpecialShowList[i].m_iCondition == 1)
                    {
                        if (PlayerStatus.m_Instance.m_iTurnAmount < _NpcDataNode.m_SpecialShowList[i].m_iValue)
                        {
                            bResult = false;
                        }
                    }
                }
                return bResult;
            }
            return false;
        }

        /// <summary>
        /// Clicking an NPC on a district. Slot 5 plays talk 32801 on map 0 and talk 32701 on map 2.
        /// Any other slot, or slot 5 on another map, slides the controls away and opens the Wuxia
        /// screen for the stored NPC ID.
        /// </summary>
        private void MapWuxiaBtnOnClick(GameObject go)
        {
            if (m_PromptGroup.GameObject.activeSelf)
            {
                return;
            }

            WuxiaBtnIndex _index = go.GetComponent<WuxiaBtnIndex>();

            bool bOpen = false;

            if(_index.m_iIndex == 5)
            {
                int iTalk = 0;
                if (m_iMapIndex == 0)
                {
                    iTalk = 32801;
                }
                else if (m_iMapIndex == 2)
                {
                    iTalk = 32701;
                }

                if (iTalk != 0)
                {
                    InOutEffect(true, 0);           
                    Game.UI.Get<UITalk>().Show(iTalk);
                }
                else
                {
                    bOpen = true;
                }
            }
            else
            {
                bOpen = true;
            }

            if(bOpen)
            {
                int iNpcID = go.GetComponent<WuxiaBtnIndex>().m_iNpcID;
                InOutEffect(true, 1);
                Game.UI.Get<UIWuxia>().Show(iNpcID);
            }   
        }

        /// <summary>
        /// Shows a random line for the clicked bubble. The bubble's data lists message IDs; one is
        /// picked uniformly and read from word table 6. The label goes to the bubble, moves left by
        /// half its width and up 20. The bubble stays hidden until OpenTalkBubbie rerolls it.
        /// </summary>
        private void TalkBubbieOnClick(GameObject go)
        {
            CartoonBalloonsIndex _Index = go.GetComponent<CartoonBalloonsIndex>();
            List<Control> TalkBubbieList = null;
            if(m_iMapIndex == 0)
            {
                TalkBubbieList = m_Map1TalkBubbieList;
            }
            else if(m_iMapIndex == 1)
            {
                TalkBubbieList = m_Map2TalkBubbieList;
            }
            else if (m_iMapIndex == 2)
            {
                TalkBubbieList = m_Map3TalkBubbieList;
            }
            else if (m_iMapIndex == 5)
            {
                TalkBubbieList = m_Map6TalkBubbieList;
            }

            CartoonBalloonsDataNode _CartoonBalloonsDataNode = Game.CartoonBalloonsData.GetCartoonBalloonsDataNode(_Index.m_iID);

            int iResult = Random.Range(0, _CartoonBalloonsDataNode.m_iMsgList.Count);
            m_LabelTalkBubbie.Text = Game.StringData.GetWord(6, _CartoonBalloonsDataNode.m_iMsgList[iResult]);
            Transform _Tranform = m_LabelTalkBubbie.GameObject.transform;
            _Tranform.position = go.transform.position;

            // Half the width as a whole number: a label 181 wide moves left by 90.
            int iWidth = (int)(m_LabelTalkBubbie.GetComponent<UILabel>().width * 0.5f);
            _Tranform.localPosition = new Vector3(_Tranform.localPosition.x - iWidth, _Tranform.localPosition.y + 20, _Tranform.localPosition.z);

            m_TalkBubbieBase.GameObject.SetActive(true);
            m_LabelTalkBubbie.GameObject.SetActive(true);

            TalkBubbieList[_Index.m_iIndex].GameObject.SetActive(false);
        }

        /// <summary>
        /// Clicking the bubble backing closes the shared label.
        /// </summary>
        private void TalkBubbieBaseOnClick(GameObject go)
        {
            m_TalkBubbieBase.GameObject.SetActive(false);
            m_LabelTalkBubbie.GameObject.SetActive(false);
        }

        /// <summary>
        /// Field buttons, ignored while a talk is open. The slot is remembered for WildBattleWin
        /// and the controls slide away. Slots 0 to 4 play talk 80000 on field 4 and 82000 on field
        /// 5; slot 5 starts battle 262 or 264 directly.
        /// </summary>
        private void WildBtnOnClick(GameObject go)
        {
            if (Game.UI.Get<UITalk>().CheckOpen())
            {
                return;
            }

            m_iWildIndex = go.GetComponent<WuxiaBtnIndex>().m_iIndex;

            InOutEffect(true, 1);
            if (m_iWildIndex != 5)
            {
                int iTalk = 0;
                if (m_iMapIndex == 4)
                {
                    iTalk = 80000;
                }
                else
                {
                    iTalk = 82000;
                }
                Game.UI.Get<UITalk>().Show(iTalk);
            }
            else
            {
                int iFight = 0;
                if (m_iMapIndex == 4)
                {
                    iFight = 262;
                }
                else
                {
                    iFight = 264;
                }
                Game.UI.Get<UIBattle>().WildBattle(iFight);
            }
        }

        /// <summary>
        /// Counts a field win and hides the beaten button; wins 1 to 5 then restore the controls.
        /// The fifth win also starts ShowBoss. The sixth, the boss, uses up the first queued field
        /// mission for this field and plays its talk, or restores the controls if none is queued.
        /// It then pays a random reward.
        /// </summary>
        public void WildBattleWin()
        {
            m_iAmount++;
            if (m_iMapIndex == 4)
            {
                m_Map5WuxiaBtn[m_iWildIndex].GameObject.SetActive(false);
                if (m_iAmount == 5)
                {
                    StartCoroutine(ShowBoss());
                }
            }
            else
            {
                m_Map6WuxiaBtn[m_iWildIndex].GameObject.SetActive(false);
                if (m_iAmount == 5)
                {
                    StartCoroutine(ShowBoss());
                }
            }

            if (m_iAmount == 6)
            {
                int iID = 0;
                if (m_iMapIndex == 4)
                {
                    iID = 110;
                    if (PlayerStatus.m_Instance.m_FieldList.Count != 0)
                    {
                        BattleMissionNode _BattleMissionNode = Game.BattleMissionData.GetBattleMissionNode(PlayerStatus.m_Instance.m_FieldList[0]);
                        PlayerStatus.m_Instance.AddPlayerValue(26, PlayerStatus.m_Instance.m_FieldList[0]);
                        // The mission is removed after use, so each boss win takes the next one in
                        // the list.
                        PlayerStatus.m_Instance.m_FieldList.RemoveAt(0);
                        Game.UI.Get<UITalk>().Show(_BattleMissionNode.m_iTalkID);
                    }
                    else
                    {
                        InOutEffect(false, 1);
                    }
                }
                else
                {
                    iID = 121;
                    if (PlayerStatus.m_Instance.m_Field2List.Count != 0)
                    {
                        BattleMissionNode _BattleMissionNode = Game.BattleMissionData.GetBattleMissionNode(PlayerStatus.m_Instance.m_Field2List[0]);
                        PlayerStatus.m_Instance.AddPlayerValue(26, PlayerStatus.m_Instance.m_Field2List[0]);
                        PlayerStatus.m_Instance.m_Field2List.RemoveAt(0);
                        Game.UI.Get<UITalk>().Show(_BattleMissionNode.m_iTalkID);
                    }
                    else
                    {
                        InOutEffect(false, 1);
                    }
                }

                // Random.Range(0, 11) adds 0 to 10, so field 4 draws reward 110 to 120 and field 5
                // draws 121 to 131.
                iID += Random.Range(0, 11);

                RewardDataNode _RewardDataNode = Game.RewardData.GetReward(iID);
                if (_RewardDataNode != null)
                {
                    for (int i = 0; i < _RewardDataNode.m_RewardTypeList.Count; i++)
                    {
                        AddRewardTitle(_RewardDataNode.m_RewardTypeList[i].m_iType, _RewardDataNode.m_RewardTypeList[i].m_fValue);
                    }
                    ShowObtainUI();
                }
            }
            else
            {
                InOutEffect(false, 1);
            }
        }

        /// <summary>
        /// Half a second after the fifth win, slot 5 appears and talk 40006 (field 4) or 40005
        /// (field 5) plays with a click delay.
        /// </summary>
        private IEnumerator ShowBoss()
        {
            yield return new WaitForSeconds(0.5f);
            if (m_iMapIndex == 4)
            {
                m_Map5WuxiaBtn[5].GameObject.SetActive(true);
                UITalk _UITalk = Game.UI.Get<UITalk>();
                _UITalk.Show(40006);
                _UITalk.SetDelayClickTime();
            }
            else
            {
                m_Map6WuxiaBtn[5].GameObject.SetActive(true);
                UITalk _UITalk = Game.UI.Get<UITalk>();
                _UITalk.Show(40005);
                _UITalk.SetDelayClickTime();
            }
        }

        /// <summary>
        /// The money and essence labels share one tooltip, placed 0.04 right of and 0.1 below the
        /// label in world units; words 225 and 224 give its text.
        /// </summary>
        private void LabelMoneyOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                m_LabelCurrencyTip.GameObject.SetActive(true);
                m_LabelCurrencyTip.Text = Game.StringData.GetWord(5, 225);
                m_LabelCurrencyTip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.04f, go.transform.position.y - 0.1f, 0);
            }
            else
            {
                m_LabelCurrencyTip.GameObject.SetActive(false);
            }
        }

        private void LabelEssenceExpOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                m_LabelCurrencyTip.GameObject.SetActive(true);
                m_LabelCurrencyTip.Text = Game.StringData.GetWord(5, 224);
                m_LabelCurrencyTip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.04f, go.transform.position.y - 0.1f, 0);
            }
            else
            {
                m_LabelCurrencyTip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Map 0 facilities, ignored while a talk is open. If the facility's working flag is
        /// already set, a notice shows (type 3, word 172). Otherwise facilities 0 and 3 ask with a
        /// type 4 prompt, and facilities 1 and 2 play talks 24025 and 24024 at once. A facility
        /// whose map-data flag for this round is not 1 gets its fallback talk instead of its own.
        /// </summary>
        private void Map1FacilityBtnOnClick(GameObject go)
        {
            if (Game.UI.Get<UITalk>().CheckOpen())
            {
                return;
            }

            FacilityIndex _Index = go.GetComponent<FacilityIndex>();
            m_iTalkID = _Index.m_iTalkID;

            // SetPromptData overwrites this type in each prompt case below.
            m_iOpenType = 4;
            MapDataNode _MapDataNode = Game.MapData.GetMapDataNode(m_iMapIndex, PlayerStatus.m_Instance.m_iNowRound);

            if (_Index.m_iIndex == 0)
            {
                if (PlayerStatus.m_Instance.m_bWorking3)
                {
                    SetPromptData(3, 172);
                }
                else
                {
                    if(_MapDataNode.m_iFacility3 != 1)
                    {
                        m_iTalkID = 22002;
                    }
                    
                    SetPromptData(4, 117);
                }
            }
            else if (_Index.m_iIndex == 1)
            {
                if (PlayerStatus.m_Instance.m_bWorking1)
                {
                    SetPromptData(3, 172);
                }
                else
                {
                    if (_MapDataNode.m_iFacility1 != 1)
                    {
                        m_iTalkID = 20002;
                    }
                    InOutEffect(true, 0);
                    Game.UI.Get<UITalk>().Show(24025);
                }
            }
            else if (_Index.m_iIndex == 2)
            {
                if (PlayerStatus.m_Instance.m_bWorking2)
                {
                    SetPromptData(3, 172);
                }
                else
                {
                    if (_MapDataNode.m_iFacility2 != 1)
                    {
                        m_iTalkID = 21002;
                    }
                    InOutEffect(true, 0);
                    Game.UI.Get<UITalk>().Show(24024);
                }
            }
            else if (_Index.m_iIndex == 3)
            {
                if(PlayerStatus.m_Instance.m_bWorking4)
                {
                    SetPromptData(3, 172);
                }
                else
                {
                    if (_MapDataNode.m_iFacility1 != 1)
                    {
                        m_iTalkID = 23062;
                    }
                    else
                    {
                        m_iTalkID = _Index.m_iTalkID;
                    }
                    SetPromptData(4, 119);
                }
            }
        }

        /// <summary>
        /// Reopens the prompt with word 118 for iType 0, word 116 for iType 1 and word 0 for any
        /// other value. It keeps the current m_iOpenType and the buttons that type shows.
        /// </summary>
        public void OpenWorking(int iType)
        {
            int iMsg = 0;

            if(iType == 0)
            {
                iMsg = 118;
            }
            else if(iType == 1)
            {
                iMsg = 116;
            }

            OpenPromptUI(iMsg);
        }

        /// <summary>
        /// Map 1 facilities fade the controls and play talk 24001 for facility 0, or 24026 for any
        /// other.
        /// </summary>
        private void Map2FacilityBtnOnClick(GameObject go)
        {
            if (Game.UI.Get<UITalk>().CheckOpen())
            {
                return;
            }

            int iIndex = go.GetComponent<FacilityIndex>().m_iIndex;

            InOutEffect(true, 0);

            int iTalk = 0;
            if (iIndex == 0)
            {
                iTalk = 24001 ;
            }
            else
            {
                iTalk = 24026 ;
            }

            Game.UI.Get<UITalk>().Show(iTalk);
        }

        /// <summary>
        /// Map 2's single facility slides the controls away and calls UIStore.Show(3, 1).
        /// </summary>
        private void Map3FacilityBtnOnClick(GameObject go)
        {         
            if (Game.UI.Get<UITalk>().CheckOpen())
            {
                return;
            }

            AudioSourceController.Singleton.PlayUISource("Sys19");
            InOutEffect(true, 1);
            Game.UI.Get<UIStore>().Show(3, 1);

        }

        /// <summary>
        /// Map 3 facilities. Facility 0 plays talk 24019 or 24015, depending on the round's
        /// facility 1 flag. Any other facility shows notice 150 once m_bEat is set, and notice 158
        /// when the round's facility 2 flag is not 1. Otherwise it plays a talk.
        /// </summary>
        private void Map4FacilityBtnOnClick(GameObject go)
        {
            if (Game.UI.Get<UITalk>().CheckOpen())
            {
                return;
            }

            int iIndex = go.GetComponent<FacilityIndex>().m_iIndex;
            if (iIndex == 0)
            {
                AudioSourceController.Singleton.PlayUISource("Sys20");
                // Talent 65 plays no talk here, so the controls stay.
                if (PlayerStatus.m_Instance.CheckTalent(65))
                {
                }
                else
                {
                    InOutEffect(true, 0);
                    MapDataNode _MapDataNode = Game.MapData.GetMapDataNode(3, PlayerStatus.m_Instance.m_iNowRound);
                    if (_MapDataNode.m_iFacility1 == 1)
                    {
                        Game.UI.Get<UITalk>().Show(24019);
                    }
                    else
                    {
                        Game.UI.Get<UITalk>().Show(24015);
                    }
                }
            }
            else
            {
                if (PlayerStatus.m_Instance.m_bEat)
                {
                    SetPromptData(3, 150);
                }
                else
                {
                    AudioSourceController.Singleton.PlayUISource("Sys19");
                    MapDataNode _MapDataNode = Game.MapData.GetMapDataNode(3, PlayerStatus.m_Instance.m_iNowRound);
                    if (_MapDataNode.m_iFacility2 == 1)
                    {
                        InOutEffect(true, 0);
                        if (PlayerStatus.m_Instance.m_iWildTalkID == 0)
                        {
                            // The talk is drawn once from 24004 to 24008 and kept in PlayerStatus,
                            // so repeat visits replay the same one while it is nonzero.
                            PlayerStatus.m_Instance.m_iWildTalkID = 24004 + Random.Range(0, 5);
                        }
                        Game.UI.Get<UITalk>().Show(PlayerStatus.m_Instance.m_iWildTalkID);
                    }
                    else
                    {
                        SetPromptData(3, 158);
                    }
                }
            }
        }

        //Prompt
        private void BtnConfirmOnPress(GameObject go, bool bState)
        {
            // Confirm button: it shows a pressed look on press. On release it restores the normal
            // look and closes the prompt, with no other action.
            if (bState)
            {
                m_BtnConfirm.SpriteName = "UIMapBtn8";
                m_LabelConfirm.color = new Color(0.07f, 0.07f, 0.07f);
                m_LabelConfirm.effectColor = Color.white;

            }
            else
            {
                m_BtnConfirm.SpriteName = "UIMapBtn7";
                m_LabelConfirm.color = new Color(0.96f, 0.94f, 0.86f);
                m_LabelConfirm.effectColor = new Color(0.24f, 0.18f, 0.14f);
                m_PromptGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// OK button: it shows a pressed look on press. On release it closes the prompt and acts on
        /// m_iOpenType.
        /// </summary>
        private void BtnOkOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnOk.SpriteName = "UIMapBtn8";
                m_LabelOk.color = new Color(0.07f, 0.07f, 0.07f);
                m_LabelOk.effectColor = Color.white;
            }
            else
            {
                m_BtnOk.SpriteName = "UIMapBtn7";
                m_LabelOk.color = new Color(0.96f, 0.94f, 0.86f);
                m_LabelOk.effectColor = new Color(0.24f, 0.18f, 0.14f);
                m_PromptGroup.GameObject.SetActive(false);

                if (m_iOpenType == 0)
                {
                    ParameterDataNode _ParameterDataNode = Game.ParameterData.GetParameterDataNode(9);
                    int iWuxia = 0;
                    if(PlayerStatus.m_Instance.CheckTalent(23))
                    {
                        TalentDataNode _TalentDataNode = Game.TalentData.GetTalentDataNode(23);
                        iWuxia = (int)_TalentDataNode.m_fValue1;
                    }
                    // Practice EXP is Dingli × (parameter 9 entry 2 + the talent 23 value if
                    // owned). For example, Dingli 4, entry 10 and talent value 3 give 4 × 13 = 52.
                    int iEXP = PlayerStatus.m_Instance.m_iDingli * ((int)_ParameterDataNode.m_ParameterList[2] + iWuxia);

                    AddRewardTitle(2, iEXP);

                    ShowObtainUI();

                    // The round ends once the reward queue has been shown; ShowNext reads this
                    // flag.
                    m_bChangeRound = true;
                }
                else if (m_iOpenType == 1)
                {
                    Game.UI.Get<UITransitions>().ShowTransitionsScene(m_iSelectField, 0);
                    // Entering a field resets the win count and shows all six buttons on both
                    // fields. Both field lists have six slots, so one index covers both.
                    m_iAmount = 0;
                    for (int i = 0; i < m_Map5WuxiaBtn.Count; i++)
                    {
                        m_Map5WuxiaBtn[i].GameObject.SetActive(true);
                        m_Map6WuxiaBtn[i].GameObject.SetActive(true);
                    }
                    AudioSourceController.Singleton.PlayUISource(m_AudioSource, "Sys09");
                }
                else if (m_iOpenType == 2)
                {
                    ParameterDataNode _ParameterDataNode = Game.ParameterData.GetParameterDataNode(15);

                    // Leaving a field starts the round transition with parameter 15 entry 2;
                    // practice uses entry 0 through ShowNext.
                    Game.UI.Get<UITransitions>().ShowTransitionsRound((int)_ParameterDataNode.m_ParameterList[2]);
                }
                else if (m_iOpenType == 4)
                {
                    // Only these four talks fade the controls first; 20001 and 21001 play without
                    // hiding them.
                    if (m_iTalkID == 23061 || m_iTalkID == 22001 || m_iTalkID == 23062 || m_iTalkID == 22002)
                    {
                        InOutEffect(true, 0);
                    }

                    // Accepting a job talk sets its working flag, which later clicks on that
                    // facility check.
                    if(m_iTalkID == 20001)
                    {
                        PlayerStatus.m_Instance.m_bWorking1 = true;
                    }
                    else if(m_iTalkID == 21001)
                    {
                        PlayerStatus.m_Instance.m_bWorking2 = true;
                    }
                    else if(m_iTalkID == 22001)
                    {
                        PlayerStatus.m_Instance.m_bWorking3 = true;
                    }
                    else if(m_iTalkID == 23061)
                    {
                        PlayerStatus.m_Instance.m_bWorking4 = true;
                    }

                    Game.UI.Get<UITalk>().Show(m_iTalkID);
                }
                else if(m_iOpenType == 5)
                {
                    Game.UI.Get<UIStudy>().Show();
                }
                else if(m_iOpenType == 6)
                {
                    Game.UI.Get<UIStart>().Show();
                    CloseUI();
                    AudioSourceController.Singleton.PlayBgm("sad");
                }
            }
        }

        /// <summary>
        /// Close button: on release it closes the prompt and fades the controls back in (type 0).
        /// </summary>
        private void BtnCloseOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnClose.SpriteName = "UIMapBtn8";
                m_LabelClose.color = new Color(0.07f, 0.07f, 0.07f);
                m_LabelClose.effectColor = Color.white;
            }
            else
            {
                m_BtnClose.SpriteName = "UIMapBtn9";
                m_LabelClose.color = new Color(0.77f, 0.92f, 0.93f);
                m_LabelClose.effectColor = new Color(0.14f, 0.22f, 0.24f);
                m_PromptGroup.GameObject.SetActive(false);
                InOutEffect(false, 0);
            }
        }

        /// <summary>
        /// Queues one reward. m_fID holds the amount for money and EXP, or the ID for items, Kofu
        /// and talents.
        /// </summary>
        public void AddRewardTitle(int iType,float fValue)
        {
            RewardTitleNode _RewardTitleNode = new RewardTitleNode();
            _RewardTitleNode.m_iType = iType;
            _RewardTitleNode.m_fID = fValue;
            m_RewardTitleList.Add(_RewardTitleNode);
        }

        /// <summary>
        /// True while the reward card panel is shown.
        /// </summary>
        public bool CheckShowReward()
        {
            return m_ObtainBase.GameObject.activeSelf;
        }

        /// <summary>
        /// Starts showing the queue. With talent 31, a queue holding money or a type 22, 23 or 25
        /// reward gets an extra EXP entry worth the talent's value. A non-empty queue moves
        /// m_iShowIndex from -1 to 0 and shows the first entry; an empty queue shows nothing.
        /// </summary>
        public void ShowObtainUI()
        {
            if(PlayerStatus.m_Instance.CheckTalent(31))
            {
                bool bShow = false;
                for(int i = 0; i < m_RewardTitleList.Count; i++)
                {
                    if(m_RewardTitleList[i].m_iType == 1 || m_RewardTitleList[i].m_iType == 22 || m_RewardTitleList[i].m_iType == 23 || m_RewardTitleList[i].m_iType == 25)
                    {
                        bShow = true;
                        break;
                    }
                }

                if(bShow)
                {
                    TalentDataNode _TalentDataNode = Game.TalentData.GetTalentDataNode(31);
                    AddRewardTitle(2, _TalentDataNode.m_fValue1);
                }               
            }

            if (m_RewardTitleList.Count != 0)
            {
                m_iShowIndex++;
                SetObtainData(m_RewardTitleList[m_iShowIndex].m_iType, m_RewardTitleList[m_iShowIndex].m_fID);
            }
        }

        /// <summary>
        /// Applies the reward at m_iShowIndex to the player and shows its card if it is worth
        /// showing. Stat types 3 to 7 show only when the stat rose, and types 1, 2, 22, 23 and 25
        /// always show. Any other type is applied without a card and ShowNext moves on.
        /// </summary>
        public void SetObtainData(int iType,float fValue)
        {
            int _iType = m_RewardTitleList[m_iShowIndex].m_iType;
            // The stat is read before AddPlayerValue so the change can be checked; 3 before and 3
            // after skips the card.
            int iStatus = 0;

            if (_iType == 3)
            {
                iStatus = PlayerStatus.m_Instance.m_iSmart;
            }
            else if (_iType == 4)
            {
                iStatus = PlayerStatus.m_Instance.m_iSavvy;
            }
            else if (_iType == 5)
            {
                iStatus = PlayerStatus.m_Instance.m_iCourage;
            }
            else if (_iType == 6)
            {
                iStatus = PlayerStatus.m_Instance.m_iDingli;
            }
            else if (_iType == 7)
            {
                iStatus = PlayerStatus.m_Instance.m_iCharm;
            }

            PlayerStatus.m_Instance.AddPlayerValue(m_RewardTitleList[m_iShowIndex].m_iType, m_RewardTitleList[m_iShowIndex].m_fID);

            int iNewStatus = 0;

            if (_iType == 3)
            {
                iNewStatus = PlayerStatus.m_Instance.m_iSmart;
            }
            else if (_iType == 4)
            {
                iNewStatus = PlayerStatus.m_Instance.m_iSavvy;
            }
            else if (_iType == 5)
            {
                iNewStatus = PlayerStatus.m_Instance.m_iCourage;
            }
            else if (_iType == 6)
            {
                iNewStatus = PlayerStatus.m_Instance.m_iDingli;
            }
            else if (_iType == 7)
            {
                iNewStatus = PlayerStatus.m_Instance.m_iCharm;
            }

            bool bOpen = false;

            if (iType == 3 || iType == 4 || iType == 5 || iType == 6 || iType == 7)
            {
                if (iStatus < iNewStatus)
                {
                    bOpen = true;
                }
                else
                {
                    bOpen = false;
                }
            }
            else if(iType == 1 || iType == 2 || iType == 25 || iType == 22 || iType == 23)
            {
                bOpen = true;
            }

            if (!bOpen)
            {
                ShowNext();
                return;
            }


            if (!m_ObtainBase.GameObject.activeSelf)
            {
                m_ObtainBase.GameObject.SetActive(true);
            }

            Texture Icon = null;
            string strSE = string.Empty;
            if (iType == 3 || iType == 4 || iType == 5 || iType == 6 || iType == 7)
            {
                string strLabelTitle = Game.StringData.GetWord(5, 120);
                string strLabelWord = string.Empty;
                string strStatusName = string.Empty;
                if (iType == 3)
                {
                    // NGUI color markup makes the stat name red. The title word takes it as {0},
                    // and the new value follows.
                    strStatusName = "[ff0000]" + Game.StringData.GetWord(5, 5) + "[-]";
                    strLabelTitle = string.Format(strLabelTitle, strStatusName) + PlayerStatus.m_Instance.m_iSmart.ToString();

                    // The Smart descriptor uses table 2 word 2 for value 2, otherwise word 5 +
                    // value, so 3 gives word 8. Savvy uses its value directly; Courage, Dingli and
                    // Charm add 10, 15 and 20.
                    if (PlayerStatus.m_Instance.m_iSmart == 2)
                    {
                        strLabelWord = Game.StringData.GetWord(2, 2);
                    }
                    else
                    {
                        strLabelWord = Game.StringData.GetWord(2, 5 + PlayerStatus.m_Instance.m_iSmart);
                    }
                }
                else if (iType == 4)
                {
                    strStatusName = "[ff0000]" + Game.StringData.GetWord(5, 4) + "[-]";
                    strLabelTitle = string.Format(strLabelTitle, strStatusName) + PlayerStatus.m_Instance.m_iSavvy.ToString();
                    strLabelWord = Game.StringData.GetWord(2, PlayerStatus.m_Instance.m_iSavvy);
                }
                else if (iType == 5)
                {
                    strStatusName = "[ff0000]" + Game.StringData.GetWord(5, 6) + "[-]";
                    strLabelTitle = string.Format(strLabelTitle, strStatusName) + PlayerStatus.m_Instance.m_iCourage.ToString();

                    if (PlayerStatus.m_Instance.m_iCourage == 2)
                    {
                        strLabelWord = Game.StringData.GetWord(2, 2);
                    }
                    else
                    {
                        strLabelWord = Game.StringData.GetWord(2, 10 + PlayerStatus.m_Instance.m_iCourage);
                    }

                }
                else if (iType == 6)
                {
                    strStatusName = "[ff0000]" + Game.StringData.GetWord(5, 7) + "[-]";
                    strLabelTitle = string.Format(strLabelTitle, strStatusName) + PlayerStatus.m_Instance.m_iDingli.ToString();

                    if (PlayerStatus.m_Instance.m_iDingli == 2)
                    {
                        strLabelWord = Game.StringData.GetWord(2, 2);
                    }
                    else
                    {
                        strLabelWord = Game.StringData.GetWord(2, 15 + PlayerStatus.m_Instance.m_iDingli);
                    }

                }
                else if (iType == 7)
                {
                    strStatusName = "[ff0000]" + Game.StringData.GetWord(5, 8) + "[-]";
                    strLabelTitle = string.Format(strLabelTitle, strStatusName) + PlayerStatus.m_Instance.m_iCharm.ToString();

                    if (PlayerStatus.m_Instance.m_iCharm == 2)
                    {
                        strLabelWord = Game.StringData.GetWord(2, 2);
                    }
                    else
                    {
                        strLabelWord = Game.StringData.GetWord(2, 20 + PlayerStatus.m_Instance.m_iCharm);
                    }

                }

                strSE = "Sys08_6";
                // Stat rewards show as text only, with the sprite, icon, amount and name turned
                // off.
                m_ItemBase.enabled = false;

                m_ItemIcon.GameObject.SetActive(false);
                m_LabelAmount.GameObject.SetActive(false);
                m_LabelItemName.GameObject.SetActive(false);

                m_LabelTitel.Text = strLabelTitle + " " + strLabelWord;
            }
            else
            {
                m_ItemBase.enabled = true;
                m_ItemIcon.GameObject.SetActive(true);
                m_LabelAmount.GameObject.SetActive(true);
                m_LabelItemName.GameObject.SetActive(true);

                // Type 22 is a Kofu and type 23 a talent; both show a name and icon but no amount.
                if (iType == 22)
                {
                    strSE = "Sys08_4";
                    m_LabelTitel.Text = Game.StringData.GetWord(5, 113);
                    m_LabelItemName.Text = Game.KofuData.GetKofuName((int)fValue);
                    m_LabelAmount.GameObject.SetActive(false);
                    Icon = ResourceManager.LoadWugongTexture(fValue.ToString());
                }
                else if (iType == 23)
                {
                    strSE = "Sys08";
                    m_LabelTitel.Text = Game.StringData.GetWord(5, 113);
                    m_LabelItemName.Text = Game.TalentData.GetTalentName((int)fValue);
                    m_LabelAmount.GameObject.SetActive(false);
                    Icon = ResourceManager.LoadTalentTexture(fValue);
                }
                else
                {
                    m_LabelTitel.Text = Game.StringData.GetWord(5, 112);
                    int iIconID = 0;
                    // Money with talent 32 is multiplied here for the shown amount, as AddPlayerValue
                    // multiplies the money gained.
                    if (iType == 1)
                    {
                        if(PlayerStatus.m_Instance.CheckTalent(32))
                        {
                            TalentDataNode _TalentDataNode = Game.TalentData.GetTalentDataNode(32);
                            fValue *= _TalentDataNode.m_fValue1;
                        }

                        strSE = "Sys08_1";
                        m_LabelItemName.Text = Game.StringData.GetWord(5, 114);
                        // ToString("0") rounds to a whole number, so 52.6 shows 53.
                        m_LabelAmount.Text = fValue.ToString("0");
                        iIconID = 1;
                    }
                    else if (iType == 2)
                    {
                        strSE = "Sys08_2";
                        m_LabelItemName.Text = Game.StringData.GetWord(5, 115);
                        m_LabelAmount.Text = fValue.ToString("0");
                        iIconID = 2;
                    }
                    else
                    {
                        // Type 25, the only other type that reaches this branch, is an item: its
                        // ID comes from fValue, the amount is 1 and the icon is chosen by item ID.
                        strSE = "Sys08_5";
                        m_LabelItemName.Text = Game.ItemData.GetItemName((int)fValue);
                        m_LabelAmount.Text = "1";
                        iIconID = (int)fValue;
                    }
                    m_LabelAmount.GameObject.SetActive(true);
                    Icon = ResourceManager.LoadItemTexture(iIconID);
                }
            }

            m_ObtainGroup.GameObject.SetActive(true);
            m_ItemIcon.Texture = Icon;

            // The card slides in from x 575 to -54. When it ends, PlayItemBaseTweenEnd sees
            // m_bPlayIn true.
            m_bPlayIn = true;
            AudioSourceController.Singleton.PlayUISource(strSE);
            m_ItemBase_TweenPosition.from = new Vector3(575, 0, 0);
            m_ItemBase_TweenPosition.to = new Vector3(-54, 0, 0);
            m_ItemBase_TweenPosition.ResetToBeginning();
            m_ItemBase_TweenPosition.Play(true);

        }

        /// <summary>
        /// Handles the end of a card slide. After the in-slide it sets a 1.5 second pause and
        /// retargets the tween from -54 to -685 without playing it; Update plays it when the pause
        /// ends. After the out-slide it moves on to the next reward.
        /// </summary>
        public void PlayItemBaseTweenEnd()
        {
            if (m_bPlayIn)
            {
                m_fWaitTime = Time.time + 1.5f;
                m_bWait = true;

                m_ItemBase_TweenPosition.from = m_ItemBase_TweenPosition.to;
                m_ItemBase_TweenPosition.to = new Vector3(-685, 0, 0);
                m_ItemBase_TweenPosition.ResetToBeginning();
            }
            else
            {
                ShowNext();
            }
        }

        /// <summary>
        /// Advances the queue. Past the last entry it resets the index to -1, clears the queue and
        /// hides the panels. If the queue came from practice, it then starts the round transition
        /// with parameter 15 entry 0. For example, three rewards show at indexes 0, 1 and 2, and
        /// the call that reaches 3 ends the queue.
        /// </summary>
        private void ShowNext()
        {
            m_iShowIndex++;
            if (m_iShowIndex == m_RewardTitleList.Count)
            {
                m_iShowIndex = -1;
                m_RewardTitleList.Clear();
                m_ObtainGroup.GameObject.SetActive(false);
                m_ObtainBase.GameObject.SetActive(false);

                if(m_bChangeRound)
                {
                    m_bChangeRound = false;
                    ParameterDataNode _ParameterDataNode = Game.ParameterData.GetParameterDataNode(15);
                    Game.UI.Get<UITransitions>().ShowTransitionsRound((int)_ParameterDataNode.m_ParameterList[0]);
                }
            }
            else
            {
                SetObtainData(m_RewardTitleList[m_iShowIndex].m_iType, m_RewardTitleList[m_iShowIndex].m_fID);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // After the pause, both flags are cleared so the next tween end counts as the
            // out-slide, and then the slide plays.
            if (m_bWait && Time.time >= m_fWaitTime)
            {
                m_bWait = false;
                m_bPlayIn = false;
                m_ItemBase_TweenPosition.Play(true);
            }
        }
    }
}
