/*
 * Declares two separate monster types. MonsterCard is a serializable row of id, tier, image,
 * dice-slot strings, damage, flags and text with per-suffix variants, and MonsterCardList stores
 * and queries it. MonsterCardSO is a standalone asset with an image, HP and two sprites. Nothing
 * here links the two types.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MonsterCard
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
    public bool ImmuneToDoT;
    public bool ImmuneToPoisonAndShock;
    public string Description;
    public string LoreDescription;

    public int SlashVFX;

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

/// <summary>
/// Made one asset at a time from the Create menu; it has no id or tier, so MonsterCardList cannot
/// look these up.
/// </summary>
[CreateAssetMenu(fileName = "New Monster Card", menuName = "MonsterCard", order = 0)]
public class MonsterCardSO : ScriptableObject
{
    public Sprite monsterImage;
    public int monsterHP;
    public Sprite exactRoll1;
    public Sprite exactRoll2;
}
