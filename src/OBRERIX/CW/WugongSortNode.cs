/*
 * A plain pair of a list position and a float to sort by; no methods.
 */
namespace OBRERIX.CW
{
    /// <summary>
    /// 武功排序用：武功在清單中的位置與排序的數值。
    /// </summary>
    public class WugongSortNode
    {
        public int m_iIndex;
        public float m_fValue;
    }
}
