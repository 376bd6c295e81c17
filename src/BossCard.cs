/*
 * Holds one boss card as a serializable record: id, tier, image, three dice-slot strings, damage,
 * several flags, and base name, description and lore text. BossCardList keeps a list of these,
 * filled through ReadGoogleSheets.FillData, and looks them up by CardId or Tier. Because the class
 * is Serializable with public fields, Unity stores that list inside the BossCardList asset.
 */
using System;
using UnityEngine;

[Serializable]
public class BossCard
{
    public int CardId;
    public string Name;
    public int Tier;
    public Sprite Image;
    public string DiceSlot1;
    public string DiceSlot2;
    public string DiceSlot3;
    public int Damage;
    public bool IncludesSpecial;
    public bool IncludesShield;
    public int SlashVFX;
    public bool ImmuneToDoT;
    public bool ImmuneToPoisonAndShock;
    public bool IncludedInDemo;
    public string Description;
    public string LoreDescription;

    /// <summary>
    /// From here on the fields come in groups of three, Name, Description and LoreDescription, one
    /// group per suffix, each a variant of the matching base text field above.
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
