/*
 * Reads the BattleMissionData table once, on first use of the singleton, into rows of ID, talk ID
 * and map ID, and looks rows up by ID. Columns after the third are ignored. A row with a missing
 * or non-integer column is logged and dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	public class BattleMissionNode
	{
		public int m_iID;
		public int m_iTalkID;
		public int m_iMapID;
	}

	public class BattleMissionDataManager
	{
		private List<BattleMissionNode> m_BattleMissionNodeList;

		static private readonly BattleMissionDataManager instance = new BattleMissionDataManager();
		static public BattleMissionDataManager Singleton
		{ get { return instance; } }

		public BattleMissionDataManager()
		{
			m_BattleMissionNodeList = new List<BattleMissionNode>();

			LoadFile("BattleMissionData");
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
					BattleMissionNode cBattleMissionNode = new BattleMissionNode();
					cBattleMissionNode.m_iID = int.Parse (everyData[0]);
					cBattleMissionNode.m_iTalkID = int.Parse (everyData[1]);
					cBattleMissionNode.m_iMapID = int.Parse (everyData[2]);
					m_BattleMissionNodeList.Add(cBattleMissionNode);
				}
				catch (Exception e)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + str);
				}
			}
		}
		/// <summary>
		/// Returns the first row with the ID. When none matches it returns null without logging,
		/// unlike BattleDataManager.GetBattleData.
		/// </summary>
		public BattleMissionNode GetBattleMissionNode(int iID)
		{
			for(int i=0;i<m_BattleMissionNodeList.Count;i++)
			{
				if(m_BattleMissionNodeList[i].m_iID == iID)
				{
					return m_BattleMissionNodeList[i];
				}
			}
			return null;
		}
	}
}
