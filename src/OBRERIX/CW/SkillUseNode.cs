/*
 * A plain record of one skill's id, colour, MP cost and hurt factor; no methods.
 */
namespace OBRERIX.CW
{
    /// <summary>
    /// 對方可用的一個武功：編號、顏色、耗氣與傷害倍率。
    /// </summary>
    public class SkillUseNode
    {
        public int m_iID;
        public int m_iColor;
        public int m_iMp;
        public float m_fHurt;
    }
}
