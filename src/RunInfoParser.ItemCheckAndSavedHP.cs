/*
 * Keeps selectedItems free of repeats. A card that is already chosen is swapped for a random item
 * from a tier read out of an element string, and board state shapes both that tier and the pool of
 * candidates. The swap is then fed back through the same check, which adds it. PickUnselectedItem
 * does the draw and leaves the card as it was when nothing unchosen remains. Two sync methods copy
 * saved HP onto the hero and companion cards, but only in the scene with build index 1. All shared
 * state comes from the BoardManager on the same GameObject, DemoManager.instance and
 * Save.instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class RunInfoParser : MonoBehaviour
{
    /// <summary>
    /// Adds cardToAdd to selectedItems or, if it is already there, picks a replacement of the tier
    /// named by element and retries. element is read by position: index 1 holds the lower or only
    /// tier digit, and with a '-' the text from index 3 is the upper tier. The retry recurses at
    /// most one level, because a replacement is drawn only from items not in selectedItems.
    /// </summary>
    private void CheckIfItemCardExists(Item cardToAdd, string element)
    {
        // List.Contains uses the default equality comparer for Item. The first occurrence of a
        // card is added straight away, with no tier or filter work.
        if (!selectedItems.Contains(cardToAdd))
        {
            selectedItems.Add(cardToAdd);
        }
        else
        {
            // The two halves differ in one way. When the hero card's includesShield is false,
            // every pool below also requires !item.Shield.
            if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
            {
                // A '-' marks a tier range that is rolled. Without it, the tier is fixed by
                // element.
                if (element.Contains("-"))
                {
                    // For an element shaped like X1-3, Substring(1,1) is "1" and Substring(3) is
                    // "3". Random.Range with int bounds excludes its maximum, hence the +1, so num
                    // is 1, 2 or 3 with equal chance. int.Parse throws if those characters are not
                    // digits.
                    int num = Random.Range(int.Parse(element.Substring(1, 1)), int.Parse(element.Substring(3)) + 1);

                    // isCloudAmethystItemUsed discards the rolled or parsed tier and forces 3.
                    if (GetComponent<BoardManager>().isCloudAmethystItemUsed)
                    {
                        num = 3;
                    }

                    // Runs after the Cloud Amethyst step, so when both flags are set the tier ends
                    // at 4.
                    if (GetComponent<BoardManager>().isTaintedRubyItemUsed)
                    {
                        num = 4;
                    }

                    // Raises the tier by one unless it is already 4. With isCloudAmethystItemUsed
                    // and isLuckstoneItemUsed set, any roll ends as 3 and then 4. A plain roll of
                    // 2 becomes 3. Tainted Ruby plus Luckstone stays at 4.
                    if (GetComponent<BoardManager>().isLuckstoneItemUsed && num != 4)
                    {
                        num++;
                    }

                    // The build type decides which catalog flag filters the pool. IsDemo is tested
                    // first, so a build reporting both demo and beta uses IncludedInDemo. The
                    // final else applies no inclusion flag at all.
                    if (DemoManager.instance.IsDemo())
                    {
                        List<Item> list;

                        // When every object in holderSlots is active in the hierarchy, items 7068
                        // and 7110 are left out of the pool. If any slot is inactive, they stay
                        // eligible.
                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            // Items whose ids are in ownedUniqueItemsIds are never offered again.
                            // ToList builds a new list, so the RemoveAll calls below and in
                            // PickUnselectedItem change only this copy, not what GetItemsByTier
                            // returned.
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo).ToList();
                        }

                        // Item 7099 is dropped when the companion slot has no child card.
                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        // Items 7100, 7108, 7109 and 7110 are offered only once
                        // isReapersContractItemUsed is set. 7110 may already be gone after the
                        // dice holder check, and RemoveAll simply matches nothing then.
                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        // With an empty itemsInInventory, items 7029 and 7031 are removed.
                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        // The list may be empty after all the filters. PickUnselectedItem then
                        // leaves cardToAdd unchanged, and the check at the end of this method adds
                        // nothing.
                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else if (DemoManager.instance.IsBeta())
                    {
                        List<Item> list;

                        // Beta build: the same filter chain as the demo branch, keyed on
                        // IncludedInBeta instead of IncludedInDemo.
                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else
                    {
                        // Full build: no inclusion flag is checked, so every item of the tier that
                        // passes the remaining filters is eligible.
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId)).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                }
                else
                {
                    // Without '-', everything after index 0 is the tier. For example, X2 gives 2
                    // and X12 gives 12. The override steps that follow are the same as in the
                    // range branch.
                    int num = int.Parse(element.Substring(1));

                    if (GetComponent<BoardManager>().isCloudAmethystItemUsed)
                    {
                        num = 3;
                    }

                    if (GetComponent<BoardManager>().isTaintedRubyItemUsed)
                    {
                        num = 4;
                    }

                    if (GetComponent<BoardManager>().isLuckstoneItemUsed && num != 4)
                    {
                        num++;
                    }

                    // Pool building from here matches the range branch. Only the way num was found
                    // differs.
                    if (DemoManager.instance.IsDemo())
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else if (DemoManager.instance.IsBeta())
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId)).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                }
            }
            else
            {
                // Hero card without includesShield: the same tier and override logic as above.
                if (element.Contains("-"))
                {
                    int num = Random.Range(int.Parse(element.Substring(1, 1)), int.Parse(element.Substring(3)) + 1);

                    if (GetComponent<BoardManager>().isCloudAmethystItemUsed)
                    {
                        num = 3;
                    }

                    if (GetComponent<BoardManager>().isTaintedRubyItemUsed)
                    {
                        num = 4;
                    }

                    if (GetComponent<BoardManager>().isLuckstoneItemUsed && num != 4)
                    {
                        num++;
                    }

                    if (DemoManager.instance.IsDemo())
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            // Besides the shared filters, !item.Shield keeps shield items out for
                            // a hero that cannot use them.
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo && !item.Shield && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo && !item.Shield).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else if (DemoManager.instance.IsBeta())
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta && !item.Shield && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta && !item.Shield).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && !item.Shield && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && !item.Shield).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                }
                else
                {
                    // Single-tier form for a hero without shield. Parsing and overrides are as in
                    // the shield half.
                    int num = int.Parse(element.Substring(1));

                    if (GetComponent<BoardManager>().isCloudAmethystItemUsed)
                    {
                        num = 3;
                    }

                    if (GetComponent<BoardManager>().isTaintedRubyItemUsed)
                    {
                        num = 4;
                    }

                    if (GetComponent<BoardManager>().isLuckstoneItemUsed && num != 4)
                    {
                        num++;
                    }

                    if (DemoManager.instance.IsDemo())
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo && !item.Shield && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInDemo && !item.Shield).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else if (DemoManager.instance.IsBeta())
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta && !item.Shield && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && item.IncludedInBeta && !item.Shield).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                    else
                    {
                        List<Item> list;

                        if (GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(slot => slot.activeInHierarchy))
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && !item.Shield && item.ItemId != 7068 && item.ItemId != 7110).ToList();
                        }
                        else
                        {
                            list = items.GetItemsByTier(num).Where(item => !GetComponent<BoardManager>().ownedUniqueItemsIds.Contains(item.ItemId) && !item.Shield).ToList();
                        }

                        if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7099);
                        }

                        if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                        {
                            list.RemoveAll(item => item.ItemId == 7100 || item.ItemId == 7108 || item.ItemId == 7109 || item.ItemId == 7110);
                        }

                        if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                        {
                            list.RemoveAll(item => item.ItemId == 7029 || item.ItemId == 7031);
                        }

                        PickUnselectedItem(list, ref cardToAdd);
                    }
                }
            }

            // The replacement is drawn only from items not yet in selectedItems, so the same check
            // adds it. When no such item is left, cardToAdd stays a duplicate and nothing is added.
            if (!selectedItems.Contains(cardToAdd))
            {
                // element is passed on unchanged, though the add branch that this call reaches
                // does not read it.
                CheckIfItemCardExists(cardToAdd, element);
            }
        }
    }

    /// <summary>
    /// Removes from list every item already in selectedItems, changing the caller's list in place,
    /// then draws one survivor uniformly at random. When none survive, cardToAdd keeps its incoming
    /// value, and the caller spots this because it is still in selectedItems.
    /// </summary>
    private void PickUnselectedItem(List<Item> list, ref Item cardToAdd)
    {
        // This filter is what lets the caller's retry always succeed whenever a replacement was
        // drawn.
        list.RemoveAll(item => selectedItems.Contains(item));

        if (list.Count > 0)
        {
            // Random.Range(0, Count) with ints returns 0 to Count-1, for example 0, 1 or 2 for
            // three candidates, so the index is always in range.
            cardToAdd = list[Random.Range(0, list.Count)];
        }
    }

    /// <summary>
    /// Copies hero HP from save slot 0 onto the card in heroCardSlot and redraws its HP sprite.
    /// Outside the scene with build index 1 it does nothing.
    /// </summary>
    public void SyncSavedHeroHP()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            // GetChild(0) needs a card already placed in heroCardSlot. Unity throws on an empty
            // slot.
            Transform transform = GetComponent<BoardManager>().heroCardSlot.GetChild(0);
            transform.GetComponent<HeroCardInfo>().hp = Save.instance.Game.GetHeroHP(0);
            // healthSprites is indexed directly by HP, so HP 5 reads healthSprites[5]. The array
            // needs an entry for every HP value the save can hold. GetHeroHP(0) is read again here
            // rather than taken from hp.
            transform.GetComponent<HeroCardInfo>().hpSlot.GetComponent<Image>().sprite = GetComponent<BoardManager>().healthSprites[Save.instance.Game.GetHeroHP(0)];

            // Tests hero.IncludesShield on the hero data, not the card's includesShield field that
            // CheckIfItemCardExists reads.
            if (transform.GetComponent<HeroCardInfo>().hero.IncludesShield)
            {
                // Shield is not taken from the save. It is reset to 0 and shown with
                // shieldSprites[0], so both stay in step.
                transform.GetComponent<HeroCardInfo>().shield = 0;
                transform.GetComponent<HeroCardInfo>().shieldSlot.GetComponent<Image>().sprite = GetComponent<BoardManager>().shieldSprites[0];
            }
        }
    }

    /// <summary>
    /// Companion counterpart of SyncSavedHeroHP, reading GetCompanionHP(0). It has no shield step
    /// and the same build-index-1 guard.
    /// </summary>
    public void SyncSavedCompanionHP()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            // GetChild(0) throws when companionCardSlot is empty, so a companion card must be
            // placed before this runs, unlike the childCount test used when building item pools.
            Transform transform = GetComponent<BoardManager>().companionCardSlot.GetChild(0);
            transform.GetComponent<CompanionCardInfo>().hp = Save.instance.Game.GetCompanionHP(0);
            // The saved companion HP must also be a valid healthSprites index, for example 3
            // selects healthSprites[3].
            transform.GetComponent<CompanionCardInfo>().hpSlot.GetComponent<Image>().sprite = GetComponent<BoardManager>().healthSprites[Save.instance.Game.GetCompanionHP(0)];
        }
    }
}
