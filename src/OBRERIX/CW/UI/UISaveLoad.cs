/*
 * Runs a four-slot save and load screen. Show refreshes each slot from
 * PlayerStatus.m_SaveDataTitleList, pressing a slot opens a yes/no prompt, and the yes button
 * either reads a slot's file or writes one. Writing goes through SaveDataTitleNode, which stores
 * the header as SaveTitleData{n}.Save and then calls SaveGameData to copy PlayerStatus, UIStore
 * and UIMap state into SaveData{n}.Save under Application.dataPath/Config/SaveData. Loading
 * deserializes SaveData{n}.Save back onto the same objects, then fades through m_GoMap_TweenAlpha
 * and the two-step PlayGoMapEnd before the map round starts. m_iOpenType and m_iSelectIndex are
 * shared by every handler, so Show or AutoSave must set them first.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
namespace OBRERIX.CW.UI
{
    /// <summary>
    /// Save and load screen with four slots. m_iOpenType selects the mode (SaveLoadMenu_State):
    /// SL_LOAD and SL_MAP_LOAD read a slot, SL_SAVE and SL_END write one. Slot 0 is the autosave
    /// slot and cannot be picked in SL_SAVE and SL_END. SL_LOAD and SL_END return to UIStart on
    /// close; the others return to the map.
    /// </summary>
    public class UISaveLoad : UILayer
    {
        //UI
        Control m_Group;
        Control m_BtnClose;
        /// <summary>
        /// Tween on the GoMap object. LoadData plays it forward and the first PlayGoMapEnd call
        /// after a load plays it back.
        /// </summary>
        TweenAlpha m_GoMap_TweenAlpha;
        /// <summary>
        /// Overlay that LoadData shows during the map fade and that the second PlayGoMapEnd call
        /// hides.
        /// </summary>
        Control m_BlackBase;
        /// <summary>
        /// The nine per-slot lists are indexed by slot number 0 to 3. The index comes from each
        /// control's ImageIndex or LabelIndex component, and slot 0 is the autosave slot.
        /// </summary>
        List<Control> m_DataBoxList = new List<Control>();
        /// <summary>
        /// A slot counts as filled when its player image is active. SetSaveTitle hides the image
        /// for empty slots, SetTitleData shows it for filled ones, and DataBoxOnPress refuses to
        /// load from a slot whose image is hidden.
        /// </summary>
        List<Control> m_PlayerImageList = new List<Control>();
        List<Control> m_LabelNameList = new List<Control>();
        List<Control> m_LabelTurnList = new List<Control>();
        List<Control> m_LabelDayList = new List<Control>();
        List<Control> m_LabelRoundList = new List<Control>();
        List<Control> m_LabelPlaceList = new List<Control>();
        List<Control> m_LabelTimeList = new List<Control>();
        /// <summary>
        /// Ended marker per slot, shown by SetTitleData from the header's m_bEnd. An active marker
        /// sends a load to UICreatePlayer instead of LoadData.
        /// </summary>
        List<Control> m_PassImageList = new List<Control>();
        /// <summary>
        /// Slot picked by the last accepted press, or -1 right after Show. AutoSave forces it to 0.
        /// BtnYesOnPress, LoadData and SaveDataTitleNode all use it as the file and list index.
        /// </summary>
        int m_iSelectIndex;
        /// <summary>
        /// SaveLoadMenu_State value stored as an int by Show. Every handler branches on it, and it
        /// is not reset when the screen closes.
        /// </summary>
        int m_iOpenType;
        /// <summary>
        /// Map index read from a loaded save. It is kept here between LoadData, which passes it to
        /// UIMap.SetMapIndex, and PlayGoMapEnd, which switches the background to it.
        /// </summary>
        int m_iMapIndex;
        /// <summary>
        /// Set true in Start and cleared by the first SetSaveTitle call.
        /// </summary>
        bool m_bFirst;
        /// <summary>
        /// While this prompt is active, Escape in Update does not close the screen.
        /// </summary>
        Control m_PromptGroup;
        Control m_BtnYes;
        Control m_BtnNo;
        /// <summary>
        /// Labels on the prompt buttons. Their text and outline colours are swapped on press and
        /// restored on release.
        /// </summary>
        UILabel m_LabelYes;
        UILabel m_LabelNo;
        Control m_LabelMsg;
        Control m_DataBox;
        protected override void Awake()
        {
            // AssignControl writes into these lists by index, so the four entries must already
            // exist. An ImageIndex or LabelIndex outside 0 to 3 would throw there.
            for (int i = 0; i < 4; i++)
            {
                m_DataBoxList.Add(null);
                m_PlayerImageList.Add(null);
                m_LabelNameList.Add(null);
                m_LabelTurnList.Add(null);
                m_LabelDayList.Add(null);
                m_LabelRoundList.Add(null);
                m_LabelPlaceList.Add(null);
                m_LabelTimeList.Add(null);
                m_PassImageList.Add(null);
            }

            base.Awake();
        }
        void Start()
        {
            m_bFirst = true;
        }
        /// <summary>
        /// Receives each child transform, and its name picks the field it is stored in. Per-slot
        /// controls go into the list entry given by their index component. Names that are not
        /// listed are ignored, so renaming an object in the scene silently disconnects it.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            Control _Control;
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "BtnClose":
                    m_BtnClose = sender;
                    // Close listens to OnClick. The slot boxes and the prompt buttons listen to
                    // OnPress so they can act on both press and release.
                    m_BtnClose.OnClick += BtnCloseOnClick;
                    break;
                case "GoMap":
                    m_GoMap_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    break;
                case "BlackBase":
                    m_BlackBase = sender;
                    break;
                case "DataBox":
                    _Control = sender;
                    _Control.OnPress += DataBoxOnPress;
                    // Only DataBox gets a handler. The other per-slot controls are display only.
                    m_DataBoxList[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "PlayerImage":
                    _Control = sender;
                    m_PlayerImageList[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                case "LabelName":
                    _Control = sender;
                    m_LabelNameList[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "LabelTurn":
                    _Control = sender;
                    m_LabelTurnList[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "LabelDay":
                    _Control = sender;
                    m_LabelDayList[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "LabelRound":
                    _Control = sender;
                    m_LabelRoundList[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "LabelPlace":
                    _Control = sender;
                    m_LabelPlaceList[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "LabelTime":
                    _Control = sender;
                    m_LabelTimeList[_Control.GetComponent<LabelIndex>().m_iIndex] = _Control;
                    break;
                case "PromptGroup":
                    m_PromptGroup = sender;
                    break;
                case "BtnYes":
                    m_BtnYes = sender;
                    m_BtnYes.OnPress += BtnYesOnPress;
                    break;
                case "BtnNo":
                    m_BtnNo = sender;
                    m_BtnNo.OnPress += BtnNoOnPress;
                    break;
                case "LabelYes":
                    m_LabelYes = sender.GetComponent<UILabel>();
                    break;
                case "LabelNo":
                    m_LabelNo = sender.GetComponent<UILabel>();
                    break;
                case "LabelMsg":
                    m_LabelMsg = sender;
                    break;
                case "PassImage":
                    _Control = sender;
                    m_PassImageList[_Control.GetComponent<ImageIndex>().m_iIndex] = _Control;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Opens the screen in the mode iType, a SaveLoadMenu_State value. It clears the selection
        /// and rebuilds the slot headers. It also resets every slot box to the unselected sprite,
        /// normal scale and an enabled UIButtonScale, which undoes the highlight that
        /// DataBoxOnPress leaves.
        /// </summary>
        public void Show(int iType)
        {
            m_Group.GameObject.SetActive(true);
            // -1 means nothing has been picked yet. Only an accepted press in DataBoxOnPress
            // stores a real slot.
            m_iSelectIndex = -1;
            m_iOpenType = iType;
            // Both branches rebuild the slot headers from PlayerStatus.m_SaveDataTitleList, so the
            // screen always reflects the current header list when opened.
            if (m_iOpenType == (int)SaveLoadMenu_State.SL_LOAD && m_bFirst)
            {
                SetSaveTitle();
            }
            else
            {
                SetSaveTitle();
            }
            for (int i = 0; i < m_DataBoxList.Count; i++)
            {
                // UISaveLoadBase1 is the unselected box sprite; DataBoxOnPress swaps in
                // UISaveLoadBase2 for the chosen slot.
                m_DataBoxList[i].SpriteName = "UISaveLoadBase1";
                m_DataBoxList[i].GameObject.transform.localScale = Vector3.one;
                m_DataBoxList[i].GetComponent<UIButtonScale>().enabled = true;
            }
        }
        /// <summary>
        /// Walks the header list by position, so that list must hold at most four entries, one per
        /// slot, in slot order. An empty slot only has its player image hidden, and that hidden
        /// image is what blocks loading from it.
        /// </summary>
        void SetSaveTitle()
        {
            m_bFirst = false;
            for (int i = 0; i < PlayerStatus.m_Instance.m_SaveDataTitleList.Count; i++)
            {
                if (PlayerStatus.m_Instance.m_SaveDataTitleList[i].m_bHaveData == false)
                {
                    m_PlayerImageList[i].GameObject.SetActive(false);
                }
                else
                {
                    SetTitleData(PlayerStatus.m_Instance.m_SaveDataTitleList[i], i);
                }
            }
        }
        /// <summary>
        /// Fills one slot's widgets from a header. It is used when the screen opens and again right
        /// after a save, so a new save appears without reopening the screen.
        /// </summary>
        void SetTitleData(SaveDataTitleNode _SaveDataTitleNode, int iIndex)
        {
            // The texture name is built from the icon id; for example, m_iIconID 3 loads
            // "SaveBase3". SaveDataTitleNode stores PlayerStatus.m_iPlayerIndex as that id.
            m_PlayerImageList[iIndex].Texture = ResourceManager.LoadSaveLoadTexture(
                "SaveBase" + _SaveDataTitleNode.m_iIconID.ToString());
            m_LabelNameList[iIndex].Text = _SaveDataTitleNode.m_strPlayerName;
            m_LabelTurnList[iIndex].Text = _SaveDataTitleNode.m_iTurnRound.ToString();
            m_LabelDayList[iIndex].Text = _SaveDataTitleNode.m_strMonth;
            m_LabelRoundList[iIndex].Text = _SaveDataTitleNode.m_iRound.ToString();
            // m_iPlace holds a word id chosen in SaveDataTitleNode. A value of 0 falls back to
            // word 181, the same word a save made on map index 6 records.
            if (_SaveDataTitleNode.m_iPlace == 0)
            {
                m_LabelPlaceList[iIndex].Text = Game.StringData.GetWord(5, 181);
            }
            else
            {
                m_LabelPlaceList[iIndex].Text = Game.StringData.GetWord(5, _SaveDataTitleNode.m_iPlace);
            }
            // Shows the wall-clock date and time of the save, joined by a space. Both are
            // formatted by SaveDataTitleNode as yyyy/MM/dd and HH：mm.
            m_LabelTimeList[iIndex].Text = _SaveDataTitleNode.m_strTrueYear + " " +
                _SaveDataTitleNode.m_strTrueTime;
            // The ended marker is set when a slot is written in SL_END. Its sprite is only chosen
            // for zh-cn and zh-tw. Any other language keeps whatever sprite the image already has.
            if (_SaveDataTitleNode.m_bEnd)
            {
                if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
                {
                    m_PassImageList[iIndex].SpriteName = "UISaveLoadImage8";
                }
                else if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
                {
                    m_PassImageList[iIndex].SpriteName = "UISaveLoadImage7";
                }
                m_PassImageList[iIndex].GameObject.SetActive(true);
            }
            else
            {
                m_PassImageList[iIndex].GameObject.SetActive(false);
            }
            // Showing the player image last marks the slot as filled for DataBoxOnPress.
            m_PlayerImageList[iIndex].GameObject.SetActive(true);
        }
        /// <summary>
        /// Handles press and release on a slot box. The load modes ignore slots whose player image
        /// is hidden, and SL_SAVE and SL_END ignore slot 0. An ignored press leaves m_iSelectIndex
        /// as it was. On press the prompt message is set; on release the chosen box is highlighted
        /// and the prompt is shown.
        /// </summary>
        void DataBoxOnPress(GameObject go, bool bState)
        {
            // The box's ImageIndex gives the slot, the same index AssignControl used to place it
            // in m_DataBoxList.
            int iIndex = go.GetComponent<ImageIndex>().m_iIndex;
            if ((m_iOpenType == (int)SaveLoadMenu_State.SL_LOAD ||
                m_iOpenType == (int)SaveLoadMenu_State.SL_MAP_LOAD) &&
                m_PlayerImageList[iIndex].GameObject.activeSelf == false)
            {
                return;
            }
            if (m_iOpenType == (int)SaveLoadMenu_State.SL_SAVE && iIndex == 0)
            {
                return;
            }
            if (m_iOpenType == (int)SaveLoadMenu_State.SL_END && iIndex == 0)
            {
                return;
            }
            m_iSelectIndex = iIndex;
            // bState is true on press down and false on release.
            if (bState)
            {
                OpenPrompt();
            }
            else
            {
                // Every box gets UIButtonScale turned off so the 1.01 scale set on the chosen box
                // stays while the prompt is up. BtnNoOnPress, a finished save and Show turn it
                // back on.
                for (int i = 0; i < m_DataBoxList.Count; i++)
                {
                    if (i == iIndex)
                    {
                        m_DataBoxList[i].GameObject.transform.localScale = new Vector3(1.01f, 1.01f, 1.01f);
                        m_DataBoxList[i].SpriteName = "UISaveLoadBase2";
                    }
                    else
                    {
                        m_DataBoxList[i].SpriteName = "UISaveLoadBase1";
                    }
                    m_DataBoxList[i].GetComponent<UIButtonScale>().enabled = false;
                }
                m_DataBoxList[iIndex].GameObject.transform.localScale = new Vector3(1.01f, 1.01f, 1.01f);
                // The prompt appears only on release, after OpenPrompt has set its message on the
                // press.
                m_PromptGroup.GameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Sets the prompt message by mode: word 176 for SL_LOAD and SL_MAP_LOAD, and word 177 for
        /// SL_SAVE and SL_END. Any other m_iOpenType leaves the previous text in place.
        /// </summary>
        void OpenPrompt()
        {
            if (m_iOpenType == (int)SaveLoadMenu_State.SL_LOAD ||
                m_iOpenType == (int)SaveLoadMenu_State.SL_MAP_LOAD)
            {
                m_LabelMsg.Text = Game.StringData.GetWord(5, 176);
            }
            else if (m_iOpenType == (int)SaveLoadMenu_State.SL_SAVE ||
                     m_iOpenType == (int)SaveLoadMenu_State.SL_END)
            {
                m_LabelMsg.Text = Game.StringData.GetWord(5, 177);
            }
        }
        /// <summary>
        /// Hides the screen and returns to the screen each mode came from: UIStart for SL_LOAD and
        /// SL_END, or otherwise the map's in-out effect with false and 1. Box sprites and scales
        /// are reset here, but UIButtonScale is left as it is until the next Show.
        /// </summary>
        void BtnCloseOnClick(GameObject go)
        {
            m_Group.GameObject.SetActive(false);
            if (m_iOpenType == (int)SaveLoadMenu_State.SL_LOAD ||
                m_iOpenType == (int)SaveLoadMenu_State.SL_END)
            {
                Game.UI.Get<UIStart>().Show();
            }
            else
            {
                Game.UI.Get<UIMap>().InOutEffect(false, 1);
            }
            for (int i = 0; i < m_DataBoxList.Count; i++)
            {
                m_DataBoxList[i].SpriteName = "UISaveLoadBase1";
                m_DataBoxList[i].GameObject.transform.localScale = Vector3.one;
            }
        }
        /// <summary>
        /// Yes and No look the same while pressed: UISaveLoadBtn2 with dark text and a white
        /// outline. On release No goes back to UISaveLoadBtn3 and its own colours, re-enables every
        /// box's UIButtonScale and hides the prompt. m_iSelectIndex and the box highlight stay as
        /// they are.
        /// </summary>
        void BtnNoOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnNo.SpriteName = "UISaveLoadBtn2";
                m_LabelNo.color = new Color(0.07f, 0.07f, 0.07f);
                m_LabelNo.effectColor = Color.white;
            }
            else
            {
                m_BtnNo.SpriteName = "UISaveLoadBtn3";
                m_LabelNo.color = new Color(0.77f, 0.92f, 0.93f);
                m_LabelNo.effectColor = new Color(0.14f, 0.22f, 0.24f);
                for (int i = 0; i < m_DataBoxList.Count; i++)
                {
                    m_DataBoxList[i].GetComponent<UIButtonScale>().enabled = true;
                }
                m_PromptGroup.GameObject.SetActive(false);
            }
        }
        /// <summary>
        /// On release the action depends on the mode. The load modes check the slot's ended marker:
        /// an ended slot's save is read and passed to UICreatePlayer.Show with 1, and any other
        /// slot goes through LoadData. Every other mode writes the slot through SaveDataTitleNode
        /// and then re-enables box scaling.
        /// </summary>
        void BtnYesOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnYes.SpriteName = "UISaveLoadBtn2";
                m_LabelYes.color = new Color(0.07f, 0.07f, 0.07f);
                m_LabelYes.effectColor = Color.white;
            }
            else
            {
                m_BtnYes.SpriteName = "UISaveLoadBtn1";
                m_LabelYes.color = new Color(0.96f, 0.94f, 0.86f);
                m_LabelYes.effectColor = new Color(0.24f, 0.18f, 0.14f);
                if (m_iOpenType == (int)SaveLoadMenu_State.SL_LOAD ||
                    m_iOpenType == (int)SaveLoadMenu_State.SL_MAP_LOAD)
                {
                    // m_PassImageList is set by SetTitleData, so this reflects the header's m_bEnd
                    // for the selected slot.
                    if (m_PassImageList[m_iSelectIndex].GameObject.activeSelf == true)
                    {
                        // This is the same SaveData{n}.Save file that LoadData reads; for example,
                        // slot 2 is Application.dataPath + "/Config/SaveData/SaveData2.Save".
                        string strLoadAutoDataPath = Application.dataPath + "/Config/SaveData/SaveData" +
                            m_iSelectIndex.ToString() + ".Save";
                        // If the file is missing, nothing further happens here and the prompt
                        // stays open.
                        if (File.Exists(strLoadAutoDataPath))
                        {
                            StreamReader SaveFileReader = new StreamReader(strLoadAutoDataPath);
                            JsonFx.Json.JsonReader SpawnJsonLoadReader = new JsonFx.Json.JsonReader(SaveFileReader);

                            SavePlayerDataNode _SavePlayerDataNode =
                                SpawnJsonLoadReader.Deserialize<SavePlayerDataNode>();
                            SaveFileReader.Close();
                            UIMap _UIMap = Game.UI.Get<UIMap>();
                            _UIMap.InOutEffect(false, 1);
                            // The map runs its out effect and is closed before UICreatePlayer
                            // opens with mode 1 and the loaded data.
                            _UIMap.CloseUI();

                            Game.UI.Get<UICreatePlayer>().Show(1, _SavePlayerDataNode);
                            // This screen is then hidden and its boxes and prompt are reset, as
                            // BtnCloseOnClick does, but without returning to UIStart or the map.
                            m_Group.GameObject.SetActive(false);
                            for (int i = 0; i < m_DataBoxList.Count; i++)
                            {
                                m_DataBoxList[i].SpriteName = "UISaveLoadBase1";
                                m_DataBoxList[i].GameObject.transform.localScale = Vector3.one;
                            }
                            m_PromptGroup.GameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // A slot that is not ended is restored into the running session.
                        LoadData();
                    }
                }
                else
                {
                    // Covers SL_SAVE and SL_END, and any other value as well, because only the two
                    // load modes are tested above.
                    SaveDataTitleNode();
                    for (int i = 0; i < m_DataBoxList.Count; i++)
                    {
                        // Undoes the UIButtonScale shutdown from DataBoxOnPress. SaveGameData has
                        // already hidden the prompt by this point.
                        m_DataBoxList[i].GetComponent<UIButtonScale>().enabled = true;
                    }

                }
            }
        }
        /// <summary>
        /// Restores a slot into the running game. It reads SaveData{n}.Save with JsonFx and copies
        /// every field onto PlayerStatus, the UIStore lists and flags, and the UIMap adventure
        /// data. It then changes the round, starts the fade and unlocks achievements. If the file
        /// is missing, an error with the slot number is logged and only the SL_MAP_LOAD map effect
        /// has run.
        /// </summary>
        void LoadData()
        {
            // SL_MAP_LOAD is opened from the map, so the map's out effect runs first. SL_LOAD has no
            // map showing.
            if (m_iOpenType == (int)SaveLoadMenu_State.SL_MAP_LOAD)
            {
                Game.UI.Get<UIMap>().InOutEffect(false, 1);
            }
            string strLoadSaveDataPath = Application.dataPath + "/Config/SaveData/SaveData" +
                m_iSelectIndex.ToString() + ".Save";
            if (File.Exists(strLoadSaveDataPath))
            {
                // The reader is closed right after Deserialize, before any game state is touched.
                StreamReader SaveFileReader = new StreamReader(strLoadSaveDataPath);
                JsonFx.Json.JsonReader SpawnJsonLoadReader = new JsonFx.Json.JsonReader(SaveFileReader);
                SavePlayerDataNode _SavePlayerDataNode =
                    SpawnJsonLoadReader.Deserialize<SavePlayerDataNode>();
                SaveFileReader.Close();
                // The map index is given to the map before the round changes, and PlayGoMapEnd switches
                // the background to it. It is not written to PlayerStatus.
                m_iMapIndex = _SavePlayerDataNode.m_iMapIndex;
                // This is a field-by-field copy, the reverse of SaveGameData. A field added to
                // SavePlayerDataNode needs a matching line in both methods, or it will save
                // without loading or load as a default.
                PlayerStatus.m_Instance.m_iBattleType = _SavePlayerDataNode.m_iBattleType;
                PlayerStatus.m_Instance.m_iBattleStrategy = _SavePlayerDataNode.m_iBattleStrategy;
                PlayerStatus.m_Instance.m_iPlayerIndex = _SavePlayerDataNode.m_iPlayerIndex;
                PlayerStatus.m_Instance.m_iPlayerGender = _SavePlayerDataNode.m_iPlayerGender;
                PlayerStatus.m_Instance.m_strName = _SavePlayerDataNode.m_strName;
                PlayerStatus.m_Instance.m_PlayerIconName = _SavePlayerDataNode.m_PlayerIconName;
                PlayerStatus.m_Instance.m_bItemTeaching = _SavePlayerDataNode.m_bItemTeaching;
                PlayerStatus.m_Instance.m_bWuGongTeaching = _SavePlayerDataNode.m_bWuGongTeaching;
                PlayerStatus.m_Instance.m_bWuxiaTeaching = _SavePlayerDataNode.m_bWuxiaTeaching;
                PlayerStatus.m_Instance.m_strMonth = _SavePlayerDataNode.m_strMonth;
                PlayerStatus.m_Instance.m_bSteal = _SavePlayerDataNode.m_bSteal;
                PlayerStatus.m_Instance.m_bRead = _SavePlayerDataNode.m_bRead;
                PlayerStatus.m_Instance.m_bEat = _SavePlayerDataNode.m_bEat;
                PlayerStatus.m_Instance.m_bAttack = _SavePlayerDataNode.m_bAttack;
                PlayerStatus.m_Instance.m_bWorking1 = _SavePlayerDataNode.m_bWorking1;
                PlayerStatus.m_Instance.m_bWorking2 = _SavePlayerDataNode.m_bWorking2;
                PlayerStatus.m_Instance.m_bWorking3 = _SavePlayerDataNode.m_bWorking3;
                PlayerStatus.m_Instance.m_bWorking4 = _SavePlayerDataNode.m_bWorking4;
                PlayerStatus.m_Instance.m_iWeek = _SavePlayerDataNode.m_iWeek;
                PlayerStatus.m_Instance.m_iTurnAmount = _SavePlayerDataNode.m_iTurnAmount;
                PlayerStatus.m_Instance.m_iNowRound = _SavePlayerDataNode.m_iNowRound;
                PlayerStatus.m_Instance.m_iNpcAddRound = _SavePlayerDataNode.m_iNpcAddRound;
                PlayerStatus.m_Instance.m_iDate = _SavePlayerDataNode.m_iDate;
                PlayerStatus.m_Instance.m_iMonth = _SavePlayerDataNode.m_iMonth;
                PlayerStatus.m_Instance.m_iDay = _SavePlayerDataNode.m_iDay;
                PlayerStatus.m_Instance.m_iTenDay = _SavePlayerDataNode.m_iTenDay;
                PlayerStatus.m_Instance.m_iMoney = _SavePlayerDataNode.m_iMoney;
                PlayerStatus.m_Instance.m_iEssenceExp = _SavePlayerDataNode.m_iEssenceExp;
                PlayerStatus.m_Instance.m_iSmart = _SavePlayerDataNode.m_iSmart;
                PlayerStatus.m_Instance.m_iSavvy = _SavePlayerDataNode.m_iSavvy;
                PlayerStatus.m_Instance.m_iCourage = _SavePlayerDataNode.m_iCourage;
                PlayerStatus.m_Instance.m_iDingli = _SavePlayerDataNode.m_iDingli;
                PlayerStatus.m_Instance.m_iCharm = _SavePlayerDataNode.m_iCharm;
                PlayerStatus.m_Instance.m_fSmartExp = _SavePlayerDataNode.m_fSmartExp;
                PlayerStatus.m_Instance.m_fSavvyExp = _SavePlayerDataNode.m_fSavvyExp;
                PlayerStatus.m_Instance.m_fCourageExp = _SavePlayerDataNode.m_fCourageExp;
                PlayerStatus.m_Instance.m_fDingliExp = _SavePlayerDataNode.m_fDingliExp;
                PlayerStatus.m_Instance.m_fCharmExp = _SavePlayerDataNode.m_fCharmExp;
                PlayerStatus.m_Instance.m_iHp = _SavePlayerDataNode.m_iHp;
                PlayerStatus.m_Instance.m_iMp = _SavePlayerDataNode.m_iMp;
                PlayerStatus.m_Instance.m_iAtk = _SavePlayerDataNode.m_iAtk;
                PlayerStatus.m_Instance.m_iDef = _SavePlayerDataNode.m_iDef;
                PlayerStatus.m_Instance.m_fViolentProbability = _SavePlayerDataNode.m_fViolentProbability;
                PlayerStatus.m_Instance.m_fViolentMagnification = _SavePlayerDataNode.m_fViolentMagnification;
                PlayerStatus.m_Instance.m_fDodge = _SavePlayerDataNode.m_fDodge;
                PlayerStatus.m_Instance.m_fHit = _SavePlayerDataNode.m_fHit;
                PlayerStatus.m_Instance.m_fSpeed = _SavePlayerDataNode.m_fSpeed;
                PlayerStatus.m_Instance.m_fResistance1 = _SavePlayerDataNode.m_fResistance1;
                PlayerStatus.m_Instance.m_fResistance2 = _SavePlayerDataNode.m_fResistance2;
                PlayerStatus.m_Instance.m_fResistance3 = _SavePlayerDataNode.m_fResistance3;
                PlayerStatus.m_Instance.m_fResistance4 = _SavePlayerDataNode.m_fResistance4;
                PlayerStatus.m_Instance.m_fResistance5 = _SavePlayerDataNode.m_fResistance5;
                PlayerStatus.m_Instance.m_Weaponry = _SavePlayerDataNode.m_Weaponry;
                PlayerStatus.m_Instance.m_Armor = _SavePlayerDataNode.m_Armor;
                PlayerStatus.m_Instance.m_Accessories = _SavePlayerDataNode.m_Accessories;
                PlayerStatus.m_Instance.m_iMainType = _SavePlayerDataNode.m_iMainType;
                PlayerStatus.m_Instance.m_iWildTalkID = _SavePlayerDataNode.m_iWildTalkID;
                // List fields are assigned the deserialized objects directly, replacing whatever
                // PlayerStatus held before.
                PlayerStatus.m_Instance.m_MissionIDList = _SavePlayerDataNode.m_MissionIDList;
                PlayerStatus.m_Instance.m_TemporarilyMissionList = _SavePlayerDataNode.m_TemporarilyMissionList;
                PlayerStatus.m_Instance.m_NpcStatusNodeList = _SavePlayerDataNode.m_NpcStatusNodeList;
                PlayerStatus.m_Instance.m_WuGongList = _SavePlayerDataNode.m_WuGongList;
                PlayerStatus.m_Instance.m_CarryItemList = _SavePlayerDataNode.m_CarryItemList;
                PlayerStatus.m_Instance.m_TalentList = _SavePlayerDataNode.m_TalentList;
                PlayerStatus.m_Instance.m_EquipWugong = _SavePlayerDataNode.m_EquipWugong;
                PlayerStatus.m_Instance.m_FieldList = _SavePlayerDataNode.m_FieldList;
                PlayerStatus.m_Instance.m_Field2List = _SavePlayerDataNode.m_Field2List;
                PlayerStatus.m_Instance.m_StudyDataList = _SavePlayerDataNode.m_StudyDataList;
                PlayerStatus.m_Instance.m_StoreOneItemList = _SavePlayerDataNode.m_StoreOneItemList;
                PlayerStatus.m_Instance.m_FixedMainData = _SavePlayerDataNode.m_FixedMainData;
                PlayerStatus.m_Instance.m_FreeMainData = _SavePlayerDataNode.m_FreeMainData;
                PlayerStatus.m_Instance.m_AdventurePlace1 = _SavePlayerDataNode.m_AdventurePlace1;
                PlayerStatus.m_Instance.m_AdventurePlace2 = _SavePlayerDataNode.m_AdventurePlace2;
                PlayerStatus.m_Instance.m_AdventurePlace3 = _SavePlayerDataNode.m_AdventurePlace3;
                PlayerStatus.m_Instance.m_AdventurePlace4 = _SavePlayerDataNode.m_AdventurePlace4;
                PlayerStatus.m_Instance.m_LastBattleIDList = _SavePlayerDataNode.m_LastBattleIDList;
                // A store item list is replaced only when it is present in the file, so a save
                // without one keeps the UIStore's current list. The open flags below are always
                // overwritten.
                UIStore _UIStore = Game.UI.Get<UIStore>();
                if (_SavePlayerDataNode.m_Store1ItemList != null)
                {
                    _UIStore.m_Store1ItemList = _SavePlayerDataNode.m_Store1ItemList;
                }
                if (_SavePlayerDataNode.m_Store2ItemList != null)
                {
                    _UIStore.m_Store2ItemList = _SavePlayerDataNode.m_Store2ItemList;
                }
                if (_SavePlayerDataNode.m_Store3ItemList != null)
                {
                    _UIStore.m_Store3ItemList = _SavePlayerDataNode.m_Store3ItemList;
                }
                if (_SavePlayerDataNode.m_Store4ItemList != null)
                {
                    _UIStore.m_Store4ItemList = _SavePlayerDataNode.m_Store4ItemList;
                }
                if (_SavePlayerDataNode.m_Store5ItemList != null)
                {
                    _UIStore.m_Store5ItemList = _SavePlayerDataNode.m_Store5ItemList;
                }
                _UIStore.m_bStore1Open = _SavePlayerDataNode.m_bStore1Open;
                _UIStore.m_bStore2Open = _SavePlayerDataNode.m_bStore2Open;
                _UIStore.m_bStore3Open = _SavePlayerDataNode.m_bStore3Open;
                _UIStore.m_bStore4Open = _SavePlayerDataNode.m_bStore4Open;
                _UIStore.m_bStore5Open = _SavePlayerDataNode.m_bStore5Open;

                UIMap _UIMap = Game.UI.Get<UIMap>();
                // The adventure id and icon type follow the same rule: a null in the file keeps
                // the map's current value.
                if (_SavePlayerDataNode.m_AdventureID != null)
                {
                    _UIMap.m_AdventureID = _SavePlayerDataNode.m_AdventureID;
                }
                if (_SavePlayerDataNode.m_AdventureIconType != null)
                {
                    _UIMap.m_AdventureType = _SavePlayerDataNode.m_AdventureIconType;
                }
                // The round is changed from the freshly loaded month, so this must come after the
                // PlayerStatus fields are set. Its autosave records the loaded district.
                _UIMap.SetMapIndex(m_iMapIndex);
                _UIMap.ChangeRound(PlayerStatus.m_Instance.m_strMonth, true);
                // The battle index in UIBattle is cleared, while PlayerStatus.m_LastBattleIDList
                // already comes from the save.
                Game.UI.Get<UIBattle>().ClearLastBattleIndex();
                // The overlay covers the screen until the second PlayGoMapEnd call hides it.
                m_BlackBase.GameObject.SetActive(true);
                m_PromptGroup.GameObject.SetActive(false);
                // Arms PlayGoMapEnd so that its next call does the first step.
                m_bOut = false;

                // Runs on the restored status, after the round change above.
                PlayerStatus.m_Instance.CheckMainAndAdventure();
                m_GoMap_TweenAlpha.Play(true);
                // Unlocks achievements again from the loaded NPC states. An NPC with an
                // m_iFeelingLv of 6 or more maps to an achievement index: IDs 1 to 21 give one
                // less, and IDs 23, 26 and 35 give 21, 22 and 23. For example, NPC 4 unlocks index
                // 3, and NPC 22 unlocks nothing.
                for (int i = 0; i < PlayerStatus.m_Instance.m_NpcStatusNodeList.Count; i++)
                {
                    int iNpcID = PlayerStatus.m_Instance.m_NpcStatusNodeList[i].m_iID;
                    if (PlayerStatus.m_Instance.m_NpcStatusNodeList[i].m_iFeelingLv >= 6)
                    {
                        int iAchievementIndex = -1;
                        if (iNpcID == 1) iAchievementIndex = 0;
                        else if (iNpcID == 2) iAchievementIndex = 1;
                        else if (iNpcID == 3) iAchievementIndex = 2;
                        else if (iNpcID == 4) iAchievementIndex = 3;
                        else if (iNpcID == 5) iAchievementIndex = 4;
                        else if (iNpcID == 6) iAchievementIndex = 5;
                        else if (iNpcID == 7) iAchievementIndex = 6;
                        else if (iNpcID == 8) iAchievementIndex = 7;
                        else if (iNpcID == 9) iAchievementIndex = 8;
                        else if (iNpcID == 10) iAchievementIndex = 9;
                        else if (iNpcID == 11) iAchievementIndex = 10;
                        else if (iNpcID == 12) iAchievementIndex = 11;
                        else if (iNpcID == 13) iAchievementIndex = 12;
                        else if (iNpcID == 14) iAchievementIndex = 13;
                        else if (iNpcID == 15) iAchievementIndex = 14;
                        else if (iNpcID == 16) iAchievementIndex = 15;
                        else if (iNpcID == 17) iAchievementIndex = 16;
                        else if (iNpcID == 18) iAchievementIndex = 17;
                        else if (iNpcID == 19) iAchievementIndex = 18;
                        else if (iNpcID == 20) iAchievementIndex = 19;
                        else if (iNpcID == 21) iAchievementIndex = 20;
                        else if (iNpcID == 23) iAchievementIndex = 21;
                        else if (iNpcID == 26) iAchievementIndex = 22;
                        else if (iNpcID == 35) iAchievementIndex = 23;

                        if (iAchievementIndex != -1)
                            AchievementManager.instance.UnlockAchievement(iAchievementIndex);
                    }
                }
            }
            else
            {
                // The missing-file path only logs the slot number; the prompt and the screen stay
                // as they were.
                Debug.LogError("抓不到存檔資料 " + m_iSelectIndex);
            }
        }
        /// <summary>
        /// False after LoadData. PlayGoMapEnd flips it so that its two calls do different steps.
        /// </summary>
        bool m_bOut;
        /// <summary>
        /// Finishes a load in two steps. The first call after LoadData plays the fade back, hides
        /// this screen, runs the map out effect and switches the background to the saved map index
        /// with 0. Any later call hides the overlay and starts the map round.
        /// </summary>
        public void PlayGoMapEnd()
        {
            if (m_bOut == false)
            {
                // Flipped first, so the next call takes the else branch.
                m_bOut = true;
                m_GoMap_TweenAlpha.Play(false);
                m_Group.GameObject.SetActive(false);
                UIMap _UIMap = Game.UI.Get<UIMap>();
                _UIMap.InOutEffect(false, 1);
                _UIMap.ChangeBackground(m_iMapIndex, 0);
            }
            else
            {
                // Second step: the overlay set up by LoadData is removed and the round begins.
                m_BlackBase.GameObject.SetActive(false);
                Game.UI.Get<UIMap>().RoundStart();
            }
        }
        /// <summary>
        /// AutoSave always writes slot 0, the slot that can't be chosen by hand for writing, so
        /// it is never marked as ended.
        /// </summary>
        public void AutoSave()
        {
            // Any slot picked on an open screen is replaced by 0.
            m_iSelectIndex = 0;
            // m_iOpenType is not changed, but because the slot is 0 the header's m_bEnd still ends
            // up false.
            SaveDataTitleNode();
        }
        /// <summary>
        /// Writes the selected slot. It fills the slot's header from PlayerStatus and the map,
        /// redraws the slot, writes SaveTitleData{n}.Save, and then has SaveGameData write
        /// SaveData{n}.Save. m_iSelectIndex must be 0 to 3; the -1 left by Show would throw on the
        /// list lookup.
        /// </summary>
        void SaveDataTitleNode()
        {
            SaveDataTitleNode _SaveDataTitleNode = PlayerStatus.m_Instance.m_SaveDataTitleList[m_iSelectIndex];
            // Marks the slot as filled, so the next SetSaveTitle shows its player image and
            // loading from it is allowed.
            _SaveDataTitleNode.m_bHaveData = true;
            _SaveDataTitleNode.m_iIconID = PlayerStatus.m_Instance.m_iPlayerIndex;
            _SaveDataTitleNode.m_strPlayerName = PlayerStatus.m_Instance.m_strName;
            _SaveDataTitleNode.m_iTurnRound = PlayerStatus.m_Instance.m_iTurnAmount;
            _SaveDataTitleNode.m_strMonth = PlayerStatus.m_Instance.m_strMonth;
            _SaveDataTitleNode.m_iRound = PlayerStatus.m_Instance.m_iNowRound;
            // The current map index becomes a place word id: 0 to 5 give 122 to 127, and 6 gives
            // 181. Any other index leaves 0, which SetTitleData also shows as word 181.
            int iMapIndex = Game.UI.Get<UIMap>().GetMapImdex();
            int iIndex = 0;
            if (iMapIndex == 0)
            {
                iIndex = 122;
            }
            else if (iMapIndex == 1)
            {
                iIndex = 123;
            }
            else if (iMapIndex == 2)
            {
                iIndex = 124;
            }
            else if (iMapIndex == 3)
            {
                iIndex = 125;
            }
            else if (iMapIndex == 4)
            {
                iIndex = 126;
            }
            else if (iMapIndex == 5)
            {
                iIndex = 127;
            }
            else if (iMapIndex == 6)
            {
                iIndex = 181;
            }
            _SaveDataTitleNode.m_iPlace = iIndex;
            // The header records the local wall-clock time, not the in-game date, which is stored
            // separately in m_strMonth.
            _SaveDataTitleNode.m_strTrueYear = System.DateTime.Now.ToString("yyyy/MM/dd");
            _SaveDataTitleNode.m_strTrueTime = System.DateTime.Now.ToString("HH：mm");
            // Only a save made in SL_END marks the slot as ended; the autosave slot 0 never is.
            // Loading such a slot later goes to UICreatePlayer instead of the game.
            if (m_iOpenType == (int)SaveLoadMenu_State.SL_END && m_iSelectIndex != 0)
            {
                _SaveDataTitleNode.m_bEnd = true;
            }
            else
            {
                _SaveDataTitleNode.m_bEnd = false;
            }
            // Redraws the slot at once so the open screen reflects the save.
            SetTitleData(_SaveDataTitleNode, m_iSelectIndex);

            #region 存單欄資料

            // The folder is created on the first save. The data file written by SaveGameData goes
            // into the same folder.
            string strSaveFileDataPathFolder = Application.dataPath + "/Config/SaveData";
            if (!Directory.Exists(strSaveFileDataPathFolder))
            {
                Directory.CreateDirectory(strSaveFileDataPathFolder);
                Debug.LogWarning("建立資料夾 : " + strSaveFileDataPathFolder);
            }

            string strSaveFileDataPath = Application.dataPath + "/Config/SaveData" +
                    "/SaveTitleData" + m_iSelectIndex.ToString() + ".Save";
            // JsonFx writes the header to the file. Closing its TextWriter finishes the file and
            // releases it before the data file is written.
            JsonFx.Json.JsonWriter _SaveJsonWriter = new JsonFx.Json.JsonWriter(strSaveFileDataPath);
            _SaveJsonWriter.Write(_SaveDataTitleNode);
            _SaveJsonWriter.TextWriter.Close();
            #endregion

            #region 儲存存檔資料

            // The full game data goes to the SaveData file with the same slot number.
            SaveGameData(m_iSelectIndex);

            #endregion
        }
        /// <summary>
        /// Builds a SavePlayerDataNode from PlayerStatus, UIStore and UIMap and writes it as
        /// SaveData{iIndex}.Save. LoadData copies the same fields back. It ends by hiding the
        /// prompt, which is how a manual save closes it.
        /// </summary>
        void SaveGameData(int iIndex)
        {
            SavePlayerDataNode _SavePlayerDataNode = new SavePlayerDataNode();
            // The map index is saved so that LoadData can restore the district through SetMapIndex
            // and ChangeBackground.
            _SavePlayerDataNode.m_iMapIndex = Game.UI.Get<UIMap>().GetMapImdex();
            _SavePlayerDataNode.m_iBattleType = PlayerStatus.m_Instance.m_iBattleType;
            _SavePlayerDataNode.m_iBattleStrategy = PlayerStatus.m_Instance.m_iBattleStrategy;
            _SavePlayerDataNode.m_iPlayerIndex = PlayerStatus.m_Instance.m_iPlayerIndex;
            _SavePlayerDataNode.m_iPlayerGender = PlayerStatus.m_Instance.m_iPlayerGender;
            _SavePlayerDataNode.m_strName = PlayerStatus.m_Instance.m_strName;
            _SavePlayerDataNode.m_PlayerIconName = PlayerStatus.m_Instance.m_PlayerIconName;
            _SavePlayerDataNode.m_bItemTeaching = PlayerStatus.m_Instance.m_bItemTeaching;
            _SavePlayerDataNode.m_bWuGongTeaching = PlayerStatus.m_Instance.m_bWuGongTeaching;
            _SavePlayerDataNode.m_bWuxiaTeaching = PlayerStatus.m_Instance.m_bWuxiaTeaching;
            _SavePlayerDataNode.m_strMonth = PlayerStatus.m_Instance.m_strMonth;
            _SavePlayerDataNode.m_bSteal = PlayerStatus.m_Instance.m_bSteal;
            _SavePlayerDataNode.m_bRead = PlayerStatus.m_Instance.m_bRead;
            _SavePlayerDataNode.m_bEat = PlayerStatus.m_Instance.m_bEat;
            _SavePlayerDataNode.m_bAttack = PlayerStatus.m_Instance.m_bAttack;
            _SavePlayerDataNode.m_bWorking1 = PlayerStatus.m_Instance.m_bWorking1;
            _SavePlayerDataNode.m_bWorking2 = PlayerStatus.m_Instance.m_bWorking2;
            _SavePlayerDataNode.m_bWorking3 = PlayerStatus.m_Instance.m_bWorking3;
            _SavePlayerDataNode.m_bWorking4 = PlayerStatus.m_Instance.m_bWorking4;
            _SavePlayerDataNode.m_iWeek = PlayerStatus.m_Instance.m_iWeek;
            _SavePlayerDataNode.m_iTurnAmount = PlayerStatus.m_Instance.m_iTurnAmount;
            _SavePlayerDataNode.m_iNowRound = PlayerStatus.m_Instance.m_iNowRound;
            _SavePlayerDataNode.m_iNpcAddRound = PlayerStatus.m_Instance.m_iNpcAddRound;
            _SavePlayerDataNode.m_iDate = PlayerStatus.m_Instance.m_iDate;
            _SavePlayerDataNode.m_iMonth = PlayerStatus.m_Instance.m_iMonth;
            _SavePlayerDataNode.m_iDay = PlayerStatus.m_Instance.m_iDay;
            _SavePlayerDataNode.m_iTenDay = PlayerStatus.m_Instance.m_iTenDay;
            _SavePlayerDataNode.m_iMoney = PlayerStatus.m_Instance.m_iMoney;
            _SavePlayerDataNode.m_iEssenceExp = PlayerStatus.m_Instance.m_iEssenceExp;
            _SavePlayerDataNode.m_iSmart = PlayerStatus.m_Instance.m_iSmart;
            _SavePlayerDataNode.m_iSavvy = PlayerStatus.m_Instance.m_iSavvy;
            _SavePlayerDataNode.m_iCourage = PlayerStatus.m_Instance.m_iCourage;
            _SavePlayerDataNode.m_iDingli = PlayerStatus.m_Instance.m_iDingli;
            _SavePlayerDataNode.m_iCharm = PlayerStatus.m_Instance.m_iCharm;
            _SavePlayerDataNode.m_fSmartExp = PlayerStatus.m_Instance.m_fSmartExp;
            _SavePlayerDataNode.m_fSavvyExp = PlayerStatus.m_Instance.m_fSavvyExp;
            _SavePlayerDataNode.m_fCourageExp = PlayerStatus.m_Instance.m_fCourageExp;
            _SavePlayerDataNode.m_fDingliExp = PlayerStatus.m_Instance.m_fDingliExp;
            _SavePlayerDataNode.m_fCharmExp = PlayerStatus.m_Instance.m_fCharmExp;
            _SavePlayerDataNode.m_iHp = PlayerStatus.m_Instance.m_iHp;
            _SavePlayerDataNode.m_iMp = PlayerStatus.m_Instance.m_iMp;
            _SavePlayerDataNode.m_iAtk = PlayerStatus.m_Instance.m_iAtk;
            _SavePlayerDataNode.m_iDef = PlayerStatus.m_Instance.m_iDef;
            _SavePlayerDataNode.m_fViolentProbability = PlayerStatus.m_Instance.m_fViolentProbability;
            _SavePlayerDataNode.m_fViolentMagnification = PlayerStatus.m_Instance.m_fViolentMagnification;
            _SavePlayerDataNode.m_fDodge = PlayerStatus.m_Instance.m_fDodge;
            _SavePlayerDataNode.m_fHit = PlayerStatus.m_Instance.m_fHit;
            _SavePlayerDataNode.m_fSpeed = PlayerStatus.m_Instance.m_fSpeed;
            _SavePlayerDataNode.m_fResistance1 = PlayerStatus.m_Instance.m_fResistance1;
            _SavePlayerDataNode.m_fResistance2 = PlayerStatus.m_Instance.m_fResistance2;
            _SavePlayerDataNode.m_fResistance3 = PlayerStatus.m_Instance.m_fResistance3;
            _SavePlayerDataNode.m_fResistance4 = PlayerStatus.m_Instance.m_fResistance4;
            _SavePlayerDataNode.m_fResistance5 = PlayerStatus.m_Instance.m_fResistance5;
            _SavePlayerDataNode.m_Weaponry = PlayerStatus.m_Instance.m_Weaponry;
            _SavePlayerDataNode.m_Armor = PlayerStatus.m_Instance.m_Armor;
            _SavePlayerDataNode.m_Accessories = PlayerStatus.m_Instance.m_Accessories;
            _SavePlayerDataNode.m_iMainType = PlayerStatus.m_Instance.m_iMainType;
            _SavePlayerDataNode.m_iWildTalkID = PlayerStatus.m_Instance.m_iWildTalkID;
            _SavePlayerDataNode.m_MissionIDList = PlayerStatus.m_Instance.m_MissionIDList;
            _SavePlayerDataNode.m_TemporarilyMissionList = PlayerStatus.m_Instance.m_TemporarilyMissionList;
            _SavePlayerDataNode.m_NpcStatusNodeList = PlayerStatus.m_Instance.m_NpcStatusNodeList;
            _SavePlayerDataNode.m_WuGongList = PlayerStatus.m_Instance.m_WuGongList;
            _SavePlayerDataNode.m_CarryItemList = PlayerStatus.m_Instance.m_CarryItemList;
            _SavePlayerDataNode.m_TalentList = PlayerStatus.m_Instance.m_TalentList;
            _SavePlayerDataNode.m_EquipWugong = PlayerStatus.m_Instance.m_EquipWugong;
            _SavePlayerDataNode.m_FieldList = PlayerStatus.m_Instance.m_FieldList;
            _SavePlayerDataNode.m_Field2List = PlayerStatus.m_Instance.m_Field2List;
            _SavePlayerDataNode.m_StudyDataList = PlayerStatus.m_Instance.m_StudyDataList;
            _SavePlayerDataNode.m_StoreOneItemList = PlayerStatus.m_Instance.m_StoreOneItemList;
            _SavePlayerDataNode.m_FixedMainData = PlayerStatus.m_Instance.m_FixedMainData;
            _SavePlayerDataNode.m_FreeMainData = PlayerStatus.m_Instance.m_FreeMainData;
            _SavePlayerDataNode.m_AdventurePlace1 = PlayerStatus.m_Instance.m_AdventurePlace1;
            _SavePlayerDataNode.m_AdventurePlace2 = PlayerStatus.m_Instance.m_AdventurePlace2;
            _SavePlayerDataNode.m_AdventurePlace3 = PlayerStatus.m_Instance.m_AdventurePlace3;
            _SavePlayerDataNode.m_AdventurePlace4 = PlayerStatus.m_Instance.m_AdventurePlace4;
            _SavePlayerDataNode.m_LastBattleIDList = PlayerStatus.m_Instance.m_LastBattleIDList;
            UIStore _UIStore = Game.UI.Get<UIStore>();
            // Store lists are written even when null, and LoadData skips null lists when reading
            // them back.
            _SavePlayerDataNode.m_Store1ItemList = _UIStore.m_Store1ItemList;
            _SavePlayerDataNode.m_Store2ItemList = _UIStore.m_Store2ItemList;
            _SavePlayerDataNode.m_Store3ItemList = _UIStore.m_Store3ItemList;
            _SavePlayerDataNode.m_Store4ItemList = _UIStore.m_Store4ItemList;
            _SavePlayerDataNode.m_Store5ItemList = _UIStore.m_Store5ItemList;
            _SavePlayerDataNode.m_bStore1Open = _UIStore.m_bStore1Open;
            _SavePlayerDataNode.m_bStore2Open = _UIStore.m_bStore2Open;
            _SavePlayerDataNode.m_bStore3Open = _UIStore.m_bStore3Open;
            _SavePlayerDataNode.m_bStore4Open = _UIStore.m_bStore4Open;
            _SavePlayerDataNode.m_bStore5Open = _UIStore.m_bStore5Open;

            UIMap _UIMap = Game.UI.Get<UIMap>();
            _SavePlayerDataNode.m_AdventureID = _UIMap.m_AdventureID;
            _SavePlayerDataNode.m_AdventureIconType = _UIMap.m_AdventureType;
            string strSaveFileDataPathFolder = Application.dataPath + "/Config/SaveData";
            if (!Directory.Exists(strSaveFileDataPathFolder))
            {
                Directory.CreateDirectory(strSaveFileDataPathFolder);
                Debug.LogWarning("建立資料夾 : " + strSaveFileDataPathFolder);
            }
            // For example, iIndex 0 writes Application.dataPath +
            // "/Config/SaveData/SaveData0.Save", the autosave file.
            string strSaveFileDataPath = Application.dataPath + "/Config/SaveData" +
                "/SaveData" + iIndex.ToString() + ".Save";
            JsonFx.Json.JsonWriter _SaveJsonWriter = new JsonFx.Json.JsonWriter(strSaveFileDataPath);
            _SaveJsonWriter.Write(_SavePlayerDataNode);
            _SaveJsonWriter.TextWriter.Close();

            m_PromptGroup.GameObject.SetActive(false);
        }
        /// <summary>
        /// Escape acts like the close button, but only while the screen is open and no prompt is
        /// up. It is ignored while the prompt waits for an answer.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (m_Group.GameObject.activeSelf == true)
                {
                    if (m_PromptGroup.GameObject.activeSelf == false)
                    {
                        BtnCloseOnClick(m_BtnClose.GameObject);
                    }
                }
            }
        }
    }
}
