/*
 * Asset holding upgrade cards, replaced in full by Sync and searched by CardId or Tier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeCardList", menuName = "UpgradeCardList")]
public class UpgradeCardList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<UpgradeCard> upgradeCards;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<UpgradeCard>(sheetId, gId, (data) =>
        {
            upgradeCards = data;
        });
    }

    public UpgradeCard GetUpgradeCardById(int cardId)
    {
        // Null for an unknown id; the first match on duplicates.
        return upgradeCards.Where(upgradeCard => upgradeCard.CardId == cardId).FirstOrDefault();
    }

    public List<UpgradeCard> GetUpgradeCardsByTier(int tier)
    {
        // Filters on Tier, not the lowercase tier, and returns a new list, empty if none match.
        return upgradeCards.Where(upgradeCard => upgradeCard.Tier == tier).ToList();
    }
}
