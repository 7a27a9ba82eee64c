/*
 * Reads the AudioSourceData table once, on first use of the singleton, into a list of per-clip
 * settings keyed by name. Each tab-separated row gives the name, then three integer flags.
 * Malformed rows are logged and skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
	public class AudioSourceDataNode
	{
		public string m_strAudioSourceName;
		public int m_iType;							//0:BGM / 1:Effect
		public int m_iLoop;							//0:Yes / 1:No
		public int m_i2DOr3D;						//0 : 2D / 1.3D
	}

	public class AudioSourceDataManager
	{
		private List<AudioSourceDataNode> m_AudioSourceDataNodeList;
		
		static private readonly AudioSourceDataManager instance = new AudioSourceDataManager();
		static public AudioSourceDataManager Singleton
		{ get { return instance; } }

		public AudioSourceDataManager()
		{
			m_AudioSourceDataNodeList = new List<AudioSourceDataNode>();

			LoadFile("AudioSourceData");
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
					AudioSourceDataNode cNode = new AudioSourceDataNode();
					// Column 0 is kept verbatim. The last column is an integer, and int.Parse
					// accepts it with a trailing '\r'.
					cNode.m_strAudioSourceName = everyData[0];
					cNode.m_iType = int.Parse (everyData[1]);
					cNode.m_iLoop = int.Parse (everyData[2]);
					cNode.m_i2DOr3D = int.Parse (everyData[3]);

					m_AudioSourceDataNodeList.Add(cNode);
				}
				catch (Exception e)
				{
					Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + str);
				}
			}
		}

		/// <summary>
		/// Linear scan with a case-sensitive ordinal comparison. Among duplicates the first row
		/// with the name wins, and an unknown name returns null.
		/// </summary>
		public AudioSourceDataNode GetAudioSourceDataNode(string strID)
		{
			for(int i = 0; i < m_AudioSourceDataNodeList.Count; i++)
			{
				if (m_AudioSourceDataNodeList[i].m_strAudioSourceName.Equals(strID, StringComparison.Ordinal))
				{
					return m_AudioSourceDataNodeList[i];
				}
			}
			
			return null;
		}
	}
}
