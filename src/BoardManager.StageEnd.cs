using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Coffee.UIEffects;

public partial class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Applies each end-of-stage item effect whose flag is set, then clears the per-stage hero and
    /// turn state. The item effects run first because several of them read the hero's shield, which
    /// is zeroed near the end of the method. Each item block looks up the first inventory entry
    /// with the matching item name and scales its reward by that entry's itemAmount.
    /// </summary>
    private void ExecuteStageEndProcedure()
    {
        if (isAceydeuceyRelicItemUsed)
        {
            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Acey-deucey Relic").
                FirstOrDefault();
            // Adds one silver per unit of the relic's itemAmount; for example, an amount of 2 adds
            // 2 silver.
            silverAmount += item.GetComponent<ItemInfo>().itemAmount;
            UpdateSilverAmountText();
        }
        if (isCrawlersWatchItemUsed)
        {
            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Crawler's Watch").
                FirstOrDefault();
            goldAmount += item.GetComponent<ItemInfo>().itemAmount;
            UpdateGoldAmountText();
        }
        if (isTradersManualItemUsed)
        {
            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Trader's Manual").
                FirstOrDefault();
            // The total sums itemAmount over every inventory entry, the manual's own entry
            // included. For example, the manual at amount 1 plus entries at amounts 2 and 1 gives
            // 4, so 4 × 1 = 4 silver is added.
            int itemsInInventoryCount = 0;
            foreach (GameObject inventoryItem in itemsInInventory)
            {
                itemsInInventoryCount += inventoryItem.GetComponent<ItemInfo>().itemAmount;
            }
            silverAmount += itemsInInventoryCount * item.GetComponent<ItemInfo>().itemAmount;
            UpdateSilverAmountText();
        }
        if (isSuspiciousShinyPotionItemUsed)
        {
            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Suspicious Potion").
                FirstOrDefault();
            // Five silver per unit of itemAmount, so an amount of 2 adds 10.
            silverAmount += 5 * item.GetComponent<ItemInfo>().itemAmount;
            UpdateSilverAmountText();
        }
        if (isBalanceCharmItemUsed)
        {
            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Balance Charm").
                FirstOrDefault();
            // Because += binds loosest, the cap of 8 applies to the whole product, not to the
            // running silver total. With gold 3 and amount 2 it adds 6; with gold 5 and amount 2
            // the product is 10, so it adds 8.
            silverAmount += goldAmount * item.GetComponent<ItemInfo>().itemAmount >= 8 ? 8 : goldAmount * item.GetComponent<ItemInfo>().itemAmount;
            UpdateSilverAmountText();
        }
        if (isSilverEngravedPauldronItemUsed)
        {
            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Silver Engraved Pauldron").
                FirstOrDefault();
            // Reads the current shield before it is reset to 0 further down. For example, shield 3
            // and amount 2 adds 6 silver.
            silverAmount += item.GetComponent<ItemInfo>().itemAmount * heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shield;
            UpdateSilverAmountText();
        }

        if (isPaladinsPrayerbookItemUsed)
        {
            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Paladin's Prayerbook").
                FirstOrDefault();
            // Heals by shield × itemAmount. This must stay above the shield reset, or it would
            // always heal 0.
            heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().
                HealPlayer(heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shield * item.GetComponent<ItemInfo>().itemAmount);
        }

        // Unlike the other items, this effect triggers whenever a Sleeping Bag is in the
        // inventory, and it sets its own used flag here.
        if (itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Sleeping Bag"))
        {
            isSleepingBagItemUsed = true;
            if (isSleepingBagItemUsed) 
            {
                GameObject item = GetComponent<BoardManager>().
                    itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Sleeping Bag").
                    FirstOrDefault();
                // Heals 2 per unit of itemAmount, so an amount of 3 heals 6.
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().
                    HealPlayer(2 * item.GetComponent<ItemInfo>().itemAmount);
                HeroCardInfo heroCardInfo = GameObject.FindGameObjectWithTag("HeroCard").
                    GetComponent<HeroCardInfo>();
                // The temp lists are cleared before copying so that repeated stage ends don't keep
                // adding to an older snapshot of the dice slots and their states.
                heroCardInfo.tempDiceSlotsWithSiblings.Clear();
                heroCardInfo.tempdiceSlotStates.Clear();
                foreach (GameObject diceSlot in heroCardInfo.diceSlotsWithSiblings)
                {
                    heroCardInfo.tempDiceSlotsWithSiblings.Add(diceSlot);
                }
                foreach (bool diceSlotState in heroCardInfo.diceSlotStates)
                {
                    heroCardInfo.tempdiceSlotStates.Add(diceSlotState);
                }

                // Locks every dice slot for the next stage. Each slot gets the locked sprite, its
                // first child is hidden, and its 2D collider is turned off so it no longer takes
                // pointer or physics hits.
                for (int i = 0; i < heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Count; i++)
                {
                    heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<Image>().sprite = lockedSlotSprite;
                    heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].transform.GetChild(0).gameObject.SetActive(false);
                    heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().
                        GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }

        // Runs only while the hero's special button is still interactable, so it fires at most
        // once until something re-enables that button.
        if (isSlumberTreeTwigItemUsed && heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<Button>().interactable)
        {
            heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<Button>().interactable = false;
            heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<UIShiny>().Stop(true);
            for (int i = 0; i < heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Count; i++)
            {
                // Restores each slot to its unmet starting state. It re-enables the collider, sets
                // the name back from the index-matched diceSlotInfo entry, and then calls
                // ParseDiceSlotInfo on the renamed slot.
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().
                        GetComponent<BoxCollider2D>().enabled = true;
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].name = heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotInfo[i];
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().ParseDiceSlotInfo(heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i]);
                // For slots named Double or Triple, the DiceSlot two levels up the hierarchy is
                // also reset, since it holds a condition of its own.
                if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].name == "Double" || 
                    heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].name == "Triple")
                {
                    heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                }
            }

            GameObject item = GetComponent<BoardManager>().
                itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Slumber Tree Twig").
                FirstOrDefault();
            goldAmount += item.GetComponent<ItemInfo>().itemAmount;
            UpdateGoldAmountText();
        }
        

        // Drops the shield to 0 and shows the first shield sprite to match.
        heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shield = 0;
        heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shieldSlot.GetComponent<Image>().sprite = shieldSprites[0];
        didUseDragonsHornThisStage = false;

        // The counter reset and the summoned flag are cleared only when this 0.25 s fade
        // completes. So the UpdateInStageCounter call just below still sees the counter and the
        // summoned flag as they stood at stage end.
        LeanTween.alphaCanvas(turnMeter.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            inStageCounter = 0;
            isDungeonMasterSummoned = false;
            turnMeter.gameObject.SetActive(false);
        });
        UpdateInStageCounter();
        numOfEnemiesFoldedThisStage = 0;
        numOfEnemiesAttackedThisStage = 0;
        turnCounter = 0;
        didTakeDamageThisStage = false;
        knightDoubleDamageMultiplier = 0;
    }

    private void UpdateInStageCounter()
    {
        // Refreshes the turn meter and drives the summoned card with cardId 2031. The meter
        // appears at exactly 5 and the card spawns once dungeonMasterSpawnRoll is reached. All of
        // this is skipped when trackedStages[1] is a Boss stage.
        turnMeter.value = inStageCounter;
        // The warning fades in only on the exact value 5, and only while the meter is hidden,
        // monsters are still active, and none of them is card 2031, so it plays a single time per
        // approach.
        if (inStageCounter == 5 && !turnMeter.gameObject.activeInHierarchy && activeMonsters.Count != 0 && 
            runInfoParser.stageTracker.trackedStages[1] != StageType.Boss)
        {
            if (!activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2031))
            {
                turnMeter.GetComponent<CanvasGroup>().alpha = 0;
                turnMeter.gameObject.SetActive(true);
                LeanTween.alphaCanvas(turnMeter.GetComponent<CanvasGroup>(), 1, 0.25f);
                GameAudioManager.instance.Play("DungeonMasterWillArrive");
            }
        }
        // Reaching the roll restarts the counter at once. The meter then shakes by 0.5 on x,
        // repeats once, fades out, and is deactivated in the nested callbacks.
        if (inStageCounter >= dungeonMasterSpawnRoll && runInfoParser.stageTracker.trackedStages[1] != StageType.Boss)
        {
            inStageCounter = 0;
            LeanTween.moveX(turnMeter.gameObject, turnMeter.transform.position.x + 0.5f, 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(1).setOnComplete(() =>
            {
                LeanTween.alphaCanvas(turnMeter.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
                {
                    turnMeter.gameObject.SetActive(false);
                });

            });

            // This checks every object tagged MonsterCard, not only activeMonsters, so a 2031 card
            // already in the scene blocks a second spawn. An empty activeMonsters list also blocks
            // it.
            if (!GameObject.FindGameObjectsWithTag("MonsterCard").Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2031)
                && activeMonsters.Count != 0)
            {
                runInfoParser.selectedMonsters.Add(runInfoParser.monsters.GetMonsterCardById(2031));
                isDungeonMasterSummoned = true;
                StartCoroutine(runInfoParser.PlaceCards());
                // After 2 seconds, CheckIfDungeonMasterIsNotDead is called by name; renaming that
                // method breaks this string reference without a compile error.
                Invoke("CheckIfDungeonMasterIsNotDead", 2.0f);
                numOfDungeonMastersSpawned++;
                // The tutorial is shown only on the first summon, since the counter is never reset
                // in this file.
                if (numOfDungeonMastersSpawned == 1)
                {
                    GetComponent<TutorialManager>().ShowTutorial(9014);
                }
            }
        }

        // While the summon is active, each call adds 1 damage to every other active monster and
        // deals 1 damage to the hero.
        if (isDungeonMasterSummoned)
        {
            foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId != 2031))
            {
                monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
            }
            heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(1);
        }
    }

    public void CheckIfAllHeroesAreDead()
    {
        // Defeat needs hp to be exactly 0 and Reaper's Contract to be unused; when that item's
        // flag is set, this method never ends the run.
        if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp == 0 && !isReapersContractItemUsed)
        {
            // Stopped by the name GameManager started it with, so the running attack ends here.
            StopCoroutine("MonsterAttack");
            GameManager.Instance.UpdateGameState(GameState.Defeat);
        }
    }
    private void UpdateStageInstructionText(GameState state)
    {
        // In the selection state, the instruction text is shown and faded in, then filled
        // according to the first selection slot child name that matches a prefix. The prefixes are
        // tested in the order Upgrade, Hero, Companion, Item. If none of them matches, the
        // previous text is kept.
        if (state == GameState.SelectingCards)
        {
            stageInstructionText.gameObject.SetActive(true);
            LeanTween.alphaCanvas(stageInstructionText.gameObject.GetComponent<CanvasGroup>(), 1, 0.25f);
            if (runInfoParser.selectionSlots.Any(slot => slot.GetChild(0).name.StartsWith("Upgrade")))
            {
                stageInstructionText.text = "Choose an upgrade card".ToUpper();
            }
            else if (runInfoParser.selectionSlots.Any(slot => slot.GetChild(0).name.StartsWith("Hero")))
            {
                stageInstructionText.text = "Choose a Hero and enter the dungeon".ToUpper(); 
            }
            else if (runInfoParser.selectionSlots.Any(slot => slot.GetChild(0).name.StartsWith("Companion")))
            {
                if (isRoninsHeadbandItemUsed)
                {
                    stageInstructionText.text = LocalizationManager.instance.Translate("Companions refuse to join you").ToUpper();
                }
                else
                {
                    // Only the heading is upper-cased. The translated second line is appended as
                    // it is, and its <br> and size tags lay it out as smaller text on new lines.
                    stageInstructionText.text = LocalizationManager.instance.Translate("Choose a Companion").ToUpper()
                                            + LocalizationManager.instance.Translate("<br><size=80%>Companion Stage: Gain +1 Roll<br>"
                                            + "New companion replaces the current one");
                }
            }
            else if (runInfoParser.selectionSlots.Any(slot => slot.GetChild(0).name.StartsWith("Item")))
            {
                stageInstructionText.text = LocalizationManager.instance.Translate("Purchase Items").ToUpper(); 
            }
        }
        else
        {
            // Every other state fades the text out and deactivates it only once the fade ends.
            LeanTween.alphaCanvas(stageInstructionText.gameObject.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                stageInstructionText.gameObject.SetActive(false);
            });
        }
    }

    private void UpdateItemSlotsStatus(GameState state)
    {
        // On the player's turn, the slot panel and each filled slot's item fade to full opacity.
        // Each item button becomes clickable only after its own 0.25 s fade completes. Empty slots
        // are skipped because they have no child to fade.
        if (state == GameState.PlayerTurn)
        {
            LeanTween.alphaCanvas(itemSlotsParent.GetComponent<CanvasGroup>(), 1, 0.25f);
            foreach (Transform slot in itemSlots.Where(slot => slot.transform.childCount != 0))
            {
                // Each callback acts on the slot from its own iteration, because C# foreach gives
                // every pass a fresh loop variable.
                LeanTween.alphaCanvas(slot.transform.GetChild(0).GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    slot.transform.GetChild(0).GetComponent<Button>().interactable = true;
                }); 
            }
        }
        else
        {
            // Outside the player's turn, the panel and items dim to 0.75, and each button is
            // disabled only once its fade finishes. During those 0.25 s an item can still be
            // clicked.
            LeanTween.alphaCanvas(itemSlotsParent.GetComponent<CanvasGroup>(), 0.75f, 0.25f);
            foreach (Transform slot in itemSlots.Where(slot => slot.transform.childCount != 0))
            {
                LeanTween.alphaCanvas(slot.transform.GetChild(0).GetComponent<CanvasGroup>(), 0.75f, 0.25f).setOnComplete(() =>
                {
                    slot.transform.GetChild(0).GetComponent<Button>().interactable = false;
                });
            }
        }
    }
}
