/*
 * Holds one companion card as a serializable record: id, tier, health, image, three dice-slot
 * strings, a special ability with its name, icon and colour, several flags, and base description
 * and lore text. CompanionList keeps these in a list filled through ReadGoogleSheets.FillData and
 * finds them by CardId or Tier. Unity stores that list with the CompanionList asset because the
 * class is Serializable with public fields.
 */
using System;
using UnityEngine;

[Serializable]
public class CompanionCard 
{
    public int CardId;
    public string Name;
    public Sprite Image;
    public int Tier;
    public int HealthAmount;
    public string DiceSlot1;
    public string DiceSlot2;
    public string DiceSlot3;
    public string Special;
    public string SpecialName;
    /// <summary>
    /// An asset reference like Image, not text.
    /// </summary>
    public Sprite SpecialAbilityIcon;
    /// <summary>
    /// Stored as text rather than as a Unity Color.
    /// </summary>
    public string SpecialAbilityColor;
    public bool IncludesSpecial;
    public bool IncludesShield;
    public bool SpecialOnce;
    public bool SpecialImplemented;
    public bool IncludedInDemo;
    public string Description;
    public string LoreDescription;

    /// <summary>
    /// Each suffix below has five fields, Name, Special, SpecialName, Description and
    /// LoreDescription, mirroring the base text fields of the same names.
    /// </summary>
    public string Name_SC;
    public string Special_SC;
    public string SpecialName_SC;
    public string Description_SC;
    public string LoreDescription_SC;
    public string Name_TC;
    public string Special_TC;
    public string SpecialName_TC;
    public string Description_TC;
    public string LoreDescription_TC;
    public string Name_J;
    public string Special_J;
    public string SpecialName_J;
    public string Description_J;
    public string LoreDescription_J;
    public string Name_K;
    public string Special_K;
    public string SpecialName_K;
    public string Description_K;
    public string LoreDescription_K;

    public string Name_TR;
    public string Special_TR;
    public string SpecialName_TR;
    public string Description_TR;
    public string LoreDescription_TR;
    public string Name_G;
    public string Special_G;
    public string SpecialName_G;
    public string Description_G;
    public string LoreDescription_G;
    public string Name_S;
    public string Special_S;
    public string SpecialName_S;
    public string Description_S;
    public string LoreDescription_S;
    public string Name_F;
    public string Special_F;
    public string SpecialName_F;
    public string Description_F;
    public string LoreDescription_F;
    public string Name_P;
    public string Special_P;
    public string SpecialName_P;
    public string Description_P;
    public string LoreDescription_P;
    public string Name_R;
    public string Special_R;
    public string SpecialName_R;
    public string Description_R;
    public string LoreDescription_R;
    public string Name_PL;
    public string Special_PL;
    public string SpecialName_PL;
    public string Description_PL;
    public string LoreDescription_PL;
}
