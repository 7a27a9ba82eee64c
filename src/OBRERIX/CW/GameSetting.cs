/*
 * Loads or creates the saved display settings, then applies resolution, window mode and font
 * choice. SetGameSetting, called from Game.Awake, deserializes GameSetting.Save with JsonFx when
 * the file exists. Otherwise it writes defaults to that file and sets both volume preferences to
 * 1.0. SetWordStyle reapplies only the font choice from the current m_strWordStyle.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using JsonFx.Json;

namespace OBRERIX.CW
{
	public class SettingDataNode
	{
		public bool m_bWindows;
		public int m_iRectIndex;

		public string m_strWordStyle;
	}

	public class GameSetting : MonoBehaviour
	{
		/// <summary>
		/// Set by the first SetGameSetting call and not replaced afterwards.
		/// </summary>
		public static GameSetting m_Instance;
		public UIFont m_wt064Font;
		public UIFont m_wt021Font;

		public Font m_CnFont;
		public Font m_Tw064Font;
		public Font m_Tw021Font;

		public SettingDataNode m_SettingDataNode = new SettingDataNode();

		public List<SetLabelWord> m_SetLabelWordList = new List<SetLabelWord>();

		void Awake()
		{
		}
		void Start()
		{
		}
		
		public void SetGameSetting()
		{
			if(m_Instance==null)
			{
				m_Instance = this;
			}
			
			string strPath = Application.dataPath+"/Config/GameSetting/GameSetting.Save";
			//前置檢查
			if (File.Exists(strPath))
			{
				using StreamReader strFile = new StreamReader(strPath);
				JsonReader reader = new JsonReader(strFile);
				SettingDataNode tempData = reader.Deserialize<SettingDataNode>();
				strFile.Close();
				
				// Copies field by field into the existing node, so references to m_SettingDataNode
				// stay valid.
				m_SettingDataNode.m_bWindows = tempData.m_bWindows;
				m_SettingDataNode.m_iRectIndex = tempData.m_iRectIndex;
				m_SettingDataNode.m_strWordStyle = tempData.m_strWordStyle;
			}
			else
			{
				// Defaults are windowed off, meaning fullscreen, and index 5, which selects
				// 1920x1080 in the tables below.
				m_SettingDataNode.m_bWindows = false;
				m_SettingDataNode.m_iRectIndex = 5;
				// Only SystemLanguage.Chinese gets "zh-cn"; every other system language gets
				// "zh-tw".
				if (Application.systemLanguage== SystemLanguage.Chinese)
				{
					m_SettingDataNode.m_strWordStyle = "zh-cn";
				}
				else
				{
					m_SettingDataNode.m_strWordStyle = "zh-tw";
				}

				string filePath = Application.dataPath + "/Config/GameSetting";
				if (!Directory.Exists(filePath))
				{
					Directory.CreateDirectory(filePath);
					Debug.LogWarning("建立資料夾 : " + filePath);
				}

				string strPath_Json = Application.dataPath+"/Config/GameSetting/GameSetting.Save";
				JsonWriter writer = new JsonWriter(strPath_Json);
				writer.Write(m_SettingDataNode);
				writer.TextWriter.Close();

				// Both volume preferences are reset only on this first run, when no settings file
				// existed.
				PlayerPrefs.SetFloat("music", 1.0f);
				PlayerPrefs.SetFloat("SoundEffect", 1.0f);
			}
			
			// m_iRectIndex is the shared index into both arrays and must be 0 to 5; a saved value
			// outside that range throws at SetResolution.
			int[] RectWidth = {	640		,
								854		,
								1280	,
								1366	,
								1600	,
								1920	};

			int[] RectHeight = {360	,
								480	,
								720	,
								768	,
								900	,
								1080 };
			
			// The last argument requests fullscreen whenever m_bWindows is false.
			Screen.SetResolution(RectWidth[m_SettingDataNode.m_iRectIndex], RectHeight[m_SettingDataNode.m_iRectIndex], !m_SettingDataNode.m_bWindows);
			
			// Exactly "zh-tw" uses the two Tw fonts; any other style puts m_CnFont on both
			// UIFonts.
			if(m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
			{
				m_wt064Font.dynamicFont = m_Tw064Font;
				m_wt021Font.dynamicFont = m_Tw021Font;
			}
			else
			{
				m_wt064Font.dynamicFont = m_CnFont;
				m_wt021Font.dynamicFont = m_CnFont;
			}
		}
		
		public void SetWordStyle()
		{
			if(m_SettingDataNode.m_strWordStyle.Equals("zh-tw"))
			{
				m_wt064Font.dynamicFont = m_Tw064Font;
				m_wt021Font.dynamicFont = m_Tw021Font;
			}
			else
			{
				m_wt064Font.dynamicFont = m_CnFont;
				m_wt021Font.dynamicFont = m_CnFont;
			}
		}
	}
}
