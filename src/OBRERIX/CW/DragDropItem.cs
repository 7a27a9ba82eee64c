using UnityEngine;
using OBRERIX.CW.UI;

namespace OBRERIX.CW
{
    /// <summary>
    /// 狀態介面中可拖曳的物品與武功圖示。放開在裝備格 (WeaponryBox, ArmorBox, AccessoriesBox) 上時
    /// 交給 UIStatus.CheckEquipment，放開在武功格 (KofuBox) 上時交給 UIStatus.CheckWugong。
    /// 不能拖曳的物品種類由 UIStatus 關掉這個元件。
    /// </summary>
    public class DragDropItem : MonoBehaviour
    {
        /// <summary>
        /// NGUI 放開拖曳時呼叫，surface 是放開處的物件（沒有時為 null）。
        /// </summary>
        public void OnDragDropRelease(GameObject surface)
        {
            if (!enabled || surface == null)
                return;

            UIStatus uiStatus = Game.UI.Get<UIStatus>();
            if (surface.name.Equals("WeaponryBox") || surface.name.Equals("ArmorBox") || surface.name.Equals("AccessoriesBox"))
            {
                uiStatus.CheckEquipment(surface.name);
            }
            else if (surface.name.Equals("KofuBox"))
            {
                uiStatus.CheckWugong(surface);
            }
        }
    }
}
