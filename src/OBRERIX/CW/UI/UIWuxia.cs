using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// 人物介面：地圖上點選區域中的 NPC 時開啟，與該 NPC 交談。
    /// </summary>
    public class UIWuxia : UILayer
    {
        /// <summary>
        /// Makes the NPC the one talked to and opens its own talk group, whose id is the NPC's id,
        /// the same group UITalk's communication event uses. The first NPC talk of the first turn
        /// opens tutorial 0 instead, whose end comes back through TeachingClose.
        /// </summary>
        public void Show(int npcID)
        {
            PlayerStatus.m_Instance.m_iOpenWuxiaID = npcID;
            if (!PlayerStatus.m_Instance.m_bWuxiaTeaching)
            {
                PlayerStatus.m_Instance.m_bWuxiaTeaching = true;
                if (PlayerStatus.m_Instance.m_iTurnAmount == 1)
                {
                    Game.UI.Get<UITeaching>().Show(0, 0);
                    return;
                }
            }
            Game.UI.Get<UITalk>().Show(npcID);
        }

        /// <summary>
        /// 教學結束後回到目前交談 NPC 的對話。
        /// </summary>
        public void TeachingClose()
        {
            Show(PlayerStatus.m_Instance.m_iOpenWuxiaID);
        }
    }
}
