/*
 * Wraps Steamworks user stats for achievements and integer stats, with one instance kept across
 * scene loads. Each stats call first checks SteamManager.Initialized and does nothing when it is
 * false, except GetStat, which then returns 0. Writes are followed by StoreStats so the change is
 * sent to Steam. The static methods need no instance; the others are reached through Instance.
 */
using Steamworks;
using UnityEngine;


public class SteamAchievementManager : MonoBehaviour {

    private static SteamAchievementManager _instance;
    public static SteamAchievementManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        // The first instance moves to the scene root, which DontDestroyOnLoad needs, and persists.
        // Later copies destroy their own GameObject, so Instance keeps the first.
        if(_instance == null)
        {
            _instance = this;
            transform.SetParent(null); // so we can persist
            DontDestroyOnLoad(this.gameObject);
        } 
        else
        {
            Destroy(this.gameObject);
        }

        if (SteamManager.Initialized)
        {
        }
    }

    public void ClearAchievements()
    {
        // Passing true asks Steam to reset achievements as well as stats.
        SteamUserStats.ResetAllStats(true);
    }

    //achievement trigger
    public void Achieve(string AchString)
    {
        if(!SteamManager.Initialized)
        {
            return;
        }

        SteamUserStats.SetAchievement(AchString);
        SteamUserStats.StoreStats();
    }

    public void SingleAchievementTest()
    {
        if(!SteamManager.Initialized)
        {
            return;
        }
        SteamUserStats.SetAchievement("ach1");
        SteamUserStats.StoreStats();
    }
    public static void SetAchievement( string achievementId )
   {
        if (!SteamManager.Initialized)
        {
            return;
        }
        SteamUserStats.SetAchievement(achievementId);
        SteamUserStats.StoreStats();
   }

   public static void SetStat( string statId, int value )
   {
        if (!SteamManager.Initialized)
        {
            return;
        }
        SteamUserStats.SetStat(statId, value);
        SteamUserStats.StoreStats();
   }

   public static int GetStat( string statId )
   {
        if (!SteamManager.Initialized)
        {
            return 0;
        }
        int value = 0;
        SteamUserStats.GetStat( statId, out value );
        return value;
   }

    public void StatBasedAchievementTest()
    {
        int stat = 0;

        if (!SteamManager.Initialized)
        {
            return;
        }
        // Each call adds one to the stat and stores it. Starting from 0, the sixth call makes it
        // 6, which passes the check below.
        SteamUserStats.GetStat("statname", out stat);
        stat++;
        SteamUserStats.SetStat("statname", stat);
        SteamUserStats.StoreStats();
        Debug.Log(stat);

        if(stat > 5)
        {
            SteamUserStats.SetAchievement("ach2");
        }
    
    }
}
