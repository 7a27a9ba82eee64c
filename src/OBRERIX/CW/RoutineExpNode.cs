/*
 * Pairs an m_iKind value with an m_iExpList of integers, which starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    public class RoutineExpNode :object
	{
        public int m_iKind;//社交好友，戀愛
        public List<int> m_iExpList = null;

        // an explicit default constructor  
        public RoutineExpNode()
        {
            this.m_iExpList = new List<int>();
        }
    }
}
