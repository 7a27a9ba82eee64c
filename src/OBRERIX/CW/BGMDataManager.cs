/*
 * Maps scene names to background music names from the BGMData table, loaded once when the
 * singleton is first used. A row with fewer than two tab-separated columns throws inside the try
 * and is logged and skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	public class BGMDataNode
	{
		public string m_strSceneName;
		public string m_strBGMName;
	}
	
	public class BGMDataManager
	{
		private List<BGMDataNode> m_BGMDataNodeList;
		
		static private readonly BGMDataManager instance = new BGMDataManager();
		static public BGMDataManager Singleton
		{ get { return instance; } }
		
		public BGMDataManager()
		{
			m_BGMDataNodeList = new List<BGMDataNode>();
			
			LoadFile("BGMData");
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
					BGMDataNode cNode = new BGMDataNode();
					// Column 1 is the last one, so it loses the line's '\r' with CRLF files.
					cNode.m_strSceneName = everyData[0];
					cNode.m_strBGMName = everyData[1].Replace("\r", String.Empty);
					
					m_BGMDataNodeList.Add(cNode);
				}
				catch (Exception e)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + str);
				}
			}
		}

		/// <summary>
		/// Looks up by exact ordinal scene name, and the first match wins. An unknown scene returns
		/// string.Empty, so the result is never null.
		/// </summary>
		public string GetBGMName(string strID)
		{
			for(int i = 0; i < m_BGMDataNodeList.Count; i++)
			{
				if (m_BGMDataNodeList[i].m_strSceneName.Equals(strID, StringComparison.Ordinal))
				{
					return m_BGMDataNodeList[i].m_strBGMName;
				}
			}
			
			return string.Empty;
		}
	}
}
