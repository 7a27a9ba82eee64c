/*
 * Loads the AdventureData table once into four place buckets and serves them by place number. Each
 * tab-separated row names its place in column 0 (0 to 3). LoadFile builds an AdventureDataNode
 * with its parsed condition list, then files it under that place in one of two lists chosen by
 * column 4. The singleton builds itself, and so reads the file, on first use of the type. If the
 * text bundle is not loaded yet, Game.ExtractTextFile yields null and every bucket stays empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	public class ConditionNode
	{
		public int m_iCondition;
		public int m_iConditionTarget;
		public int m_iConditionValue;
	}

	public class AdventureDataNode
	{
		public int m_iEventID;
		public int m_iTalkID;
		public bool m_bChangeScene;
		public List<ConditionNode> m_ConditionNodeList;
		public bool m_bExecuted;
		public int m_iIconType; //0:普通 1:戰鬥

		public AdventureDataNode()
		{
			m_ConditionNodeList = new List<ConditionNode>();
		}
	}

	public class AdventurePlaceNode
	{
		public List<AdventureDataNode> m_AdventureDataList;
		public List<AdventureDataNode> m_OneAdventureDataList;

		public AdventurePlaceNode()
		{
			m_AdventureDataList = new List<AdventureDataNode>();
			m_OneAdventureDataList = new List<AdventureDataNode>();
		}
	}

	public class AdventureDataManager
	{
		public AdventurePlaceNode m_AdventurePlace1 = new AdventurePlaceNode();

		public AdventurePlaceNode m_AdventurePlace2;
		public AdventurePlaceNode m_AdventurePlace3;
		public AdventurePlaceNode m_AdventurePlace4;

		public AdventureDataManager()
		{
			m_AdventurePlace1 = new AdventurePlaceNode();
			m_AdventurePlace2 = new AdventurePlaceNode();
			m_AdventurePlace3 = new AdventurePlaceNode();
			m_AdventurePlace4 = new AdventurePlaceNode();

			LoadFile("AdventureData");
		}

		static private readonly AdventureDataManager instance = new AdventureDataManager();
		static public AdventureDataManager Singleton
		{ get { return instance; } }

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
					AdventurePlaceNode cAdventurePlaceNode = null;
					String[] everyData = str.Split('\t');			//use [\t] to split every data
					// Column 0 values 0 to 3 pick places 1 to 4. Any other value leaves the place
					// null, so the Add at the end throws and the catch logs and drops the row.
					if(int.Parse (everyData[0])==0)
					{
						cAdventurePlaceNode = m_AdventurePlace1;
					}
					else if(int.Parse (everyData[0])==1)
					{
						cAdventurePlaceNode = m_AdventurePlace2;
					}
					else if(int.Parse (everyData[0])==2)
					{
						cAdventurePlaceNode = m_AdventurePlace3;
					}
					else if(int.Parse (everyData[0])==3)
					{
						cAdventurePlaceNode = m_AdventurePlace4;
					}
					AdventureDataNode cAdventureDataNode = new AdventureDataNode();
					cAdventureDataNode.m_iEventID = int.Parse (everyData[1]);
					cAdventureDataNode.m_iTalkID = int.Parse (everyData[2]);
					// A column 3 value of 0 sets m_bChangeScene; every other number clears it.
					if(int.Parse (everyData[3])==0)
					{
						cAdventureDataNode.m_bChangeScene = true;
					}
					else
					{
						cAdventureDataNode.m_bChangeScene = false;
					}
					String strCanditionNodeList = everyData[5];
					int iIndex = strCanditionNodeList.IndexOf("\r");
					if(iIndex>-1)
					{
						strCanditionNodeList = strCanditionNodeList.Substring(0,iIndex);
					}
					// Example: "(1,2,3)*(4,5,6)" becomes "(1,2,3*4,5,6)". The Substring then drops
					// the outer parentheses to give "1,2,3*4,5,6", and the split yields "1,2,3"
					// and "4,5,6".
					strCanditionNodeList = strCanditionNodeList.Replace(")*(","*");
					strCanditionNodeList = strCanditionNodeList.Substring(1,strCanditionNodeList.Length-2);
					String[] temp = strCanditionNodeList.Split('*');

					for(int i=0;i<temp.Length;i++)
					{
						String[] canditionNode = temp[i].Split(',');
						// A condition whose first field is exactly "0" is skipped, so "(0,0,0)"
						// gives an empty list.
						if(canditionNode[0].Equals("0"))
						{
							continue;
						}
						ConditionNode temp_ConditionNode = new ConditionNode();
						temp_ConditionNode.m_iCondition = int.Parse (canditionNode[0]);
						temp_ConditionNode.m_iConditionTarget = int.Parse (canditionNode[1]);
						temp_ConditionNode.m_iConditionValue = int.Parse (canditionNode[2]);
						cAdventureDataNode.m_ConditionNodeList.Add(temp_ConditionNode);
					}
					cAdventureDataNode.m_iIconType = int.Parse (everyData[6]);
					// A column 4 value of 0 goes to m_AdventureDataList and any other number to
					// m_OneAdventureDataList. The node is stored only after every column has
					// parsed.
					if(int.Parse (everyData[4])==0)
					{
						cAdventurePlaceNode.m_AdventureDataList.Add(cAdventureDataNode);
					}
					else
					{
						cAdventurePlaceNode.m_OneAdventureDataList.Add(cAdventureDataNode);
					}
				}
				catch (Exception e)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + str);
				}
			}
		}
		/// <summary>
		/// Takes a one-based index, so a row with column 0 equal to 2 comes back from index 3.
		/// Indexes outside 1 to 4 return null.
		/// </summary>
		public AdventurePlaceNode GetAdventurePlaceNodeList(int iIndex)
		{
			if(iIndex==1)
			{
				return m_AdventurePlace1;
			}
			if(iIndex==2)
			{
				return m_AdventurePlace2;
			}
			if(iIndex==3)
			{
				return m_AdventurePlace3;
			}
			if(iIndex==4)
			{
				return m_AdventurePlace4;
			}
			return null;
		}
	}
}
