/*
 * Tracks which trinkets the player has obtained, as a list of ids built from one saved 0/1 flag
 * per trinket. Start clears the list and refills it from 41 flags that map in order to ids 8001
 * through 8041. DropTrinket draws a random unique trinket of a tier that is not yet in the list,
 * sets its flag and adds its id, so the same unique trinket does not drop twice. TrinketManager
 * reads this list from the object named Board to shade entries the player has not unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrinketUnlockManager : MonoBehaviour
{
    /// <summary>
    /// Public and serialized, but Start clears it, so values set in the Inspector do not last into
    /// play. Each id enters at most once: Start reads each flag once, and DropTrinket only adds an
    /// id its filter has already found missing from the list.
    /// </summary>
    public List<int> unlockedTrinkets = new List<int>();

    /// <summary>
    /// Every block follows one pattern: a flag of exactly 1 adds its id, while 0, a missing key
    /// read as the default 0, or any other value leaves the trinket locked. Block order only sets
    /// the order of ids in the list, which the lookups here do not depend on.
    /// </summary>
    private void Start()
    {
        // Clearing first drops Inspector values and earlier ids, so after Start the list holds
        // exactly the ids whose saved flags are 1.
        unlockedTrinkets.Clear();
        // Every read goes through Save.instance, so Save must exist before this Start; if it is
        // null the first read throws and the list stays empty.
        if (Save.instance.PlayerPrefs.GetInt("didDropCreatureHead", 0) == 1)
        {
            // Each key and id pair here must match the one DropTrinket writes: if a key is renamed
            // on one side only, the flag is saved under a name Start never reads, and the trinket
            // counts as locked again after the next Start.
            unlockedTrinkets.Add(8001);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropCosmicPetal", 0) == 1)
        {
            unlockedTrinkets.Add(8002);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropPhoenixPlume", 0) == 1)
        {
            unlockedTrinkets.Add(8003);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropSwordKey", 0) == 1)
        {
            unlockedTrinkets.Add(8004);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropDivineBranch", 0) == 1)
        {
            unlockedTrinkets.Add(8005);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropStrawHat", 0) == 1)
        {
            unlockedTrinkets.Add(8006);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropBrokenTrident", 0) == 1)
        {
            unlockedTrinkets.Add(8007);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropCoffinSculpture", 0) == 1)
        {
            unlockedTrinkets.Add(8008);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropArcaneCandle", 0) == 1)
        {
            unlockedTrinkets.Add(8009);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropMonsterScales", 0) == 1)
        {
            // For example, if only didDropMonsterScales and didDropMoonstone are 1, the list after
            // Start is 8010 then 8016.
            unlockedTrinkets.Add(8010);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropMeteoriteShard", 0) == 1)
        {
            unlockedTrinkets.Add(8011);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropArtificialLeech", 0) == 1)
        {
            unlockedTrinkets.Add(8012);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropDeathInABottle", 0) == 1)
        {
            unlockedTrinkets.Add(8013);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropPickledRemains", 0) == 1)
        {
            unlockedTrinkets.Add(8014);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropBloodVial", 0) == 1)
        {
            unlockedTrinkets.Add(8015);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropMoonstone", 0) == 1)
        {
            unlockedTrinkets.Add(8016);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropNecronomicon", 0) == 1)
        {
            unlockedTrinkets.Add(8017);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropWitchBroom", 0) == 1)
        {
            unlockedTrinkets.Add(8018);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropCrackedMirror", 0) == 1)
        {
            unlockedTrinkets.Add(8019);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropDragonsTear", 0) == 1)
        {
            unlockedTrinkets.Add(8020);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropDemonSlayer", 0) == 1)
        {
            unlockedTrinkets.Add(8021);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropMusicBox", 0) == 1)
        {
            unlockedTrinkets.Add(8022);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropGramophone", 0) == 1)
        {
            unlockedTrinkets.Add(8023);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropSirensTongue", 0) == 1)
        {
            unlockedTrinkets.Add(8024);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropDramaMask", 0) == 1)
        {
            unlockedTrinkets.Add(8025);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropLoveInABottle", 0) == 1)
        {
            unlockedTrinkets.Add(8026);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropBraveHerosSoul", 0) == 1)
        {
            unlockedTrinkets.Add(8027);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropElfEarNecklace", 0) == 1)
        {
            unlockedTrinkets.Add(8028);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropExtremelyCuteCat", 0) == 1)
        {
            unlockedTrinkets.Add(8029);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropAristocraticHat", 0) == 1)
        {
            unlockedTrinkets.Add(8030);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropPaleWand", 0) == 1)
        {
            unlockedTrinkets.Add(8031);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropPuppet", 0) == 1)
        {
            unlockedTrinkets.Add(8032);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropWineBottle", 0) == 1)
        {
            unlockedTrinkets.Add(8033);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropOldKingsAshes", 0) == 1)
        {
            unlockedTrinkets.Add(8034);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropReallyBigSword", 0) == 1)
        {
            unlockedTrinkets.Add(8035);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropTraitorsPendant", 0) == 1)
        {
            unlockedTrinkets.Add(8036);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropGoldenHorseshoe", 0) == 1)
        {
            unlockedTrinkets.Add(8037);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropHolyGrail", 0) == 1)
        {
            unlockedTrinkets.Add(8038);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropOuroborosBracelet", 0) == 1)
        {
            unlockedTrinkets.Add(8039);
        }
        if (Save.instance.PlayerPrefs.GetInt("didDropChronoMedallion", 0) == 1)
        {
            unlockedTrinkets.Add(8040);
        }
        // Last of the 41 flags. A new unique trinket needs one block here and a matching block in
        // DropTrinket, with the same key and its own id.
        if (Save.instance.PlayerPrefs.GetInt("didDropTheCricket", 0) == 1)
        {
            unlockedTrinkets.Add(8041);
        }
    }

    /// <summary>
    /// Returns a random unique trinket of the given tier that is not in unlockedTrinkets, or null
    /// when none is left, so callers must handle null; non-unique trinkets are never returned. It
    /// reads TrinketManager.instance, so that manager must have run Awake first. Each successful
    /// call adds its id, so repeated calls on one tier use up its pool: with 3 eligible trinkets,
    /// the fourth call returns null.
    /// </summary>
    public Trinket DropTrinket(int tier)
    {
        // Get all the game object of the current tier where the player didnt discovered
        var eligibleTrinkets = TrinketManager.instance.trinketList
            .GetTrinketsByTier(tier)
            .Where(trinket => trinket.Unique && !unlockedTrinkets.Any(trinkets => trinkets == trinket.TrinketId))
            .ToList();
        // Random pick from the list
        if (eligibleTrinkets.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so with 4 eligible
            // trinkets the index is 0, 1, 2 or 3, each equally likely.
            Trinket chosenTrinket = eligibleTrinkets[Random.Range(0,eligibleTrinkets.Count)];
            // Save their ID to player pref. change to true if this id is match
            if (chosenTrinket.TrinketId == 8001)
            {
                // The value written is 1, the only value Start treats as unlocked.
                Save.instance.PlayerPrefs.SetInt("didDropCreatureHead", 1);
            }
            // These are separate if statements, not else-if, so all 41 comparisons run on every
            // drop; each tests a different id, so at most one flag is written.
            if (chosenTrinket.TrinketId == 8002)
            {
                Save.instance.PlayerPrefs.SetInt("didDropCosmicPetal", 1);
            }
            if (chosenTrinket.TrinketId == 8003)
            {
                Save.instance.PlayerPrefs.SetInt("didDropPhoenixPlume", 1);
            }
            if (chosenTrinket.TrinketId == 8004)
            {
                Save.instance.PlayerPrefs.SetInt("didDropSwordKey", 1);
            }
            if (chosenTrinket.TrinketId == 8005)
            {
                Save.instance.PlayerPrefs.SetInt("didDropDivineBranch", 1);
            }
            if (chosenTrinket.TrinketId == 8006)
            {
                Save.instance.PlayerPrefs.SetInt("didDropStrawHat", 1);
            }
            if (chosenTrinket.TrinketId == 8007)
            {
                Save.instance.PlayerPrefs.SetInt("didDropBrokenTrident", 1);
            }
            if (chosenTrinket.TrinketId == 8008)
            {
                Save.instance.PlayerPrefs.SetInt("didDropCoffinSculpture", 1);
            }
            if (chosenTrinket.TrinketId == 8009)
            {
                Save.instance.PlayerPrefs.SetInt("didDropArcaneCandle", 1);
            }
            if (chosenTrinket.TrinketId == 8010)
            {
                Save.instance.PlayerPrefs.SetInt("didDropMonsterScales", 1);
            }
            if (chosenTrinket.TrinketId == 8011)
            {
                Save.instance.PlayerPrefs.SetInt("didDropMeteoriteShard", 1);
            }
            if (chosenTrinket.TrinketId == 8012)
            {
                Save.instance.PlayerPrefs.SetInt("didDropArtificialLeech", 1);
            }
            if (chosenTrinket.TrinketId == 8013)
            {
                Save.instance.PlayerPrefs.SetInt("didDropDeathInABottle", 1);
            }
            if (chosenTrinket.TrinketId == 8014)
            {
                Save.instance.PlayerPrefs.SetInt("didDropPickledRemains", 1);
            }
            if (chosenTrinket.TrinketId == 8015)
            {
                Save.instance.PlayerPrefs.SetInt("didDropBloodVial", 1);
            }
            if (chosenTrinket.TrinketId == 8016)
            {
                Save.instance.PlayerPrefs.SetInt("didDropMoonstone", 1);
            }
            if (chosenTrinket.TrinketId == 8017)
            {
                Save.instance.PlayerPrefs.SetInt("didDropNecronomicon", 1);
            }
            if (chosenTrinket.TrinketId == 8018)
            {
                Save.instance.PlayerPrefs.SetInt("didDropWitchBroom", 1);
            }
            if (chosenTrinket.TrinketId == 8019)
            {
                Save.instance.PlayerPrefs.SetInt("didDropCrackedMirror", 1);
            }
            if (chosenTrinket.TrinketId == 8020)
            {
                // For example, a chosen id of 8020 matches only this block and writes 1 to
                // didDropDragonsTear, which Start later turns back into 8020.
                Save.instance.PlayerPrefs.SetInt("didDropDragonsTear", 1);
            }
            if (chosenTrinket.TrinketId == 8021)
            {
                Save.instance.PlayerPrefs.SetInt("didDropDemonSlayer", 1);
            }
            if (chosenTrinket.TrinketId == 8022)
            {
                Save.instance.PlayerPrefs.SetInt("didDropMusicBox", 1);
            }
            if (chosenTrinket.TrinketId == 8023)
            {
                Save.instance.PlayerPrefs.SetInt("didDropGramophone", 1);
            }
            if (chosenTrinket.TrinketId == 8024)
            {
                Save.instance.PlayerPrefs.SetInt("didDropSirensTongue", 1);
            }
            if (chosenTrinket.TrinketId == 8025)
            {
                Save.instance.PlayerPrefs.SetInt("didDropDramaMask", 1);
            }
            if (chosenTrinket.TrinketId == 8026)
            {
                Save.instance.PlayerPrefs.SetInt("didDropLoveInABottle", 1);
            }
            if (chosenTrinket.TrinketId == 8027)
            {
                Save.instance.PlayerPrefs.SetInt("didDropBraveHerosSoul", 1);
            }
            if (chosenTrinket.TrinketId == 8028)
            {
                Save.instance.PlayerPrefs.SetInt("didDropElfEarNecklace", 1);
            }
            if (chosenTrinket.TrinketId == 8029)
            {
                Save.instance.PlayerPrefs.SetInt("didDropExtremelyCuteCat", 1);
            }
            if (chosenTrinket.TrinketId == 8030)
            {
                Save.instance.PlayerPrefs.SetInt("didDropAristocraticHat", 1);
            }
            if (chosenTrinket.TrinketId == 8031)
            {
                Save.instance.PlayerPrefs.SetInt("didDropPaleWand", 1);
            }
            if (chosenTrinket.TrinketId == 8032)
            {
                Save.instance.PlayerPrefs.SetInt("didDropPuppet", 1);
            }
            if (chosenTrinket.TrinketId == 8033)
            {
                Save.instance.PlayerPrefs.SetInt("didDropWineBottle", 1);
            }
            if (chosenTrinket.TrinketId == 8034)
            {
                Save.instance.PlayerPrefs.SetInt("didDropOldKingsAshes", 1);
            }
            if (chosenTrinket.TrinketId == 8035)
            {
                Save.instance.PlayerPrefs.SetInt("didDropReallyBigSword", 1);
            }
            if (chosenTrinket.TrinketId == 8036)
            {
                Save.instance.PlayerPrefs.SetInt("didDropTraitorsPendant", 1);
            }
            if (chosenTrinket.TrinketId == 8037)
            {
                Save.instance.PlayerPrefs.SetInt("didDropGoldenHorseshoe", 1);
            }
            if (chosenTrinket.TrinketId == 8038)
            {
                Save.instance.PlayerPrefs.SetInt("didDropHolyGrail", 1);
            }
            if (chosenTrinket.TrinketId == 8039)
            {
                Save.instance.PlayerPrefs.SetInt("didDropOuroborosBracelet", 1);
            }
            if (chosenTrinket.TrinketId == 8040)
            {
                Save.instance.PlayerPrefs.SetInt("didDropChronoMedallion", 1);
            }
            if (chosenTrinket.TrinketId == 8041)
            {
                // An id outside 8001 to 8041 matches no block and writes no flag, so only the list
                // below records it.
                Save.instance.PlayerPrefs.SetInt("didDropTheCricket", 1);
            }
            // The id is also added to unlockedTrinkets for this session. Start refills the list
            // from these flags.
            unlockedTrinkets.Add(chosenTrinket.TrinketId);
            return chosenTrinket;
        }

        // Add fallback for safety
        return null;
        
    }
}
