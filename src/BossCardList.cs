/*
 * Asset holding the boss card list; Sync, which can also be run from the asset's context menu in
 * the Inspector, replaces the whole list with the data ReadGoogleSheets.FillData passes back for
 * sheetId and gId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "BossCardList", menuName = "BossCardList")]
public class BossCardList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<BossCard> bosses;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<BossCard>(sheetId, gId, (data) =>
        {
            bosses = data;
        });
    }

    public BossCard GetBossCardById(int cardId)
    {
        // Returns null when no boss has this id, and the first one in list order when ids repeat.
        return bosses.Where(boss => boss.CardId == cardId).FirstOrDefault();
    }

    public List<BossCard> GetBossCardsByTier(int tier)
    {
        return bosses.Where(boss => boss.Tier == tier).ToList();
    }
}
