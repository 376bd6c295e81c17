using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Steamworks;
using UnityEngine.UI;

public partial class RunInfoParser : MonoBehaviour
{
    // execute some of the procedures at the start of new stage
    private void ExecuteEnemyStageStartProcedure()
    {
        // check if there is a companion
        if (GetComponent<BoardManager>().companionCardSlot.childCount != 0)
        {
            // execute seer's procedure if seer is chosen as companion
            if (GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().companionName == "Seer")
            {
                // get seer companion card
                Transform seerCompanion = GetComponent<BoardManager>().companionCardSlot.GetChild(0);
                // check if seer's specialIcon can use power
                if (seerCompanion.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete)
                {
                    // create for loop based on the number of dice slots that have to be completed via this special ability
                    List<GameObject> slotsPickedBySeer = new List<GameObject>();
                    for (int i = 0; i < GetComponent<BoardManager>().numOfSlotsToBeCompletedBySeerNextStage; i++)
                    {
                        // get available dice slots to be completed
                        List<GameObject> availableDiceSlotsForCompletion = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot =>
                        {
                            // The filter is re-run on every pass of the loop. The completions it
                            // triggers run later, in the tween callbacks, so slots picked earlier
                            // are left out through slotsPickedBySeer.
                            if (!slot.GetComponent<DiceSlot>().isConditionMet && !slotsPickedBySeer.Contains(slot) && slot.GetComponent<Image>().sprite != GetComponent<BoardManager>().lockedSlotSprite)
                            {
                                // Only slots whose parent card's name starts with "Monster" or
                                // "Boss" can be targeted by the Seer. Hero and companion slots
                                // never can.
                                if (slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Monster") || slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Boss"))
                                {
                                    // Inactive slots are skipped, so hidden slots on a card are
                                    // never completed.
                                    if (slot.activeInHierarchy)
                                    {
                                        // The slot named "DamageSlot" is always left out, so the
                                        // Seer never fills it.
                                        if (slot.name != "DamageSlot")
                                        {
                                            // A slot is chosen only when every check above passes.
                                            return true;
                                        }
                                    }
                                }
                            }
                            // Any slot that fails a check is dropped from the candidates.
                            return false;
                        }).ToList();
                        // check if there is any available dice slot to complete
                        if (availableDiceSlotsForCompletion.Count != 0)
                        {
                            // select a random slot among available dice slots
                            GameObject selectedSlotForCompletion = availableDiceSlotsForCompletion[UnityEngine.Random.Range(0, availableDiceSlotsForCompletion.Count)];
                            slotsPickedBySeer.Add(selectedSlotForCompletion);
                            // get seer's projectile
                            GameObject instantiatedProjectile = Instantiate(GetComponent<BoardManager>().skillVFXList.Where(projectile => projectile.name == "Seer_projectile").FirstOrDefault(), seerCompanion);
                            // move projectile
                            LeanTween.move(instantiatedProjectile, selectedSlotForCompletion.transform, 0.75f).setEaseInBack().setOnComplete(() =>
                            {
                                // instantiate explosion effect
                                Instantiate(GetComponent<BoardManager>().explosionPrefab, selectedSlotForCompletion.transform);
                                // if selected slot is double and the parent slot isnt completed
                                if (selectedSlotForCompletion.name == "Double" && !selectedSlotForCompletion.transform.parent.name.StartsWith("Double") || selectedSlotForCompletion.name == "Triple" && !selectedSlotForCompletion.transform.parent.name.StartsWith("Triple"))
                                {
                                    // get the child slots of the selected slot into a list
                                    List<GameObject> childSlots = new List<GameObject>();
                                    // On a "Double" or "Triple" slot, the second child holds the
                                    // sub-slots. Only one open, active sub-slot is completed here,
                                    // not the whole group.
                                    foreach (Transform slot in selectedSlotForCompletion.transform.GetChild(1))
                                    {
                                        // Children named "Connector" are not dice slots and have
                                        // no DiceSlot to complete, so they are skipped.
                                        if (slot.name != "Connector")
                                        {
                                            // Only real sub-slots are collected for the random
                                            // pick below.
                                            childSlots.Add(slot.gameObject);
                                        }
                                    }
                                    //get available child slots from the list
                                    List<GameObject> availableChildSlotsForCompletion = childSlots.Where(slot => { if(!slot.GetComponent<DiceSlot>().isConditionMet && slot.activeInHierarchy) { return true; } return false; }).ToList();
                                    // select a random slot among available child slots
                                    GameObject selectedChildSlot = availableChildSlotsForCompletion[UnityEngine.Random.Range(0, availableChildSlotsForCompletion.Count)];
                                    // complete the selected child slot
                                    selectedChildSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                                }
                                else
                                {
                                    // complete the selected slot
                                    selectedSlotForCompletion.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                                }
                                // destroy the projectile
                                Destroy(instantiatedProjectile);
                            });
                        }
                    }
                    // disable can use power
                    seerCompanion.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;
                    // update the number of dice slots left to be completed with this power
                    GetComponent<BoardManager>().numOfSlotsToBeCompletedBySeerNextStage = 0;
                }
            }
        }
        // check if there is a hero
        if (GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            // execute knight's downside if knight is the chosen hero
            if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Knight")
            {
                // disable can deal double to total slots
                GetComponent<BoardManager>().canDealDoubleToTotalSlots = false;
            }
        }
        // execute procedures that are based on items obtained in the current run
        // check if sages tea item is used
        if (GetComponent<BoardManager>().isSagesTeaItemUsed)
        {
            // get sages tea item game obj in inventory
            GameObject sagesTeaGameObj = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Sage's Tea").FirstOrDefault();
            // get eligible hero slots
            List<GameObject> eligibleHeroSlots = GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Where(slot => slot.activeInHierarchy && !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != GetComponent<BoardManager>().lockedSlotSprite).ToList();
            // specified number of eligible dice slots are automatically completed
            for (int i = 0; i < sagesTeaGameObj.GetComponent<ItemInfo>().itemAmount; i++)
            {
                // Slots are used in list order, up to itemAmount. With itemAmount 3 and 2 eligible
                // slots, only those 2 are completed and the third pass does nothing.
                if(eligibleHeroSlots.Count != 0 && i < eligibleHeroSlots.Count)
                {
                    // The hero must be present, since its slot list is read above without a check.
                    eligibleHeroSlots[i].GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                    // Logs the name of each slot that was completed.
                    Debug.Log(eligibleHeroSlots[i].name);
                }
            }
            // log sages tea use
            Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + sagesTeaGameObj.GetComponent<ItemInfo>().itemName + ".";
        }
        // check if goblins eye item is used
        if (GetComponent<BoardManager>().isGoblinsEyeItemUsed)
        {
            // get goblins eye game obj in inventory
            GameObject goblinsEyeGameObj = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Goblin's Eye").FirstOrDefault();
            // get eligible monster slots
            List<GameObject> eligibleMonsterSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Monster") && slot.activeInHierarchy && slot.name.StartsWith("Exact")).ToList();
            // specified number of eligible dice slots are automatically completed
            for (int i = 0; i < goblinsEyeGameObj.GetComponent<ItemInfo>().itemAmount; i++)
            {
                // Same limit as Sage's Tea: at most itemAmount "Exact" slots on monster cards,
                // taken in the order the scene search returns them.
                if (eligibleMonsterSlots.Count != 0 && i < eligibleMonsterSlots.Count)
                {
                    // Only slots that were open and active when the list was built are completed
                    // here.
                    eligibleMonsterSlots[i].GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                    // Logs each slot that was completed.
                    Debug.Log(eligibleMonsterSlots[i].name);
                }
            }
            // log goblins eye use
            Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + goblinsEyeGameObj.GetComponent<ItemInfo>().itemName + ".";
        }
        // check if cloak item is used
        if (GetComponent<BoardManager>().isCloakItemUsed)
        {
            // get cloak item game obj in inventory
            GameObject cloakGameObj = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Cloak").FirstOrDefault();
            // protect the player from attacks
            GetComponent<BoardManager>().isProtectedFromAttacks = true;
            // log cloak use
            Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + cloakGameObj.GetComponent<ItemInfo>().itemName + ".";
        }
        // check if garlic item is used
        if (GetComponent<BoardManager>().isGarlicItemUsed)
        {
            // get garlic item game obj in inventory
            GameObject garlicGameObj = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7015).FirstOrDefault();
            // get eligible total slots
            IEnumerable<GameObject> eligibleTotalSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Total") && !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != GetComponent<BoardManager>().lockedSlotSprite);
            // modify total slots if there is at least one eligible slot
            if (eligibleTotalSlots.Count() != 0)
            {
                // Every open, unlocked Total slot on the board is changed, not only one.
                foreach (GameObject slot in eligibleTotalSlots)
                {
                    // Garlic changes each slot by itemAmount, e.g. 3.
                    slot.GetComponent<DiceSlot>().UpdateTotalSlot(garlicGameObj.GetComponent<ItemInfo>().itemAmount);
                }
            }
        }
        // check if shiny garlic item is used
        if (GetComponent<BoardManager>().isShinyGarlicItemUsed)
        {
            // get shiny garlic item game obj in inventory
            GameObject shinyGarlicGameObj = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17015).FirstOrDefault();
            // get eligible total slots
            IEnumerable<GameObject> eligibleTotalSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Total") && !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != GetComponent<BoardManager>().lockedSlotSprite);
            // modify total slots if there is at least one eligible slot
            if (eligibleTotalSlots.Count() != 0)
            {
                // Shiny garlic works on the same slots as garlic. If both items are used, the
                // slots are changed twice.
                foreach (GameObject slot in eligibleTotalSlots)
                {
                    // Twice the item amount, so itemAmount 3 gives 6.
                    slot.GetComponent<DiceSlot>().UpdateTotalSlot(2 * shinyGarlicGameObj.GetComponent<ItemInfo>().itemAmount);
                }
            }
        }
        // check if gas lantern item is used
        if (GetComponent<BoardManager>().isGasLanternItemUsed)
        {
            // get gas lantern item game obj in inventory
            GameObject gasLanternGameObj = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Gas Lantern").FirstOrDefault();
            // increase roll amount
            GetComponent<BoardManager>().rollAmount += gasLanternGameObj.GetComponent<ItemInfo>().itemAmount;
            // The counter keeps the extra rolls apart from rollAmount. For example, itemAmount 2
            // adds 2 to both. The roll penalty below lowers only rollAmount.
            GetComponent<BoardManager>().rollAmountModificationCounter += gasLanternGameObj.GetComponent<ItemInfo>().itemAmount;
            // update roll button
            GetComponent<BoardManager>().UpdateRollButtonText();
            // log gas lantern use
            Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + gasLanternGameObj.GetComponent<ItemInfo>().itemName + ".";
        }
        // check if booby trap item is used
        if (GetComponent<BoardManager>().isBoobyTrapItemUsed)
        {
            // get available monsters
            List<GameObject> availableMonsters = GetComponent<BoardManager>().activeMonsters;
            // check if there is any monster
            if (availableMonsters.Count != 0)
            {
                // execute conditionmetprocedure for the dice slot with sibling
                foreach (GameObject slot in availableMonsters[UnityEngine.Random.Range(0, availableMonsters.Count)].GetComponent<MonsterCardInfo>().diceSlotsWithSiblings)
                {
                    // Every slot of one random active monster is completed, whatever state each
                    // slot is in.
                    slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                }
            }
        }

        // check if ant pendant item is in inventory
        if (GetComponent<BoardManager>().itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Ant Pendant"))
        {
            // The flag is set again at each stage start whenever the item is in the inventory.
            GetComponent<BoardManager>().isAntPendantItemUsed = true;
        }
        // check if chameleon tail item is in inventory
        if (GetComponent<BoardManager>().itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Chameleon Tail"))
        {
            // The flag follows whether the item is in the inventory, as with the Ant Pendant.
            GetComponent<BoardManager>().isChameleonTailItemUsed = true;
        }
        // check if healers diary item is in inventory
        if (GetComponent<BoardManager>().itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Healer's Diary"))
        {
            // The flag follows whether the item is in the inventory.
            GetComponent<BoardManager>().isHealersDiaryItemUsed = true;
        }
        // check if spell tome item is in inventory
        if (GetComponent<BoardManager>().itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Spell Tome"))
        {
            // The flag follows whether the item is in the inventory.
            GetComponent<BoardManager>().isSpellTomeItemUsed = true;
        }
        // check if lyre item is used
        if (GetComponent<BoardManager>().isLyreItemUsed)
        {
            // This assumes a Lyre is in the inventory whenever its flag is set.
            GameObject lyreGameObj = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Lyre").FirstOrDefault();
            // silence enemies based on item amount
            for (int i = 0; i < lyreGameObj.GetComponent<ItemInfo>().itemAmount; i++)
            {
                // The first itemAmount monsters, in list order, are silenced. Passes beyond the
                // monster count do nothing.
                if(i < GetComponent<BoardManager>().activeMonsters.Count)
                {
                    // A monster may already be silenced by this point.
                    GetComponent<BoardManager>().activeMonsters[i].GetComponent<MonsterCardInfo>().SilenceEnemy();
                }
            }
        }
        // check if fairy in a cage item is used
        if (GetComponent<BoardManager>().isFairyInACageItemUsed)
        {
            // get available monsters
            List<GameObject> availableMonsters = GetComponent<BoardManager>().activeMonsters.Where(monster => !monster.GetComponent<MonsterCardInfo>().isSilenced).ToList();
            // silence enemies
            for (int i = 0; i < availableMonsters.Count; i++)
            {
                // The Fairy runs after the Lyre and silences only the monsters the Lyre did not
                // reach.
                availableMonsters[i].GetComponent<MonsterCardInfo>().SilenceEnemy();
            }
        }
        // check if emperors egg item is used
        if (GetComponent<BoardManager>().isEmperorsEggItemUsed)
        {
            // get empty total slots
            List<Transform> emptyTotalSlots = GetComponent<BoardManager>().d6Set.GetComponent<D6Set>().setSlots.Where(slot => !slot.GetComponent<DiceSlot>().isConditionMet).ToList();
            // check if there is an empty slot
            if(emptyTotalSlots.Count != 0)
            {
                // complete the slot
                emptyTotalSlots[UnityEngine.Random.Range(0, emptyTotalSlots.Count)].GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
            }
        }
        // check reroll from last monster
        if (GetComponent<BoardManager>().activeMonsters.Count != 0)
        {
            // The last entry in activeMonsters decides this penalty. With card id 2074, the player
            // loses one roll this stage.
            if (GetComponent<BoardManager>().activeMonsters[GetComponent<BoardManager>().activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2074)
            {
                // reduce roll amount
                GetComponent<BoardManager>().rollAmount -= 1;
                // update roll button text
                GetComponent<BoardManager>().UpdateRollButtonText();
            }
        }
        // check dice rot from last monster
        if (GetComponent<BoardManager>().activeMonsters.Count != 0)
        {
            // The same last monster is checked here; card id 2083 applies dice rot.
            if (GetComponent<BoardManager>().activeMonsters[GetComponent<BoardManager>().activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2083)
            {
                // Dice rot from the last monster locks every hero slot. The locked sprite marks
                // the slot for the filters that skip locked slots, and turning off the collider
                // stops dice from being dropped on it.
                foreach(GameObject diceSlot in GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings)
                {
                    // The locked sprite is the marker that the Seer, Sage's Tea and garlic filters
                    // check for.
                    diceSlot.GetComponent<Image>().sprite = GetComponent<BoardManager>().lockedSlotSprite;
                    // With the collider off, the slot can no longer be hit or receive a die.
                    diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                }
                // Companion slots are locked only when a companion card is present. The hero slot
                // is read without a check, so a hero card must be there.
                if(GetComponent<BoardManager>().companionCardSlot.childCount != 0)
                {
                    // The companion's slots get the same lock as the hero's.
                    foreach(GameObject diceSlot in GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings)
                    {
                        // The same sprite marker as on the hero slots.
                        diceSlot.GetComponent<Image>().sprite = GetComponent<BoardManager>().lockedSlotSprite;
                        // The same collider lock as on the hero slots.
                        diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
            }
        }
    }

    // fill up the list of selected upgrade cards for shop
    private void CheckIfUpgradeCardExists(UpgradeCard cardToAdd, string element)
    {
        // if selectedupgradecards list doesnt contain the card, add it to list
        if (!selectedUpgradeCards.Contains(cardToAdd))
        {
            // The first time a card is drawn it is added at once. Later draws of the same card go
            // to the else branch and redraw until a card not yet in the list turns up. So the tier
            // pool must hold at least one card that is not already selected.
            selectedUpgradeCards.Add(cardToAdd);
        }
        // if the newly selected card is already added to the list, call the function again to select a new card and eventually fill up the list
        else
        {
            // if its demo, get a card suitable for that
            if (DemoManager.instance.IsDemo())
            {
                // check if all dice holder slots are active
                if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                {
                    // get a list of cards for demo version without score dice card
                    cardToAdd = upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1))).Where(card => card.IncludedInDemo && card.CardId != 3006).ToList()[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1))).Where(card => card.IncludedInDemo && card.CardId != 3006).ToList().Count)];
                }
                else
                {
                    // get a list of cards for demo version with score dice card
                    cardToAdd = upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1))).Where(card => card.IncludedInDemo).ToList()[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1))).Where(card => card.IncludedInDemo).ToList().Count)];
                }
            }
            else
            {
                // check if all dice holder slots are active
                if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                {
                    // get a list of cards without score dice card
                    cardToAdd = upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1))).Where(card => card.CardId != 3006).ToList()[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1))).Where(card => card.CardId != 3006).ToList().Count)];
                }
                else
                {
                    // get a list of cards with score dice card
                    cardToAdd = upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1)))[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(element.Substring(1))).Count)];
                }
            }
            // call the method again with the new card
            CheckIfUpgradeCardExists(cardToAdd, element);
        }
    }

    // fill up the list of selected hero cards for selection
    private void CheckIfHeroCardExists(HeroCard cardToAdd, string element)
    {
        // if selectedheroes list doesnt contain the card, add it to list
        if (!selectedHeroes.Contains(cardToAdd))
        {
            // Same no-repeat rule as the upgrade cards. Note that only redraws are limited to
            // heroes with SpecialImplemented. The first card passed in is added as given. The tier
            // comes from the element string after its first character, e.g. "T2" gives tier 2.
            selectedHeroes.Add(cardToAdd);
        }
        // if the newly selected card is already added to the list, call the function again to select a new card and eventually fill up the list
        else
        {
            // get only implemented heroes
            cardToAdd = heroes.GetHeroCardsByTier(int.Parse(element.Substring(1))).Where(hero => hero.SpecialImplemented).ToList()[UnityEngine.Random.Range(0, heroes.GetHeroCardsByTier(int.Parse(element.Substring(1))).Where(hero => hero.SpecialImplemented).ToList().Count)];

            // call the method again with the new card
            CheckIfHeroCardExists(cardToAdd, element);
        }
    }
}
