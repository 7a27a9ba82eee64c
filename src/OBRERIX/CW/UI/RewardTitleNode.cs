/*
 * Data holder pairing an integer type with a float identifier; it has no behaviour.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class RewardTitleNode
    {
        public int m_iType;
        public float m_fID;
    }
}
