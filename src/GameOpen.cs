/*
 * Startup behaviour that keeps its object across scene loads, attaches Steam and achievement
 * components, and quits when Steam fails to initialize. On Start it silences the main camera's
 * audio, activates every listed form object and shows the start warning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBRERIX.CW.UI;

public class GameOpen : MonoBehaviour {
    public static cPureConsole g_Console;
    public List<GameObject> m_cForm = new List<GameObject>();
    void Awake()
    {
		DontDestroyOnLoad(gameObject);

		gameObject.AddComponent<SteamManager>();
		AchievementManager cAchievementManager = gameObject.AddComponent<AchievementManager>();

		if(!SteamManager.Initialized)
		{
			Application.Quit();
			return;
		}
    }
    void Start()
    {
        Camera.main.GetComponent<AudioSource>().Stop();

		StartCoroutine(OpencForm());
		OBRERIX.CW.Game.UI.Get<UIStartMovie>().ShowWarning();
    }
    IEnumerator OpencForm()
    {
        for (int i = 0; i < m_cForm.Count; i++)
        {
            m_cForm[i].SetActive(true);
        }
        yield break;
    }
    void OnDestroy()
    {
    }
}
