/*
 * Asset holding the companion card list, replaced in full by Sync with the data
 * ReadGoogleSheets.FillData passes back for sheetId and gId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "CompanionList", menuName = "CompanionList")]
public class CompanionList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<CompanionCard> companions;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<CompanionCard>(sheetId, gId, (data) =>
        {
            companions = data;
        });
    }

    public CompanionCard GetCompanionCardById(int cardId)
    {
        // Gives null for an unknown id and the earliest match for a repeated one.
        return companions.Where(companion => companion.CardId == cardId).FirstOrDefault();
    }

    public List<CompanionCard> GetCompanionCardsByTier(int tier)
    {
        // Returns a new list, empty when no companion has that tier.
        return companions.Where(companion => companion.Tier == tier).ToList();
    }
}
