/*
 * Asset holding the trinket list, replaced in full by Sync with the data ReadGoogleSheets.FillData
 * passes back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "TrinketList", menuName = "TrinketList")]
public class TrinketList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Trinket> trinkets;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Trinket>(sheetId, gId, (data) =>
        {
            trinkets = data;
        });
    }

    public Trinket GetTrinketById(int trinketId)
    {
        // Null when no trinket has the id; the first match on duplicates.
        return trinkets.Where(trinket => trinket.TrinketId == trinketId).FirstOrDefault();
    }

    public List<Trinket> GetTrinketsByTier(int tier)
    {
        // Returns a new list, empty when none match.
        return trinkets.Where(trinket => trinket.Tier == tier).ToList();
    }
}
