/*
 * Shows a store panel for store types 1 to 5. Each store's item list is built once and cached,
 * priced with optional talent multipliers, and shown in five reusable rows that scroll through a
 * wrap content when there are more than four items. Awake sizes the row and effect lists.
 * AssignControl fills those lists from child transforms by their index components. Show calls
 * SetStoreIndex, which calls SetStoreData to fill the rows, and OnInitScrollItem refills rows as
 * they wrap. A buy press records the selected item; the prompt's yes button then calls
 * AddPlayerValue, removes one-time items and redraws, while FixedUpdate eases the scrollbar back
 * to where it was. ClearStoreData drops every cached list and open flag, so the next Show of any
 * store builds its list again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
namespace OBRERIX.CW.UI
{
    /// <summary>
    /// One entry in a store's cached list. m_iMoney already includes any talent multiplier that
    /// applied when the list was built.
    /// </summary>
    public class StoreItem
    {
        public int m_iItemID;
        public int m_iMoney;
        public bool m_bOneTime;
    }

    public class UIStore : UILayer
    {
        private Control m_Group;//!<商店主區塊
        private Control m_LabelPlayerMoney;//!<玩家現有錢
        private Control m_ItemScrollBar;//!<道具捲軸
        private Control m_ItemScrollView;//!<道具容器
        private Control m_ItemWrapContent;//!<物品wrap
        private Control m_PromptGroup;//!<訊息提示框
        private Control m_BtnYes;//!<購買按鈕
        private Control m_BtnNo;//!<取消按鈕
        private UILabel m_LabelClose;//!<關閉按鈕文字
        private UILabel m_LabelYes;//!<購買文字
        private Control m_BtnClose;//!<關閉按鈕
        private UISlider m_UISlider;//!<道具捲軸數值
        private List<Control> m_ItemRowList;//!<道具行
        private List<Control> m_BtnBuyList;//!<行按鈕
        private List<UILabel> m_LabelBuyList;//!<行按鈕文字
        private List<Control> m_LabelBuyMoneyList;//!<行金額文字
        private List<Control> m_LabeltemNameList;//!<行道具名稱
        private List<Control> m_ItemIconList;//!<道具Icon
        private List<StoreItem> m_StoreItemList;//!<商店列表
        /// <summary>
        /// The five per-store lists outlive a single Show, so a store opened again shows the same
        /// items instead of new random picks.
        /// </summary>
        [HideInInspector]
        public List<StoreItem> m_Store1ItemList;//!<商店1列表
        [HideInInspector]
        public List<StoreItem> m_Store2ItemList;//!<商店2列表
        [HideInInspector]
        public List<StoreItem> m_Store3ItemList;//!<商店3列表
        [HideInInspector]
        public List<StoreItem> m_Store4ItemList;//!<商店4列表
        [HideInInspector]
        public List<StoreItem> m_Store5ItemList;//!<商店5列表
        /// <summary>
        /// Each flag becomes true only after its store's list was built with at least one item;
        /// while true, SetStoreIndex reuses the cached list without filtering or rolling again.
        /// </summary>
        [HideInInspector]
        public bool m_bStore1Open;//!<商店1是否開啟
        [HideInInspector]
        public bool m_bStore2Open;//!<商店2是否開啟
        [HideInInspector]
        public bool m_bStore3Open;//!<商店3是否開啟
        [HideInInspector]
        public bool m_bStore4Open;//!<商店4是否開啟
        [HideInInspector]
        public bool m_bStore5Open;//!<商店5是否開啟
        private Control m_TooltipGroup;//!<提示框區塊
        private Control m_LabelTooltip;//!<提示框敘述
        private Control m_TooltipBackgroud;//!<提示框背景
        private Control m_LabelEffect;//!<裝備提示量文字
        private List<Control> m_AddIconList;//!<裝備Icon
        private List<Control> m_LabelItemAddList;//!<增加數值
        private int m_iStoreType;//!<商店類型
        private int m_iLineCount;//!<道具行數
        /// <summary>
        /// Set in Start from parameter node 16. A random item is shown only when a roll of 0 to 100
        /// is greater than this value, so a value of 30 lets 70 of the 101 possible rolls through.
        /// </summary>
        private int m_iProbability;//!<隨機道具機率(未達到達市數前限定道具)
        private int m_iOpenType;//!<開啟方式
        /// <summary>
        /// Index into m_StoreItemList, not a row slot. It is written by BtnBuyOnPress and read by
        /// BtnYesOnPress.
        /// </summary>
        private int m_iSelectIndex;//!<購買的項目
        private bool m_bTalent;//!<是否有節約天賦
        private bool m_bResetSlider;//!<是否重設捲軸至初始位置
        /// <summary>
        /// Price multiplier applied while building a list. It stays 1 when neither talent is held.
        /// </summary>
        private float m_fTalentValue;//!<節約天賦增加數值
        /// <summary>
        /// Slider value saved just before a purchase redraw, which resets the slider to 0;
        /// FixedUpdate then moves the slider back toward this value.
        /// </summary>
        private float m_fNowValue;//!<捲軸初始能至

        /// <summary>
        /// The row lists get five null slots and the effect lists fourteen before base.Awake runs.
        /// AssignControl writes by index, and setting a List index past Count would throw.
        /// </summary>
        protected override void Awake()
        {
            m_Store1ItemList = new List<StoreItem>();
            m_Store2ItemList = new List<StoreItem>();
            m_Store3ItemList = new List<StoreItem>();
            m_Store4ItemList = new List<StoreItem>();
            m_Store5ItemList = new List<StoreItem>();

            m_ItemRowList = new List<Control>();
            m_BtnBuyList = new List<Control>();
            m_LabelBuyList = new List<UILabel>();
            m_LabelBuyMoneyList = new List<Control>();
            m_LabeltemNameList = new List<Control>();
            m_ItemIconList = new List<Control>();
            for (int i = 0; i < 5; i++)
            {
                m_ItemRowList.Add(null);
                m_BtnBuyList.Add(null);
                m_LabelBuyList.Add(null);
                m_LabelBuyMoneyList.Add(null);
                m_LabeltemNameList.Add(null);
                m_ItemIconList.Add(null);
            }

            m_AddIconList = new List<Control>();
            m_LabelItemAddList = new List<Control>();
            for (int i = 0; i < 14; i++)
            {
                m_AddIconList.Add(null);
                m_LabelItemAddList.Add(null);
            }
            base.Awake();//註冊 + 輔助頁面
        }
        // Use this for initialization
        void Start()
        {
            // Only the first value of parameter node 16 is used, truncated to an int.
            ParameterDataNode m_pParameterDataNode = Game.ParameterData.GetParameterDataNode(16);
            m_iProbability = (int)m_pParameterDataNode.m_ParameterList[0] ;
        }
        /// <summary>
        /// Child names repeat across rows, so row parts are told apart by their RowIndex,
        /// BackpackData, LabelIndex or ImageIndex component. That index must be 0 to 4 for row
        /// parts and 0 to 13 for effect parts to fit the slots made in Awake.
        /// </summary>
        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "LabelPlayerMoney":
                    m_LabelPlayerMoney = sender;
                    break;
                case "ItemScrollBar":
                    m_ItemScrollBar = sender;
                    m_UISlider = sender.GetComponent<UISlider>();
                    break;
                case "ItemScrollView":
                    m_ItemScrollView = sender;
                    break;
                case "ItemWrapContent":
                    m_ItemWrapContent = sender;
                    // UIWrapContent calls OnInitScrollItem whenever it moves a row to a new
                    // position, so that row shows the item belonging there.
                    m_ItemWrapContent.GetComponent<UIWrapContent>().onInitializeItem = OnInitScrollItem;
                    break;
                case "ItemRow":
                    {
                        Control objRow = sender;
                        int iRowIndex = objRow.GetComponent<RowIndex>().m_iIndex;
                        m_ItemRowList[iRowIndex] = objRow;
                        break;
                    }                
                case "BtnBuy":
                    {
                        Control objBuy = sender;
                        // The buy button's BackpackData.m_iIndex gives its row slot;
                        // SetRowItemData later writes the item index and affordability state onto
                        // the same component.
                        objBuy.OnPress += BtnBuyOnPress;
                        int iRowIndex = objBuy.GetComponent<BackpackData>().m_iIndex;
                        m_BtnBuyList[iRowIndex] = objBuy;
                        break;
                    }
                case "LabelBuy":
                    {
                        Control objLabelBuy = sender;
                        int iRowIndex = objLabelBuy.GetComponent<LabelIndex>().m_iIndex;
                        m_LabelBuyList[iRowIndex] = objLabelBuy.GetComponent<UILabel>();
                        break;
                    }
                case "LabelBuyMoney":
                    {
                        Control objLabelBuyMoney = sender;
                        int iRowIndex = objLabelBuyMoney.GetComponent<LabelIndex>().m_iIndex;
                        m_LabelBuyMoneyList[iRowIndex] = objLabelBuyMoney;
                        break;
                    }
                case "LabeltemName":
                    {
                        Control objLabeltemName = sender;
                        int iRowIndex = objLabeltemName.GetComponent<LabelIndex>().m_iIndex;
                        m_LabeltemNameList[iRowIndex] = objLabeltemName;
                        break;
                    }
                case "ItemIcon":
                    {
                        Control objIcon = sender;
                        // Hovering an icon shows the tooltip for the item whose index
                        // SetRowItemData wrote into the icon's BackpackData.
                        objIcon.OnHover += ItemIconOnHover;
                        int iRowIndex = objIcon.GetComponent<BackpackData>().m_iIndex;
                        m_ItemIconList[iRowIndex] = objIcon;
                        break;
                    }
                case "PromptGroup":
                    m_PromptGroup = sender;
                    break;
                case "BtnYes":
                    {
                        m_BtnYes = sender;
                        m_BtnYes.OnPress += BtnYesOnPress;
                        break;
                    }
                case "BtnNo":
                    {
                        m_BtnNo = sender;
                        m_BtnNo.OnPress += BtnNoOnPress;
                        break;
                    }
                case "LabelClose":
                    m_LabelClose = sender.GetComponent<UILabel>();
                    break;
                case "LabelYes":
                    m_LabelYes = sender.GetComponent<UILabel>();
                    break;
                case "BtnClose":
                    m_BtnClose = sender;
                    m_BtnClose.OnClick += BtnCloseOnClick;
                    break;
                case "TooltipGroup":
                    m_TooltipGroup = sender;
                    break;
                case "LabelTooltip":
                    m_LabelTooltip = sender;
                    break;
                case "TooltipBackgroud":
                    m_TooltipBackgroud = sender;
                    break;
                case "LabelEffect":
                    m_LabelEffect = sender;
                    break;
                case "AddIcon":
                    {
                        Control obj = sender;
                        int index = obj.GetComponent<ImageIndex>().m_iIndex;
                        m_AddIconList[index] = obj;
                        break;
                    }
                case "LabelItemAdd":
                    {
                        Control objLabelBuy = sender;
                        int iRowIndex = objLabelBuy.GetComponent<LabelIndex>().m_iIndex;
                        m_LabelItemAddList[iRowIndex] = objLabelBuy;
                        break;
                    }
            }
        } 
        /// <summary>
        /// 開啟商店面板
        /// </summary>
        /// <param name="iStoreType">商店Type</param>
        /// <param name="iOpenType">開啟方式(地圖上傳送點 or 當前區域傳送點)</param>
        public void Show(int iStoreType , int iOpenType)
        {
            // Kept so that BtnCloseOnClick can pass it back to UIMap.InOutEffect.
            m_iOpenType = iOpenType;
            m_Group.GameObject.SetActive(true);
            //判斷是否有節約天賦
            m_bTalent = false;
            // The multiplier starts at 1. Talent 2 replaces it with its value, and talent 66
            // multiplies on top, so values of 0.9 and 0.8 give 0.72. If talent 2 produced 0,
            // talent 66's value replaces it instead of multiplying.
            m_fTalentValue = 1f;
            if (PlayerStatus.m_Instance.CheckTalent(2) == true)
            {
                TalentDataNode pTalentDataNode = Game.TalentData.GetTalentDataNode(2);
                m_bTalent = true;
                m_fTalentValue = pTalentDataNode.m_fValue1;
            }
            //判斷是否有商店折扣天賦
            if (PlayerStatus.m_Instance.CheckTalent(66) == true)
            {
                TalentDataNode pTalentDataNode = Game.TalentData.GetTalentDataNode(66);
                m_bTalent = true;                
                if (m_fTalentValue != 0)
                {
                    m_fTalentValue *= pTalentDataNode.m_fValue1;
                }
                else
                {
                    m_fTalentValue = pTalentDataNode.m_fValue1;
                }
            }
            // Must be set before SetStoreIndex, which reads it to choose the cached list and the
            // store data node.
            m_iStoreType = iStoreType;
            //開啟商店
            SetStoreIndex();
        }
        /// <summary>
        /// 開啟商店設定
        /// </summary>
        public void SetStoreIndex()
        {
            // Selects the cached list and open flag for the current type. A type outside 1 to 5
            // leaves m_StoreItemList pointing at whatever list it held before, with bOpen false.
            bool bOpen = false;
            if (m_iStoreType == 1)
            {
                bOpen = m_bStore1Open;
                m_StoreItemList = m_Store1ItemList;
            }
            else if (m_iStoreType == 2)
            {
                bOpen = m_bStore2Open;
                m_StoreItemList = m_Store2ItemList;
            }
            else if (m_iStoreType == 3)
            {
                bOpen = m_bStore3Open;
                m_StoreItemList = m_Store3ItemList;
            }
            else if (m_iStoreType == 4)
            {
                bOpen = m_bStore4Open;
                m_StoreItemList = m_Store4ItemList;
            }
            else if (m_iStoreType == 5)
            {
                bOpen = m_bStore5Open;
                m_StoreItemList = m_Store5ItemList;
            }
            //開啟商店時隨機
            if (bOpen == false)
            {
                StoreNode pStore = Game.StoreData.GetStoreNode(m_iStoreType);
                for (int i = 0; i < pStore.m_StoreItemNodeList.Count; i++)
                {                    
                    bool bDisPlay = false;
                    if (pStore.m_StoreItemNodeList[i].m_bOneTime == true)
                    {
                        if (PlayerStatus.m_Instance.CheckOneTimeStoreItem(m_iStoreType, pStore.m_StoreItemNodeList[i].m_iItemID) == false)
                        {
                            continue;
                        }                        
                    }
                    if (pStore.m_StoreItemNodeList[i].m_bRandom == false)
                    {
                        if (pStore.m_StoreItemNodeList[i].m_iLimit == 0)
                        {
                            bDisPlay = true;
                        }
                        else if (pStore.m_StoreItemNodeList[i].m_iLimit == 1)
                        {
                            if (pStore.m_StoreItemNodeList[i].m_iValue <= PlayerStatus.m_Instance.m_iNowRound)
                            {
                                bDisPlay = true;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if (pStore.m_StoreItemNodeList[i].m_iLimit == 2)
                        {
                            if (PlayerStatus.m_Instance.CheckMissionID(pStore.m_StoreItemNodeList[i].m_iValue) == true)
                            {
                                bDisPlay = true;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Random items pass the same limit checks, then must also win a roll
                        // against m_iProbability. Each item rolls separately, so the set of items
                        // shown can differ each time the list is rebuilt.
                        int iProbabilityValue = -1;
                        if (pStore.m_StoreItemNodeList[i].m_iLimit == 0)
                        {
                            // The integer overload excludes its upper bound, so the roll is 0 to
                            // 100 inclusive.
                            iProbabilityValue = UnityEngine.Random.Range(0 , 101);
                            if (iProbabilityValue > m_iProbability)
                            {
                                bDisPlay = true;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if (pStore.m_StoreItemNodeList[i].m_iLimit == 1)
                        {
                            if (pStore.m_StoreItemNodeList[i].m_iValue <= PlayerStatus.m_Instance.m_iNowRound)
                            {
                                iProbabilityValue = UnityEngine.Random.Range(0, 101);
                                if (iProbabilityValue > m_iProbability)
                                {
                                    bDisPlay = true;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                            
                        }
                        else if (pStore.m_StoreItemNodeList[i].m_iLimit == 2)
                        {
                            if (PlayerStatus.m_Instance.CheckMissionID(pStore.m_StoreItemNodeList[i].m_iValue) == true)
                            {
                                iProbabilityValue = UnityEngine.Random.Range(0, 101);
                                if (iProbabilityValue > m_iProbability)
                                {
                                    bDisPlay = true;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    if (bDisPlay)
                    {
                        //dose item sell
                        ItemDataNode pItem = Game.ItemData.GetItemDataNode(pStore.m_StoreItemNodeList[i].m_iItemID);
                        int iMoney = pItem.m_iBuyMoney;
                        if (m_bTalent)
                        {
                            // The int cast truncates, so a price of 155 with multiplier 0.72
                            // becomes 111 rather than 111.6.
                            iMoney = (int)(iMoney * m_fTalentValue);
                        }
                        StoreItem storeItem = new StoreItem();
                        storeItem.m_iItemID = pStore.m_StoreItemNodeList[i].m_iItemID;
                        storeItem.m_iMoney = iMoney;
                        storeItem.m_bOneTime = pStore.m_StoreItemNodeList[i].m_bOneTime;
                        // m_StoreItemList refers to the same List object as the selected
                        // m_StoreNItemList, so this add also fills the cached per-store list.
                        m_StoreItemList.Add(storeItem);
                    }
                }
            }
            //不販賣道具
            if (m_StoreItemList.Count == 0)
            {
                m_Group.GameObject.SetActive(false);
                UIMap pMap = Game.UI.Get<UIMap>();
                pMap.InOutEffect(false, 0);
                pMap.SetPromptData(3, 173);//傳送
                return;
            }
            if (m_iStoreType == 1)
            {
                m_bStore1Open = true;
            }
            else if (m_iStoreType == 2)
            {
                m_bStore2Open = true;
            }
            else if (m_iStoreType == 3)
            {
                m_bStore3Open = true;
            }
            else if (m_iStoreType == 4)
            {
                m_bStore4Open = true;
            }
            else if (m_iStoreType == 5)
            {
                m_bStore5Open = true;
            }
            // Only reached with a non-empty list, so SetStoreData always has at least one item to
            // lay out.
            m_LabelPlayerMoney.Text = PlayerStatus.m_Instance.m_iMoney.ToString();
            //資料設定
            SetStoreData();
        }
        /// <summary>
        /// 商店資料設定
        /// </summary>
        private void SetStoreData()
        {
            //設定道具數量
            m_iLineCount = m_StoreItemList.Count;
            //重設捲軸
            m_UISlider.value = 0f;
            m_ItemScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_ItemScrollView.GameObject.transform.localPosition = new Vector3(-22f, -5f, 0f);
            //四行以下不可上下捲動
            if (m_iLineCount <= 4)
            {
                for (int i = 0; i < m_ItemRowList.Count; i++)
                {                    
                    m_ItemRowList[i].GetComponent<UIDragScrollView>().enabled = false;
                    if (i >= m_iLineCount)
                    {
                        m_ItemRowList[i].GameObject.SetActive(false);
                    }
                    else
                    {
                        m_ItemRowList[i].GameObject.SetActive(true);
                    }
                }
            }
            //四行以上  //滑鼠拖拉及手指上下推動
            else
            {
                // With more than four items, all five rows stay active and draggable, and the wrap
                // content reuses them for the remaining items.
                for (int i = 0; i < m_ItemRowList.Count; i++)
                {                    
                    m_ItemRowList[i].GameObject.SetActive(true);
                    m_ItemRowList[i].GetComponent<UIDragScrollView>().enabled = true;
                }
            }            
            // The wrap's realIndex runs from 0 down to minIndex. With 7 items, minIndex is -6,
            // which covers the items at indexes 0 to 6.
            m_ItemWrapContent.GetComponent<UIWrapContent>().minIndex = -(m_iLineCount - 1);
            if (m_iLineCount <= 4)
            {
                m_ItemWrapContent.GetComponent<UIWrapContent>().enabled = false;
                m_ItemScrollBar.GameObject.SetActive(false);
            }
            else
            {
                m_ItemWrapContent.GetComponent<UIWrapContent>().enabled = true;
                m_ItemScrollBar.GameObject.SetActive(true);
            }            
            m_ItemWrapContent.GetComponent<UIGrid>().enabled = true;
            m_ItemWrapContent.GetComponent<UIScrollWrapBounds>().Resize();                       
            // Slot i gets item i. When exactly four items exist, the fifth slot is skipped. With
            // fewer items, SetRowItemData returns early for slots past the end.
            for (int i = 0; i < m_ItemRowList.Count; i++)
            {
                if(m_iLineCount == 4 && i == 4)
                {
                    break;
                }                
                SetRowItemData(m_ItemRowList[i].GameObject, i);
            }

        }
        /// <summary>
        /// 觸發wrap資料排列
        /// </summary>
        private void OnInitScrollItem(GameObject go, int wrapIndex, int realIndex)
        {            
            // Maps the wrap's non-positive realIndex to an item index: realIndex 0, -1 and -2 give
            // items 0, 1 and 2.
            int iLineIndex = -realIndex + 1;
            SetRowItemData(go, iLineIndex - 1);
        }
        /// <summary>
        /// 設定行物品資料
        /// </summary>
        private void SetRowItemData(GameObject go, int iLineIndex)
        {
            // The row slot comes from the GameObject's RowIndex component, not from the caller, so
            // wrapped rows still update their own labels and buttons.
            int iRowIndex = go.GetComponent<RowIndex>().m_iIndex;
            // A line past the end leaves the row as it was, which is what happens to spare rows
            // when there are few items.
            if(iLineIndex >= m_iLineCount)
            {
                return;
            }
            ItemDataNode pItem = Game.ItemData.GetItemDataNode(m_StoreItemList[iLineIndex].m_iItemID);
            m_LabeltemNameList[iRowIndex].Text = pItem.m_strName;
            BackpackData pBackData = m_BtnBuyList[iRowIndex].GetComponent<BackpackData>();
            // The item index goes onto the buy button here and onto the icon later, so the press
            // and hover handlers can map back to m_StoreItemList.
            pBackData.m_iBackpackIndex = iLineIndex;
            UISprite sprite = m_BtnBuyList[iRowIndex].GetComponent<UISprite>();            
            //錢是否夠
            if (m_StoreItemList[iLineIndex].m_iMoney > PlayerStatus.m_Instance.m_iMoney)
            {
                sprite.color = new Color(145/255f, 145/255f, 145/255f);
                pBackData.m_iRowIndex = 1;
                m_LabelBuyList[iRowIndex].color = new Color(105 / 255f, 105 / 255f, 105 / 255f);
                m_LabelBuyList[iRowIndex].effectColor = new Color(45 / 255f, 45 / 255f, 45 / 255f);
            }
            else
            {
                sprite.color = Color.white;
                pBackData.m_iRowIndex = 0;
                m_LabelBuyList[iRowIndex].color = new Color(245 / 255f, 240 / 255f, 220 / 255f);
                m_LabelBuyList[iRowIndex].effectColor = new Color(61 / 255f, 45 / 255f, 35 / 255f);
            }
            m_LabelBuyMoneyList[iRowIndex].Text = m_StoreItemList[iLineIndex].m_iMoney.ToString();
            m_ItemIconList[iRowIndex].Texture = ResourceManager.LoadItemTexture(m_StoreItemList[iLineIndex].m_iItemID);
            m_ItemIconList[iRowIndex].GetComponent<BackpackData>().m_iBackpackIndex = iLineIndex;
        }
        /// <summary>
        /// 關閉按鈕
        /// </summary>
        private void BtnCloseOnClick(GameObject go)
        {
            // Only hides the panel. The cached lists and open flags stay, so reopening this store
            // shows the same items.
            m_Group.GameObject.SetActive(false);
            UIMap pMap = Game.UI.Get<UIMap>();
            pMap.InOutEffect(false, m_iOpenType);
        }
        /// <summary>
        /// 清空商店資料
        /// </summary>
        public void ClearStoreData()
        {
            // Resets every store, so the next Show of any type builds its list again with new
            // random picks.
            m_bStore1Open = false;
            m_bStore2Open = false;
            m_bStore3Open = false;
            m_bStore4Open = false;
            m_bStore5Open = false;
            m_Store1ItemList.Clear();
            m_Store2ItemList.Clear();
            m_Store3ItemList.Clear();
            m_Store4ItemList.Clear();
            m_Store5ItemList.Clear();
        }
        /// <summary>
        /// Icon 提示框
        /// </summary>
        /// <param name="go"></param>
        /// <param name="bState"></param>
        private void ItemIconOnHover(GameObject go, bool bState)
        {
            if (bState == true)
            {
                // The icon's m_iBackpackIndex selects the item, and the row slot plays no part in
                // the lookup.
                int iItemIndex = go.GetComponent<BackpackData>().m_iBackpackIndex;
                ItemDataNode pItem = Game.ItemData.GetItemDataNode(m_StoreItemList[iItemIndex].m_iItemID);
                //設定文字
                m_LabelTooltip.Text = "[FFF3D6]" + pItem.m_strInstructions + "[-]";
                //設定直
                int iCount = 0;
                string strName = string.Empty;
                List<UtilityNode> utilityList = new List<UtilityNode>();
                // Items with m_iKind 0 list no effects. For other items, effects with value 0 are
                // dropped, and so are type 0 or type 1 effects when the matching restore field is
                // 1.
                if (pItem.m_iKind != 0)
                {
                    for (int i = 0; i < pItem.m_UtilityList.Count; i++)
                    {
                        UtilityNode pUtilityNode = pItem.m_UtilityList[i];
                        //如果該道具效果值為0，不列入計算
                        if (pUtilityNode.m_fValue == 0)
                        {
                            continue;
                        }
                        //單次數道具不顯示回復效果
                        if (pUtilityNode.m_iType == 0 && pItem.m_iHpRestore == 1)
                        {
                            continue;
                        }
                        else if (pUtilityNode.m_iType == 1 && pItem.m_iMpRestore == 1)
                        {
                            continue;
                        }
                        utilityList.Add(pUtilityNode);
                    }
                }
                // At most fourteen effects fit, one per icon and label slot. The sprite name adds
                // 3 to the type, so type 2 gives UIStoreImage5.
                for (int i = 0; i < m_AddIconList.Count; i++)
                {
                    if (i < utilityList.Count)
                    {
                        UtilityNode utility = utilityList[i];
                        //設定圖檔
                        strName = "UIStoreImage" + (utility.m_iType + 3);
                        m_AddIconList[i].SpriteName = strName;
                        //設定文字
                        if (utility.m_fValue > 0)
                        {
                            m_LabelItemAddList[iCount].Text = "+" + utility.m_fValue.ToString();
                        }
                        else
                        {
                            m_LabelItemAddList[i].Text = utility.m_fValue.ToString();
                        }
                        //如果不是血魔攻防將值計算修改為%
                        if (utility.m_iType != 0 && utility.m_iType != 1 && utility.m_iType != 2 && utility.m_iType != 3)
                        {
                            m_LabelItemAddList[i].Text += "%";
                        }
                        m_AddIconList[i].GameObject.SetActive(true);
                        m_LabelItemAddList[i].GameObject.SetActive(true);
                        iCount++;
                    }
                    else
                    {
                        m_AddIconList[i].GameObject.SetActive(false);
                        m_LabelItemAddList[i].GameObject.SetActive(false);
                    }
                }
                UISprite sBackgroud = m_TooltipBackgroud.GetComponent<UISprite>();
                // The background is the label height plus 26, then 42 more for each row of two
                // effects. Three effects make two rows, adding 84.
                int iHeight = m_LabelTooltip.GetComponent<UILabel>().height + 26;
                sBackgroud.height = iHeight;

                if (iCount != 0)
                {
                    m_LabelEffect.GameObject.SetActive(true);
                    int iLine = iCount / 2;
                    if (iCount % 2 != 0)
                    {
                        iLine += 1;
                    }
                    sBackgroud.height += iLine * 42;
                }
                else
                {
                    m_LabelEffect.GameObject.SetActive(false);
                }
                //設定位置及顯示
                m_TooltipGroup.GameObject.transform.position = new Vector3(go.transform.position.x - 0.1f, go.transform.position.y - 0.2f, 0f);
                m_TooltipGroup.GameObject.SetActive(true);
            }
            else
            {
                m_TooltipGroup.GameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Buy按鈕
        /// </summary>
        /// <param name="go"></param>
        /// <param name="bState"></param>
        private void BtnBuyOnPress(GameObject go, bool bState)
        {
            // Grey, unaffordable buttons ignore both press and release, so no item is selected and
            // the prompt never opens.
            BackpackData backData = go.GetComponent<BackpackData>();
            //如果是灰色直接回傳
            if (backData.m_iRowIndex == 1)
            {
                return;
            }
            int iRowIndex = backData.m_iIndex;
            // The selected item is recorded on every press and release that gets past the grey
            // check; the yes button uses the latest value.
            m_iSelectIndex = backData.m_iBackpackIndex;
            //點下
            if (bState == true)
            {
                m_BtnBuyList[backData.m_iIndex].SpriteName = "UIStoreBtn5";
                m_LabelBuyList[iRowIndex].color = new Color(17/255f, 17/255f, 17/255f);
                m_LabelBuyList[iRowIndex].effectColor = Color.black;
            }
            else
            {
                // On release, the button's look goes back to normal and the confirmation prompt
                // opens.
                AudioSourceController.Singleton.PlayUISource("Sys22");
                m_BtnBuyList[backData.m_iIndex].SpriteName = "UIStoreBtn4";
                m_LabelBuyList[iRowIndex].color = new Color(245 / 255f, 240 / 255f, 220 / 255f);
                m_LabelBuyList[iRowIndex].effectColor = new Color(61 / 255f, 45 / 255f, 35 / 255f);
                m_PromptGroup.GameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 提示購買按鈕
        /// </summary>
        /// <param name="go"></param>
        /// <param name="bState"></param>
        private void BtnYesOnPress(GameObject go, bool bState)
        {
            // The purchase happens on release. Pressing down only changes the yes button's look.
            if (bState == true)
            {
                m_BtnYes.SpriteName = "UIStoreBtn2";
                m_LabelYes.color = new Color(17 / 255f, 17 / 255f, 17 / 255f);
                m_LabelYes.effectColor = Color.black;
            }
            else
            {
                m_BtnYes.SpriteName = "UIStoreBtn1";
                m_LabelYes.color = new Color(245 / 255f, 240 / 255f, 220 / 255f);
                m_LabelYes.effectColor = new Color(61 / 255f, 45 / 255f, 35 / 255f);
                // Calls AddPlayerValue with code 1 and the negated price, then with code 25 and
                // the item ID.
                PlayerStatus.m_Instance.AddPlayerValue(1, -m_StoreItemList[m_iSelectIndex].m_iMoney);
                PlayerStatus.m_Instance.AddPlayerValue(25, m_StoreItemList[m_iSelectIndex].m_iItemID);                
                //只有一次性道具才需要進行毀棄，因為道具可能有數量限制
                if (m_StoreItemList[m_iSelectIndex].m_bOneTime == true)
                {
                    PlayerStatus.m_Instance.OneTimeStoreItem(m_iStoreType, m_StoreItemList[m_iSelectIndex].m_iItemID);
                    m_StoreItemList.RemoveAt(m_iSelectIndex);
                }
                // The current slider value is saved first because SetStoreData sets it back to 0.
                // Setting m_bResetSlider afterwards lets FixedUpdate ease the slider back.
                m_fNowValue = m_UISlider.value;
                // Redrawing also checks affordability again for the filled rows, using the
                // player's money at this moment.
                SetStoreData();
                m_bResetSlider = true;
                m_LabelPlayerMoney.Text = PlayerStatus.m_Instance.m_iMoney.ToString();
                m_PromptGroup.GameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 提示取消按鈕
        /// </summary>
        /// <param name="go"></param>
        /// <param name="bState"></param>
        private void BtnNoOnPress(GameObject go, bool bState)
        {
            if (bState == true)
            {
                m_BtnNo.SpriteName = "UIStoreBtn2";
                m_LabelClose.color = new Color(17 / 255f, 17 / 255f, 17 / 255f);
                m_LabelClose.effectColor = Color.black;
            }
            else
            {
                // Releasing the no button only closes the prompt; the selection stays until the
                // next buy press.
                m_BtnNo.SpriteName = "UIStoreBtn3";
                m_LabelClose.color = new Color(197 / 255f, 235 / 255f, 238 / 255f);
                m_LabelClose.effectColor = new Color(36 / 255f, 54 / 255f, 61 / 255f);
                m_PromptGroup.GameObject.SetActive(false);
            }
        }
        private void FixedUpdate()
        {
            // Raises the slider by 10 per second until it comes within 0.1 below the target, then
            // snaps to the target. With a target of 0.6 and a 0.02 step, it goes 0, 0.2, 0.4, 0.6
            // and then stops.
            if(m_bResetSlider == true)
            {
                //如果已經超過則直接設定
                if (m_UISlider.value +0.1f > m_fNowValue)
                {
                    m_UISlider.value = m_fNowValue;
                    m_bResetSlider = false;
                }
                else
                {
                    m_UISlider.value += 10f * Time.deltaTime;
                }                
            }
        }
        void Update()
        {
            // Escape closes the store only while the panel is showing and no purchase prompt is
            // open.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (m_Group.GameObject.activeSelf && !m_PromptGroup.GameObject.activeSelf)
                {
                    BtnCloseOnClick(m_BtnClose.GameObject);
                }
            }
        }
    }
}
