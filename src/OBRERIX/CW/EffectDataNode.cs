/*
 * Plain holder for one effect entry's name and numeric values, with no logic.
 */
using UnityEngine;

namespace OBRERIX.CW
{
	public class EffectDataNode
	{
		public string m_strEffectName;
		public float m_fEffectTime;
		public int m_iDamageTime;
		public float m_fDamageAmount;
	}
}
