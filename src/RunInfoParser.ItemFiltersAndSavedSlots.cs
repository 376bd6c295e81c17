/*
 * Restores a resumed run's board state from the saved game and holds the item-pool filter
 * predicates used to pick eligible items. Each filter combines inclusion flags, a fixed pair of
 * excluded item ids and the unique items already owned on the BoardManager component of the same
 * GameObject. The hero and companion sync methods copy the saved names, states and text visibility
 * onto each dice slot of the card, then re-check grouped "Double"/"Triple" slots.
 * PlaceSavedDiceOnHold rebuilds the held dice from saved prefixed strings, waits, and then flags
 * them as used and seated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class RunInfoParser : MonoBehaviour
{
    /// <summary>
    /// Slot and stack lists start out empty rather than null, so code that reads them before they
    /// are filled sees zero entries.
    /// </summary>
    public List<Transform> selectionSlots = new List<Transform>();
    public List<Transform> monsterCardSlots = new List<Transform>();
    public List<GameObject> currentStack = new List<GameObject>();

    #region Item Pool

    #region Raw Pools

    /// <summary>
    /// Item filter predicates: each one returns true only when the item passes every listed check.
    /// All of them reject items whose ids are already in BoardManager.ownedUniqueItemsIds, so an
    /// owned unique item is never offered twice. Each one calls GetComponent&lt;BoardManager&gt;()
    /// on every evaluation, so a BoardManager must be on this GameObject.
    /// </summary>
    private bool Item_Filter_Item_Demo_WithoutExcluded(Item item) =>
        item.IncludedInDemo
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Accepts items flagged IncludedInDemo that are not already owned; ids 7068 and 7110 are not
    /// rejected here.
    /// </summary>
    private bool Item_Filter_Item_Demo(Item item) =>
        item.IncludedInDemo
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Accepts items flagged IncludedInBeta, other than ids 7068 and 7110, that are not already
    /// owned.
    /// </summary>
    private bool Item_Filter_Item_Beta_WithoutExcluded(Item item) =>
        item.IncludedInBeta
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    private bool Item_Filter_Item_Beta(Item item) =>
        item.IncludedInBeta
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Accepts any item except ids 7068 and 7110 whose id is not already owned.
    /// </summary>
    private bool Item_Filter_Item_All_WithoutExcluded(Item item) =>
        item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Accepts any item that is not already owned; this is the widest raw pool.
    /// </summary>
    private bool Item_Filter_Item_All(Item item) =>
        !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    #endregion

    #region With Shield

    /// <summary>
    /// Checks demo inclusion, the two excluded ids and ownership; the Shield flag is not read by
    /// this predicate.
    /// </summary>
    private bool Item_Filter_Item_Demo_WithoutExcluded_WithShield(Item item) =>
        item.IncludedInDemo
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId);

    /// <summary>
    /// Checks demo inclusion and ownership only; the Shield flag is not read.
    /// </summary>
    private bool Item_Filter_Item_Demo_WithShield(Item item) =>
        item.IncludedInDemo
        && !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId);

    /// <summary>
    /// Checks beta inclusion, the two excluded ids and ownership; the Shield flag is not read.
    /// </summary>
    private bool Item_Filter_Item_Beta_WithoutExcluded_WithShield(Item item) =>
        item.IncludedInBeta
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId);

    /// <summary>
    /// Checks beta inclusion and ownership only; the Shield flag is not read.
    /// </summary>
    private bool Item_Filter_Item_Beta_WithShield(Item item) =>
        item.IncludedInBeta
        && !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId);

    /// <summary>
    /// Checks only the two excluded ids and ownership.
    /// </summary>
    private bool Item_Filter_Item_All_WithoutExcluded_WithShield(Item item) =>
        item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId);

    /// <summary>
    /// Checks ownership alone, so every item not yet owned passes.
    /// </summary>
    private bool Item_Filter_Item_All_WithShield(Item item) =>
        !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId);

    #endregion

    #region Without Shield

    /// <summary>
    /// Adds !item.Shield, so shield items are dropped along with ids 7068 and 7110, non-demo items
    /// and owned items.
    /// </summary>
    private bool Item_Filter_Item_Demo_WithoutExcluded_WithoutShield(Item item) =>
        item.IncludedInDemo
        && !item.Shield
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Demo items without the Shield flag that are not owned; ids 7068 and 7110 may pass.
    /// </summary>
    private bool Item_Filter_Item_Demo_WithoutShield(Item item) =>
        item.IncludedInDemo
        && !item.Shield
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Beta items without the Shield flag, excluding ids 7068 and 7110 and owned items.
    /// </summary>
    private bool Item_Filter_Item_Beta_WithoutExcluded_WithoutShield(Item item) =>
        item.IncludedInBeta
        && !item.Shield
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Beta items without the Shield flag that are not owned.
    /// </summary>
    private bool Item_Filter_Item_Beta_WithoutShield(Item item) =>
        item.IncludedInBeta
        && !item.Shield
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Any item without the Shield flag, excluding ids 7068 and 7110 and owned items.
    /// </summary>
    private bool Item_Filter_Item_All_WithoutExcluded_WithoutShield(Item item) =>
        !item.Shield
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Any item without the Shield flag that is not owned.
    /// </summary>
    private bool Item_Filter_Item_All_WithoutShield(Item item) =>
        !item.Shield
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    #endregion

    #region Without Shield, Without Vouchers

    /// <summary>
    /// Tests demo inclusion, !Shield, the two excluded ids and ownership; no other item property is
    /// read.
    /// </summary>
    private bool Item_Filter_Item_Demo_WithoutExcluded_WithoutShield_WithoutVouchers(
        Item item
    ) =>
        item.IncludedInDemo
        && !item.Shield
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Tests demo inclusion, !Shield and ownership.
    /// </summary>
    private bool Item_Filter_Item_Demo_WithoutShield_WithoutVouchers(
        Item item
    ) =>
        item.IncludedInDemo
        && !item.Shield
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Tests beta inclusion, !Shield, the two excluded ids and ownership.
    /// </summary>
    private bool Item_Filter_Item_Beta_WithoutExcluded_WithoutShield_WithoutVouchers(
        Item item
    ) =>
        item.IncludedInBeta
        && !item.Shield
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Tests beta inclusion, !Shield and ownership.
    /// </summary>
    private bool Item_Filter_Item_Beta_WithoutShield_WithoutVouchers(
        Item item
    ) =>
        item.IncludedInBeta
        && !item.Shield
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Tests !Shield, the two excluded ids and ownership, with no demo or beta restriction.
    /// </summary>
    private bool Item_Filter_Item_All_WithoutExcluded_WithoutShield_WithoutVouchers(
        Item item
    ) =>
        !item.Shield
        && item.ItemId != 7068
        && item.ItemId != 7110
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    /// <summary>
    /// Tests !Shield and ownership only.
    /// </summary>
    private bool Item_Filter_Item_All_WithoutShield_WithoutVouchers(
        Item item
    ) =>
        !item.Shield
        && !GetComponent<BoardManager>()
             .ownedUniqueItemsIds
             .Contains(item.ItemId);

    #endregion

    #endregion

    #region Sync Dice Slots on Resume Run

    /// <summary>
    /// Applies saved dice-slot data to the hero card, using one index i across
    /// diceSlotsWithSiblings and each saved list. Every saved list must hold at least as many
    /// entries as diceSlotsWithSiblings, or the indexing throws part-way and leaves earlier slots
    /// restored and later ones untouched.
    /// </summary>
    public void SyncSavedHeroDiceSlots()
    {
        // The hero card is taken as the first child of heroCardSlot, so a card must already be
        // placed there before this runs.
        Transform heroCard = GetComponent<BoardManager>().heroCardSlot.GetChild(0);

        for (
            int i = 0;
            i < heroCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Count;
            i++
        )
        {
            // Sync the Dice Slot Name
            heroCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].name =
                Save
                    .instance
                    .Game
                    .GetHeroDiceSlots(new List<string>())[i];

            // Sync the Dice Slot Condition Met
            heroCard
                .GetComponent<HeroCardInfo>()
                .diceSlotsWithSiblings[i]
                .GetComponent<DiceSlot>()
                .isConditionMet = Save
                .instance
                .Game
                .GetHeroDiceSlotStates(new List<bool>())[i];

            // Called after the saved name and condition flag have been written, so the slot it
            // receives already carries the saved values.
            heroCard
                .GetComponent<HeroCardInfo>()
                .ParseDiceSlotInfo(
                    heroCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i]
                );

            // Also don't forget to update the .diceSlotStates List
            heroCard.GetComponent<HeroCardInfo>().diceSlotStates[i] = Save
                .instance
                .Game
                .GetHeroDiceSlotStates(new List<bool>())[i];

            // Sync the Dice Text Active status
            heroCard
                .GetComponent<HeroCardInfo>()
                .diceSlotsWithSiblings[i]
                .transform.GetChild(0)
                .gameObject.SetActive(
                    Save.instance.Game.GetHeroDiceSlotTexts(new List<bool>())[i]
                );

            // Sync the Sprite

            if (
                heroCard
                    .GetComponent<HeroCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<DiceSlot>()
                    .isConditionMet
            )
            {
                // Only slots whose condition is met get their sprite swapped; unmet slots keep
                // whatever sprite they already had.
                heroCard
                    .GetComponent<HeroCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<Image>()
                    .sprite = heroCard
                    .GetComponent<HeroCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<DiceSlot>()
                    .conditionMetSprite;
                // Turning off the collider stops a fulfilled slot from taking another die.
                heroCard
                    .GetComponent<HeroCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<BoxCollider2D>()
                    .enabled = false;
            }
        }

        #region Parse to see if any siblings are all fulfilled 

        // Group check: a slot named "Double" or "Triple" holds its member slots under its second
        // child. When every member is met, the group slot itself is marked met, because members do
        // not set it as they are restored.
        if (
            heroCard
                .GetComponent<HeroCardInfo>()
                .diceSlots.Any(slot => slot.name == "Double" || slot.name == "Triple")
        )
        {
            // Collects the group's member slots; despite its name this list holds the members, not
            // their parent.
            List<GameObject> parent = new List<GameObject>();

            // Only the first "Double" or "Triple" slot in diceSlots is examined, so a second group
            // on the same card is not checked here.
            var sibbling = heroCard
                .GetComponent<HeroCardInfo>()
                .diceSlots.Where(slot => slot.name == "Double" || slot.name == "Triple")
                .FirstOrDefault();

            // GetChild(1) is the container of member slots; the "Connector" child is skipped
            // because it is not a slot.
            foreach (Transform child in sibbling.transform.GetChild(1))
            {
                if (child.name != "Connector")
                {
                    parent.Add(child.gameObject);
                }
            }

            // Example: a "Triple" whose container holds three members plus a Connector collects
            // three members; only if all three are met does the group become met.
            if (parent.All(slot => slot.GetComponent<DiceSlot>().isConditionMet))
            {
                // parent[0].transform.parent is the container (GetChild(1)) and its parent is the
                // group slot, so this sets isConditionMet on the "Double"/"Triple" slot itself.
                parent[0]
                    .transform.parent.parent.GetComponent<DiceSlot>()
                    .isConditionMet = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Companion counterpart of SyncSavedHeroDiceSlots, following the same steps and order with
    /// CompanionCardInfo and the companion saved lists. Each saved list must be at least as long as
    /// diceSlotsWithSiblings.
    /// </summary>
    public void SyncSavedCompanionDiceSlots()
    {
        // The companion card is the first child of companionCardSlot and must be present before
        // the call.
        Transform companionCard = GetComponent<BoardManager>().companionCardSlot.GetChild(0);

        for (
            int i = 0;
            i < companionCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings.Count;
            i++
        )
        {
            // Sync the Dice Slot Name
            companionCard
                .GetComponent<CompanionCardInfo>()
                .diceSlotsWithSiblings[i]
                .name = Save
                .instance
                .Game
                .GetCompanionDiceSlots(new List<string>())[i];

            // Sync the Dice Slot Condition Met
            companionCard
                .GetComponent<CompanionCardInfo>()
                .diceSlotsWithSiblings[i]
                .GetComponent<DiceSlot>()
                .isConditionMet = Save
                .instance
                .Game
                .GetCompanionDiceSlotStates(new List<bool>())[i];

            // Runs after the name and condition are restored, as on the hero card.
            companionCard
                .GetComponent<CompanionCardInfo>()
                .ParseDiceSlotInfo(
                    companionCard
                        .GetComponent<CompanionCardInfo>()
                        .diceSlotsWithSiblings[i]
                );

            // Also don't forget to update the .diceSlotStates List
            companionCard
                .GetComponent<CompanionCardInfo>()
                .diceSlotStates[i] = Save
                .instance
                .Game
                .GetCompanionDiceSlotStates(new List<bool>())[i];

            // Sync the Dice Text Active status
            companionCard
                .GetComponent<CompanionCardInfo>()
                .diceSlotsWithSiblings[i]
                .transform.GetChild(0)
                .gameObject.SetActive(
                    Save.instance.Game.GetCompanionDiceSlotTexts(new List<bool>())[i]
                );

            // Sync the Sprite
            if (
                companionCard
                    .GetComponent<CompanionCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<DiceSlot>()
                    .isConditionMet
            )
            {
                // A met slot shows its conditionMetSprite; unmet slots are left as they are.
                companionCard
                    .GetComponent<CompanionCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<Image>()
                    .sprite = companionCard
                    .GetComponent<CompanionCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<DiceSlot>()
                    .conditionMetSprite;
                // A disabled collider keeps a fulfilled slot from accepting more dice.
                companionCard
                    .GetComponent<CompanionCardInfo>()
                    .diceSlotsWithSiblings[i]
                    .GetComponent<BoxCollider2D>()
                    .enabled = false;
            }
        }

        #region Parse to see if any siblings are all fulfilled 

        // Same group check as the hero card: the first "Double" or "Triple" slot becomes met when
        // all of its non-Connector members are met.
        if (
            companionCard
                .GetComponent<CompanionCardInfo>()
                .diceSlots.Any(slot => slot.name == "Double" || slot.name == "Triple")
        )
        {
            // Holds the group's member slots.
            List<GameObject> parent = new List<GameObject>();

            // Only the first matching group slot is considered.
            var sibbling = companionCard
                .GetComponent<CompanionCardInfo>()
                .diceSlots.Where(slot => slot.name == "Double" || slot.name == "Triple")
                .FirstOrDefault();

            // Members sit under the group's second child; the "Connector" child is left out.
            foreach (Transform child in sibbling.transform.GetChild(1))
            {
                if (child.name != "Connector")
                {
                    parent.Add(child.gameObject);
                }
            }

            // All members must be met before the group slot is marked.
            if (parent.All(slot => slot.GetComponent<DiceSlot>().isConditionMet))
            {
                // Climbs from a member through its container to the group slot and marks that slot
                // met.
                parent[0]
                    .transform.parent.parent.GetComponent<DiceSlot>()
                    .isConditionMet = true;
            }
        }

        #endregion
    }

    #endregion

    #region Place Dice On Hold

    /// <summary>
    /// Coroutine that rebuilds the dice on hold: entry i of the saved list becomes a die under
    /// child i of diceHolder. The holder must therefore have at least as many children as there are
    /// saved entries. Entries matching no known prefix are skipped and leave that holder child
    /// empty.
    /// </summary>
    private IEnumerator PlaceSavedDiceOnHold()
    {
        // Each entry is a prefix followed by one digit; the digit is a 1-based index into the
        // matching prefab array on BoardManager.
        for (int i = 0; i < Save.instance.Game.GetDiceOnHold(new List<string>()).Count; i++)
        {
            // Example: "Dice3" starts with "Dice", Substring(4, 1) gives "3", and diceFaces[2] is
            // spawned. Only one character is read, so the index can run from 1 to 9.
            if (Save.instance.Game.GetDiceOnHold(new List<string>())[i].StartsWith("Dice"))
            {
                // Parse Inex
                int index = int.Parse(
                    Save.instance.Game.GetDiceOnHold(new List<string>())[i].Substring(4, 1)
                );

                // Instantiate Appropiate Dice Face
                GameObject spawnedSkull = Instantiate(
                    GetComponent<BoardManager>().diceFaces[index - 1],
                    GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                );
                // The die is parented again to the same holder child after Instantiate; this keeps
                // it there before the scale is reset.
                spawnedSkull
                    .transform.SetParent(GetComponent<BoardManager>()
                    .diceHolder.transform.GetChild(i));
                // Resetting local scale to one gives the die its prefab size inside the holder,
                // whatever the holder's own scale.
                spawnedSkull.transform.localScale = Vector3.one;
            }
            else if (
                Save
                    .instance
                    .Game
                    .GetDiceOnHold(new List<string>())[i]
                    .StartsWith("HealerDice")
            )
            {
                // Parse Inex
                int index = int.Parse(
                    Save
                        .instance
                        .Game
                        .GetDiceOnHold(new List<string>())[i]
                        .Substring(10, 1)
                );

                // Instantiate Appropiate Dice Face
                GameObject spawnedHealerDice = Instantiate(
                    GetComponent<BoardManager>().healerDice[index - 1],
                    GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                );
                // Same reparenting as for plain dice.
                spawnedHealerDice
                    .transform.SetParent(
                        GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                    );
                // Healer dice are reset to unit local scale like plain dice.
                spawnedHealerDice.transform.localScale = Vector3.one;
            }
            else if (
                Save
                    .instance
                    .Game
                    .GetDiceOnHold(new List<string>())[i]
                    .StartsWith("AbilityDice")
            )
            {
                // Parse Inex
                int index = int.Parse(
                    Save
                        .instance
                        .Game
                        .GetDiceOnHold(new List<string>())[i]
                        .Substring(11, 1)
                );

                // Instantiate Appropiate Dice Face
                GameObject spawnedAbilityDIce = Instantiate(
                    GetComponent<BoardManager>().abilityDice[index - 1],
                    GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                );
                // Same reparenting step for ability dice, whose digit comes after the 11-character
                // "AbilityDice" prefix.
                spawnedAbilityDIce
                    .transform.SetParent(
                        GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                    );
                // Unit local scale inside the holder.
                spawnedAbilityDIce.transform.localScale = Vector3.one;
            }
            else if (
                Save
                    .instance
                    .Game
                    .GetDiceOnHold(new List<string>())[i]
                    .StartsWith("DismantleDice")
            )
            {
                // Parse Inex
                int index = int.Parse(
                    Save
                        .instance
                        .Game
                        .GetDiceOnHold(new List<string>())[i]
                        .Substring(13, 1)
                );

                // Instantiate Appropiate Dice Face
                GameObject spawnedDismantleDice = Instantiate(
                    GetComponent<BoardManager>().dismantleDice[index - 1],
                    GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                );
                // Same reparenting for dismantle dice; the digit follows the 13-character
                // "DismantleDice" prefix.
                spawnedDismantleDice
                    .transform.SetParent(
                        GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                    );
                // Unit local scale inside the holder.
                spawnedDismantleDice.transform.localScale = Vector3.one;
            }
            else if (
                Save
                    .instance
                    .Game
                    .GetDiceOnHold(new List<string>())[i]
                    .StartsWith("ShieldDice")
            )
            {
                // Parse Inex
                int index = int.Parse(
                    Save
                        .instance
                        .Game
                        .GetDiceOnHold(new List<string>())[i]
                        .Substring(10, 1)
                );

                // Instantiate Appropiate Dice Face
                GameObject spawnedShieldDice = Instantiate(
                    GetComponent<BoardManager>().shieldDice[index - 1],
                    GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                );
                // Same reparenting for shield dice; like healer dice, the digit follows a
                // 10-character prefix.
                spawnedShieldDice
                    .transform.SetParent(
                        GetComponent<BoardManager>().diceHolder.transform.GetChild(i)
                    );
                // Unit local scale inside the holder.
                spawnedShieldDice.transform.localScale = Vector3.one;
            }
        }

        // Waits 0.35 seconds before the dice are flagged, so the flags are set only after that
        // delay and not in the same frame as the spawn.
        yield return new WaitForSeconds(.35f);

        // Every active holder slot that has a child is treated as holding a restored die.
        foreach (var slot in GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots)
        {
            // Inactive slots and empty slots are skipped, so a holder child left empty by an
            // unknown entry is never touched.
            if (slot.activeInHierarchy && slot.transform.childCount != 0)
            {
                // Only the first child of the slot is flagged, so a slot is expected to hold at
                // most one die.
                slot.transform.GetChild(0).GetComponent<Dice>().isDiceUsed = true;
                // Restored held dice count as already used and seated, just as they were when the
                // run was saved.
                slot.transform.GetChild(0).GetComponent<Dice>().isOnDiceSlot = true;
            }
        }
    }

    #endregion
}
