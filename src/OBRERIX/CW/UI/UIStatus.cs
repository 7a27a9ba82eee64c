/*
 * Drives a five-tab character screen made of NGUI controls. The tabs hold a status panel with
 * three equipment slots and a filtered item grid (tooltips, stat comparison, equipping), a Wugong
 * grid with Kofu slots and a level-up panel, a talent list, a Wuxia NPC list, and system settings
 * (resolution, text style, volume, save, load, return to start). Awake pre-sizes index-addressed
 * lists, AssignControl binds named children and their event handlers, and Show resets state and
 * opens tab 0. All four grids share m_BackpackIndexList, m_iBackpackIndex, m_iLineCount and
 * m_BackpackData, so each tab rebuilds them on entry and its handlers read that tab's mapping.
 * Update animates the item scroll bar and handles Escape.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Spine.Unity;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// Fields are grouped by panel: status, item grid and tooltip, Wugong and Kofu, level-up,
    /// talent, Wuxia and system. Most are assigned once in AssignControl from a child with a
    /// matching name and stay null if no such child exists, so every method that touches them
    /// assumes the prefab supplies each name.
    /// </summary>
    public class UIStatus : UILayer
    {
        /// <summary>
        /// Root of the whole screen. Update handles Escape only while it is active, and the close,
        /// save, load and return-to-start handlers deactivate it.
        /// </summary>
        private Control m_Group;

        /// <summary>
        /// BtnChangeOnPress swaps these two groups so only one is visible at a time; m_bShowWord
        /// records which one is showing.
        /// </summary>
        private Control m_StatusGroup;
        private Control m_StatusExplanationGroup;
        /// <summary>
        /// Closing goes through BtnCloseOnClick, which Update also calls on Escape, passing this
        /// control's object.
        /// </summary>
        private Control m_BtnClose;
        private Control m_LabelName;

        /// <summary>
        /// Double-clicking a box unequips slot 0, 1 or 2, and CheckEquipment matches a drop target
        /// by these objects' names ("WeaponryBox", "ArmorBox", "AccessoriesBox").
        /// </summary>
        private Control m_WeaponryBox;
        private Control m_ArmorBox;
        private Control m_AccessoriesBox;

        /// <summary>
        /// Show the equipped item's texture and are deactivated whenever the matching slot is
        /// empty.
        /// </summary>
        private Control m_WeaponryImage;
        private Control m_ArmorImage;
        private Control m_AccessoriesImage;

        private Control m_BtnChange;
        /// <summary>
        /// Word labels for the five attribute levels, filled from word table 2 in SetPlayerStatus.
        /// The Lv labels that follow show the numeric levels and open the experience tip on hover.
        /// </summary>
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
        /// <summary>
        /// Divider that is shown on every tab except tab 4.
        /// </summary>
        private Control m_LineImage;
        /// <summary>
        /// One shared tip that LabelStatusOnHover, LabelResistanceOnHover and AttributesOnHover
        /// move beside the hovered label and fill with text.
        /// </summary>
        private Control m_StatusTip;
        private Control m_LabelStatusTip;

        /// <summary>
        /// Numeric stat labels: SetPlayerStatus writes the current values, ReSetStatusLabelColor
        /// resets them to white, and SetItemComparing overwrites them with previewed values and red
        /// or green colours until the next SetPlayerStatus.
        /// </summary>
        private UILabel m_LabelHp;
        private UILabel m_LabelMp;
        private UILabel m_LabelAtk;
        private UILabel m_LabelDef;
        private UILabel m_LabelViolentM;
        private UILabel m_LabelViolentP;
        private UILabel m_LabelDodg;
        private UILabel m_LabelHit;
        private UILabel m_LabelSpeed;

        /// <summary>
        /// Spine animator on the player portrait; Show swaps its skeleton data to the player's
        /// character each time the screen opens.
        /// </summary>
        private SkeletonAnimator m_SkeletonAnimator;

        /// <summary>
        /// Fourteen arrows indexed by stat type, the same numbering UtilityNode.m_iType uses in
        /// SetItemComparing: 0 Hp, 1 Mp, 2 Atk, 3 Def, 4 ViolentP, 5 ViolentM, 6 Dodg, 7 Hit, 8
        /// Speed, 9 to 13 resistances 1 to 5.
        /// </summary>
        private List<Control> m_UpDownImageList;
        /// <summary>
        /// Five tab buttons and their labels, placed by the BtnIndex or LabelIndex of each control;
        /// the index equals the tab number held in m_iTabIndex.
        /// </summary>
        private List<Control> m_BtnTabList;
        private List<Control> m_LabelTabList;
        /// <summary>
        /// Resistance label i shows PlayerStatus.m_fResistance(i + 1).
        /// </summary>
        private List<UILabel> m_LabelResistanceList;
        /// <summary>
        /// Maps a grid position (row * 4 + column) to an index in the source list of the tab that
        /// is showing: m_CarryItemList for items, m_WuGongList for Wugong, m_TalentList for talents
        /// and m_NpcStatusNodeList for Wuxia. SetBackpackIndex, SetWugongIndex, SetTalentIndex and
        /// SetWuxiaIndex each clear and rebuild it, so any handler that reads it assumes its own
        /// tab built it last.
        /// </summary>
        private List<int> m_BackpackIndexList;

        /// <summary>
        /// Cells per grid row. Every grid position is computed as line * m_iItemCount + column, and
        /// line counts are rounded up from the list size divided by this value.
        /// </summary>
        private int m_iItemCount = 4;

        /// <summary>
        /// BackpackData of the item or Wugong cell that was last pressed. The click, double-click,
        /// drop (CheckEquipment, CheckWugong) and practice handlers read it, so they rely on a
        /// press on that cell before they run.
        /// </summary>
        private BackpackData m_BackpackData;

        /// <summary>
        /// Selected grid position, or -1 for none. Row fillers compare each cell's position with it
        /// to choose the highlighted background, and the talent and Wuxia panels use it to pick
        /// which entry to describe (0, the first entry, on tab entry).
        /// </summary>
        private int m_iBackpackIndex;
        /// <summary>
        /// Active tab: 0 equipment and items, 1 Wugong, 2 talents, 3 Wuxia, 4 system.
        /// </summary>
        private int m_iTabIndex;

        /// <summary>
        /// Row count of the current grid, never below 4 after a rebuild, because a grid with fewer
        /// rows is padded to the four fixed rows with wrapping turned off.
        /// </summary>
        private int m_iLineCount;

        /// <summary>
        /// True while the explanation group replaces the stat group.
        /// </summary>
        private bool m_bShowWord;
        /// <summary>
        /// Set by BattleShow and cleared on close. While it is set only tab 0 is offered, and
        /// closing hands control back to UIBattle instead of the map.
        /// </summary>
        private bool m_bBattleShow;
        /// <summary>
        /// Set while a UITeaching page opened from this screen is up. It stops Escape in Update
        /// until TeachingClose clears it.
        /// </summary>
        private bool m_bTeaching;

        /// <summary>
        /// Set on entering tabs 1 to 3 so the next grid rebuild also re-enables UIGrid (Wugong,
        /// talent) or calls Resize (Wuxia); the rebuild clears it. It is a different field from
        /// m_bResetSlider.
        /// </summary>
        private bool m_bReSetSlider;

        private Control m_LabelTooltip;
        private Control m_LabelItemName;
        private Control m_TooltipBackgroud;
        private Control m_ItemTooltipGroup;
        /// <summary>
        /// Fourteen effect icon and label slots in the item tooltip, filled in order with an item's
        /// non-zero effects.
        /// </summary>
        private List<Control> m_AddIconList;
        private List<Control> m_LabelItemAddList;
        private Control m_ItemWrapContent;
        private Control m_ItemScrollView;
        private Control m_ItemScrollBar;
        private Control m_BtnKindGroup;
        private Control m_LabelEffect;
        /// <summary>
        /// The item scroll bar's UISlider, which Update animates back toward m_fNowValue.
        /// </summary>
        private UISlider m_ItemUISlider;
        /// <summary>
        /// Item cell that was hovered last. After a double-click equip the tooltip is rebuilt from
        /// it, so the tooltip follows whatever item the rebuilt grid now puts in that cell.
        /// </summary>
        private GameObject m_ItemImage;
        /// <summary>
        /// Five kind filter buttons and labels, indexed like m_iItemType.
        /// </summary>
        private List<Control> m_BtnKindList;
        private List<Control> m_LabelKindList;
        /// <summary>
        /// One node per row object in the item grid. A node keeps the row and its background, image
        /// and amount cells so the rows can be re-pointed at any line while scrolling.
        /// </summary>
        private List<BackPackRowNode> m_BackPackRowNodeList;
        /// <summary>
        /// Item filter used by SetBackpackIndex: 0 kinds 2 and 3, 1 kind 5, 2 kinds 0 and 1, 3 kind
        /// 6, 4 kind 4.
        /// </summary>
        private int m_iItemType;
        /// <summary>
        /// Set after an equip so Update scrolls the item bar from 0 back to m_fNowValue over
        /// several frames, then cleared.
        /// </summary>
        private bool m_bResetSlider;
        /// <summary>
        /// Scroll bar value saved before a rebuild resets it to 0. Update restores the item bar
        /// from it gradually, and BtnPracticeOnPress restores the Wugong bar from it at once.
        /// </summary>
        private float m_fNowValue;

        private Control m_KofuGroup;
        private Control m_WugongScrollView;
        private Control m_WugongWrapContent;
        private Control m_WugongScrollBar;
        private UISlider m_WugongUISlider;
        private Control m_WugongTooltip;
        private Control m_WugongColorImage;
        private Control m_LabelWugongName;
        private Control m_LabelWugongMp;
        private Control m_LabelAttributes;
        private Control m_LabelAdd;
        private Control m_WugongTooltipBackgroud;
        /// <summary>
        /// Five Kofu slots, indexed by ImageIndex in the same order as PlayerStatus.m_EquipWugong.
        /// </summary>
        private List<Control> m_KofuBoxList;
        private List<Control> m_KofuIconList;
        private List<Control> m_WugongAddIconList;
        private List<Control> m_LabelWugongAddList;
        /// <summary>
        /// Row nodes for the Wugong grid; each keeps its backgrounds, images, level labels and up
        /// icons.
        /// </summary>
        private List<WugongRowNode> m_WugongRowList;

        private Control m_UpWugongGroup;
        private Control m_BtnCloseUpWugong;
        private Control m_LabelUpWugongName;
        private Control m_BtnPractice;
        private Control m_LabelNowLv;
        private Control m_LabelUpLv;
        private Control m_LabelLessExp;
        private Control m_LabelNowExp;
        private UILabel m_LabelPractice;
        /// <summary>
        /// Six rows of the level-up panel, one per non-zero growth effect: icon, current value and
        /// value after the level-up.
        /// </summary>
        private List<Control> m_AttributesImageList;
        private List<Control> m_LabelNowValue;
        private List<Control> m_LabelUpDataValue;

        private Control m_TalentGroup;
        private Control m_LabelTalent;
        private Control m_LabelTalentName;
        private Control m_TalentScrollView;
        private Control m_TalentScrollBar;
        private Control m_TalentWrapContent;
        /// <summary>
        /// Row nodes for the talent grid; each keeps backgrounds and icons only.
        /// </summary>
        private List<TalentRowNode> m_TalentRowList;

        private Control m_WuxiaGroup;
        private Control m_LabelWuxiaName;
        private Control m_LabelPlace;
        private Control m_LabelFriendly;
        private Control m_LabelPersonality;
        private Control m_LabelFeeling;
        private Control m_BtnVoice;
        private Control m_BtnExplanation;
        private Control m_WuxiaTooltipGroup;
        private Control m_LabelWuxiaNarrative;
        private Control m_BtnCloseWuxiaTooltip;
        private Control m_WuxiaScrollView;
        private Control m_WuxiaWrapContent;
        private Control m_WuxiaScrollBar;
        /// <summary>
        /// Row nodes for the Wuxia grid; each keeps backgrounds and NPC heads.
        /// </summary>
        private List<WuxiaRowNode> m_WuxiaRowList;

        private Control m_SystemGroup;
        private Control m_BtnSave;
        private Control m_BtnLoad;
        private Control m_BtnGoStart;
        private UILabel m_LabelSave;
        private UILabel m_LabelLoad;
        private UILabel m_LabelGoStart;
        private Control m_BtnSaveSystem;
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
        /// Sliders whose values are kept in PlayerPrefs under "SoundEffect" and "music"; Show reads
        /// both back with a default of 1.0.
        /// </summary>
        private UISlider m_SoundEffectBar;
        private UISlider m_MusicBar;
        /// <summary>
        /// Index into m_RectWidth and m_RectHeight, kept between 0 and 5 by the arrow buttons; it
        /// is written to the settings only when the settings are saved.
        /// </summary>
        private int m_iRectIndex;
        /// <summary>
        /// Pending windowed choice. It takes effect only when BtnSaveSystemOnPress applies the
        /// resolution and stores it.
        /// </summary>
        private bool m_bWindows;
        /// <summary>
        /// Pending text style: 0 when the setting is "zh-tw" (Traditional button lit), 1 otherwise
        /// (Simplified button lit). It is written to the settings only on save.
        /// </summary>
        private int m_iWordStyle;

        /// <summary>
        /// Parallel resolution tables: entry i is m_RectWidth[i] by m_RectHeight[i], e.g. index 2
        /// is 1280 by 720. Windowed mode uses the chosen entry, fullscreen always uses index 5.
        /// </summary>
        private int[] m_RectWidth = new int[] { 640, 854, 1280, 1366, 1600, 1920 };
        private int[] m_RectHeight = new int[] { 360, 480, 720, 768, 900, 1080 };

        protected override void Awake()
        {
            // AssignControl stores controls into these lists by index, and Set operations on a
            // List need an existing slot, so each list is given its slots here, before base.Awake.
            m_UpDownImageList = new List<Control>();
            m_BtnTabList = new List<Control>();
            m_LabelTabList = new List<Control>();
            m_LabelResistanceList = new List<UILabel>();
            m_BtnKindList = new List<Control>();
            m_LabelKindList = new List<Control>();
            m_KofuBoxList = new List<Control>();

            m_BackPackRowNodeList = new List<BackPackRowNode>();
            m_BackpackIndexList = new List<int>();

            m_AddIconList = new List<Control>();
            m_LabelItemAddList = new List<Control>();

            m_KofuIconList = new List<Control>();

            m_WugongAddIconList = new List<Control>();
            m_LabelWugongAddList = new List<Control>();
            m_WugongRowList = new List<WugongRowNode>();
            m_WuxiaRowList = new List<WuxiaRowNode>();
            m_TalentRowList = new List<TalentRowNode>();

            m_AttributesImageList = new List<Control>();
            m_LabelNowValue = new List<Control>();
            m_LabelUpDataValue = new List<Control>();

            // Five slots each for tabs, tab labels, resistance labels, kind buttons and labels,
            // and Kofu icons and boxes, plus one row node per grid row. A node's m_iIndex matches
            // the RowIndex component that AssignControl and the row fillers use to find it.
            for (int i = 0; i < 5; i++)
            {
                m_BtnTabList.Add(null);
                m_LabelTabList.Add(null);
                m_LabelResistanceList.Add(null);
                m_BtnKindList.Add(null);
                m_LabelKindList.Add(null);
                m_KofuIconList.Add(null);
                m_KofuBoxList.Add(null);
                // Row nodes are created here and filled in AssignControl, which stores the row
                // object and appends each cell to the node named by the cell's m_iRowIndex.
                BackPackRowNode iBackPackRowNode = new BackPackRowNode();
                iBackPackRowNode.m_iIndex = i;
                m_BackPackRowNodeList.Add(iBackPackRowNode);

                WugongRowNode iWugongRowNode = new WugongRowNode();
                iWugongRowNode.m_iIndex = i;
                m_WugongRowList.Add(iWugongRowNode);

                WuxiaRowNode iWuxiaRowNode = new WuxiaRowNode();
                iWuxiaRowNode.m_iIndex = i;
                m_WuxiaRowList.Add(iWuxiaRowNode);

                TalentRowNode iTalentRowNode = new TalentRowNode();
                iTalentRowNode.m_iIndex = i;
                m_TalentRowList.Add(iTalentRowNode);
            }

            // The level-up panel has six attribute rows.
            for (int i = 0; i < 6; i++)
            {
                m_AttributesImageList.Add(null);
                m_LabelNowValue.Add(null);
                m_LabelUpDataValue.Add(null);
            }

            // Fourteen slots, one per stat type 0 to 13, for the comparison arrows and for the
            // effect lines of both tooltips.
            for (int i = 0; i < 14; i++)
            {
                m_UpDownImageList.Add(null);

                m_AddIconList.Add(null);
                m_LabelItemAddList.Add(null);

                m_WugongAddIconList.Add(null);
                m_LabelWugongAddList.Add(null);
            }
            // Called after the lists exist, since AssignControl indexes into them.
            base.Awake();
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Routes each child by its object name. Single controls go into fields; repeated controls
        /// are stored in the pre-sized lists at the index on their BtnIndex, LabelIndex or
        /// ImageIndex component; grid cells are appended to the row node named by their
        /// BackpackData.m_iRowIndex. Event handlers are attached in the same step. A child whose
        /// name matches no case is ignored.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "StatusGroup":
                    m_StatusGroup = sender;
                    break;
                case "StatusExplanationGroup":
                    m_StatusExplanationGroup = sender;
                    break;
                case "PlayerImage":
                    // The portrait keeps only its SkeletonAnimator, which Show re-points to the
                    // player's skeleton.
                    m_SkeletonAnimator = sender.GetComponent<Spine.Unity.SkeletonAnimator>();
                    break;
                case "BtnTab":
                    Control tempControl = sender;
                    tempControl.OnClick += BtnTabOnClick;
                    // The BtnIndex value picks the tab slot and must be 0 to 4, the size Awake
                    // gave m_BtnTabList.
                    m_BtnTabList[tempControl.GetComponent<BtnIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelTab":
                    tempControl = sender;
                    m_LabelTabList[tempControl.GetComponent<LabelIndex>().m_iIndex] = tempControl;
                    break;
                case "BtnClose":
                    m_BtnClose = sender;
                    m_BtnClose.OnClick += BtnCloseOnClick;
                    break;
                case "LabelName":
                    m_LabelName = sender;
                    break;
                case "WeaponryBox":
                    m_WeaponryBox = sender;
                    m_WeaponryBox.OnDoubleClick += WeaponryBoxOnDoubleClick;
                    m_WeaponryBox.OnHover += WeaponryBoxOnHover;
                    break;
                case "ArmorBox":
                    m_ArmorBox = sender;
                    m_ArmorBox.OnDoubleClick += ArmorBoxOnDoubleClick;
                    m_ArmorBox.OnHover += ArmorBoxOnHover;
                    break;
                case "AccessoriesBox":
                    m_AccessoriesBox = sender;
                    m_AccessoriesBox.OnDoubleClick += AccessoriesBoxOnDoubleClick;
                    m_AccessoriesBox.OnHover += AccessoriesBoxOnHover;
                    break;
                case "WeaponryImage":
                    m_WeaponryImage = sender;
                    break;
                case "ArmorImage":
                    m_ArmorImage = sender;
                    break;
                case "AccessoriesImage":
                    m_AccessoriesImage = sender;
                    break;
                case "BtnChange":
                    m_BtnChange = sender;
                    m_BtnChange.OnPress += BtnChangeOnPress;
                    break;
                // The nine stat labels share LabelStatusOnHover, which reads a LabelIndex from the
                // hovered object, so each label needs one. Its value picks the tip word 210 +
                // index.
                case "LabelHp":
                    tempControl = sender;
                    m_LabelHp = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelMp":
                    tempControl = sender;
                    m_LabelMp = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelAtk":
                    tempControl = sender;
                    m_LabelAtk = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelDef":
                    tempControl = sender;
                    m_LabelDef = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelViolentM":
                    tempControl = sender;
                    m_LabelViolentM = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelViolentP":
                    tempControl = sender;
                    m_LabelViolentP = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelDodg":
                    tempControl = sender;
                    m_LabelDodg = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelHit":
                    tempControl = sender;
                    m_LabelHit = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelSpeed":
                    tempControl = sender;
                    m_LabelSpeed = sender.GetComponent<UILabel>();
                    tempControl.OnHover += LabelStatusOnHover;
                    break;
                case "LabelResistance":
                    tempControl = sender;
                    // The LabelIndex both places the label in m_LabelResistanceList and, in
                    // LabelResistanceOnHover, picks the tip word 219 + index.
                    m_LabelResistanceList[tempControl.GetComponent<LabelIndex>().m_iIndex] = tempControl.GetComponent<UILabel>();
                    tempControl.OnHover += LabelResistanceOnHover;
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
                // AttributesOnHover reads the LabelIndex of these five labels in the order savvy
                // 0, smart 1, courage 2, dingli 3, charm 4.
                case "LabelSavvyLv":
                    m_LabelSavvyLv = sender;
                    m_LabelSavvyLv.OnHover += AttributesOnHover;
                    break;
                case "LabelSmartLv":
                    m_LabelSmartLv = sender;
                    m_LabelSmartLv.OnHover += AttributesOnHover;
                    break;
                case "LabelCourageLv":
                    m_LabelCourageLv = sender;
                    m_LabelCourageLv.OnHover += AttributesOnHover;
                    break;
                case "LabelDingliLv":
                    m_LabelDingliLv = sender;                    
                    m_LabelDingliLv.OnHover += AttributesOnHover;
                    break;
                case "LabelCharmLv":
                    m_LabelCharmLv = sender;
                    m_LabelCharmLv.OnHover += AttributesOnHover;
                    break;
                case "UpDownImage":
                    tempControl = sender;
                    // The ImageIndex is the stat type, so arrow i belongs to the stat that
                    // SetItemComparing maps from type i.
                    m_UpDownImageList[tempControl.GetComponent<ImageIndex>().m_iIndex] = tempControl;
                    break;
                case "LineImage":
                    m_LineImage = sender;
                    break;
                case "StatusTip":
                    m_StatusTip = sender;
                    break;
                case "LabelStatusTip":
                    m_LabelStatusTip = sender;
                    break;
                case "LabelTooltip":
                    m_LabelTooltip = sender;
                    break;
                case "LabelItemName":
                    m_LabelItemName = sender;
                    break;
                case "TooltipBackgroud":
                    m_TooltipBackgroud = sender;
                    break;
                case "ItemTooltipGroup":
                    m_ItemTooltipGroup = sender;
                    break;
                case "ItemScrollView":
                    m_ItemScrollView = sender;
                    break;
                case "ItemWrapContent":
                    m_ItemWrapContent = sender;
                    // UIWrapContent calls OnInitScrollItem whenever it moves a row while wrapping,
                    // so the row is refilled for its new line.
                    m_ItemWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItem;
                    break;
                case "ItemScrollBar":
                    m_ItemScrollBar = sender;
                    m_ItemUISlider = sender.GetComponent<UISlider>();
                    break;
                case "ItemRow":
                    tempControl = sender;
                    // The row object goes to the node whose Awake index matches the RowIndex
                    // component.
                    m_BackPackRowNodeList[tempControl.GetComponent<RowIndex>().m_iIndex].m_Row = tempControl;
                    break;
                case "ItemBackgroud":
                    tempControl = sender;
                    // Cells are appended in binding order, but each cell's column comes from its
                    // own BackpackData.m_iIndex, so list order does not affect which entry a cell
                    // shows.
                    m_BackPackRowNodeList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_ItemBackgroudList.Add(tempControl);
                    break;
                case "ItemImage":
                    tempControl = sender;
                    // A cell gets all four handlers. Press stores m_BackpackData, which click and
                    // double-click then read.
                    tempControl.OnHover += ItemImageOnHover;
                    tempControl.OnPress += ItemImageOnPress;
                    tempControl.OnClick += ItemImageOnClick;
                    tempControl.OnDoubleClick += ItemImageOnDoubleClick;
                    m_BackPackRowNodeList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_ItemImageList.Add(tempControl);
                    break;
                case "LabelAmount":
                    tempControl = sender;
                    m_BackPackRowNodeList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_LabelAmountList.Add(tempControl);
                    break;
                case "BtnKindGroup":
                    m_BtnKindGroup = sender;
                    break;
                case "BtnKind":
                    tempControl = sender;
                    // Selecting a kind filters the item grid; the BtnIndex value becomes
                    // m_iItemType.
                    tempControl.OnClick += BtnKindOnClick;                    
                    m_BtnKindList[tempControl.GetComponent<BtnIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelKind":
                    tempControl = sender;
                    m_LabelKindList[tempControl.GetComponent<LabelIndex>().m_iIndex] = tempControl;
                    break;
                case "AddIcon":
                    tempControl = sender;
                    m_AddIconList[tempControl.GetComponent<ImageIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelItemAdd":
                    tempControl = sender;
                    m_LabelItemAddList[tempControl.GetComponent<LabelIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelEffect":
                    m_LabelEffect = sender;
                    break;
                case "KofuGroup":
                     m_KofuGroup = sender;
                    break;
                case "KofuBox":
                    tempControl = sender;
                    // A Kofu slot is cleared on double-click and shows the equipped Wugong on
                    // hover. A drop on it reaches CheckWugong, which reads the slot's ImageIndex.
                    tempControl.OnDoubleClick += KofuBoxOnDoubleClick;
                    tempControl.OnHover += KofuBoxOnHover;
                    m_KofuBoxList[tempControl.GetComponent<ImageIndex>().m_iIndex] = tempControl;
                    break;
                case "KofuIcon":
                    tempControl = sender;
                    m_KofuIconList[tempControl.GetComponent<ImageIndex>().m_iIndex] = tempControl;
                    break;
                case "WugongScrollView":
                    m_WugongScrollView = sender;
                     break;
                case "WugongWrapContent":
                    m_WugongWrapContent = sender;
                    // Same wrapping callback as the item grid, refilling Wugong rows.
                    m_WugongWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItemWugong;
                    break;
                case "WugongScrollBar":
                    m_WugongScrollBar = sender;
                    m_WugongUISlider = sender.GetComponent<UISlider>();                   
                    break;
                case "WugongRow":
                    tempControl = sender;
                    m_WugongRowList[tempControl.GetComponent<RowIndex>().m_iIndex].m_WugongRow = tempControl;
                    break;
                case "WugongBackgroud":
                    tempControl = sender;
                    m_WugongRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_WugongBackgroudList.Add(tempControl);
                    break;
                case "LabelLv":
                    tempControl = sender;
                    m_WugongRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_LabelLvList.Add(tempControl);
                    break;
                case "WugongImage":
                    tempControl = sender;
                    tempControl.OnHover += WugongImageOnHover;
                    // The press handler stores m_BackpackData for the level-up panel and for
                    // CheckWugong; the click handler opens the level-up panel.
                    tempControl.OnPress += WugongImageOnPress; 
                    tempControl.OnClick += WugongImageOnClick;
                    m_WugongRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_WugongImageList.Add(tempControl);
                    break;
                case "UpIcon":
                    tempControl = sender;
                     // Up icons are shown by SetWugongData only when the Wugong can be levelled
                     // with the current m_iEssenceExp.
                     m_WugongRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_UpIconList.Add(tempControl);
                    break;
                case "WugongTooltip":
                    m_WugongTooltip = sender;
                    break;
                case "WugongColorImage":
                    m_WugongColorImage = sender;
                    break;
                case "LabelWugongName":
                    m_LabelWugongName = sender;
                    break;
                case "WugongAddIcon":
                    tempControl = sender;
                    m_WugongAddIconList[tempControl.GetComponent<ImageIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelWugongAdd":
                    tempControl = sender;
                    m_LabelWugongAddList[tempControl.GetComponent<LabelIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelAttributes":
                    m_LabelAttributes = sender;
                    break;
                case "LabelAdd":
                    m_LabelAdd = sender;
                    break;
                case "LabelWugongMp":
                    m_LabelWugongMp = sender;
                    break;
                case "WugongTooltipBackgroud":
                    m_WugongTooltipBackgroud = sender;
                    break;
                case "UpWugongGroup":
                    m_UpWugongGroup = sender;
                    break;
                case "BtnCloseUpWugong":
                    m_BtnCloseUpWugong = sender;
                    m_BtnCloseUpWugong.OnClick += BtnCloseUpWugongOnClick;
                    break;
                case "LabelUpWugongName":
                    m_LabelUpWugongName = sender;
                    break;
                case "BtnPractice":
                    m_BtnPractice = sender;
                    // Practising happens on release, in the bState false branch of
                    // BtnPracticeOnPress.
                    m_BtnPractice.OnPress += BtnPracticeOnPress;
                    break;
                case "LabelPractice":
                    m_LabelPractice = sender.GetComponent<UILabel>();
                    break;
                case "LabelNowLv":
                    m_LabelNowLv = sender;
                    break;
                case "LabelUpLv":
                    m_LabelUpLv = sender;
                    break;
                case "LabelLessExp":
                    m_LabelLessExp = sender;
                    break;
                case "LabelNowExp":
                    m_LabelNowExp = sender;
                    break;
                case "AttributesImage":
                    tempControl = sender;
                    m_AttributesImageList[tempControl.GetComponent<ImageIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelNowValue":
                    tempControl = sender;
                    m_LabelNowValue[tempControl.GetComponent<LabelIndex>().m_iIndex] = tempControl;
                    break;
                case "LabelUpDataValue":
                    tempControl = sender;
                    m_LabelUpDataValue[tempControl.GetComponent<LabelIndex>().m_iIndex] = tempControl;
                    break;
                case "TalentGroup":
                    m_TalentGroup = sender;
                     break;
                case "LabelTalent":
                    m_LabelTalent = sender;
                    break;
                case "LabelTalentName":
                    m_LabelTalentName = sender;
                    break;
                case "TalentScrollView":
                    m_TalentScrollView = sender;
                    break;
                case "TalentWrapContent":
                    m_TalentWrapContent = sender;
                    // Talent rows are refilled through OnInitScrollItemTalent when they wrap.
                    m_TalentWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItemTalent;
                    break;
                case "TalentRow":
                    tempControl = sender;
                    m_TalentRowList[tempControl.GetComponent<RowIndex>().m_iIndex].m_TalentRow = tempControl;
                    break;
                case "TalentBackgroud":
                    tempControl = sender;
                    m_TalentRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_TalentBackgroudList.Add(tempControl);
                    break;
                case "TalentIcon":
                    tempControl = sender;
                    // Clicking a talent icon selects it and shows its name and explanation.
                    tempControl.OnClick += TalentIconOnClick;
                    m_TalentRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_TalentIconList.Add(tempControl);
                    break;
                case "TalentScrollBar":
                    m_TalentScrollBar = sender;
                    break;
                case "WuxiaGroup":
                    m_WuxiaGroup = sender;
                     break;
                case "LabelWuxiaName":
                    m_LabelWuxiaName = sender;
                    break;
                case "LabelPlace":
                    m_LabelPlace = sender;
                    break;
                case "LabelFriendly":
                    m_LabelFriendly = sender;
                    break;
                case "LabelPersonality":
                    m_LabelPersonality = sender;
                    break;
                case "LabelFeeling":
                    m_LabelFeeling = sender;
                    break;
                case "BtnVoice":
                    m_BtnVoice = sender;
                    m_BtnVoice.OnClick += BtnVoiceOnClick;
                    break;
                case "BtnExplanation":
                    m_BtnExplanation = sender;
                    m_BtnExplanation.OnClick += BtnExplanationOnClick;
                    break;
                case "WuxiaTooltipGroup":
                    m_WuxiaTooltipGroup = sender;
                    break;
                case "LabelWuxiaNarrative":
                    m_LabelWuxiaNarrative = sender;
                    break;
                case "BtnCloseWuxiaTooltip":
                    m_BtnCloseWuxiaTooltip = sender;
                    m_BtnCloseWuxiaTooltip.OnClick += OnClickBtnCloseWuxiaTooltip;
                    break;
                case "WuxiaScrollView":
                    m_WuxiaScrollView = sender;
                    break;
                case "WuxiaWrapContent":
                    m_WuxiaWrapContent = sender;
                    // Wuxia rows are refilled through OnInitScrollItemWuxia when they wrap.
                    m_WuxiaWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItemWuxia;
                    break;
                case "WuxiaRow":
                    tempControl = sender;
                    m_WuxiaRowList[tempControl.GetComponent<RowIndex>().m_iIndex].m_WuxiaRow = tempControl;
                    break;
                case "WuxiaBackgroud":
                    tempControl = sender;
                    m_WuxiaRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_WuxiaBackgroudList.Add(tempControl);
                    break;
                case "WuxiaHead":
                    tempControl = sender;
                    // Clicking a head selects that NPC and fills the description labels.
                    tempControl.OnClick += WuxiaHeadOnClick;
                    m_WuxiaRowList[tempControl.GetComponent<BackpackData>().m_iRowIndex].m_WuxiaHeadList.Add(tempControl);
                    break;
                case "WuxiaScrollBar":
                    m_WuxiaScrollBar = sender;
                    break;
                case "SystemGroup":
                    m_SystemGroup = sender;
                     break;
                case "BtnSave":
                    m_BtnSave = sender;
                    // The save, load, return-to-start, save-settings and arrow buttons use OnPress
                    // so the pressed sprite and label colours show while held; each acts on
                    // release.
                    m_BtnSave.OnPress += BtnSaveOnPress;
                    break;
                case "LabelSave":
                    m_LabelSave = sender.GetComponent<UILabel>();
                    break;
                case "BtnLoad":
                    m_BtnLoad = sender;
                    m_BtnLoad.OnPress += BtnLoadOnPress;
                    break;
                case "LabelLoad":
                    m_LabelLoad = sender.GetComponent<UILabel>();
                    break;
                case "BtnGoStart":
                    m_BtnGoStart = sender;
                    m_BtnGoStart.OnPress += BtnGoStartOnPress;
                    break;
                case "LabelGoStart":
                    m_LabelGoStart = sender.GetComponent<UILabel>();
                    break;
                case "BtnSaveSystem":
                    m_BtnSaveSystem = sender;
                    m_BtnSaveSystem.OnPress += BtnSaveSystemOnPress;
                    break;
                case "LabelSaveSystem":
                    m_LabelSaveSystem = sender.GetComponent<UILabel>();
                    break;
                case "LabelHeight":
                    m_LabelHeight = sender.GetComponent<UILabel>();
                    break;
                case "LabelWidth":
                    m_LabelWidth = sender.GetComponent<UILabel>();
                    break;
                case "LabelTraditional":
                    m_LabelTraditional = sender.GetComponent<UILabel>();
                    break;
                case "LabelSimplified":
                    m_LabelSimplified = sender.GetComponent<UILabel>();
                    break;
                case "BtnLeft":
                    m_BtnLeft = sender;
                    m_BtnLeft.OnPress += BtnLeftOnPress;
                    break;
                case "BtnRight":
                    m_BtnRight = sender;
                    m_BtnRight.OnPress += BtnRightOnPress;
                    break;
                case "BtnWindows":
                    m_BtnWindows = sender;
                    // The windowed, Traditional and Simplified buttons only change pending state,
                    // which BtnSaveSystemOnPress applies.
                    m_BtnWindows.OnClick += BtnWindowsOnClick;
                    break;
                case "BtnTraditional":
                    m_BtnTraditional = sender;
                    m_BtnTraditional.OnClick += BtnTraditionalOnClick;
                    break;
                case "BtnSimplified":
                    m_BtnSimplified = sender;
                    m_BtnSimplified.OnClick += BtnSimplifiedOnClick;
                    break;
                case "MusicBar":
                    tempControl = sender;
                    // Each drag step writes the slider value straight to PlayerPrefs and applies
                    // it.
                    tempControl.OnDrag += MusicBarOnDrag;
                    m_MusicBar = sender.GetComponent<UISlider>();
                    break;
                case "SoundEffectBar":
                    tempControl = sender;
                    tempControl.OnDrag += SoundEffectBarOnDrag;
                    m_SoundEffectBar = sender.GetComponent<UISlider>();
                    break;
            }
        }

        /// <summary>
        /// Sets the battle flag before Show so that CheckTabVisible hides every tab except tab 0
        /// and BtnCloseOnClick returns to UIBattle.
        /// </summary>
        public void BattleShow(int iBattleID)
        {
            m_bBattleShow = true;
            Show();
        }

        public void Show()
        {
            // Every open rebuilds the screen from PlayerStatus.m_Instance; nothing is cached
            // between openings.
            m_LabelName.Text = PlayerStatus.m_Instance.m_strName;

            string iconname = PlayerStatus.m_Instance.m_PlayerIconName;
            // Loads the player's skeleton asset, clears its cached data and reinitialises the
            // animator with overwrite set, so the portrait is rebuilt from the new asset.
            SkeletonDataAsset iSkeletonDataAsset = ResourceManager.LoadCharacter(iconname);
            m_SkeletonAnimator.skeletonDataAsset = iSkeletonDataAsset;
            m_SkeletonAnimator.skeletonDataAsset.Clear();
            m_SkeletonAnimator.Initialize(true);

            // Each opening starts on tab 0 with item filter 0, no selection and the stat group
            // (not the explanation) showing.
            m_iTabIndex = 0;
            m_iItemType = 0;
            m_iBackpackIndex = -1;
            m_bShowWord = false;

            m_StatusGroup.GameObject.SetActive(true);
            m_StatusExplanationGroup.GameObject.SetActive(false);
            m_ItemScrollView.GameObject.SetActive(true);
            m_BtnKindGroup.GameObject.SetActive(true);
            m_LineImage.GameObject.SetActive(true);

            // Volume sliders show the stored values, defaulting to 1.0 when no value was ever
            // saved.
            m_SoundEffectBar.value = PlayerPrefs.GetFloat("SoundEffect", 1.0f);
            m_MusicBar.value = PlayerPrefs.GetFloat("music", 1.0f);

            // The system tab starts from the saved settings, so pending edits from an earlier
            // opening that were never saved are dropped.
            m_bWindows = GameSetting.m_Instance.m_SettingDataNode.m_bWindows;

            // Only the height label is hidden in fullscreen; the width label stays visible.
            if (!m_bWindows)
            {
                m_BtnWindows.SpriteName = "UIStatusImage21";
                m_LabelHeight.gameObject.SetActive(false);
            }
            else
            {
                m_BtnWindows.SpriteName = "UIStatusImage22";
                m_LabelHeight.gameObject.SetActive(true);
            }
            
            m_iRectIndex = GameSetting.m_Instance.m_SettingDataNode.m_iRectIndex;
            // m_iRectIndex comes straight from the settings and must be 0 to 5 or this lookup
            // throws.
            m_LabelHeight.text = m_RectHeight[m_iRectIndex].ToString();
            m_LabelWidth.text  = m_RectWidth[m_iRectIndex].ToString();

            // Any style other than "zh-tw" is shown as style 1.
            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
            {
                m_iWordStyle = 0;
                m_BtnTraditional.SpriteName = "UIStatusImage22";
                m_BtnSimplified.SpriteName = "UIStatusImage21";
                m_LabelTraditional.color = new Color(0.92f, 0.79f, 0.45f);
                m_LabelTraditional.effectColor = new Color(0.35f, 0.35f, 0.16f);
                m_LabelSimplified.color = new Color(0.7f, 0.67f, 0.6f);
                m_LabelSimplified.effectColor = new Color(0.22f, 0.22f, 0.18f);
            }
            else
            {
                m_iWordStyle = 1;
                m_BtnTraditional.SpriteName = "UIStatusImage21";
                m_BtnSimplified.SpriteName = "UIStatusImage22";
                m_LabelTraditional.color = new Color(0.7f, 0.67f, 0.6f);
                m_LabelTraditional.effectColor = new Color(0.22f, 0.22f, 0.18f);
                m_LabelSimplified.color = new Color(0.92f, 0.79f, 0.45f);
                m_LabelSimplified.effectColor = new Color(0.35f, 0.35f, 0.16f);
            }

            // Order matters: SetPlayerValue fills labels and equipment, ReSetItemBackgroud(true)
            // zeroes the cells' stored positions, CheckTabVisible builds the tab 0 grid through
            // SetBackpackIndex, and CheckBtnKindVisible colours the kind buttons and sets which
            // cells can be dragged.
            SetPlayerValue();
            ReSetItemBackgroud(true);
            CheckTabVisible();
            CheckBtnKindVisible();

            // The root is shown only after every panel is filled.
            m_Group.GameObject.SetActive(true);

            // The item teaching runs once per save. If it has not been marked done, it is marked
            // now; on turn 1 the UITeaching page 3 also opens, and Escape is blocked until
            // TeachingClose.
            if (!PlayerStatus.m_Instance.m_bItemTeaching)
            {
                if (PlayerStatus.m_Instance.m_iTurnAmount == 1)
                {
                    m_bTeaching = true;
                    PlayerStatus.m_Instance.m_bItemTeaching = true;
                    Game.UI.Get<UITeaching>().Show(3, 0);
                }
                else
                {
                    PlayerStatus.m_Instance.m_bItemTeaching = true;
                }
            }
        }

        /// <summary>
        /// Fills the stat labels through SetPlayerStatus, then the numeric attribute levels and the
        /// three equipment images.
        /// </summary>
        private void SetPlayerValue()
        {
            SetPlayerStatus();

            m_LabelSavvyLv.Text = PlayerStatus.m_Instance.m_iSavvy.ToString();
            m_LabelSmartLv.Text = PlayerStatus.m_Instance.m_iSmart.ToString();
            m_LabelCourageLv.Text = PlayerStatus.m_Instance.m_iCourage.ToString();
            m_LabelDingliLv.Text = PlayerStatus.m_Instance.m_iDingli.ToString();
            m_LabelCharmLv.Text = PlayerStatus.m_Instance.m_iCharm.ToString();

            // A null slot hides its image; otherwise the image is shown with the texture of the
            // equipped item's ID.
            if (PlayerStatus.m_Instance.m_Weaponry != null)
            {
                UITexture m_WeaponryUITexture = m_WeaponryImage.GetComponent<UITexture>();
                m_WeaponryImage.GameObject.SetActive(true);
                SetEquipmentTexture(m_WeaponryUITexture, PlayerStatus.m_Instance.m_Weaponry.m_iID);
            }
            else
            {
                m_WeaponryImage.GameObject.SetActive(false);
            }

            if (PlayerStatus.m_Instance.m_Armor != null)
            {
                UITexture m_ArmorUITexture = m_ArmorImage.GetComponent<UITexture>();
                m_ArmorImage.GameObject.SetActive(true);
                SetEquipmentTexture(m_ArmorUITexture, PlayerStatus.m_Instance.m_Armor.m_iID);
            }
            else
            {
                m_ArmorImage.GameObject.SetActive(false);
            }

            if (PlayerStatus.m_Instance.m_Accessories != null)
            {
                UITexture m_AccessoriesUITexture = m_AccessoriesImage.GetComponent<UITexture>();
                m_AccessoriesImage.GameObject.SetActive(true);
                SetEquipmentTexture(m_AccessoriesUITexture, PlayerStatus.m_Instance.m_Accessories.m_iID);
            }
            else
            {
                m_AccessoriesImage.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Writes every stat label from PlayerStatus and ends with ReSetStatusLabelColor. Because
        /// of that, calling it also removes any comparison preview that SetItemComparing drew.
        /// </summary>
        private void SetPlayerStatus()
        {      
            m_LabelHp.text = PlayerStatus.m_Instance.m_iHp.ToString();
            m_LabelMp.text = PlayerStatus.m_Instance.m_iMp.ToString();
            m_LabelAtk.text = PlayerStatus.m_Instance.m_iAtk.ToString();
            m_LabelDef.text = PlayerStatus.m_Instance.m_iDef.ToString();
            // The four percentage stats are printed as stored, with "%" appended and no rounding.
            m_LabelViolentM.text = PlayerStatus.m_Instance.m_fViolentMagnification.ToString() + "%";
            m_LabelViolentP.text = PlayerStatus.m_Instance.m_fViolentProbability.ToString() + "%";
            m_LabelDodg.text = PlayerStatus.m_Instance.m_fDodge.ToString() + "%";
            m_LabelHit.text = PlayerStatus.m_Instance.m_fHit.ToString() + "%";
            m_LabelSpeed.text = PlayerStatus.m_Instance.m_fSpeed.ToString();

            // Loop index i selects m_fResistance(i + 1); the label list has five entries, one per
            // branch.
            for (int i = 0; i < m_LabelResistanceList.Count; i++)
            {
                float fResistance = 0.0f;
                
                if (i == 0)
                {
                    fResistance = PlayerStatus.m_Instance.m_fResistance1;
                }
                else if (i == 1)
                {
                    fResistance = PlayerStatus.m_Instance.m_fResistance2;
                }
                else if (i == 2)
                {
                    fResistance = PlayerStatus.m_Instance.m_fResistance3;
                }
                else if (i == 3)
                {
                    fResistance = PlayerStatus.m_Instance.m_fResistance4;
                }
                else if (i == 4)
                {
                    fResistance = PlayerStatus.m_Instance.m_fResistance5;
                }

                // One decimal place, e.g. a resistance of 7 shows "7.0%".
                m_LabelResistanceList[i].text = fResistance.ToString("0.0") + "%";
            }

            // The savvy word is word number iSavvy in table 2. For the other four, level 2 always
            // uses word 2, and any other level adds an offset: smart 5, courage 10, dingli 15,
            // charm 20. For example smart level 3 shows word 8.
            m_LabelSavvy.Text = Game.StringData.GetWord(2, PlayerStatus.m_Instance.m_iSavvy);
            if (PlayerStatus.m_Instance.m_iSmart == 2)
            {
                m_LabelSmart.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelSmart.Text = Game.StringData.GetWord(2, 5 + PlayerStatus.m_Instance.m_iSmart);
            }

            if (PlayerStatus.m_Instance.m_iCourage == 2)
            {
                m_LabelCourage.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelCourage.Text = Game.StringData.GetWord(2, 10 + PlayerStatus.m_Instance.m_iCourage);
            }

            if (PlayerStatus.m_Instance.m_iDingli == 2)
            {
                m_LabelDingli.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelDingli.Text = Game.StringData.GetWord(2, 15 + PlayerStatus.m_Instance.m_iDingli);
            }

            if (PlayerStatus.m_Instance.m_iCharm == 2)
            {
                m_LabelCharm.Text = Game.StringData.GetWord(2, 2);
            }
            else
            {
                m_LabelCharm.Text = Game.StringData.GetWord(2, 20 + PlayerStatus.m_Instance.m_iCharm);
            }

            // Clears colours and arrows left by an earlier comparison.
            ReSetStatusLabelColor();
        }

        /// <summary>
        /// The pressed sprite shows while held; on release the stat group and the explanation group
        /// swap, and m_bShowWord follows.
        /// </summary>
        private void BtnChangeOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnChange.SpriteName = "UIStatusBtn32";
            }
            else
            {
                m_BtnChange.SpriteName = "UIStatusBtn31";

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
        /// Returns all stat labels to white and hides all fourteen arrows, which undoes
        /// SetItemComparing.
        /// </summary>
        private void ReSetStatusLabelColor()
        {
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

            for (int i = 0; i < m_UpDownImageList.Count; i++)
            {
                m_UpDownImageList[i].GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Highlights the label of m_iTabIndex, sets each tab button's visibility and sprite, and
        /// builds the content of the selected tab. The content of the other tabs is not hidden
        /// here; BtnTabOnClick hides it before calling this.
        /// </summary>
        private void CheckTabVisible()
        {
            for (int i = 0; i < m_LabelTabList.Count; i++)
            {
                UILabel iUILabel = m_LabelTabList[i].GetComponent<UILabel>();
                if (i == m_iTabIndex)
                {
                    iUILabel.color = new Color(1.00f, 1.00f, 0.85f, 1.00f);
                    iUILabel.effectColor = new Color(0.35f, 0.35f, 0.15f, 1.00f);
                }
                else
                {
                    iUILabel.color = new Color(0.41f, 0.37f, 0.31f, 1.00f);
                    iUILabel.effectColor = new Color(0.24f, 0.17f, 0.14f, 1.00f);
                }
            }

            // The divider is turned on first so that only the tab 4 branch has to turn it off.
            m_LineImage.GameObject.SetActive(true);

            for (int i = 0; i < m_BtnTabList.Count; i++)
            {
                // In battle every button is hidden first and the i == 0 branch shows tab 0 again,
                // so only that tab can be chosen.
                if (m_bBattleShow)
                {
                    m_BtnTabList[i].GameObject.SetActive(false);
                }
                else
                {
                    m_BtnTabList[i].GameObject.SetActive(true);
                }
                if (i == 0)//裝備
                {
                    if (m_bBattleShow)
                    {
                        m_BtnTabList[i].GameObject.SetActive(true);
                    }
                    // Entering tab 0 clears the cells' stored positions, drops the selection, goes
                    // back to filter 0 and rebuilds the filtered grid.
                    if (m_iTabIndex == i)
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn14";
                        m_BtnKindGroup.GameObject.SetActive(true);
                        ReSetItemBackgroud(true);
                        m_iBackpackIndex = -1;
                        m_iItemType = 0;
                        CheckBtnKindVisible();
                        SetBackpackIndex();
                        m_ItemScrollView.GameObject.SetActive(true);
                    }
                    else
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn13";
                    }
                }
                else if (i == 1)//武功
                {
                    if (m_iTabIndex == i)
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn16";         
                        // The Kofu slots are refreshed from m_EquipWugong before the group is
                        // shown.
                        SetEquipKofu();                   
                        m_KofuGroup.GameObject.SetActive(true);
                        
                        m_iBackpackIndex = -1;    
                        // Makes SetWugongIndex re-enable the grid layout on this entry.
                        m_bReSetSlider = true;                  
                        SetWugongIndex();
                        m_WugongScrollView.GameObject.SetActive(true);
                        // The Wugong teaching follows the same once-only rule as the item teaching
                        // in Show, opening UITeaching page 4 on turn 1.
                        if (!PlayerStatus.m_Instance.m_bWuGongTeaching)
                        {
                            if (PlayerStatus.m_Instance.m_iTurnAmount == 1)
                            {
                                m_bTeaching = true;
                                PlayerStatus.m_Instance.m_bWuGongTeaching = true;
                                Game.UI.Get<UITeaching>().Show(4, 0);
                            }
                            else
                            {
                                PlayerStatus.m_Instance.m_bWuGongTeaching = true;
                            }
                        }
                    }
                    else
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn15";
                    }
                }
                else if (i == 2)//技能
                {
                    if (m_iTabIndex == i)
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn18";
                        m_TalentGroup.GameObject.SetActive(true);

                        // Selection starts at position 0 so SetTalentInstructions describes the
                        // first talent.
                        m_iBackpackIndex = 0;
                        m_bReSetSlider = true;                  
                        SetTalentIndex();
                        SetTalentInstructions();
                        m_TalentScrollView.GameObject.SetActive(true);
                    }
                    else
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn17";
                    }
                }
                else if (i == 3)//悟
                {
                    if (m_iTabIndex == i)
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn20";
                        m_WuxiaGroup.GameObject.SetActive(true);

                        // Position 0 is selected so SetInstructions describes the first NPC in the
                        // filtered list.
                        m_iBackpackIndex = 0;
                        m_bReSetSlider = true;                  
                        SetWuxiaIndex();
                        SetInstructions();
                        m_WuxiaScrollView.GameObject.SetActive(true);
                    }
                    else
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn19";
                    }
                }
                else if (i == 4)//系統
                {
                    if (m_iTabIndex == i)
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn22";
                        m_SystemGroup.GameObject.SetActive(true);
                        // The divider is hidden for the system tab only.
                        m_LineImage.GameObject.SetActive(false);
                    }
                    else
                    {
                        m_BtnTabList[i].SpriteName = "UIStatusBtn21";
                    }
                }
            }
        }

        /// <summary>
        /// Switches tabs: clicking the active tab does nothing; otherwise it hides every tab's
        /// group, scroll view and bar, then lets CheckTabVisible show and rebuild the new one.
        /// </summary>
        private void BtnTabOnClick(GameObject go)
        {
            int iIndex = go.GetComponent<BtnIndex>().m_iIndex;
            if (m_iTabIndex == iIndex)
            {
                return;
            }

            // Leaving tab 0 drops the item selection, removes any comparison preview through
            // SetPlayerStatus and returns the item bar to the top.
            if (m_iTabIndex == 0)
            {
                m_iBackpackIndex = -1;
                SetPlayerStatus();
                m_ItemScrollBar.GetComponent<UISlider>().value = 0.0f;
            }

            // Must be set before CheckTabVisible, which reads it.
            m_iTabIndex = go.GetComponent<BtnIndex>().m_iIndex;


            m_BtnKindGroup.GameObject.SetActive(false);
            m_ItemScrollView.GameObject.SetActive(false);
            m_ItemScrollBar.GameObject.SetActive(false);

            m_KofuGroup.GameObject.SetActive(false);
            m_WugongScrollView.GameObject.SetActive(false);
            m_WugongScrollBar.GameObject.SetActive(false);

            m_TalentGroup.GameObject.SetActive(false);
            m_TalentScrollView.GameObject.SetActive(false);
            m_TalentScrollBar.GameObject.SetActive(false);

            m_WuxiaGroup.GameObject.SetActive(false);
            m_WuxiaScrollView.GameObject.SetActive(false);
            m_WuxiaScrollBar.GameObject.SetActive(false);

            m_SystemGroup.GameObject.SetActive(false);
            CheckTabVisible();
        }

        /// <summary>
        /// Shows the shared tip with word 210 + LabelIndex, e.g. index 3 uses word 213. On hover
        /// end the tip is hidden.
        /// </summary>
        private void LabelStatusOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                int iIndex = go.GetComponent<LabelIndex>().m_iIndex;
                string strStatus = Game.StringData.GetWord(5, 210 + iIndex);

                m_StatusTip.GameObject.SetActive(true);
                m_LabelStatusTip.Text = strStatus;
                // The tip sits 0.08 world units above the hovered label.
                m_StatusTip.GameObject.transform.position = new Vector3(go.transform.position.x, go.transform.position.y + 0.08f, 0.0f);
            }
            else
            {
                m_StatusTip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same as LabelStatusOnHover, but the resistance words start at 219, so resistance 2
        /// (index 1) shows word 220.
        /// </summary>
        private void LabelResistanceOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                int iIndex = go.GetComponent<LabelIndex>().m_iIndex;
                string strResistance = Game.StringData.GetWord(5, 219 + iIndex);

                m_StatusTip.GameObject.SetActive(true);
                m_LabelStatusTip.Text = strResistance;
                m_StatusTip.GameObject.transform.position = new Vector3(go.transform.position.x, go.transform.position.y + 0.08f, 0.0f);
            }
            else
            {
                m_StatusTip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the experience tip for one of the five attribute levels. The hovered label's
        /// LabelIndex picks the attribute (0 savvy to 4 charm) and its level and experience, with
        /// the experience truncated to int.
        /// </summary>
        private void AttributesOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                int iIndex = go.GetComponent<LabelIndex>().m_iIndex;
                int iTalentLv = 0;
                int iTalentExp = 0;
                switch (iIndex)
                {
                    case 0:
                        iTalentLv = PlayerStatus.m_Instance.m_iSavvy;
                        iTalentExp = (int)PlayerStatus.m_Instance.m_fSavvyExp;
                        break;
                    case 1:
                        iTalentLv = PlayerStatus.m_Instance.m_iSmart;
                        iTalentExp = (int)PlayerStatus.m_Instance.m_fSmartExp;
                        break;
                    case 2:
                        iTalentLv = PlayerStatus.m_Instance.m_iCourage;
                        iTalentExp = (int)PlayerStatus.m_Instance.m_fCourageExp;
                        break;
                    case 3:
                        iTalentLv = PlayerStatus.m_Instance.m_iDingli;
                        iTalentExp = (int)PlayerStatus.m_Instance.m_fDingliExp;
                        break;
                    case 4:
                        iTalentLv = PlayerStatus.m_Instance.m_iCharm;
                        iTalentExp = (int)PlayerStatus.m_Instance.m_fCharmExp;
                        break;
                }
                string strAttributes = string.Empty;
                // Level 5 shows word 233 without progress.
                if (iTalentLv == 5)
                {
                    strAttributes = Game.StringData.GetWord(5, 233);
                }
                else
                {
                    // Below level 5 the threshold is m_TalentExp[level - 1], inserted into word
                    // 232 as "exp / threshold". For example level 3 with 40.7 experience and
                    // m_TalentExp[2] of 100 shows "40 / 100".
                    int iLevelUP = PlayerStatus.m_Instance.m_TalentExp[iTalentLv - 1];
                    string strTalentExp = iTalentExp.ToString() + " / " + iLevelUP.ToString();
                    strAttributes = string.Format(Game.StringData.GetWord(5, 232), strTalentExp);
                }

                m_StatusTip.GameObject.SetActive(true);
                m_LabelStatusTip.Text = strAttributes;
                m_StatusTip.GameObject.transform.position = new Vector3(go.transform.position.x, go.transform.position.y + 0.08f, 0.0f);
            }
            else
            {
                m_StatusTip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Changes the item filter. CheckBtnKindVisible runs first to restyle the buttons, clear
        /// any preview and set drag rules; then the cells' positions and the selection are cleared
        /// and the grid is rebuilt for the new kind.
        /// </summary>
        private void BtnKindOnClick(GameObject go)
        {
            m_iItemType = go.GetComponent<BtnIndex>().m_iIndex;           
      
            CheckBtnKindVisible();
            ReSetItemBackgroud(true);
            m_iBackpackIndex = -1;    
            SetBackpackIndex();
        }

        /// <summary>
        /// Restyles the kind buttons for m_iItemType and enables dragging to match it. The
        /// SetPlayerStatus call at the start also removes any comparison preview.
        /// </summary>
        private void CheckBtnKindVisible()
        {
            SetPlayerStatus();

            for (int i = 0; i < m_LabelKindList.Count; i++)
            {
                UILabel iUILabel = m_LabelKindList[i].GetComponent<UILabel>();
                if (i == m_iItemType)
                {
                    iUILabel.color = new Color(1.00f, 1.00f, 0.85f, 1.00f);
                    iUILabel.effectColor = new Color(0.35f, 0.35f, 0.15f, 1.00f);
                }
                else
                {
                    iUILabel.color = new Color(0.41f, 0.37f, 0.31f, 1.00f);
                    iUILabel.effectColor = new Color(0.24f, 0.17f, 0.14f, 1.00f);
                }
            }

            // Each kind has its own pair of sprites; the selected one uses the second sprite of
            // the pair.
            for (int i = 0; i < m_BtnKindList.Count; i++)
            {
                if (i == 0)
                {
                    if (m_iItemType == i)
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn6";
                    }
                    else
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn5";
                    }
                }
                else if (i == 1)
                {
                    if (m_iItemType == i)
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn4";
                    }
                    else
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn3";
                    }
                }
                else if (i == 2)
                {
                    if (m_iItemType == i)
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn8";
                    }
                    else
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn7";
                    }
                }
                else if (i == 3)
                {
                    if (m_iItemType == i)
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn10";
                    }
                    else
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn9";
                    }
                }
                else if (i == 4)
                {
                    if (m_iItemType == i)
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn12";
                    }
                    else
                    {
                        m_BtnKindList[i].SpriteName = "UIStatusBtn11";
                    }
                }
            }

            // Dragging is enabled only for the filters that hold equippable kinds.
            ReSetDragDropItem();
        }

        private void ItemImageOnHover(GameObject go, bool bState)
        {
            // An emptied cell past the end of the filtered list shows no tooltip.
            if (bState && go.GetComponent<BackpackData>().m_iBackpackIndex < m_BackpackIndexList.Count)
            {
                // Kept so ItemImageOnDoubleClick can rebuild the tooltip for this cell after an
                // equip.
                m_ItemImage = go;
                int iBackPackIndex = go.GetComponent<BackpackData>().m_iBackpackIndex;
                // The cell's grid position goes through m_BackpackIndexList to reach the real
                // carried item.
                CarryItemNode iCarryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[iBackPackIndex]];
                
                ItemDataNode iItemDataNode = Game.ItemData.GetItemDataNode(iCarryItemNode.m_iID);

                m_LabelItemName.Text = iItemDataNode.m_strName;
                string strInstructions = string.Empty;
                // Item 14000 has its instructions run through TextParser.IDtoString and
                // StringToFormat before display; every other item shows its instructions
                // unchanged. In both cases the text is wrapped in the colour tag [FFF3D6]...[-].
                if (iCarryItemNode.m_iID == 14000)
                {
                    List<string> iNameList = TextParser.IDtoString(iItemDataNode.m_strInstructions);
                    strInstructions = "[FFF3D6]" + TextParser.StringToFormat(iItemDataNode.m_strInstructions, iNameList) + "[-]";
                }
                else
                {
                    strInstructions = "[FFF3D6]" + iItemDataNode.m_strInstructions + "[-]";
                }
                
                m_LabelTooltip.Text = strInstructions;

                int iEffect = 0;
                string strBg = string.Empty;
                List<UtilityNode> UtilityNodeList = new List<UtilityNode>();
                // A kind 0 item shows no effect lines at all.
                if (iItemDataNode.m_iKind != 0)
                {
                    for (int i = 0; i < iItemDataNode.m_UtilityList.Count; i++)
                    {
                        UtilityNode iUtilityNode = iItemDataNode.m_UtilityList[i];
                        if (iUtilityNode.m_fValue == 0)
                        {
                            continue;
                        }

                        // Hp and Mp effects are left out when the item marks them as restore
                        // effects (m_iHpRestore or m_iMpRestore equal to 1).
                        if (iUtilityNode.m_iType == 0 && iItemDataNode.m_iHpRestore == 1)
                        {
                            continue;
                        }

                        if (iUtilityNode.m_iType == 1 && iItemDataNode.m_iMpRestore == 1)
                        {
                            continue;
                        }

                        UtilityNodeList.Add(iUtilityNode);
                    }                    
                }
                // Fills the effect slots in order and hides the unused ones, so the slots only
                // show this item's effects.
                for (int i = 0; i < m_AddIconList.Count; i++)
                {
                    if (i < UtilityNodeList.Count)
                    {
                        UtilityNode iUtilityNode = UtilityNodeList[i];
                        // The icon sprite number is type + 3, e.g. type 2 (Atk) uses
                        // "UIStatusImage5".
                        strBg = "UIStatusImage" + (iUtilityNode.m_iType + 3).ToString();
                        m_AddIconList[i].SpriteName = strBg;
                        if (iUtilityNode.m_fValue > 0)
                        {
                            m_LabelItemAddList[iEffect].Text = "+" + iUtilityNode.m_fValue.ToString();
                        }
                        else
                        {
                            m_LabelItemAddList[i].Text = iUtilityNode.m_fValue.ToString();
                        }

                        // Types 0 to 3 (Hp, Mp, Atk, Def) are flat values; every other type gets
                        // "%".
                        if (iUtilityNode.m_iType != 0 && iUtilityNode.m_iType != 1 && iUtilityNode.m_iType != 2 && iUtilityNode.m_iType != 3)
                        {
                            m_LabelItemAddList[i].Text += "%";
                        }

                        m_AddIconList[i].GameObject.SetActive(true);
                        m_LabelItemAddList[i].GameObject.SetActive(true);
                        iEffect++;
                    }
                    else
                    {
                        m_AddIconList[i].GameObject.SetActive(false);
                        m_LabelItemAddList[i].GameObject.SetActive(false);
                    }
                }

                UISprite iUISprite = m_TooltipBackgroud.GetComponent<UISprite>();
                // The background is the text height plus 26 units of padding.
                int iSpriteHeight = m_LabelTooltip.GetComponent<UILabel>().height + 26;
                iUISprite.height = iSpriteHeight;
                // Effects are laid out two per line, 42 units per line, rounded up: 3 effects make
                // 2 lines and add 84.
                if (iEffect != 0)
                {
                    m_LabelEffect.GameObject.SetActive(true);
                    int iLine = iEffect / 2;
                    if (iEffect % 2 != 0)
                    {
                        iLine++;
                    }
                    iUISprite.height += (iLine * 42);
                }
                else
                {
                    m_LabelEffect.GameObject.SetActive(false);
                }

                // Moving m_LabelTooltip places the tooltip 0.1 left of and 0.2 below the cell.
                m_LabelTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 0.1f, go.transform.position.y - 0.2f, 0.0f);
                m_ItemTooltipGroup.GameObject.SetActive(true);
            }
            else
            {
                m_ItemTooltipGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Rebuilds m_BackpackIndexList with the carried item indices whose kind belongs to the
        /// current filter, keeping m_CarryItemList order, then redraws the grid.
        /// </summary>
        public void SetBackpackIndex()//將背包分類
        {
            m_BackpackIndexList.Clear();
            for (int i = 0; i < PlayerStatus.m_Instance.m_CarryItemList.Count; i++)
            {
                CarryItemNode iCarryItemNode = PlayerStatus.m_Instance.m_CarryItemList[i];
                ItemDataNode iItemDataNode = Game.ItemData.GetItemDataNode(iCarryItemNode.m_iID);

                int iItemKind = iItemDataNode.m_iKind;
                // Filter to kinds: 0 takes kinds 2 and 3, 1 kind 5, 2 kinds 0 and 1, 3 kind 6, 4
                // kind 4. A filter outside 0 to 4 leaves the list empty.
                if (m_iItemType == 0)
                {
                    if (iItemKind == 2 || iItemKind == 3)
                    {
                        m_BackpackIndexList.Add(i);
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (m_iItemType == 1)
                {
                    if (iItemKind == 5)
                    {
                        m_BackpackIndexList.Add(i);
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (m_iItemType == 2)
                {
                    if (iItemKind == 0 || iItemKind == 1)
                    {
                        m_BackpackIndexList.Add(i);
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (m_iItemType == 3)
                {
                    if (iItemKind == 6)
                    {
                        m_BackpackIndexList.Add(i);
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (m_iItemType == 4)
                {
                    if (iItemKind == 4)
                    {
                        m_BackpackIndexList.Add(i);
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            // Redraws the grid from the new mapping, which also scrolls back to the top.
            SetBackpackData();
        }

        /// <summary>
        /// Lays out the item grid for the current mapping. Rows are the entry count divided by four
        /// and rounded up, e.g. 18 entries give 4 full rows plus 2, so 5 lines. At 4 lines or
        /// fewer, four fixed rows are used with dragging and wrapping off; otherwise all five row
        /// objects are recycled by UIWrapContent.
        /// </summary>
        private void SetBackpackData()
        {
            int iSize = m_BackpackIndexList.Count;
            m_iLineCount = iSize / m_iItemCount;
            int iLessCount = iSize % m_iItemCount;

            if (iLessCount != 0)
            {
                m_iLineCount++;
            }

            // Bar, panel clip and panel position are reset, so every rebuild starts at the top;
            // Update may then scroll back to m_fNowValue.
            m_ItemScrollBar.GetComponent<UISlider>().value = 0.0f;
            m_ItemScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_ItemScrollView.GameObject.transform.localPosition = new Vector3(295f, 56f, 0);

            // Up to 16 entries fit the four visible rows, so the line count is raised to 4 and
            // empty cells are left blank.
            if (m_iLineCount <= 4)
            {
                m_iLineCount = 4;
                for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
                {
                    m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = false;

                    // The fifth row object is only needed for wrapping, so it is hidden.
                    if (m_BackPackRowNodeList[i].m_iIndex == 4)
                    {
                        m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(false);
                    }

                    for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemImageList.Count; j++)
                    {
                        m_BackPackRowNodeList[i].m_ItemImageList[j].GetComponent<UIDragScrollView>().enabled = false;
                    }
                }
            }
            else
            {
                // With more than four lines every row and cell takes part in dragging.
                for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
                {
                    m_BackPackRowNodeList[i].m_Row.GameObject.SetActive(true);
                    m_BackPackRowNodeList[i].m_Row.GetComponent<UIDragScrollView>().enabled = true;
                    for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemImageList.Count; j++)
                    {
                        m_BackPackRowNodeList[i].m_ItemImageList[j].GetComponent<UIDragScrollView>().enabled = true;
                    }
                }
            }
            
            m_ItemWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);

            if (m_iLineCount <= 4)
            {
                // Without wrapping the bar has nothing to scroll, so it is hidden.
                m_ItemWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_ItemScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_ItemWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_ItemScrollBar.GameObject.SetActive(true);
            }

            m_ItemWrapContent.GetComponent<UIGrid>().enabled = true;
            // The grid is laid out again and the scroll bounds resized for the new row count.
            m_ItemWrapContent.GetComponent<UIScrollWrapBounds>().Resize();

            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                if (m_iLineCount == 4 && i == 4)
                {
                    break;
                }
                SetRowData(m_BackPackRowNodeList[i].m_Row.GameObject, i);
            }
        }

        private void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)//誰的第幾格
        {
            int iRowIndex = -realIndex + 1;
            SetRowData(go, iRowIndex - 1);
        }

        private void SetRowData(GameObject go, int iLineIndex)
        {
            int RowIndex = go.GetComponent<RowIndex>().m_iIndex;
            int iListSize = m_BackpackIndexList.Count;
            BackPackRowNode iBackPackRowNode = null;
            // Row nodes are matched on m_iIndex, not list position.
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                if (m_BackPackRowNodeList[i].m_iIndex == RowIndex)
                {
                    iBackPackRowNode = m_BackPackRowNodeList[i];
                    break;
                }
            }

            for (int i = 0; i < iBackPackRowNode.m_ItemBackgroudList.Count; i++)
            {
                BackpackData iBackpackData = iBackPackRowNode.m_ItemBackgroudList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;

                // Only the cell at m_iBackpackIndex gets the selected background, so after
                // scrolling the highlight stays on the same entry.
                if (m_iBackpackIndex == index)
                {
                    iBackPackRowNode.m_ItemBackgroudList[i].SpriteName = "UIStatusBase14";
                }
                else
                {
                    iBackPackRowNode.m_ItemBackgroudList[i].SpriteName = "UIStatusBase13";
                }
            }
            for (int i = 0; i < iBackPackRowNode.m_ItemImageList.Count; i++)
            {
                BackpackData iBackpackData = iBackPackRowNode.m_ItemImageList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;                
                UITexture iUITexture = iBackPackRowNode.m_ItemImageList[i].GetComponent<UITexture>();
                // A position past the mapping's end keeps its stored index but hides its texture;
                // the hover, click and double-click handlers compare the index with
                // m_BackpackIndexList.Count to skip such cells.
                if (index < iListSize)
                {
                    CarryItemNode iCarryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[index]];
                    // A null entry logs an error and leaves that cell's previous texture as it
                    // was.
                    if (iCarryItemNode == null)
                    {
                        Debug.LogError("抓不到背包資料"+m_BackpackIndexList[index]);
                        continue;
                    }
                    
                    Texture tempTexture = ResourceManager.LoadItemTexture(iCarryItemNode.m_iID);

                    iUITexture.mainTexture = tempTexture;
                    iUITexture.enabled = true;
                }
                else
                {
                    iUITexture.mainTexture = null;
                    iUITexture.enabled = false;
                }
            }
            // Amount labels use the same positions and are hidden for empty cells.
            for (int i = 0; i < iBackPackRowNode.m_LabelAmountList.Count; i++)
            {
                BackpackData iBackpackData = iBackPackRowNode.m_LabelAmountList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;
                if (index < iListSize)
                {
                    CarryItemNode iCarryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[index]];
                    if (iCarryItemNode == null)
                    {
                        Debug.LogError("抓不到背包資料"+m_BackpackIndexList[index]);
                        continue;
                    }

                    iBackPackRowNode.m_LabelAmountList[i].Text = iCarryItemNode.m_iAmount.ToString();
                    iBackPackRowNode.m_LabelAmountList[i].GameObject.SetActive(true);
                }
                else
                {
                    iBackPackRowNode.m_LabelAmountList[i].GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Resets every item background to the unselected sprite. With bClear true it also sets
        /// each background's stored position to 0, which SetRowData overwrites on the next fill.
        /// </summary>
        private void ReSetItemBackgroud(bool bClear)
        {
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemBackgroudList.Count; j++)
                {
                    if (bClear)
                    {
                        m_BackPackRowNodeList[i].m_ItemBackgroudList[j].GetComponent<BackpackData>().m_iBackpackIndex = 0;
                    }
                    m_BackPackRowNodeList[i].m_ItemBackgroudList[j].SpriteName = "UIStatusBase13";
                }
            }
        }

        /// <summary>
        /// Dragging is on only for filters 0 and 2, the views holding kinds 0 to 3 that
        /// CheckEquipment and the double-click handler can equip.
        /// </summary>
        private void ReSetDragDropItem()
        {
            for (int i = 0; i < m_BackPackRowNodeList.Count; i++)
            {
                for (int j = 0; j < m_BackPackRowNodeList[i].m_ItemImageList.Count; j++)
                {
                    DragDropItem iDragDropItem = m_BackPackRowNodeList[i].m_ItemImageList[j].GetComponent<DragDropItem>();
                    if (m_iItemType == 1 || m_iItemType == 3 || m_iItemType == 4)
                    {
                        iDragDropItem.enabled = false;
                    }
                    else
                    {
                        iDragDropItem.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs before click, double-click and drop handling on the same cell, which all read
        /// m_BackpackData.
        /// </summary>
        private void ItemImageOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BackpackData = go.GetComponent<BackpackData>();
            }
        }

        /// <summary>
        /// Selects the clicked cell and, in the gear and accessory views, previews the stat change
        /// of equipping it. The previous selection and preview are cleared first, and the clicked
        /// image's parent, its background cell, gets the selected sprite.
        /// </summary>
        private void ItemImageOnClick(GameObject go)
        {
            ReSetItemBackgroud(false);
            SetPlayerStatus();

            go.transform.parent.GetComponent<UISprite>().spriteName = "UIStatusBase14";
            // The selection comes from the press handler's BackpackData, so it is set even for an
            // empty cell.
            m_iBackpackIndex = m_BackpackData.m_iBackpackIndex;

            // Comparison applies only to an item in the gear and accessory views, and never for
            // kind 0 items.
            if ((m_iItemType == 0 || m_iItemType == 2) && m_BackpackData.m_iBackpackIndex < m_BackpackIndexList.Count)
            {
                CarryItemNode iCarryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[m_BackpackData.m_iBackpackIndex]];
                ItemDataNode iCarryItemDataNode = Game.ItemData.GetItemDataNode(iCarryItemNode.m_iID);
                ItemDataNode iCheckItemDataNode = null;
                // In filter 0 a kind 2 item is compared with the weaponry slot and any other item
                // (kind 3) with the armor slot; filter 2 compares with the accessories slot.
                if (m_iItemType == 0)
                {
                    if (iCarryItemDataNode.m_iKind == 2)
                    {
                        iCheckItemDataNode = PlayerStatus.m_Instance.m_Weaponry;
                    }
                    else
                    {
                        iCheckItemDataNode = PlayerStatus.m_Instance.m_Armor;
                    }
                }
                else if (m_iItemType == 2)
                {
                    iCheckItemDataNode = PlayerStatus.m_Instance.m_Accessories;
                }

                if (iCarryItemDataNode.m_iKind != 0)
                {
                    SetItemComparing(iCheckItemDataNode, iCarryItemDataNode);
                }
            }
        }

        /// <summary>
        /// Equips the pressed item into the slot its kind selects: kind 2 weaponry (slot 0), kind 3
        /// armor (slot 1), kinds 0 and 1 accessories (slot 2). Other kinds do nothing. After an
        /// equip the grid is rebuilt and scrolled back, and the hover tooltip is refreshed.
        /// </summary>
        private void ItemImageOnDoubleClick(GameObject go)
        {
            // An emptied cell has nothing to equip.
            if (m_BackpackData.m_iBackpackIndex >= m_BackpackIndexList.Count) { return; }
            CarryItemNode iCarryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[m_BackpackData.m_iBackpackIndex]];
            ItemDataNode iCarryItemDataNode = Game.ItemData.GetItemDataNode(iCarryItemNode.m_iID);
            UITexture iUITexture = null;
            bool bCheck = false;
            string strSound = "Sys11_2";
            if (iCarryItemDataNode.m_iKind == 2)
            {
                // Equipment(0, ...) is called first, so the image shows m_Weaponry as it stands
                // after the call.
                PlayerStatus.m_Instance.Equipment(0, iCarryItemNode);

                iUITexture = m_WeaponryImage.GetComponent<UITexture>();
                m_WeaponryImage.GameObject.SetActive(true);
                SetEquipmentTexture(iUITexture, PlayerStatus.m_Instance.m_Weaponry.m_iID);

                bCheck = true;
                strSound = "Sys11_1";
            }
            else if (iCarryItemDataNode.m_iKind == 3)
            {
                PlayerStatus.m_Instance.Equipment(1, iCarryItemNode);

                iUITexture = m_ArmorImage.GetComponent<UITexture>();
                m_ArmorImage.GameObject.SetActive(true);
                SetEquipmentTexture(iUITexture, PlayerStatus.m_Instance.m_Armor.m_iID);

                bCheck = true;
            }
            else if (iCarryItemDataNode.m_iKind == 0 || iCarryItemDataNode.m_iKind == 1)
            {
                PlayerStatus.m_Instance.Equipment(2, iCarryItemNode);

                iUITexture = m_AccessoriesImage.GetComponent<UITexture>();
                m_AccessoriesImage.GameObject.SetActive(true);
                SetEquipmentTexture(iUITexture, PlayerStatus.m_Instance.m_Accessories.m_iID);

                bCheck = true;
            }

            // The rebuild changes the mapping, so the bar position is saved, ReSetStatus rebuilds
            // and resets it to 0, and Update scrolls it back over the next frames.
            if (bCheck)
            {
                m_fNowValue = m_ItemScrollBar.GetComponent<UISlider>().value;
                ReSetStatus();
                m_bResetSlider = true;
                AudioSourceController.Singleton.PlayUISource(strSound);
                // The remembered cell may now hold a different item or none: a cell with a texture
                // gets its tooltip rebuilt, an empty one hides it.
                if (m_ItemImage.GetComponent<UITexture>().enabled)
                {
                    ItemImageOnHover(m_ItemImage, true);
                }
                else
                {
                    m_ItemTooltipGroup.GameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Previews the stats as if _BackPackItemDataNode were equipped in place of _ItemDataNode,
        /// writing the values onto the stat labels with red (higher) or green (lower) colours and
        /// the matching arrows. Nothing is stored; the next SetPlayerStatus puts the real values
        /// back.
        /// </summary>
        private void SetItemComparing(ItemDataNode _ItemDataNode, ItemDataNode _BackPackItemDataNode)
        {
            // With an empty slot every non-zero effect of the candidate is added to the current
            // value and always drawn as a rise.
            if (_ItemDataNode == null)
            {
                for (int i = 0; i < _BackPackItemDataNode.m_UtilityList.Count; i++)
                {
                    if (_BackPackItemDataNode.m_UtilityList[i].m_fValue == 0)
                    {
                        continue;
                    }

                    int iType = _BackPackItemDataNode.m_UtilityList[i].m_iType;

                    if (_BackPackItemDataNode.m_iHpRestore == 1 && iType == 0)
                    {
                        continue;
                    }

                    if (_BackPackItemDataNode.m_iMpRestore == 1 && iType == 1)
                    {
                        continue;
                    }

                    // The arrow is chosen by stat type, so a type above 13 would fall outside the
                    // fourteen arrows.
                    m_UpDownImageList[iType].SpriteName = "UIStatusImage1";
                    m_UpDownImageList[iType].GameObject.SetActive(true);

                    UILabel _UILabel = null;
                    float fValue = 0;
                    if (iType == 0)
                    {
                        _UILabel = m_LabelHp;
                        fValue = PlayerStatus.m_Instance.m_iHp;
                    }
                    else if (iType == 1)
                    {
                        _UILabel = m_LabelMp;
                        fValue = PlayerStatus.m_Instance.m_iMp;
                    }
                    else if (iType == 2)
                    {
                        _UILabel = m_LabelAtk;
                        fValue = PlayerStatus.m_Instance.m_iAtk;
                    }
                    else if (iType == 3)
                    {
                        _UILabel = m_LabelDef;
                        fValue = PlayerStatus.m_Instance.m_iDef;
                    }
                    else if (iType == 4)
                    {
                        _UILabel = m_LabelViolentP;
                        fValue = PlayerStatus.m_Instance.m_fViolentProbability;
                    }
                    else if (iType == 5)
                    {
                        _UILabel = m_LabelViolentM;
                        fValue = PlayerStatus.m_Instance.m_fViolentMagnification;
                    }
                    else if (iType == 6)
                    {
                        _UILabel = m_LabelDodg;
                        fValue = PlayerStatus.m_Instance.m_fDodge;
                    }
                    else if (iType == 7)
                    {
                        _UILabel = m_LabelHit;
                        fValue = PlayerStatus.m_Instance.m_fHit;
                    }
                    else if (iType == 8)
                    {
                        _UILabel = m_LabelSpeed;
                        fValue = PlayerStatus.m_Instance.m_fSpeed;
                    }
                    else if (iType == 9)
                    {
                        _UILabel = m_LabelResistanceList[0];
                        fValue = PlayerStatus.m_Instance.m_fResistance1;
                    }
                    else if (iType == 10)
                    {
                        _UILabel = m_LabelResistanceList[1];
                        fValue = PlayerStatus.m_Instance.m_fResistance2;
                    }
                    else if (iType == 11)
                    {
                        _UILabel = m_LabelResistanceList[2];
                        fValue = PlayerStatus.m_Instance.m_fResistance3;
                    }
                    else if (iType == 12)
                    {
                        _UILabel = m_LabelResistanceList[3];
                        fValue = PlayerStatus.m_Instance.m_fResistance4;
                    }
                    else if (iType == 13)
                    {
                        _UILabel = m_LabelResistanceList[4];
                        fValue = PlayerStatus.m_Instance.m_fResistance5;
                    }

                    float fValue2 = _BackPackItemDataNode.m_UtilityList[i].m_fValue;

                    // For a kind 2 item the Atk effect is multiplied by talent 12's m_fValue1 when
                    // the player has that talent; kind 3 Def uses talent 13 the same way.
                    if (_BackPackItemDataNode.m_iKind == 2 && iType == 2)
                    {
                        if (PlayerStatus.m_Instance.CheckTalent(12))
                        {
                            TalentDataNode iTalentDataNode = Game.TalentData.GetTalentDataNode(12);
                            fValue2 = iTalentDataNode.m_fValue1 * fValue2;
                        }
                    }

                    if (_BackPackItemDataNode.m_iKind == 3 && iType == 3)
                    {
                        if (PlayerStatus.m_Instance.CheckTalent(13))
                        {
                            TalentDataNode iTalentDataNode = Game.TalentData.GetTalentDataNode(13);
                            fValue2 = iTalentDataNode.m_fValue1 * fValue2;
                        }
                    }

                    // E.g. Atk 50 and a candidate giving +10 shows 60 in red with the up arrow.
                    float fResultValue = fValue + fValue2;
                    _UILabel.text = fResultValue.ToString();
                    // Types 4 to 7 and 9 to 13 get "%"; Speed (8) does not, matching
                    // SetPlayerStatus.
                    if (iType == 4 || iType == 5 || iType == 6 || iType == 7 || iType == 9 || iType == 10 || iType == 11 || iType == 12 || iType == 13)
                    {
                        _UILabel.text += "%";
                    }
                    SetStatusLadelColor(_UILabel, true);
                }
            }
            else
            {
                // Walks the equipped item's effects and reads the candidate's effect at the same
                // position, so both lists are expected to hold the same stat types in the same
                // order.
                for (int i = 0; i < _ItemDataNode.m_UtilityList.Count; i++)
                {
                    int iType = _BackPackItemDataNode.m_UtilityList[i].m_iType;

                    float fValue = 0;
                    UILabel _UILabel = null;
                    if (iType == 0)
                    {
                        _UILabel = m_LabelHp;
                        fValue = PlayerStatus.m_Instance.m_iHp;
                    }
                    else if (iType == 1)
                    {
                        _UILabel = m_LabelMp;
                        fValue = PlayerStatus.m_Instance.m_iMp;
                    }
                    else if (iType == 2)
                    {
                        _UILabel = m_LabelAtk;
                        fValue = PlayerStatus.m_Instance.m_iAtk;
                    }
                    else if (iType == 3)
                    {
                        _UILabel = m_LabelDef;
                        fValue = PlayerStatus.m_Instance.m_iDef;
                    }
                    else if (iType == 4)
                    {
                        _UILabel = m_LabelViolentP;
                        fValue = PlayerStatus.m_Instance.m_fViolentProbability;
                    }
                    else if (iType == 5)
                    {
                        _UILabel = m_LabelViolentM;
                        fValue = PlayerStatus.m_Instance.m_fViolentMagnification;
                    }
                    else if (iType == 6)
                    {
                        _UILabel = m_LabelDodg;
                        fValue = PlayerStatus.m_Instance.m_fDodge;
                    }
                    else if (iType == 7)
                    {
                        _UILabel = m_LabelHit;
                        fValue = PlayerStatus.m_Instance.m_fHit;
                    }
                    else if (iType == 8)
                    {
                        _UILabel = m_LabelSpeed;
                        fValue = PlayerStatus.m_Instance.m_fSpeed;
                    }
                    else if (iType == 9)
                    {
                        _UILabel = m_LabelResistanceList[0];
                        fValue = PlayerStatus.m_Instance.m_fResistance1;
                    }
                    else if (iType == 10)
                    {
                        _UILabel = m_LabelResistanceList[1];
                        fValue = PlayerStatus.m_Instance.m_fResistance2;
                    }
                    else if (iType == 11)
                    {
                        _UILabel = m_LabelResistanceList[2];
                        fValue = PlayerStatus.m_Instance.m_fResistance3;
                    }
                    else if (iType == 12)
                    {
                        _UILabel = m_LabelResistanceList[3];
                        fValue = PlayerStatus.m_Instance.m_fResistance4;
                    }
                    else if (iType == 13)
                    {
                        _UILabel = m_LabelResistanceList[4];
                        fValue = PlayerStatus.m_Instance.m_fResistance5;
                    }

                    // fValue1 is what the equipped item gives, fValue2 what the candidate gives;
                    // restore effects count as 0 on either side.
                    float fValue1 = _ItemDataNode.m_UtilityList[i].m_fValue;
                    float fValue2 = _BackPackItemDataNode.m_UtilityList[i].m_fValue;
                    if (_BackPackItemDataNode.m_iHpRestore == 1 && iType == 0)
                    {
                        fValue2 = 0;
                    }
                    if (_BackPackItemDataNode.m_iMpRestore == 1 && iType == 1)
                    {
                        fValue2 = 0;
                    }
                    // An equipped kind 0 item contributes nothing to the sum.
                    if (_ItemDataNode.m_iKind == 0)
                    {
                        fValue1 = 0;
                    }
                    else
                    {
                        if (_ItemDataNode.m_iHpRestore == 1 && iType == 0)
                        {
                            fValue1 = 0;
                        }
                        if (_ItemDataNode.m_iMpRestore == 1 && iType == 1)
                        {
                            fValue1 = 0;
                        }
                    }

                    // Talents 12 and 13 scale both items' attack or defence, as in the empty-slot
                    // comparison above and when equipping.
                    if ((_BackPackItemDataNode.m_iKind == 2 && iType == 2 && PlayerStatus.m_Instance.CheckTalent(12)) || (_BackPackItemDataNode.m_iKind == 3 && iType == 3 && PlayerStatus.m_Instance.CheckTalent(13)))
                    {
                        // The same talent rate applies to both items, so the difference scales
                        // with it: with rate 1.5, equipped +10 and candidate +20 on Atk 50 give 50
                        // - 15 + 30 = 65.
                        float fRate = Game.TalentData.GetTalentDataNode(iType == 2 ? 12 : 13).m_fValue1;
                        fValue1 *= fRate;
                        fValue2 *= fRate;
                    }

                    // E.g. Def 40, equipped +8 and candidate +5 give 37, drawn green with the down
                    // arrow.
                    float fResultValue = fValue - fValue1 + fValue2;
                    // An unchanged stat keeps its normal label and has no arrow.
                    if (fResultValue == fValue)
                    {
                        continue;
                    }
                    if (fResultValue > fValue)
                    {
                        SetStatusLadelColor(_UILabel, true);
                        m_UpDownImageList[iType].SpriteName = "UIStatusImage1";
                    }
                    else if (fResultValue < fValue)
                    {
                        SetStatusLadelColor(_UILabel, false);
                        m_UpDownImageList[iType].SpriteName = "UIStatusImage2";
                    }
                    m_UpDownImageList[iType].GameObject.SetActive(true);
                    _UILabel.text = fResultValue.ToString();
                    if (iType == 4 || iType == 5 || iType == 6 || iType == 7 || iType == 9 || iType == 10 || iType == 11 || iType == 12 || iType == 13)
                    {
                        _UILabel.text += "%";
                    }
                }
            }
        }

        /// <summary>
        /// Red marks a rise and green a drop in SetItemComparing; the other colours are reset only
        /// by ReSetStatusLabelColor.
        /// </summary>
        private void SetStatusLadelColor(UILabel _UILabel, bool bBig)
        {
            if (bBig)
            {
                _UILabel.color = Color.red;
            }
            else
            {
                _UILabel.color = new Color(0.58f, 0.87f, 0.52f, 1.00f);
            }
        }

        /// <summary>
        /// Handles a dragged item released on an equipment box named strName. The item is found
        /// through m_BackpackData from the press on its cell, and it is equipped only when its kind
        /// matches the box: kind 2 on "WeaponryBox", kind 3 on "ArmorBox", kinds 0 or 1 on
        /// "AccessoriesBox". A mismatch does nothing.
        /// </summary>
        public void CheckEquipment(string strName)
        {
            CarryItemNode iCarryItemNode = PlayerStatus.m_Instance.m_CarryItemList[m_BackpackIndexList[m_BackpackData.m_iBackpackIndex]];
            ItemDataNode iCarryItemDataNode = Game.ItemData.GetItemDataNode(iCarryItemNode.m_iID);
            UITexture iUITexture = null;
            bool bCheck = false;
            string strSound = "Sys11_2";
            if (strName.Equals("WeaponryBox"))
            {
                if (iCarryItemDataNode.m_iKind == 2)
                {
                    PlayerStatus.m_Instance.Equipment(0, iCarryItemNode);

                    iUITexture = m_WeaponryImage.GetComponent<UITexture>();
                    m_WeaponryImage.GameObject.SetActive(true);
                    SetEquipmentTexture(iUITexture, PlayerStatus.m_Instance.m_Weaponry.m_iID);

                    bCheck = true;
                    strSound = "Sys11_1";
                }
            }
            else if (strName.Equals("ArmorBox"))
            {
                if (iCarryItemDataNode.m_iKind == 3)
                {
                    PlayerStatus.m_Instance.Equipment(1, iCarryItemNode);

                    iUITexture = m_ArmorImage.GetComponent<UITexture>();
                    m_ArmorImage.GameObject.SetActive(true);
                    SetEquipmentTexture(iUITexture, PlayerStatus.m_Instance.m_Armor.m_iID);

                    bCheck = true;
                }
            }
            else if (strName.Equals("AccessoriesBox"))
            {
                if (iCarryItemDataNode.m_iKind == 0 || iCarryItemDataNode.m_iKind == 1)
                {
                    PlayerStatus.m_Instance.Equipment(2, iCarryItemNode);

                    iUITexture = m_AccessoriesImage.GetComponent<UITexture>();
                    m_AccessoriesImage.GameObject.SetActive(true);
                    SetEquipmentTexture(iUITexture, PlayerStatus.m_Instance.m_Accessories.m_iID);

                    bCheck = true;
                }
            }

            // Same follow-up as a double-click equip: play the sound, save the bar position,
            // rebuild and let Update scroll back.
            if (bCheck)
            {
                AudioSourceController.Singleton.PlayUISource(strSound);
                m_fNowValue = m_ItemScrollBar.GetComponent<UISlider>().value;
                ReSetStatus();
                m_bResetSlider = true;
            }
        }

        /// <summary>
        /// Unequips slot 0 if something is there, hides its image and tooltip, and rebuilds the
        /// grid and stats from PlayerStatus.
        /// </summary>
        private void WeaponryBoxOnDoubleClick(GameObject go)
        {
            if (PlayerStatus.m_Instance.m_Weaponry == null)
            {
                return;
            }
            PlayerStatus.m_Instance.RemoveEquip(0, true);
            m_WeaponryImage.GameObject.SetActive(false);
            m_ItemTooltipGroup.GameObject.SetActive(false);
            ReSetStatus();
        }

        /// <summary>
        /// Same as the weaponry slot, for slot 1.
        /// </summary>
        private void ArmorBoxOnDoubleClick(GameObject go)
        {
            if (PlayerStatus.m_Instance.m_Armor == null)
            {
                return;
            }
            PlayerStatus.m_Instance.RemoveEquip(1, true);
            m_ArmorImage.GameObject.SetActive(false);
            m_ItemTooltipGroup.GameObject.SetActive(false);
            ReSetStatus();
        }

        /// <summary>
        /// Same as the weaponry slot, for slot 2.
        /// </summary>
        private void AccessoriesBoxOnDoubleClick(GameObject go)
        {
            if (PlayerStatus.m_Instance.m_Accessories == null)
            {
                return;
            }
            PlayerStatus.m_Instance.RemoveEquip(2, true);
            m_AccessoriesImage.GameObject.SetActive(false);
            m_ItemTooltipGroup.GameObject.SetActive(false);
            ReSetStatus();
        }

        /// <summary>
        /// An empty slot returns before either branch runs, so it neither shows nor hides the
        /// tooltip.
        /// </summary>
        private void WeaponryBoxOnHover(GameObject go, bool bState)
        {
            if (PlayerStatus.m_Instance.m_Weaponry == null)
            {
                return;
            }

            if (bState)
            {
                ItemDataNode iItemDataNode = Game.ItemData.GetItemDataNode(PlayerStatus.m_Instance.m_Weaponry.m_iID);
                // Uses the shared item tooltip, placed 0.1 left of and 0.2 below the box.
                SetTooltip(iItemDataNode);
                m_LabelTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 0.1f, go.transform.position.y - 0.2f, 0.0f);
                m_ItemTooltipGroup.GameObject.SetActive(true);
            }
            else
            {
                m_ItemTooltipGroup.GameObject.SetActive(false);
            }
        }
        private void ArmorBoxOnHover(GameObject go, bool bState)
        {
            if (PlayerStatus.m_Instance.m_Armor == null)
            {
                return;
            }

            if (bState)
            {
                ItemDataNode iItemDataNode = Game.ItemData.GetItemDataNode(PlayerStatus.m_Instance.m_Armor.m_iID);
                SetTooltip(iItemDataNode);
                m_LabelTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 0.1f, go.transform.position.y - 0.2f, 0.0f);
                m_ItemTooltipGroup.GameObject.SetActive(true);
            }
            else
            {
                m_ItemTooltipGroup.GameObject.SetActive(false);
            }
        }
        private void AccessoriesBoxOnHover(GameObject go, bool bState)
        {
            if (PlayerStatus.m_Instance.m_Accessories == null)
            {
                return;
            }

            if (bState)
            {
                ItemDataNode iItemDataNode = Game.ItemData.GetItemDataNode(PlayerStatus.m_Instance.m_Accessories.m_iID);
                SetTooltip(iItemDataNode);
                m_LabelTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 0.1f, go.transform.position.y - 0.2f, 0.0f);
                m_ItemTooltipGroup.GameObject.SetActive(true);
            }
            else
            {
                m_ItemTooltipGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the item tooltip for an equipped item the same way ItemImageOnHover does for a
        /// grid cell (name, coloured instructions, non-zero effects except restore ones, height),
        /// except that item 14000's instructions are not run through TextParser here.
        /// </summary>
        private void SetTooltip(ItemDataNode _ItemDataNode)
        {
            m_LabelItemName.Text = _ItemDataNode.m_strName;

            string strInstructions = "[FFF3D6]" + _ItemDataNode.m_strInstructions + "[-]";

            m_LabelTooltip.Text = strInstructions;

            int iEffect = 0;
            string strBg = string.Empty;
            List<UtilityNode> UtilityNodeList = new List<UtilityNode>();

            if (_ItemDataNode.m_iKind != 0)
            {
                for (int i = 0; i < _ItemDataNode.m_UtilityList.Count; i++)
                {
                    UtilityNode iUtilityNode = _ItemDataNode.m_UtilityList[i];
                    if (iUtilityNode.m_fValue == 0)
                    {
                        continue;
                    }

                    if (iUtilityNode.m_iType == 0 && _ItemDataNode.m_iHpRestore == 1)
                    {
                        continue;
                    }

                    if (iUtilityNode.m_iType == 1 && _ItemDataNode.m_iMpRestore == 1)
                    {
                        continue;
                    }

                    UtilityNodeList.Add(iUtilityNode);
                }
            }
            
            for (int i = 0; i < m_AddIconList.Count; i++)
            {
                if (i < UtilityNodeList.Count)
                {
                    UtilityNode iUtilityNode = UtilityNodeList[i];
                    strBg = "UIStatusImage" + (iUtilityNode.m_iType + 3).ToString();
                    m_AddIconList[i].SpriteName = strBg;
                    if (iUtilityNode.m_fValue > 0)
                    {
                        m_LabelItemAddList[iEffect].Text = "+" + iUtilityNode.m_fValue.ToString();
                    }
                    else
                    {
                        m_LabelItemAddList[i].Text = iUtilityNode.m_fValue.ToString();
                    }

                    if (iUtilityNode.m_iType != 0 && iUtilityNode.m_iType != 1 && iUtilityNode.m_iType != 2 && iUtilityNode.m_iType != 3)
                    {
                        m_LabelItemAddList[i].Text += "%";
                    }

                    m_AddIconList[i].GameObject.SetActive(true);
                    m_LabelItemAddList[i].GameObject.SetActive(true);
                    iEffect++;
                }
                else
                {
                    m_AddIconList[i].GameObject.SetActive(false);
                    m_LabelItemAddList[i].GameObject.SetActive(false);
                }
            }

            // Same height rule as the grid tooltip: text height + 26, plus 42 per pair of effects
            // rounded up.
            UISprite iUISprite = m_TooltipBackgroud.GetComponent<UISprite>();            
            int iSpriteHeight = m_LabelTooltip.GetComponent<UILabel>().height + 26;            
            iUISprite.height = iSpriteHeight;
            if (iEffect != 0)
            {
                m_LabelEffect.GameObject.SetActive(true);
                int iLine = iEffect / 2;
                if (iEffect % 2 != 0)
                {
                    iLine++;
                }
                iUISprite.height += (iLine * 42);
            }
            else
            {
                m_LabelEffect.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 設置裝備圖片
        /// </summary>
        private void SetEquipmentTexture(UITexture _UITexture, int iID)
        {
            // The texture is loaded by item ID; the caller decides whether the image is visible.
            _UITexture.mainTexture = ResourceManager.LoadItemTexture(iID);
        }

        /// <summary>
        /// 重設狀態
        /// </summary>
        private void ReSetStatus()
        {
            // Rebuilds the grid for the current filter while the old selection may still be
            // highlighted, then clears every highlight and the selection and refreshes the stat
            // labels, which also removes any preview.
            SetBackpackIndex();
            ReSetItemBackgroud(false);
            m_iBackpackIndex = -1;
            SetPlayerStatus();
        }

        /// <summary>
        /// Shows one icon per Kofu slot from m_EquipWugong: 0 means empty and hides the icon, any
        /// other value is a Wugong ID whose texture is loaded by its string form.
        /// </summary>
        public void SetEquipKofu()
        {
            for (int i = 0; i < PlayerStatus.m_Instance.m_EquipWugong.Count; i++)
            {
                if (PlayerStatus.m_Instance.m_EquipWugong[i] == 0)
                {
                    m_KofuIconList[i].GameObject.SetActive(false);
                    continue;
                }

                m_KofuIconList[i].Texture = ResourceManager.LoadWugongTexture(PlayerStatus.m_Instance.m_EquipWugong[i].ToString());
                m_KofuIconList[i].GameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Rebuilds the Wugong grid. The mapping is the identity over m_WuGongList, so grid
        /// position n is the nth Wugong. Layout, scrolling and row filling follow SetBackpackData
        /// with the same four-row threshold.
        /// </summary>
        public void SetWugongIndex()
        {
            m_BackpackIndexList.Clear();
            for (int i = 0; i < PlayerStatus.m_Instance.m_WuGongList.Count; i++)
            {
                m_BackpackIndexList.Add(i);
            }
            int iSize = m_BackpackIndexList.Count;
            m_iLineCount = iSize / m_iItemCount;
            int iLessCount = iSize % m_iItemCount;

            if (iLessCount != 0)
            {
                m_iLineCount++;
            }
            
            // Every rebuild scrolls to the top; BtnPracticeOnPress sets the bar back afterwards.
            m_WugongScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_WugongScrollView.GameObject.transform.localPosition = new Vector3(295f, 56f, 0f);
            m_WugongScrollBar.GetComponent<UISlider>().value = 0.0f;

            if (m_iLineCount <= 4)
            {
                m_iLineCount = 4;
                for (int i = 0; i < m_WugongRowList.Count; i++)
                {
                    m_WugongRowList[i].m_WugongRow.GetComponent<UIDragScrollView>().enabled = false;

                    if (m_WugongRowList[i].m_iIndex == 4)
                    {
                        m_WugongRowList[i].m_WugongRow.GameObject.SetActive(false);
                    }

                    for (int j = 0; j < m_WugongRowList[i].m_WugongImageList.Count; j++)
                    {
                        m_WugongRowList[i].m_WugongImageList[j].GetComponent<UIDragScrollView>().enabled = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_WugongRowList.Count; i++)
                {
                    m_WugongRowList[i].m_WugongRow.GameObject.SetActive(true);
                    m_WugongRowList[i].m_WugongRow.GetComponent<UIDragScrollView>().enabled = true;
                    for (int j = 0; j < m_WugongRowList[i].m_WugongImageList.Count; j++)
                    {
                        m_WugongRowList[i].m_WugongImageList[j].GetComponent<UIDragScrollView>().enabled = true;
                    }
                }
            }
            
            m_WugongWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);

            if (m_iLineCount <= 4)
            {
                m_WugongWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_WugongScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_WugongWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_WugongScrollBar.GameObject.SetActive(true);
            }

            // UIGrid is re-enabled only on the first build after entering the tab; later rebuilds,
            // such as after practice, leave it as it is.
            if (m_bReSetSlider)
            {
                m_bReSetSlider = false;
                m_WugongWrapContent.GetComponent<UIGrid>().enabled = true;
            }

            m_WugongWrapContent.GetComponent<UIScrollWrapBounds>().Resize();

            for (int i = 0; i < m_WugongRowList.Count; i++)
            {
                if (m_iLineCount == 4 && i == 4)
                {
                    break;
                }
                SetWugongData(m_WugongRowList[i].m_WugongRow.GameObject, i);
            }
        }

        /// <summary>
        /// Same line mapping as OnInitScrollItem: line = -realIndex.
        /// </summary>
        private void OnInitScrollItemWugong(GameObject go, int wrapIndex, int realIndex)//誰的第幾格
        {
            int iRowIndex = -realIndex + 1;
            SetWugongData(go, iRowIndex - 1);
        }

        /// <summary>
        /// Points one Wugong row at one line: positions as in SetRowData, the selected background,
        /// an icon sprite named after the Wugong ID, the level label, and an up icon shown only
        /// when the level-up cost is covered.
        /// </summary>
        private void SetWugongData(GameObject go, int iLineIndex)
        {
            int RowIndex = go.GetComponent<RowIndex>().m_iIndex;
            int iListSize = m_BackpackIndexList.Count;
            WugongRowNode iWugongRow = null;
            for (int i = 0; i < m_WugongRowList.Count; i++)
            {
                if (m_WugongRowList[i].m_iIndex == RowIndex)
                {
                    iWugongRow = m_WugongRowList[i];
                    break;
                }
            }

            for (int i = 0; i < iWugongRow.m_WugongBackgroudList.Count; i++)
            {
                BackpackData iBackpackData = iWugongRow.m_WugongBackgroudList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;

                // On tab entry m_iBackpackIndex is -1, so no Wugong starts highlighted.
                if (m_iBackpackIndex == index)
                {
                    iWugongRow.m_WugongBackgroudList[i].SpriteName = "UIWugongBase2";
                }
                else
                {
                    iWugongRow.m_WugongBackgroudList[i].SpriteName = "UIWugongBase1";
                }
            }
            for (int i = 0; i < iWugongRow.m_WugongImageList.Count; i++)
            {
                BackpackData iBackpackData = iWugongRow.m_WugongImageList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;
                if (index < iListSize)
                {
                    WuGongNode iWuGongNode = PlayerStatus.m_Instance.m_WuGongList[m_BackpackIndexList[index]];
                    iWugongRow.m_WugongImageList[i].SpriteName = "UIWugongImage" + iWuGongNode.m_iID.ToString();
                    iWugongRow.m_WugongImageList[i].GameObject.SetActive(true);
                }
                else
                {
                    iWugongRow.m_WugongImageList[i].GameObject.SetActive(false);
                }
            }

            for (int i = 0; i < iWugongRow.m_LabelLvList.Count; i++)
            {
                BackpackData iBackpackData = iWugongRow.m_LabelLvList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;
                if (index < iListSize)
                {
                    WuGongNode iWuGongNode = PlayerStatus.m_Instance.m_WuGongList[m_BackpackIndexList[index]];
                    iWugongRow.m_LabelLvList[i].Text = iWuGongNode.m_iLv.ToString();
                    iWugongRow.m_LabelLvList[i].GameObject.SetActive(true);
                }
                else
                {
                    iWugongRow.m_LabelLvList[i].GameObject.SetActive(false);
                }
            }

            for (int i = 0; i < iWugongRow.m_UpIconList.Count; i++)
            {
                BackpackData iBackpackData = iWugongRow.m_UpIconList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;
                if (index < iListSize)
                {
                    WuGongNode iWuGongNode = PlayerStatus.m_Instance.m_WuGongList[m_BackpackIndexList[index]];
                    // Level 10 shows no up icon; the level-up panel refuses such entries too.
                    if (iWuGongNode.m_iLv == 10)
                    {
                        iWugongRow.m_UpIconList[i].GameObject.SetActive(false);
                        continue;
                    }

                    // Cost is m_iExp divided by (param 0 + savvy * param 1 of parameter node 9),
                    // truncated. Talent 1 scales the divisor by its m_fValue1 percent. E.g. m_iExp
                    // 600, parameters 10 and 5, savvy 2: divisor 20, cost 30; with a talent value
                    // of 150 the divisor becomes 30 and the cost 20.
                    int iLessExp = iWuGongNode.m_iExp;
                    ParameterDataNode iParameterDataNode = Game.ParameterData.GetParameterDataNode(9);
                    int iExpValue = (int)(iParameterDataNode.m_ParameterList[0] + PlayerStatus.m_Instance.m_iSavvy * iParameterDataNode.m_ParameterList[1]);
                    if (PlayerStatus.m_Instance.CheckTalent(1))
                    {
                        TalentDataNode iTalentDataNode = Game.TalentData.GetTalentDataNode(1);
                        iExpValue = (int)(iExpValue * iTalentDataNode.m_fValue1 * 0.01f);
                    }
                    iLessExp = iLessExp / iExpValue;

                    // The icon shows when the cost is at most the current essence, the same test
                    // WugongImageOnClick uses.
                    if (iLessExp <= PlayerStatus.m_Instance.m_iEssenceExp)
                    {
                        iWugongRow.m_UpIconList[i].GameObject.SetActive(true);
                    }
                    else
                    {
                        iWugongRow.m_UpIconList[i].GameObject.SetActive(false);
                    }
                }
                else
                {
                    iWugongRow.m_UpIconList[i].GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Stores the pressed Wugong cell for BtnPracticeOnPress and CheckWugong.
        /// </summary>
        private void WugongImageOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BackpackData = go.GetComponent<BackpackData>();
            }
        }

        /// <summary>
        /// Opens the level-up panel for the clicked Wugong. It returns at level 10 or when the
        /// cost, computed as in SetWugongData, exceeds m_iEssenceExp; otherwise it fills the
        /// current and next level, the cost, the current essence and the effects of the next growth
        /// step.
        /// </summary>
        private void WugongImageOnClick(GameObject go)
        {
            int iBackpackIndex = go.GetComponent<BackpackData>().m_iBackpackIndex;
            WuGongNode iWuGongNode = PlayerStatus.m_Instance.m_WuGongList[m_BackpackIndexList[iBackpackIndex]];
            if (iWuGongNode.m_iLv == 10)
            {
                return;
            }
            int iLessExp = iWuGongNode.m_iExp;
            ParameterDataNode iParameterDataNode = Game.ParameterData.GetParameterDataNode(9);
            int iExpValue = (int)(iParameterDataNode.m_ParameterList[0] + PlayerStatus.m_Instance.m_iSavvy * iParameterDataNode.m_ParameterList[1]);
            if (PlayerStatus.m_Instance.CheckTalent(1))
            {
                TalentDataNode iTalentDataNode = Game.TalentData.GetTalentDataNode(1);
                iExpValue = (int)(iExpValue * iTalentDataNode.m_fValue1 * 0.01f);
            }
            iLessExp = iLessExp / iExpValue;

            if (iLessExp > PlayerStatus.m_Instance.m_iEssenceExp)
            {
                return;
            }

            // The growth step is m_GrowingIDLiat[level - 1], so level 1 reads entry 0.
            KofuDataNode iKofuDataNode = Game.KofuData.GetKofuDataNode(iWuGongNode.m_iID);
            int iGrowingID = iKofuDataNode.m_GrowingIDLiat[iWuGongNode.m_iLv - 1];
            KofuAddDataNode iKofuAddDataNode = Game.KofuAddData.GetKofuAddDataNode(iGrowingID);

            m_LabelUpWugongName.Text = iKofuDataNode.m_strName;
            m_LabelNowLv.Text = iWuGongNode.m_iLv.ToString();
            m_LabelUpLv.Text = (iWuGongNode.m_iLv + 1).ToString();
            // The cost is stored only as this label's text, which BtnPracticeOnPress parses back;
            // the panel must be filled here before practice runs.
            m_LabelLessExp.Text = iLessExp.ToString();
            m_LabelNowExp.Text = PlayerStatus.m_Instance.m_iEssenceExp.ToString();

            int i;
            List<UtilityNode> UtilityNodeList = new List<UtilityNode>();

            // Zero-value effects are skipped, so only actual gains fill the six rows.
            for (i = 0; i < iKofuAddDataNode.m_UtilityList.Count; i++)
            {
                if (iKofuAddDataNode.m_UtilityList[i].m_fValue == 0)
                {
                    continue;
                }

                UtilityNodeList.Add(iKofuAddDataNode.m_UtilityList[i]);
            }
            
            for (i = 0; i < m_AttributesImageList.Count; i++)
            {
                if (i < UtilityNodeList.Count)
                {
                    float fValue = 0.0f;
                    if (UtilityNodeList[i].m_iType == 0)
                    {
                        fValue = PlayerStatus.m_Instance.m_iHp;
                    }
                    else if (UtilityNodeList[i].m_iType == 1)
                    {
                        fValue = PlayerStatus.m_Instance.m_iMp;
                    }
                    else if (UtilityNodeList[i].m_iType == 2)
                    {
                        fValue = PlayerStatus.m_Instance.m_iAtk;
                    }
                    else if (UtilityNodeList[i].m_iType == 3)
                    {
                        fValue = PlayerStatus.m_Instance.m_iDef;
                    }
                    else if (UtilityNodeList[i].m_iType == 4)
                    {
                        fValue = PlayerStatus.m_Instance.m_fViolentProbability;
                    }
                    else if (UtilityNodeList[i].m_iType == 5)
                    {
                        fValue = PlayerStatus.m_Instance.m_fViolentMagnification;
                    }
                    else if (UtilityNodeList[i].m_iType == 6)
                    {
                        fValue = PlayerStatus.m_Instance.m_fDodge;
                    }
                    else if (UtilityNodeList[i].m_iType == 7)
                    {
                        fValue = PlayerStatus.m_Instance.m_fHit;
                    }
                    else if (UtilityNodeList[i].m_iType == 8)
                    {
                        fValue = PlayerStatus.m_Instance.m_fSpeed;
                    }
                    else if (UtilityNodeList[i].m_iType == 9)
                    {
                        fValue = PlayerStatus.m_Instance.m_fResistance1;
                    }
                    else if (UtilityNodeList[i].m_iType == 10)
                    {
                        fValue = PlayerStatus.m_Instance.m_fResistance2;
                    }
                    else if (UtilityNodeList[i].m_iType == 11)
                    {
                        fValue = PlayerStatus.m_Instance.m_fResistance3;
                    }
                    else if (UtilityNodeList[i].m_iType == 12)
                    {
                        fValue = PlayerStatus.m_Instance.m_fResistance4;
                    }
                    else if (UtilityNodeList[i].m_iType == 13)
                    {
                        fValue = PlayerStatus.m_Instance.m_fResistance5;
                    }

                    // The icon follows the tooltip rule, sprite number type + 3.
                    m_AttributesImageList[i].SpriteName = "UIStatusImage"+(3+UtilityNodeList[i].m_iType).ToString();
                    m_LabelNowValue[i].Text = fValue.ToString();
                    // The preview adds the growth value to the current stat, e.g. Atk 50 with +6
                    // shows 50 then 56.
                    float fNoew = fValue + UtilityNodeList[i].m_fValue;
                    string strNow = string.Empty;
                    // Hp, Mp, Atk and Def are printed as plain numbers, the rest with one decimal,
                    // e.g. 12.5.
                    if (UtilityNodeList[i].m_iType == 0 || UtilityNodeList[i].m_iType == 1 || UtilityNodeList[i].m_iType == 2 || UtilityNodeList[i].m_iType == 3)
                    {
                        strNow = fNoew.ToString();
                    }
                    else
                    {
                        strNow = fNoew.ToString("0.0");
                    }
                    m_LabelUpDataValue[i].Text = strNow;
                    m_AttributesImageList[i].GameObject.SetActive(true);
                }
                else
                {
                    m_AttributesImageList[i].GameObject.SetActive(false);
                }
            }

            // The hover tooltip is closed so it does not overlap the panel.
            m_WugongTooltip.GameObject.SetActive(false);
            m_UpWugongGroup.GameObject.SetActive(true);
        }

        /// <summary>
        /// Changes sprite and label colours while held. On release it spends the cost shown in the
        /// panel, levels up the Wugong pressed last, refreshes the stats and rebuilds the grid at
        /// the same scroll position, then closes the panel.
        /// </summary>
        private void BtnPracticeOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnPractice.SpriteName = "UIStatusBtn30";
                m_LabelPractice.color = new Color(0.07f, 0.07f, 0.07f, 1.00f);
                m_LabelPractice.effectColor = new Color(1.00f, 1.00f, 1.00f, 1.00f);
            }
            else
            {
                m_BtnPractice.SpriteName = "UIStatusBtn29";
                m_LabelPractice.color = new Color(0.96f, 0.93f, 0.86f, 1.00f);
                m_LabelPractice.effectColor = new Color(0.24f, 0.18f, 0.14f, 1.00f);

                // The cost is parsed from the panel label written by WugongImageOnClick.
                int iExp = int.Parse(m_LabelLessExp.Text);
                // The negated cost is passed to AddPlayerValue with selector 2.
                PlayerStatus.m_Instance.AddPlayerValue(2, -iExp);

                // The Wugong is found again through m_BackpackData, which still holds the last
                // pressed Wugong cell because the practice button does not set it.
                int iBackpackIndex = m_BackpackData.m_iBackpackIndex;
                WuGongNode iWuGongNode = PlayerStatus.m_Instance.m_WuGongList[m_BackpackIndexList[iBackpackIndex]];
                KofuDataNode iKofuDataNode = Game.KofuData.GetKofuDataNode(iWuGongNode.m_iID);
                int iGrowingID = iKofuDataNode.m_GrowingIDLiat[iWuGongNode.m_iLv - 1];
                PlayerStatus.m_Instance.WuGongLvUp(iWuGongNode.m_iID);
                SetPlayerStatus();
                // SetWugongIndex returns the bar to 0, so its value is saved here and written back
                // right after the rebuild.
                m_fNowValue = m_WugongUISlider.value;
                SetWugongIndex();
                m_WugongScrollBar.GetComponent<UISlider>().value = m_fNowValue;
                m_UpWugongGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Closes the level-up panel without spending anything.
        /// </summary>
        private void BtnCloseUpWugongOnClick(GameObject go)
        {
            m_UpWugongGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the Wugong tooltip: name, MP, instructions plus a damage line, an optional extra
        /// effect, colour and attribute, and for levels below 10 the next growth effects. It then
        /// sizes the background and places the tooltip right of the cell, moving it left when it
        /// would leave the screen.
        /// </summary>
        private void WugongImageOnHover(GameObject go, bool bState)
        {
            if (bState)
            {
                int iBackpackIndex = go.GetComponent<BackpackData>().m_iBackpackIndex;
                WuGongNode iWuGongNode = PlayerStatus.m_Instance.m_WuGongList[m_BackpackIndexList[iBackpackIndex]];
                KofuDataNode iKofuDataNode = Game.KofuData.GetKofuDataNode(iWuGongNode.m_iID);


                m_LabelWugongName.Text = iKofuDataNode.m_strName;

                string strWugongMp = string.Empty;

                m_LabelWugongMp.Text = iWuGongNode.m_iMp.ToString();

                // Below level 10 the damage word also takes m_iPromoteHurt; words 151 and 153 are
                // used when m_iUseType is 1, words 138 and 152 otherwise.
                if (iWuGongNode.m_iLv != 10)
                {
                    if (iWuGongNode.m_iUseType == 1)
                    {
                        // Damage is shown as a whole percentage, e.g. m_fHurt 1.25 gives 125.
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 151), (int)(iWuGongNode.m_fHurt * 100), iKofuDataNode.m_iPromoteHurt);
                    }
                    else
                    {
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 138), (int)(iWuGongNode.m_fHurt * 100), iKofuDataNode.m_iPromoteHurt);
                    }
                }
                else
                {
                    if (iWuGongNode.m_iUseType == 1)
                    {
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 153), (int)(iWuGongNode.m_fHurt * 100));
                    }
                    else
                    {
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 152), (int)(iWuGongNode.m_fHurt * 100));
                    }
                }

                // The instructions and damage line share one [FFF3D6] colour tag.
                m_WugongTooltip.Text = "[FFF3D6]" + iKofuDataNode.m_strInstructions
                    + "\n" + strWugongMp + "[-]";

                // A non-zero m_iKofuOneEffect appends its explanation in [30BBA6].
                if (iKofuDataNode.m_iKofuOneEffect != 0)
                {
                    KofuAttachNode iKofuAttachNode = Game.KofuAttachData.GetKofuAttachNode(iKofuDataNode.m_iKofuOneEffect);
                    m_WugongTooltip.Text += "\n[30BBA6]" + iKofuAttachNode.m_strExplanation + "[-]";
                }

                // The colour sprite number is 23 + m_iKofuColor, and the attribute word is 39 +
                // m_iAttributes in table 5.
                m_WugongColorImage.SpriteName = "UIStatusImage" + (23 + iKofuDataNode.m_iKofuColor).ToString();

                m_LabelAttributes.Text = Game.StringData.GetWord(5, 39 + iKofuDataNode.m_iAttributes);


                int iEffect = 0;
                string strBg = string.Empty;
                UISprite iUISprite = m_WugongTooltipBackgroud.GetComponent<UISprite>();

                if (iWuGongNode.m_iLv != 10)
                {
                    m_LabelAdd.GameObject.SetActive(true);

                    // The effects listed are those of the next growth step, the same entry the
                    // level-up panel uses.
                    int iGrowingID = iKofuDataNode.m_GrowingIDLiat[iWuGongNode.m_iLv - 1];
                    KofuAddDataNode iKofuAddDataNode = Game.KofuAddData.GetKofuAddDataNode(iGrowingID);

                    List<UtilityNode> UtilityNodeList = new List<UtilityNode>();

                    for (int i = 0; i < iKofuAddDataNode.m_UtilityList.Count; i++)
                    {
                        UtilityNode iUtilityNode = iKofuAddDataNode.m_UtilityList[i];
                        if (iUtilityNode.m_fValue == 0)
                        {
                            continue;
                        }

                        UtilityNodeList.Add(iUtilityNode);
                    }

                    for (int i = 0; i < m_WugongAddIconList.Count; i++)
                    {
                        if (i < UtilityNodeList.Count)
                        {
                            UtilityNode iUtilityNode = UtilityNodeList[i];
                            strBg = "UIStatusImage" + (iUtilityNode.m_iType + 3).ToString();
                            m_WugongAddIconList[i].SpriteName = strBg;
                            if (iUtilityNode.m_fValue > 0)
                            {
                                m_LabelWugongAddList[iEffect].Text = "+" + iUtilityNode.m_fValue.ToString();
                            }
                            else
                            {
                                m_LabelWugongAddList[i].Text = iUtilityNode.m_fValue.ToString();
                            }

                            if (iUtilityNode.m_iType != 0 && iUtilityNode.m_iType != 1 && iUtilityNode.m_iType != 2 && iUtilityNode.m_iType != 3)
                            {
                                m_LabelWugongAddList[i].Text += "%";
                            }

                            m_WugongAddIconList[i].GameObject.SetActive(true);
                            m_LabelWugongAddList[i].GameObject.SetActive(true);
                            iEffect++;
                        }
                        else
                        {
                            m_WugongAddIconList[i].GameObject.SetActive(false);
                            m_LabelWugongAddList[i].GameObject.SetActive(false);
                        }
                    }

                    // The base height is text height + 141, which already covers one line of
                    // effects; each further pair adds 42, e.g. 5 effects make 3 lines and add 84.
                    iUISprite.height = m_WugongTooltip.GetComponent<UILabel>().height + 141;
                    if (iEffect != 0)
                    {
                        int iLine = iEffect / 2;
                        if (iEffect % 2 != 0)
                        {
                            iLine++;
                        }
                        if (iLine != 1)
                        {
                            iUISprite.height += (iLine - 1) * 42;
                        }

                    }
                }
                else
                {
                    m_LabelAdd.GameObject.SetActive(false);
                    iUISprite.height = m_WugongTooltip.GetComponent<UILabel>().height + 141;
                }

                // The tooltip is placed 0.2 world units right of the cell.
                m_WugongTooltip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.2f, go.transform.position.y, 0.0f);

                // If the tooltip's screen x plus the background width passes the screen's right
                // edge, it is moved 1 world unit left of the cell instead.
                if (Camera.main.WorldToScreenPoint(m_WugongTooltip.GameObject.transform.position).x + iUISprite.width > Screen.width)
                {
                    m_WugongTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 1f, go.transform.position.y, 0.0f);
                }

                m_WugongTooltip.GameObject.SetActive(true);
            }
            else
            {
                m_WugongTooltip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clears a Kofu slot by writing 0 into m_EquipWugong and hiding its icon; an empty slot is
        /// ignored.
        /// </summary>
        private void KofuBoxOnDoubleClick(GameObject go)
        {
            int index = go.GetComponent<ImageIndex>().m_iIndex;

            if (PlayerStatus.m_Instance.m_EquipWugong[index] == 0)
            {
                return;
            }

            PlayerStatus.m_Instance.m_EquipWugong[index] = 0;
            m_KofuIconList[index].GameObject.SetActive(false);
            m_WugongTooltip.GameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the tooltip for the Wugong equipped in a Kofu slot, looked up by ID through
        /// GetKofu. It has no instructions and no growth list, so the base height is text height +
        /// 99. An empty slot is ignored on both enter and exit.
        /// </summary>
        private void KofuBoxOnHover(GameObject go, bool bState)
        {
            int index = go.GetComponent<ImageIndex>().m_iIndex;

            if (PlayerStatus.m_Instance.m_EquipWugong[index] == 0)
            {
                return;
            }

            if (bState)
            {
                // The slot stores a Wugong ID, not a grid position.
                WuGongNode iWuGongNode = PlayerStatus.m_Instance.GetKofu(PlayerStatus.m_Instance.m_EquipWugong[index]);
                KofuDataNode iKofuDataNode = Game.KofuData.GetKofuDataNode(iWuGongNode.m_iID);
                m_LabelWugongName.Text = iKofuDataNode.m_strName;

                string strWugongMp = string.Empty;

                m_LabelWugongMp.Text = iWuGongNode.m_iMp.ToString();

                if (iWuGongNode.m_iLv != 10)
                {
                    if (iWuGongNode.m_iUseType == 1)
                    {
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 151), (iWuGongNode.m_fHurt * 100), iKofuDataNode.m_iPromoteHurt);
                    }
                    else
                    {
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 138), (iWuGongNode.m_fHurt * 100), iKofuDataNode.m_iPromoteHurt);
                    }
                }
                else
                {
                    if (iWuGongNode.m_iUseType == 1)
                    {
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 153), (iWuGongNode.m_fHurt * 100));
                    }
                    else
                    {
                        strWugongMp = string.Format(Game.StringData.GetWord(5, 152), Mathf.Ceil(iWuGongNode.m_fHurt * 100));
                    }
                }

                m_WugongTooltip.Text = strWugongMp;
                
                m_LabelAttributes.Text = Game.StringData.GetWord(5, 39 + iKofuDataNode.m_iAttributes);

                if (iKofuDataNode.m_iKofuOneEffect != 0)
                {
                    KofuAttachNode iKofuAttachNode = Game.KofuAttachData.GetKofuAttachNode(iKofuDataNode.m_iKofuOneEffect);
                    m_WugongTooltip.Text += "\n[30BBA6]" + iKofuAttachNode.m_strExplanation + "[-]";
                }

                m_WugongColorImage.SpriteName = "UIStatusImage" + (23 + iKofuDataNode.m_iKofuColor).ToString();
                m_LabelAdd.GameObject.SetActive(false);
                UISprite iUISprite = m_WugongTooltipBackgroud.GetComponent<UISprite>();
                iUISprite.height = m_WugongTooltip.GetComponent<UILabel>().height + 99;

                // Placed 0.2 right and 0.05 up from the slot, with the same move to the left near
                // the screen's right edge.
                m_WugongTooltip.GameObject.transform.position = new Vector3(go.transform.position.x + 0.2f, go.transform.position.y + 0.05f, 0.0f);

                if (Camera.main.WorldToScreenPoint(m_WugongTooltip.GameObject.transform.position).x + iUISprite.width > Screen.width)
                {
                    m_WugongTooltip.GameObject.transform.position = new Vector3(go.transform.position.x - 1f, go.transform.position.y + 0.05f, 0.0f);
                }

                m_WugongTooltip.GameObject.SetActive(true);
            }
            else
            {
                m_WugongTooltip.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Handles a Wugong dropped on the Kofu slot go: equips the last pressed Wugong there, and
        /// clears any other slot already holding the same ID, so each ID sits in at most one slot.
        /// E.g. slots [7, 0, 3] with 7 dropped on slot 2 become [0, 0, 7].
        /// </summary>
        public void CheckWugong(GameObject go)
        {
            AudioSourceController.Singleton.PlayUISource("Sys14");
            WuGongNode iWuGongNode = PlayerStatus.m_Instance.m_WuGongList[m_BackpackIndexList[m_BackpackData.m_iBackpackIndex]];
            int index = go.GetComponent<ImageIndex>().m_iIndex;
            m_KofuIconList[index].GameObject.SetActive(true);
            UITexture iUITexture = m_KofuIconList[index].GetComponent<UITexture>();
            iUITexture.mainTexture = ResourceManager.LoadWugongTexture(iWuGongNode.m_iID.ToString());
            // The slot is overwritten before the duplicate check, so the dropped ID is what later
            // slots are compared with.
            PlayerStatus.m_Instance.m_EquipWugong[index] = iWuGongNode.m_iID;

            // The loop stops at the first duplicate, since with one slot per ID there can be at
            // most one.
            for (int i = 0; i < PlayerStatus.m_Instance.m_EquipWugong.Count; i++)
            {
                if (PlayerStatus.m_Instance.m_EquipWugong[i] == 0)
                {
                    continue;
                }
                if (i != index && PlayerStatus.m_Instance.m_EquipWugong[index] == PlayerStatus.m_Instance.m_EquipWugong[i])
                {
                    m_KofuIconList[i].GameObject.SetActive(false);
                    PlayerStatus.m_Instance.m_EquipWugong[i] = 0;
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the talent grid with the identity mapping over m_TalentList, laid out as in
        /// SetWugongIndex.
        /// </summary>
        public void SetTalentIndex()
        {
            m_BackpackIndexList.Clear();
            for (int i = 0; i < PlayerStatus.m_Instance.m_TalentList.Count; i++)
            {
                m_BackpackIndexList.Add(i);
            }

            int iSize = m_BackpackIndexList.Count;
            m_iLineCount = iSize / m_iItemCount;
            int iLessCount = iSize % m_iItemCount;

            if (iLessCount != 0)
            {
                m_iLineCount++;
            }

            m_TalentScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_TalentScrollView.GameObject.transform.localPosition = new Vector3(295f, 56f, 0f);
            m_TalentScrollBar.GetComponent<UISlider>().value = 0.0f;

            if (m_iLineCount <= 4)
            {
                m_iLineCount = 4;
                for (int i = 0; i < m_TalentRowList.Count; i++)
                {
                    m_TalentRowList[i].m_TalentRow.GetComponent<UIDragScrollView>().enabled = false;

                    if (m_TalentRowList[i].m_iIndex == 4)
                    {
                        m_TalentRowList[i].m_TalentRow.GameObject.SetActive(false);
                    }

                    for (int j = 0; j < m_TalentRowList[i].m_TalentIconList.Count; j++)
                    {
                        m_TalentRowList[i].m_TalentIconList[j].GetComponent<UIDragScrollView>().enabled = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_TalentRowList.Count; i++)
                {
                    m_TalentRowList[i].m_TalentRow.GameObject.SetActive(true);
                    m_TalentRowList[i].m_TalentRow.GetComponent<UIDragScrollView>().enabled = true;
                    for (int j = 0; j < m_TalentRowList[i].m_TalentIconList.Count; j++)
                    {
                        m_TalentRowList[i].m_TalentIconList[j].GetComponent<UIDragScrollView>().enabled = true;
                    }
                }
            }
            
            m_TalentWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);

            if (m_iLineCount <= 4)
            {
                m_TalentWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_TalentScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_TalentWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_TalentScrollBar.GameObject.SetActive(true);
            }

            // UIGrid is re-enabled only on the build that follows tab entry.
            if (m_bReSetSlider)
            {
                m_bReSetSlider = false;
                m_TalentWrapContent.GetComponent<UIGrid>().enabled = true;
            }

            m_TalentWrapContent.GetComponent<UIScrollWrapBounds>().Resize();

            for (int i = 0; i < m_TalentRowList.Count; i++)
            {
                if (m_iLineCount == 4 && i == 4)
                {
                    break;
                }
                SetTalentData(m_TalentRowList[i].m_TalentRow.GameObject, i);
            }
        }

        /// <summary>
        /// Same line mapping as OnInitScrollItem: line = -realIndex.
        /// </summary>
        private void OnInitScrollItemTalent(GameObject go, int wrapIndex, int realIndex)//誰的第幾格
        {
            int iRowIndex = -realIndex + 1;
            SetTalentData(go, iRowIndex - 1);
        }

        /// <summary>
        /// Points one talent row at one line: positions as in SetRowData, every background in the
        /// unselected sprite, and an icon per talent ID or hidden past the end.
        /// </summary>
        private void SetTalentData(GameObject go, int iLineIndex)
        {
            int RowIndex = go.GetComponent<RowIndex>().m_iIndex;
            int iListSize = m_BackpackIndexList.Count;
            TalentRowNode iTalentRow = null;
            for (int i = 0; i < m_TalentRowList.Count; i++)
            {
                if (m_TalentRowList[i].m_iIndex == RowIndex)
                {
                    iTalentRow = m_TalentRowList[i];
                    break;
                }
            }

            for (int i = 0; i < iTalentRow.m_TalentBackgroudList.Count; i++)
            {
                BackpackData iBackpackData = iTalentRow.m_TalentBackgroudList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;

                // With no talents the selection is dropped, so SetTalentInstructions shows blank
                // text.
                if (m_BackpackIndexList.Count == 0)
                {
                    m_iBackpackIndex = -1;
                }

                iTalentRow.m_TalentBackgroudList[i].SpriteName = "UIStatusBase13";
            }
            for (int i = 0; i < iTalentRow.m_TalentIconList.Count; i++)
            {
                BackpackData iBackpackData = iTalentRow.m_TalentIconList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;
                if (index < iListSize)
                {
                    // The talent ID is held as a float for LoadTalentTexture.
                    float fID = PlayerStatus.m_Instance.m_TalentList[m_BackpackIndexList[index]];
                    iTalentRow.m_TalentIconList[i].Texture = ResourceManager.LoadTalentTexture(fID);
                    iTalentRow.m_TalentIconList[i].GameObject.SetActive(true);
                }
                else
                {
                    iTalentRow.m_TalentIconList[i].GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows name and explanation of the talent at m_iBackpackIndex, or blank text when the
        /// list is empty.
        /// </summary>
        private void SetTalentInstructions()
        {
            if (m_BackpackIndexList.Count != 0)
            {
                // m_iBackpackIndex is 0 on tab entry or the clicked cell's position; a click on a
                // blank cell past the end would index outside the mapping.
                int iID = PlayerStatus.m_Instance.m_TalentList[m_BackpackIndexList[m_iBackpackIndex]];
                TalentDataNode iTalentDataNode = Game.TalentData.GetTalentDataNode(iID);
                m_LabelTalentName.Text = iTalentDataNode.m_strName;
                m_LabelTalent.Text = iTalentDataNode.m_strExplanation;
            }
            else
            {
                m_LabelTalentName.Text = string.Empty;
                m_LabelTalent.Text = string.Empty;
            }
        }

        /// <summary>
        /// Selects the clicked talent by its cell position and shows its text.
        /// </summary>
        private void TalentIconOnClick(GameObject go)
        {
            m_iBackpackIndex = go.GetComponent<BackpackData>().m_iBackpackIndex;
            SetTalentInstructions();
        }

        /// <summary>
        /// Rebuilds the Wuxia grid with only the NPCs whose m_iFeelingLv is at least 2 and whose
        /// m_bShowInUI is set, keeping m_NpcStatusNodeList order. Layout follows SetBackpackData.
        /// </summary>
        public void SetWuxiaIndex()
        {
            m_BackpackIndexList.Clear();
            for (int i = 0; i < PlayerStatus.m_Instance.m_NpcStatusNodeList.Count; i++)
            {
                NpcStatusNode iNpcStatusNode = PlayerStatus.m_Instance.m_NpcStatusNodeList[i];
                if (iNpcStatusNode.m_iFeelingLv >= 2 && iNpcStatusNode.m_bShowInUI)
                {
                    m_BackpackIndexList.Add(i);
                }
            }
            int iSize = m_BackpackIndexList.Count;
            m_iLineCount = iSize / m_iItemCount;
            int iLessCount = iSize % m_iItemCount;

            if (iLessCount != 0)
            {
                m_iLineCount++;
            }
            
            m_WuxiaScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_WuxiaScrollView.GameObject.transform.localPosition = new Vector3(295f, 56f, 0f);
            m_WuxiaScrollBar.GetComponent<UISlider>().value = 0.0f;

            if (m_iLineCount <= 4)
            {
                m_iLineCount = 4;
                for (int i = 0; i < m_WuxiaRowList.Count; i++)
                {
                    m_WuxiaRowList[i].m_WuxiaRow.GetComponent<UIDragScrollView>().enabled = false;

                    if (m_WuxiaRowList[i].m_iIndex == 4)
                    {
                        m_WuxiaRowList[i].m_WuxiaRow.GameObject.SetActive(false);
                    }

                    for (int j = 0; j < m_WuxiaRowList[i].m_WuxiaHeadList.Count; j++)
                    {
                        m_WuxiaRowList[i].m_WuxiaHeadList[j].GetComponent<UIDragScrollView>().enabled = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_WuxiaRowList.Count; i++)
                {
                    m_WuxiaRowList[i].m_WuxiaRow.GameObject.SetActive(true);
                    m_WuxiaRowList[i].m_WuxiaRow.GetComponent<UIDragScrollView>().enabled = true;
                    for (int j = 0; j < m_WuxiaRowList[i].m_WuxiaHeadList.Count; j++)
                    {
                        m_WuxiaRowList[i].m_WuxiaHeadList[j].GetComponent<UIDragScrollView>().enabled = true;
                    }
                }
            }

            m_WuxiaWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);

            if (m_iLineCount <= 4)
            {
                m_WuxiaWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_WuxiaScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_WuxiaWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_WuxiaScrollBar.GameObject.SetActive(true);
            }

            // Unlike the Wugong and talent grids, this one calls Resize only on the first build
            // after tab entry and never re-enables UIGrid.
            if (m_bReSetSlider)
            {
                m_bReSetSlider = false;                
                m_WuxiaWrapContent.GetComponent<UIScrollWrapBounds>().Resize();
            }

            for (int i = 0; i < m_WuxiaRowList.Count; i++)
            {
                if (m_iLineCount == 4 && i == 4)
                {
                    break;
                }
                SetWuxiaData(m_WuxiaRowList[i].m_WuxiaRow.GameObject, i);
            }
        }

        /// <summary>
        /// Same line mapping as OnInitScrollItem: line = -realIndex.
        /// </summary>
        private void OnInitScrollItemWuxia(GameObject go, int wrapIndex, int realIndex)//誰的第幾格
        {
            int iRowIndex = -realIndex + 1;
            SetWuxiaData(go, iRowIndex - 1);
        }

        /// <summary>
        /// Points one Wuxia row at one line: the selected background for m_iBackpackIndex, a head
        /// sprite named after the NPC ID, or a hidden head past the end.
        /// </summary>
        private void SetWuxiaData(GameObject go, int iLineIndex)
        {
            int RowIndex = go.GetComponent<RowIndex>().m_iIndex;
            int iListSize = m_BackpackIndexList.Count;
            WuxiaRowNode iWuxiaRow = null;
            for (int i = 0; i < m_WuxiaRowList.Count; i++)
            {
                if (m_WuxiaRowList[i].m_iIndex == RowIndex)
                {
                    iWuxiaRow = m_WuxiaRowList[i];
                    break;
                }
            }

            for (int i = 0; i < iWuxiaRow.m_WuxiaBackgroudList.Count; i++)
            {
                BackpackData iBackpackData = iWuxiaRow.m_WuxiaBackgroudList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;

                // With an empty list every background is unselected, whatever m_iBackpackIndex
                // holds.
                if (m_BackpackIndexList.Count == 0)
                {
                    iWuxiaRow.m_WuxiaBackgroudList[i].SpriteName = "UIFeelingBase1";
                }
                else
                {
                    if (m_iBackpackIndex == index)
                    {
                        iWuxiaRow.m_WuxiaBackgroudList[i].SpriteName = "UIFeelingBase2";
                    }
                    else
                    {
                        iWuxiaRow.m_WuxiaBackgroudList[i].SpriteName = "UIFeelingBase1";
                    }
                }
            }
            for (int i = 0; i < iWuxiaRow.m_WuxiaHeadList.Count; i++)
            {
                BackpackData iBackpackData = iWuxiaRow.m_WuxiaHeadList[i].GetComponent<BackpackData>();
                int index = iBackpackData.m_iIndex;
                index = iLineIndex * m_iItemCount + index;
                iBackpackData.m_iBackpackIndex = index;
                if (index < iListSize)
                {
                    NpcStatusNode iNpcStatusNode = PlayerStatus.m_Instance.m_NpcStatusNodeList[m_BackpackIndexList[index]];
                    // A null entry only logs an error and leaves the head as it was.
                    if (iNpcStatusNode == null)
                    {
                        Debug.LogError("抓不到背包資料" + m_BackpackIndexList[index]);
                    }
                    else
                    {
                        iWuxiaRow.m_WuxiaHeadList[i].SpriteName = "UIFeelingImage" + iNpcStatusNode.m_iID.ToString();
                        iWuxiaRow.m_WuxiaHeadList[i].GameObject.SetActive(true);
                    }
                }
                else
                {
                    iWuxiaRow.m_WuxiaHeadList[i].GameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills the NPC description for m_iBackpackIndex, or blanks every label when the filtered
        /// list is empty.
        /// </summary>
        private void SetInstructions()
        {
            if (m_BackpackIndexList.Count == 0)
            {
                m_LabelWuxiaName.Text = string.Empty;
                m_LabelPlace.Text = string.Empty;
                m_LabelFriendly.Text = string.Empty;
                m_LabelPersonality.Text = string.Empty;
                m_LabelFeeling.Text = string.Empty;
            }
            else
            {
                NpcStatusNode iNpcStatusNode = PlayerStatus.m_Instance.m_NpcStatusNodeList[m_BackpackIndexList[m_iBackpackIndex]];
                NpcDataNode iNpcDataNode = Game.NpcData.GetNpcDataNode(iNpcStatusNode.m_iID);

                m_LabelWuxiaName.Text = iNpcDataNode.m_strName;
                m_LabelPlace.Text = iNpcDataNode.m_strPlace;

                // Individuality 0 to 3 selects words 32 to 35 in table 2; any other value leaves
                // word 0.
                int iWord = 0;
                if (iNpcDataNode.m_iIndividuality == 0)
                {
                    iWord = 32;
                }
                else if (iNpcDataNode.m_iIndividuality == 1)
                {
                    iWord = 33;
                }
                else if (iNpcDataNode.m_iIndividuality == 2)
                {
                    iWord = 34;
                }
                else if (iNpcDataNode.m_iIndividuality == 3)
                {
                    iWord = 35;
                }

                m_LabelPersonality.Text = Game.StringData.GetWord(2, iWord);

                // The feeling label shows the raw m_iNowFeeling number.
                m_LabelFeeling.Text = iNpcStatusNode.m_iNowFeeling.ToString();

                // Word 26 for a feeling of -1 is kept only when the feeling level matches none of
                // the listed levels.
                if (iNpcStatusNode.m_iNowFeeling == -1)
                {
                    iWord = 26;
                }

                // Feeling levels 2 to 6 select words 27 to 31 and level 7 word 36.
                if (iNpcStatusNode.m_iFeelingLv == 2)
                {
                    iWord = 27;
                }
                else if (iNpcStatusNode.m_iFeelingLv == 3)
                {
                    iWord = 28;
                }
                else if (iNpcStatusNode.m_iFeelingLv == 4)
                {
                    iWord = 29;
                }
                else if (iNpcStatusNode.m_iFeelingLv == 5)
                {
                    iWord = 30;
                }
                else if (iNpcStatusNode.m_iFeelingLv == 6)
                {
                    iWord = 31;
                }
                else if (iNpcStatusNode.m_iFeelingLv == 7)
                {
                    iWord = 36;
                }

                m_LabelFriendly.Text = Game.StringData.GetWord(2, iWord);
            }
        }

        /// <summary>
        /// Selects the clicked NPC, returns every Wuxia background to the unselected sprite,
        /// highlights the clicked head's parent cell and refreshes the description.
        /// </summary>
        private void WuxiaHeadOnClick(GameObject go)
        {
            m_iBackpackIndex = go.GetComponent<BackpackData>().m_iBackpackIndex;

            for (int i = 0; i < m_WuxiaRowList.Count; i++)
            {
                for (int j = 0; j < m_WuxiaRowList[i].m_WuxiaBackgroudList.Count; j++)
                {
                    m_WuxiaRowList[i].m_WuxiaBackgroudList[j].SpriteName = "UIFeelingBase1";
                }
            }

            go.transform.parent.GetComponent<UISprite>().spriteName = "UIFeelingBase2";
            SetInstructions();
        }

        private void OnClickBtnCloseWuxiaTooltip(GameObject go)
        {
            m_WuxiaTooltipGroup.GameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the narrative tooltip for the selected NPC; nothing happens when the list is
        /// empty.
        /// </summary>
        private void BtnExplanationOnClick(GameObject go)
        {
            if (m_BackpackIndexList.Count == 0)
            {
                return;
            }

            m_WuxiaTooltipGroup.GameObject.SetActive(true);
            NpcStatusNode iNpcStatusNode = PlayerStatus.m_Instance.m_NpcStatusNodeList[m_BackpackIndexList[m_iBackpackIndex]];
            NpcDataNode iNpcDataNode = Game.NpcData.GetNpcDataNode(iNpcStatusNode.m_iID);

            m_LabelWuxiaNarrative.Text = iNpcDataNode.m_strNarrative;
        }

        /// <summary>
        /// Plays a random voice of the selected NPC through the Wuxia group's AudioSource; nothing
        /// happens when the list is empty.
        /// </summary>
        private void BtnVoiceOnClick(GameObject go)
        {
            if (m_BackpackIndexList.Count == 0)
            {
                return;
            }

            NpcStatusNode iNpcStatusNode = PlayerStatus.m_Instance.m_NpcStatusNodeList[m_BackpackIndexList[m_iBackpackIndex]];
            NpcDataNode iNpcDataNode = Game.NpcData.GetNpcDataNode(iNpcStatusNode.m_iID);

            // Random.Range with int arguments never returns the maximum, so any entry of the voice
            // list can be picked.
            int iIndex = UnityEngine.Random.Range(0, iNpcDataNode.m_VoiceList.Count);
            AudioSource _AudioSource = m_WuxiaGroup.GetComponent<AudioSource>();
            AudioSourceController.Singleton.PlayCharacterVoide(_AudioSource, iNpcDataNode.m_VoiceList[iIndex]);
        }

        /// <summary>
        /// Save button: label colours follow the press. On release the screen closes, and in map
        /// index 4 or 5 UITalk 40101 is shown instead of the save menu.
        /// </summary>
        private void BtnSaveOnPress(GameObject go, bool bState)
        {
            SetLabelColor(m_LabelSave, bState);
            if (bState)
            {
                m_BtnSave.SpriteName = "UIStatusBtn34";
            }
            else
            {
                m_BtnSave.SpriteName = "UIStatusBtn33";
                m_Group.GameObject.SetActive(false);
                int iMapIndex = Game.UI.Get<UIMap>().GetMapImdex();
                if (iMapIndex == 4 || iMapIndex == 5)
                {
                    Game.UI.Get<UITalk>().Show(40101);
                }
                else
                {
                    Game.UI.Get<UISaveLoad>().Show((int)SaveLoadMenu_State.SL_SAVE);
                }

                AudioSourceController.Singleton.PlayUISource("Sys16");
                m_SystemGroup.GameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Load button: on release the screen closes and UISaveLoad opens in map-load mode.
        /// </summary>
        private void BtnLoadOnPress(GameObject go, bool bState)
        {
            SetLabelColor(m_LabelLoad, bState);
            if (bState)
            {
                m_BtnLoad.SpriteName = "UIStatusBtn34";
            }
            else
            {
                m_BtnLoad.SpriteName = "UIStatusBtn33";
                m_Group.GameObject.SetActive(false);
                Game.UI.Get<UISaveLoad>().Show((int)SaveLoadMenu_State.SL_MAP_LOAD);
                AudioSourceController.Singleton.PlayUISource("Sys16");
                m_SystemGroup.GameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Return-to-start button: on release the screen closes and UIMap runs InOutEffect(false,
        /// 1) and SetPromptData(6, 227).
        /// </summary>
        private void BtnGoStartOnPress(GameObject go, bool bState)
        {
            SetLabelColor(m_LabelGoStart, bState);
            if (bState)
            {
                m_BtnGoStart.SpriteName = "UIStatusBtn36";
            }
            else
            {
                m_BtnGoStart.SpriteName = "UIStatusBtn35";
                m_Group.GameObject.SetActive(false);
                UIMap iUIMap = Game.UI.Get<UIMap>();
                iUIMap.InOutEffect(false, 1);
                iUIMap.SetPromptData(6, 227);
                m_SystemGroup.GameObject.SetActive(false);
                AudioSourceController.Singleton.PlayUISource("Sys02");
            }
        }

        /// <summary>
        /// Selects style 0 and restyles the two buttons; nothing is applied until the settings are
        /// saved.
        /// </summary>
        private void BtnTraditionalOnClick(GameObject go)
        {
            if (m_iWordStyle == 0)
            {
                return;
            }
            m_iWordStyle = 0;
            m_BtnTraditional.SpriteName = "UIStatusImage22";
            m_BtnSimplified.SpriteName = "UIStatusImage21";
            m_LabelTraditional.color = new Color(0.92f, 0.79f, 0.45f);
            m_LabelTraditional.effectColor = new Color(0.35f, 0.35f, 0.16f);
            m_LabelSimplified.color = new Color(0.7f, 0.67f, 0.6f);
            m_LabelSimplified.effectColor = new Color(0.22f, 0.22f, 0.18f);
        }

        /// <summary>
        /// Selects style 1 and restyles the two buttons; nothing is applied until the settings are
        /// saved.
        /// </summary>
        private void BtnSimplifiedOnClick(GameObject go)
        {
            if (m_iWordStyle == 1)
            {
                return;
            }
            m_iWordStyle = 1;
            m_BtnTraditional.SpriteName = "UIStatusImage21";
            m_BtnSimplified.SpriteName = "UIStatusImage22";
            m_LabelTraditional.color = new Color(0.7f, 0.67f, 0.6f);
            m_LabelTraditional.effectColor = new Color(0.22f, 0.22f, 0.18f);
            m_LabelSimplified.color = new Color(0.92f, 0.79f, 0.45f);
            m_LabelSimplified.effectColor = new Color(0.35f, 0.35f, 0.16f);
            
        }

        /// <summary>
        /// Toggles the pending windowed flag and shows the height label only in windowed mode; the
        /// resolution changes only on save.
        /// </summary>
        private void BtnWindowsOnClick(GameObject go)
        {
            if (m_bWindows)
            {
                m_bWindows = false;
                m_LabelHeight.gameObject.SetActive(false);
                m_BtnWindows.SpriteName = "UIStatusImage21";
            }
            else
            {
                m_bWindows = true;
                m_LabelHeight.gameObject.SetActive(true);
                m_BtnWindows.SpriteName = "UIStatusImage22";
            }
        }

        private void BtnLeftOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnLeft.SpriteName = "UIStatusBtn39";
            }
            else
            {
                m_BtnLeft.SpriteName = "UIStatusBtn40";
                // Steps down one entry without going below 0, e.g. index 2 (1280 by 720) becomes
                // index 1 (854 by 480).
                m_iRectIndex = m_iRectIndex - 1 < 0 ? 0 : m_iRectIndex - 1;
                m_LabelHeight.text = m_RectHeight[m_iRectIndex].ToString();
                m_LabelWidth.text = m_RectWidth[m_iRectIndex].ToString();
            }
        }

        private void BtnRightOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnRight.SpriteName = "UIStatusBtn39";
            }
            else
            {
                m_BtnRight.SpriteName = "UIStatusBtn40";
                // Steps up one entry without going past 5 (1920 by 1080).
                m_iRectIndex = m_iRectIndex + 1 > 5 ? 5 : m_iRectIndex + 1;
                m_LabelHeight.text = m_RectHeight[m_iRectIndex].ToString();
                m_LabelWidth.text = m_RectWidth[m_iRectIndex].ToString();
            }
        }

        /// <summary>
        /// Applies and stores the pending system settings on release: resolution, windowed flag and
        /// index, text style, and a JSON write of the whole settings node.
        /// </summary>
        private void BtnSaveSystemOnPress(GameObject go, bool bState)
        {
            if (bState)
            {
                m_BtnSaveSystem.SpriteName = "UIStatusBtn34";
                SetLabelColor(m_LabelSaveSystem, bState);
            }
            else
            {
                m_BtnSaveSystem.SpriteName = "UIStatusBtn33";
                SetLabelColor(m_LabelSaveSystem, bState);
                if (m_bWindows)
                {
                    // Windowed mode uses the chosen entry and leaves fullscreen off.
                    Screen.SetResolution(m_RectWidth[m_iRectIndex], m_RectHeight[m_iRectIndex], false);
                }
                else
                {
                    // Fullscreen always uses entry 5, though the chosen index is still stored.
                    Screen.SetResolution(m_RectWidth[5], m_RectHeight[5], true);
                }

                GameSetting.m_Instance.m_SettingDataNode.m_bWindows = m_bWindows;
                GameSetting.m_Instance.m_SettingDataNode.m_iRectIndex = m_iRectIndex;

                // The language is reloaded only when the pending style differs from the stored
                // one.
                bool bSyncWord = false;
                if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
                {
                    if (m_iWordStyle == 1)
                    {
                        bSyncWord = true;
                        GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle = "zh-cn";
                    }
                }
                else
                {
                    if (m_iWordStyle == 0)
                    {
                        bSyncWord = true;
                        GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle = "zh-tw";
                    }
                }

                // After a style change: the style is applied, game data reloaded, registered
                // labels reloaded, the start and map UIs refreshed, and this screen's word labels
                // rewritten through SetPlayerStatus.
                if (bSyncWord)
                {
                    GameSetting.m_Instance.SetWordStyle();
                    Game.ReLoadData();
                    for (int i = 0; i < GameSetting.m_Instance.m_SetLabelWordList.Count; i++)
                    {
                        GameSetting.m_Instance.m_SetLabelWordList[i].ReLoad();
                    }
                    Game.UI.Get<UIStart>().ReSetWord();
                    Game.UI.Get<UIMap>().ChangeLanguage();
                    SetPlayerStatus();
                }

                // The settings node is written as JSON to the settings file under
                // Application.dataPath, and the writer's TextWriter is closed afterwards.
                string FilePath = Application.dataPath + "/Config/GameSetting/GameSetting.Save";
                JsonFx.Json.JsonWriter iJsonWriter = new JsonFx.Json.JsonWriter(FilePath);
                iJsonWriter.Write(GameSetting.m_Instance.m_SettingDataNode);
                iJsonWriter.TextWriter.Close();

            }
        }

        /// <summary>
        /// Public form of the drag handler below: stores the sound-effect volume and applies it to
        /// NGUITools.soundVolume.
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
        /// Public form of the music drag handler: stores the volume under "music" and lets
        /// AudioSourceController apply it.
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
        /// Dark text with a white outline while held, light text with a dark outline when released.
        /// </summary>
        private void SetLabelColor(UILabel _UILabel, bool bState)
        {
            if (bState)
            {
                _UILabel.color = new Color(0.07f, 0.07f, 0.07f, 1.00f);
                _UILabel.effectColor = new Color(1.00f, 1.00f, 1.00f, 1.00f);
            }
            else
            {
                _UILabel.color = new Color(0.96f, 0.94f, 0.86f, 1.00f);
                _UILabel.effectColor = new Color(0.24f, 0.18f, 0.14f, 1.00f);
            }
        }

        /// <summary>
        /// Called when a teaching page closes so Escape works here again.
        /// </summary>
        public void TeachingClose()
        {
            m_bTeaching = false;
        }

        /// <summary>
        /// Hides the root and every tab's group, scroll view and bar, so the next Show starts
        /// clean. It then returns to the map, or to UIBattle with SetEquipData(1) when opened
        /// through BattleShow, clearing the battle flag.
        /// </summary>
        private void BtnCloseOnClick(GameObject go)
        {
            m_Group.GameObject.SetActive(false);
            m_BtnKindGroup.GameObject.SetActive(false);
            m_ItemScrollView.GameObject.SetActive(false);
            m_ItemScrollBar.GameObject.SetActive(false);

            m_KofuGroup.GameObject.SetActive(false);
            m_WugongScrollView.GameObject.SetActive(false);
            m_WugongScrollBar.GameObject.SetActive(false);

            m_TalentGroup.GameObject.SetActive(false);
            m_TalentScrollView.GameObject.SetActive(false);
            m_TalentScrollBar.GameObject.SetActive(false);

            m_WuxiaGroup.GameObject.SetActive(false);
            m_WuxiaScrollView.GameObject.SetActive(false);
            m_WuxiaScrollBar.GameObject.SetActive(false);

            m_SystemGroup.GameObject.SetActive(false);

            if (!m_bBattleShow)
            {
                Game.UI.Get<UIMap>().InOutEffect(false, 1);
            }
            else
            {
                m_bBattleShow = false;
                Game.UI.Get<UIBattle>().SetEquipData(1);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // After an equip the item bar is at 0. Each frame it rises by 10 * deltaTime until it
            // is within 0.1 of m_fNowValue, then snaps. At 60 fps toward 0.5 it reads 0.17, 0.33,
            // 0.5, then stops; with a target of 0 it snaps on the first frame.
            if (m_bResetSlider)
            {
                if (m_ItemUISlider.value + 0.1f > m_fNowValue)
                {
                    m_ItemUISlider.value = m_fNowValue;
                    m_bResetSlider = false;
                }
                else
                {
                    m_ItemUISlider.value += 10.0f * Time.deltaTime;
                }
            }

            // Escape does nothing during teaching or while the screen is closed. Otherwise it
            // closes the innermost layer first: the level-up panel, then the Wuxia tooltip, and
            // only then the whole screen.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (m_bTeaching)
                {
                    return;
                }

                if (m_Group.GameObject.activeSelf)
                {
                    if (m_UpWugongGroup.GameObject.activeSelf)
                    {
                        m_UpWugongGroup.GameObject.SetActive(false);
                    }
                    else if (m_WuxiaTooltipGroup.GameObject.activeSelf)
                    {
                        m_WuxiaTooltipGroup.GameObject.SetActive(false);
                    }
                    else
                    {
                        BtnCloseOnClick(m_BtnClose.GameObject);
                    }

                }
            }
        }
    }
}
