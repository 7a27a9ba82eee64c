using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 文字標籤：在場景中設定 StringData 的類型與編號，ReLoad 時把該字串放到同一物件的 UILabel 上。
    /// Each one adds itself to GameSetting's list, which UIStart and UIStatus reload after a
    /// language change.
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
