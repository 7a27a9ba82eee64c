// Stand-in for the Steamworks.NET glue the game uses (SteamManager, AchievementManager, Achievement).
// Steam is not running here: SteamManager.Initialized is always false and no achievement unlocks.
// This is the game's licence check; nothing sets Initialized.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    /// <summary>Whether the Steam client API started: never, as there is no Steam client here.</summary>
    public static bool Initialized { get { return false; } }

    private void Awake()
    {
        Debug.LogWarning("[Steamworks] Steam is not running; SteamAPI is not initialized.");
    }
}

/// <summary>The achievements the code names, by their number.</summary>
public enum Achievement
{
    A24 = 24,
    A25 = 25,
    A26 = 26,
}

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void UnlockAchievement(int index)
    {
        Debug.Log("[Steamworks] Steam is not running; achievement " + index + " is not unlocked.");
    }

    public void UnlockAchievement(Achievement achievement)
    {
        UnlockAchievement((int)achievement);
    }
}
