/*
 * Runs the end-of-turn sequence as a coroutine on the board. First it applies item effects and
 * advances the turn counters. It then rebuilds the lists of active monster and boss cards and
 * applies card-id-specific effects: unfolding cards, resetting dice slots, raising damage,
 * changing gold and spawning minions through runInfoParser. Next it moves unused dice into free
 * holder slots, swaps the end-turn button for the roll button, waits 0.35 s, and re-marks the
 * holder dice. Last, it restores sleeping-bag slot states and calls
 * CheckIfAllMonstersAreDeadAndUpdateGameState. The card checks depend on activeMonsters and
 * activeBosses being rebuilt first, and on the counters already being incremented.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Steamworks;
using System;
using UnityEngine.SceneManagement;

public partial class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Must be started with StartCoroutine. Everything up to the single 0.35 s wait runs in one
    /// frame, so every card effect below is applied before any tween finishes.
    /// </summary>
    IEnumerator EndTurnOnClickRoutine()
    {

        // Sets the flag whenever a Tuning Dagger is anywhere in the inventory; nothing in this
        // method sets it back to false.
        if (itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Tuning Dagger"))
        {
            isTuningDaggerItemUsed = true;
        }

        // Heals the hero by the Sun Draught's itemAmount. The hero card is read as the first child
        // of heroCardSlot, and the item is looked up by its itemName.
        if (isSunDraughtItemUsed)
        {
            GameObject sunDraughtItem = GetComponent<BoardManager>().itemsInInventory
            .Where(item => item.GetComponent<ItemInfo>().itemName == "Sun Draught").FirstOrDefault();

            heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(sunDraughtItem.GetComponent<ItemInfo>().itemAmount);
        }

        // Both counters are incremented before any check below, so the turnCounter == 3 and == 5
        // tests and the totalTurnCount == 1 tutorial test all see the new value. For example, a
        // turnCounter of 2 on entry satisfies the == 3 test.
        turnCounter += 1;
        totalTurnCount += 1;

        // Clears the per-turn dice tracking so that nothing from the finished turn carries over
        // into the next roll.
        rolledDice.Clear();
        
        lastDroppedDiceName = string.Empty;
        lastCompletedDiceSlot = null;

        // Keeps only monster cards that are neither folded nor parented under an object named
        // "Stack", sorted by parent x in descending order. Index 0 is therefore the rightmost card
        // and Count - 1 the leftmost: parents at x = -2, 0 and 3 come out as 3, 0, -2. Most
        // monster checks below look only at that last, leftmost element.
        activeMonsters = GameObject.FindGameObjectsWithTag("MonsterCard")
        .Where(monsterCard => monsterCard.transform.parent.name != "Stack" && !monsterCard.GetComponent<MonsterCardInfo>().isFolded)
        .OrderByDescending(monsterCard => monsterCard.transform.parent.position.x)
        .ToList();

        // Filtered and sorted the same way as the monsters, but the boss checks below read only
        // index 0, the rightmost boss.
        activeBosses = GameObject.FindGameObjectsWithTag("BossCard")
        .Where(bossCard => bossCard.transform.parent.name != "Stack" && !bossCard.GetComponent<BossCardInfo>().isFolded)
        .OrderByDescending(bossCard => bossCard.transform.parent.position.x)
        .ToList();   

        // With boss 5003 in front, this loop scans every MonsterCard-tagged object, including
        // folded cards and cards under Stack, rather than activeMonsters.
        if (activeBosses.Count != 0 && activeBosses[0].GetComponent<BossCardInfo>().cardId == 5003)
        {
            foreach (GameObject monsterCard in GameObject.FindGameObjectsWithTag("MonsterCard"))
            {
                // The unfold needs willUnfold already set on entry. A card found folded with
                // willUnfold false only gets the flag from the block below, so it cannot unfold
                // during the same call.
                if (monsterCard.GetComponent<MonsterCardInfo>().isFolded && monsterCard.GetComponent<MonsterCardInfo>().cardId == 2033 && monsterCard.GetComponent<MonsterCardInfo>().willUnfold
                || monsterCard.GetComponent<MonsterCardInfo>().isFolded && monsterCard.GetComponent<MonsterCardInfo>().cardId == 2034 && monsterCard.GetComponent<MonsterCardInfo>().willUnfold)
                {
                    // Clears the flag before unfolding, so the unfold is consumed; the block below
                    // can only set it again while the card still reads as folded.
                    monsterCard.GetComponent<MonsterCardInfo>().willUnfold = false;

                    monsterCard.GetComponent<MonsterCardInfo>().PlayUnfoldAnimation();

                    // Rebuilds each slot from scratch: the condition is marked unmet, the collider
                    // is enabled so it accepts dice again, and the name is restored from
                    // diceSlotInfo[i] before ParseDiceSlotInfo receives the slot. diceSlotInfo
                    // needs at least as many entries as diceSlotsWithSiblings.
                    for (int i = 0; i < monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings.Count; i++)
                    {
                        // Reset dice slot state to unfinished
                        monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                        monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                        monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].name = monsterCard.GetComponent<MonsterCardInfo>().diceSlotInfo[i];
                        monsterCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i]);

                        // A Double or Triple slot is also tracked on the DiceSlot two levels up,
                        // so that grandparent is marked unmet as well.
                        if (monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].name == "Double" || monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].name == "Triple")
                        {
                            monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                        }
                    }
                }

                if (monsterCard.GetComponent<MonsterCardInfo>().isFolded && monsterCard.GetComponent<MonsterCardInfo>().cardId == 2033
                || monsterCard.GetComponent<MonsterCardInfo>().isFolded && monsterCard.GetComponent<MonsterCardInfo>().cardId == 2034)
                {
                    monsterCard.GetComponent<MonsterCardInfo>().willUnfold = true;
                }
            }     
        }

        // Only the slots on the BossCard-tagged object that are still unmet are rebuilt; slots
        // that are already met keep their state.
        if (activeBosses.Count != 0 && activeBosses[0].GetComponent<BossCardInfo>().cardId == 5002)
        {
            GameObject bossCard = GameObject.FindGameObjectWithTag("BossCard");

            for (int i = 0; i < bossCard.GetComponent<BossCardInfo>().diceSlots.Count; i++)
            {
                if (!bossCard.GetComponent<BossCardInfo>().diceSlots[i].GetComponent<DiceSlot>().isConditionMet)
                {
                    // Reset dice slot state to unfinished
                    bossCard.GetComponent<BossCardInfo>().diceSlots[i].GetComponent<DiceSlot>().isConditionMet = false;
                    bossCard.GetComponent<BossCardInfo>().diceSlots[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                    bossCard.GetComponent<BossCardInfo>().diceSlots[i].name = bossCard.GetComponent<BossCardInfo>().diceSlotInfo[i];
                    bossCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(bossCard.GetComponent<BossCardInfo>().diceSlots[i]);
                }
            }

            // Scans every MonsterCard-tagged object. Folded 2001 cards are unfolded with fresh
            // slots, and every other card, Stack cards included, gets IncreaseEnemyDamage(1).
            foreach (GameObject monsterCard in GameObject.FindGameObjectsWithTag("MonsterCard"))
            {
                if (monsterCard.GetComponent<MonsterCardInfo>().isFolded && monsterCard.GetComponent<MonsterCardInfo>().cardId == 2001)
                {
                    monsterCard.GetComponent<MonsterCardInfo>().PlayUnfoldAnimation();

                    for (int i = 0; i < monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings.Count; i++)
                    {
                        // Reset dice slot state to unfinished
                        monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                        monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                        monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].name = monsterCard.GetComponent<MonsterCardInfo>().diceSlotInfo[i];
                        monsterCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i]);

                        // Sets damage and actualDamage to 3 and shows damageSprites[3] to match.
                        // This runs once per slot, but it always writes the same values.
                        monsterCard.GetComponent<MonsterCardInfo>().damage = 3;
                        monsterCard.GetComponent<MonsterCardInfo>().actualDamage = 3;
                        monsterCard.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<Image>().sprite = damageSprites[3];

                        if (monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].name == "Double" || monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].name == "Triple")
                        {
                            monsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                        }
                    }
                }
                else
                {
                    monsterCard.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                }
            }
            
        }

        // When the leftmost active monster is 2078, every one of its diceSlots is reset, met or
        // not, so its progress starts over each turn.
        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2078)
        {
            GameObject monsterCard = activeMonsters[activeMonsters.Count - 1];

            for (int i = 0; i < monsterCard.GetComponent<MonsterCardInfo>().diceSlots.Count; i++)
            {
                // Reset dice slot state to unfinished
                monsterCard.GetComponent<MonsterCardInfo>().diceSlots[i].GetComponent<DiceSlot>().isConditionMet = false;
                monsterCard.GetComponent<MonsterCardInfo>().diceSlots[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                monsterCard.GetComponent<MonsterCardInfo>().diceSlots[i].name = monsterCard.GetComponent<MonsterCardInfo>().diceSlotInfo[i];
                monsterCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(monsterCard.GetComponent<MonsterCardInfo>().diceSlots[i]);
            }
        }

        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2082)
        {
            // Takes one gold per end of turn while 2078's neighbour check passes for 2082; the
            // code sets no lower bound here, and the text is refreshed right after.
            goldAmount -= 1;
            UpdateGoldAmountText();
        }

        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2084)
        {
            // Sums itemAmount over every inventory item and deals the total to the hero. Items
            // with amounts 2 and 3 give DamagePlayer(5, 0), and an empty inventory gives 0.
            int totalItemAmount = 0;

            foreach (GameObject item in itemsInInventory)
            {
                totalItemAmount += item.GetComponent<ItemInfo>().itemAmount;
            }
            
            heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(totalItemAmount, 0);
        }

        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2075)
        {
            foreach (GameObject diceSlot in activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().diceSlots)
            {
                // Only unmet slots whose name begins with "Total" grow. The number after the
                // five-character prefix is parsed and raised by 5, and hp and actualHP rise by the
                // same amount.
                if (diceSlot.name.StartsWith("Total") && !diceSlot.GetComponent<DiceSlot>().isConditionMet)
                {
                    // For example, "Total12" becomes "Total17" and the sprite becomes
                    // totalSprites[17]. totalSprites needs an entry at every value the slot can
                    // reach.
                    diceSlot.name = "Total" + (int.Parse(diceSlot.name.Substring(5)) + 5);
                    diceSlot.GetComponent<Image>().sprite = totalSprites[int.Parse(diceSlot.name.Substring(5))];
                    diceSlot.GetComponent<DiceSlot>().hp += 5;
                    diceSlot.GetComponent<DiceSlot>().actualHP += 5;
                }
            }
        }

        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2087 && turnCounter == 3)
        {
            // FoldTrueBeggar is invoked by name 1.5 s later, and only on the end of turn where the
            // incremented turnCounter equals 3.
            Invoke("FoldTrueBeggar", 1.5f);
        }
        
        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2093 && turnCounter == 5)
        {
            // Gold is set to zero rather than reduced, and only when the incremented turnCounter
            // is exactly 5.
            goldAmount = 0;
            UpdateGoldAmountText();
        }
        
        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2085)
        {
            // The card with id 2052 is always the one queued here; the lookup happens even if no
            // slot turns out to be free.
            MonsterCard goldenKnight = runInfoParser.monsters.GetMonsterCardById(2052);

            // Every spawn block uses this two-step test. An empty monster slot must exist, and the
            // first empty one in monsterCardSlots order must not be monsterCardSlots[5]. If slots
            // 0–4 are full and only 5 is empty, nothing spawns.
            if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != null)
            {
                if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != runInfoParser.monsterCardSlots[5])
                {
                    // Spawning is indirect: the card is added to selectedMonsters, the flag is
                    // set, and runInfoParser.PlaceCards is started as a separate coroutine to
                    // place it.
                    runInfoParser.selectedMonsters.Add(goldenKnight);
                    didMinibossSpawnMinion = true;
                    StartCoroutine(runInfoParser.PlaceCards());
                }
            }
        }

        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2077)
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so any index
            // from 0 to Count - 1 can be chosen from the tier-2 cards.
            MonsterCard randomTierTwoMonster = runInfoParser.monsters.GetMonsterCardsByTier(2)[UnityEngine.Random.Range(0, runInfoParser.monsters.GetMonsterCardsByTier(2).ToList().Count)];

            if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != null)
            {
                if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != runInfoParser.monsterCardSlots[5])
                {
                    runInfoParser.selectedMonsters.Add(randomTierTwoMonster);
                    didMinibossSpawnMinion = true;
                    StartCoroutine(runInfoParser.PlaceCards());
                }
            }
        }

        if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2089)
        {
            // One of these four ids is picked with equal chance before the free-slot test.
            int[] randomTrashin = {2022, 2028, 2057, 2058};
            MonsterCard randomMonster = runInfoParser.monsters.GetMonsterCardById(randomTrashin[UnityEngine.Random.Range(0, randomTrashin.Length)]);

            if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != null)
            {

                if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != runInfoParser.monsterCardSlots[5])
                {
                    runInfoParser.selectedMonsters.Add(randomMonster);
                    didMinibossSpawnMinion = true;
                    StartCoroutine(runInfoParser.PlaceCards());
                }
            
            }
        }

        if (activeMonsters.Count != 0)
        {
            // Only the first active 2072 card is used, even if several are present. Its current
            // damage value is passed as the increase, so damage 4 gives IncreaseEnemyDamage(4).
            if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2072))
            {
                GameObject executioner = activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2072).FirstOrDefault();
                executioner.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(executioner.GetComponent<MonsterCardInfo>().damage);
            } 
        }

        if (activeBosses.Count != 0 && activeBosses[0].GetComponent<BossCardInfo>().cardId == 5011)
        {
            // Adds 2 to the BossCard-tagged object's damage each end of turn while boss 5011 is in
            // front.
            GameObject.FindGameObjectWithTag("BossCard").GetComponent<BossCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(2);
        } 

        if (activeBosses.Count != 0 && activeBosses[0].GetComponent<BossCardInfo>().cardId == 5006)
        {
            // The spawn pool is every monster whose Tier is not 10.
            List<MonsterCard> minions = runInfoParser.monsters.monsters.Where(monster => monster.Tier != 10).ToList();

            if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != null)
            {

                if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != runInfoParser.monsterCardSlots[5])
                {
                    runInfoParser.selectedMonsters.Add(minions[UnityEngine.Random.Range(0, minions.Count)]);
                    didBossSpawnMinion = true;
                    StartCoroutine(runInfoParser.PlaceCards());
                }
            
            }
        }

        if (activeBosses.Count != 0 && activeBosses[0].GetComponent<BossCardInfo>().cardId == 5007)
        {
            // Boss 5007 always queues card 2035, and boss 5005 below always queues card 2004, each
            // behind the same free-slot test.
            MonsterCard spawnedMinion = runInfoParser.monsters.GetMonsterCardById(2035);

            if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != null)
            {
                if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != runInfoParser.monsterCardSlots[5])
                {
                    runInfoParser.selectedMonsters.Add(spawnedMinion);
                    didBossSpawnMinion = true;
                    StartCoroutine(runInfoParser.PlaceCards());
                }
            
            }
        }

        if (activeBosses.Count != 0 && activeBosses[0].GetComponent<BossCardInfo>().cardId == 5005)
        {
            MonsterCard spawnedMinion = runInfoParser.monsters.GetMonsterCardById(2004);

            if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != null)
            {
                if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != runInfoParser.monsterCardSlots[5])
                {
                    runInfoParser.selectedMonsters.Add(spawnedMinion);
                    didBossSpawnMinion = true;
                    StartCoroutine(runInfoParser.PlaceCards());
                }
            
            }
        }

        if (activeBosses.Count != 0 && activeBosses[0].GetComponent<BossCardInfo>().cardId == 5001)
        {
            // Picks one of three ids with equal chance. Unlike the other boss spawns, this one
            // sets didMinibossSpawnMinion.
            int[] randomMonsterId = { 2024, 2068, 2013 };
            MonsterCard spawnedMinion = runInfoParser.monsters.GetMonsterCardById(randomMonsterId[UnityEngine.Random.Range(0, randomMonsterId.Length)]);

            if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != null)
            {
                if (runInfoParser.monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault() != runInfoParser.monsterCardSlots[5])
                {
                    runInfoParser.selectedMonsters.Add(spawnedMinion);
                    didMinibossSpawnMinion = true;
                    StartCoroutine(runInfoParser.PlaceCards());
                }
            
            }
        }

        if (activeMonsters.Count != 0)
        {
            if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2003))
            {
                // Each 2003 card applies the increase once, so two of them raise every matching
                // slot by 2.
                foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2003).ToList())
                {
                    // Targets every DiceSlot-tagged object in the scene, on any card. It skips met
                    // slots, slots showing lockedSlotSprite, and names that don't start with
                    // "Total"; "Total8" becomes "Total9" with totalSprites[9].
                    foreach (GameObject diceSlot in GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Total") && !slot.GetComponent<DiceSlot>().isConditionMet 
                    && slot.GetComponent<Image>().sprite != GetComponent<BoardManager>().lockedSlotSprite))
                    {
                        diceSlot.name = "Total" + (int.Parse(diceSlot.name.Substring(5)) + 1);
                        diceSlot.GetComponent<Image>().sprite = totalSprites[int.Parse(diceSlot.name.Substring(5))];
                        diceSlot.GetComponent<DiceSlot>().hp += 1;
                        diceSlot.GetComponent<DiceSlot>().actualHP += 1;
                    }
                }
            }   
        }

        // First Strike
        if (activeMonsters.Count != 0)
        {
            // The flag is cleared on every active monster that had it set, so first strike applies
            // only up to this end of turn.
            foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().isFirstAttacker))
            {
                monster.GetComponent<MonsterCardInfo>().isFirstAttacker = false;
            }  
                
        }

        // Shows the tutorial step only when the toggle is on, this is the first end of turn of the
        // run, and at least one monster or boss is active. The frame prefab is placed under the
        // hero's HP slot.
        if (Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0) == 1 && totalTurnCount == 1)
        {
            if (activeMonsters.Count != 0 || activeBosses.Count != 0)
            {
                GetComponent<TutorialManager>().ShowTutorial(9005);
                Instantiate(tutorialDiceSlotFramePrefab, heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.transform);
            } 
        }

        // Both coin collections are delayed 0.35 s, matching the coroutine's wait below.
        Invoke("CollectUncollectedSilverCoins", 0.35f);
        Invoke("CollectUncollectedGoldCoins", 0.35f);

        // Both lists are snapshots taken before any die is moved, so dice that get parented to
        // holder slots below are not picked up again.
        unusedDice = GameObject.FindGameObjectsWithTag("Dice").Where(dice => dice.GetComponent<Dice>().isDiceUsed == false).ToList();
        unusedSpecialDice = GameObject.FindGameObjectsWithTag("SpecialDice").Where(dice => dice.GetComponent<SpecialDice>().isDiceUsed == false).ToList();

        if (unusedDice.Count > 0)
        {
            foreach (GameObject dice in unusedDice)
            {
                // Each die takes the first active, empty holder slot. SetParent runs right away,
                // so that slot's childCount becomes 1 and the next die picks a different slot.
                GameObject slot = diceHolder.GetComponent<DiceHolder>().holderSlots.Where(slot => slot.activeInHierarchy == true && slot.transform.childCount == 0).FirstOrDefault();
                // When no slot is free, the die is neither moved nor marked used, so it still has
                // isDiceUsed false when DissolveUnusedDice runs.
                if (slot != null)
                {
                    LeanTween.move(dice, slot.transform.position, 0.25f);
                    LeanTween.rotateZ(dice, 0, 0.25f);
                    dice.transform.SetParent(slot.transform);
                    dice.GetComponent<Dice>().isDiceUsed = true;
                }
            }
        }

        if (unusedSpecialDice.Count > 0)
        {
            foreach (GameObject dice in unusedSpecialDice)
            {
                // Special dice compete for the same holder slots, after the normal dice have
                // already taken theirs.
                GameObject slot = diceHolder.GetComponent<DiceHolder>().holderSlots.Where(slot => slot.activeInHierarchy == true && slot.transform.childCount == 0).FirstOrDefault();
                if (slot != null)
                {
                    LeanTween.move(dice, slot.transform.position, 0.25f);
                    LeanTween.rotateZ(dice, 0, 0.25f);
                    dice.transform.SetParent(slot.transform);
                    dice.GetComponent<SpecialDice>().isDiceUsed = true;
                }
            }
        }

        DissolveUnusedDice();

        // Only rolling is offered from here on, even while the wait and the coin collections are
        // still pending.
        endTurnButton.gameObject.SetActive(false);
        rollDiceButton.gameObject.SetActive(true);

        // The wait is longer than the 0.25 s tweens, so dice have reached their holder slots
        // before they are marked as sitting on a slot. Special dice and tutorial frames in the
        // holder are left as they are.
        yield return new WaitForSeconds(0.35f);

        foreach (GameObject slot in diceHolder.GetComponent<DiceHolder>().holderSlots)
        {
            // Only the first child of each slot is checked, and it must carry a Dice component.
            if (slot.activeInHierarchy && slot.transform.childCount != 0 && slot.transform.GetChild(0).GetComponent<Dice>() != null)
            {
                slot.transform.GetChild(0).GetComponent<Dice>().isDiceUsed = true;
                slot.transform.GetChild(0).GetComponent<Dice>().isOnDiceSlot = true;
            }
        }

        if (isSleepingBagItemUsed)
        {
            // The hero is looked up by tag here rather than through heroCardSlot. The slot list
            // and tempdiceSlotStates are read in parallel by index, so they need matching lengths.
            HeroCardInfo heroCardInfo = GameObject.FindGameObjectWithTag("HeroCard").GetComponent<HeroCardInfo>();
            List<GameObject> diceSlots = heroCardInfo.tempDiceSlotsWithSiblings;

            for (int i = 0; i < diceSlots.Count; i++)
            {
                heroCardInfo.ParseDiceSlotInfo(diceSlots[i]);
                // The saved met state is applied after ParseDiceSlotInfo, so the parse cannot
                // overwrite the restored value.
                diceSlots[i].GetComponent<DiceSlot>().isConditionMet = heroCardInfo.tempdiceSlotStates[i];

                // An unmet child of a slot whose parent name starts with Double or Triple marks
                // the grandparent unmet, so the group as a whole reads as unfinished.
                if (diceSlots[i].transform.parent.name.StartsWith("Double") || diceSlots[i].transform.parent.name.StartsWith("Triple"))
                {
                    if (!diceSlots[i].GetComponent<DiceSlot>().isConditionMet)
                    {
                        diceSlots[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                    }
                }
                // Met slots show conditionMetSprite and have their collider disabled so they
                // reject dice; unmet slots have it enabled so they accept dice.
                if (diceSlots[i].GetComponent<DiceSlot>().isConditionMet)
                {
                    diceSlots[i].GetComponent<Image>().sprite = diceSlots[i].GetComponent<DiceSlot>().conditionMetSprite;
                    diceSlots[i].GetComponent<BoxCollider2D>().enabled = false;
                }
                else
                {
                    diceSlots[i].GetComponent<BoxCollider2D>().enabled = true;
                }
            }
            heroCardInfo.UpdateDiceSlotStatus();

            // Cleared after the restore so the saved states are applied only on this one end of
            // turn.
            isSleepingBagItemUsed = false;
        }
        
        if (didUseLucentDaggerThisTurn)
        {
            // The Lucent Dagger flag lasts a single turn and is reset here.
            didUseLucentDaggerThisTurn = false;
        }
        // Runs last, after every damage change, spawn request and slot reset, so the game-state
        // check sees the board in its final state for this turn.
        CheckIfAllMonstersAreDeadAndUpdateGameState();
        yield break;
    }
}
