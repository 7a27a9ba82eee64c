using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 文字標籤：在場景中設定 StringData 的類型與編號，ReLoad 時把該字串放到同一物件的 UILabel 上。
    /// 每個標籤把自己加進 GameSetting 的清單，UIStart 與 UIStatus 在切換語言後重新讀取這份清單。
    /// </summary>
    public class SetLabelWord : MonoBehaviour
    {
        public int m_iKind;
        public int m_iID;

        void Awake()
        {
            GameSetting.m_Instance.m_SetLabelWordList.Add(this);
        }

        void Start()
        {
            ReLoad();
        }

        void OnDestroy()
        {
            GameSetting.m_Instance.m_SetLabelWordList.Remove(this);
        }

        /// <summary>
        /// 重新讀取文字
        /// </summary>
        public void ReLoad()
        {
            GetComponent<UILabel>().text = Game.StringData.GetWord(m_iKind, m_iID);
        }
    }
}
