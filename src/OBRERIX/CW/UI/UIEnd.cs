/*
 * Plays an ending sequence: a black cover tween plays forward, the ending's text lines are
 * revealed one by one, then the text and cover play in reverse and the ending image is held before
 * a closing cover leads to the start screen or the save/load screen. Show starts it. The public
 * handlers BlackBaseTweenEnd, ShowMsgEnd, BranchBlackBasePlayEnd and EndBlackBasePlayEnd each
 * advance one step, and Update fires the timed steps once Time.time passes a stored deadline.
 * Endings marked with branches then loop over every branch ending whose conditions the player
 * meets, reusing the same labels and image. The bool flags are the only record of which step comes
 * next, so one handler serves both directions of its tween.
 */
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW.UI
{
    public class UIEnd : UILayer
    {
        private Control m_Group;
        private Control m_EndImage;
        private Control m_EndBlackBase;
        private Control m_BlackBase;
        private Control m_BranchBlackBase;
        /// <summary>
        /// Eleven slots are filled with null in Awake, then set by each label's LabelIndex during
        /// AssignControl; any index and any shown word list must fit within these slots.
        /// </summary>
        private List<Control> m_LabelMsgList;
        private Control m_LabelExplanation;
        private TweenAlpha m_BlackBase_TweenAlpha;
        private List<TweenAlpha> m_LabelMsgList_TweenAlpha;
        private EndDataNode m_EndDataNode;
        /// <summary>
        /// Next label to reveal; when it reaches m_iMaxLine the current text is complete.
        /// </summary>
        private int m_iShowIndex;
        private int m_iMaxLine;
        /// <summary>
        /// Position in m_BranchEndDataList of the next branch ending to show; m_iMaxBranch holds
        /// that list's count.
        /// </summary>
        private int m_iBranchIndex;
        private int m_iMaxBranch;
        /// <summary>
        /// Phase marker shared by the three cover handlers: true when the next finished tween is a
        /// forward play, false when it is a reverse play.
        /// </summary>
        private bool m_bShowBlackBase;
        private bool m_bShowEndWait;
        private bool m_bShowBranch;
        private bool m_bBranchBlackBaseOut;
        private bool m_bWordOut;
        /// <summary>
        /// Set when the ending image should be held; Update acts once Time.time reaches
        /// m_fWaitTime, which the m_bShowEndWait and m_bBranchBlackBaseOut waits also use.
        /// </summary>
        private bool m_bWaitEndImage;
        private bool m_bWordOutCheck;
        private float m_fWaitTime;
        private float m_fWordOutWaitTime;
        /// <summary>
        /// Branch endings whose open conditions the current player meets, rebuilt each time the
        /// main cover finishes its reverse play.
        /// </summary>
        private List<EndDataNode> m_BranchEndDataList;

        protected override void Awake()
        {
            m_LabelMsgList = new List<Control>();
            m_LabelMsgList_TweenAlpha = new List<TweenAlpha>();
            m_BranchEndDataList = new List<EndDataNode>();

            for (int i = 0; i < 11; ++i)
            {
                m_LabelMsgList.Add(null);
                m_LabelMsgList_TweenAlpha.Add(null);
            }

            // Must run after the lists exist, because base.Awake walks the hierarchy and
            // AssignControl writes labels into them by index.
            base.Awake();
        }

        private void Start()
        {
        }

        /// <summary>
        /// Matches nodes by GameObject name; the several objects named LabelMsg are told apart by
        /// their LabelIndex component, and names with no case are ignored.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                {
                    m_Group = sender;
                }
                break;
                case "EndImage":
                {
                    m_EndImage = sender;
                }
                break;
                case "BlackBase":
                {
                    m_BlackBase_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    m_BlackBase = sender;
                }
                break;
                case "EndBlackBase":
                {
                    m_EndBlackBase = sender;
                }
                break;
                case "BranchBlackBase":
                {
                    m_BranchBlackBase = sender;
                }
                break;
                case "LabelMsg":
                {
                    GameObject go = sender.gameObject;

                    m_LabelMsgList[go.GetComponent<LabelIndex>().m_iIndex] = sender;
                    m_LabelMsgList_TweenAlpha[go.GetComponent<LabelIndex>().m_iIndex] =
                        go.GetComponent<TweenAlpha>();
                }
                break;
                case "LabelExplanation":
                {
                    m_LabelExplanation = sender;
                    // A click reverses the closing cover, which makes EndBlackBasePlayEnd reset
                    // and hide the layer.
                    m_LabelExplanation.OnClick += LabelExplanationOnClick;
                }
                break;
            }
        }

        /// <summary>
        /// Loads the data, image and text for iID, then plays the black cover forward with
        /// m_bShowBlackBase set so BlackBaseTweenEnd takes its first half. No label is made visible
        /// here; BlackBaseTweenEnd reveals the first one.
        /// </summary>
        public void Show(int iID)
        {
            m_Group.GameObject.SetActive(true);
            m_EndDataNode = Game.EndData.GetEndDataNode(iID);

            EndWordDataNode endWordDataNode =
                Game.EndWordData.GetEndWordDataNode(iID);

            m_EndImage.Texture = ResourceManager.LoadEndTexture(m_EndDataNode.m_strTextureName);

            m_iMaxLine = endWordDataNode.m_strWordList.Count;

            for (int i = 0; i < m_iMaxLine; ++i)
            {
                m_LabelMsgList[i].Text = endWordDataNode.m_strWordList[i];
            }

            m_iShowIndex = 0;

            m_BlackBase.GameObject.SetActive(true);

            m_BlackBase_TweenAlpha.Play(true);
            m_bShowBlackBase = true;

            // These five endings share one achievement; End19 and End26 grant theirs in
            // BranchBlackBasePlayEnd instead.
            if (iID == (int)EndIndex.EndIndex_End3 ||
                iID == (int)EndIndex.EndIndex_End6 ||
                iID == (int)EndIndex.EndIndex_End7 ||
                iID == (int)EndIndex.EndIndex_End9 ||
                iID == (int)EndIndex.EndIndex_End20)
            {
                AchievementManager.instance.UnlockAchievement(Achievement.A26);
            }
        }

        /// <summary>
        /// After the forward play it closes the map UI and reveals label 0, leaving m_iShowIndex at
        /// 1 for ShowMsgEnd. After the reverse play it hides the cover and arms the 3-second image
        /// hold.
        /// </summary>
        public void BlackBaseTweenEnd()
        {
            if (m_bShowBlackBase)
            {
                Game.UI.Get<UIMap>().CloseUI();
                m_bShowBlackBase = false;
                m_LabelMsgList_TweenAlpha[m_iShowIndex].Play(true);

                m_LabelMsgList[m_iShowIndex].GameObject.SetActive(true);

                m_iShowIndex += 1;
            }
            else
            {
                m_bWaitEndImage = true;

                m_fWaitTime = Time.time + 3.0f;

                m_BlackBase.GameObject.SetActive(false);

                //有附加結局
                if (m_EndDataNode.m_bGetBranch)
                {
                    m_BranchEndDataList.Clear();

                    List<EndDataNode> branchList =
                        Game.EndData.m_BranchEndDataList;

                    // A branch is kept only if every mission in its open condition list passes
                    // CheckMissionID, and an empty list keeps it. Example: with conditions [a, b]
                    // and a failing, bConditionCheck becomes false, the next pass breaks, and b is
                    // never checked.
                    for (int i = 0; i < branchList.Count; ++i)
                    {
                        bool bConditionCheck = true;

                        if (branchList[i].m_OpenConditionList.Count != 0)
                        {
                            for (int j = 0; j < branchList[i].m_OpenConditionList.Count; ++j)
                            {
                                if (!bConditionCheck)
                                {
                                    break;
                                }

                                bConditionCheck =
                                    PlayerStatus.m_Instance.CheckMissionID(
                                        branchList[i].m_OpenConditionList[j]);
                            }
                        }

                        if (bConditionCheck)
                        {
                            m_BranchEndDataList.Add(branchList[i]);
                        }
                    }

                    // After the image hold, Update compares m_iBranchIndex with this count to
                    // choose the next branch or the closing cover.
                    m_iMaxBranch = m_BranchEndDataList.Count;
                    m_iBranchIndex = 0;
                }
            }
        }

        /// <summary>
        /// Reveals the next label while any remain; after that, the m_bWordOut guard lets the
        /// ending part run only once per text. Example: if the last step ends at time t, the ending
        /// image shows at t, the labels play in reverse at t+2, and the cover plays in reverse at
        /// t+3.5.
        /// </summary>
        public void ShowMsgEnd()
        {
            if (m_iShowIndex < m_iMaxLine)
            {
                m_LabelMsgList_TweenAlpha[m_iShowIndex].Play(true);

                m_LabelMsgList[m_iShowIndex].GameObject.SetActive(true);

                m_iShowIndex += 1;
            }
            else
            {
                if (!m_bWordOut)
                {
                    m_bWordOut = true;

                    m_bWordOutCheck = true;
                    m_fWordOutWaitTime = Time.time + 2.0f;

                    //一般結局
                    if (!m_bShowBranch)
                    {
                        m_bShowEndWait = true;
                    }
                    //分支結局
                    else
                    {
                        m_bBranchBlackBaseOut = true;
                    }

                    m_fWaitTime = Time.time + 3.5f;

                    m_EndImage.GameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Walks every slot and reverses only labels that are currently active.
        /// </summary>
        private void WordOut()
        {
            for (int i = 0; i < m_LabelMsgList_TweenAlpha.Count; ++i)
            {
                if (m_LabelMsgList[i].GameObject.activeSelf)
                {
                    m_LabelMsgList_TweenAlpha[i].Play(false);
                }
            }
        }

        /// <summary>
        /// After the forward play it swaps in the next branch's image and text, hides those labels,
        /// reveals the first and advances m_iBranchIndex. Clearing m_bWordOut and setting
        /// m_bShowBranch lets ShowMsgEnd run its ending part again and route it to the branch
        /// cover. After the reverse play it arms the image hold, which then picks the next branch
        /// or the closing cover.
        /// </summary>
        public void BranchBlackBasePlayEnd()
        {
            if (m_bShowBlackBase)
            {
                EndWordDataNode endWordDataNode =
                    Game.EndWordData.GetEndWordDataNode(m_BranchEndDataList[m_iBranchIndex].m_iID);

                m_EndImage.Texture = ResourceManager.LoadEndTexture(
                    m_BranchEndDataList[m_iBranchIndex].m_strTextureName);

                if (m_BranchEndDataList[m_iBranchIndex].m_iID == (int)EndIndex.EndIndex_End19)
                {
                    AchievementManager.instance.UnlockAchievement(Achievement.A24);
                }
                else if (m_BranchEndDataList[m_iBranchIndex].m_iID == (int)EndIndex.EndIndex_End26)
                {
                    AchievementManager.instance.UnlockAchievement(Achievement.A25);
                }

                m_iMaxLine = endWordDataNode.m_strWordList.Count;

                for (int i = 0; i < m_iMaxLine; ++i)
                {
                    m_LabelMsgList[i].Text = endWordDataNode.m_strWordList[i];

                    m_LabelMsgList[i].GameObject.SetActive(false);
                }

                m_iShowIndex = 0;

                m_LabelMsgList[m_iShowIndex].GameObject.SetActive(true);
                m_LabelMsgList_TweenAlpha[m_iShowIndex].Play(true);

                m_iShowIndex += 1;
                m_iBranchIndex += 1;

                m_bShowBlackBase = false;
                m_bWordOut = false;
                m_bShowBranch = true;
            }
            else
            {
                m_bWaitEndImage = true;
                m_fWaitTime = Time.time + 3.0f;
            }
        }

        /// <summary>
        /// After the forward closing cover, End1 returns to the start screen and plays the cover in
        /// reverse over one second, while other endings open the save/load screen and show the
        /// explanation label. After that reverse play, the duration goes back to 4 seconds and the
        /// counters and step flags are reset before the group is hidden, so Show can start cleanly.
        /// </summary>
        public void EndBlackBasePlayEnd()
        {
            if (m_bShowBlackBase)
            {
                m_bShowBlackBase = false;

                if (m_EndDataNode.m_iID == (int)EndIndex.EndIndex_End1)
                {
                    Game.UI.Get<UIStart>().Show();

                    TweenAlpha tweenAlpha = m_EndBlackBase.GetComponent<TweenAlpha>();

                    tweenAlpha.duration = 1.0f;
                    tweenAlpha.Play(false);
                }
                else
                {
                    Game.UI.Get<UISaveLoad>().Show((int)SaveLoadMenu_State.SL_END);
                    m_LabelExplanation.GameObject.SetActive(true);
                    m_LabelExplanation.GetComponent<TweenAlpha>().ResetToBeginning();
                }

                m_EndImage.GameObject.SetActive(false);
            }
            else
            {
                m_EndBlackBase.GetComponent<TweenAlpha>().duration = 4.0f;

                m_EndBlackBase.GameObject.SetActive(false);
                m_iShowIndex = 0;
                m_iMaxLine = 0;
                m_iBranchIndex = 0;
                m_iMaxBranch = 0;

                m_bShowBlackBase = false;
                m_bShowEndWait = false;
                m_bShowBranch = false;
                m_bBranchBlackBaseOut = false;
                m_bWordOut = false;
                m_bWaitEndImage = false;

                m_Group.GameObject.SetActive(false);
            }
        }

        private void LabelExplanationOnClick(GameObject go)
        {
            m_LabelExplanation.GetComponent<TweenAlpha>().Play(true);
            m_EndBlackBase.GetComponent<TweenAlpha>().Play(false);
        }

        /// <summary>
        /// Each block polls a deadline set by a handler, and several can be armed at once;
        /// m_fWaitTime is shared by the cover waits and the image hold.
        /// </summary>
        private void Update()
        {
            if (m_bShowEndWait)
            {
                if (Time.time >= m_fWaitTime)
                {
                    m_bWordOut = false;
                    m_bShowEndWait = false;
                    m_BlackBase_TweenAlpha.Play(false);
                }
            }

            if (m_bBranchBlackBaseOut)
            {
                if (Time.time >= m_fWaitTime)
                {
                    m_bWordOut = false;
                    m_bBranchBlackBaseOut = false;
                    m_BranchBlackBase.GetComponent<TweenAlpha>().Play(false);
                }
            }

            if (m_bWordOutCheck)
            {
                if (Time.time >= m_fWordOutWaitTime)
                {
                    m_bWordOutCheck = false;
                    WordOut();
                }
            }

            // Once the hold ends, an ending with branches left plays the branch cover forward, and
            // otherwise the closing cover plays forward; m_bShowBlackBase is set so the matching
            // handler runs its forward half.
            if (m_bWaitEndImage)
            {
                if (Time.time >= m_fWaitTime)
                {
                    //有附加結局
                    if (m_EndDataNode.m_bGetBranch)
                    {
                        if (m_iBranchIndex < m_iMaxBranch)
                        {
                            m_BranchBlackBase.GameObject.SetActive(true);
                            m_BranchBlackBase.GetComponent<TweenAlpha>().Play(true);
                        }
                        else
                        {
                            m_BranchBlackBase.GameObject.SetActive(false);

                            m_EndBlackBase.GameObject.SetActive(true);
                            m_EndBlackBase.GetComponent<TweenAlpha>().Play(true);
                        }
                    }
                    else
                    {
                        m_EndBlackBase.GameObject.SetActive(true);
                        m_EndBlackBase.GetComponent<TweenAlpha>().Play(true);
                    }

                    m_bShowBlackBase = true;
                    m_bWaitEndImage = false;
                }
            }
        }
    }
}
