// Stand-in for the Steamworks.NET package and the project's SteamManager helper; not the package itself.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public enum EActivateGameOverlayToWebPageMode
    {
        k_EActivateGameOverlayToWebPageMode_Default,
    }

    /// <summary>
    /// Achievements and stats kept in memory for the session; each achievement set is logged.
    /// </summary>
    public static class SteamUserStats
    {
        internal static readonly HashSet<string> achievements = new HashSet<string>();
        internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        public static void SetAchievement(string name)
        {
            achievements.Add(name);
            Debug.Log("Achievement set: " + name);
        }

        public static void StoreStats()
        {
        }

        public static void SetStat(string name, int data)
        {
            stats[name] = data;
        }

        public static void GetStat(string name, out int data)
        {
            stats.TryGetValue(name, out data);
        }

        public static void ResetAllStats(bool achievementsToo)
        {
            stats.Clear();
            if (achievementsToo)
            {
                achievements.Clear();
            }
        }
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string url, EActivateGameOverlayToWebPageMode mode = default)
        {
            Debug.Log("Overlay opens web page: " + url);
        }
    }
}

/// <summary>
/// The project's helper that starts the client: initialized once its object has woken.
/// </summary>
public class SteamManager : MonoBehaviour
{
    public static SteamManager s_instance { get; private set; }

    public static bool Initialized { get; private set; }

    void Awake()
    {
        s_instance = this;
        Initialized = true;
    }

    /// <summary>Language index of the client's language (0 = English).</summary>
    public int GetLanguageIndex()
    {
        return 0;
    }
}
