/*
 * A component holding two integers on an answer button; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 問答選項：第幾個選項，與出題時寫入的答案類型。
    /// </summary>
    public class QuestionIndex : MonoBehaviour
    {
        public int m_iIndex;
        public int m_iAnswerType;
    }
}
