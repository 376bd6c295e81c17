/*
 * Asset holding the hero list; Sync swaps in the data ReadGoogleSheets.FillData passes back for
 * sheetId and gId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "HeroList", menuName = "HeroList")]
public class HeroList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<HeroCard> heroes;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<HeroCard>(sheetId, gId, (data) =>
        {
            heroes = data;
        });
    }

    public HeroCard GetHeroCardById(int cardId)
    {
        // Null when no hero has the id; the first match wins on duplicates.
        return heroes.Where(hero => hero.CardId == cardId).FirstOrDefault();
    }

    public List<HeroCard> GetHeroCardsByTier(int tier)
    {
        return heroes.Where(hero => hero.Tier == tier).ToList();
    }
}
