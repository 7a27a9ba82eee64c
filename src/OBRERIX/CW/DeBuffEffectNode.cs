/*
 * Pairs one effect object with a float time for the battle code; no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 一個負面狀態特效物件與其結束時間。
    /// </summary>
    public class DeBuffEffectNode
    {
        public GameObject m_DeBuffEffect;
        public float m_fEffectTime;
    }
}
