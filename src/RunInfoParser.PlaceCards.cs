/*
 * Deals whichever card group is pending (heroes, monsters, upgrades, bosses, companions or items)
 * from currentStack into board or selection slots as a coroutine, moving one card per half second,
 * then applies the effects that follow placement and moves the game to its next state. The
 * selection lists are tested in a fixed order and only the first non-empty one is dealt. Boss
 * placement can queue minions into selectedMonsters and run this coroutine again, and that nested
 * run takes the monster path. Every branch is followed by item heals and tutorial prompts. All
 * selection lists and currentStack are cleared at the end, so the next call starts from empty
 * selections.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Generic parser with functions for populating different card types onto the dungeon floors
public partial class RunInfoParser : MonoBehaviour
{
    /// <summary>
    /// Coroutine entry; callers must start it with StartCoroutine, since each card move waits on
    /// real time and the state change only happens after the last card lands.
    /// </summary>
    public IEnumerator PlaceCards()
    {
        // The else-if order matters: when a boss queues minions and this coroutine runs again,
        // selectedBosses is still filled, but the monster test comes first, so the nested run
        // deals the minions.
        if (selectedHeroes.Count != 0)
        {
            // Waits until the hero cards are in currentStack, because the loop below indexes into
            // it.
            yield return StartCoroutine(AddHeroCardsToStack());

            // Walks the slots left to right while taking cards from the top of the stack down:
            // with three slots, i = 0 sends currentStack[2] to slot 0 and i = 2 sends
            // currentStack[0] to slot 2.
            for (int i = 0; i < selectionSlots.Count; i++)
            {

                // Exact timings (setOnComplete, audio, delay) affect player feedback while swiping through hero selection stacks
                LeanTween.rotateY(currentStack[selectionSlots.Count - 1 - i], 0, 0.5f);
                // The card turns to Y rotation 0 and moves together over 0.5s; it only becomes a
                // child of the slot when the tween completes, so until then it still sits under
                // its old parent.
                LeanTween.move(currentStack[selectionSlots.Count - 1 - i], selectionSlots[i], 0.5f).setOnComplete(() =>
                {
                    currentStack[selectionSlots.Count - 1 - i].transform.SetParent(selectionSlots[i]);
                });
                GameAudioManager.instance.Play("CardMoved");
                // The 0.5s wait equals the tween length, so each card starts moving about as the
                // previous one lands.
                yield return new WaitForSeconds(0.5f);
            }
            // Hero selection ends in SelectingCards, the state in which the player picks from the
            // dealt cards.
            GameManager.Instance.UpdateGameState(GameState.SelectingCards);
        }

        else if (selectedMonsters.Count != 0)
        {
            // Fills currentStack with the chosen monster cards before any of them are moved.
            yield return StartCoroutine(AddMonsterCardsToStack());

            // Each card goes through one chain of checks; the first match decides where it lands
            // and which arrival effects run. Most special cases send the card to the first empty
            // slot, while the final else uses slot i directly.
            for (int i = 0; i < selectedMonsters.Count; i++)
            {
                // if monster is Dungeon Master
                if (currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2031)
                {
                    // Exact timings (setOnComplete, audio, delay) affect player feedback while swiping through monster card stacks
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    // The target is the first slot with no child, or null when every slot is
                    // filled. The lookup is repeated in the callback, and the card only becomes a
                    // slot child once it is reparented there.
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        // DM triggers Start Section in its own spawn animation
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                        GameAudioManager.instance.Play("DungeonMasterArrived");
                    });
                }
                // if Mritinti Army (hp) or Mritinti Army (damage) are spawned
                else if (currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2033 || currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2034)
                {
                    // Both army card ids share this path: first empty slot, then the animator is
                    // switched on.
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // Deathsent Acolyte check
                else if (currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2001
                    && GetComponent<BoardManager>().activeBosses.Count != 0 && GetComponent<BoardManager>().activeBosses[0].GetComponent<BossCardInfo>().cardId == 5002)
                {
                    // Id 2001 only takes this path while the first active boss has id 5002; the
                    // same card with no such boss falls through to the later checks.
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // Mimiga Rogue check
                else if (GetComponent<BoardManager>().activeBosses.Count != 0 && GetComponent<BoardManager>().activeBosses[0].GetComponent<BossCardInfo>().cardId == 5006)
                {
                    // This test and the next boss tests look only at the incoming card's
                    // surroundings, not its id, so while boss 5006 is first in activeBosses every
                    // monster dealt takes this path. activeBosses is rebuilt in the boss branch
                    // before minions are queued, which is why these tests can see the boss.
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;

                        // if Mimiga Bandit is spawned
                        if (currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2070)
                        {
                            // Card 2070 heals the hero in the hero slot by 5 on arrival, through
                            // the hero's HP dice slot.
                            GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(5);
                        }

                        // if Mimiga Brawler is spawned
                        if (currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2073)
                        {
                            // Card 2073 marks as met every hero dice slot that is active in the
                            // hierarchy, not yet met and not showing the locked sprite. The list
                            // is copied with ToList first so that changing slot state during the
                            // loop cannot disturb the query.
                            foreach (var diceSlot in GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlots.Where(
                                slot => slot.activeInHierarchy == true && slot.GetComponent<DiceSlot>().isConditionMet == false && slot.GetComponent<Image>().sprite != GetComponent<BoardManager>().lockedSlotSprite).ToList())
                            {
                                // Double and Triple slots hold their sub-slots under child 1; each
                                // sub-slot except the Connector piece gets the procedure, while
                                // plain slots get it directly.
                                if (diceSlot.name == "Double" || diceSlot.name == "Triple")
                                {
                                    foreach (Transform slotBg in diceSlot.transform.GetChild(1))
                                    {
                                        if (slotBg.name != "Connector")
                                        {
                                            slotBg.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                                        }
                                    }
                                }
                                else
                                {
                                    diceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                                }
                            }
                        }
                    });
                }
                // Yomaw The Red check
                else if (GetComponent<BoardManager>().activeBosses.Count != 0 && GetComponent<BoardManager>().activeBosses[0].GetComponent<BossCardInfo>().cardId == 5007)
                {
                    // Boss 5007 in the first active-boss position sends every dealt monster to the
                    // first empty slot, which is how its two queued minions are placed.
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // Wally Phase 2 check
                else if (GetComponent<BoardManager>().activeBosses.Count != 0 && GetComponent<BoardManager>().activeBosses[0].GetComponent<BossCardInfo>().cardId == 5005)
                {
                    // Both phases of this boss route monsters the same way; only the boss id
                    // differs between this check and the next.
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // Wally Phase 1 check
                else if (GetComponent<BoardManager>().activeBosses.Count != 0 && GetComponent<BoardManager>().activeBosses[0].GetComponent<BossCardInfo>().cardId == 5001)
                {
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // if Meguca Mimga of Setsunomachi is spawned
                else if (GetComponent<BoardManager>().activeMonsters.Count != 0 && GetComponent<BoardManager>().activeMonsters[GetComponent<BoardManager>().activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2085)
                {
                    // These three tests read the last entry of activeMonsters as it was last
                    // rebuilt; since that list is sorted by descending slot x, its last entry is
                    // the card furthest to the left.
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // if Sadistic Rabith is spawned
                else if (GetComponent<BoardManager>().activeMonsters.Count != 0 && GetComponent<BoardManager>().activeMonsters[GetComponent<BoardManager>().activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2077)
                {
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;

                    });
                }
                // if Undead Rabbit is spawned
                else if (GetComponent<BoardManager>().activeMonsters.Count != 0 && GetComponent<BoardManager>().activeMonsters[GetComponent<BoardManager>().activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2089)
                {
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // if Mechanic Rabith is spawned
                else if (GameObject.FindGameObjectWithTag("MonsterCard").GetComponent<MonsterCardInfo>().cardId == 2086)
                {
                    // This test and the next use FindGameObjectWithTag, which checks only one
                    // MonsterCard-tagged object, whichever one Unity returns, not the card being
                    // dealt.
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                // if Insane Rabith is spawned
                else if (GameObject.FindGameObjectWithTag("MonsterCard").GetComponent<MonsterCardInfo>().cardId == 2092)
                {
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault(), 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots.Where(slot => slot.childCount == 0).FirstOrDefault());
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    });
                }
                else
                {
                    // Exact timings (setOnComplete, audio, delay) affect player feedback while spawning monster cards
                    LeanTween.rotateY(currentStack[selectedMonsters.Count - 1 - i], 0, 0.5f);
                    // The default path places card i in slot i and is the only path that may turn
                    // a monster elite.
                    LeanTween.move(currentStack[selectedMonsters.Count - 1 - i], monsterCardSlots[i], 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedMonsters.Count - 1 - i].transform.SetParent(monsterCardSlots[i]);
                        currentStack[selectedMonsters.Count - 1 - i].GetComponent<Animator>().enabled = true;

                        // if Mimiga Bandit is spawned
                        if (currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2070)
                        {
                            // Same arrival heal as in the 5006 branch, so Bandit heals whichever
                            // of these two paths it takes.
                            GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(5);
                        }

                        // if Mimiga Brawler is spawned
                        if (currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().cardId == 2073)
                        {
                            // Same dice-slot completion as in the 5006 branch, repeated because
                            // both paths place this card.
                            foreach (var diceSlot in GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlots.Where(
                                slot => slot.activeInHierarchy == true && slot.GetComponent<DiceSlot>().isConditionMet == false && slot.GetComponent<Image>().sprite != GetComponent<BoardManager>().lockedSlotSprite).ToList())
                            {
                                if (diceSlot.name == "Double" || diceSlot.name == "Triple")
                                {
                                    foreach (Transform slotBg in diceSlot.transform.GetChild(1))
                                    {
                                        if (slotBg.name != "Connector")
                                        {
                                            slotBg.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                                        }
                                    }
                                }
                                else
                                {
                                    diceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                                }
                            }
                        }

                        // High stage monster difficulty increases
                        if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().cardId != 1001 && currentStage > 6)
                        {
                            // Elite conversion needs a stage above 6 and a hero other than card
                            // 1001; for example, stage 7 with any other hero converts every
                            // monster placed by this path.
                            currentStack[selectedMonsters.Count - 1 - i].GetComponent<MonsterCardInfo>().ConvertToEliteMonster();
                        }
                    });
                }

                GameAudioManager.instance.Play("CardMoved");
                // Same half-second pacing as the hero loop, one card per tween.
                yield return new WaitForSeconds(0.5f);
            }

            // used for "when a monster is summoned, trigger effect" passive icons
            if (!GetComponent<BoardManager>().isDungeonMasterSummoned)
            {
                // Rebuilds the active list from every MonsterCard-tagged object whose parent is
                // not named "Stack", sorted by the parent slot's x from right to left. The passive
                // checks below depend on this order.
                gameObject.GetComponent<BoardManager>().activeMonsters = GameObject.FindGameObjectsWithTag("MonsterCard").Where(monsterCard => monsterCard.transform.parent.name != "Stack").OrderByDescending(monsterCard => monsterCard.transform.parent.position.x).ToList();
            }
            else
            {
                // When the Dungeon Master has been summoned, the list is not rebuilt; only
                // currentStack[0] is appended.
                gameObject.GetComponent<BoardManager>().activeMonsters.Add(currentStack[0]);
            }

            // some monster passive icons need to update when new monsters are summoned
            if (GetComponent<BoardManager>().activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2018) && !GetComponent<BoardManager>().isDungeonMasterSummoned)
            {
                // Longarm passive
                foreach (var monsterCard in GetComponent<BoardManager>().activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2018).ToList())
                {
                    // Treats the slot's sibling index as its position in monsterCardSlots. A 2018
                    // card in slot 3 adds 1 damage to the cards in slots 0, 1 and 2, so two such
                    // cards stack their bonuses.
                    for (int i = monsterCard.transform.parent.GetSiblingIndex(), j = 0; j < i; j++)
                    {
                        monsterCardSlots[j].GetChild(0).GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                    }
                }
            }
            if (GetComponent<BoardManager>().activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2021) && !GetComponent<BoardManager>().isDungeonMasterSummoned)
            {
                // Pettanko Mascot passive
                foreach (var monsterCard in GetComponent<BoardManager>().activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2021).ToList())
                {
                    // Buffs the two neighbouring slots of each 2021 card, each only if it holds a
                    // card. A card in slot 0 buffs only slot 1, and one in slot 5 buffs only slot
                    // 4.
                    int cardIndex = monsterCard.transform.parent.GetSiblingIndex();

                    if (cardIndex - 1 >= 0 && monsterCardSlots[cardIndex - 1].childCount !=  0)
                    {
                        monsterCardSlots[cardIndex - 1].GetChild(0).GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                    }
                    // The upper bound of 5 is the last slot index this check allows for a
                    // right-hand neighbour.
                    if (cardIndex + 1 <= 5 && monsterCardSlots[cardIndex + 1].childCount != 0)
                    {
                        monsterCardSlots[cardIndex + 1].GetChild(0).GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                    }
                }
            }

            if (GetComponent<BoardManager>().activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2026) && !GetComponent<BoardManager>().isDungeonMasterSummoned)
            {
                // Tangy Mascot passive
                foreach (var monsterCard in GetComponent<BoardManager>().activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2026).ToList())
                {
                    // Same neighbour rule as above for card 2026, so a monster between a 2021 and
                    // a 2026 card gains 2.
                    int cardIndex = monsterCard.transform.parent.GetSiblingIndex();

                    if (cardIndex - 1 >= 0 && monsterCardSlots[cardIndex - 1].childCount != 0)
                    {
                        monsterCardSlots[cardIndex - 1].GetChild(0).GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                    }
                    if (cardIndex + 1 <= 5 && monsterCardSlots[cardIndex + 1].childCount != 0)
                    {
                        monsterCardSlots[cardIndex + 1].GetChild(0).GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                    }
                }
            }

            if (GetComponent<BoardManager>().activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2016) && !GetComponent<BoardManager>().isDungeonMasterSummoned)
            {
                // Lizard Mechanic passive
                foreach (var monsterCard in GetComponent<BoardManager>().activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2016).ToList())
                {
                    // Each 2016 card adds 1 damage to every active monster, itself included; with
                    // two of them on the board, every monster gains 2.
                    foreach (GameObject targetMonsterCard in GetComponent<BoardManager>().activeMonsters)
                    {
                        targetMonsterCard.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                    }
                }
            }
            if (GetComponent<BoardManager>().activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2020) && !GetComponent<BoardManager>().isDungeonMasterSummoned)
            {
                // Hot Bull Paladin passive
                foreach (var monsterCard in GetComponent<BoardManager>().activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2020).ToList())
                {
                    // Each 2020 card takes 1 damage from every active monster, so one 2016 and one
                    // 2020 cancel out.
                    foreach (GameObject targetMonsterCard in GetComponent<BoardManager>().activeMonsters)
                    {
                        targetMonsterCard.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().ReduceEnemyDamage(1);
                    }
                }
            }

            // The stage-start procedure is skipped while the Dungeon Master is summoned or a boss
            // or miniboss has spawned minions.
            if (!GetComponent<BoardManager>().isDungeonMasterSummoned && !GetComponent<BoardManager>().didBossSpawnMinion && !GetComponent<BoardManager>().didMinibossSpawnMinion)
            {
                ExecuteEnemyStageStartProcedure();
            }

            // A hero slain by the Dungeon Master's arrival stays defeated.
            if (GameManager.Instance.state != GameState.Defeat)
            {
                // Monster dealing normally hands control to the player.
                GameManager.Instance.UpdateGameState(GameState.PlayerTurn);
            }
        }

        else if (selectedUpgradeCards.Count != 0)
        {
            // Upgrades are dealt like heroes, but each card's animator is also switched on when it
            // lands.
            yield return StartCoroutine(AddUpgradeCardsToStack());

            for (int i = 0; i < selectionSlots.Count; i++)
            {

                // Same reversed indexing as the hero loop: the top stack card goes to the leftmost
                // selection slot.
                LeanTween.rotateY(currentStack[selectionSlots.Count - 1 - i], 0, 0.5f);
                LeanTween.move(currentStack[selectionSlots.Count - 1 - i], selectionSlots[i], 0.5f).setOnComplete(() =>
                {
                    currentStack[selectionSlots.Count - 1 - i].transform.SetParent(selectionSlots[i]);
                    currentStack[selectionSlots.Count - 1 - i].GetComponent<Animator>().enabled = true;
                });
                GameAudioManager.instance.Play("CardMoved");
                yield return new WaitForSeconds(0.5f);
            }
            // Returns to card selection so the player can choose an upgrade.
            GameManager.Instance.UpdateGameState(GameState.SelectingCards);
        }

        else if (selectedBosses.Count != 0)
        {
            // Boss cards are stacked first and then placed by the same reversed indexing as
            // monsters.
            yield return StartCoroutine(AddBossCardsToStack());

            for (int i = 0; i < selectedBosses.Count; i++)
            {
                // if Alistrith or Deathsent Acolyte are spawned
                if (currentStack[selectedBosses.Count - 1 - i].GetComponent<BossCardInfo>().cardId == 5003 || currentStack[selectedBosses.Count - 1 - i].GetComponent<BossCardInfo>().cardId == 5002)
                {
                    LeanTween.rotateY(currentStack[selectedBosses.Count - 1 - i], 0, 0.5f);
                    // Bosses 5003 and 5002 always take the middle slot, index 2, whatever their
                    // position in the stack.
                    LeanTween.move(currentStack[selectedBosses.Count - 1 - i], monsterCardSlots[2], 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedBosses.Count - 1 - i].transform.SetParent(monsterCardSlots[2]);
                        currentStack[selectedBosses.Count - 1 - i].GetComponent<Animator>().enabled = true;
                        GameAudioManager.instance.Play("BossArrived");
                    });
                }
                else
                {
                    LeanTween.rotateY(currentStack[selectedBosses.Count - 1 - i], 0, 0.5f);
                    // Other bosses use slot i, so a single boss lands in slot 0.
                    LeanTween.move(currentStack[selectedBosses.Count - 1 - i], monsterCardSlots[i], 0.5f).setOnComplete(() =>
                    {
                        currentStack[selectedBosses.Count - 1 - i].transform.SetParent(monsterCardSlots[i]);
                        currentStack[selectedBosses.Count - 1 - i].GetComponent<Animator>().enabled = true;
                        GameAudioManager.instance.Play("BossArrived");
                    });
                }
                GameAudioManager.instance.Play("CardMoved");
                yield return new WaitForSeconds(0.5f);
            }

            // Rebuilds activeBosses the same way activeMonsters is built, right to left by slot x.
            // Minion routing in the monster branch reads element 0 of this list.
            gameObject.GetComponent<BoardManager>().activeBosses = GameObject.FindGameObjectsWithTag("BossCard").Where(bossCard => bossCard.transform.parent.name != "Stack").OrderByDescending(bossCard => bossCard.transform.parent.position.x).ToList();

            // if Alistrith is spawned
            if (gameObject.GetComponent<BoardManager>().activeBosses.Any(boss => boss.GetComponent<BossCardInfo>().cardId == 5003) && !GetComponent<BoardManager>().didBossSpawnMinion)
            {
                // Empties currentStack of the boss card before the minions are stacked by the
                // nested call.
                currentStack.Clear();
                // Lowers the outer slots to y -50 and the inner ones to -25 around the middle
                // slot, keeping each slot's x.
                monsterCardSlots[0].GetComponent<RectTransform>().anchoredPosition = new Vector3(monsterCardSlots[0].GetComponent<RectTransform>().anchoredPosition.x, -50f);
                monsterCardSlots[1].GetComponent<RectTransform>().anchoredPosition = new Vector3(monsterCardSlots[1].GetComponent<RectTransform>().anchoredPosition.x, -25f);
                monsterCardSlots[3].GetComponent<RectTransform>().anchoredPosition = new Vector3(monsterCardSlots[3].GetComponent<RectTransform>().anchoredPosition.x, -25f);
                monsterCardSlots[4].GetComponent<RectTransform>().anchoredPosition = new Vector3(monsterCardSlots[4].GetComponent<RectTransform>().anchoredPosition.x, -50f);
                // Queues two 2033 cards and two 2034 cards, four minions in all, which the nested
                // run places through the army branch.
                for (int i = 0; i < 2; i++)
                {
                    selectedMonsters.Add(monsters.GetMonsterCardById(2033));
                }
                for (int i = 0; i < 2; i++)
                {
                    selectedMonsters.Add(monsters.GetMonsterCardById(2034));
                }

                // Set before the nested call so that this check, and the two below, do not queue
                // minions again, and so that stage start and item heals are skipped in both runs.
                GetComponent<BoardManager>().didBossSpawnMinion = true;
                // Runs the whole coroutine again for the minions and waits for it to finish. The
                // nested run clears all selection lists, selectedBosses included.
                yield return StartCoroutine(PlaceCards());
            }

            // if Deathsent Acolyte is spawned
            if (gameObject.GetComponent<BoardManager>().activeBosses.Any(boss => boss.GetComponent<BossCardInfo>().cardId == 5002) && !GetComponent<BoardManager>().didBossSpawnMinion)
            {
                // Boss 5002 queues four 2001 cards; with this boss first in activeBosses they take
                // the 2001 branch of the monster loop.
                currentStack.Clear();
                for (int i = 0; i < 4; i++)
                {
                    selectedMonsters.Add(monsters.GetMonsterCardById(2001));
                }

                GetComponent<BoardManager>().didBossSpawnMinion = true;
                yield return StartCoroutine(PlaceCards());
            }

            // if Yomaw The Red is spawned
            if (gameObject.GetComponent<BoardManager>().activeBosses.Any(boss => boss.GetComponent<BossCardInfo>().cardId == 5007) && !GetComponent<BoardManager>().didBossSpawnMinion)
            {
                // Boss 5007 queues two 2035 cards, routed through the 5007 branch.
                currentStack.Clear();
                for (int i = 0; i < 2; i++)
                {
                    selectedMonsters.Add(monsters.GetMonsterCardById(2035));
                }

                GetComponent<BoardManager>().didBossSpawnMinion = true;
                yield return StartCoroutine(PlaceCards());
            }

            // Same gate as in the monster branch; after any minion spawn the flag keeps this from
            // running.
            if (!GetComponent<BoardManager>().isDungeonMasterSummoned && !GetComponent<BoardManager>().didBossSpawnMinion && !GetComponent<BoardManager>().didMinibossSpawnMinion)
            {
                ExecuteEnemyStageStartProcedure();
            }

            // After the boss is placed, a tutorial is shown, the first boss track is loaded into
            // the music source and started, and the player takes a turn.
            GetComponent<TutorialManager>().ShowTutorial(9015);
            GameObject.Find("Music").GetComponent<Music>().source.clip = GameObject.Find("Music").GetComponent<Music>().boss[0];
            StartCoroutine(GameObject.Find("Music").GetComponent<Music>().PlayMusic());
            GameManager.Instance.UpdateGameState(GameState.PlayerTurn);
        }

        else if (selectedCompanions.Count != 0)
        {
            // Companions are dealt into selection slots like heroes.
            yield return StartCoroutine(AddCompanionCardsToStack());

            for (int i = 0; i < selectionSlots.Count; i++)
            {
                LeanTween.rotateY(currentStack[selectionSlots.Count - 1 - i], 0, 0.5f);
                // The special icon is shown before the card moves, so it is visible while the card
                // travels.
                currentStack[selectionSlots.Count - 1 - i].GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);
                LeanTween.move(currentStack[selectionSlots.Count - 1 - i], selectionSlots[i], 0.5f).setOnComplete(() =>
                {
                    currentStack[selectionSlots.Count - 1 - i].transform.SetParent(selectionSlots[i]);
                    currentStack[selectionSlots.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    // Enable visibility of one-time use icons
                    ColorBlock colors = currentStack[selectionSlots.Count - 1 - i].GetComponent<CompanionCardInfo>().specialIcon.GetComponent<Button>().colors;
                    // ColorBlock and Color are structs, so the disabled colour is copied, given
                    // alpha 1 and written back; assigning to colors.disabledColor.a directly would
                    // not change the button.
                    Color color = colors.disabledColor;
                    color.a = 1.0f;
                    colors.disabledColor = color;
                    currentStack[selectionSlots.Count - 1 - i].GetComponent<CompanionCardInfo>().specialIcon.GetComponent<Button>().colors = colors;
                });
                GameAudioManager.instance.Play("CardMoved");
                yield return new WaitForSeconds(0.5f);
            }
            // Back to card selection for the companion choice.
            GameManager.Instance.UpdateGameState(GameState.SelectingCards);
        }

        else if (selectedItems.Count != 0)
        {
            yield return StartCoroutine(AddItemCardsToStack());

            for (int i = 0; i < selectionSlots.Count; i++)
            {

                LeanTween.rotateY(currentStack[selectionSlots.Count - 1 - i], 0, 0.5f);
                LeanTween.move(currentStack[selectionSlots.Count - 1 - i], selectionSlots[i], 0.5f).setOnComplete(() =>
                {
                    currentStack[selectionSlots.Count - 1 - i].transform.SetParent(selectionSlots[i]);
                    currentStack[selectionSlots.Count - 1 - i].GetComponent<Animator>().enabled = true;
                    // Only cards whose shiny holder is active get the UIShiny effect; the material
                    // is set to null before the effect is enabled.
                    if (currentStack[selectionSlots.Count - 1 - i].GetComponent<ItemInfo>().ShinyHolder.activeInHierarchy)
                    {
                        currentStack[selectionSlots.Count - 1 - i].GetComponent<ItemInfo>().ShinyHolder.transform.GetChild(0).GetComponent<Image>().material = null;
                        currentStack[selectionSlots.Count - 1 - i].GetComponent<ItemInfo>().ShinyHolder.transform.GetChild(0).GetComponent<Image>().GetComponent<Coffee.UIEffects.UIShiny>().enabled = true;
                    }
                });
                GameAudioManager.instance.Play("CardMoved");
                yield return new WaitForSeconds(0.5f);
            }

            // Ghost Coin item grants one extra gold if reroll is not used
            if (!GetComponent<BoardManager>().didReroll && GetComponent<BoardManager>().isGhostCoinItemUsed)
            {
                // Adds exactly 1 gold, and only when no reroll happened this deal; the label is
                // refreshed right after.
                GetComponent<BoardManager>().goldAmount = GetComponent<BoardManager>().goldAmount + 1;
                GetComponent<BoardManager>().UpdateGoldAmountText();
            }

            // Creates the reroll pouch under this object, keeps it in rerollItemsParent for later
            // use, puts it at sibling index 13 in the draw order and fades it in over 0.25s.
            var instantiatedDicePouch = Instantiate(GetComponent<BoardManager>().rerollItemsPrefab, transform);
            GetComponent<BoardManager>().rerollItemsParent = instantiatedDicePouch;
            instantiatedDicePouch.transform.SetSiblingIndex(13);
            LeanTween.alphaCanvas(instantiatedDicePouch.GetComponent<CanvasGroup>(), 1, 0.25f);

            // The pass button is switched back on if it was off, so the player can skip the item
            // offer.
            if (!GetComponent<BoardManager>().passButton.interactable)
            {
                GetComponent<BoardManager>().passButton.interactable = true;
            }

            // Item offers also end in SelectingCards.
            GameManager.Instance.UpdateGameState(GameState.SelectingCards);
        }

        // if Yummy Strawberry item is used, heal player based on Yummy Strawberry item amount
        if (GetComponent<BoardManager>().isStrawberryItemUsed && !GetComponent<BoardManager>().didReroll && !GetComponent<BoardManager>().isDungeonMasterSummoned
            && !GetComponent<BoardManager>().didBossSpawnMinion && !GetComponent<BoardManager>().didMinibossSpawnMinion)
        {
            // The strawberry heals run after whichever branch dealt cards, but not after a reroll
            // or any summon or minion spawn. The heal is 2 per held item, so three strawberries
            // heal 6.
            var yummyStrawberryInInventory = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7003).FirstOrDefault();
            GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(2 * yummyStrawberryInInventory.GetComponent<ItemInfo>().itemAmount);
            Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + yummyStrawberryInInventory.GetComponent<ItemInfo>().itemName + ".";
        }
        // if Sweet Yummy Strawberry item is used, heal player based on Sweet Yummy Strawberry item amount
        if (GetComponent<BoardManager>().isShinyStrawberryItemUsed && !GetComponent<BoardManager>().didReroll && !GetComponent<BoardManager>().isDungeonMasterSummoned
            && !GetComponent<BoardManager>().didBossSpawnMinion && !GetComponent<BoardManager>().didMinibossSpawnMinion)
        {
            // The shiny version heals 3 per held item, so two of them heal 6.
            var shinyYummyStrawberryInInventory = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17003).FirstOrDefault();
            GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(3 * shinyYummyStrawberryInInventory.GetComponent<ItemInfo>().itemAmount);
            Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + shinyYummyStrawberryInInventory.GetComponent<ItemInfo>().itemName + ".";
        }
        // if Rusty Locket item is used, heal companion based on Rusty Locket item amount
        if (GetComponent<BoardManager>().isRustyLocketItemUsed && !GetComponent<BoardManager>().didReroll && !GetComponent<BoardManager>().isDungeonMasterSummoned
            && !GetComponent<BoardManager>().didBossSpawnMinion && !GetComponent<BoardManager>().didMinibossSpawnMinion)
        {
            var rustyLocketInInventory = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7011).FirstOrDefault();
            // The locket heals only when a companion card is in the companion slot, then logs its
            // use; it heals 2 per held item.
            if (GetComponent<BoardManager>().companionCardSlot.childCount != 0)
            {
                GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(2 * rustyLocketInInventory.GetComponent<ItemInfo>().itemAmount);
                Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + rustyLocketInInventory.GetComponent<ItemInfo>().itemName + ".";
            }
        }
        // if Glowing Locket item is used, heal companion based on Glowing Locket item amount
        if (GetComponent<BoardManager>().isShinyRustyLocketItemUsed && !GetComponent<BoardManager>().didReroll && !GetComponent<BoardManager>().isDungeonMasterSummoned
            && !GetComponent<BoardManager>().didBossSpawnMinion && !GetComponent<BoardManager>().didMinibossSpawnMinion)
        {
            var shinyRustyLocketInInventory = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17011).FirstOrDefault();
            // The shiny locket follows the same rule at 3 per held item.
            if (GetComponent<BoardManager>().companionCardSlot.childCount != 0)
            {
                GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(3 * shinyRustyLocketInInventory.GetComponent<ItemInfo>().itemAmount);
                Instantiate(GetComponent<BoardManager>().logMessagePrefab, GetComponent<BoardManager>().dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + shinyRustyLocketInInventory.GetComponent<ItemInfo>().itemName + ".";
            }
        }


        // Dungeon tutorial for Dungeon Master battle
        if (currentStage == 1)
        {
            // On stage 1, prompt 9001 appears whenever no 2031 card is on the board, with no check
            // of the tutorial setting.
            if (!GameObject.FindGameObjectsWithTag("MonsterCard").Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2031))
            {
                GetComponent<TutorialManager>().ShowTutorial(9001);
            }
        }

        // Tutorial setting for Dungeon Master battle
        if (Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0) == 1 && currentStage == 2)
        {
            // On stage 2, with the tutorial setting at 1 and no 2031 card present, shows 9003 and
            // adds a highlight frame to every monster dice slot whose name starts with "Exact".
            if (!GameObject.FindGameObjectsWithTag("MonsterCard").Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2031))
            {
                GetComponent<TutorialManager>().ShowTutorial(9003);

                foreach (var diceSlot in GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("MonsterCard") && slot.name.StartsWith("Exact")))
                {
                    Instantiate(GetComponent<BoardManager>().tutorialDiceSlotFramePrefab, diceSlot.transform);
                }
            }
        }


        // Dungeon tutorial for Shield Slot usage
        if (Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0) == 1 && currentStage == 1)
        {
            // On stage 1, with the tutorial setting at 1, no 2031 card present and a hero named
            // "Warrior", shows 9009 and frames the hero's shield slot.
            if (!GameObject.FindGameObjectsWithTag("MonsterCard").Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2031)
                && GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Warrior")
            {
                GetComponent<TutorialManager>().ShowTutorial(9009);
                Instantiate(GetComponent<BoardManager>().tutorialDiceSlotFramePrefab, GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shieldSlot.transform);
            }
        }

        // Clears the stack and every selection list so the next call deals only what is selected
        // after this one; in a nested run this also empties the boss list that triggered it.
        currentStack.Clear();
        selectedHeroes.Clear();
        selectedMonsters.Clear();
        selectedUpgradeCards.Clear();
        selectedBosses.Clear();
        selectedCompanions.Clear();
        selectedItems.Clear();
    }
}
