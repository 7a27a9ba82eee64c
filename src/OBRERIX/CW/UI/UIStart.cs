/*
 * Runs the start menu: AssignControl binds named child controls and hooks their events, hover
 * handlers swap each button's sprite and its Off/ON label pair, and press handlers play a click
 * sound on press-down and act on release. The system panel copies the saved resolution, window
 * mode and language into local fields when it opens, the arrows and toggles change only those
 * fields, and the save button applies them to the screen, to GameSetting and to a JSON file. The
 * volume sliders skip that step and write PlayerPrefs as they move. A language change reloads this
 * layer's labels through m_SetPreLabelWordList.
 */
using UnityEngine;
using System.Collections;
using OBRERIX.CW.UI;
using System.IO;
using System;
using JsonFx.Json;
using System.Collections.Generic;

namespace OBRERIX.CW.UI
{
    ///<summary>
    ///開始介面。
    ///</summary>
    public class UIStart : UILayer
    {
        /// <summary>
        /// Root of the main menu buttons. It is hidden when Start or Load opens another screen, and
        /// Show activates it again.
        /// </summary>
        private Control m_Group;

        private Control m_BtnStart;
        private Control m_BtnLoad;
        private Control m_BtnSystem;
        private Control m_BtnLeave;


        private Control m_MakerMenuGroup;
        private Control m_BtnCloseMakerMenu;

        /// <summary>
        /// Each button has an Off and an ON label, and the hover handlers keep one of each pair
        /// active.
        /// </summary>
        private Control m_LabelStartOff;
        private Control m_LabelStartON;
        private Control m_LabelLoadOff;
        private Control m_LabelLoadON;
        private Control m_LabelSystemOff;
        private Control m_LabelSystemON;
        private Control m_LabelLeaveOff;
        private Control m_LabelLeaveON;


        private Control m_BtnMakerMenu;
        /// <summary>
        /// Fade overlay that MovieIN activates and BlackOutEnd deactivates.
        /// </summary>
        private Control m_BlackBaseGroup;
        private TweenAlpha m_BlackBase_Tween;

        private Control m_SystemGroup;
        private Control m_BtnSaveSystem;

        private Control m_BtnSystemClose;

        private UILabel m_LabelSaveSystem;
        private UILabel m_LabelWidth;
        private UILabel m_LabelHeight;
        private UILabel m_LabelTraditional;
        private UILabel m_LabelSimplified;
        private Control m_BtnLeft;
        private Control m_BtnRight;
        private Control m_BtnWindows;
        private Control m_BtnTraditional;
        private Control m_BtnSimplified;
        /// <summary>
        /// Width and height options are paired by index, so index 2 means 1280x720 and index 5
        /// means 1920x1080. Both arrays need at least six entries, because the arrow handlers clamp
        /// the index to 0..5.
        /// </summary>
        private int[] m_RectWidth = { 640, 854, 1280, 1366, 1600, 1920 };
        private int[] m_RectHeight = { 360, 480, 720, 768, 900, 1080 };
        /// <summary>
        /// Pending resolution option, an index into both arrays. The arrows edit it, and it reaches
        /// GameSetting only on save.
        /// </summary>
        private int m_iRectIndex;
        /// <summary>
        /// Pending window mode: true means windowed and false means fullscreen. Save passes it
        /// negated to Screen.SetResolution.
        /// </summary>
        private bool m_bWindows;
        /// <summary>
        /// Pending language: 0 for traditional ("zh-tw") and 1 for simplified. Save compares it
        /// with the stored style to decide whether text must be reloaded.
        /// </summary>
        private int m_iWordStyle;
        private UISlider m_SoundEffectBar;
        private UISlider m_MusicBar;
        /// <summary>
        /// Language-dependent labels of this layer, collected in AssignControl and reloaded by
        /// ReSetWord after a language change.
        /// </summary>
        private List<SetPreLabelWord> m_SetPreLabelWordList;

        protected override void Awake()
        {
            // Reads both volumes with a default of 1 and writes them back, so the keys hold a
            // value from the first launch on.
            float fMusic = PlayerPrefs.GetFloat("music", 1f);
            float fSE = PlayerPrefs.GetFloat("SoundEffect", 1f);
            PlayerPrefs.SetFloat("music", fMusic);
            PlayerPrefs.SetFloat("SoundEffect", fSE);

            // The list must exist before AssignControl runs, because AssignControl adds to it
            // without a null check.
            m_SetPreLabelWordList = new List<SetPreLabelWord>();
            base.Awake();
        }
        private void Start()
        {
            AudioSourceController.Singleton.ChangeSetting();
        }

        protected override void AssignControl(Transform sender)
        {
            // Controls are matched by the transform's name, and children with any other name stay
            // unbound. A repeated name rebinds the field to the later child, while the earlier
            // child keeps any handler already added.
            switch (sender.name)
            {
                case "Group":
                    {
                        m_Group = sender;

                    }
                    break;
                case "BtnStart":
                    {
                        m_BtnStart = sender;
                        m_BtnStart.OnPress += BtnStartOnPress;
                        m_BtnStart.OnHover += BtnStartOnHover;
                    }
                    break;
                case "LabelStartOff":
                    {
                        m_LabelStartOff = sender;
                        // Each Off/ON label registers its SetPreLabelWord so that a language
                        // switch can reload its text.
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "LabelStartON":
                    {
                        m_LabelStartON = sender;
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "BtnLoad":
                    {
                        m_BtnLoad = sender;
                        m_BtnLoad.OnPress += BtnLoadOnPress;
                        m_BtnLoad.OnHover += BtnLoadOnHover;
                    }
                    break;
                case "LabelLoadOff":
                    {
                        m_LabelLoadOff = sender;
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "LabelLoadON":
                    {
                        m_LabelLoadON = sender;
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "BtnSystem":
                    {
                        m_BtnSystem = sender;
                        m_BtnSystem.OnPress += BtnSystemOnPress;
                        m_BtnSystem.OnHover += BtnSystemOnHover;
                    }
                    break;
                case "LabelSystemOff":
                    {
                        m_LabelSystemOff = sender;
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "LabelSystemON":
                    {
                        m_LabelSystemON = sender;
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "BtnLeave":
                    {
                        m_BtnLeave = sender;
                        // Leave reacts to OnClick rather than OnPress, so it has no press/release
                        // split.
                        m_BtnLeave.OnClick += BtnLeaveOnClick;
                        m_BtnLeave.OnHover += BtnLeaveOnHover;
                    }
                    break;
                case "LabelLeaveOff":
                    {
                        m_LabelLeaveOff = sender;
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "LabelLeaveON":
                    {
                        m_LabelLeaveON = sender;
                        m_SetPreLabelWordList.Add(sender.GetComponent<SetPreLabelWord>());
                    }
                    break;
                case "BtnMakerMenu":
                    {
                        m_BtnMakerMenu = sender;
                        m_BtnMakerMenu.OnClick += BtnMakerMenuOnClick;
                    }
                    break;
                case "MakerMenuGroup":
                    {
                        m_MakerMenuGroup = sender;
                    }
                    break;
                case "BtnCloseMakerMenu":
                    {
                        m_BtnCloseMakerMenu = sender;
                        m_BtnCloseMakerMenu.OnPress += BtnCloseMakerMenuOnPress;
                    }
                    break;
                case "BlackBaseGroup":
                    {
                        m_BlackBaseGroup = sender;
                    }
                    break;

                case "BlackBase":
                    {
                        // Only the tween is kept for the overlay image. BlackBaseGroup is the part
                        // that gets shown and hidden.
                        m_BlackBase_Tween = sender.GetComponent<TweenAlpha>();
                    }
                    break;
                case "SystemGroup":
                    {
                        m_SystemGroup = sender;
                    }
                    break;
                case "BtnSaveSystem":
                    {
                        m_BtnSaveSystem = sender;
                        m_BtnSaveSystem.OnPress += BtnSaveSystemOnPress;
                    }
                    break;
                case "LabelSaveSystem":
                    {
                        m_LabelSaveSystem = sender.GetComponent<UILabel>();
                    }
                    break;
                case "LabelHeight":
                    {
                        m_LabelHeight = sender.GetComponent<UILabel>();
                    }
                    break;
                case "LabelWidth":
                    {
                        m_LabelWidth = sender.GetComponent<UILabel>();
                    }
                    break;
                case "LabelTraditional":
                    {
                        m_LabelTraditional = sender.GetComponent<UILabel>();
                    }
                    break;
                case "LabelSimplified":
                    {
                        m_LabelSimplified = sender.GetComponent<UILabel>();
                    }
                    break;
                case "BtnLeft":
                    {
                        m_BtnLeft = sender;
                        m_BtnLeft.OnPress += BtnLeftOnPress;
                    }
                    break;
                case "BtnRight":
                    {
                        m_BtnRight = sender;
                        m_BtnRight.OnPress += BtnRightOnPress;
                    }
                    break;
                case "BtnWindows":
                    {
                        m_BtnWindows = sender;
                        m_BtnWindows.OnClick += BtnWindowsOnClick;
                    }
                    break;
                case "BtnTraditional":
                    {
                        m_BtnTraditional = sender;
                        m_BtnTraditional.OnClick += BtnTraditionalOnClick;
                    }
                    break;
                case "BtnSimplified":
                    {
                        m_BtnSimplified = sender;
                        m_BtnSimplified.OnClick += BtnSimplifiedOnClick;
                    }
                    break;
                case "MusicBar":
                    {
                        // The sliders hook OnDrag to store the volume while dragging, and keep the
                        // UISlider so its value can be read.
                        Control Obj = sender;
                        Obj.OnDrag += MusicBarOnDrag;
                        m_MusicBar = sender.GetComponent<UISlider>();
                    }
                    break;
                case "SoundEffectBar":
                    {
                        Control Obj = sender;
                        Obj.OnDrag += SoundEffectBarOnDrag;
                        m_SoundEffectBar = sender.GetComponent<UISlider>();
                    }
                    break;
                case "BtnSystemClose":
                    {

                        m_BtnSystemClose = sender;
                        m_BtnSystemClose.OnClick += BtnSystemCloseOnClick;
                    }
                    break;

            }
        }

        public void MovieIN()
        {
            // The overlay is activated before its tween plays forward, and the menu group is shown
            // at the same time.
            m_BlackBaseGroup.GameObject.SetActive(true);
            m_BlackBase_Tween.Play(true);
            Show();
        }

        public void BlackOutEnd()
        {
            m_BlackBaseGroup.GameObject.SetActive(false);
        }

        public void Show()
        {
            m_Group.GameObject.SetActive(true);
        }
        private void BtnStartOnPress(GameObject go, bool bState)
        {
            // bState is true on press-down and false on release, so the sound plays on press and
            // the action runs on release.
            if (bState)
            {
                AudioSourceController.Singleton.PlayUISource("Sys01");
            }
            else
            {
                // The character creation screen opens after a 0.3 second delay rather than at
                // once.
                StartCoroutine(WaitStart(0.3f));
            }
        }

        private IEnumerator WaitStart(float fWaitTime)
        {
            yield return new WaitForSeconds(fWaitTime);
            // After the delay, shows the creation screen with arguments 0 and null. The Start
            // button is then reset to its unhovered look, since the group is hidden before any
            // hover-out arrives.
            Game.UI.Get<UICreatePlayer>().Show(0, null);

            m_BtnStart.SpriteName = "UIStartBtn1";
            m_Group.GameObject.SetActive(false);
            m_LabelStartOff.GameObject.SetActive(true);
            m_LabelStartON.GameObject.SetActive(false);
        }

        /// <summary>
        /// Hovering in shows sprite UIStartBtn2 and the ON label; hovering out restores UIStartBtn1
        /// and the Off label. The Load, System and Leave hover handlers follow the same pattern.
        /// </summary>
        private void BtnStartOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnStart.SpriteName = "UIStartBtn2";
                m_LabelStartOff.GameObject.SetActive(false);
                m_LabelStartON.GameObject.SetActive(true);
            }
            else
            {
                m_BtnStart.SpriteName = "UIStartBtn1";
                m_LabelStartOff.GameObject.SetActive(true);
                m_LabelStartON.GameObject.SetActive(false);
            }
        }


        private void BtnLoadOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                AudioSourceController.Singleton.PlayUISource("Sys01");
            }
            else
            {
                // Opens the save/load screen in SL_LOAD; the hover state is reset because the
                // menu is hidden before any hover-out event can arrive.
                Game.UI.Get<UISaveLoad>().Show((int)SaveLoadMenu_State.SL_LOAD);

                m_BtnLoad.SpriteName = "UIStartBtn1";
                m_Group.GameObject.SetActive(false);
                m_LabelLoadOff.GameObject.SetActive(true);
                m_LabelLoadON.GameObject.SetActive(false);
            }
        }

        private void BtnLoadOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnLoad.SpriteName = "UIStartBtn2";
                m_LabelLoadOff.GameObject.SetActive(false);
                m_LabelLoadON.GameObject.SetActive(true);
            }
            else
            {
                m_BtnLoad.SpriteName = "UIStartBtn1";
                m_LabelLoadOff.GameObject.SetActive(true);
                m_LabelLoadON.GameObject.SetActive(false);
            }
        }

        private void BtnLeaveOnClick(GameObject go)
        {
            AudioSourceController.Singleton.PlayUISource("Sys01");
            // Application.Quit has no effect when running in the editor.
            Application.Quit();
        }

        private void BtnLeaveOnHover(GameObject go,bool bState)
        {
            if (bState)
            {
                m_BtnLeave.SpriteName = "UIStartBtn2";
                m_LabelLeaveOff.GameObject.SetActive(false);
                m_LabelLeaveON.GameObject.SetActive(true);
            }
            else
            {
                m_BtnLeave.SpriteName = "UIStartBtn1";
                m_LabelLeaveOff.GameObject.SetActive(true);
                m_LabelLeaveON.GameObject.SetActive(false);
            }
        }

        private void BtnMakerMenuOnClick(GameObject go)
        {
            // The maker menu opens on click and closes on release of its close button. Esc in
            // Update does not close it.
            m_MakerMenuGroup.GameObject.SetActive(true);
        }
        private void BtnCloseMakerMenuOnPress(GameObject go, bool bState)
        {
            if (!bState)
            {
                m_MakerMenuGroup.GameObject.SetActive(false);
            }
        }

        private void BtnSystemOnPress(GameObject go, bool bState)
        {
            // On press-down, every control of the system panel is reloaded from the saved state,
            // which discards edits left from a panel closed without saving. The panel itself
            // appears on release.
            if (bState)
            {
                AudioSourceController.Singleton.PlayUISource("Sys01");
                m_SoundEffectBar.value = PlayerPrefs.GetFloat("SoundEffect", 1f);
                m_MusicBar.value = PlayerPrefs.GetFloat("music", 1f);

                m_bWindows = GameSetting.m_Instance.m_SettingDataNode.m_bWindows;
                // The height label is visible only in windowed mode, matching BtnWindowsOnClick.
                if (!m_bWindows)
                {
                    m_BtnWindows.SpriteName = "UIStartBtn9";
                    m_LabelHeight.gameObject.SetActive(false);
                }
                else
                {
                    m_BtnWindows.SpriteName = "UIStartBtn10";
                    m_LabelHeight.gameObject.SetActive(true);
                }
                // The index comes straight from the saved settings and is used to index both
                // arrays.
                m_iRectIndex = GameSetting.m_Instance.m_SettingDataNode.m_iRectIndex;
                m_LabelHeight.text = m_RectHeight[m_iRectIndex].ToString();
                m_LabelWidth.text = m_RectWidth[m_iRectIndex].ToString();
                // Any style other than "zh-tw" counts as simplified (1). The selected button gets
                // sprite UIStartBtn10 and the warmer label colors; the other gets UIStartBtn9 and
                // the greyer colors.
                if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
                {
                    m_iWordStyle = 0;
                    m_BtnTraditional.SpriteName = "UIStartBtn10";
                    m_BtnSimplified.SpriteName = "UIStartBtn9";
                    m_LabelTraditional.color = new Color(0.92f, 0.79f, 0.45f);
                    m_LabelTraditional.effectColor = new Color(0.35f, 0.35f, 0.16f);
                    m_LabelSimplified.color = new Color(0.7f, 0.67f, 0.6f);
                    m_LabelSimplified.effectColor = new Color(0.22f, 0.22f, 0.18f);
                }
                else
                {
                    m_iWordStyle = 1;
                    m_BtnTraditional.SpriteName = "UIStartBtn9";
                    m_BtnSimplified.SpriteName = "UIStartBtn10";
                    m_LabelTraditional.color = new Color(0.7f, 0.67f, 0.6f);
                    m_LabelTraditional.effectColor = new Color(0.22f, 0.22f, 0.18f);
                    m_LabelSimplified.color = new Color(0.92f, 0.79f, 0.45f);
                    m_LabelSimplified.effectColor = new Color(0.35f, 0.35f, 0.16f);
                }
            }
            else
            {
                m_SystemGroup.GameObject.SetActive(true);
            }
        }

        private void BtnSystemOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnSystem.SpriteName = "UIStartBtn2";
                m_LabelSystemOff.GameObject.SetActive(false);
                m_LabelSystemON.GameObject.SetActive(true);
            }
            else
            {
                m_BtnSystem.SpriteName = "UIStartBtn1";
                m_LabelSystemOff.GameObject.SetActive(true);
                m_LabelSystemON.GameObject.SetActive(false);
            }
        }

        ///<summary>
        ///切換 繁體。
        ///</summary>
        private void BtnTraditionalOnClick(GameObject go)
        {
            // Clicking the language that is already selected does nothing. A change stays pending
            // until the save button is released.
            if (m_iWordStyle == 0)
            {
                return;
            }
            m_iWordStyle = 0;
            m_BtnTraditional.SpriteName = "UIStartBtn10";
            m_BtnSimplified.SpriteName = "UIStartBtn9";
            m_LabelTraditional.color = new Color(0.92f, 0.79f, 0.45f);
            m_LabelTraditional.effectColor = new Color(0.35f, 0.35f, 0.16f);
            m_LabelSimplified.color = new Color(0.7f, 0.67f, 0.6f);
            m_LabelSimplified.effectColor = new Color(0.22f, 0.22f, 0.18f);
        }

        ///<summary>
        ///切換 簡體。
        ///</summary>
        private void BtnSimplifiedOnClick(GameObject go)
        {
            if (m_iWordStyle == 1)
            {
                return;
            }
            m_iWordStyle = 1;
            m_BtnTraditional.SpriteName = "UIStartBtn9";
            m_BtnSimplified.SpriteName = "UIStartBtn10";
            m_LabelTraditional.color = new Color(0.7f, 0.67f, 0.6f);
            m_LabelTraditional.effectColor = new Color(0.22f, 0.22f, 0.18f);
            m_LabelSimplified.color = new Color(0.92f, 0.79f, 0.45f);
            m_LabelSimplified.effectColor = new Color(0.35f, 0.35f, 0.16f);
        }

        ///<summary>
        ///切換 窗口/全螢幕。
        ///</summary>
        private void BtnWindowsOnClick(GameObject go)
        {
            // This flips only the pending mode; the screen itself changes on save.
            if (m_bWindows)
            {
                m_bWindows = false;
                m_LabelHeight.gameObject.SetActive(false);
                m_BtnWindows.SpriteName = "UIStartBtn9";//無框
            }
            else
            {
                m_bWindows = true;
                m_LabelHeight.gameObject.SetActive(true);
                m_BtnWindows.SpriteName = "UIStartBtn10"; //有框
            }
        }

        private void BtnLeftOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnLeft.SpriteName = "UIStartBtn4";
            }
            else
            {
                m_BtnLeft.SpriteName = "UIStartBtn3";
                // On release, steps one option down and stops at 0. From index 1 (854x480) it goes
                // to 0 (640x360), and from 0 it stays at 0. The sprite is UIStartBtn4 while
                // pressed and UIStartBtn3 after release.
                m_iRectIndex = (m_iRectIndex - 1) < 0 ? 0 : m_iRectIndex - 1;
                m_LabelHeight.text = m_RectHeight[m_iRectIndex].ToString();
                m_LabelWidth.text = m_RectWidth[m_iRectIndex].ToString();
            }
        }

        private void BtnRightOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnRight.SpriteName = "UIStartBtn4";
            }
            else
            {
                m_BtnRight.SpriteName = "UIStartBtn3";
                // Steps one option up and stops at 5. From 3 (1366x768) it goes to 4 (1600x900),
                // and at 5 (1920x1080) it stays.
                m_iRectIndex = (m_iRectIndex + 1) > 5 ? 5 : m_iRectIndex + 1;
                m_LabelHeight.text = m_RectHeight[m_iRectIndex].ToString();
                m_LabelWidth.text = m_RectWidth[m_iRectIndex].ToString();
            }
        }

        private void BtnSaveSystemOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                // Pressed look: sprite UIStartBtn6 plus the dark pressed label colors. Every
                // setting is applied on release.
                m_BtnSaveSystem.SpriteName = "UIStartBtn6";
                SetLabelColor(m_LabelSaveSystem, bState);
            }
            else
            {
                m_BtnSaveSystem.SpriteName = "UIStartBtn5";
                SetLabelColor(m_LabelSaveSystem, bState);
                // Windowed mode uses the selected option. Fullscreen always uses option 5
                // (1920x1080), whatever index was chosen. The third argument means fullscreen,
                // hence !m_bWindows.
                if (m_bWindows)
                {
                    Screen.SetResolution(m_RectWidth[m_iRectIndex], m_RectHeight[m_iRectIndex], !m_bWindows);
                }
                else
                {
                    Screen.SetResolution(m_RectWidth[5], m_RectHeight[5], !m_bWindows);
                }
                GameSetting.m_Instance.m_SettingDataNode.m_bWindows = m_bWindows;
                // The index is stored even in fullscreen, so the windowed choice is still selected
                // when the panel is reopened.
                GameSetting.m_Instance.m_SettingDataNode.m_iRectIndex = m_iRectIndex;
                // Text is reloaded only when the pending language differs from the stored one. For
                // example, stored "zh-tw" with m_iWordStyle 1 becomes "zh-cn" and triggers a
                // reload, while stored "zh-tw" with 0 leaves the text alone.
                bool bReLoadData = false;
                if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
                {
                    if (m_iWordStyle == 1)
                    {
                        bReLoadData = true;
                        GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle = "zh-cn";
                    }
                }
                else
                {
                    if (m_iWordStyle == 0)
                    {
                        bReLoadData = true;
                        GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle = "zh-tw";
                    }
                }
                if (bReLoadData)
                {
                    // The new style is applied before the game data reloads. After that, the
                    // labels registered in GameSetting and in this layer reread their text.
                    GameSetting.m_Instance.SetWordStyle();
                    Game.ReLoadData();
                    for (int i = 0; i < GameSetting.m_Instance.m_SetLabelWordList.Count; i++)
                    {
                        GameSetting.m_Instance.m_SetLabelWordList[i].ReLoad();
                    }
                    ReSetWord();
                }
                // The settings node is written as JSON on every save, whether or not anything
                // changed. Closing the TextWriter flushes the text and releases the file.
                string szFilePath = Application.dataPath + "/Config/GameSetting/GameSetting.Save";
                JsonWriter Writer = new JsonWriter(szFilePath);
                Writer.Write(GameSetting.m_Instance.m_SettingDataNode);
                Writer.TextWriter.Close();
            }
        }

        /// <summary>
        /// Rereads the text of every language label collected in AssignControl.
        /// </summary>
        public void ReSetWord()
        {
            for (int i = 0; i < m_SetPreLabelWordList.Count; i++)
            {
                m_SetPreLabelWordList[i].ReLoad();
            }
        }

        /// <summary>
        /// Does the same as SoundEffectBarOnDrag without the event arguments: it stores the slider
        /// value and sets NGUITools.soundVolume, the volume NGUI uses for its UI sounds.
        /// </summary>
        public void SoundEffectBarOnPress()
        {
            PlayerPrefs.SetFloat("SoundEffect", m_SoundEffectBar.value);
            NGUITools.soundVolume = m_SoundEffectBar.value;
        }

        private void SoundEffectBarOnDrag(GameObject go, Vector2 delta)
        {
            PlayerPrefs.SetFloat("SoundEffect", m_SoundEffectBar.value);
            NGUITools.soundVolume = m_SoundEffectBar.value;
        }

        /// <summary>
        /// Stores the slider value under the same "music" key that Awake seeds, then calls
        /// ChangeSetting.
        /// </summary>
        public void MusicBarOnPress()
        {
            PlayerPrefs.SetFloat("music", m_MusicBar.value);
            AudioSourceController.Singleton.ChangeSetting();
        }

        private void MusicBarOnDrag(GameObject go, Vector2 delta)
        {
            PlayerPrefs.SetFloat("music", m_MusicBar.value);
            AudioSourceController.Singleton.ChangeSetting();
        }

        /// <summary>
        /// bState true gives dark text with a white outline for the pressed look. False gives light
        /// text with a dark brown outline.
        /// </summary>
        private void SetLabelColor(UILabel _UILabel, bool bState)
        {
            if (bState)
            {
                _UILabel.color = new Color(0.07f, 0.07f, 0.07f, 1f);
                _UILabel.effectColor = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                _UILabel.color = new Color(0.96f, 0.94f, 0.86f, 1f);
                _UILabel.effectColor = new Color(0.24f, 0.18f, 0.14f, 1f);
            }
        }


        /// <summary>
        /// Closing hides the panel without saving, and the next open reloads the saved values.
        /// </summary>
        private void BtnSystemCloseOnClick(GameObject go)
        {
            m_SystemGroup.GameObject.SetActive(false);
        }

        private void Update()
        {
            // Esc closes the system panel only while both the menu group and the panel are active;
            // otherwise this handler ignores the key.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (m_Group.GameObject.activeSelf)
                {
                    if (m_SystemGroup.GameObject.activeSelf)
                    {
                        m_SystemGroup.GameObject.SetActive(false);
                        return;
                    }
                }
            }
        }
    }
}
