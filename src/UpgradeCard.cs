/*
 * One upgrade card row: id, name, two tier fields, special text, three dice-slot strings, image,
 * description and a flag.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradeCard
{
    public int CardId;
    public string Name;
    public int Tier;
    public int tier;
    public string Special;
    public string DiceSlot1;
    public string DiceSlot2;
    public string DiceSlot3;
    public Sprite Image;
    public string Description;
    public bool IncludedInDemo;
}
