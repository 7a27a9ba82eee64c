/*
 * Central MonoBehaviour that, on its first Awake, applies display settings, loads the game's asset
 * bundles from the Package folder into static fields, and then forces every data manager to load
 * its table. Managers are reached through static properties that forward to each type's Singleton.
 * Reading one runs that type's static initializer, whose constructor reads its table through
 * ExtractTextFile. Because ExtractTextFile reads g_TextFiles, the text bundle must be loaded
 * before any manager is first touched, or that manager ends up empty. ReLoadData lets a subset of
 * managers read their tables again later.
 */
using System.Reflection;
using System;
using UnityEngine;

using OBRERIX.CW.UI;

namespace OBRERIX.CW
{
    public class Game : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Game to wake; later instances see it non-null and skip all setup.
        /// </summary>
        public static Game instance;
		public static bool m_bUseBundleTest = false;
		public static AssetBundle g_BgnBundle;
		public static AssetBundle g_CharacterVoideBundle;
		public static AssetBundle g_AudioBundle;
		public static AssetBundle g_TextFiles;
		public static AssetBundle g_EffectsBundle;
		public static AssetBundle g_GameTextureBundle;
		public static AssetBundle g_CharacterBundle;
		public static AssetBundle g_AudioUIBundle;
		public static AssetBundle g_AudioEffectBundle;
		public static bool Instantiated { get; private set; }
		/// <summary>
		/// Set in Awake and used to attach cPureConsole; it refers to the first Game's object.
		/// </summary>
		public static GameObject GameObject { get; private set; }
		public static cPureConsole g_Console;

		#region * Managers

        /// <summary>
        /// Each getter returns the type's Singleton. MaterializateManager finds these properties by
        /// reflection, so a new manager only needs a property here whose type name ends in
        /// "Manager".
        /// </summary>
        public static UIManager UI
        {
            get
            {
                return UIManager.Singleton;
            }
        }
        public static StringDataManager StringData
        {
            get
            {
                return StringDataManager.Singleton;
            }
        }
        public static MapDataManager MapData
        {
            get
            {
                return MapDataManager.Singleton;
            }
        }
        public static MainDataManager MainData
        {
            get
            {
                return MainDataManager.Singleton;
            }
        }
        public static FeelingDataManager FeelingData
        {
            get
            {
                return FeelingDataManager.Singleton;
            }
        }
        public static QuestionDataManager QuestionData
        {
            get
            {
                return QuestionDataManager.Singleton;
            }
        }
        public static TalkDataManager TalkData
        {
            get
            {
                return TalkDataManager.Singleton;
            }
        }
        public static RoutineExpManager RoutineExp
        {
            get
            {
                return RoutineExpManager.Singleton;
            }
        }
        public static KofuDataManager KofuData
        {
            get
            {
                return KofuDataManager.Singleton;
            }
        }
        public static KofuAddDataManager KofuAddData
        {
            get
            {
                return KofuAddDataManager.Singleton;
            }
        }
        public static MemoryGameDataManager MemoryGameData
        {
            get
            {
                return MemoryGameDataManager.Singleton;
            }
        }
        public static NpcDataManager NpcData
        {
            get
            {
                return NpcDataManager.Singleton;
            }
        }
        public static StoreDataManager StoreData
        {
            get
            {
                return StoreDataManager.Singleton;
            }
        }
        public static ItemDataManager ItemData
        {
            get
            {
                return ItemDataManager.Singleton;
            }
        }
        public static AudioSourceDataManager AudioSourceData
        {
            get
            {
                return AudioSourceDataManager.Singleton;
            }
        }
        public static ReadingDataManager ReadingData
        {
            get
            {
                return ReadingDataManager.Singleton;
            }
        }
        public static TalentDataManager TalentData
        {
            get
            {
                return TalentDataManager.Singleton;
            }
        }
        public static RewardDataManager RewardData
        {
            get
            {
                return RewardDataManager.Singleton;
            }
        }
        public static BattleDataManager BattleData
        {
            get
            {
                return BattleDataManager.Singleton;
            }
        }
        public static UserDataManager UserData
        {
            get
            {
                return UserDataManager.Singleton;
            }
        }
        public static ParameterDataManager ParameterData
        {
            get
            {
                return ParameterDataManager.Singleton;
            }
        }
        public static BattleMissionDataManager BattleMissionData
        {
            get
            {
                return BattleMissionDataManager.Singleton;
            }
        }
        public static EffectDataManager EffectData
        {
            get
            {
                return EffectDataManager.Singleton;
            }
        }
        public static AdventureDataManager AdventureData
        {
            get
            {
                return AdventureDataManager.Singleton;
            }
        }
        public static EndDataManager EndData
        {
            get
            {
                return EndDataManager.Singleton;
            }
        }
        public static EndWordDataManager EndWordData
        {
            get
            {
                return EndWordDataManager.Singleton;
            }
        }
        public static KofuAttachDataManager KofuAttachData
        {
            get
            {
                return KofuAttachDataManager.Singleton;
            }
        }
        public static CartoonBalloonsDataManager CartoonBalloonsData
        {
            get
            {
                return CartoonBalloonsDataManager.Singleton;
            }
        }
        public static TeachingDataManager TeachingData
        {
            get
            {
                return TeachingDataManager.Singleton;
            }
        }
        #endregion
        #region Initial

		void Awake()
		{
			if(instance == null)
				instance = this;
			else
				return;
			// Keeps this first instance and its console component alive across scene loads.
			DontDestroyOnLoad(gameObject);
			
			//save gameovject to validate "this" reference
			GameObject = gameObject;
			
			//設定遊戲解晰度
			GetComponent<GameSetting>().SetGameSetting();
			
			// Each bundle loads only while its static field is null, so the static references
			// persist and are not loaded twice. A failed load leaves null; for g_TextFiles, that
			// makes every ExtractTextFile call return null.
			if(g_BgnBundle==null)
			{
				g_BgnBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/bgm");
			}
			if(g_CharacterVoideBundle==null)
			{
				g_CharacterVoideBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/charactervoide");
			}
			if(g_AudioBundle==null)
			{
				g_AudioBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/audio");
			}
			if(g_TextFiles==null)
			{
				g_TextFiles = AssetBundle.LoadFromFile (Application.dataPath + "/Package/textfiles");
			}
			if(g_CharacterBundle==null)
			{
				g_CharacterBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/character");
			}
			if(g_GameTextureBundle==null)
			{
				g_GameTextureBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/gametexture");
			}
			if(g_EffectsBundle==null)
			{
				g_EffectsBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/effect");
			}
			if(g_AudioUIBundle==null)
			{
				g_AudioUIBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/audioui");
			}
			if(g_AudioEffectBundle==null)
			{
				g_AudioEffectBundle = AssetBundle.LoadFromFile (Application.dataPath + "/Package/audioeffect");
			}
			
			if(g_Console == null)
			{
				// Adds the console once, to the persistent object.
				g_Console = GameObject.AddComponent<cPureConsole>();
			}
			// Runs last, after g_TextFiles is loaded, so every manager constructed here can read
			// its table.
			MaterializateManager();
		}

		void Start()
		{
		}
		
		/// <summary>
		/// Reads each public static property of Game whose type name ends in "Manager" and discards
		/// the value; the read alone runs the manager's static initializer and thus its file load.
		/// GetValue ignores the target for static properties. A failing constructor surfaces as an
		/// exception wrapping a TypeInitializationException, which is logged here, and that type
		/// then throws on every later access.
		/// </summary>
		public void MaterializateManager()
		{
			PropertyInfo[] RPInfoArray;
			RPInfoArray = typeof(Game).GetProperties(BindingFlags.Static | BindingFlags.Public);
			for (int i = 0; i < RPInfoArray.Length; ++i)
			{
				// Filters out GameObject, Instantiated and every other non-manager property.
				// UIManager also matches, so it is created here too.
				if (RPInfoArray[i].PropertyType.Name.EndsWith("Manager") == false)
					continue;

				try
				{
					var temp = RPInfoArray[i].GetValue(this, null);
				}
				catch(Exception e)
                {
					Debug.LogError(e.ToString());
                    Debug.LogWarning("Can not instantiate " + RPInfoArray[i].PropertyType + " !!");
                }
			}
		}

        #endregion
        /// <summary>
        /// Reloads only these ten managers, for example after the language changes. All other
        /// managers keep the data they loaded at startup.
        /// </summary>
        public static void ReLoadData()
        {
			StringData.ReLoadData();
			EndWordData.ReLoadData();
			ItemData.ReLoadData();
			KofuData.ReLoadData();
			KofuAttachData.ReLoadData();
			MemoryGameData.ReLoadData();
			NpcData.ReLoadData();
			TalentData.ReLoadData();
			TalkData.ReLoadData();
			TeachingData.ReLoadData();
		}

        /// <summary>
        /// Returns the named TextAsset from g_TextFiles split on '\n' only. Lines from CRLF files
        /// keep a trailing '\r', and a final newline yields an empty last entry. Example:
        /// "1\t2\r\n3\r\n" gives ["1\t2\r", "3\r", ""]. It logs and returns null when the bundle is
        /// not loaded, lacks the asset, or the asset is not text.
        /// </summary>
        public static string[] ExtractTextFile(string fileName)
        {
            TextAsset data = null;
			if(g_TextFiles==null)
			{
				Debug.LogWarning("包檔讀取失敗 !! ( "+fileName+" ) 未包檔");
				return null;
			}
			// Checked first, so a missing asset logs its own warning instead of the generic error
			// below.
			if(!g_TextFiles.Contains(fileName))
			{
				Debug.LogWarning("包檔讀取失敗 !! ( "+fileName+" ) 不存在");
				return null;
			}
            data = g_TextFiles.LoadAsset(fileName) as TextAsset;
			// Unity's Object truth test is false for null, which covers an asset that the as cast
			// could not turn into a TextAsset.
			if (data)
            {
                return data.text.Split('\n');
            }
            else
			{
                Debug.LogError("包檔讀取失敗 !! ( "+fileName+" )");
				return null;
			}
		}
    }
}
