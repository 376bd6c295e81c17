/*
 * Handles one press of the roll button from start to finish. It first applies the tutorial prompts
 * and the items that act on each roll: some raise rollAmount, some grant silver, some complete
 * slots, and some pad numericalDiceProbabilityList. It then spawns rollAmount dice into empty
 * slots of diceSlots. Each die's kind is drawn from the probability lists and can then be
 * overridden by tutorial, hero and monster-card rules. After CheckForDiceRollCombinations, the
 * code undoes the temporary list padding and the roll bonuses, which are tracked in
 * rollAmountModificationCounter, and swaps to the end-turn button unless canDoubleRoll is set.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class BoardManager : MonoBehaviour
{
    /// <summary>
    /// The order of steps matters. Every bonus to rollAmount is added before the spawn loops read
    /// it as their bound, and the padding added to numericalDiceProbabilityList is removed only
    /// after all dice are drawn. totalRollCount is incremented first, so every modulo-timed item
    /// below sees the count that includes this press.
    /// </summary>
    public void RollDiceOnClick()
    {
        // Caps the carried-over roll count at 28 (for example, 30 becomes 28 and 12 stays 12). The
        // cap runs before the per-roll bonuses are added, so this roll can still spawn more than
        // 28 dice, for example 28 plus a Dice Charm amount of 2 gives 30.
        rollAmount = rollAmount >= 28 ? 28 : rollAmount;

        // Refreshes the button label so it shows the clamped value before any bonus changes it.
        UpdateRollButtonText();

        // The first press makes this 1. Items timed with "% 3", "% 4" or "% 5" then fire on rolls
        // 3, 6, 9…, on rolls 4, 8…, and on rolls 5, 10…
        totalRollCount++;

        // The three tutorial steps run only while the PlayerPrefs key "TutorialToggle" is 1, and
        // only on the first, second and third press of the run's roll count.
        if (totalRollCount == 1 && Save.instance.PlayerPrefs.GetInt("TutorialToggle") == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9002);

            // FindGameObjectsWithTag returns only active objects. The filter keeps slots whose
            // parent card's name starts with "MonsterCard" and whose own name starts with "Total",
            // whatever the variable name says.
            var diceSlotsOfHero = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("MonsterCard") && slot.name.StartsWith("Total"));

            foreach (var slot in diceSlotsOfHero)
            {
                // The frame is created as a child of the slot, so it sits on and moves with that
                // slot.
                Instantiate(tutorialDiceSlotFramePrefab, slot.transform);
            }
        }

        else if (totalRollCount == 2 && Save.instance.PlayerPrefs.GetInt("TutorialToggle") == 1)
        {
            // On the second roll, the highlight goes on the holder's own child slots instead of on
            // card slots.
            GetComponent<TutorialManager>().ShowTutorial(9004);

            foreach (Transform slot in diceHolder.transform)
            {
                // Inactive children are skipped, so frames appear only on slots the player can
                // see.
                if (slot.gameObject.activeInHierarchy)
                    Instantiate(tutorialDiceSlotFramePrefab, slot.transform);
            }

        }

        else if (totalRollCount == 3 && Save.instance.PlayerPrefs.GetInt("TutorialToggle") == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9006);

            // On the third roll, every slot on the hero card gets a frame except those whose names
            // start with "PlayerHP".
            var diceSlotsOfHero = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("HeroCard") && !slot.name.StartsWith("PlayerHP"));

            foreach (var slot in diceSlotsOfHero)
            {
                Instantiate(tutorialDiceSlotFramePrefab, slot.transform);
            }
        }

        // Triples the share of healer entries for this roll only. For example, [0,0,0,1] has one
        // 1, so two more 1s are appended to give [0,0,0,1,1,1], and the healer chance rises from
        // 1/4 to 3/6. The count is kept in a field so the cleanup after rolling removes exactly
        // the same number.
        if (isHealersDiaryItemUsed) //enchanted dice creation
        {
            numOfRedDiceBeforeTripling = numericalDiceProbabilityList.Where(element => element == 1).ToList().Count;

            for (int i = 0; i < numOfRedDiceBeforeTripling * 2; i++)
            {
                numericalDiceProbabilityList.Add(1); //adds two more enchanted dice to be rolled
            }
        }

        // Does the same for ability entries (value 2): twice the current count of 2s is appended
        // now and removed again after the dice are spawned.
        if (isSpellTomeItemUsed) //enchanted dice creation
        {
            numOfBlueDiceBeforeTripling = numericalDiceProbabilityList.Where(element => element == 2).ToList().Count;

            for (int i = 0; i < numOfBlueDiceBeforeTripling * 2; i++)
            {
                numericalDiceProbabilityList.Add(2); //adds two more enchanted dice to be rolled
            }
        }

        // The check reads heroCardSlot.GetChild(0), so a hero card must be in the slot. The bonus
        // is added both to rollAmount and to rollAmountModificationCounter, so the block near the
        // end can take it back. For example, rollAmount 5 with itemAmount 2 rolls 7 dice, and the
        // count returns to 5 afterwards.
        if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp < 10 && itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Nomad's Flintstone"))
        {
            isNomadsFlintstoneItemUsed = true;

            if (isNomadsFlintstoneItemUsed)
            {
                var nomadsFlintstone = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Nomad's Flintstone").FirstOrDefault();

                rollAmount += nomadsFlintstone.GetComponent<ItemInfo>().itemAmount;

                rollAmountModificationCounter += nomadsFlintstone.GetComponent<ItemInfo>().itemAmount;

                UpdateRollButtonText();
            }
        }

        // Silver from the Wealth Talisman is added every third roll. It is not recorded in any
        // counter, so it is kept permanently.
        if (totalRollCount % 3 == 0 && isWealthTalismanItemUsed)
        {
            var wealthTalisman = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Wealth Talisman").FirstOrDefault();

            silverAmount += wealthTalisman.GetComponent<ItemInfo>().itemAmount;

            UpdateSilverAmountText();
        }

        // Every fourth roll, holding a Dice Charm adds its itemAmount to this roll, tracked in the
        // shared counter so it can be reverted after the roll.
        if (totalRollCount % 4 == 0 && itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Dice Charm"))
        {
            isDiceCharmItemUsed = true;

            if (isDiceCharmItemUsed)
            {
                var diceCharm = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Dice Charm").FirstOrDefault();

                rollAmount += diceCharm.GetComponent<ItemInfo>().itemAmount;

                rollAmountModificationCounter += diceCharm.GetComponent<ItemInfo>().itemAmount;

                UpdateRollButtonText();
            }
        }

        // Every fourth roll, with a companion card present, each companion slot that is neither
        // met nor showing lockedSlotSprite is completed through ExecuteConditionMetProcedure(0).
        if (totalRollCount % 4 == 0 && isShapelessKeyItemUsed && companionCardSlot.childCount != 0)
        {
            var availableCompanionSlots = companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet == false && slot.GetComponent<Image>().sprite != lockedSlotSprite);

            foreach (var companionSlot in availableCompanionSlots)
            {
                companionSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
            }
        }

        // Every fifth roll, the first itemAmount open hero slots are completed, in
        // diceSlotsWithSiblings order. ToList takes a snapshot before any slot is completed, so
        // the indices stay stable while the loop marks them. For example, itemAmount 2 with three
        // open slots completes the first two, and itemAmount 3 with one open slot completes just
        // that one.
        if (totalRollCount % 5 == 0 && isMonocleItemUsed && heroCardSlot.childCount != 0)
        {
            var monocle = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7027).FirstOrDefault();

            var availableHeroSlots = heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet == false && slot.GetComponent<Image>().sprite != lockedSlotSprite).ToList();

            for (int i = 0; i < monocle.GetComponent<ItemInfo>().itemAmount; i++)
            {
                if (availableHeroSlots.Count != 0 && i < availableHeroSlots.Count)
                {
                    availableHeroSlots[i].GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                    Debug.Log(availableHeroSlots[i].name);
                }
            }
        }

        // The item with id 17027 works like the one above but fires every third roll instead of
        // every fifth.
        if (totalRollCount % 3 == 0 && isShinyMonocleItemUsed && heroCardSlot.childCount != 0)
        {
            var monocle = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17027).FirstOrDefault();

            var availableHeroSlots = heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet == false && slot.GetComponent<Image>().sprite != lockedSlotSprite).ToList();

            for (int i = 0; i < monocle.GetComponent<ItemInfo>().itemAmount; i++)
            {
                if (availableHeroSlots.Count != 0 && i < availableHeroSlots.Count)
                {
                    availableHeroSlots[i].GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                    Debug.Log(availableHeroSlots[i].name);
                }
            }
        }

        GameAudioManager.instance.Play("DiceRoll");

        // Cards whose parent is named "Stack", and folded cards, are left out. Sorting by the
        // parent's x position in descending order puts the rightmost card at index 0 and the
        // leftmost at the last index. For example, parents at x 3, 0 and -2 give that order, and
        // activeMonsters[Count - 1] is the card at -2, which is the card the single-card checks
        // below read.
        activeMonsters = GameObject.FindGameObjectsWithTag("MonsterCard").Where(monsterCard => monsterCard.transform.parent.name != "Stack" && monsterCard.GetComponent<MonsterCardInfo>().isFolded == false).OrderByDescending(monsterCard => monsterCard.transform.parent.position.x).ToList();
        // Bosses are gathered the same way. They count toward the enemy totals and the
        // includesSpecial test but are not used in the per-die card checks.
        activeBosses = GameObject.FindGameObjectsWithTag("BossCard").Where(bossCard => bossCard.transform.parent.name != "Stack" && bossCard.GetComponent<BossCardInfo>().isFolded == false).OrderByDescending(bossCard => bossCard.transform.parent.position.x).ToList();

        inStageCounter++;
        UpdateInStageCounter();

        // The list is rebuilt on every roll. Without the Clear, slots from earlier rolls would
        // pile up and the "Count == 1" test below would stop matching.
        uncompletedExactMonsterSlots.Clear(); //bugfix for armory

        foreach (var monster in activeMonsters)
        {
            // Silenced monsters contribute nothing. From the others, only slots whose names start
            // with "Exact" and that are not yet met are collected.
            if (!monster.GetComponent<MonsterCardInfo>().isSilenced)
                uncompletedExactMonsterSlots.AddRange(monster.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings.Where(slot => slot.name.StartsWith("Exact") && slot.GetComponent<DiceSlot>().isConditionMet == false).ToList());
        }

        // With four or more active monsters and bosses combined and item 7051 held, its itemAmount
        // is added for this roll through the shared counter.
        if (activeMonsters.Count + activeBosses.Count >= 4 && itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == 7051))
        {
            isDiceOfNeedItemUsed = true;

            if (isDiceOfNeedItemUsed)
            {
                var diceOfNeed = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Dice of Need").FirstOrDefault();

                rollAmount += diceOfNeed.GetComponent<ItemInfo>().itemAmount;

                rollAmountModificationCounter += diceOfNeed.GetComponent<ItemInfo>().itemAmount;

                UpdateRollButtonText();
            }
        }

        // The item with id 17051 adds twice its itemAmount, so an amount of 1 gives two extra
        // dice, reverted after the roll like the others.
        if (activeMonsters.Count + activeBosses.Count >= 4 && itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == 17051))
        {
            isShinyDiceOfNeedItemUsed = true;

            if (isShinyDiceOfNeedItemUsed)
            {
                var shinydiceOfNeed = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17051).FirstOrDefault();

                rollAmount += shinydiceOfNeed.GetComponent<ItemInfo>().itemAmount * 2;

                rollAmountModificationCounter += shinydiceOfNeed.GetComponent<ItemInfo>().itemAmount * 2;

                UpdateRollButtonText();
            }
        }

        // Fires when exactly one enemy, monster or boss, is active, and adds the cloak's
        // itemAmount for this roll.
        if (activeMonsters.Count + activeBosses.Count == 1 && itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Duelist's Cloak"))
        {
            isDuelistsCloakItemUsed = true;

            if (isDuelistsCloakItemUsed)
            {
                var diceOfNeed = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Duelist's Cloak").FirstOrDefault();

                rollAmount += diceOfNeed.GetComponent<ItemInfo>().itemAmount;

                rollAmountModificationCounter += diceOfNeed.GetComponent<ItemInfo>().itemAmount;

                UpdateRollButtonText();
            }
        }

        // Special dice can appear only when at least one active monster or boss includes a special
        // slot. Otherwise the second loop below runs and never produces them.
        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().includesSpecial == true) || activeBosses.Any(boss => boss.GetComponent<BossCardInfo>().includesSpecial == true))
        {
            for (int i = 0; i < rollAmount; i++)
            {
                Debug.Log("Active monsters include Special slot!");
                // A draw of 0 from specialDiceProbabilityList sends the die down the numerical
                // path, and any other value makes it a special die. For example, a list of three
                // 0s and one other value gives a 1-in-4 chance of a special die.
                if (specialDiceProbabilityList[UnityEngine.Random.Range(0, specialDiceProbabilityList.Count)] == 0) //regular + have chance to be healer/ability dice
                {
                    //bugfix for tutorial for preventing healers
                    int randomNumericalDiceVariant = numericalDiceProbabilityList[UnityEngine.Random.Range(0, numericalDiceProbabilityList.Count)];

                    // While the tutorial is on, stages 1 to 3 force every numerical die to the
                    // regular kind.
                    if (Save.instance.PlayerPrefs.GetInt("TutorialToggle") == 1)
                    {
                        if (runInfoParser.currentStage == 1 || runInfoParser.currentStage == 2 || runInfoParser.currentStage == 3)
                        {
                            randomNumericalDiceVariant = 0;
                        }
                    }
                    //End of bugfix


                    if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
                    {
                        // A hero whose card has includesShield turns every healer die (1) into a
                        // shield die (4). This runs before the card overrides, so card 2080 still
                        // wins over it.
                        if (randomNumericalDiceVariant == 1)
                        {
                            randomNumericalDiceVariant = 4;
                        }
                    }

                    // Card 2080 as the furthest-left monster forces the regular variant here as
                    // well, and each card 2047 gains 1 damage for a coloured die.
                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2080) { randomNumericalDiceVariant = 0; }
                    // This check runs after the 2080 override, so a die forced to the regular kind
                    // adds no damage to any 2047 card.
                    if (randomNumericalDiceVariant != 0 && activeMonsters.Count != 0) { foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList()) { monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1); } }

                    if (randomNumericalDiceVariant == 0) //regular dice
                    {
                        // The list of empty slots is rebuilt for every die, because the previous
                        // die was parented into its slot and that slot's childCount is no longer
                        // 0. Random.Range with int arguments excludes the upper bound, so the
                        // index stays in range for a non-empty list.
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        // With the Ant Pendant, the prefab at index 5, the sixth face, is always
                        // chosen. Otherwise Get1to6() - 1 maps 1..6 to indices 0..5, so a result
                        // of 4 picks diceFaces[3]. In this branch, dice are created directly at
                        // the slot with no travel tween.
                        GameObject rolledFace = (isAntPendantItemUsed) ? Instantiate(diceFaces[5], randomAvailableSlot.position, Quaternion.identity) : Instantiate(diceFaces[RNGManager.instance.Get1to6() - 1], randomAvailableSlot.position, Quaternion.identity);

                        rolledFace.transform.SetParent(randomAvailableSlot);
                        // Scale is set after parenting, so it is the local scale relative to the
                        // slot.
                        rolledFace.transform.localScale = Vector3.one * diceScalingRatio;
                        // The tilt is a whole number of degrees from -20 to 19, since the int
                        // overload of Random.Range excludes 20.
                        rolledFace.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20, 20));
                    }

                    else if (randomNumericalDiceVariant == 1) //healer dice
                    {
                        // These running counters feed the first-time colour tutorials after the
                        // loop.
                        numOfRedDiceRolled++;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject rolledFace = (isAntPendantItemUsed) ? Instantiate(healerDice[5], randomAvailableSlot.position, Quaternion.identity) : Instantiate(healerDice[RNGManager.instance.Get1to6() - 1], randomAvailableSlot.position, Quaternion.identity);

                        rolledFace.transform.SetParent(randomAvailableSlot);
                        rolledFace.transform.localScale = Vector3.one * diceScalingRatio;
                        rolledFace.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20, 20));

                        // Each healer die pays 2 × itemAmount silver when isPotItemUsed is set.
                        // With itemAmount 3, for example, that is 6 silver per healer die.
                        if (isPotItemUsed)
                        {
                            var everlastingFire = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();

                            silverAmount += 2 * everlastingFire.GetComponent<ItemInfo>().itemAmount;

                            UpdateSilverAmountText();
                        }
                    }

                    else if (randomNumericalDiceVariant == 2) //ability dice
                    {
                        numOfBlueDiceRolled++;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject rolledFace = (isAntPendantItemUsed) ? Instantiate(abilityDice[5], randomAvailableSlot.position, Quaternion.identity) : Instantiate(abilityDice[RNGManager.instance.Get1to6() - 1], randomAvailableSlot.position, Quaternion.identity);

                        rolledFace.transform.SetParent(randomAvailableSlot);
                        rolledFace.transform.localScale = Vector3.one * diceScalingRatio;
                        rolledFace.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20, 20));

                        // Each ability die pays 2 × the licence's itemAmount silver.
                        if (isMagiciansLicenseItemUsed)
                        {
                            var magiciansLicense = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();

                            silverAmount += 2 * magiciansLicense.GetComponent<ItemInfo>().itemAmount;

                            UpdateSilverAmountText();
                        }
                    }

                    else if (randomNumericalDiceVariant == 3) //dismantle dice
                    {
                        numOfOrangeDiceRolled++;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject rolledFace = (isAntPendantItemUsed) ? Instantiate(dismantleDice[5], randomAvailableSlot.position, Quaternion.identity) : Instantiate(dismantleDice[RNGManager.instance.Get1to6() - 1], randomAvailableSlot.position, Quaternion.identity);

                        rolledFace.transform.SetParent(randomAvailableSlot);
                        rolledFace.transform.localScale = Vector3.one * diceScalingRatio;
                        rolledFace.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20, 20));
                    }

                    else if (randomNumericalDiceVariant == 4) //shield dice
                    {
                        numOfGrayDiceRolled++;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject rolledFace = (isAntPendantItemUsed) ? Instantiate(shieldDice[5], randomAvailableSlot.position, Quaternion.identity) : Instantiate(shieldDice[RNGManager.instance.Get1to6() - 1], randomAvailableSlot.position, Quaternion.identity);

                        rolledFace.transform.SetParent(randomAvailableSlot);
                        rolledFace.transform.localScale = Vector3.one * diceScalingRatio;
                        rolledFace.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20, 20));

                        if (isPotItemUsed)
                        {
                            var everlastingFire = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();

                            silverAmount += 2 * everlastingFire.GetComponent<ItemInfo>().itemAmount;

                            UpdateSilverAmountText();
                        }
                    }
                }

                else //special dice
                {
                    // A special die uses a prefab picked uniformly from specialDice. It ignores
                    // the Ant Pendant and does not touch the colour counters.
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject rolledFace = Instantiate(specialDice[UnityEngine.Random.Range(0, specialDice.Count)], randomAvailableSlot.position, Quaternion.identity);

                    rolledFace.transform.SetParent(randomAvailableSlot);
                    rolledFace.transform.localScale = Vector3.one * diceScalingRatio;
                    rolledFace.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20, 20));
                }
            }
        }

        else
        {
            Debug.Log("Active monsters do not include Special slot!");
            // Runs when no active enemy includes a special slot. Here dice fly from the roll
            // button to their slots instead of appearing in place.
            for (int i = 0; i < rollAmount; i++) //if none of the active monster cards include special exact slot, special dice won't be rolled
            {
                // Each die's kind is read from a random index of numericalDiceProbabilityList, so
                // the share of each value in the list sets its odds.
                int randomNumericalDiceVariant = numericalDiceProbabilityList[UnityEngine.Random.Range(0, numericalDiceProbabilityList.Count)];

                if (Save.instance.PlayerPrefs.GetInt("TutorialToggle") == 1)
                {
                    if (runInfoParser.currentStage == 1 || runInfoParser.currentStage == 2 || runInfoParser.currentStage == 3)
                    {
                        randomNumericalDiceVariant = 0;
                    }
                }

                if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
                {
                    if (randomNumericalDiceVariant == 1)
                    {
                        randomNumericalDiceVariant = 4;
                    }
                }

                // When the leftmost active monster is card 2080, every die is forced to the
                // regular kind. This runs after the shield swap, so it overrides it.
                if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2080)
                {
                    randomNumericalDiceVariant = 0;
                }

                if (activeMonsters.Count != 0)
                {
                    // In this loop, card 2048 anywhere among the active monsters also forces the
                    // regular kind for every die.
                    if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2048))
                    {
                        randomNumericalDiceVariant = 0;
                    }
                }

                if (randomNumericalDiceVariant == 0) //regular dice
                {
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    // rolledFace holds a prefab reference here, not an instance, until Instantiate
                    // below. That is why the later "== diceFaces[0]" test can compare by
                    // reference.
                    GameObject rolledFace = (isAntPendantItemUsed) ? diceFaces[5] : diceFaces[RNGManager.instance.Get1to6() - 1];

                    //bugfix for tutorial
                    if (totalRollCount == 1 && i == 0)
                    {
                        // The first die of the very first roll is set to index 5, overriding the
                        // random face and the Ant Pendant choice.
                        rolledFace = diceFaces[5];
                    }

                    // When exactly one Exact slot is still open, the second die of the roll has a
                    // 50% chance (Random.Range(0, 2) returns 0 or 1) of showing that slot's value.
                    // For example, diceSlotValue 3 selects diceFaces[2].
                    if (uncompletedExactMonsterSlots.Count == 1 && i == 1 && UnityEngine.Random.Range(0, 2) == 1) //bugfix for possible crash
                    {
                        rolledFace = diceFaces[uncompletedExactMonsterSlots[0].GetComponent<DiceSlot>().diceSlotValue - 1];
                    }

                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076) //"Remedy" card cursed randomize dice roll
                        {
                            // Range(0, 4) yields indices 0 to 3, so only the first four faces can
                            // come up. Because this line comes after the choices above, it
                            // replaces the Ant Pendant, first-roll and Exact-slot faces.
                            rolledFace = diceFaces[UnityEngine.Random.Range(0, 4)];
                        }

                        // Checked after the 2076 re-pick, so a face changed to index 0 there is
                        // also charged one gold.
                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && rolledFace == diceFaces[0]) //"Freshly Cut Roses" card cursed, a rolled one costs gold
                        {
                            goldAmount--;
                            UpdateGoldAmountText();
                        }
                    }

                    // The die is spawned at the roll button's position and travels to its slot
                    // over 0.25 seconds.
                    GameObject instantiatedDice = Instantiate(rolledFace, rollDiceButton.transform.position, Quaternion.identity);

                    LeanTween.move(instantiatedDice, randomAvailableSlot, 0.25f);
                    LeanTween.rotate(instantiatedDice, new Vector3(0f, 0f, UnityEngine.Random.Range(-20, 20)), 0.25f);

                    // Parenting happens at once rather than when the tween ends, so the slot's
                    // childCount is already 1 when the next die rebuilds availableSlots. This
                    // keeps two dice from picking the same slot.
                    instantiatedDice.transform.SetParent(randomAvailableSlot);
                    // The local scale is set after parenting, so diceScalingRatio applies relative
                    // to the slot.
                    instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;
                }

                else if (randomNumericalDiceVariant == 1) //healer dice
                {
                    // In this loop the healer counter goes up before any face overrides are
                    // applied.
                    numOfRedDiceRolled++;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject rolledFace = (isAntPendantItemUsed) ? healerDice[5] : healerDice[RNGManager.instance.Get1to6() - 1];

                    //bugfix for tutorial
                    if (totalRollCount == 1 && i == 0)
                    {
                        rolledFace = healerDice[5];
                    }

                    //bugfix for possible crash
                    if (uncompletedExactMonsterSlots.Count == 1 && i == 1 && UnityEngine.Random.Range(0, 2) == 1)
                    {
                        // The forced face indexes the healer set by diceSlotValue - 1, so a value
                        // of 5 picks healerDice[4].
                        rolledFace = healerDice[uncompletedExactMonsterSlots[0].GetComponent<DiceSlot>().diceSlotValue - 1];
                    }

                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076) //"Remedy" card cursed randomize dice roll
                        {
                            rolledFace = healerDice[UnityEngine.Random.Range(0, 4)];
                        }

                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && rolledFace == healerDice[0]) //"Freshly Cut Roses" card cursed, a rolled one costs gold
                        {
                            goldAmount--;
                            UpdateGoldAmountText();
                        }
                    }

                    // Each healer die adds 1 damage to the damage slot of every active 2047 card.
                    // With two such cards, a roll of three healer dice adds 3 damage to each.
                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                        {
                            foreach (var nurseGoblin in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                            {
                                nurseGoblin.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                            }
                        }
                    }

                    GameObject instantiatedDice = Instantiate(rolledFace, rollDiceButton.transform.position, Quaternion.identity);

                    LeanTween.move(instantiatedDice, randomAvailableSlot, 0.25f);
                    LeanTween.rotate(instantiatedDice, new Vector3(0f, 0f, UnityEngine.Random.Range(-20, 20)), 0.25f);

                    instantiatedDice.transform.SetParent(randomAvailableSlot);
                    instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;

                    // Everlasting Fire pays 2 × itemAmount silver for each healer die in this loop
                    // too.
                    if (isPotItemUsed)
                    {
                        var everlastingFire = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();

                        silverAmount += 2 * everlastingFire.GetComponent<ItemInfo>().itemAmount;

                        UpdateSilverAmountText();
                    }
                }

                else if (randomNumericalDiceVariant == 2) //ability dice
                {
                    // The ability counter is raised once per ability die for the tutorial checks
                    // after the loop.
                    numOfBlueDiceRolled++;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject rolledFace = (isAntPendantItemUsed) ? abilityDice[5] : abilityDice[RNGManager.instance.Get1to6() - 1];

                    //bugfix for tutorial
                    if (totalRollCount == 1 && i == 0)
                    {
                        rolledFace = abilityDice[5];
                    }

                    if (uncompletedExactMonsterSlots.Count == 1 && i == 1 && UnityEngine.Random.Range(0, 2) == 1) //bugfix for possible crash
                    {
                        rolledFace = abilityDice[uncompletedExactMonsterSlots[0].GetComponent<DiceSlot>().diceSlotValue - 1];
                    }

                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076) //"Remedy" card cursed randomize dice roll
                        {
                            // The 2076 rule re-picks from the first four ability faces, overriding
                            // earlier choices.
                            rolledFace = abilityDice[UnityEngine.Random.Range(0, 4)];
                        }

                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && rolledFace == abilityDice[0]) //"Freshly Cut Roses" card cursed, a rolled one costs gold
                        {
                            goldAmount--;
                            UpdateGoldAmountText();
                        }
                    }

                    // Ability dice also raise the damage of every active 2047 card by 1.
                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                        {
                            foreach (var nurseGoblin in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                            {
                                nurseGoblin.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                            }
                        }
                    }

                    GameObject instantiatedDice = Instantiate(rolledFace, rollDiceButton.transform.position, Quaternion.identity);

                    LeanTween.move(instantiatedDice, randomAvailableSlot, 0.25f);
                    LeanTween.rotate(instantiatedDice, new Vector3(0f, 0f, UnityEngine.Random.Range(-20, 20)), 0.25f);

                    instantiatedDice.transform.SetParent(randomAvailableSlot);
                    instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;

                    // Each ability die pays 2 × the licence's itemAmount silver.
                    if (isMagiciansLicenseItemUsed)
                    {
                        var magiciansLicense = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();

                        silverAmount += 2 * magiciansLicense.GetComponent<ItemInfo>().itemAmount;

                        UpdateSilverAmountText();
                    }
                }

                else if (randomNumericalDiceVariant == 3) //dismantle dice
                {
                    // The dismantle counter is raised once per dismantle die.
                    numOfOrangeDiceRolled++;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject rolledFace = (isAntPendantItemUsed) ? dismantleDice[5] : dismantleDice[RNGManager.instance.Get1to6() - 1];

                    //bugfix for tutorial
                    if (totalRollCount == 1 && i == 0)
                    {
                        rolledFace = dismantleDice[5];
                    }

                    if (uncompletedExactMonsterSlots.Count == 1 && i == 1 && UnityEngine.Random.Range(0, 2) == 1) //bugfix for possible crash
                    {
                        // The Exact-slot match picks the dismantle face at diceSlotValue - 1.
                        rolledFace = dismantleDice[uncompletedExactMonsterSlots[0].GetComponent<DiceSlot>().diceSlotValue - 1];
                    }

                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076) //"Remedy" card cursed randomize dice roll
                        {
                            rolledFace = dismantleDice[UnityEngine.Random.Range(0, 4)];
                        }

                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && rolledFace == dismantleDice[0]) //"Freshly Cut Roses" card cursed, a rolled one costs gold
                        {
                            goldAmount--;
                            UpdateGoldAmountText();
                        }
                    }

                    // Dismantle dice also raise the damage of every active 2047 card by 1. Among
                    // the dice in this loop, only regular dice leave those cards unchanged.
                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                        {
                            foreach (var nurseGoblin in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                            {
                                nurseGoblin.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                            }
                        }
                    }

                    GameObject instantiatedDice = Instantiate(rolledFace, rollDiceButton.transform.position, Quaternion.identity);

                    LeanTween.move(instantiatedDice, randomAvailableSlot, 0.25f);
                    LeanTween.rotate(instantiatedDice, new Vector3(0f, 0f, UnityEngine.Random.Range(-20, 20)), 0.25f);

                    instantiatedDice.transform.SetParent(randomAvailableSlot);
                    instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;
                }

                else if (randomNumericalDiceVariant == 4) //shield dice
                {
                    // The shield counter is raised once per shield die, including healer dice
                    // converted by the hero's includesShield.
                    numOfGrayDiceRolled++;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    var randomAvailableSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject rolledFace = (isAntPendantItemUsed) ? shieldDice[5] : shieldDice[RNGManager.instance.Get1to6() - 1];

                    //bugfix for tutorial
                    if (totalRollCount == 1 && i == 0)
                    {
                        rolledFace = shieldDice[5];
                    }

                    if (uncompletedExactMonsterSlots.Count == 1 && i == 1 && UnityEngine.Random.Range(0, 2) == 1) //bugfix for possible crash
                    {
                        // The Exact-slot match picks the shield face at diceSlotValue - 1.
                        rolledFace = shieldDice[uncompletedExactMonsterSlots[0].GetComponent<DiceSlot>().diceSlotValue - 1];
                    }

                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076) //"Remedy" card cursed randomize dice roll
                        {
                            rolledFace = shieldDice[UnityEngine.Random.Range(0, 4)];
                        }

                        if (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && rolledFace == shieldDice[0]) //"Freshly Cut Roses" card cursed, a rolled one costs gold
                        {
                            goldAmount--;
                            UpdateGoldAmountText();
                        }
                    }

                    // Shield dice also raise the damage of every active 2047 card by 1.
                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                        {
                            foreach (var nurseGoblin in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                            {
                                nurseGoblin.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                            }
                        }
                    }

                    GameObject instantiatedDice = Instantiate(rolledFace, rollDiceButton.transform.position, Quaternion.identity);

                    LeanTween.move(instantiatedDice, randomAvailableSlot, 0.25f);
                    LeanTween.rotate(instantiatedDice, new Vector3(0f, 0f, UnityEngine.Random.Range(-20, 20)), 0.25f);

                    instantiatedDice.transform.SetParent(randomAvailableSlot);
                    instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;

                    // Shield dice pay Everlasting Fire silver the same way healer dice do, 2 ×
                    // itemAmount each.
                    if (isPotItemUsed)
                    {
                        var everlastingFire = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();

                        silverAmount += 2 * everlastingFire.GetComponent<ItemInfo>().itemAmount;

                        UpdateSilverAmountText();
                    }
                }
            }
        }

        // Runs only after every die of this roll has been placed, so combinations see the full
        // roll.
        CheckForDiceRollCombinations();

        // A colour's tutorial shows when its running count is exactly 1 after a roll. Raising the
        // count past 1 right after showing it keeps the same tutorial from appearing on later
        // rolls.
        if (numOfRedDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9010);
            numOfRedDiceRolled++;
        }

        if (numOfBlueDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9011);
            numOfBlueDiceRolled++;
        }

        if (numOfOrangeDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9012);
            numOfOrangeDiceRolled++;
        }

        if (numOfGrayDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9013);
            numOfGrayDiceRolled++;
        }

        // A face whose name contains "6" among rolledDice triggers the shield items. The plain
        // version adds 2 × itemAmount shield and the version with id 17002 adds 4 × itemAmount, so
        // amounts of 1 give 2 and 4.
        if (rolledDice.Any(dice => dice.name.Contains("6")))
        {
            var cursedDiceMap = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7002).FirstOrDefault();
            var cursedDiceMapShiny = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17002).FirstOrDefault();

            if (isShieldItemUsed)
            {
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shieldSlot.GetComponent<DiceSlot>().AddShield(2 * cursedDiceMap.GetComponent<ItemInfo>().itemAmount);
            }
            if (isShinyShieldItemUsed)
            {
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shieldSlot.GetComponent<DiceSlot>().AddShield(4 * cursedDiceMapShiny.GetComponent<ItemInfo>().itemAmount);
            }
        }

        // Up to itemAmount entries of rolledDice, taken in list order, are dissolved and
        // re-enchanted. Entries whose names do not start with "Dice" are skipped without being
        // replaced by later ones.
        if (isChameleonTailItemUsed)
        {
            var chameleonTail = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Chameleon Tail").FirstOrDefault();

            for (int i = 0; i < chameleonTail.GetComponent<ItemInfo>().itemAmount; i++)
            {
                if (rolledDice.Count != 0 && i < rolledDice.Count && rolledDice[i].name.StartsWith("Dice"))
                {
                    // The parent slot and position are saved before DissolveDice, so EnchantDice
                    // can put the die back where it was.
                    rolledDice[i].GetComponent<Dice>().parentSlot = rolledDice[i].transform.parent;
                    rolledDice[i].GetComponent<Dice>().posBeforeDissolve = rolledDice[i].transform.position;
                    rolledDice[i].GetComponent<Dice>().DissolveDice();
                    // EnchantDice is called by name 0.6 seconds later, after the dissolve has run.
                    rolledDice[i].GetComponent<Dice>().Invoke("EnchantDice", 0.6f);
                }
            }

            // The flag is cleared, so the tail acts on this roll only.
            isChameleonTailItemUsed = false;
        }

        if (isHealersDiaryItemUsed)
        {
            for (int i = 0; i < numOfRedDiceBeforeTripling * 2; i++)
            {
                // Each pass removes the earliest 1 in the list, not necessarily one that was
                // appended. For example, [0,1,0,0,1,1] loses two 1s and becomes [0,0,0,1]. The
                // order changes but the counts return to what they were before the tripling, and
                // picks are by random index, so the odds return too.
                var itemToBeRemoved = numericalDiceProbabilityList.IndexOf(numericalDiceProbabilityList.Where(item => item == 1).FirstOrDefault());

                numericalDiceProbabilityList.RemoveAt(itemToBeRemoved);
            }

            isHealersDiaryItemUsed = false;
        }

        if (isSpellTomeItemUsed)
        {
            for (int i = 0; i < numOfBlueDiceBeforeTripling * 2; i++)
            {
                // Removes twice the stored count of 2s in the same way, restoring the list's
                // composition.
                var itemToBeRemoved = numericalDiceProbabilityList.IndexOf(numericalDiceProbabilityList.Where(item => item == 2).FirstOrDefault());

                numericalDiceProbabilityList.RemoveAt(itemToBeRemoved);
            }

            isSpellTomeItemUsed = false;
        }

        // An Executioner hero with isRollAmountModified set reverts the whole counter, and this
        // block also clears isGasLanternItemUsed.
        if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Executioner" && isRollAmountModified)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isGasLanternItemUsed = false;
        }

        // Each of these blocks subtracts the whole shared counter and then zeroes it, so the first
        // block that runs reverts every bonus and the later ones subtract 0. For example, Dice
        // Charm +2 and Dice of Need +1 give a counter of 3. The Dice Charm block subtracts 3, the
        // Dice of Need block subtracts 0, and rollAmount ends where it started.
        if (isGasLanternItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isGasLanternItemUsed = false;
        }

        if (isDragonsHornItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isDragonsHornItemUsed = false;
        }

        if (isSharksTeethItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isSharksTeethItemUsed = false;
        }

        // Clearing this flag after reverting means the next fourth roll sets it again from
        // inventory rather than reusing it.
        if (isDiceCharmItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isDiceCharmItemUsed = false;
        }

        if (isDiceOfNeedItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isDiceOfNeedItemUsed = false;
        }

        if (isShinyDiceOfNeedItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isShinyDiceOfNeedItemUsed = false;
        }

        if (isDuelistsCloakItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isDuelistsCloakItemUsed = false;
        }

        // The flintstone flag is set again on every roll while hero hp is below 10, so the bonus
        // returns each roll rather than staying in rollAmount.
        if (isNomadsFlintstoneItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isNomadsFlintstoneItemUsed = false;
        }

        if (isShieldOfRevengeItemUsed)
        {
            rollAmount -= rollAmountModificationCounter;

            UpdateRollButtonText();

            rollAmountModificationCounter = 0;

            isShieldOfRevengeItemUsed = false;
        }

        // The Ant Pendant fixes faces for a single roll only.
        if (isAntPendantItemUsed)
        {
            isAntPendantItemUsed = false;
        }

        // Unless a second roll was allowed before this press, the roll button is disabled and
        // hidden and the end-turn button takes its place.
        if (canDoubleRoll == false)
        {
            rollDiceButton.interactable = false;
            rollDiceButton.gameObject.SetActive(false);
            endTurnButton.gameObject.SetActive(true);
        }

        // On the roll just before a Dice Charm roll, the label previews the charm bonus. The early
        // return still resets canDoubleRoll first.
        if (totalRollCount % 4 == 3)
        {
            // At a count such as 3 or 7, the next press makes totalRollCount a multiple of 4. Only
            // the label changes here, and the actual bonus is added at the start of that press.
            // For example, rollAmount 5 and itemAmount 2 show "Roll (7)" while rollAmount stays 5.
            if (itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Dice Charm"))
            {
                var diceCharm = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Dice Charm").FirstOrDefault();

                rollDiceButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Roll (" + (rollAmount + diceCharm.GetComponent<ItemInfo>().itemAmount).ToString() + ")";

                canDoubleRoll = false;

                return;
            }
        }

        // canDoubleRoll is reset after every press, so each extra roll must be granted again
        // before the next press.
        canDoubleRoll = false;
    }
}
