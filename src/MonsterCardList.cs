/*
 * Asset holding MonsterCard rows, not MonsterCardSO assets, replaced in full by Sync with the data
 * ReadGoogleSheets.FillData passes back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "MonsterCardList", menuName = "MonsterCardList")]
public class MonsterCardList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<MonsterCard> monsters;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<MonsterCard>(sheetId, gId, (data) =>
        {
            monsters = data;
        });
    }

    public MonsterCard GetMonsterCardById(int cardId)
    {
        // Null for an unknown id; the earliest entry when ids repeat.
        return monsters.Where(monster => monster.CardId == cardId).FirstOrDefault();
    }

    public List<MonsterCard> GetMonsterCardsByTier(int tier)
    {
        // Returns a new list, empty when no monster has that tier.
        return monsters.Where(monster => monster.Tier == tier).ToList();
    }
}
