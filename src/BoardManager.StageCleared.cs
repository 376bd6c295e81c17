/*
 * Decides what happens once the board has been checked for living enemies: if any monster or boss
 * is still active, the game moves to the enemy turn, otherwise the stage is closed out. Closing a
 * stage pays out end-of-stage item rewards, such as the Bounty Poster's random item and its
 * animation chain. It also fades out and destroys folded cards, resets hero and companion dice
 * slots, and advances the stage counter. Finally it hands control to GameManager, which goes to
 * Victory after the last stage of the run and back to dealing cards otherwise.
 */
using System;
using System.Linq;
using AYellowpaper.SerializedCollections;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameData;
using Random = UnityEngine.Random;

public partial class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Either passes the turn to the enemy or runs the full stage-clear sequence; the order of the
    /// steps below matters, because the stage is advanced and the end-of-stage procedure runs
    /// before the final game-state change.
    /// </summary>
    private void CheckIfAllMonstersAreDeadAndUpdateGameState()
    {
        // A single surviving monster or boss is enough to skip every stage-clear step and hand the
        // turn to the enemies.
        if (activeMonsters.Count > 0 || activeBosses.Count > 0)
        {
            GameManager.Instance.UpdateGameState(GameState.EnemyTurn);
        }
        else if (activeMonsters.Count == 0 && activeBosses.Count == 0)
        {
            // The per-stage silver drop count is reset first, before any reward or coin collection
            // below.
            ResetAmountOfSilversDroppedThisStage();

            // Only pays out when the stage is cleared while turnCounter is still 1; gold rises by
            // the glove's itemAmount, so three stacked gloves give 3 gold.
            if (turnCounter is 1 && isSwiftGlovesItemUsed)
            {
                var swiftGlove = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName is "Swift Glove").FirstOrDefault();
                goldAmount += swiftGlove.GetComponent<ItemInfo>().itemAmount;
                UpdateGoldAmountText();
            }

            if (turnCounter is 1 && isBountyPosterItemUsed)
            {
                // Unity's integer Random.Range excludes the upper bound, so the tier is 1, 2, 3 or
                // 4.
                var randomItemsTier = Random.Range(1, 5);

                // Both branches apply the same filter: the demo flag or the beta flag, not an
                // owned unique item, none of the three excluded ids, and CanAcquireRandomly.
                var itemPool = DemoManager.instance.IsDemo() ? runInfoParser.items.GetItemsByTier(randomItemsTier)
                    .Where(item => item.IncludedInDemo && !ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037
                                                       && item.ItemId != 7002 && item.ItemId != 7025
                                                       && item.CanAcquireRandomly).ToList()

                    : runInfoParser.items.GetItemsByTier(randomItemsTier).Where(item => item.IncludedInBeta &&
                                                                                        !ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037
                                                                                        && item.ItemId != 7002 && item.ItemId != 7025
                                                                                        && item.CanAcquireRandomly).ToList();

                // With an empty pool for the rolled tier, no item is granted, no indicator is
                // shown and no log line is written.
                if (itemPool.Count > 0)
                {
                // Picks uniformly from the pool; the int overload of Random.Range never returns
                // itemPool.Count.
                var randomItem = itemPool[Random.Range(0, itemPool.Count)];

                // A new item gets its own inventory object, while an item already held only has
                // its existing stack increased in the branch below.
                if (!itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
                {
                    // The new entry starts invisible (alpha 0) and is faded in further down, after
                    // the unique-id list has been updated.
                    grantedItemBountyPoster = Instantiate(passiveItemPrefab, inventoryContent);
                    grantedItemBountyPoster.GetComponent<ItemInfo>().item = randomItem;
                    itemsInInventory.Add(grantedItemBountyPoster);
                    // Increments from the prefab's starting amount rather than assigning a fixed
                    // count.
                    grantedItemBountyPoster.GetComponent<ItemInfo>().itemAmount++;
                    grantedItemBountyPoster.GetComponent<ItemInfo>().UpdateItemAmountText();
                    grantedItemBountyPoster.transform.SetParent(inventoryContent);
                    grantedItemBountyPoster.GetComponent<CanvasGroup>().alpha = 0f;
                    grantedItemBountyPoster.GetComponent<ItemInfo>().item = randomItem;
                    // The floating pickup visual is spawned as a child of the board, 50 units
                    // above its default local position.
                    var randomlyAcquiredItemVisual = Instantiate(randomlyAcquiredItemPrefab, transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(
                        randomlyAcquiredItemVisual.transform.localPosition.x,
                        randomlyAcquiredItemVisual.transform.localPosition.y + 50,
                        randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite =
                        grantedItemBountyPoster.GetComponent<ItemInfo>().item.InventoryImage;

                    // Chain: fade in over 0.25s, grow to 2x over 0.3s, then after a 1s pause
                    // shrink to 0.25x, fly to the inventory button and fade out over 0.4s, all
                    // together.
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                        {
                            LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                            LeanTween.move(randomlyAcquiredItemVisual, inventoryButton, 0.4f).setDelay(1f);
                            LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    // The visual is destroyed only when the final fade finishes,
                                    // and only then is the last-acquired slot created.
                                    Destroy(randomlyAcquiredItemVisual);
                                    var newInventorySlot = Instantiate(lastAcquiredItemPrefab, lastAcquiredItemPos);
                                    LeanTween.alphaCanvas(newInventorySlot.GetComponent<CanvasGroup>(), 1f, 0.25f);
                                    newInventorySlot.transform.SetParent(lastAcquiredItemPos);
                                    newInventorySlot.transform.GetChild(0).GetComponent<Image>().sprite =
                                        grantedItemBountyPoster.GetComponent<ItemInfo>().item.InventoryImage;
                                    // The tooltip shows the bold localized name, then the
                                    // description with "/z" turned into commas and full-width
                                    // colon, exclamation and question marks, brackets and
                                    // semicolon turned into their ASCII forms.
                                    newInventorySlot.transform.GetChild(0).GetComponent<ReactToPointer>().TooltipMessage =
                                        $"<b>{grantedItemBountyPoster.GetComponent<ItemInfo>().localizedItemName}</b><br>" +
                                        $"{grantedItemBountyPoster.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",").Replace("：", ":")
                                            .Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")}";
                                });
                        });
                    });

                    // Rescans the whole inventory, so a newly granted unique item is recorded here
                    // and the filter above can no longer roll it.
                    foreach (var uniqueItem in itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                    {
                        ownedUniqueItemsIds.Add(uniqueItem.GetComponent<ItemInfo>().item.ItemId);
                    }

                    LeanTween.alphaCanvas(grantedItemBountyPoster.GetComponent<CanvasGroup>(), 1f, 0.5f)
                        .setEaseInCubic();

                }
                else
                {
                    // Here the item is already held, so the existing inventory object is reused as
                    // the granted item.
                    grantedItemBountyPoster = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId).FirstOrDefault();

                    // The same flying animation plays as for a new item, but no last-acquired slot
                    // is created when it ends.
                    var randomlyAcquiredItemVisual = Instantiate(randomlyAcquiredItemPrefab, transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(
                        randomlyAcquiredItemVisual.transform.localPosition.x,
                        randomlyAcquiredItemVisual.transform.localPosition.y + 50,
                        randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite =
                        grantedItemBountyPoster.GetComponent<ItemInfo>().item.InventoryImage;

                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                        {
                            LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                            LeanTween.move(randomlyAcquiredItemVisual, inventoryButton, 0.4f).setDelay(1f);
                            LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                });
                        });
                    });

                    // Looks the item up again by id and raises that stack's amount by one.
                    var alreadyOwnedDuplicate = itemsInInventory.Where(item =>
                        item.GetComponent<ItemInfo>().itemId ==
                        grantedItemBountyPoster.GetComponent<ItemInfo>().itemId).FirstOrDefault();

                    alreadyOwnedDuplicate.GetComponent<ItemInfo>().itemAmount++;
                    alreadyOwnedDuplicate.GetComponent<ItemInfo>().UpdateItemAmountText();
                    Debug.Log(alreadyOwnedDuplicate.GetComponent<ItemInfo>().itemName);
                }

                // The inventory indicator is shown whether the item was new or a duplicate.
                inventoryIndicator.SetActive(true);
                LeanTween.alphaCanvas(inventoryIndicator.GetComponent<CanvasGroup>(), 1f, 0.5f)
                    .setEaseInCubic();

                // Logs the item's Name field, not its localized name.
                var newLog = Instantiate(logMessagePrefab, dungeonLogContent);
                newLog.GetComponent<TMP_Text>().text =
                    $"> Bounty Poster has granted you the {grantedItemBountyPoster.GetComponent<ItemInfo>().item.Name}.";
                // UseItem runs on the granted item right away, after its amount has been updated.
                grantedItemBountyPoster.GetComponent<ItemInfo>().UseItem();
                }
            }

            // Folded cards are gathered by tag and flag, and only these are removed; cards that
            // are not folded stay on the board.
            foldedMonsters = GameObject.FindGameObjectsWithTag("MonsterCard")
                .Where(monsterCard => monsterCard.GetComponent<MonsterCardInfo>().isFolded).ToList();

            foldedBosses = GameObject.FindGameObjectsWithTag("BossCard")
                .Where(bossCard => bossCard.GetComponent<BossCardInfo>().isFolded).ToList();

            foldedUpgradeCards = GameObject.FindGameObjectsWithTag("UpgradeCard")
                .Where(upgradeCard => upgradeCard.GetComponent<UpgradeCardInfo>().isFolded).ToList();

            // Both coin collections are delayed by 0.35s through Invoke, so they run after this
            // method returns.
            Invoke(nameof(CollectUncollectedSilverCoins), 0.35f);
            Invoke(nameof(CollectUncollectedGoldCoins), 0.35f);

            // Each folded card fades out over 0.25s and is destroyed when its own fade completes.
            if (foldedMonsters.Count > 0)
            {
                foreach (var monster in foldedMonsters)
                {
                    LeanTween.alphaCanvas(monster.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                    {
                        Destroy(monster);
                    });
                }
            }

            if (foldedBosses.Count > 0)
            {
                foreach (var boss in foldedBosses)
                {
                    LeanTween.alphaCanvas(boss.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                    {
                        Destroy(boss);
                    });
                }
            }

            if (foldedUpgradeCards.Count > 0)
            {
                foreach (var upgradeCard in foldedUpgradeCards)
                {
                    LeanTween.alphaCanvas(upgradeCard.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                    {
                        Destroy(upgradeCard);
                    });
                }
            }

            // The destroy callback reads GetChild(0) again when the fade ends, so it removes
            // whatever companion is first in the slot at that moment.
            if (companionCardSlot.childCount != 0 && companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().isFolded)
            {
                LeanTween.alphaCanvas(companionCardSlot.GetChild(0).GetComponent<CanvasGroup>(), 0f, 0.25f)
                    .setOnComplete(() =>
                    {
                        Destroy(companionCardSlot.GetChild(0).gameObject);
                    });
            }

            // The victory check at the end reads runInfoParser.currentStage after this call.
            IncreaseCurrentStage();

            // A completed D6 set is re-enabled 1.5s later through a method-name Invoke.
            if (d6Set.GetComponent<D6Set>().isCompleted)
            {
                d6Set.GetComponent<D6Set>().Invoke("EnableD6Set", 1.5f);
            }

            if (heroCardSlot.childCount != 0)
            {
                // If any slot shows lockedSlotSprite, every slot is reparsed, has isConditionMet
                // cleared and its collider turned back on; otherwise the slots keep their state.
                if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Any(slot => slot.GetComponent<Image>().sprite == lockedSlotSprite))
                {
                    for (var i = 0; i < heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Count; i++)
                    {
                        heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().ParseDiceSlotInfo(heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i]);
                        heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                        heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                    }
                }

                // The hero's special becomes usable again each stage, whether or not slots were
                // reset.
                heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().didUseSpecialThisStage = false;
            }

            // Companions with card id 6012 or 6020 are left out, so neither their dice slots nor
            // their special flag are reset here.
            if (companionCardSlot.childCount != 0 && companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().cardId != 6012
                                                  && companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().cardId != 6020)
            {
                if (companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings.Any(slot => slot.GetComponent<Image>().sprite == lockedSlotSprite))
                {
                    for (var i = 0; i < companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings.Count; i++)
                    {
                        companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().ParseDiceSlotInfo(companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i]);
                        companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                        companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                    }
                }

                companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().didUseSpecialThisStage = false;
            }

            // Owning a Sunstone sets its flag at each stage clear; this method never clears it.
            if (itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName is "Sunstone"))
            {
                isSunstoneItemUsed = true;
            }

            // Gas Lantern follows the same rule: owning one sets the flag, and nothing here resets
            // it.
            if (itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName is "Gas Lantern"))
            {
                isGasLanternItemUsed = true;
            }

            if (isConjurersContractItemUsed)
            {
                var conjurersContract = itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName is "Conjurer's Contract").FirstOrDefault();
                // Pays 5 silver for each copy, so 3 copies give 15.
                silverAmount += 5 * conjurersContract.GetComponent<ItemInfo>().itemAmount;
                UpdateSilverAmountText();
            }

            // The hairpin pays 1 gold per copy, and only in a stage where no damage was taken.
            if (isPerfectionistsHairpinItemUsed && !didTakeDamageThisStage)
            {
                var perfectionistsHairpin = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName is "Perfectionist's Hairpin").FirstOrDefault();
                goldAmount += perfectionistsHairpin.GetComponent<ItemInfo>().itemAmount;
                UpdateGoldAmountText();
            }

            if (isGoldChestItemUsed)
            {
                var goldChest = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName is "Gold Chest").FirstOrDefault();
                // Integer division counts full 5-gold groups: with 23 gold and 2 chests, 23/5 = 4
                // groups, 4×2 = 8, so gold becomes 31.
                var numberOfGoldChests = goldAmount / 5;
                goldAmount += numberOfGoldChests * goldChest.GetComponent<ItemInfo>().itemAmount;
                UpdateGoldAmountText();
            }

            // Runs after all rewards and resets above, and before the game state changes.
            ExecuteStageEndProcedure();

            // When currentStage equals the number of stages in the run, the run is won; otherwise
            // a new stage is dealt.
            if (runInfoParser.currentStage == runInfoParser.run.StageList.Count)
            {
                GameManager.Instance.UpdateGameState(GameState.Victory);
            }
            else
            {
                GameManager.Instance.UpdateGameState(GameState.DealingCards);
            }
        }
    }
}
