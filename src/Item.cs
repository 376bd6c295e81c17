/*
 * Holds one item as a serializable record: id, inventory and card images, tier fields,
 * description, price, type, several flags and lore text, followed by the same three text fields
 * for each suffix. ItemList keeps these in a list filled through ReadGoogleSheets.FillData and
 * finds them by ItemId or Tier.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class Item
{
    public int ItemId;
    public string Name;
    public Sprite InventoryImage;
    public Sprite CardImage;
    /// <summary>
    /// ItemList.GetItemsByTier filters on this field, not on the lowercase tier below.
    /// </summary>
    public int Tier;
    /// <summary>
    /// The item's own tier and number, read after the pool is already taken by Tier.
    /// </summary>
    public int tier;
    public int itemNumber;
    public string Description;
    /// <summary>
    /// Price is text, so any arithmetic on it needs a parse first.
    /// </summary>
    public string Price;
    public string ItemType;
    public bool Special;
    public bool Unique;
    public bool Shield;
    public bool IncludedInDemo;
    public bool IncludedInBeta;
    public bool CanAcquireRandomly;
    public string LoreDescription;

    /// <summary>
    /// Name, Description and LoreDescription repeat once per suffix.
    /// </summary>
    public string Name_SC;
    public string Description_SC;
    public string LoreDescription_SC;
    public string Name_TC;
    public string Description_TC;
    public string LoreDescription_TC;
    public string Name_J;
    public string Description_J;
    public string LoreDescription_J;
    public string Name_K;
    public string Description_K;
    public string LoreDescription_K;

    public string Name_TR;
    public string Description_TR;
    public string LoreDescription_TR;
    public string Name_G;
    public string Description_G;
    public string LoreDescription_G;
    public string Name_S;
    public string Description_S;
    public string LoreDescription_S;
    public string Name_F;
    public string Description_F;
    public string LoreDescription_F;
    public string Name_P;
    public string Description_P;
    public string LoreDescription_P;
    public string Name_R;
    public string Description_R;
    public string LoreDescription_R;
    public string Name_PL;
    public string Description_PL;
    public string LoreDescription_PL;
}
