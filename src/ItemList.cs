/*
 * Asset holding the item list, replaced in full by Sync with the data ReadGoogleSheets.FillData
 * passes back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemList", menuName = "ItemList")]
public class ItemList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Item> items;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Item>(sheetId, gId, (data) =>
        {
            items = data;
        });
    }

    public Item GetItemById(int itemId)
    {
        // Null when no item has the id; the first match on duplicates.
        return items.Where(item => item.ItemId == itemId).FirstOrDefault();
    }

    public List<Item> GetItemsByTier(int tier)
    {
        return items.Where(item => item.Tier == tier).ToList();
    }
}
