/*
 * Holds the BattleData table as a flat list of six-integer rows, read once on first use of the
 * singleton, and finds a row by its battle ID. A row fails as a whole if any of columns 0 to 5 is
 * missing or not an integer; it is then logged and left out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	public class BattleDataNode
	{
		public int m_iBattleID;
		public int m_iTarget;
		public int m_iWinTalkID;
		public int m_iRewardID;
		public int m_iLoseTalk;
		public int m_iNextBattleID;
	}

	public class BattleDataManager
	{
		private List<BattleDataNode> m_BattleDataList;

		static private readonly BattleDataManager instance = new BattleDataManager();
		static public BattleDataManager Singleton
		{ get { return instance; } }

		public BattleDataManager()
		{
			m_BattleDataList = new List<BattleDataNode>();

			LoadFile("BattleData");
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
					BattleDataNode cBattleDataNode = new BattleDataNode();
					cBattleDataNode.m_iBattleID = int.Parse (everyData[0]);
					cBattleDataNode.m_iTarget = int.Parse (everyData[1]);
					cBattleDataNode.m_iWinTalkID = int.Parse (everyData[2]);
					cBattleDataNode.m_iRewardID = int.Parse (everyData[3]);
					cBattleDataNode.m_iLoseTalk = int.Parse (everyData[4]);
					cBattleDataNode.m_iNextBattleID = int.Parse (everyData[5]);
					m_BattleDataList.Add(cBattleDataNode);
				}
				catch (Exception e)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + str);
				}
			}
		}
		/// <summary>
		/// Linear scan, so with duplicate IDs the earliest row in the file wins. A missing ID logs
		/// an error and returns null.
		/// </summary>
		public BattleDataNode GetBattleData(int iID)
		{
			for(int i=0;i<m_BattleDataList.Count;i++)
			{
				if(m_BattleDataList[i].m_iBattleID==iID)
				{
					return m_BattleDataList[i];
				}
			}
			Debug.LogError("沒抓到戰鬥資料 "+iID );
			return null;
		}
	}
}
