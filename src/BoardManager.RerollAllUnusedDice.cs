/*
 * Rerolls the board's leftover dice: it refreshes the lists of in-play monster and boss cards,
 * calls DissolveUnusedDice, and then places one new die in a random empty slot for each entry in
 * unusedDice and unusedSpecialDice. The kind of each new die comes from weighted probability
 * lists. If any active card has a special slot, each roll first draws from
 * specialDiceProbabilityList to decide between a special die and a numbered die. Numbered dice
 * update shared per-colour counters and can add silver through inventory items. After rolling, the
 * counters decide whether a first-time tutorial is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Must run while there are at least as many empty entries in diceSlots as dice to roll. Each
    /// roll indexes a random element of availableSlots, and an empty list leaves nothing to pick.
    /// </summary>
    public void RerollAllUnusedDice()
    {
        // Keeps only monster cards whose parent is not named "Stack" and that are not folded. They
        // are ordered by the parent's x position, highest first, so with parents at x = 1, 5 and 3
        // the order is 5, 3, 1.
        activeMonsters = GameObject.FindGameObjectsWithTag("MonsterCard").Where
            (monsterCard => monsterCard.transform.parent.name != "Stack" && monsterCard.GetComponent<MonsterCardInfo>().isFolded == false).OrderByDescending
            (monsterCard => monsterCard.transform.parent.position.x).ToList();
        // Bosses are filtered and ordered exactly like the monsters above. Both lists are assigned
        // to fields, so they stay visible to the rest of BoardManager after this call.
        activeBosses = GameObject.FindGameObjectsWithTag("BossCard").Where
            (bossCard => bossCard.transform.parent.name != "Stack" && bossCard.GetComponent<BossCardInfo>().isFolded == false).OrderByDescending
            (bossCard => bossCard.transform.parent.position.x).ToList();
        // Runs before the count check, so the check and both loop bounds read unusedDice and
        // unusedSpecialDice as DissolveUnusedDice leaves them.
        DissolveUnusedDice();
        // When both lists are empty, no dice are placed, but the tutorial checks at the end still
        // run.
        if (unusedDice.Count != 0 || unusedSpecialDice.Count != 0)
        {
            // One active monster or boss with includesSpecial set is enough to send every roll in
            // this call through the special-die draw.
            if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().includesSpecial) || 
                activeBosses.Any(boss => boss.GetComponent<BossCardInfo>().includesSpecial))
            {
                // The bound is re-read on every pass, so the number of dice placed is the combined
                // count of the two lists as they stand during the loop.
                for (int i = 0; i < unusedDice.Count + unusedSpecialDice.Count; i++)
                {
                    // SPECIAL
                    Debug.Log("Active monsters include Special slot!");
                        // Random.Range with ints excludes the upper bound, so every index is
                        // reachable. The chance of taking the numbered-die path is the share of
                        // zeros in the list: with entries 0, 0, 1 it is two in three.
                        if (specialDiceProbabilityList[Random.Range(0, specialDiceProbabilityList.Count)] == 0)
                        {
                            // Each value's chance is proportional to how often it appears in
                            // numericalDiceProbabilityList. Values other than 0 to 4 match no
                            // branch below and place no die.
                            var rndVal = numericalDiceProbabilityList[Random.Range(0, numericalDiceProbabilityList.Count)];
                            // When the hero in the first child of heroCardSlot includes a shield,
                            // a healer result (1) becomes a shield result (4). Healer dice are
                            // then never rolled for that hero.
                            if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield && rndVal == 1) { rndVal = 4; }
                            // Reward dice change none of the colour counters and pay no item
                            // bonus.
                            if (rndVal == 0) // Reward Dice
                            {
                                // The free slots are rebuilt for every die. The previous die was
                                // just parented to a slot, which raised that slot's childCount, so
                                // rebuilding keeps two dice out of one slot.
                                availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                                var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                                var rndDice = Instantiate(diceFaces[Random.Range(0, diceFaces.Count)], selectedSlot.position, Quaternion.identity);
                                rndDice.transform.SetParent(selectedSlot);
                                // Scaled by diceScalingRatio relative to the slot's parent. The
                                // tilt is an integer from -20 to 19 degrees, because the int
                                // overload excludes 20.
                                rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                                rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                            }
                            else if (rndVal == 1) // Healer Dice
                            {
                                // These counters are fields that keep counting across calls. The
                                // tutorial checks at the end of the method read them.
                                numOfRedDiceRolled++;
                                availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                                var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                                var rndDice = Instantiate(healerDice[Random.Range(0, healerDice.Count)], selectedSlot.position, Quaternion.identity);
                                rndDice.transform.SetParent(selectedSlot);
                                rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                                rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                                // With the Everlasting Fire item in use, each healer die pays 2 ×
                                // that item's itemAmount in silver. An itemAmount of 3 adds 6
                                // silver per die, and the text is refreshed straight away.
                                if (isPotItemUsed)
                                {
                                    // The item is found by exact name match on ItemInfo.itemName
                                    // in itemsInInventory, taking the first match.
                                    GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                                    silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                                    UpdateSilverAmountText();
                                }
                            }
                            else if (rndVal == 2) // Ability Dice
                            {
                                numOfBlueDiceRolled++;
                                availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                                var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                                var rndDice = Instantiate(abilityDice[Random.Range(0, abilityDice.Count)], selectedSlot.position, Quaternion.identity);
                                rndDice.transform.SetParent(selectedSlot);
                                rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                                rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                                // The Magician's License bonus applies only to ability dice, at
                                // the same rate of 2 × itemAmount silver per die.
                                if (isMagiciansLicenseItemUsed)
                                {
                                    GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();
                                    silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                                    UpdateSilverAmountText();
                                }
                            }
                            else if (rndVal == 3) // Dismantle Dice
                            {
                                // Dismantle dice only raise their counter; no item gives silver
                                // for them.
                                numOfOrangeDiceRolled++;
                                availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                                var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                                var rndDice = Instantiate(dismantleDice[Random.Range(0, dismantleDice.Count)], selectedSlot.position, Quaternion.identity);
                                rndDice.transform.SetParent(selectedSlot);
                                rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                                rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                            }
                            else if (rndVal == 4) // Shield Dice
                            {
                                numOfGrayDiceRolled++;
                                availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                                var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                                var rndDice = Instantiate(shieldDice[Random.Range(0, shieldDice.Count)], selectedSlot.position, Quaternion.identity);
                                rndDice.transform.SetParent(selectedSlot);
                                rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                                rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                                // Shield dice share the Everlasting Fire bonus with healer dice.
                                // When a shielded hero's healer roll becomes a shield roll, the
                                // bonus is still paid once through this branch.
                                if (isPotItemUsed)
                                {
                                    GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                                    silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                                    UpdateSilverAmountText();
                                }
                            }
                        }
                        else
                        {
                            // Special dice come from the specialDice prefabs. They change no
                            // colour counter and pay no item bonus.
                            availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                            var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                            var rndDice = Instantiate(specialDice[Random.Range(0, specialDice.Count)], selectedSlot.position, Quaternion.identity);
                            rndDice.transform.SetParent(selectedSlot);
                            rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                            rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                        }
                }
            }
            else
            {
                // NO SPECIAL
                Debug.Log("Active monsters do not include Special slot!");
                // Without a special slot on any active card, every roll goes straight to the
                // numbered-die draw. The steps match the numbered branch above: shield
                // substitution, slot choice, counters and item bonuses.
                for (int i = 0; i < unusedDice.Count + unusedSpecialDice.Count; i++)
                {
                    // This draw uses the same weighting as the numbered path above. A value that
                    // appears twice in a list of four is picked half the time.
                    var rndVal = numericalDiceProbabilityList[Random.Range(0, numericalDiceProbabilityList.Count)];
                    // The shield substitution applies here too, so a shielded hero gets grey dice
                    // in place of red ones.
                    if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield && rndVal == 1) { rndVal = 4; }
                    if (rndVal == 0) // Reward Dice
                    {
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                        var rndDice = Instantiate(diceFaces[Random.Range(0, diceFaces.Count)], selectedSlot.position, Quaternion.identity);
                        rndDice.transform.SetParent(selectedSlot);
                        rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                        rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                    }
                    else if (rndVal == 1) // Healer Dice
                    {
                        numOfRedDiceRolled++;
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                        var rndDice = Instantiate(healerDice[Random.Range(0, healerDice.Count)], selectedSlot.position, Quaternion.identity);
                        rndDice.transform.SetParent(selectedSlot);
                        rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                        rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                        if (isPotItemUsed)
                        {
                            // The silver bonus is recalculated from the item's current itemAmount
                            // each time a healer die lands. It is not cached across rolls.
                            GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                            silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                            UpdateSilverAmountText();
                        }
                    }
                    else if (rndVal == 2) // Ability Dice
                    {
                        numOfBlueDiceRolled++;
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                        var rndDice = Instantiate(abilityDice[Random.Range(0, abilityDice.Count)], selectedSlot.position, Quaternion.identity);
                        rndDice.transform.SetParent(selectedSlot);
                        rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                        rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                        if (isMagiciansLicenseItemUsed)
                        {
                            // The item is looked up by its exact name on each ability die, the
                            // same as in the special branch.
                            GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();
                            silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                            UpdateSilverAmountText();
                        }
                    }
                    else if (rndVal == 3) // Dismantle Dice
                    {
                        // The counter is raised even though no silver is paid, so the dismantle
                        // tutorial can still trigger.
                        numOfOrangeDiceRolled++;
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                        var rndDice = Instantiate(dismantleDice[Random.Range(0, dismantleDice.Count)], selectedSlot.position, Quaternion.identity);
                        rndDice.transform.SetParent(selectedSlot);
                        rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                        rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                    }
                    else if (rndVal == 4) // Shield Dice
                    {
                        // Grey dice arrive either from a drawn 4 or from a healer roll changed by
                        // the shield hero.
                        numOfGrayDiceRolled++;
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var selectedSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                        var rndDice = Instantiate(shieldDice[Random.Range(0, shieldDice.Count)], selectedSlot.position, Quaternion.identity);
                        rndDice.transform.SetParent(selectedSlot);
                        rndDice.transform.localScale = Vector3.one * diceScalingRatio;
                        rndDice.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-20, 20));
                        if (isPotItemUsed)
                        {
                            GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                            silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                            UpdateSilverAmountText();
                        }
                    }
                }
            }
        }
        // If a special dice element is rolled for the first time, display a corresponding tutorial.
        if (numOfRedDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9010); numOfRedDiceRolled++; }
        // A tutorial shows only when a counter is exactly 1 here. Bumping the counter to 2 makes
        // later calls skip that tutorial. If two dice of a colour land in the same call before any
        // check, that counter is already 2 and its tutorial does not show.
        if (numOfBlueDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9011); numOfBlueDiceRolled++; }
        // The orange counter follows the same rule, reading only dismantle dice placed in this or
        // earlier calls.
        if (numOfOrangeDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9012); numOfOrangeDiceRolled++; }
        // The grey counter includes shield dice produced by the healer-to-shield swap, so a
        // shielded hero can trigger this tutorial without a 4 ever being drawn.
        if (numOfGrayDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9013); numOfGrayDiceRolled++; }
    }
}
