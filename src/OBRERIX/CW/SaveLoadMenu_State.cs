namespace OBRERIX.CW
{
    /// <summary>
    /// 存讀檔介面的開啟方式 (UISaveLoad.Show 的參數)。
    /// </summary>
    public enum SaveLoadMenu_State
    {
        SL_LOAD = 0,        // 標題讀檔
        SL_SAVE = 1,        // 地圖存檔
        SL_MAP_LOAD = 2,    // 地圖讀檔
        SL_END = 3,         // 結局後存檔
    }
}
