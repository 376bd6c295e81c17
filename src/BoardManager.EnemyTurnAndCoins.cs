/*
 * Runs the enemies' side of a turn and keeps the coin and dice bookkeeping around it.
 * MonsterAttack is the main path. It rebuilds the shared activeMonsters and activeBosses lists,
 * applies status effects and then counts their rounds down, resets damage values, and lets each
 * card attack in turn with half-second gaps. It then resolves item effects and hands control back
 * to the player turn while the hero has hp left. FoldTrueBeggar later reads the same
 * activeMonsters list. The other helpers dissolve leftover dice, fly loose coins to the bag
 * through staggered coroutines, and keep the silver and gold counters and their texts in step.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System;

public partial class BoardManager : MonoBehaviour
{
    private void CollectUncollectedSilverCoins()
    {
        // StartCoroutine returns at once, so the coins are still moving when this method ends.
        StartCoroutine(CollectSilverCoins());
    }

    private void CollectUncollectedGoldCoins()
    {
        StartCoroutine(CollectGoldCoins());
    }

    /// <summary>
    /// Meets every still unmet dice slot on the last card of activeMonsters, with no delay. When
    /// MonsterAttack built that list, it sorted cards by descending square x, so Last() is the card
    /// with the smallest x. Slots that are inactive in the hierarchy are left alone.
    /// </summary>
    public void FoldTrueBeggar()
    {
        foreach (GameObject slot in activeMonsters.Last().GetComponent<MonsterCardInfo>().diceSlots)
        {
            if (!slot.GetComponent<DiceSlot>().isConditionMet && slot.activeInHierarchy)
            {
                slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
            }
        }
    }

    // Dissolves every unused dice and special dice, including dice left on the board.
    // With the Gambler's Purse item, each dissolved dice awards silver coins.
    private void DissolveUnusedDice()
    {
        // FindGameObjectsWithTag only returns active objects, so dice that are already hidden are
        // not picked up here.
        unusedDice = GameObject.FindGameObjectsWithTag("Dice").Where(dice => dice.GetComponent<Dice>().isDiceUsed == false).ToList();
        unusedSpecialDice = GameObject.FindGameObjectsWithTag("SpecialDice").Where(dice => dice.GetComponent<SpecialDice>().isDiceUsed == false).ToList();

        // Dice still lying on the board are added whether or not they count as used. A dice that
        // is already in the list is not added again.
        foreach (GameObject dice in GameObject.FindGameObjectsWithTag("Dice").Where(dice => dice.transform.parent.name == "Board" && !unusedDice.Contains(dice)))
        {
            unusedDice.Add(dice);
        }

        if (unusedDice.Count > 0)
        {
            foreach(GameObject dice in unusedDice)
            {
                dice.GetComponent<Dice>().DissolveDice();

                // Gambler's Purse item condition
                if (isGamblersPurseItemUsed)
                {
                    // The purse is looked up again for every dice, so each one adds itemAmount
                    // silver. For example, three dice with an itemAmount of 2 add 6 silver, and
                    // the gold conversion is checked after each single award.
                    GameObject targetItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Gambler's Purse").FirstOrDefault();

                    silverAmount += targetItem.GetComponent<ItemInfo>().itemAmount;
                    UpdateSilverAmountText();
                }
                
            }
        }

        if (unusedSpecialDice.Count > 0)
        {
            foreach(GameObject dice in unusedSpecialDice)
            {
                dice.GetComponent<SpecialDice>().DissolveDice();

                // Gambler's Purse item condition
                if (isGamblersPurseItemUsed)
                {
                    GameObject targetItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Gambler's Purse").FirstOrDefault();

                    silverAmount += targetItem.GetComponent<ItemInfo>().itemAmount;
                    UpdateSilverAmountText();
                }
            }
        }
    }

    // Update the remaining rounds for each status effects on all active squares
    // Update the alpha count of status effect icons as well, hiding icons whose
    // remaining rounds is zero
    private void UpdateRemainingTurnsForActiveStates()
    {
        // Only cards that carry at least one state are visited; a card whose states have all run
        // out is skipped.
        debuffedMonsters = activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().monsterStates.Count != 0).ToList();

        if (debuffedMonsters.Count > 0)
        {
            foreach (GameObject monster in debuffedMonsters)
            {
                // The loop walks a copied list of the dictionary entries, so the live dictionary
                // can have values changed and keys removed inside it. For example, {Bleeding: 2,
                // Poisoned: 1} becomes {Bleeding: 1}.
                foreach (var state in monster.GetComponent<MonsterCardInfo>().monsterStates.ToList())
                {
                    monster.GetComponent<MonsterCardInfo>().monsterStates[state.Key] = state.Value - 1;

                    if (monster.GetComponent<MonsterCardInfo>().monsterStates[state.Key] == 0)
                    {
                        monster.GetComponent<MonsterCardInfo>().monsterStates.Remove(state.Key);
                    }
                }

                // The icon counters are kept apart from the dictionary: each visible icon's number
                // is read from its first child text, lowered by one and written back.
                foreach (Image icon in monster.GetComponent<MonsterCardInfo>().monsterStateIcons.Where(icon => icon.gameObject.activeInHierarchy == true))
                {
                    // The child text must hold a plain integer; int.Parse throws on anything else.
                    int remainingTurn = int.Parse(icon.transform.GetChild(0).GetComponent<TMP_Text>().text);
                    icon.transform.GetChild(0).GetComponent<TMP_Text>().text = (remainingTurn - 1).ToString();

                    // An icon that reaches "0" fades out over 0.25 s. Only when the fade completes
                    // is it deactivated and its sprite reset to slotBG, so it stays active during
                    // the fade.
                    if (icon.transform.GetChild(0).GetComponent<TMP_Text>().text == "0")
                    {
                        LeanTween.alphaCanvas(icon.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete( ( ) => {
                            icon.gameObject.SetActive(false);
                            icon.sprite = slotBG;
                        });
                        
                    }
                }
            }
        }

        // Bosses get the same countdown, using bossStates and bossStateIcons.
        debuffedBosses = activeBosses.Where(boss => boss.GetComponent<BossCardInfo>().bossStates.Count != 0).ToList();

        if (debuffedBosses.Count > 0)
        {
            foreach (GameObject boss in debuffedBosses)
            {
                foreach (var state in boss.GetComponent<BossCardInfo>().bossStates.ToList())
                {
                    boss.GetComponent<BossCardInfo>().bossStates[state.Key] = state.Value - 1;

                    if (boss.GetComponent<BossCardInfo>().bossStates[state.Key] == 0)
                    {
                        boss.GetComponent<BossCardInfo>().bossStates.Remove(state.Key);
                    }
                }

                foreach (Image icon in boss.GetComponent<BossCardInfo>().bossStateIcons.Where(icon => icon.gameObject.activeInHierarchy == true))
                {
                    int remainingTurn = int.Parse(icon.transform.GetChild(0).GetComponent<TMP_Text>().text);
                    icon.transform.GetChild(0).GetComponent<TMP_Text>().text = (remainingTurn - 1).ToString();

                    if (icon.transform.GetChild(0).GetComponent<TMP_Text>().text == "0")
                    {
                        LeanTween.alphaCanvas(icon.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete( ( ) => {
                            icon.gameObject.SetActive(false);
                            icon.sprite = slotBG;
                        });
                        
                    }
                }
            }
        }
        
    }

    private IEnumerator MonsterAttack()
    {
        // Cards whose parent is named "Stack" and folded cards are left out. The rest are ordered
        // by their parent square's x, highest first, so attacks run from the largest x to the
        // smallest.
        activeMonsters = GameObject.FindGameObjectsWithTag("MonsterCard").Where(monsterCard => monsterCard.transform.parent.name != "Stack" && monsterCard.GetComponent<MonsterCardInfo>().isFolded == false).OrderByDescending(monsterCard => monsterCard.transform.parent.position.x).ToList();
        activeBosses =GameObject.FindGameObjectsWithTag("BossCard").Where(bossCard => bossCard.transform.parent.name != "Stack" && bossCard.GetComponent<BossCardInfo>().isFolded == false).OrderByDescending(bossCard => bossCard.transform.parent.position.x).ToList();
        
        // Effects are applied before durations drop, so a state with one round left still acts
        // this turn and is removed straight after. UpdateRemainingTurnsForActiveStates rebuilds
        // its own list, so a burn that has just spread is counted down in this same call.
        ApplyStatusEffects();
        UpdateRemainingTurnsForActiveStates();
        
        if (activeBosses.Count > 0)
        {
            foreach (GameObject boss in activeBosses)
            {
                // Bosses with card id 5011 or 5009 keep whatever damage they already have; every
                // other boss is reset to its base value.
                if (boss.GetComponent<BossCardInfo>().cardId != 5011)
                {
                    if (boss.GetComponent<BossCardInfo>().cardId != 5009)
                    {
                        // Damage is the base Damage less the dismantle total, and the same number
                        // picks the damage sprite. For example, Damage 5 with totalDismantleValue
                        // 2 sets damage to 3 and shows damageSprites[3], so that index has to
                        // exist in the array.
                        boss.GetComponent<BossCardInfo>().damage = boss.GetComponent<BossCardInfo>().boss.Damage - boss.GetComponent<BossCardInfo>().totalDismantleValue;
                        boss.GetComponent<BossCardInfo>().actualDamage = boss.GetComponent<BossCardInfo>().boss.Damage - boss.GetComponent<BossCardInfo>().totalDismantleValue;
                        boss.GetComponent<BossCardInfo>().damageSlot.GetComponent<Image>().sprite = damageSprites[boss.GetComponent<BossCardInfo>().boss.Damage - boss.GetComponent<BossCardInfo>().totalDismantleValue];
                    }
                }
            }

            foreach (GameObject boss in activeBosses)
            {
                // A silenced boss skips its attack, and the silence is removed so the boss attacks
                // again next turn. Both branches wait 0.5 s so the pacing stays even.
                if (!boss.GetComponent<BossCardInfo>().isSilenced)
                {
                    boss.GetComponent<BossCardInfo>().DealDamage();
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    boss.GetComponent<BossCardInfo>().RemoveSilenceEffect();
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }

        if (activeMonsters.Count > 0)
        {
            foreach (GameObject monster in activeMonsters)
            {
                // Monster damage is only reset when isDungeonMasterSummoned is false, at least one
                // boss is active, and the first boss in the sorted list does not have card id
                // 5002. With no active boss, monsters keep their current damage.
                if (!isDungeonMasterSummoned)
                {
                    if (activeBosses.Count > 0)
                    {
                        if (activeBosses[0].GetComponent<BossCardInfo>().cardId != 5002)
                        {
                            monster.GetComponent<MonsterCardInfo>().damage = monster.GetComponent<MonsterCardInfo>().monster.Damage - monster.GetComponent<MonsterCardInfo>().totalDismantleValue;
                            monster.GetComponent<MonsterCardInfo>().actualDamage = monster.GetComponent<MonsterCardInfo>().monster.Damage - monster.GetComponent<MonsterCardInfo>().totalDismantleValue;
                            monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<Image>().sprite = damageSprites[monster.GetComponent<MonsterCardInfo>().monster.Damage - monster.GetComponent<MonsterCardInfo>().totalDismantleValue];
                        }
                    }
                }
            }

            foreach (GameObject monster in activeMonsters)
            {
                if (!monster.GetComponent<MonsterCardInfo>().isSilenced)
                {
                    // Random.Range with int bounds excludes the upper bound, so this returns 0–9,
                    // and the check passes one time in ten. The flag is set before DealDamage
                    // runs.
                    if (isParryingShieldItemUsed && UnityEngine.Random.Range(0, 10) == 1)
                    {
                        monster.GetComponent<MonsterCardInfo>().willFold = true;
                    }

                    monster.GetComponent<MonsterCardInfo>().DealDamage();
                    // This counter is not reset here, so it keeps rising across turns. Only the
                    // attack that brings it to exactly 1 can receive the Briar Sword mark.
                    numOfEnemiesAttackedThisStage += 1; 

                    if (numOfEnemiesAttackedThisStage == 1)
                    {
                        if (isBriarSwordItemUsed)
                        {
                            monster.GetComponent<MonsterCardInfo>().isFirstAttacker = true;
                        }
                    }

                    yield return new WaitForSeconds(0.5f);
                } 
                else
                {
                    monster.GetComponent<MonsterCardInfo>().RemoveSilenceEffect();
                    yield return new WaitForSeconds(0.5f);
                }
            }

            // Every monster flagged willFold, except card 2031, has all its unmet slots (siblings
            // included) met at once. This runs only after all attacks are done.
            foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().willFold == true && monster.GetComponent<MonsterCardInfo>().cardId != 2031))
            {
                foreach (GameObject slot in monster.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet == false))
                {
                    slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                }
            }

            // Each monster marked isFirstAttacker, except card 2031, has exactly one unmet slot
            // picked at random and met.
            foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().isFirstAttacker == true && monster.GetComponent<MonsterCardInfo>().cardId != 2031))
            {
                List<GameObject> unconditionedSlots = monster.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet == false).ToList();
                // If every slot is already met, the list is empty and the monster is skipped.
                if (unconditionedSlots.Count == 0) continue;
                // Random.Range(0, Count) gives a valid index from 0 to Count − 1.
                GameObject slot = unconditionedSlots[UnityEngine.Random.Range(0, unconditionedSlots.Count)];
                slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
            }
        }

        // The hero card is read from the first child of heroCardSlot. With hp at 0, the state is
        // not switched and the player turn does not begin from here.
        if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp != 0)
        {
            GameManager.Instance.UpdateGameState(GameState.PlayerTurn);
        }
    }

    /*
    1. Bleeding: +1 to total
    2. Poisoned: -1 to exacts
    3. Shocked: change exacts
    4. Burning: +1 to total, 50% chance to spread to the right
     */
    private void ApplyStatusEffects()
    {
        // The debuffed list is taken before any effect runs. A monster that first catches fire
        // during this pass is not in it, and it takes no burn effect until the next call.
        debuffedMonsters = activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().monsterStates.Count != 0).ToList();

        if (debuffedMonsters.Count > 0)
        {
            foreach (GameObject monster in debuffedMonsters)
            {
                if (monster.GetComponent<MonsterCardInfo>().monsterStates.ContainsKey(MonsterState.Bleeding))
                {
                    // Slots are told apart only by name prefix: names starting with "Total" get +1
                    // from UpdateTotalSlot.
                    foreach (GameObject slot in monster.GetComponent<MonsterCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Total")))
                    {
                        slot.GetComponent<DiceSlot>().UpdateTotalSlot(1);
                    }
                }

                if (monster.GetComponent<MonsterCardInfo>().monsterStates.ContainsKey(MonsterState.Poisoned))
                {
                    foreach (GameObject slot in monster.GetComponent<MonsterCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Exact")))
                    {
                        int exactValue = slot.GetComponent<DiceSlot>().diceSlotValue;

                        // Poison stops at 1. For example, Exact4 becomes Exact3 with diceSlotValue
                        // 3, while Exact1 stays as it is.
                        if (exactValue != 1)
                        {
                            slot.GetComponent<DiceSlot>().diceSlotValue -= 1;
                            // The name is rebuilt from the new value, and the parent card re-reads
                            // the slot, so the name, the value and the card's own data agree
                            // again.
                            slot.name = "Exact" + slot.GetComponent<DiceSlot>().diceSlotValue.ToString();
                            slot.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(slot);
                        } else
                        {
                            Debug.Log("Min Exact slot");
                        }
                    }
                }

                // Shock runs after poison, so a card with both states ends up with the random
                // shocked name rather than the poisoned one.
                if (monster.GetComponent<MonsterCardInfo>().monsterStates.ContainsKey(MonsterState.Shocked))
                {
                    foreach (GameObject slot in monster.GetComponent<MonsterCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Exact")))
                    {
                        // Random.Range(1, 7) with int bounds gives 1–6. Only the name is set here,
                        // and the slot is then passed to ParseDiceSlotInfo on its parent card.
                        slot.name = "Exact" + UnityEngine.Random.Range(1, 7).ToString();
                        slot.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(slot);
                    }
                }

                if (monster.GetComponent<MonsterCardInfo>().monsterStates.ContainsKey(MonsterState.Burning))
                {
                    foreach (GameObject slot in monster.GetComponent<MonsterCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Total")))
                    {
                        slot.GetComponent<DiceSlot>().UpdateTotalSlot(1);
                    }

                    // Random.Range(0, 2) returns 0 or 1, so the spread is tried half of the time.
                    int random = UnityEngine.Random.Range(0, 2);

                    if (random == 1)
                    {
                        // The square to the right is the next sibling of this card's square. On
                        // the last square there is no square to the right.
                        Transform rightSquare = monster.transform.parent.GetSiblingIndex() + 1 < monster.transform.parent.parent.childCount ? monster.transform.parent.parent.GetChild(monster.transform.parent.GetSiblingIndex() + 1) : null;

                        // The right square must exist, must hold a card, and that card must have
                        // MonsterCardInfo before anything spreads.
                        if (rightSquare != null && rightSquare.childCount > 0 && rightSquare.GetChild(0).GetComponent<MonsterCardInfo>() != null)
                        {
                            // A target that is not yet burning is given Burning with 2, and one
                            // that already burns is given Burning with 1.
                            if (!rightSquare.GetChild(0).GetComponent<MonsterCardInfo>().monsterStates.ContainsKey(MonsterState.Burning))
                            {
                                // Only a monster on the right square catches fire here; other
                                // cards are skipped above.
                                rightSquare.GetChild(0).GetComponent<MonsterCardInfo>().UpdateMonsterState(MonsterState.Burning, 2);
                            } else
                            {
                                rightSquare.GetChild(0).GetComponent<MonsterCardInfo>().UpdateMonsterState(MonsterState.Burning, 1);
                            }
                            
                            Debug.Log("FIRE SPREAD");
                        }
                    }
                }
            }
        }

        // Bosses use the same effect rules through bossStates, UpdateBossState and
        // BossCardInfo.ParseDiceSlotInfo.
        debuffedBosses = activeBosses.Where(boss => boss.GetComponent<BossCardInfo>().bossStates.Count != 0).ToList();

        if (debuffedBosses.Count > 0)
        {
            foreach (GameObject boss in debuffedBosses)
            {
                if (boss.GetComponent<BossCardInfo>().bossStates.ContainsKey(BossState.Bleeding))
                {
                    foreach (GameObject slot in boss.GetComponent<BossCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Total")))
                    {
                        slot.GetComponent<DiceSlot>().UpdateTotalSlot(1);
                    }
                }

                if (boss.GetComponent<BossCardInfo>().bossStates.ContainsKey(BossState.Poisoned))
                {
                    foreach (GameObject slot in boss.GetComponent<BossCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Exact")))
                    {
                        int exactValue = slot.GetComponent<DiceSlot>().diceSlotValue;

                        if (exactValue != 1)
                        {
                            slot.GetComponent<DiceSlot>().diceSlotValue -= 1;
                            slot.name = "Exact" + slot.GetComponent<DiceSlot>().diceSlotValue.ToString();
                            slot.GetComponent<DiceSlot>().parentCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(slot);
                        } else
                        {
                            Debug.Log("Min Exact slot");
                        }
                    }
                }

                if (boss.GetComponent<BossCardInfo>().bossStates.ContainsKey(BossState.Shocked))
                {
                    foreach (GameObject slot in boss.GetComponent<BossCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Exact")))
                    {
                        slot.name = "Exact" + UnityEngine.Random.Range(1, 7).ToString();
                        slot.GetComponent<DiceSlot>().parentCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(slot);
                    }
                }

                if (boss.GetComponent<BossCardInfo>().bossStates.ContainsKey(BossState.Burning))
                {
                    foreach (GameObject slot in boss.GetComponent<BossCardInfo>().diceSlots.Where(slot => slot.name.StartsWith("Total")))
                    {
                        slot.GetComponent<DiceSlot>().UpdateTotalSlot(1);
                    }

                    int random = UnityEngine.Random.Range(0, 2);

                    if (random == 1)
                    {
                        // Same spread rule for bosses, but here only a boss on the right
                        // catches fire.
                        Transform rightSquare = boss.transform.parent.GetSiblingIndex() + 1 < boss.transform.parent.parent.childCount ? boss.transform.parent.parent.GetChild(boss.transform.parent.GetSiblingIndex() + 1) : null;

                        if (rightSquare != null && rightSquare.childCount > 0 && rightSquare.GetChild(0).GetComponent<BossCardInfo>() != null)
                        {
                            if (!rightSquare.GetChild(0).GetComponent<BossCardInfo>().bossStates.ContainsKey(BossState.Burning))
                            {
                                rightSquare.GetChild(0).GetComponent<BossCardInfo>().UpdateBossState(BossState.Burning, 2);
                            } else
                            {
                                rightSquare.GetChild(0).GetComponent<BossCardInfo>().UpdateBossState(BossState.Burning, 1);
                            }
                            
                            Debug.Log("FIRE SPREAD");
                        }
                    }
                }
            }
        }
    }

    public void UpdateRollButtonText()
    {
        // The shown label is the translated "Roll" followed by the count in brackets, for example
        // "Roll (3)".
        rollDiceButton.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Roll") + " (" + rollAmount.ToString() + ")";
    }

    public void UpdateGoldAmountText()
    {
        // Negative gold is raised to 0 before it is shown, so the stored value is never left below
        // zero after this call.
        goldAmount = (goldAmount <= 0) ? 0 : goldAmount;
        goldAmountText.text = goldAmount.ToString();
    }

    /// <summary>
    /// At most one gold is added per call. The remainder becomes the new silver; for example, 13
    /// silver at a rate of 10 gives one gold and leaves 3.
    /// </summary>
    public void UpdateSilverAmountText()
    {
        if (silverAmount >= silverConversionRate)
        {
            // The conversion sound only plays when a conversion happens.
            GameAudioManager.instance.Play("SilverToGoldCoinConversion");
            goldAmount += 1;
            UpdateGoldAmountText();
            silverAmount = silverAmount % silverConversionRate;
        }
        
        silverAmountText.text = silverAmount.ToString();
    }

    private IEnumerator CollectSilverCoins()
    {
        // The coin list is rebuilt on every run, so coins that drop while it is running are not
        // included.
        uncollectedSilverCoins = GameObject.FindGameObjectsWithTag("SilverCoin").ToList();

        if (uncollectedSilverCoins.Count > 0)
        {
            foreach (GameObject coin in uncollectedSilverCoins)
            {
                // Coins that are already tweening are skipped, which keeps a second collection run
                // from sending the same coin twice. Only coins that are actually sent add the 0.1
                // s stagger.
                if (!LeanTween.isTweening(coin))
                {
                    coin.GetComponent<SilverCoin>().MoveCoinToBag();
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }

    private IEnumerator CollectGoldCoins()
    {
        // Gold coins are found by the "CoinLoot" tag and go through the same collection as silver.
        uncollectedGoldCoins = GameObject.FindGameObjectsWithTag("CoinLoot").ToList();

        if (uncollectedGoldCoins.Count > 0)
        {
            foreach (GameObject coin in uncollectedGoldCoins)
            {
                if (!LeanTween.isTweening(coin))
                {
                    coin.GetComponent<CoinLoot>().MoveCoinToBag();
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }

    private void ResetAmountOfSilversDroppedThisStage()
    {
        // The count from the stage that just ended is copied before it is cleared; calling this
        // twice in a row would leave both values at 0.
        amountOfSilverCoinsDroppedLastStage = amountOfSilverCoinsDroppedThisStage;
        amountOfSilverCoinsDroppedThisStage = 0;
    }

}
