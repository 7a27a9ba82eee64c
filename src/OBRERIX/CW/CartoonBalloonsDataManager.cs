/*
 * Loads the CartoonBalloonsData table once, on first use of the singleton. Each row pairs an
 * integer ID with a comma-separated list of message IDs, kept in file order.
 * GetCartoonBalloonsDataNode returns the first node with a given ID, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	public class CartoonBalloonsDataNode
	{
		public int m_iID;
		public List<int> m_iMsgList;
		
		public CartoonBalloonsDataNode()
		{
			m_iMsgList = new List<int>();
		}
	}
	
	public class CartoonBalloonsDataManager
	{
		/// <summary>
		/// Public, so callers can read or change the loaded nodes directly. No lookup index is
		/// kept, so every search is linear.
		/// </summary>
		public List<CartoonBalloonsDataNode> m_CartoonBalloonsDataList;
		
		static private readonly CartoonBalloonsDataManager instance = new CartoonBalloonsDataManager();
		static public CartoonBalloonsDataManager Singleton
		{ get { return instance; } }
		
		public CartoonBalloonsDataManager()
		{
			m_CartoonBalloonsDataList = new List<CartoonBalloonsDataNode>();
			
			LoadFile("CartoonBalloonsData");
		}
		
		private void LoadFile(string assetName)
		{
			String[] splitData = Game.ExtractTextFile(assetName);
			if (splitData == null) return;
			
			foreach (var str in splitData)
			{
				if (String.IsNullOrEmpty(str)) continue;			//空行
				if (str[0] == '#') continue;						//開頭為[#]的是註解
				//begin to convert to data
				try
				{
					String[] everyData = str.Split('\t');			//use [\t] to split every data
					CartoonBalloonsDataNode cMsgNode = new CartoonBalloonsDataNode();
					cMsgNode.m_iID = int.Parse (everyData[0]);
					
					// Column 1 is the last column, so its '\r' is removed before splitting. For
					// example, "12,0,7\r" becomes [12, 7], because entries that are exactly "0"
					// are dropped.
					String[] MsgData = everyData[1].Replace("\r", String.Empty).Split(',');				//use [,] to split every data
					for(int i = 0; i < MsgData.Length; i++)
					{
						if(!MsgData[i].Equals("0"))
						{
							cMsgNode.m_iMsgList.Add(int.Parse (MsgData[i]));
						}
					}
					m_CartoonBalloonsDataList.Add(cMsgNode);
				}
				catch (Exception e)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + str);
				}
			}
		}

		public CartoonBalloonsDataNode GetCartoonBalloonsDataNode(int iID)
		{
			for(int i = 0; i < m_CartoonBalloonsDataList.Count; i++)
			{
				if (m_CartoonBalloonsDataList[i].m_iID == iID)
				{
					return m_CartoonBalloonsDataList[i];
				}
			}
			
			return null;
		}
	}
}
