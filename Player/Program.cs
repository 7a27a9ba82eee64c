using UnityEngine;
using OBRERIX.CW;

/// <summary>
/// Does the Unity player's part and no more: makes the opening scene's objects, lets the engine
/// stand-in run their Awake and Start, and steps frames until Application.Quit.
/// </summary>
public static class Program
{
    public static int Main()
    {
        BootGame();
        new GameObject("GameOpen").AddComponent<GameOpen>();

        while (!Application.isQuitRequested)
        {
            Engine.Step();
        }
        return 0;
    }

    /// <summary>The opening scene's camera and Game object; Game.Awake loads the settings, bundles and tables.</summary>
    public static void BootGame()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();

        // The scene gives GameSetting its fonts; Awake runs when the object is activated.
        GameObject game = new GameObject("Game");
        game.SetActive(false);
        GameSetting setting = game.AddComponent<GameSetting>();
        setting.m_wt064Font = new GameObject("wt064").AddComponent<UIFont>();
        setting.m_wt021Font = new GameObject("wt021").AddComponent<UIFont>();
        setting.m_CnFont = new Font();
        setting.m_Tw064Font = new Font();
        setting.m_Tw021Font = new Font();
        game.AddComponent<Game>();
        game.SetActive(true);
    }
}
