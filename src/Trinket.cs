/*
 * Holds one trinket as a serializable record: id, inventory image, tier, description, flags and
 * lore text, then Name, Description and LoreDescription again for each suffix. TrinketList keeps
 * these in a list filled through ReadGoogleSheets.FillData and finds them by TrinketId or Tier.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class Trinket
{
    /// <summary>
    /// GetTrinketById matches on this field, which is named TrinketId rather than CardId.
    /// </summary>
    public int TrinketId;
    public string Name;
    public Sprite InventoryImage;
    public int Tier;
    public string Description;
    public bool Special;
    public bool Unique;
    public bool Shield;
    public bool IncludedInDemo;
    public string LoreDescription;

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
