/*
 * Adds ForEach to Transform so a caller can run one action on each direct child of a node in turn.
 */
using System;
using UnityEngine;

namespace OBRERIX.CW
{
    public static class TransformExtension
    {
        /// <summary>
        /// 對每個直接子節點執行 action（不含孫節點），依子節點順序。
        /// </summary>
        public static void ForEach(this Transform t, Action<Transform> action)
        {
            foreach (Transform child in t)
            {
                action(child);
            }
        }
    }
}
