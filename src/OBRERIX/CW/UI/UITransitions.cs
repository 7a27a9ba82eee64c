/*
 * Plays full-screen transitions for a scene change, a map change, a battle start and a new round.
 * Each End method runs in phases that are told apart by m_iCount, and for rounds also by
 * m_bShowData and m_bOut. The first phase acts while the screen is covered, for example by
 * swapping the map background or setting the date label. The later phases slide or fade the cover
 * away and tell UIMap, UITalk or UIBattle to continue. The map, scene and round sequences share
 * m_iCount, so only one of them can run at a time without their phases mixing.
 */
using OBRERIX.CW.UI;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UITransitions:UILayer
    {
        //Control
        private Control m_Group;
            private Control m_TransitionsImage;
            private Control m_TransitionsRound;
                private Control m_TransitionsRoundImage;
                    private Control m_LabelDate;
            private Control m_TransitionsMap;
        //Data
        private TweenRotation m_DateImage_Rotation;
        
        private TweenPosition m_RoundImage_TweenPosition;

        private TweenPosition m_TweenPosition;
        /// <summary>
        /// Horizontal distance used by SetTransitionsImagePos. Start mode slides to x = -2670, and
        /// reset mode sets the tween's start at x = +2670.
        /// </summary>
        private float m_fStartFrom = 2670f;
        /// <summary>
        /// Reset target x. This class leaves it at 0, so a reset tween runs from x = 2670 to x = 0.
        /// </summary>
        private float m_fStartTo;
         /// <summary>
         /// Phase counter. It is 0 before an End method's first call and 1 until the second call
         /// returns it to 0.
         /// </summary>
         private int m_iCount;
        private int m_iChangeIndex;
        private int m_iAfterTalkID;
        /// <summary>
        /// TransitionsMoveEnd reads this. The map and round entry points do not set it.
        /// </summary>
        private int m_iChangeType; //0 = Map換背景  1 = 進戰鬥
        private int m_iBattleID;

        /// <summary>
        /// Marks that the round sequence has started sliding out after the date was shown.
        /// </summary>
        private bool m_bOut;
        /// <summary>
        /// Set by ShowTransitionsRound so that the first two round callbacks show the date before
        /// the slide-out phases.
        /// </summary>
        private bool m_bShowData;
        
        public UITransitions()
        {
            
        }

        protected override void Awake()
        {
            m_iCount = 0;
            base.Awake();
        }

        private void Start()
        {
            
        }

        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender.GetComponent<Control>();
                    break;
                case "TransitionsImage":
                    m_TransitionsImage = sender.GetComponent<Control>();
                    m_TweenPosition = m_TransitionsImage.GetComponent<TweenPosition>();
                    break;
                case "TransitionsRound":
                    m_TransitionsRound = sender.GetComponent<Control>();
                    break;
                case "DateImage":
                    m_DateImage_Rotation = sender.GetComponent<TweenRotation>();
                    break;
                case "LabelDate":
                    m_LabelDate = sender.GetComponent<Control>();
                    break;
                case "TransitionsRoundImage":
                    m_TransitionsRoundImage = sender.GetComponent<Control>();
                    m_RoundImage_TweenPosition = sender.GetComponent<TweenPosition>();
                    break;
                case "TransitionsMap":
                    m_TransitionsMap = sender.GetComponent<Control>();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Stores the background index and the follow-up talk id for TransitionsMoveEnd, then
        /// starts the cover image sliding.
        /// </summary>
        public void ShowTransitionsScene(int iIndex, int iAfterTalkID)  //外面轉場
        {
            m_iChangeType = 0;
            
            m_Group.GameObject.SetActive(true);
            m_TransitionsRound.GameObject.SetActive(false);
            m_TransitionsRoundImage.GameObject.SetActive(false);
            m_TransitionsImage.GameObject.SetActive(true);

            m_iChangeIndex = iIndex;
            m_iAfterTalkID = iAfterTalkID;
            m_TweenPosition.Play(true);
        }

        /// <summary>
        /// Hides the slide and round layers and fades the map cover in. The background swap waits
        /// for TransitionsMapEnd.
        /// </summary>
        public void ShowTransitionsMap(int iIndex)   //地圖轉場
        {
            m_iChangeIndex = iIndex;
            m_Group.GameObject.SetActive(true);
            
            m_TransitionsRound.GameObject.SetActive(false);
            m_TransitionsRoundImage.GameObject.SetActive(false);
            m_TransitionsImage.GameObject.SetActive(false);
            
            m_TransitionsMap.GameObject.SetActive(true);
            m_TransitionsMap.GetComponent<TweenAlpha>().Play(true);
        }

        /// <summary>
        /// The round is added to PlayerStatus at once, before any animation. The date label later
        /// reads the updated values.
        /// </summary>
        public void ShowTransitionsRound(int iAddDate)  //回合
        {
            m_Group.GameObject.SetActive(true);
            m_TransitionsImage.GameObject.SetActive(false);
            
            m_TransitionsRoundImage.GameObject.SetActive(true);
            
            PlayerStatus.m_Instance.AddRound(iAddDate);
            m_bShowData = true;
            
            m_RoundImage_TweenPosition.Play(true);
            
            m_iCount = 0;
        }

        /// <summary>
        /// Uses the same slide as a scene change. Type 1 makes TransitionsMoveEnd open the battle
        /// at the end instead of changing the background.
        /// </summary>
        public void ShowTransitionsBattle(int iBattleID)   //戰鬥
        {
            m_iChangeType = 1;
            m_iBattleID = iBattleID;
            
            m_Group.GameObject.SetActive(true);
            m_TransitionsImage.GameObject.SetActive(true);
            m_TweenPosition.Play(true);
        }
        
        #region Map動畫
        
        /// <summary>
        /// First call: swaps the map background with talk id 0, then plays the fade in reverse.
        /// Second call: clears the counter and hides the layers.
        /// </summary>
        public void TransitionsMapEnd()
        {
            if (m_iCount == 0)
            {
                Game.UI.Get<UIMap>().ChangeBackground(m_iChangeIndex, 0);
                m_TransitionsMap.GetComponent<TweenAlpha>().Play(false);
                m_iCount++;
            }
            else
            {
                m_iCount = 0;
                m_TransitionsMap.GameObject.SetActive(false);
                m_Group.GameObject.SetActive(false);
            }            
        }
        
        #endregion
                
        #region Scene動畫

        /// <summary>
        /// First call: for a scene change, swaps the background with the stored talk id, and in
        /// both types keeps sliding the image from where it is to x = -2670. Second call: rewinds
        /// the image to start at x = 2670, hides it, then runs the follow-up.
        /// </summary>
        public void TransitionsMoveEnd()
        {
            if (m_iCount == 0)
            {
                if (m_iChangeType == 0)
                {
                    Game.UI.Get<UIMap>().ChangeBackground(m_iChangeIndex,m_iAfterTalkID);
                }

                SetTransitionsImagePos(m_TweenPosition, true);
                
                m_iCount++;
            }
            else
            {
                SetTransitionsImagePos(m_TweenPosition, false);
                
                m_TransitionsImage.GameObject.SetActive(false);
                m_Group.GameObject.SetActive(false);
                m_iCount = 0;

                // Cleared here so a later battle transition does not set the talk delay again.
                if (m_iAfterTalkID != 0)
                {
                    m_iAfterTalkID = 0;
                    Game.UI.Get<UITalk>().SetDelayClickTime();  //轉場等話要延遲
                }

                if (m_iChangeType == 1)
                {
                    Game.UI.Get<UIBattle>().Show(m_iBattleID);
                    m_iBattleID = 0;
                }          
            }            
        }
        
        #endregion    
        
        #region Round動畫
        
        /// <summary>
        /// Builds the date text from the month, ten-day and day values in PlayerStatus. Each part
        /// is a word lookup at an offset in table 5. For example, m_iTenDay 2 and m_iDay 4 give
        /// entries 87 and 95 for the ten-day part and entry 89 for the day.
        /// </summary>
        private void SetDate()
        {
            string _strMonth = Game.StringData.GetWord(5, 85 + PlayerStatus.m_Instance.m_iMonth)
                               +  Game.StringData.GetWord(5, 1);
            string _strTenDay = string.Empty;
            string _strDay = string.Empty;

            if (PlayerStatus.m_Instance.m_iTenDay == 1)
            {
                if (PlayerStatus.m_Instance.m_iDay == 0)
                {
                    _strDay = Game.StringData.GetWord(5, 105);
                }
                else
                {
                    _strTenDay =  Game.StringData.GetWord(5, 95);
                    _strDay = Game.StringData.GetWord(5, 85
                                                    + PlayerStatus.m_Instance.m_iDay);
                }
            }
            else if (PlayerStatus.m_Instance.m_iTenDay == 2 
                     || PlayerStatus.m_Instance.m_iTenDay == 3)
            {
                _strTenDay =  Game.StringData.GetWord(5, 85
                                                 + PlayerStatus.m_Instance.m_iTenDay);
                _strTenDay = _strTenDay + Game.StringData.GetWord(5, 95);
                if (PlayerStatus.m_Instance.m_iDay != 0)
                {
                    _strDay = Game.StringData.GetWord(5, 85
                                                    + PlayerStatus.m_Instance.m_iDay);
                }

            }
            else
            {
                // Any m_iTenDay other than 1, 2 or 3 uses a single day entry at 95 plus the day.
                _strDay = Game.StringData.GetWord(5, 95 
                                                                + PlayerStatus.m_Instance.m_iDay);
            }

            m_LabelDate.Text = _strMonth + _strTenDay + _strDay;
            m_TransitionsRound.GameObject.SetActive(true);
        }

        /// <summary>
        /// Replays the round image slide forward from its current settings.
        /// </summary>
        public void LabelEnd()
        {
            m_RoundImage_TweenPosition.Play(true);
        }
        
        /// <summary>
        /// Runs as four calls in order. The first sets the date and slides the image out. The
        /// second resets the image and animates the date. The third, with m_bShowData cleared,
        /// hides the date panel, passes its text to UIMap and slides again. The fourth resets,
        /// hides the layers and starts the round in UIMap.
        /// </summary>
        public void TransitionsRoundMoveEnd()
        {
            if (m_bShowData)
            {
                if (m_iCount == 0)
                {
                    m_iCount++;
                
                    SetDate();
                    SetTransitionsImagePos(m_RoundImage_TweenPosition,true);
                    // Runs right after the date text is set, while the label still shows the new
                    // date.
                    PlayerStatus.m_Instance.CheckRoundToNpcStatus();
                }
                else
                {
                    SetTransitionsImagePos(m_RoundImage_TweenPosition,false);
                    m_LabelDate.GetComponent<TweenAlpha>().Play(true); 
                    AudioSourceController.Singleton.PlayUISource("Sys23");
                    m_DateImage_Rotation.Play(true);

                    m_bOut = false;
                    m_bShowData = false;
                    m_iCount = 0;
                }
                
            }       
            else if(!m_bOut)
            {
                // Rewinds the date fade and rotation so the next round plays them from the start.
                m_LabelDate.GetComponent<TweenAlpha>().ResetToBeginning();
                m_DateImage_Rotation.ResetToBeginning();
                
                m_TransitionsRound.GameObject.SetActive(false);
                Game.UI.Get<UIMap>().ChangeRound(m_LabelDate.Text,false);
                
                m_bOut = true;
                SetTransitionsImagePos(m_RoundImage_TweenPosition,true);
            }
            else
            {
                m_bOut = false;
                SetTransitionsImagePos(m_RoundImage_TweenPosition,false);
                
                m_TransitionsRoundImage.GameObject.SetActive(false);
                m_Group.GameObject.SetActive(false);
                
                Game.UI.Get<UIMap>().RoundStart();
            }
        }
                
        #endregion
		
        /// <summary>
        /// Start mode slides from the current position to x = -2670 on the same y and z. For
        /// example, (0, 50, 0) goes to (-2670, 50, 0). Reset mode sets the path from x = 2670 to
        /// m_fStartTo and rewinds without playing, so the next Play(true) slides in from the right.
        /// </summary>
        private void SetTransitionsImagePos(TweenPosition _TweenPosition, bool bStart)
        {
            Vector3 pos = _TweenPosition.gameObject.transform.localPosition;
            if (bStart)
            {
                _TweenPosition.from = pos;
                _TweenPosition.to = new Vector3(-m_fStartFrom, pos.y, pos.z);
                _TweenPosition.ResetToBeginning();
                _TweenPosition.Play(true);
            }
            else
            {
                _TweenPosition.from = new Vector3(m_fStartFrom, pos.y, pos.z);
                _TweenPosition.to = new Vector3(m_fStartTo, pos.y, pos.z);
                _TweenPosition.ResetToBeginning();
            }
        }
        
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
            }            
        }
    }
}
