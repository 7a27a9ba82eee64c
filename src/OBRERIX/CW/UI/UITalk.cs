/*
 * Runs a dialogue panel that steps through talk groups loaded from Game.TalkData, one TalkNode per
 * click, and shows the speaker name, message, voice line, up to three Spine heads, effects and
 * optional choice buttons. Show resets the side panels and loads a group. SetTalkData renders the
 * node at m_iIndex and then advances the index. Clicks on the background or the Space key move on
 * after a 0.7 second delay. Once the last node has been shown, its end type either loads another
 * group, starts a mini-game (memory quiz, drink-talk pick, three-question quiz), checks a
 * condition, or sets flags and fades the heads out; TalkEnd later acts on those flags. Update
 * drives the shared timers, the head fades, and hiding m_Group once both m_bHeadOut and m_bBaseOut
 * are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

namespace OBRERIX.CW.UI
{
    public class UITalk : UILayer
    {
        /// <summary>
        /// When true, SetTalkData skips arming the click delay; end type 3 sets it before a scene
        /// transition, and SetDelayClickTime clears it.
        /// </summary>
        [HideInInspector]
        public bool m_bAfterTalk = false;

        /// <summary>
        /// Seconds the memory-game sequence stays visible before Update replaces it with the answer
        /// prompt.
        /// </summary>
        public float m_fMemoryTime = 4;

        /// <summary>
        /// Option index 0-3 picked by the player for each memory position, written by
        /// LabelSelectOnClick at position m_iIndex.
        /// </summary>
        private int[] m_MemoryAnswer = new int[5];

        /// <summary>
        /// Correct option index 0-3 for each of the five memory positions, drawn at random in
        /// SetMemoryQuestion and compared element by element with m_MemoryAnswer.
        /// </summary>
        private int[] m_MemoryQuestion = new int[5];

        /// <summary>
        /// Three distinct offsets in 0-5 drawn by SetYizhuangTalk; each one is added to 23063 to
        /// pick a question talk group.
        /// </summary>
        private int[] m_YizhuangQuestion = new int[3];

        private Control m_Group;

        private Control m_BaseGroup;

        private Control m_TalkBackground;

        private Control m_TalkGroup;

        private Control m_SelectBtnGroup;

        /// <summary>
        /// Four clickable choice buttons, each stored in the slot given by its TalkBtnIndex; the
        /// text labels sit in m_LabelTalkSelectList under the same slots.
        /// </summary>
        private List<Control> m_TalkSelectBaseList;

        private List<Control> m_LabelTalkSelectList;

        private Control m_MemoryGroup;

        private Control m_MemoryBackground;

        private Control m_MemoryBtnGroup;

        private Control m_MsgBackground;

        private Control m_LabelMsg;

        private Control m_LabelName;

        private Control m_NextImage;

        private Control m_DrinkTalkGroup;

        private Control m_YizhuangBtnGroup;

        private Control m_YizhuangBackground;

        private Control m_BtnReview;

        private Control m_ReviewGroup;

        private Control m_BtnReviewClose;

        private Control m_LabelReview;

        private UISlider m_ScrollBar;

        private UIScrollView m_MsgPanel;

        /// <summary>
        /// Text labels of the four drink-talk buttons, stored by LabelIndex in the same slot order
        /// as m_DrinkSelectBaseList.
        /// </summary>
        private List<Control> m_TalkSelectList;

        private List<Control> m_DrinkSelectBaseList;

        /// <summary>
        /// Three head animators stored by ImageIndex; slot i is paired with m_strHeadImageList[i]
        /// of each node.
        /// </summary>
        private List<SkeletonAnimator> m_SkeletonAnimatorList;

        /// <summary>
        /// Option labels of the memory game, one per option 0-3.
        /// </summary>
        private List<Control> m_LabelSelectList;

        private List<Control> m_MemorySelectBaseList;

        /// <summary>
        /// Quiz answer buttons, each carrying a QuestionIndex whose m_iAnswerType is refilled for
        /// every question.
        /// </summary>
        private List<Control> m_YizhuangSelectBase;

        private List<Control> m_YizhuangSelect;

        /// <summary>
        /// Group currently being shown; click handlers read the node just displayed as
        /// m_TalkNodeList[m_iIndex - 1].
        /// </summary>
        private TalkGroupNode m_TalkGroupNode;

        /// <summary>
        /// Node whose choice of event type 1 was picked; TalkEnd reads its m_iBtnTalkList at
        /// m_iSelectIndex and then clears it.
        /// </summary>
        private TalkNode m_TalkNode;

        /// <summary>
        /// In talk mode this points one past the node on screen; during the memory game it is
        /// reused as the position of the next answer.
        /// </summary>
        private int m_iIndex;

        /// <summary>
        /// Slot of the last clicked choice button, read by TalkEnd together with m_TalkNode.
        /// </summary>
        private int m_iSelectIndex;

        /// <summary>
        /// Battle ID stored by end type 13 and passed to UIBattle in TalkEnd.
        /// </summary>
        private int m_iBattleID;

        /// <summary>
        /// Time.time at which the click delay expires.
        /// </summary>
        private float m_fNextTime;

        /// <summary>
        /// True when a click or Space may advance; each accepted advance clears it again.
        /// </summary>
        private bool m_bNext;

        /// <summary>
        /// True while the click-delay timer is armed; Update clears it and sets m_bNext once
        /// m_fNextTime is reached.
        /// </summary>
        private bool m_bCheck;

        private bool m_bBattle;

        private bool m_bWildBattle;

        private bool m_bTalkBattle;

        /// <summary>
        /// While true, Update fades the three heads in or out in the direction given by m_bOut.
        /// </summary>
        private bool m_bHeadAlpha;

        private bool m_bPractice;

        private bool m_bEnd;

        /// <summary>
        /// Set when a fade-out starts; Update hides m_Group only when this and m_bBaseOut are both
        /// true.
        /// </summary>
        private bool m_bHeadOut;

        private bool m_bBaseOut;

        /// <summary>
        /// Shared argument for whichever pending action TalkEnd runs: battle ID, wild-battle value,
        /// round value or ending image; battle and round branches reset it to 0.
        /// </summary>
        private int m_iEndUseValue;

        private TopicGroupNode m_TopicGroupNode;

        /// <summary>
        /// Value 1 selects one set of prompt strings and result talk IDs in the memory game; any
        /// other value selects the second set.
        /// </summary>
        private int m_iQuestionType;

        /// <summary>
        /// True while the memory sequence countdown runs toward m_fEndTime.
        /// </summary>
        private bool m_bMemory;

        /// <summary>
        /// Suppresses the next TalkEndShowBtn call in TalkEnd, which clears it when doing so.
        /// </summary>
        private bool m_bDontOpenMainBtn;

        private float m_fEndTime;

        /// <summary>
        /// Set by Show so that only the first node of a fresh dialogue starts the heads at alpha 0
        /// and fades them in.
        /// </summary>
        private bool m_bFrist;

        /// <summary>
        /// Number of correct answers in the current three-question quiz.
        /// </summary>
        private int m_iRightAmount;

        /// <summary>
        /// Number of quiz questions answered so far; also the index into m_YizhuangQuestion for the
        /// next question.
        /// </summary>
        private int m_iQuestionIndex;

        /// <summary>
        /// Direction of the last head fade, true meaning fade in; TalkEnd only closes out the
        /// dialogue when it is false.
        /// </summary>
        private bool m_bOut;

        private bool m_bChangeRound;

        private AudioSource m_AudioSource;

        /// <summary>
        /// Pool of every effect instance created so far; inactive ones are reused by name in
        /// BringEffect.
        /// </summary>
        private List<GameObject> m_EffectList;

        /// <summary>
        /// Effects activated for the node on screen, deactivated and forgotten by HideTalkEffect
        /// before the next node.
        /// </summary>
        private List<GameObject> m_NowEffectList;

        private UIMap m_UIMap;

        /// <summary>
        /// Log of every line shown since Show, with speaker names, displayed in the review panel.
        /// </summary>
        private string m_strReviewMsg;

        protected override void Awake()
        {
            m_EffectList = new List<GameObject>();
            m_NowEffectList = new List<GameObject>();
            m_LabelSelectList = new List<Control>();
            m_MemorySelectBaseList = new List<Control>();
            m_TalkSelectList = new List<Control>();
            m_DrinkSelectBaseList = new List<Control>();
            m_YizhuangSelectBase = new List<Control>();
            m_YizhuangSelect = new List<Control>();
            m_TalkSelectBaseList = new List<Control>();
            m_LabelTalkSelectList = new List<Control>();
            // Slots are pre-filled with null because AssignControl stores controls with
            // list[index] = value, which throws for any index at or past Count: three head slots,
            // and four slots for each kind of button and label.
            m_SkeletonAnimatorList = new List<SkeletonAnimator>();
            for (int i = 0; i < 3; i++)
            {
                m_SkeletonAnimatorList.Add(null);
            }
            for (int i = 0; i < 4; i++)
            {
                m_LabelSelectList.Add(null);
                m_MemorySelectBaseList.Add(null);
                m_TalkSelectList.Add(null);
                m_DrinkSelectBaseList.Add(null);
                m_YizhuangSelectBase.Add(null);
                m_YizhuangSelect.Add(null);
                m_TalkSelectBaseList.Add(null);
                m_LabelTalkSelectList.Add(null);
            }
            base.Awake();
        }

        private void Start()
        {
            // The map UI is fetched once and used for reward titles, prompts and menu buttons
            // throughout.
            m_UIMap = Game.UI.Get<UIMap>();
        }

        protected override void AssignControl(Transform sender)
        {
            // Each child is matched by its transform name; click handlers are subscribed here, and
            // indexed controls take the slot named by their index component.
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "BaseGroup":
                    m_BaseGroup = sender;
                    break;
                case "LabelMsg":
                    m_LabelMsg = sender;
                    break;
                case "LabelName":
                    m_LabelName = sender;
                    break;
                case "MsgBackground":
                    m_MsgBackground = sender;
                    // The voice lines of SetTalkData play on the AudioSource attached to the
                    // message background.
                    m_AudioSource = m_MsgBackground.GetComponent<AudioSource>();
                    break;
                case "NextImage":
                    m_NextImage = sender;
                    break;
                case "TalkGroup":
                    m_TalkGroup = sender;
                    break;
                case "TalkHead":
                    // The head's ImageIndex decides which of the three animator slots it fills.
                    var index = sender.GetComponent<ImageIndex>().m_iIndex;
                    m_SkeletonAnimatorList[index] = sender.GetComponent<SkeletonAnimator>();
                    break;
                case "TalkBackground":
                    m_TalkBackground = sender;
                    m_TalkBackground.OnClick += TalkBackgroundOnClick;
                    break;
                case "SelectBtnGroup":
                    m_SelectBtnGroup = sender;
                    break;
                case "TalkSelectBase":
                    Control bc = sender;
                    bc.OnClick += TalkSelectBaseOnClick;
                    m_TalkSelectBaseList[bc.GetComponent<TalkBtnIndex>().m_iIndex] = bc;
                    break;
                case "LabelTalkSelect":
                    Control tsl = sender;
                    m_LabelTalkSelectList[tsl.GetComponent<LabelIndex>().m_iIndex] = tsl;
                    break;
                case "MemoryGroup":
                    m_MemoryGroup = sender;
                    break;
                case "MemoryBackground":
                    m_MemoryBackground = sender;
                    m_MemoryBackground.OnClick += MemoryBackgroundOnClick;
                    break;
                case "MemoryBtnGroup":
                    m_MemoryBtnGroup = sender;
                    break;
                case "LabelSelect":
                    Control bl = sender;
                    int mindex = sender.GetComponent<LabelIndex>().m_iIndex;
                    m_LabelSelectList[mindex] = bl;
                    break;
                case "MemorySelectBase":
                    Control msbl = sender;
                    msbl.OnClick += LabelSelectOnClick;
                    m_MemorySelectBaseList[sender.GetComponent<BtnIndex>().m_iIndex] = msbl;
                    break;
                case "DrinkTalkGroup":
                    m_DrinkTalkGroup = sender;
                    break;
                case "TalkSelect":
                    Control btsl = sender;
                    m_TalkSelectList[sender.GetComponent<LabelIndex>().m_iIndex] = btsl;
                    break;
                case "DrinkSelectBase":
                    Control btbl = sender;
                    btbl.OnClick += TalkSelectOnClick;
                    m_DrinkSelectBaseList[sender.GetComponent<DrinkTalkBtn>().m_iIndex] = btbl;
                    break;
                case "YizhuangBtnGroup":
                    m_YizhuangBtnGroup = sender;
                    break;
                case "YizhuangBackground":
                    m_YizhuangBackground = sender;
                    m_YizhuangBackground.OnClick += YizhuangBackgroundOnClick;
                    break;
                case "YizhuangSelectBase":
                    Control btybl = sender;
                    btybl.OnClick += YizhuangSelectBaseOnClick;
                    m_YizhuangSelectBase[sender.GetComponent<QuestionIndex>().m_iIndex] = btybl;
                    break;
                case "YizhuangSelect":
                    Control btysl = sender;
                    m_YizhuangSelect[sender.GetComponent<LabelIndex>().m_iIndex] = btysl;
                    break;
                case "BtnReview":
                    m_BtnReview = sender;
                    m_BtnReview.OnPress += BtnReviewOnPress;
                    break;
                case "ReviewGroup":
                    m_ReviewGroup = sender;
                    break;
                case "BtnReviewClose":
                    m_BtnReviewClose = sender;
                    m_BtnReviewClose.OnPress += BtnReviewCloseOnPress;
                    break;
                case "LabelReview":
                    m_LabelReview = sender;
                    break;
                case "ScrollBar":
                    m_ScrollBar = sender.GetComponent<UISlider>();
                    break;
                case "MsgPanel":
                    m_MsgPanel = sender.GetComponent<UIScrollView>();
                    break;
                default:
                    break;
            }
        }

        public void Show(int iIndex)
        {
            // Every mini-game panel and the choice buttons are hidden first, so a new dialogue
            // always starts in plain talk mode with an empty review log.
            m_Group.GameObject.SetActive(true);
            m_MemoryBtnGroup.GameObject.SetActive(false);
            m_MemoryGroup.GameObject.SetActive(false);
            m_DrinkTalkGroup.GameObject.SetActive(false);
            m_YizhuangBtnGroup.GameObject.SetActive(false);
            m_YizhuangBackground.GameObject.SetActive(false);
            m_SelectBtnGroup.GameObject.SetActive(false);
            m_bFrist = true;
            m_strReviewMsg = string.Empty;
            SetTalkGroup(iIndex);
        }

        public bool CheckOpen()
        {
            // Reports whether the dialogue panel is currently active.
            return m_Group.GameObject.activeSelf;
        }

        private void SetTalkGroup(int iIndex)
        {
            // An unknown ID returns before anything changes, so the previous group, index and
            // panels stay as they were.
            m_TalkGroupNode = Game.TalkData.GetTalkGroupNode(iIndex);
            if (m_TalkGroupNode == null)
            {
                return;
            }

            // Restarting at node 0 and rendering it right away means every group shows its first
            // line as soon as it is loaded.
            m_iIndex = 0;
            m_TalkGroup.GameObject.SetActive(true);
            SetTalkData();
        }

        private void SetTalkData()
        {
            // The click delay is re-armed for every node unless a transition set m_bAfterTalk.
            if (!m_bAfterTalk)
            {
                SetDelayClickTime();
            }

            // m_iIndex must still point at the node to render here; it is advanced further down,
            // after the node has been drawn.
            TalkNode thisNode = m_TalkGroupNode.m_TalkNodeList[m_iIndex];
            int index;
            // A talk ID of 0 shows the player's own name; 9999 hides the name label; 8888 looks
            // the name up from m_iOpenWuxiaID; any other ID is used directly as the key into word
            // table 1.
            if (thisNode.m_iTalkID != 0)
            {
                //自己
                if (thisNode.m_iTalkID == 9999)
                {
                    m_LabelName.Text = string.Empty;
                    m_LabelName.GameObject.SetActive(false);
                }
                else
                {
                    if (thisNode.m_iTalkID == 8888)
                    {
                        index = PlayerStatus.m_Instance.m_iOpenWuxiaID;
                    }
                    else
                    {
                        index = thisNode.m_iTalkID;
                    }
                    m_LabelName.Text = Game.StringData.GetWord(1, index);
                    m_LabelName.GameObject.SetActive(true);
                }
            }
            else
            {
                //自己
                m_LabelName.GameObject.SetActive(true);
                m_LabelName.Text = PlayerStatus.m_Instance.m_strName;
            }
            //替換文字
            List<string> list = TextParser.IDtoString(thisNode.m_strMsg);
            // When TextParser finds ID placeholders in the message, they are replaced through
            // StringToFormat; otherwise the raw text is shown.
            string str = string.Empty;
            if (list != null)
            {
                str = TextParser.StringToFormat(thisNode.m_strMsg, list);
            }
            else
            {
                str = thisNode.m_strMsg;
            }
            // The message is wrapped in the same color markup used for every label text in this
            // class.
            m_LabelMsg.Text = "[FFF3D6]" + str + "[-]";
            // The review log gets the speaker line followed by a blank line, then the wrapped
            // message from AddReviewMsg.
            m_strReviewMsg += m_LabelName.Text + "\n\n";
            AddReviewMsg(str);
            //判断是否有语音
            if (m_AudioSource.isPlaying)
            {
                m_AudioSource.Stop();
            }

            if (!thisNode.m_strAudioName.Equals("0"))
            {
                AudioSourceController.Singleton.PlayAudioSource(m_AudioSource, thisNode.m_strAudioName);
            }
            //判断左右不同颜色 判断是否显示
            for (int i = 0; i < m_SkeletonAnimatorList.Count; i++)
            {
                // A place of 0 hides all three heads. Otherwise each slot reads its head name: "0"
                // hides it, "char0" swaps in the player's icon name, and "char8888" builds a name
                // from m_iOpenWuxiaID; the asset is then loaded and the slot is brightened or
                // dimmed.
                if (thisNode.m_iTalkPlace == 0) //代表关掉头
                {
                    m_SkeletonAnimatorList[i].gameObject.SetActive(false);
                    continue;
                }

                string strHeadName = thisNode.m_strHeadImageList[i];
                if (strHeadName.Equals("0"))
                {
                    m_SkeletonAnimatorList[i].gameObject.SetActive(false);
                }
                //玩家头像
                else if (strHeadName.Equals("char0"))
                {
                    m_SkeletonAnimatorList[i].gameObject.SetActive(true);
                    strHeadName = PlayerStatus.m_Instance.m_PlayerIconName;
                }
                else if (strHeadName.Equals("char8888"))
                {
                    m_SkeletonAnimatorList[i].gameObject.SetActive(true);
                    strHeadName = "char" + PlayerStatus.m_Instance.m_iOpenWuxiaID.ToString();
                }
                else
                {
                    m_SkeletonAnimatorList[i].gameObject.SetActive(true);
                }
                var skeletonDataAsset = ResourceManager.LoadCharacter(strHeadName);
                if (skeletonDataAsset != null)
                {
                    m_SkeletonAnimatorList[i].skeletonDataAsset = skeletonDataAsset;
                    // Clearing the asset's cached data before Initialize(true) makes the animator
                    // rebuild from the newly assigned asset instead of keeping the previous
                    // character.
                    m_SkeletonAnimatorList[i].skeletonDataAsset.Clear();
                    m_SkeletonAnimatorList[i].Initialize(true);
                }
                // Highlight rule: place 4 brightens slots 0 and 2, place 5 brightens all three,
                // and places 1-3 brighten only slot place-1. For example, place 2 brightens slot 1
                // and greys slots 0 and 2.
                if (thisNode.m_iTalkPlace == 4)     //代表聊天內說話移動
                {
                    //0跟2做切換
                    if (i == 0 || i == 2)
                    {
                        ChangeTalkHeadColor(m_SkeletonAnimatorList[i], true);
                    }
                    else
                    {
                        ChangeTalkHeadColor(m_SkeletonAnimatorList[i], false);
                    }
                }
                else if (thisNode.m_iTalkPlace == 5)    //閃光
                {
                    ChangeTalkHeadColor(m_SkeletonAnimatorList[i], true);
                }
                else if (thisNode.m_iTalkPlace == i + 1)
                {
                    ChangeTalkHeadColor(m_SkeletonAnimatorList[i], true);
                }
                else
                {
                    ChangeTalkHeadColor(m_SkeletonAnimatorList[i], false);
                }
            }
            //判斷對話框內特效
            HideTalkEffect();
            // Effects from the previous node are hidden first. A name of "0" means none; place 5
            // puts one instance on each head, place 4 uses slot 0, and other places use slot
            // place-1.
            if (!thisNode.m_strEffect.Equals("0"))
            {
                if (thisNode.m_iTalkPlace == 5)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        BringEffect(thisNode.m_strEffect, i);
                    }
                }
                else
                {
                    int iplace;
                    if (thisNode.m_iTalkPlace == 4) //代表聊天內說話移動
                    {
                        iplace = 0; //代表哪個位置
                    }
                    else
                    {
                        iplace = thisNode.m_iTalkPlace - 1;
                    }

                    BringEffect(thisNode.m_strEffect, iplace);
                }
            }
            // 第1句話弄成全白的
            if (m_iIndex == 0 && m_bFrist)
            {
                // Only the first node after Show starts the heads fully transparent and fades them
                // in; later nodes and groups keep the current alpha.
                m_bFrist = false;
                for (int i = 0; i < m_SkeletonAnimatorList.Count; i++)
                {
                    m_SkeletonAnimatorList[i].skeleton.A = 0;
                }

                SetTalkHeadAlpha(true);
            }

            // After this increment m_iIndex points at the next node, so the node just shown is
            // m_iIndex - 1 for every handler. The next-arrow shows only while more nodes remain.
            m_iIndex++;
            if (m_iIndex < m_TalkGroupNode.m_TalkNodeList.Count)
            {
                m_NextImage.GameObject.SetActive(true);
            }
            else
            {
                m_NextImage.GameObject.SetActive(false);
            }
            //給予獎勵
            if (thisNode.m_iEndReward != 0)
            {
                // The reward is granted as soon as the line is displayed, not when it is
                // dismissed.
                SetReward(thisNode.m_iEndReward);
            }

            if (thisNode.m_iBtnAmount != 0)
            {
                // Two choices use slots 1 and 2, three use slots 0-2, four use all slots; each
                // shown slot takes its text and target talk ID from the node lists at the same
                // index. Other counts leave the buttons as they were.
                m_SelectBtnGroup.GameObject.SetActive(true);
                var length = 0;
                for (int i = 0; i < m_TalkSelectBaseList.Count; i++)
                {
                    if (thisNode.m_iBtnAmount == 2)
                    {
                        if (i == 0 || i == 3)
                        {
                            m_TalkSelectBaseList[i].GameObject.SetActive(false);
                        }
                        else
                        {
                            m_TalkSelectBaseList[i].GameObject.SetActive(true);
                            m_LabelTalkSelectList[i].Text = thisNode.m_strBtnMsgList[i];
                            m_TalkSelectBaseList[i].GetComponent<TalkBtnIndex>().m_iTalkID = thisNode.m_iBtnTalkList[i];
                            if (length < m_LabelTalkSelectList[i].Text.Length)
                            {
                                length = m_LabelTalkSelectList[i].Text.Length;
                            }
                        }
                    }
                    else if (thisNode.m_iBtnAmount == 3)
                    {
                        if (i == 3)
                        {
                            m_TalkSelectBaseList[i].GameObject.SetActive(false);
                        }
                        else
                        {
                            m_TalkSelectBaseList[i].GameObject.SetActive(true);
                            m_LabelTalkSelectList[i].Text = thisNode.m_strBtnMsgList[i];
                            m_TalkSelectBaseList[i].GetComponent<TalkBtnIndex>().m_iTalkID = thisNode.m_iBtnTalkList[i];
                            if (length < m_LabelTalkSelectList[i].Text.Length)
                            {
                                length = m_LabelTalkSelectList[i].Text.Length;
                            }
                        }
                    }
                    else if (thisNode.m_iBtnAmount == 4)
                    {
                        m_TalkSelectBaseList[i].GameObject.SetActive(true);
                        m_LabelTalkSelectList[i].Text = thisNode.m_strBtnMsgList[i];
                        m_TalkSelectBaseList[i].GetComponent<TalkBtnIndex>().m_iTalkID = thisNode.m_iBtnTalkList[i];
                        if (length < m_LabelTalkSelectList[i].Text.Length)
                        {
                            length = m_LabelTalkSelectList[i].Text.Length;
                        }
                    }
                }
                for (int i = 0; i < m_TalkSelectBaseList.Count; i++)
                {
                    // All four buttons get one width from the longest label: length * 37 + 247, so
                    // a six-character longest label gives 6 * 37 + 247 = 469.
                    m_TalkSelectBaseList[i].GetComponent<UISprite>().width = length * 37 + 247;
                }
            }
        }
        //加入回看
        void AddReviewMsg(string strMsg)
        {
            // The message is cut into pieces by TextParser.CuttingWord with 33 as its limit; each
            // piece is indented by two spaces and the color tag spans all pieces. Two pieces A and
            // B add "  [FFF3D6]A\n  B[-]\n\n", so every entry ends with a blank line.
            List<string> lis = TextParser.CuttingWord(strMsg, 33);
            for (int i = 0; i < lis.Count; i++)
            {
                m_strReviewMsg += "  ";
                if (i == 0)
                {
                    m_strReviewMsg += "[FFF3D6]";
                }
                m_strReviewMsg += lis[i];
                if (i + 1 == lis.Count)
                {
                    m_strReviewMsg += "[-]\n";
                }
                m_strReviewMsg += "\n";
            }
        }
        //將此次對話特效隱藏
        private void HideTalkEffect()
        {
            // Effects are only deactivated and kept in m_EffectList, so later nodes can reuse
            // them.
            for (int i = 0; i < m_NowEffectList.Count; i++)
            {
                m_NowEffectList[i].SetActive(false);
            }
            m_NowEffectList.Clear();
        }
        //顯示特效
        private void BringEffect(string strEffectName, int iPlace)
        {
            // An inactive pooled instance with a matching name is reused. Because the chosen
            // effect is active by the time this returns, the three calls for place 5 take three
            // separate instances.
            GameObject goEffect = null;
            for (int i = 0; i < m_EffectList.Count; i++)
            {
                if (m_EffectList[i].name.Equals(strEffectName) && !m_EffectList[i].activeSelf)
                {
                    goEffect = m_EffectList[i];
                    m_NowEffectList.Add(goEffect);
                    break;
                }
            }

            if (goEffect == null)
            {
                // When the effect cannot be loaded, an error is logged and nothing is shown or
                // pooled.
                GameObject goObj = ResourceManager.LoadEffect(strEffectName);
                if (goObj == null)
                {
                    Debug.LogError("抓不到特效 " + strEffectName);
                    return;
                }

                goEffect = GameObject.Instantiate(goObj, Vector3.zero, Quaternion.identity);
                // Unity appends "(Clone)" to instantiated names, so the prefab name is restored to
                // keep the name match in the pool lookup working.
                goEffect.name = goObj.name;
                m_EffectList.Add(goEffect);
                m_NowEffectList.Add(goEffect);
            }

            AudioSourceController.Singleton.PlayEffectSource(goEffect.name);        
            // The effect is attached to the chosen head slot with a reset local position and
            // scale, so it follows that head.
            goEffect.transform.parent = m_SkeletonAnimatorList[iPlace].transform;
            goEffect.transform.localPosition = Vector3.zero;
            goEffect.transform.localScale = Vector3.one;
            // Toggling it off and back on restarts an instance that is being reused.
            goEffect.SetActive(false);
            goEffect.SetActive(true);
        }
        //換顏色
        private void ChangeTalkHeadColor(SkeletonAnimator _SkeletonAnimator, bool bWhite)
        {
            // Brightened heads are drawn white at y -347, z -1 and scale 112; dimmed heads are
            // drawn grey at y -279, z 0 and scale 100. x is never changed.
            if (bWhite)
            {
                //正常色
                _SkeletonAnimator.skeleton.SetColor(Color.white);
                _SkeletonAnimator.transform.localPosition = new Vector3(_SkeletonAnimator.transform.localPosition.x, -347, -1);
                _SkeletonAnimator.transform.localScale = new Vector3(112, 112, 112);
            }
            else
            {
                //灰色
                _SkeletonAnimator.skeleton.SetColor(new Color(0.59f, 0.59f, 0.59f));
                _SkeletonAnimator.transform.localPosition = new Vector3(_SkeletonAnimator.transform.localPosition.x, -279, 0);
                _SkeletonAnimator.transform.localScale = new Vector3(100, 100, 100);
            }
        }
        //選擇選項
        private void TalkSelectBaseOnClick(GameObject go)
        {
            // The clicked choice belongs to the node already shown, hence m_iIndex - 1. Event type
            // 0 jumps to the button's talk ID; the other types branch below. An unknown type only
            // hides the buttons and plays the sound.
            var thisNode = m_TalkGroupNode.m_TalkNodeList[m_iIndex - 1];
            var btnIndex = go.GetComponent<TalkBtnIndex>();
            m_iSelectIndex = btnIndex.m_iIndex;
            m_SelectBtnGroup.GameObject.SetActive(false);
            string strSound = "Sys21";
            if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 0)
            {
                // The group loaded here resets m_iIndex, so the choice node is left behind.
                SetTalkGroup(btnIndex.m_iTalkID);
            }
            else if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 1)
            {
                SetTalkHeadAlpha(false);
                m_bDontOpenMainBtn = true;
                // The node is kept so that TalkEnd, after the fade-out, can open the store or the
                // study screen from this choice.
                m_TalkNode = thisNode;
            }
            else if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 2)              //打工
            {
                var mdn = Game.MapData.GetMapDataNode(1, PlayerStatus.m_Instance.m_iNowRound);
                // The group played depends on m_iFacility3 of the map data for the current round:
                // 24002 when it equals 1, otherwise 24003.
                if (mdn.m_iFacility3 == 1)                                              //酒圆5没开
                {
                    SetTalkGroup(24002);
                }
                else
                {
                    SetTalkGroup(24003);
                }
            }
            else if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 3)             //点拨
            {
                SetTalkHeadAlpha(false);
                // This choice only fades out, with a different click sound.
                strSound = "Sys07";
            }
            else if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 4)          //吃馒头
            {
                // With at least 1000 money, m_bEat is set, 1000 is taken through AddPlayerValue
                // type 1 and the button's group plays; for example 1200 leaves 200. With less,
                // group 24023 plays and nothing is charged.
                if (PlayerStatus.m_Instance.m_iMoney >= 1000)
                {
                    PlayerStatus.m_Instance.m_bEat = true;
                    PlayerStatus.m_Instance.AddPlayerValue(1, -1000);
                    SetTalkGroup(btnIndex.m_iTalkID);
                }
                else
                {
                    SetTalkGroup(24023);
                }
            }
            else if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 5)          //战斗
            {
                SetTalkHeadAlpha(false);
                m_bDontOpenMainBtn = true;
                // Unlike end-type battles, this battle opens immediately instead of waiting for
                // TalkEnd.
                Game.UI.Get<UIBattle>().Show(PlayerStatus.m_Instance.m_iOpenWuxiaID + 100);             //上个用来即时判断要打谁的BattleNpc
            }
            else if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 6)          //打工名字
            {
                // The button's talk-list entry is passed to OpenWorking instead of being used as a
                // talk ID.
                m_UIMap.OpenWorking(thisNode.m_iBtnTalkList[btnIndex.m_iIndex]);
                m_bDontOpenMainBtn = true;
                SetTalkHeadAlpha(false);
            }
            else if (thisNode.m_iBtnEventTypeList[btnIndex.m_iIndex] == 7)
            {
                // TalkEnd shows the practice prompt once it runs.
                m_bPractice = true;
                SetTalkHeadAlpha(false);
            }
            // Every choice plays a click sound: "Sys07" for event type 3 and "Sys21" for the rest.
            AudioSourceController.Singleton.PlayUISource(strSound);
        }

        public void SetDelayClickTime()
        {
            // Clearing m_bAfterTalk here means the next SetTalkData arms its own delay again.
            if (m_bAfterTalk)
            {
                m_bAfterTalk = false;
            }
            m_bCheck = true;
            m_bNext = false;
            // Update sets m_bNext 0.7 seconds from now, so clicks made before then are ignored.
            m_fNextTime = UnityEngine.Time.time + 0.7f;
        }

        //點擊往下話
        private void TalkBackgroundOnClick(GameObject go)
        {
            // Clicks are ignored during the delay and while the review panel is open. The Space
            // key reaches this method too, under the same checks.
            if (!m_bNext || m_ReviewGroup.GameObject.activeSelf)
            {
                return;
            }
            // Only SetTalkData and SetDelayClickTime re-arm clicks; end types that just set flags
            // or fade out leave further clicks ignored.
            m_bNext = false;
            //對話是否結束
            if (m_iIndex < m_TalkGroupNode.m_TalkNodeList.Count)
            {
                SetTalkData();
            }
            else
            {
                // Past the last node, that node's m_iEndType decides what happens next, with
                // m_iEndValue as its argument.
                var thisNode = m_TalkGroupNode.m_TalkNodeList[m_iIndex - 1];
                HideTalkEffect();
                //結束方式
                if (thisNode.m_iEndType == 1) //開啟新對話
                {
                    // The new group starts rendering at once, so the dialogue continues without a
                    // pause.
                    SetTalkGroup(thisNode.m_iEndValue);
                }
                else if (thisNode.m_iEndType == 2)  //打戰鬥
                {
                    m_bDontOpenMainBtn = true;
                    SetTalkHeadAlpha(false);
                    m_bTalkBattle = true;
                    // The battle itself starts in TalkEnd, which passes it m_iEndUseValue.
                    m_iEndUseValue = thisNode.m_iEndValue;
                }
                else if (thisNode.m_iEndType == 3)
                {
                    // Setting the flag first keeps the next SetTalkData from arming the click
                    // delay.
                    m_bAfterTalk = true;
                    Game.UI.Get<UITransitions>().ShowTransitionsScene(thisNode.m_iEndValue,thisNode.m_iAllEndTalk);
                }
                else if (thisNode.m_iEndType == 4)
                {
                    CommunicationEvent();
                }
                else if (thisNode.m_iEndType == 5)
                {
                    SetMemoryQuestion(thisNode.m_iEndValue);
                }
                else if (thisNode.m_iEndType == 6)
                {
                    SetDrinkTalk();
                }
                else if (thisNode.m_iEndType == 7)
                {
                    SetYizhuangTalk();
                }
                else if (thisNode.m_iEndType == 8)
                {
                    CheckCondition();
                }
                else if (thisNode.m_iEndType == 9)
                {
                    // Returns with the effects hidden and the last line still on screen; no state
                    // is changed.
                    return;
                }
                else if (thisNode.m_iEndType == 10) //回合結束
                {
                    // The feeling level is raised by the end value before the round transition is
                    // queued.
                    PlayerStatus.m_Instance.AddFeelingLv(thisNode.m_iEndValue);
                    SetTalkHeadAlpha(false);
                    m_bChangeRound = true;
                    m_iEndUseValue = 1; //玩家回合
                }
                else if (thisNode.m_iEndType == 11)
                {
                    CheckYizhuangQuestion();
                }
                else if(thisNode.m_iEndType == 12)
                {
                    m_bEnd = true;
                    SetTalkHeadAlpha(false);
                    m_iEndUseValue = thisNode.m_iEndValue;          //結束圖片 
                }
                else if(thisNode.m_iEndType == 13)
                {
                    m_bDontOpenMainBtn = true;
                    m_bBattle = true;
                    m_iBattleID = PlayerStatus.m_Instance.m_iOpenWuxiaID; //上個用來即時判斷要打谁的BattleNpc
                    SetTalkHeadAlpha(false);
                }
                else if (thisNode.m_iEndType == 14)
                {
                    SetTalkHeadAlpha(false);
                    m_bChangeRound = true;
                    m_iEndUseValue = thisNode.m_iEndValue;          //玩家回合
                }
                else if (thisNode.m_iEndType == 15)
                {
                    // Range with int bounds excludes the upper bound, so the reward ID is 600 to
                    // 619; group 100 plays afterwards.
                    var rewardValue = UnityEngine.Random.Range(600, 620);
                    SetReward(rewardValue);
                    SetTalkGroup(100);
                }
                else if (thisNode.m_iEndType == 16)
                {
                    // Picks one of the groups 57 to 61.
                    var talkId = UnityEngine.Random.Range(57, 62);
                    SetTalkGroup(talkId);
                }
                else if (thisNode.m_iEndType == 17)
                {
                    // Adds a random offset in [0, m_iEndValue) to m_iAllEndTalk; with a base of
                    // 3000 and an end value of 4, one of 3000-3003 plays.
                    var talkId = UnityEngine.Random.Range(0, thisNode.m_iEndValue);
                    talkId = thisNode.m_iAllEndTalk + talkId;
                    SetTalkGroup(talkId);
                }
                else if(thisNode.m_iEndType == 18)
                {
                    SetTalkHeadAlpha(false);
                    m_UIMap.WildBattleWin();
                }
                else if (thisNode.m_iEndType == 19)
                {
                    m_bWildBattle = true;
                    m_bDontOpenMainBtn = true;
                    SetTalkHeadAlpha(false);
                    m_iEndUseValue = thisNode.m_iEndValue;          //打野怪+怪物id
                }
                else if (thisNode.m_iEndType == 20)
                {
                    var talkId = UnityEngine.Random.Range(0, thisNode.m_iEndValue);
                    talkId = thisNode.m_iAllEndTalk + talkId;
                    // Same random pick as type 17, but before round 4 the picks 200012, 200013,
                    // 200015 and 200017 become 200014, and in rounds 4 and 5 only 200013 and
                    // 200017 are replaced.
                    if (PlayerStatus.m_Instance.m_iNowRound < 4)        //小于第四周 去掉叶青云  戴少游152 飘渺宫308 十八人107 石桌三娘321
                    {
                        if (talkId == 200012 || talkId == 200013 || talkId == 200015 || talkId == 200017)
                        {
                            talkId = 200014;
                        }
                    }
                    else if (PlayerStatus.m_Instance.m_iNowRound < 6)   //小于第6周 去掉石媚娘
                    {
                        if (talkId == 200013 || talkId == 200017)
                        {
                            talkId = 200014;
                        }
                    }
                    SetTalkGroup(talkId);
                }
                else if (thisNode.m_iEndType == 21)
                {
                    var talkId = UnityEngine.Random.Range(0, thisNode.m_iEndValue);
                    talkId = thisNode.m_iAllEndTalk + talkId;
                    // Same pattern with other IDs: before round 4 pick 28303 becomes 28301, and in
                    // rounds 4 and 5 pick 28304 becomes 28301.
                    if (PlayerStatus.m_Instance.m_iNowRound < 4)
                    {
                        if (talkId == 28303)
                        {
                            talkId = 28301;
                        }
                    }
                    else if(PlayerStatus.m_Instance.m_iNowRound < 6)
                    {
                        if (talkId == 28304)
                        {
                            talkId = 28301;
                        }
                    }
                    SetTalkGroup(talkId);
                }
                else if (thisNode.m_iEndType == 22)
                {
                    SetTalkHeadAlpha(false);
                    // Opens the teaching screen while the heads fade out.
                    Game.UI.Get<UITeaching>().Show(0,1);
                }
                else
                {
                    // Any other end type only fades the heads out.
                    SetTalkHeadAlpha(false);
                }
            }
        }
        //設置交流事件
        private void CommunicationEvent()
        {
            // Rolls one of five outcomes with equal chance (0-4), each shaped by the individuality
            // of the NPC given by m_iOpenWuxiaID.
            var individuality = Game.NpcData.GetNpcIndividuality(PlayerStatus.m_Instance.m_iOpenWuxiaID);
            var parDataNode = Game.ParameterData.GetParameterDataNode(2);
            var iEventNum = UnityEngine.Random.Range(0, 5);
            if (iEventNum == 0)
            {
                // Outcome 0 plays the group whose ID equals m_iOpenWuxiaID.
                SetTalkGroup(PlayerStatus.m_Instance.m_iOpenWuxiaID);
            }
            else if (iEventNum == 1)
            {
                // Outcome 1 picks the stat that matches individuality 0-3, scales it by parameter
                // 2 of node 2 and truncates the result; a stat of 45 and a parameter of 0.5 give
                // 22, granted as reward type 2. Any other individuality gives 0.
                var value = 0;
                if(individuality == 0)
                {
                    value = PlayerStatus.m_Instance.m_iDingli;
                }
                else if(individuality == 1)
                {
                    value = PlayerStatus.m_Instance.m_iCourage;
                }
                else if(individuality == 2)
                {
                    value = PlayerStatus.m_Instance.m_iSmart;
                }
                else if (individuality == 3)
                {
                    value = PlayerStatus.m_Instance.m_iCharm;
                }
                int iResult = (int)(value * parDataNode.m_ParameterList[2]);
                SetTalkGroup(40027);
                m_UIMap.AddRewardTitle(2, iResult);
                m_UIMap.ShowObtainUI();
            }
            else if (iEventNum == 2)
            {
                // Outcome 2 pairs each individuality with a fixed reward type and talk group; the
                // amount is parameter 4 of node 2.
                int athletic = 0;
                int talkId = 0;
                if(individuality == 0)
                {
                    athletic = 6;
                    talkId = 40028;
                }
                else if(individuality == 1)
                {
                    athletic = 5;
                    talkId = 40029;
                }
                else if(individuality == 2)
                {
                    athletic = 3;
                    talkId = 40030;
                }
                else if(individuality == 3)
                {
                    athletic = 7;
                    talkId = 40031;
                }
                SetTalkGroup(talkId);
                m_UIMap.AddRewardTitle(athletic, parDataNode.m_ParameterList[4]);
                m_UIMap.ShowObtainUI();
            }
            else if (iEventNum == 3)
            {
                // Outcome 3 plays one of the groups 50-53 chosen by individuality; outcome 4
                // always plays group 56.
                var talkId = 0;
                if (individuality == 0)
                {
                    talkId = 51;
                }
                else if (individuality == 1)
                {
                    talkId = 52;
                }
                else if (individuality == 2)
                {
                    talkId = 53;
                }
                else if (individuality == 3)
                {
                    talkId = 50;
                }
                SetTalkGroup(talkId);
            }
            else if(iEventNum == 4)
            {
                SetTalkGroup(56);
            }
        }
        //判斷條件
        private void CheckCondition()
        {
            // The node read is the one just finished. Types 3, 8, 9, 10 and 12 are plain yes/no
            // checks; all other types read a value and compare it with m_iCheckValue using
            // m_iCheckMode. Either way, the success or fail group then plays.
            var thisNode = m_TalkGroupNode.m_TalkNodeList[m_iIndex - 1];
            var iValue = 0f;
            int talkId = 0;
            if (thisNode.m_iCheckType == 3)     //任務
            {
                if (PlayerStatus.m_Instance.CheckMissionID(thisNode.m_iCheckValue))
                {
                    talkId = thisNode.m_iSuccessTalk;
                }
                else
                {
                    talkId = thisNode.m_iFailTalk;
                }
            }
            else if (thisNode.m_iCheckType == 8)      //角色
            {
                // Type 8 compares the player index with m_iItemID, not with m_iCheckValue.
                if (PlayerStatus.m_Instance.m_iPlayerIndex == thisNode.m_iItemID)
                {
                    talkId = thisNode.m_iSuccessTalk;
                }
                else
                {
                    talkId = thisNode.m_iFailTalk;
                }
            }
            else if (thisNode.m_iCheckType == 9)    //天赋
            {
                if (PlayerStatus.m_Instance.CheckTalent(thisNode.m_iCheckValue))
                {
                    talkId = thisNode.m_iSuccessTalk;
                }
                else
                {
                    talkId = thisNode.m_iFailTalk;
                }
            }
            else if (thisNode.m_iCheckType == 10)   //性别
            {
                // Type 10 succeeds only when m_iPlayerGender is 0.
                if (PlayerStatus.m_Instance.m_iPlayerGender == 0)
                {
                    talkId = thisNode.m_iSuccessTalk;
                }
                else
                {
                    talkId = thisNode.m_iFailTalk;
                }
            }
            else if (thisNode.m_iCheckType == 12)   //物品
            {
                if (PlayerStatus.m_Instance.CheckItem(thisNode.m_iCheckValue))
                {
                    talkId = thisNode.m_iSuccessTalk;
                    // Type 12 takes the checked item from the player on success.
                    PlayerStatus.m_Instance.LessItem(thisNode.m_iCheckValue);
                }
                else
                {
                    talkId = thisNode.m_iFailTalk;
                }
            }
            else
            {
                // iValue is a float, so integer and fractional stats compare the same way. A check
                // type without a branch below leaves it at 0.
                bool bCheckMoney = false;
                bool bCheckScore = false;
                // For types 1 and 2, m_iItemID picks which stat is read; an unlisted item ID
                // leaves the value at 0.
                if (thisNode.m_iCheckType == 1)     //特性
                {
                    if (thisNode.m_iItemID == 1)
                    {
                        iValue = PlayerStatus.m_Instance.m_iSmart;
                    }
                    else if (thisNode.m_iItemID == 2)
                    {
                        iValue = PlayerStatus.m_Instance.m_iSavvy;
                    }
                    else if (thisNode.m_iItemID == 3)
                    {
                        iValue = PlayerStatus.m_Instance.m_iCourage;
                    }
                    else if (thisNode.m_iItemID == 4)
                    {
                        iValue = PlayerStatus.m_Instance.m_iCharm;
                    }
                    else if (thisNode.m_iItemID == 5)
                    {
                        iValue = PlayerStatus.m_Instance.m_iDingli;
                    }
                }
                else if (thisNode.m_iCheckType == 2)    //能力
                {
                    if (thisNode.m_iItemID == 1)
                    {
                        iValue = PlayerStatus.m_Instance.m_iHp;
                    }
                    else if (thisNode.m_iItemID == 2)
                    {
                        iValue = PlayerStatus.m_Instance.m_iMp;
                    }
                    else if (thisNode.m_iItemID == 3)
                    {
                        iValue = PlayerStatus.m_Instance.m_iAtk;
                    }
                    else if (thisNode.m_iItemID == 4)
                    {
                        iValue = PlayerStatus.m_Instance.m_iDef;
                    }
                    else if (thisNode.m_iItemID == 5)
                    {
                        iValue = PlayerStatus.m_Instance.m_fDodge;
                    }
                    else if (thisNode.m_iItemID == 6)
                    {
                        iValue = PlayerStatus.m_Instance.m_fHit;
                    }
                    else if (thisNode.m_iItemID == 7)
                    {
                        iValue = PlayerStatus.m_Instance.m_fViolentMagnification;
                    }
                    else if (thisNode.m_iItemID == 8)
                    {
                        iValue = PlayerStatus.m_Instance.m_fViolentProbability;
                    }
                    else if (thisNode.m_iItemID == 9)
                    {
                        iValue = PlayerStatus.m_Instance.m_fSpeed;
                    }
                }
                else if (thisNode.m_iCheckType == 4)    //人物關係
                {
                    iValue = PlayerStatus.m_Instance.CheckNpcFeelingLV(thisNode.m_iItemID);
                }
                else if (thisNode.m_iCheckType == 5)    //輪數
                {
                    iValue = PlayerStatus.m_Instance.m_iNowRound;
                }
                else if (thisNode.m_iCheckType == 6)    //金錢
                {
                    iValue = PlayerStatus.m_Instance.m_iMoney;
                    bCheckMoney = true;
                }
                else if (thisNode.m_iCheckType == 7)
                {
                    iValue = PlayerStatus.m_Instance.GetWuGongLv(thisNode.m_iItemID);
                }
                else if(thisNode.m_iCheckType == 11)
                {
                    iValue = PlayerStatus.m_Instance.CheckFeelingLvMax();           //最高关系度
                }

                //判斷完成type
                if (thisNode.m_iCheckMode == 0)     //等於
                {
                    if (iValue == thisNode.m_iCheckValue)
                    {
                        talkId = thisNode.m_iSuccessTalk;
                        if (bCheckMoney)
                        {
                            bCheckScore = true;
                        }
                    }
                    else
                    {
                        talkId = thisNode.m_iFailTalk;
                    }
                }
                else if (thisNode.m_iCheckMode == 1)   //大於等於
                {
                    if (iValue >= thisNode.m_iCheckValue)
                    {
                        talkId = thisNode.m_iSuccessTalk;
                        if (bCheckMoney)
                        {
                            bCheckScore = true;
                        }
                    }
                    else
                    {
                        talkId = thisNode.m_iFailTalk;
                    }
                }
                else if (thisNode.m_iCheckMode == 2)    //小於等於
                {
                    if (iValue <= thisNode.m_iCheckValue)
                    {
                        talkId = thisNode.m_iSuccessTalk;
                        if (bCheckMoney)
                        {
                            bCheckScore = true;
                        }
                    }
                    else
                    {
                        talkId = thisNode.m_iFailTalk;
                    }
                }
                else if (thisNode.m_iCheckMode == 3)    //大於
                {
                    if (iValue > thisNode.m_iCheckValue)
                    {
                        talkId = thisNode.m_iSuccessTalk;
                        if (bCheckMoney)
                        {
                            bCheckScore = true;
                        }
                    }
                    else
                    {
                        talkId = thisNode.m_iFailTalk;
                    }

                }
                else if (thisNode.m_iCheckMode == 4)    //小於
                {
                    if (iValue < thisNode.m_iCheckValue)
                    {
                        talkId = thisNode.m_iSuccessTalk;
                        if (bCheckMoney)
                        {
                            bCheckScore = true;
                        }
                    }
                    else
                    {
                        talkId = thisNode.m_iFailTalk;
                    }
                }

                // Only a passed money check charges the checked amount; with 500 money, mode 1 and
                // a check value of 300, the success group plays and 300 is taken through
                // AddPlayerValue type 1.
                if (bCheckScore)
                {
                    PlayerStatus.m_Instance.AddPlayerValue(1, -thisNode.m_iCheckValue);
                }
            }

            SetTalkGroup(talkId);
        }

        /// <summary>
        /// Starts the head fade in Update. The background tween is skipped only when the background
        /// is fully opaque and a fade-in is asked for; otherwise it plays in the requested
        /// direction.
        /// </summary>
        private void SetTalkHeadAlpha(bool bOut)
        {
            m_bHeadAlpha = true;
            if (m_MsgBackground.GetComponent<UISprite>().color.a == 1)
            {
                if (!bOut)
                {
                    m_MsgBackground.GetComponent<TweenAlpha>().Play(bOut);
                }
            }
            else
            {
                m_MsgBackground.GetComponent<TweenAlpha>().Play(bOut);
            }
            // A fade-out also marks the heads as gone, and together with m_bBaseOut this lets
            // Update hide the whole panel.
            m_bOut = bOut;
            if (!bOut)
            {
                m_bHeadOut = true;
            }
        }

        public void TalkEnd()
        {
            // The dialogue is closed out only after every node has been shown and the last fade
            // was outward. Either the map buttons appear, or the suppression flag is used up.
            if (m_iIndex >= m_TalkGroupNode.m_TalkNodeList.Count && !m_bOut)
            {
                //顯示選單
                if (!m_bDontOpenMainBtn)
                {
                    m_UIMap.TalkEndShowBtn();
                }
                else
                {
                    m_bDontOpenMainBtn = false;
                }
                m_bBaseOut = true;
                if (m_TalkNode != null)
                {
                    // A stored type 1 choice with a talk value of 0 leads to the study screen, or,
                    // when m_bRead is set, to a map prompt; a non-zero value opens the store with
                    // that ID.
                    if(m_TalkNode.m_iBtnTalkList[m_iSelectIndex] == 0)
                    {
                        if (PlayerStatus.m_Instance.m_bRead)
                        {
                            m_UIMap.InOutEffect(false, 0);
                            m_UIMap.SetPromptData(3, 111);
                        }
                        else
                        {
                            Game.UI.Get<UIStudy>().Show();
                        }
                    }
                    else
                    {
                        var id = m_TalkNode.m_iBtnTalkList[m_iSelectIndex];
                        Game.UI.Get<UIStore>().Show(id,0);
                    }
                    
                    m_TalkNode = null;
                }
            }

            // Pending actions are checked in a fixed order: battle, talk battle, wild battle,
            // round change, practice, ending. Only the first set flag runs and is cleared here.
            if (m_bBattle)
            {
                m_bBattle = false;
                Game.UI.Get<UIBattle>().Show(m_iBattleID);
            }
            else if (m_bTalkBattle)
            {
                m_bTalkBattle = false;
                Game.UI.Get<UIBattle>().Show(m_iEndUseValue);
                m_iEndUseValue = 0;
            }
            else if (m_bWildBattle)
            {
                m_bWildBattle = false;
                Game.UI.Get<UIBattle>().WildBattle(m_iEndUseValue);
                m_iEndUseValue = 0;
            }
            else if (m_bChangeRound)
            {
                m_bChangeRound = false;
                Game.UI.Get<UITransitions>().ShowTransitionsRound(m_iEndUseValue);
                m_iEndUseValue = 0;
            }
            else if (m_bPractice)
            {
                m_bPractice = false;
                m_UIMap.SetPromptData(0, 81);
            }
            else if(m_bEnd)
            {
                m_bEnd = false;
                Game.UI.Get<UIEnd>().Show(m_iEndUseValue);
            }
        }

        private void SetReward(int iReward)
        {
            // An unknown reward ID grants nothing. Otherwise every entry adds a reward title with
            // its type and value, and the obtain panel is shown once at the end.
            var rewardNode = Game.RewardData.GetReward(iReward);
            if (rewardNode == null)
            {
                return;
            }

            for (int i = 0; i < rewardNode.m_RewardTypeList.Count; i++)
            {
                if (m_UIMap != null)
                {
                    m_UIMap.AddRewardTitle(rewardNode.m_RewardTypeList[i].m_iType, rewardNode.m_RewardTypeList[i].m_fValue);
                }
            }
            m_UIMap.ShowObtainUI();
        }

        private void BtnReviewOnPress(GameObject go,bool bState)
        {
            // Pressing swaps the button sprite. On release, the log is copied into the review
            // label, the base group is swapped for the review panel and the scroll view is reset;
            // while it is open, clicks on the background are ignored.
            if (bState)
            {
                m_BtnReview.SpriteName = "UITalkBtn4";
            }
            else
            {
                m_BtnReview.SpriteName = "UITalkBtn3";
                m_BaseGroup.GameObject.SetActive(false);
                m_ReviewGroup.GameObject.SetActive(true);
                m_LabelReview.Text = m_strReviewMsg;
                m_MsgPanel.ResetPosition();
            }
        }

        private void BtnReviewCloseOnPress(GameObject go,bool bState)
        {
            // Closing restores the base group and sets the scroll bar back to 0 so the next
            // opening starts from the top.
            if (bState)
            {
                m_BtnReviewClose.SpriteName = "UITalkBtn6";
            }
            else
            {
                m_BtnReviewClose.SpriteName = "UITalkBtn5";
                m_BaseGroup.GameObject.SetActive(true);
                m_ReviewGroup.GameObject.SetActive(false);
                m_ScrollBar.Set(0, true);
            }
        }

        private void SetMemoryQuestion(int iQuestionType)
        {
            m_iQuestionType = iQuestionType;
            // The topic group for the type is loaded, and the talk panel is swapped for the memory
            // panel.
            m_TopicGroupNode = Game.MemoryGameData.GetTopicGroupNode(m_iQuestionType);
            string str = string.Empty;
            m_MemoryGroup.GameObject.SetActive(true);
            m_TalkGroup.GameObject.SetActive(false);
            //生成出記憶遊戲題目
            for (int i = 0; i < 5; i++)
            {
                // Each of the five positions gets a random option 0-3. Picks 2,0,3,1,0 show
                // select3 of question 0, then select1 of question 1, and so on, joined with "、".
                m_MemoryQuestion[i] = UnityEngine.Random.Range(0, 4);
                if (m_MemoryQuestion[i] == 0)
                {
                    str += m_TopicGroupNode.m_MemoryQuestionNodeList[i].m_strSelect1;
                }
                else if (m_MemoryQuestion[i] == 1)
                {
                    str += m_TopicGroupNode.m_MemoryQuestionNodeList[i].m_strSelect2;
                }
                else if (m_MemoryQuestion[i] == 2)
                {
                    str += m_TopicGroupNode.m_MemoryQuestionNodeList[i].m_strSelect3;
                }
                else if (m_MemoryQuestion[i] == 3)
                {
                    str += m_TopicGroupNode.m_MemoryQuestionNodeList[i].m_strSelect4;
                }

                if (i < 4)
                {
                    str += "、";
                }
            }
            m_LabelMsg.Text = "[FFF3D6]" + str + "[-]";
            // The name label is hidden because the sequence has no speaker.
            m_LabelName.GameObject.SetActive(false);
            m_bMemory = true;       //開始倒數計時
            m_fEndTime = Time.time + m_fMemoryTime;
        }

        private void SetMemoryQuestionStartWrod()
        {
            // After the countdown, the sequence is replaced by an answer prompt that depends on
            // the question type.
            if (m_iQuestionType == 1)
            {
                m_LabelMsg.Text = "[FFF3D6]" + Game.StringData.GetWord(4, 1) + "[-]";
            }
            else
            {
                m_LabelMsg.Text = "[FFF3D6]" + Game.StringData.GetWord(4, 3) + "[-]";
            }
            // m_iIndex now counts answers from 0, and the 0.7 second delay guards the click that
            // starts the questions.
            m_iIndex = 0;
            m_bCheck = true;
            m_fNextTime = UnityEngine.Time.time + 0.7f;
        }

        private void MemoryBackgroundOnClick(GameObject go)
        {
            // Only the first accepted click after the prompt does anything; m_bNext is not
            // re-armed here, so later questions are opened by LabelSelectOnClick instead.
            if (!m_bNext)
            {
                return;
            }
            m_bNext = false;
            SetMemoryWrod();
        }

        private void LabelSelectOnClick(GameObject go)
        {
            var thisIndex = go.GetComponent<BtnIndex>().m_iIndex;
            // Each option button writes its option index at the current position, then the
            // position moves on.
            m_MemoryAnswer[m_iIndex] = thisIndex;
            m_iIndex++;
            AudioSourceController.Singleton.PlayUISource("Sys21");
            // The quiz ends once the position passes the last question node of the topic group.
            if (m_iIndex > m_TopicGroupNode.m_MemoryQuestionNodeList.Count-1)
            {
                //計算分數
                var iRightAmount = 0;
                // A point is scored for each position where the answer equals the drawn option.
                for (int i = 0; i < m_MemoryQuestion.Length; i++)
                {
                    if (m_MemoryQuestion[i] == m_MemoryAnswer[i])
                    {
                        iRightAmount++;
                    }
                }

                // All five right, none right, or anything in between pick the perfect, fail or
                // middle result group; type 1 uses the 20003-20005 groups and other types use
                // 21003-21005.
                int talkId = 0;
                //完成度對話 5完美3成功2失敗(這2個是從對話讀取過來的)
                if (iRightAmount == m_MemoryQuestion.Length)
                {
                    if (m_iQuestionType == 1)
                    {
                        talkId = 20003;
                    }
                    else
                    {
                        talkId = 21003;
                    }
                }
                else if (iRightAmount == 0)
                {
                    if (m_iQuestionType == 1)
                    {
                        talkId = 20005;
                    }
                    else
                    {
                        talkId = 21005;
                    }
                }
                else
                {
                    if (m_iQuestionType == 1)
                    {
                        talkId = 20004;
                    }
                    else
                    {
                        talkId = 21004;
                    }
                }
            

                int iTypeId = 0;
                float iFeelingLv = 0;
                TalentDataNode extraTND = null;
                bool bTalent = false;
                // Type 1 checks talent 26 and grants reward type 3; other types check talent 27
                // and grant reward type 6. An owned talent adds its m_fValue2 to each right
                // answer's feeling gain.
                if (m_iQuestionType == 1)
                {
                    bTalent = PlayerStatus.m_Instance.CheckTalent(26);
                    extraTND = Game.TalentData.GetTalentDataNode(26);
                    iTypeId = 3;          //对小姐姐关系加成
                }
                else
                {
                    bTalent = PlayerStatus.m_Instance.CheckTalent(27);
                    extraTND = Game.TalentData.GetTalentDataNode(27);
                    iTypeId = 6;          //对师兄关系加成
                }

                if (bTalent)
                {
                    iFeelingLv = extraTND.m_fValue2;
                }

                var pdn = Game.ParameterData.GetParameterDataNode(11);
                // With parameters of 1 and 2, a bonus of 0.5 and 4 right, the feeling reward is 1
                // + 4 * (2 + 0.5) = 11; money follows the same form with parameters 2 and 3 and no
                // bonus.
                float fFeelingReward = pdn.m_ParameterList[0] + iRightAmount * (pdn.m_ParameterList[1] + iFeelingLv);
                float fMoneyReward = pdn.m_ParameterList[2] + iRightAmount * pdn.m_ParameterList[3];

                m_UIMap.AddRewardTitle(iTypeId, fFeelingReward);
                m_UIMap.AddRewardTitle(1, fMoneyReward);
                m_MemoryGroup.GameObject.SetActive(false);
                m_MemoryBtnGroup.GameObject.SetActive(false);
                m_UIMap.ShowObtainUI();
                SetTalkGroup(talkId);
            }
            else
            {
                SetMemoryWrod();
            }
        }

        private void SetMemoryWrod()
        {
            string str = string.Empty;
            // Positions 0-4 take their words from table 5 (86-90), which are then formatted into
            // the prompt for the question type. Position 0 also reveals the option buttons.
            if (m_iIndex == 0)
            {
                m_MemoryBtnGroup.GameObject.SetActive(true);
                str = Game.StringData.GetWord(5, 86); 
            }
            else if (m_iIndex == 1)
            {
                str = Game.StringData.GetWord(5, 87);
            }
            else if (m_iIndex == 2)
            {
                str = Game.StringData.GetWord(5, 88);
            }
            else if (m_iIndex == 3)
            {
                str = Game.StringData.GetWord(5, 89);
            }
            else if (m_iIndex == 4)
            {
                str = Game.StringData.GetWord(5, 90);
            }
            if (m_iQuestionType == 1)
            {
                m_LabelMsg.Text = "[FFF3D6]" + string.Format(Game.StringData.GetWord(4, 2), str) + "[-]";
            }
            else
            {
                m_LabelMsg.Text = "[FFF3D6]" + string.Format(Game.StringData.GetWord(4, 4), str) + "[-]";
            }

            int length = 0;
            // The four option labels come from the question node at the current position, and the
            // buttons use the shared width rule of longest length * 37 + 247.
            m_LabelSelectList[0].Text = m_TopicGroupNode.m_MemoryQuestionNodeList[m_iIndex].m_strSelect1;
            m_LabelSelectList[1].Text = m_TopicGroupNode.m_MemoryQuestionNodeList[m_iIndex].m_strSelect2;
            m_LabelSelectList[2].Text = m_TopicGroupNode.m_MemoryQuestionNodeList[m_iIndex].m_strSelect3;
            m_LabelSelectList[3].Text = m_TopicGroupNode.m_MemoryQuestionNodeList[m_iIndex].m_strSelect4;
            for (int i = 0; i < 4; i++)
            {
                if (m_LabelSelectList[i].Text.Length > length)
                {
                    length = m_LabelSelectList[i].Text.Length;
                }
            }

            for (int i = 0; i < m_MemorySelectBaseList.Count; i++)
            {
                m_MemorySelectBaseList[i].GetComponent<UISprite>().width = length * 37 + 247;
            }
        }

        private void SetDrinkTalk()
        {
            // Every individuality group except 4 gets a random NPC and then a random drink-talk ID
            // from that NPC. The ID goes to a fixed slot: individuality 3 to slot 0, 1 to slot 1,
            // 2 to slot 2 and 0 to slot 3.
            var igndnList = Game.NpcData.m_IndividualityGroupNodeList;
            m_LabelMsg.Text = "[FFF3D6]" + Game.StringData.GetWord(4, 10) + "[-]";
            m_LabelName.GameObject.SetActive(false);
            
            for(int i = 0; i < igndnList.Count; i++)
            {
                if(igndnList[i].m_iIndividuality == 4)
                {
                    continue;
                }
                var rNum = UnityEngine.Random.Range(0, igndnList[i].m_NpcDataNodeList.Count);
                var talkId = 0;
                var rNum2 = UnityEngine.Random.Range(0, igndnList[i].m_NpcDataNodeList[rNum].m_iDrinkTalkList.Count);
                talkId = igndnList[i].m_NpcDataNodeList[rNum].m_iDrinkTalkList[rNum2];
                if (igndnList[i].m_iIndividuality == 0)
                {
                    m_DrinkSelectBaseList[3].GetComponent<DrinkTalkBtn>().m_iTalkID = talkId;
                    m_TalkSelectList[3].Text = Game.StringData.GetWord(4, 11);
                }
                else if (igndnList[i].m_iIndividuality == 1)
                {
                    m_DrinkSelectBaseList[1].GetComponent<DrinkTalkBtn>().m_iTalkID = talkId;
                    m_TalkSelectList[1].Text = Game.StringData.GetWord(4, 12);
                }
                else if (igndnList[i].m_iIndividuality == 2)
                {
                    m_DrinkSelectBaseList[2].GetComponent<DrinkTalkBtn>().m_iTalkID = talkId;
                    m_TalkSelectList[2].Text = Game.StringData.GetWord(4, 13);
                }
                else if (igndnList[i].m_iIndividuality == 3)
                {
                    m_DrinkSelectBaseList[0].GetComponent<DrinkTalkBtn>().m_iTalkID = talkId;
                    m_TalkSelectList[0].Text = Game.StringData.GetWord(4, 14);
                }      
            }
            // The button width uses the longest of all four labels, including any left over from
            // an earlier call.
            var length = 0;
            for (int i = 0; i < 4; i++)
            {
                if (m_TalkSelectList[i].Text.Length > length)
                {
                    length = m_TalkSelectList[i].Text.Length;
                }
            }
            for(int i = 0; i < m_DrinkSelectBaseList.Count; i++)
            {
                m_DrinkSelectBaseList[i].GetComponent<UISprite>().width = length * 37 + 247;
            }
            // The talk panel is swapped for the drink-choice panel.
            m_DrinkTalkGroup.GameObject.SetActive(true);
            m_TalkGroup.GameObject.SetActive(false);

        }

        private void TalkSelectOnClick(GameObject go)
        {
            AudioSourceController.Singleton.PlayUISource("Sys21");
            m_DrinkTalkGroup.GameObject.SetActive(false);
            // The choice takes effect by loading the talk ID stored on the clicked button.
            SetTalkGroup(go.GetComponent<DrinkTalkBtn>().m_iTalkID);
        }

        private void SetYizhuangTalk()
        {
            // Three distinct offsets are drawn from 0-5 by removing each pick from the list; for
            // example, 4 is drawn first and the next draw comes from 0, 1, 2, 3 and 5.
            m_iRightAmount = 0;
            //設置問題
            List<int> lis = new List<int>();
            for (int i = 0; i < 6; i++)
            {
                lis.Add(i);
            }
            for (int i = 0; i < 3; i++)
            {
                int iQuestionID = lis[UnityEngine.Random.Range(0, lis.Count)];
                m_YizhuangQuestion[i] = iQuestionID;
                lis.Remove(iQuestionID);
            }
            m_iQuestionIndex = 0;
            SetYizhuangBtnMsg();

        }

        private void YizhuangBackgroundOnClick(GameObject go)
        {
            // The first click on the quiz background reveals the answer buttons; later clicks do
            // nothing while they are visible.
            if (m_YizhuangBtnGroup.GameObject.activeSelf)
            {
                return;
            }
            m_YizhuangBtnGroup.GameObject.SetActive(true);
        }

        private void YizhuangSelectBaseOnClick(GameObject go)
        {
            // The question counts as answered before the feedback group plays.
            m_iQuestionIndex++;

            AudioSourceController.Singleton.PlayUISource("Sys21");
            m_YizhuangBtnGroup.GameObject.SetActive(false);
            m_YizhuangBackground.GameObject.SetActive(false);
            // The quiz background is swapped back for the talk background so the feedback lines
            // can be clicked through.
            m_TalkBackground.GameObject.SetActive(true);
            // An answer type of 1 scores a point and plays group 23073; any other answer plays
            // group 23074.
            if (go.GetComponent<QuestionIndex>().m_iAnswerType == 1)
            {
                m_iRightAmount++;
                SetTalkGroup(23073);
            }
            else
            {
                SetTalkGroup(23074);
            }
        }
        //確認答案
        private void CheckYizhuangQuestion()
        {
            // With fewer than three questions answered, the next question is asked.
            if (m_iQuestionIndex < 3)
            {
                SetYizhuangBtnMsg();
            }
            else
            {
                // Talent 28 adds its m_fValue2 to each right answer's share of the reward-type-5
                // value, which comes from parameter node 12.
                float fTalentBonus = 0;
                if (PlayerStatus.m_Instance.CheckTalent(28))
                {
                    var td = Game.TalentData.GetTalentDataNode(28);
                    fTalentBonus = td.m_fValue2;
                }

                var pdn = Game.ParameterData.GetParameterDataNode(12);
                float iValue1 = pdn.m_ParameterList[0] + m_iRightAmount * (pdn.m_ParameterList[1] + fTalentBonus);
                float iValue2 = pdn.m_ParameterList[2] + m_iRightAmount * pdn.m_ParameterList[3];

                m_UIMap.AddRewardTitle(5, iValue1);
                m_UIMap.AddRewardTitle(1, iValue2);
                // No right answers play group 23071, all three play 23069, and one or two play
                // 23070.
                if (m_iRightAmount == 0)
                {
                    SetTalkGroup(23071);
                }
                else if (m_iRightAmount == 3)
                {
                    SetTalkGroup(23069);
                }
                else
                {
                    SetTalkGroup(23070);
                }
                m_UIMap.ShowObtainUI();
            }
        }
        //設置姨莊按鈕
        private void SetYizhuangBtnMsg()
        {
            // The talk background is hidden so clicks go to the quiz background, which reveals the
            // answers.
            m_TalkBackground.GameObject.SetActive(false);
            m_YizhuangBackground.GameObject.SetActive(true);
            // The question groups are 23063 to 23068. After SetTalkGroup renders the first node,
            // m_iIndex - 1 points at that node, which holds the answer texts and answer types.
            SetTalkGroup(23063+m_YizhuangQuestion[m_iQuestionIndex]);
            var thisNode = m_TalkGroupNode.m_TalkNodeList[m_iIndex - 1];
            for(int i = 0; i < m_YizhuangSelect.Count; i++)
            {
                // Each answer slot takes its text from m_strBtnMsgList and its answer type from
                // m_iBtnTalkList at the same index.
                m_YizhuangSelect[i].Text = thisNode.m_strBtnMsgList[i];
                m_YizhuangSelectBase[i].GetComponent<QuestionIndex>().m_iAnswerType = thisNode.m_iBtnTalkList[i];
            }
            var length = 0;
            for (int i = 0; i < 4; i++)
            {
                if (m_YizhuangSelect[i].Text.Length > length)
                {
                    length = m_YizhuangSelect[i].Text.Length;
                }
            }
            for (int i = 0; i < m_YizhuangSelectBase.Count; i++)
            {
                // All answer buttons use the shared width rule of longest label length * 37 + 247.
                m_YizhuangSelectBase[i].GetComponent<UISprite>().width = length * 37 + 247;
            }
        }

        private void Update()
        {
            //殺頭用的
            if (m_bHeadAlpha)
            {
                // Alpha moves by 3 per second, so a full fade takes about a third of a second; at
                // a deltaTime of 0.02 that is 0.06 per frame. Each head is clamped at the bound,
                // and the fade stops once three heads reach it.
                int iAmount = 0;
                //出現
                if (m_bOut)
                {
                    for (int i = 0; i < m_SkeletonAnimatorList.Count; i++)
                    {
                        //增加
                        m_SkeletonAnimatorList[i].skeleton.A += 3f * Time.deltaTime;
                        if (m_SkeletonAnimatorList[i].skeleton.A >= 1)
                        {
                            m_SkeletonAnimatorList[i].skeleton.A = 1;
                            iAmount++;
                        }
                    }
                    if (iAmount == 3)
                    {
                        m_bHeadAlpha = false;
                    }
                }
                else
                {
                    //消失
                    for (int i = 0; i < m_SkeletonAnimatorList.Count; i++)
                    {
                        m_SkeletonAnimatorList[i].skeleton.A -= 3f * Time.deltaTime;
                        if (m_SkeletonAnimatorList[i].skeleton.A <= 0)
                        {
                            m_SkeletonAnimatorList[i].skeleton.A = 0;
                            iAmount++;
                        }
                        if (iAmount == 3)
                        {
                            m_bHeadAlpha = false;
                        }
                    }
                }
            }
            //殺base
            if (m_bBaseOut && m_bHeadOut)
            {
                // The panel is hidden only after the heads have faded out and TalkEnd has marked
                // the base as finished; both flags are then cleared.
                m_bBaseOut = false;
                m_bHeadOut = false;
                m_Group.GameObject.SetActive(false);
            }
            //開啟下一句計時器
            if (m_bCheck && UnityEngine.Time.time >= m_fNextTime)
            {
                // This is where the 0.7 second click delay ends.
                m_bCheck = false;
                m_bNext = true;
            }
            //記憶遊戲題目倒數開始作答
            if (m_bMemory && UnityEngine.Time.time >= m_fEndTime)
            {
                // Once the memory countdown ends, the sequence is replaced by the answer prompt.
                m_bMemory = false;
                SetMemoryQuestionStartWrod();
            }
            
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // While the reward display is up, Space is ignored so it cannot skip the dialogue
                // behind it.
                if (m_UIMap.CheckShowReward())
                {
                    return;
                }

                // Space acts like a click on the talk background, even when that background is
                // hidden.
                TalkBackgroundOnClick(m_TalkBackground.GameObject);
            }
        }
    }
}
