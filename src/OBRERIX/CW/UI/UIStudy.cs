/*
 * Builds the book study screen: it lists carried items of kind 6 as books, shows each book's study
 * progress as icons, and lets the player study the selected one for rewards. Awake creates
 * placeholder slots for six rows with four icons each, and AssignControl fills those slots by the
 * indices stored on each control. Show resets the selection and calls SetBookIndex, then
 * SetBookData, then SetRowBookData; scrolling refills rows through OnInitScrollBook.
 * m_BackpackIndexList maps each display line to a position in the carry list, and m_iSelectIndex
 * is a display line index. Releasing the study button adds study time, may grant rewards, closes
 * the screen and opens a talk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// 翻書介面
    /// </summary>
    public class UIStudy : UILayer
    {
        /// <summary>
        /// 群組
        /// </summary>
        private Control m_Group;
        /// <summary>
        /// 關閉按鈕
        /// </summary>
        private Control m_BtnClose;
        /// <summary>
        /// 研究按鈕
        /// </summary>
        private Control m_BtnStudy;
        /// <summary>
        /// 研究按鈕文字
        /// </summary>
        private UILabel m_LabelStudy;
        /// <summary>
        /// 增加按鈕文字
        /// </summary>
        private Control m_LabelAdd;
        /// <summary>
        /// 書本捲軸控制條
        /// </summary>
        private Control m_BookScrollBar;
        /// <summary>
        /// 書本捲軸UI
        /// </summary>
        private Control m_BookScrollView;
        /// <summary>
        /// 書本捲動物件
        /// </summary>
        private Control m_BookWrapContent;
        /// <summary>
        /// 捲軸行UI圖片List
        /// </summary>
        private List<UISprite> m_BookRowBtnList;
        /// <summary>
        /// 捲軸行Label控制項List
        /// </summary>
        private List<Control> m_LabelBookNameList;
        /// <summary>
        /// 學習圖示匡
        /// </summary>
        List<StudyIconNode> m_StudyBookList;
        /// <summary>
        /// 背包索引List
        /// </summary>
        private List<int> m_BackpackIndexList;
        /// <summary>
        /// 選取索引
        /// </summary>
        private int m_iSelectIndex = 0;
        /// <summary>
        /// 捲動行數
        /// </summary>
        private int m_iLineCount = 0;

        protected override void Awake()
        {
            // These lists are filled with null placeholders because AssignControl writes into them
            // with the indexer. A List indexer throws if the slot does not exist yet, so the
            // placeholders must come first.
            m_BookRowBtnList = new List<UISprite>();
            m_LabelBookNameList = new List<Control>();
            m_StudyBookList = new List<StudyIconNode>();
            m_BackpackIndexList = new List<int>();

            // Six row slots are created, each with four study icon slots. Each node's m_iIndex is
            // its row slot, and SetRowBookData uses it to find the icon node for a row's
            // LabelIndex.
            for (int i = 0; i < 6; i++)
            {
                m_BookRowBtnList.Add(null);
                m_LabelBookNameList.Add(null);
                StudyIconNode iconNode = new StudyIconNode();
                iconNode.m_iIndex = i;
                for (int j = 0; j < 4; j++)
                {
                    iconNode.m_StudyIconList.Add(null);
                }
                m_StudyBookList.Add(iconNode);
            }

            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Controls are matched by object name. Rows and labels are stored by the index held on
        /// their BackpackData or LabelIndex, and study icons by row index and icon index. These
        /// indices must stay within the six rows and four icons that Awake created, or the indexer
        /// throws.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "BtnClose":
                    m_BtnClose = sender;
                    m_BtnClose.OnClick += BtnCloseOnClick;
                    break;
                case "BtnStudy":
                    m_BtnStudy = sender;
                    m_BtnStudy.OnPress += BtnStudyOnPress;
                    break;
                case "LabelStudy":
                    m_LabelStudy = sender.GetComponent<UILabel>();
                    break;
                case "LabelAdd":
                    m_LabelAdd = sender;
                    break;
                case "BookScrollBar":
                    m_BookScrollBar = sender;
                    break;
                case "BookScrollView":
                    m_BookScrollView = sender;
                    break;
                case "BookWrapContent":
                    m_BookWrapContent = sender;
                    // The wrap content invokes OnInitScrollBook whenever it repositions a row
                    // while scrolling, so recycled rows receive the data for their new line.
                    m_BookWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollBook;
                    break;
                case "BookRowBtn":
                    Control control = sender;
                    control.OnClick += BookRowBtnOnClick;
                    m_BookRowBtnList[control.GetComponent<BackpackData>().m_iIndex] = control.GetComponent<UISprite>();
                    break;
                case "LabelBookName":
                    control = sender;
                    m_LabelBookNameList[control.GetComponent<LabelIndex>().m_iIndex] = control;
                    break;
                case "StudyIcon":
                    control = sender;
                    BackpackData backpackData = control.GetComponent<BackpackData>();                    
                    m_StudyBookList[backpackData.m_iRowIndex].m_StudyIconList[backpackData.m_iIndex] = control;
                    break;
            }

        }

        /// <summary>
        /// 顯示
        /// </summary>
        public void Show()
        {
            m_Group.GameObject.SetActive(true);
            // Selection returns to the first line, and the description is cleared before the list
            // is rebuilt.
            m_iSelectIndex = 0;
            m_LabelAdd.Text = System.String.Empty;
            SetBookIndex();
        }

        /// <summary>
        /// 設定書本索引
        /// </summary>
        public void SetBookIndex()
        {
            // The list holds carry list positions of kind 6 items only: unfinished books first,
            // then books whose study time has reached the maximum, each group in carry order. For
            // example, carry list [full book, potion, partial book] gives [2, 0].
            m_BackpackIndexList.Clear();
            List<int> studyList = new List<int>();
            List<int> nostudyList = new List<int>();
            for (int i = 0; i < PlayerStatus.m_Instance.m_CarryItemList.Count; i++)
            {
                CarryItemNode carryItemNode = PlayerStatus.m_Instance.m_CarryItemList[i];

                ItemDataNode itemDataNode = Game.ItemData.GetItemDataNode(carryItemNode.m_iID);

                int iKind = itemDataNode.m_iKind;
                if (iKind != 6)
                {
                    continue;
                }

                StudyDataNode studyDataNode = PlayerStatus.m_Instance.GetStudyDataNode(carryItemNode.m_iID);
                if (studyDataNode.m_iStudyTime == studyDataNode.m_iMaxTime)
                {
                    studyList.Add(i);
                }
                else
                {
                    nostudyList.Add(i);
                }
            }

            for (int i = 0; i < nostudyList.Count; i++)
            {
                m_BackpackIndexList.Add(nostudyList[i]);
            }

            for (int i = 0; i < studyList.Count; i++)
            {
                m_BackpackIndexList.Add(studyList[i]);
            }
            SetBookData();
        }

        /// <summary>
        /// 設定書本資料
        /// </summary>
        private void SetBookData()
        {
            // The scroll bar, the clip offset and the scroll view's position are reset on every
            // rebuild, so the list always starts at the top.
            m_iLineCount = m_BackpackIndexList.Count;
            m_BookScrollBar.GetComponent<UISlider>().value = 0f;
            m_BookScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_BookScrollView.GameObject.transform.localPosition = new Vector3(-15f, 59f, 0f);
            // Five or fewer lines fit without scrolling, so dragging is turned off and label slots
            // past the count are hidden. For example, 3 books show labels 0 to 2 and hide labels 3
            // to 5.
            if (m_iLineCount <= 5)
            {
                for (int i = 0; i < m_LabelBookNameList.Count; i++)
                {
                    m_BookRowBtnList[i].GetComponent<UIDragScrollView>().enabled = false;
                    if (i >= m_iLineCount)
                    {
                        m_LabelBookNameList[i].GameObject.SetActive(false);
                    }
                    else
                    {
                        m_LabelBookNameList[i].GameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // With more than five lines, all six row slots stay visible and draggable, and
                // scrolling recycles them.
                for (int i = 0; i < m_LabelBookNameList.Count; i++)
                {
                    m_LabelBookNameList[i].GameObject.SetActive(true);
                    m_BookRowBtnList[i].GetComponent<UIDragScrollView>().enabled = true;
                }
            }
            // Wrap content real indices run from 0 downward, so a minimum of -(count - 1) allows
            // exactly count lines. For example, 8 books give -7, which covers real indices 0 to
            // -7.
            m_BookWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);
            if (m_iLineCount <= 5)
            {
                m_BookWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_BookScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_BookWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_BookScrollBar.GameObject.SetActive(true);
            }
            // The grid is enabled before the bounds resize, so the rows are laid out before the
            // scroll bounds are recomputed.
            m_BookWrapContent.GetComponent<UIGrid>().enabled = true;
            m_BookWrapContent.GetComponent<UIScrollWrapBounds>().Resize();
            
            // Each row slot is filled with the line of the same number. With exactly five lines
            // the sixth slot is skipped. Other slots past the count return early in SetRowBookData
            // because iLineIndex >= m_iLineCount.
            for (int i = 0; i < m_LabelBookNameList.Count; i++)
            {
                if (m_iLineCount== 5 && i == 5)
                {
                    break;
                }
                SetRowBookData(m_LabelBookNameList[i].GameObject, i);                
            }
        }

        /// <summary>
        /// 初始化捲軸文字
        /// </summary>
        /// <param name="go"></param>
        /// <param name="wrapIndex"></param>
        /// <param name="realIndex"></param>
        void OnInitScrollBook(GameObject go, int wrapIndex, int realIndex)
        {
            int iIndex = -realIndex + 1;
            SetRowBookData(go, iIndex - 1);
        }

        /// <summary>
        /// 設定行資料
        /// </summary>
        /// <param name="go"></param>
        /// <param name="iLineIndex"></param>
        private void SetRowBookData(GameObject go, int iLineIndex)
        {
            // With no books nothing is shown, and the Study button is turned off.
            if (m_BackpackIndexList.Count == 0)
            {
                m_BtnStudy.GetComponent<BoxCollider>().enabled = false;
                return;
            }

            // Rows past the last line are left unchanged.
            if (iLineIndex >= m_iLineCount)
            {
                return;
            }

            // iIndex is the physical row slot (0 to 5), while iLineIndex is the data line. These
            // differ once scrolling has recycled rows, so the icon node is looked up by slot.
            int iIndex = go.GetComponent<LabelIndex>().m_iIndex;
            StudyIconNode studyIconNode = null;
            for (int i = 0; i < m_StudyBookList.Count; i++)
            {
                if (m_StudyBookList[i].m_iIndex != iIndex)
                {
                    continue;
                }
                studyIconNode = m_StudyBookList[i];
                break;
            }
            CarryItemNode carryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[iLineIndex]];
            ItemDataNode itemDataNode = Game.ItemData.GetItemDataNode(carryItemNode.m_iID);
            m_LabelBookNameList[iIndex].Text = itemDataNode.m_strName;
            // The data line is stored on the row button, so BookRowBtnOnClick knows which line was
            // clicked even after the row has been recycled.
            m_BookRowBtnList[iIndex].GetComponent<BackpackData>().m_iBackpackIndex = iLineIndex;

            // The highlight follows the data line, not the slot. The selected line is drawn fully
            // opaque and also refreshes the study button and the description, while other rows get
            // alpha 0.01 and are nearly invisible.
            if (m_iSelectIndex == iLineIndex)
            {
                m_BookRowBtnList[iIndex].color = Color.white;
                SetBtnStudyStatus(carryItemNode.m_iID);
                m_LabelAdd.Text = itemDataNode.m_strInstructions;
            }
            else
            {
                m_BookRowBtnList[iIndex].color = new Color(1f, 1f, 1f, 0.01f);
            }

            StudyDataNode studyDataNode = PlayerStatus.m_Instance.GetStudyDataNode(carryItemNode.m_iID);
            if (studyDataNode != null)
            {
                // Only the first m_iMaxTime icons are shown, and those below m_iStudyTime use the
                // studied sprite. For example, max 3 and time 1 give icon 0 UIStudyImage2, icons 1
                // and 2 UIStudyImage1, and icon 3 hidden.
                for (int i = 0; i < studyIconNode.m_StudyIconList.Count; i++)
                {
                    if (i < studyDataNode.m_iMaxTime)
                    {
                        studyIconNode.m_StudyIconList[i].GameObject.SetActive(true);
                        if (i < studyDataNode.m_iStudyTime)
                        {
                            studyIconNode.m_StudyIconList[i].SpriteName = "UIStudyImage2";
                        }
                        else
                        {
                            studyIconNode.m_StudyIconList[i].SpriteName = "UIStudyImage1";
                        }
                    }
                    else
                    {
                        studyIconNode.m_StudyIconList[i].GameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// 設定研究按鈕狀態
        /// </summary>
        /// <param name="iID"></param>
        private void SetBtnStudyStatus(int iID)
        {
            StudyDataNode studyDataNode = PlayerStatus.m_Instance.GetStudyDataNode(iID);
            // A fully studied book turns off the button's collider so it cannot be pressed, and
            // greys out the sprite and label. Otherwise the normal look is restored and pressing
            // is allowed.
            if (studyDataNode.m_iMaxTime == studyDataNode.m_iStudyTime)
            {
                m_BtnStudy.GetComponent<BoxCollider>().enabled = false;
                m_BtnStudy.SpriteName = "UIStudyBtn6"; 
                m_LabelStudy.color = new Color(0.41f, 0.41f, 0.41f, 1f);
                m_LabelStudy.effectColor = new Color(0.18f, 0.18f, 0.18f, 1f);
            }
            else
            {
                m_BtnStudy.GetComponent<BoxCollider>().enabled = true;
                m_BtnStudy.SpriteName = "UIStudyBtn4";
                m_LabelStudy.color = new Color(0.96f, 0.94f, 0.86f, 1f);
                m_LabelStudy.effectColor = new Color(0.24f, 0.18f, 0.14f, 1f);
            }

        }

        /// <summary>
        /// 捲軸按鈕按下後接口
        /// </summary>
        /// <param name="go">按下按鈕</param>
        void BookRowBtnOnClick(GameObject go)
        {
            // m_iBackpackIndex is the display line written by SetRowBookData, and it becomes the
            // new selection used by the study button.
            BackpackData clickBtnBackpackData = go.GetComponent<BackpackData>();
            int iSelectIndex = clickBtnBackpackData.m_iBackpackIndex;
            m_iSelectIndex = iSelectIndex;
            CarryItemNode carryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[iSelectIndex]];
            ItemDataNode itemDataNode = Game.ItemData.GetItemDataNode(carryItemNode.m_iID);
            m_LabelAdd.Text = itemDataNode.m_strInstructions;
            SetBtnStudyStatus(carryItemNode.m_iID);

            // Rows are compared by their physical slot index, so only the clicked slot is
            // highlighted and every other slot is dimmed.
            for (int i = 0; i < m_BookRowBtnList.Count; i++)
            {
                if (m_BookRowBtnList[i].GetComponent<BackpackData>().m_iIndex == clickBtnBackpackData.m_iIndex)
                {
                    m_BookRowBtnList[i].color = Color.white;
                }
                else
                {
                    m_BookRowBtnList[i].color = new Color(1f, 1f, 1f, 0.01f);
                }
            }
        }

        /// <summary>
        /// 關閉按鈕按下後接口
        /// </summary>
        /// <param name="go"></param>
        private void BtnCloseOnClick(GameObject go)
        {
            // Hides this screen and calls the map's InOutEffect with false and 0.
            m_Group.GameObject.SetActive(false);
            Game.UI.Get<UIMap>().InOutEffect(false, 0);
        }

        /// <summary>
        /// 研究按鈕按下後接口
        /// </summary>
        /// <param name="go"></param>
        /// <param name="bState"></param>
        private void BtnStudyOnPress(GameObject go, bool bState)
        {
            // Pressing down only changes the button's look. The study itself happens on release,
            // which also restores the normal look.
            if (bState)
            {
                m_BtnStudy.SpriteName = "UIStudyBtn5";
                m_LabelStudy.color = new Color(0.07f, 0.07f, 0.07f, 1f);
                m_LabelStudy.effectColor = Color.white;
            }
            else
            {
                m_BtnStudy.SpriteName = "UIStudyBtn4";
                m_LabelStudy.color = new Color(0.96f, 0.94f, 0.86f, 1f);
                m_LabelStudy.effectColor = new Color(0.24f, 0.18f, 0.14f, 1f);

                // The selected line is resolved through m_BackpackIndexList to the carried item,
                // and study time is added for that item's ID before the read type is checked.
                CarryItemNode carryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[m_iSelectIndex]];
                PlayerStatus.m_Instance.AddBookStudyTime(carryItemNode.m_iID);

                BookNode bookNode = Game.ReadingData.GetBookNode(carryItemNode.m_iID);
                // Read type 0 grants the reward on every study. Any other type grants it only when
                // this study brings the count up to the maximum.
                if (bookNode.m_iReadType == 0)
                {
                    SetReward(bookNode.m_iRewardID);
                }
                else
                {
                    StudyDataNode studyDataNode = PlayerStatus.m_Instance.GetStudyDataNode(carryItemNode.m_iID);
                    if (studyDataNode.m_iMaxTime == studyDataNode.m_iStudyTime)
                    {
                        SetReward(bookNode.m_iRewardID);
                    }
                }

                // Sets the player's m_bRead flag, hides this screen and opens the talk screen with
                // 40013.
                PlayerStatus.m_Instance.m_bRead = true;
                m_Group.GameObject.SetActive(false);
                Game.UI.Get<UITalk>().Show(40013);
            }
        }

        /// <summary>
        /// 設置獎勵
        /// </summary>
        /// <param name="iReward"></param>
        private void SetReward(int iReward)
        {
            // An unknown reward ID returns before anything is added or shown.
            RewardDataNode TheReward = Game.RewardData.GetReward(iReward);
            if (TheReward == null)
            {
                return;
            }

            // Talent 16 is checked once. If the player has it, its m_fValue1 is subtracted from
            // reward types 3 through 7.
            bool bExam = PlayerStatus.m_Instance.CheckTalent(16);
            TalentDataNode talent = Game.TalentData.GetTalentDataNode(16);

            UIMap uIMap = Game.UI.Get<UIMap>();
            for (int i = 0; i < TheReward.m_RewardTypeList.Count; i++)
            {
                int type = TheReward.m_RewardTypeList[i].m_iType;
                float value = TheReward.m_RewardTypeList[i].m_fValue;

                if (type == 3
                    || type == 4
                    || type == 5
                    || type == 6
                    || type == 7)
                {
                    if (bExam)
                    {
                        value -= talent.m_fValue1;
                    }
                }

                // Every value is clamped at zero, whether or not the talent reduced it. For
                // example, 5 with a talent value of 2 gives 3, and 5 with 7 gives 0.
                if (value < 0)
                {
                    value = 0;
                }

                // Each reward entry is queued on the map, and after the loop ShowObtainUI displays
                // them together.
                uIMap.AddRewardTitle(type, value);
            }

            uIMap.ShowObtainUI();
        }

        void Update()
        {
            // Escape closes the screen only while the group is active, using the same path as the
            // close button.
            if (Input.GetKeyDown(UnityEngine.KeyCode.Escape) && m_Group.GameObject.activeSelf)
            {
                BtnCloseOnClick(m_BtnClose.GameObject);
            }
        }
    }
}
