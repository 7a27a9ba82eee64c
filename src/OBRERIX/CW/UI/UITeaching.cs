/*
 * Runs a step-by-step tutorial overlay. Show either loads a teaching group and renders its first
 * step, or only reveals the second panel with its read button. Each step fills up to six image
 * slots and four label slots from the step data and hides the slots it does not use. Clicking the
 * background moves to the next step. After the last step the overlay hides, and if any step named
 * another UI, that UI's TeachingClose is called. The slot lists are sized in Awake, and
 * AssignControl fills them by index.
 */
using System;
using System.Collections.Generic;
using OBRERIX.CW.UI;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UITeaching:UILayer
    {
         //Control
        private Control m_Group;
            private Control m_TeachingBackground;
            /// <summary>
            /// The three image lists share slot indices 0–5, which come from the ImageIndex
            /// component on each TeachingImage object, so the same index finds the control, its
            /// widget and its transform.
            /// </summary>
            private List<Control> m_TeachingImageList;
            private List<UIWidget> m_ImageUIWidgetList;
            private List<Transform> m_ImageTransformList;
            /// <summary>
            /// The two label lists share slot indices 0–3, which come from the LabelIndex component
            /// on each LabelTeaching object.
            /// </summary>
            private List<UILabel> m_LabelTeachingList;
            private List<Transform> m_LabelTransformList;
            private Control m_Teaching2Group;
                private Control m_BtnRead;
                    private UILabel m_LabelRead;
        //Data
        private TeachingGroupNode m_TeachingGroupNode;
        /// <summary>
        /// Position in m_TeachingGroupNode.m_TeachingDataList. Show resets it to 0 and each
        /// background click advances it.
        /// </summary>
        private int m_iStepIndex;
        /// <summary>
        /// Set by the first step whose call UI name is not "0". While it is set, later steps cannot
        /// replace m_strCallUIName, so the close notification goes to the first UI named.
        /// </summary>
        private bool m_bCallUI;
        private string m_strCallUIName;

        public UITeaching()
        {
            
        }

        protected override void Awake()
        {
            m_TeachingImageList = new List<Control>();
            m_ImageUIWidgetList = new List<UIWidget>();
            m_LabelTeachingList = new List<UILabel>();
            m_LabelTransformList = new List<Transform>();
            m_ImageTransformList = new List<Transform>();
            
            // Pre-filling with nulls lets AssignControl write by slot index in any order. An image
            // index of 6 or more, or a label index of 4 or more, throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < 6; i++)
            {
                m_TeachingImageList.Add(null);
                m_ImageUIWidgetList.Add(null);
                m_ImageTransformList.Add(null);
            }

            for (int i = 0; i < 4; i++)
            {
                m_LabelTeachingList.Add(null);
                m_LabelTransformList.Add(null);
            }
            
            base.Awake();
        }

        private void Start()
        {
        }

        /// <summary>
        /// Matches each child by its name. Several objects can share the name TeachingImage or
        /// LabelTeaching, so their slot comes from the index component on each one, and a repeated
        /// index overwrites the earlier object. Names not listed here are ignored.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender.GetComponent<Control>();
                    break;
                case "TeachingBackground":
                    m_TeachingBackground = sender.GetComponent<Control>();
                    m_TeachingBackground.OnClick += TeachingBackgroundOnClick;
                    break;
                case "TeachingImage":
                    Control _Teaching = sender.GetComponent<Control>();
                    int index = _Teaching.GetComponent<ImageIndex>().m_iIndex;
                    m_ImageTransformList[index] = sender;
                    m_TeachingImageList[index] = _Teaching;
                    m_ImageUIWidgetList[index] = _Teaching.GetComponent<UIWidget>();
                    break;
                case "LabelTeaching":
                    Control _LabelTeaching = sender.GetComponent<Control>();
                    int _iLabelIndex = _LabelTeaching.GetComponent<LabelIndex>().m_iIndex;
                    m_LabelTeachingList[_iLabelIndex] = _LabelTeaching.GetComponent<UILabel>();
                    m_LabelTransformList[_iLabelIndex] = sender;
                    break;
                case "Teaching2Group":
                    m_Teaching2Group = sender.GetComponent<Control>();
                    break;
                case "BtnRead":
                    m_BtnRead = sender.GetComponent<Control>();
                    m_BtnRead.OnPress+=BtnReadOnPress;
                    break;
                case "LabelRead":
                    m_LabelRead = sender.GetComponent<UILabel>();
                    break;
                default: break;
            }
        }
        
        /// <summary>
        /// iType 0 restarts the group with id iID at step 0 and renders it. Any other value only
        /// activates m_Teaching2Group and leaves the step state as it was. m_Group is shown in both
        /// cases.
        /// </summary>
        public void Show(int iID, int iType)
        {
            if (iType == 0)
            {
                m_iStepIndex = 0;
                m_TeachingGroupNode = Game.TeachingData.GetTeachingGroupNode(iID);
                SetTeachingImage();
            }
            else
            {
                m_Teaching2Group.GameObject.SetActive(true);
            }
            m_Group.GameObject.SetActive(true);
        }

        private void SetTeachingImage()
        {
            // Index 0 is read without a count check, so a group with no steps throws here.
            var _TeachingDataNode =  m_TeachingGroupNode.m_TeachingDataList[m_iStepIndex];
            m_TeachingBackground.Texture = ResourceManager.LoadTeachingTexture(_TeachingDataNode.m_strBackgroundName);


            // Loops over the slots, not the data, so image entries beyond six are never shown. For
            // example, a step with 2 images shows slots 0–1 and hides slots 2–5.
            for (int i = 0; i < m_TeachingImageList.Count; i++)
            {
                if (i < _TeachingDataNode.m_TeachingImageNodeList.Count)
                {
                    m_TeachingImageList[i].GameObject.SetActive(true);
                    m_TeachingImageList[i].SpriteName = _TeachingDataNode.m_TeachingImageNodeList[i].m_strImageName;
                    m_ImageTransformList[i].localPosition = _TeachingDataNode.m_TeachingImageNodeList[i].m_ImagePos;
                    m_ImageTransformList[i].localEulerAngles = _TeachingDataNode.m_TeachingImageNodeList[i].m_ImageRot;
                    // Resizes the widget to the sprite that was just assigned, so each image keeps
                    // its native size.
                    m_ImageUIWidgetList[i].MakePixelPerfect();
                }
                else
                {
                    m_TeachingImageList[i].GameObject.SetActive(false);
                }
            }

            for (int i = 0; i < m_LabelTeachingList.Count; i++)
            {
                if (i < _TeachingDataNode.m_TeachingMsgNodeList.Count)
                {
                    m_LabelTeachingList[i].gameObject.SetActive(true);
                    m_LabelTeachingList[i].text = _TeachingDataNode.m_TeachingMsgNodeList[i].m_strMsg;
                    // The size components are truncated to whole pixels. For example, 120.8
                    // becomes 120.
                    m_LabelTeachingList[i].width = (int)_TeachingDataNode.m_TeachingMsgNodeList[i].m_MsgSize.x;
                    m_LabelTeachingList[i].height = (int)_TeachingDataNode.m_TeachingMsgNodeList[i].m_MsgSize.y;
                    m_LabelTransformList[i].localPosition = _TeachingDataNode.m_TeachingMsgNodeList[i].m_MsgPos;
                }
                else
                {
                    m_LabelTeachingList[i].gameObject.SetActive(false);
                }
            }

            // A call UI name of "0" means this step calls no other UI.
            if (!_TeachingDataNode.m_CallUIName.Equals("0"))
            {
                //還不是呼叫中
                if (!m_bCallUI)
                {
                    m_strCallUIName = _TeachingDataNode.m_CallUIName;
                    m_bCallUI = true;
                }

                // UIBattle is told the current step index on every step that names it, not only on
                // the first one.
                if (_TeachingDataNode.m_CallUIName.Equals("UIBattle"))
                {
                    //呼叫UIBattle 並告知第幾個Step
                    Game.UI.Get<UIBattle>().TeachingStepCall(m_iStepIndex);
                }
            }
            
            
            // The last click hides the background, so each render has to switch it back on.
            m_TeachingBackground.GameObject.SetActive(true);
        }
        
        private void TeachingBackgroundOnClick(GameObject go)
        {
            m_iStepIndex++;
            // With 3 steps, the clicks from step 0 and step 1 render steps 1 and 2. The third
            // click raises the index to 3 and takes the closing branch.
            if (m_iStepIndex < m_TeachingGroupNode.m_TeachingDataList.Count)
            {
                SetTeachingImage();
            }
            else
            {
                m_TeachingBackground.GameObject.SetActive(false);
                m_Group.GameObject.SetActive(false);

                // Only the three names checked here get a TeachingClose call. The flag is cleared
                // in every case, so the next group can record a new name.
                if (m_bCallUI)
                {
                    if (m_strCallUIName.Equals("UIBattle"))
                    {
                        Game.UI.Get<UIBattle>().TeachingClose();
                    }
                    else if (m_strCallUIName.Equals("UIStatus"))
                    {
                        Game.UI.Get<UIStatus>().TeachingClose();
                    }
                    else if (m_strCallUIName.Equals("UIWuxia"))
                    {
                        Game.UI.Get<UIWuxia>().TeachingClose();   
                    }
                    
                    m_bCallUI = false;
                }
                
            }
            
        }

        /// <summary>
        /// bState true is the press-down. It swaps the button sprite and label colours. The release
        /// plays a UI sound, restores the normal look and hides both panels.
        /// </summary>
        private void BtnReadOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnRead.SpriteName = "UITeaching2Btn2";
                m_LabelRead.color = new Color(18f / 255, 18f / 255, 18f / 255);
                m_LabelRead.effectColor = Color.white;
            }
            else
            {
                AudioSourceController.Singleton.PlayUISource("Sys06");
                m_BtnRead.SpriteName = "UITeaching2Btn1";
                m_LabelRead.color = new Color(245f/255, 240f/255, 219f/255);
                m_LabelRead.effectColor = new Color(60f/255, 45f/255, 36f/255);
                m_Teaching2Group.GameObject.SetActive(false);
                m_Group.GameObject.SetActive(false);
            }
        }
    }
}
