/*
 * A plain record of one talent: an ownership flag and three values; no methods.
 */
namespace OBRERIX.CW
{
    /// <summary>
    /// 戰鬥中玩家的一個天賦：是否擁有，與其數值。
    /// </summary>
    public class PlayerTalentNode
    {
        public bool m_bHave;
        public float m_fValue1;
        public float m_fValue2;
        public int m_iValue;
    }
}
