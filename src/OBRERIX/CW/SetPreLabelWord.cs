using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 標題文字標籤：在場景中設定預設字串 (PreStringData) 的編號，ReLoad 時把該字串放到同一物件的
    /// UILabel 上。UIStart collects these and reloads them after a language change.
    /// </summary>
    public class SetPreLabelWord : MonoBehaviour
    {
        public int m_iID;

        void Start()
        {
            ReLoad();
        }

        /// <summary>
        /// 重新讀取文字
        /// </summary>
        public void ReLoad()
        {
            GetComponent<UILabel>().text = Game.StringData.GetPreString(m_iID);
        }
    }
}
