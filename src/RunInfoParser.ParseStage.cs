/*
 * Turns the current entry of the run's stage list into concrete card picks, then starts placing
 * them. ParseCurrentStageInfo splits the entry on semicolons and reads each token by its first
 * character. Letter codes with a tier or tier range draw random monsters, upgrades, bosses,
 * companions or items from their catalogues. These draws are filtered by hero shield support, demo
 * or beta mode, how full the dice holder is, and item flags on the BoardManager, while numeric
 * tokens name exact card ids. Monster, boss and id picks append to lists, but random upgrade,
 * companion and item picks overwrite single fields and go straight to the matching
 * CheckIf...Exists method with their token. Afterwards the stage tracker window around
 * currentStage is rebuilt and the PlaceCards coroutine is started, so every selection exists
 * before placement begins.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using System.Linq;

public partial class RunInfoParser : MonoBehaviour
{
    /// <summary>
    /// Reads run.StageList[currentStage] and fills the selection lists and fields that PlaceCards
    /// consumes. Nothing here clears selectedMonsters, selectedBosses, selectedUpgradeCards,
    /// selectedCompanions or selectedItems, so new picks are appended to whatever those lists
    /// already hold. currentStage must be set before the call.
    /// </summary>
    public void ParseCurrentStageInfo()
    {
        // Only the upper bound is tested: when currentStage is at or past the end, no card is
        // picked, the tracker is left as it was and PlaceCards is not started. currentStage is
        // assumed to be zero or more because it indexes StageList directly below.
        if (currentStage < run.StageList.Count)
        {
            // Stage indices are zero-based, as the same currentStage indexes StageList, so these
            // are the 16th and 30th entries; the flag is cleared before any token of that stage is
            // read.
            if (currentStage == 15 || currentStage == 29) {
                GetComponent<BoardManager>().didMinibossSpawnMinion = false;
            }
            // A stage entry is a semicolon-separated list of tokens such as "E1-3;U2;2005". An
            // empty token from a doubled or trailing semicolon matches none of the branches below
            // and is skipped.
            List<string> currentStageCards = run.StageList[currentStage].Split(';').ToList();
            for (int i = 0; i < currentStageCards.Count; i++)
            {
                // Logging comes before parsing, so when a token makes int.Parse throw, that token
                // is still the last one printed to the console.
                Debug.Log(currentStageCards[i]);
                // Branches are tried in order, so a leading letter decides a token's kind before
                // the numeric-id branches further down are considered; a four-character token
                // starting with E is still read as a monster tier.
                if (currentStageCards[i].StartsWith("E"))
                {
                    // A hero whose card includes a shield may face any monster of the tier, while
                    // the else branch drops monsters with IncludesShield. The hero is read from
                    // the first child of heroCardSlot, so that slot must hold a card with
                    // HeroCardInfo whenever a stage is parsed.
                    if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
                    {
                        // A hyphen marks a tier range written as letter, digit, hyphen, bound, for
                        // example "E1-3".
                        if (currentStageCards[i].Contains("-"))
                        {
                            // Substring(1, 1) reads only the single character after the letter as
                            // the lower bound, and Substring(3) reads everything after the hyphen
                            // as the upper bound. Unity's integer Random.Range excludes its
                            // maximum, hence the +1: "E1-3" becomes Random.Range(1, 4), giving 1,
                            // 2 or 3 with equal chance.
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            // The tier list is fetched twice, once for its Count and once to be
                            // indexed, and a uniform index in 0..Count-1 picks one monster. The
                            // catalogue must return a non-empty list for the rolled tier, since
                            // indexing an empty list throws.
                            selectedMonsters.Add(monsters.GetMonsterCardsByTier(tier)[UnityEngine.Random.Range(0, monsters.GetMonsterCardsByTier(tier).Count)]);
                        }
                        else
                        {
                            // A plain token such as "E2" parses everything after the letter as the
                            // tier, so "E12" would ask for tier 12.
                            selectedMonsters.Add(monsters.GetMonsterCardsByTier(int.Parse(currentStageCards[i].Substring(1)))[UnityEngine.Random.Range(0, monsters.GetMonsterCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Count)]);
                        }
                    }
                    else
                    {
                        // Same range-or-fixed parsing as above, but every lookup is filtered down
                        // to monsters without IncludesShield.
                        if (currentStageCards[i].Contains("-"))
                        {
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            // Where and ToList run again inside the index expression, so the count
                            // and the list being indexed come from two separate filtered lists;
                            // they agree as long as the catalogue returns the same cards both
                            // times.
                            selectedMonsters.Add(monsters.GetMonsterCardsByTier(tier).Where(x => !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, monsters.GetMonsterCardsByTier(tier).Where(x => !x.IncludesShield).ToList().Count)]);
                        }
                        else
                        {
                            // For "E2" with a hero lacking shield support, only tier-2 monsters
                            // without IncludesShield are candidates.
                            selectedMonsters.Add(monsters.GetMonsterCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, monsters.GetMonsterCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => !x.IncludesShield).ToList().Count)]);
                        }
                    }
                }
                else if (currentStageCards[i].StartsWith("U"))
                {
                    // DemoManager.instance is read on every build check in this method, so that
                    // singleton must exist before any stage is parsed. Upgrade pools depend on the
                    // build: demo builds draw from a single tier-field value, full builds from
                    // tier fields 2 and up once the dice holder is filled.
                    if (DemoManager.instance.IsDemo())
                    {
                        // The demo test needs every holder slot to have exactly one child, while
                        // the full-build test below accepts one or more. With no slots at all, All
                        // returns true and the higher pool is used.
                        if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount == 1))
                        {
                            // Cards are narrowed twice: GetUpgradeCardsByTier takes the number
                            // from the token, then Where keeps only cards whose own tier field is
                            // 2. For "U1" with a filled holder, the pool is the tier-1 lookup's
                            // cards whose tier field equals 2.
                            selectedUpgradeCard = upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.tier == 2).ToList()[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.tier == 2).ToList().Count)];
                        }
                        else
                        {
                            // When any slot lacks exactly one child, the pool is narrowed to tier
                            // field 1 instead.
                            selectedUpgradeCard = upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.tier == 1).ToList()[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.tier == 1).ToList().Count)];
                        }
                    }
                    else
                    {
                        // Full builds use childCount >= 1, so a slot holding several children
                        // still counts as filled.
                        if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                        {
                            // With every slot filled, cards whose tier field is 2 or higher are
                            // eligible, so this pool can hold values the demo branch never offers.
                            selectedUpgradeCard = upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.tier >= 2).ToList()[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.tier >= 2).ToList().Count)];
                        }
                        else
                        {
                            // With an unfilled slot the token's tier list is used unfiltered, so
                            // cards with any tier field remain possible, whereas the demo pool
                            // keeps only tier field 1.
                            selectedUpgradeCard = upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1)))[UnityEngine.Random.Range(0, upgradeCards.GetUpgradeCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Count)];
                        }
                    }
                    // Only the random-pick branches reach this call. selectedUpgradeCard is a
                    // single field overwritten by each U token, so the pick is passed on with its
                    // raw token before a later token can replace it.
                    CheckIfUpgradeCardExists(selectedUpgradeCard, currentStageCards[i]);
                }
                else if (currentStageCards[i].StartsWith("B"))
                {
                    // Bosses combine two independent filters: shield support from the hero, and a
                    // restriction to IncludedInDemo cards that applies in demo builds and also
                    // whenever the hero's cardId is 1001.
                    if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
                    {
                        if (currentStageCards[i].Contains("-"))
                        {
                            // Boss tier ranges parse exactly as monster ranges do; "B2-3" yields 2
                            // or 3.
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            // Either condition alone restricts the pool, so a full build with a
                            // hero whose cardId is 1001 gets the same boss pool as the demo.
                            if (DemoManager.instance.IsDemo() || GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().cardId == 1001)
                            {
                                // Boss picks append to selectedBosses, so a stage with several B
                                // tokens yields several bosses. Each draw is independent, so
                                // repeated tokens may pick the same card twice.
                                selectedBosses.Add(bosses.GetBossCardsByTier(tier).Where(x => x.IncludedInDemo).ToList()[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(tier).Where(x => x.IncludedInDemo).ToList().Count)]);
                            }
                            else
                            {
                                // Without either restriction, every boss of the rolled tier is a
                                // candidate.
                                selectedBosses.Add(bosses.GetBossCardsByTier(tier)[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(tier).Count)]);
                            }
                        }
                        else
                        {
                            // Fixed-tier boss tokens use the same demo-or-cardId test as the range
                            // form above.
                            if (DemoManager.instance.IsDemo() || GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().cardId == 1001)
                            {
                                selectedBosses.Add(bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.IncludedInDemo).ToList()[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.IncludedInDemo).ToList().Count)]);
                            }
                            else
                            {
                                // For example, "B3" in a full build with a shield-capable hero
                                // picks uniformly from all tier-3 bosses.
                                selectedBosses.Add(bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1)))[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Count)]);
                            }
                        }
                    }
                    else
                    {
                        // A hero without shield support gets bosses filtered on !IncludesShield,
                        // combined with the IncludedInDemo filter where that applies.
                        if (currentStageCards[i].Contains("-"))
                        {
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            if (DemoManager.instance.IsDemo() || GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().cardId == 1001)
                            {
                                // Both conditions sit in one Where, so a boss must be in the demo
                                // and lack a shield to qualify.
                                selectedBosses.Add(bosses.GetBossCardsByTier(tier).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(tier).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList().Count)]);
                            }
                            else
                            {
                                // Full builds with other heroes drop only shield bosses from the
                                // rolled tier.
                                selectedBosses.Add(bosses.GetBossCardsByTier(tier).Where(x => !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(tier).Where(x => !x.IncludesShield).ToList().Count)]);
                            }
                        }
                        else
                        {
                            if (DemoManager.instance.IsDemo() || GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().cardId == 1001)
                            {
                                selectedBosses.Add(bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList().Count)]);
                            }
                            else
                            {
                                // Fixed-tier, shield-free boss pick for full builds and heroes
                                // other than cardId 1001.
                                selectedBosses.Add(bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, bosses.GetBossCardsByTier(int.Parse(currentStageCards[i].Substring(1))).Where(x => !x.IncludesShield).ToList().Count)]);
                            }
                        }
                    }
                }
                else if (currentStageCards[i].StartsWith("H"))
                {
                    // An H token only opens the hero selection panel and picks no card. The loop
                    // goes on with the remaining tokens, so other picks in the same stage still
                    // happen before PlaceCards starts.
                    heroSelectionPanel.SetActive(true);
                }
                else if (currentStageCards[i].StartsWith("C"))
                {
                    // Companion picks go through the same shield split, then apply a tier bonus
                    // from isHeartInAJarItemUsed before the demo filter. Unlike bosses, they do
                    // not use the cardId test.
                    if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
                    {
                        if (currentStageCards[i].Contains("-"))
                        {
                            // The tier is rolled first and the bonus is applied to the result.
                            // With the flag set, "C1-3" maps rolls 1, 2, 3 to 2, 3, 3, so tier 3
                            // is twice as likely as tier 2 and tier 1 never appears.
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                            {
                                // Only an exact 3 is left unchanged; every other value, including
                                // any above 3 from the token, is raised by one.
                                if (tier != 3)
                                {
                                    tier = tier + 1;
                                }
                            }
                            // Demo builds keep only IncludedInDemo companions; full builds take
                            // the whole tier.
                            if (DemoManager.instance.IsDemo())
                            {
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo).ToList()[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo).ToList().Count)];
                            }
                            else
                            {
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier)[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Count)];
                            }
                        }
                        else
                        {
                            // Fixed form: "C2" gives tier 2, or 3 when the flag is set.
                            int tier = int.Parse(currentStageCards[i].Substring(1));
                            if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                            {
                                if (tier != 3)
                                {
                                    tier = tier + 1;
                                }
                            }
                            if (DemoManager.instance.IsDemo())
                            {
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo).ToList()[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo).ToList().Count)];
                            }
                            else
                            {
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier)[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Count)];
                            }
                        }
                    }
                    else
                    {
                        // A hero without shield support draws companions that lack IncludesShield,
                        // after the same tier bump.
                        if (currentStageCards[i].Contains("-"))
                        {
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                            {
                                if (tier != 3)
                                {
                                    tier = tier + 1;
                                }
                            }
                            if (DemoManager.instance.IsDemo())
                            {
                                // Demo builds need both IncludedInDemo and no shield.
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList().Count)];
                            }
                            else
                            {
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier).Where(x => !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Where(x => !x.IncludesShield).ToList().Count)];
                            }
                        }
                        else
                        {
                            int tier = int.Parse(currentStageCards[i].Substring(1));
                            if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                            {
                                if (tier != 3)
                                {
                                    tier = tier + 1;
                                }
                            }
                            if (DemoManager.instance.IsDemo())
                            {
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Where(x => x.IncludedInDemo && !x.IncludesShield).ToList().Count)];
                            }
                            else
                            {
                                selectedCompanionCard = companions.GetCompanionCardsByTier(tier).Where(x => !x.IncludesShield).ToList()[UnityEngine.Random.Range(0, companions.GetCompanionCardsByTier(tier).Where(x => !x.IncludesShield).ToList().Count)];
                            }
                        }
                    }
                    // selectedCompanionCard is also a single field, so it is handed on with its
                    // token right away. The id branch below appends to selectedCompanions instead
                    // and does not make this call.
                    CheckIfCompanionCardExists(selectedCompanionCard, currentStageCards[i]);
                }
                else if (currentStageCards[i].StartsWith("I"))
                {
                    // Item picks have the most layers. First comes the shield split, then tier
                    // overrides from three item flags, then a build-specific pool, then removal of
                    // certain item numbers based on board state, and finally a uniform pick.
                    if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
                    {
                        if (currentStageCards[i].Contains("-"))
                        {
                            // Same range parse as the other kinds; "I1-2" rolls 1 or 2 before any
                            // override.
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            // The overrides run in a fixed order, so later ones win:
                            // isCloudAmethystItemUsed forces 3, isTaintedRubyItemUsed then forces
                            // 4, and isLuckstoneItemUsed adds one unless the tier is already 4.
                            // With only the amethyst and luckstone flags, any roll becomes 3 and
                            // then 4; with the ruby flag set, the result is 4 whatever the others
                            // are.
                            if (GetComponent<BoardManager>().isCloudAmethystItemUsed == true)
                            {
                                tier = 3;
                            }
                            if (GetComponent<BoardManager>().isTaintedRubyItemUsed == true)
                            {
                                tier = 4;
                            }
                            // Only an exact 4 is held; a 2 becomes 3 and a 3 becomes 4.
                            if (GetComponent<BoardManager>().isLuckstoneItemUsed == true)
                            {
                                if (tier != 4)
                                {
                                    tier += 1;
                                }
                            }
                            // Demo, beta and full builds are checked in that order, so IsDemo wins
                            // if both report true. Demo uses the exactly-one-child holder test;
                            // beta and full use the one-or-more test.
                            if (DemoManager.instance.IsDemo())
                            {
                                List<Item> itemCardsByNumber;
                                // As with upgrade cards, items are filtered on their own tier
                                // field after the tier lookup: 2 when every holder slot has
                                // exactly one child, 1 otherwise.
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount == 1)) {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 2).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1).ToList();
                                }
                                // combinedList is the same list object as itemCardsByNumber, not a
                                // copy. The RemoveAll calls edit the list built by ToList, so the
                                // catalogue behind GetItemsByTier is not altered.
                                List<Item> combinedList = itemCardsByNumber;
                                // Item number 160 is dropped when companionCardSlot has no
                                // children.
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                // Item number 184 stays only while isReapersContractItemUsed is
                                // set.
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                // Item number 183 is dropped when itemsInInventory is empty.
                                // RemoveAll removes every match, so all copies of a number go at
                                // once.
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                // The draw happens after all removals, so excluded numbers can
                                // never be picked. The remaining list must be non-empty for the
                                // index to be valid.
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else if (DemoManager.instance.IsBeta())
                            {
                                // The beta branch's pool rules match the full-build branch below
                                // step for step: tier field 2 or more once every slot has a child,
                                // tier field 1 otherwise.
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else
                            {
                                // In full builds, as in beta, a holder with every slot filled
                                // opens tier fields 2 and up.
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                        }
                        else
                        {
                            // Fixed-tier form: "I2" starts at 2 before the same three overrides,
                            // so with only the luckstone flag it becomes 3.
                            int tier = int.Parse(currentStageCards[i].Substring(1));
                            if (GetComponent<BoardManager>().isCloudAmethystItemUsed == true)
                            {
                                tier = 3;
                            }
                            if (GetComponent<BoardManager>().isTaintedRubyItemUsed == true)
                            {
                                tier = 4;
                            }
                            if (GetComponent<BoardManager>().isLuckstoneItemUsed == true)
                            {
                                if (tier != 4)
                                {
                                    tier += 1;
                                }
                            }
                            // The pool steps from here on mirror the range form above, applied to
                            // the fixed tier.
                            if (DemoManager.instance.IsDemo())
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount == 1)) {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 2).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else if (DemoManager.instance.IsBeta())
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                        }
                    }
                    else
                    {
                        // A hero without shield support gets the same tier overrides, but each
                        // pool filter also requires !x.Shield. Items are checked on their Shield
                        // field rather than IncludesShield.
                        if (currentStageCards[i].Contains("-"))
                        {
                            int tier = UnityEngine.Random.Range(int.Parse(currentStageCards[i].Substring(1, 1)), int.Parse(currentStageCards[i].Substring(3)) + 1);
                            if (GetComponent<BoardManager>().isCloudAmethystItemUsed == true)
                            {
                                tier = 3;
                            }
                            if (GetComponent<BoardManager>().isTaintedRubyItemUsed == true)
                            {
                                tier = 4;
                            }
                            if (GetComponent<BoardManager>().isLuckstoneItemUsed == true)
                            {
                                if (tier != 4)
                                {
                                    tier += 1;
                                }
                            }
                            if (DemoManager.instance.IsDemo())
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount == 1)) {
                                    // The shield test shares one Where with the tier-field test,
                                    // so it runs before the item-number removals.
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 2 && !x.Shield).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1 && !x.Shield).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else if (DemoManager.instance.IsBeta())
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2 && !x.Shield).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1 && !x.Shield).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2 && !x.Shield).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1 && !x.Shield).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                        }
                        else
                        {
                            // Fixed tier for a hero without shield support: "I1" with the cloud
                            // amethyst flag becomes 3, and the pool then keeps only items without
                            // Shield.
                            int tier = int.Parse(currentStageCards[i].Substring(1));
                            if (GetComponent<BoardManager>().isCloudAmethystItemUsed == true)
                            {
                                tier = 3;
                            }
                            if (GetComponent<BoardManager>().isTaintedRubyItemUsed == true)
                            {
                                tier = 4;
                            }
                            if (GetComponent<BoardManager>().isLuckstoneItemUsed == true)
                            {
                                if (tier != 4)
                                {
                                    tier += 1;
                                }
                            }
                            if (DemoManager.instance.IsDemo())
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount == 1)) {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 2 && !x.Shield).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1 && !x.Shield).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else if (DemoManager.instance.IsBeta())
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2 && !x.Shield).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1 && !x.Shield).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                            else
                            {
                                List<Item> itemCardsByNumber;
                                if (gameObject.GetComponent<BoardManager>().diceHolder.GetComponent<DiceHolder>().holderSlots.All(x => x.transform.childCount >= 1))
                                {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier >= 2 && !x.Shield).ToList();
                                } else {
                                    itemCardsByNumber = items.GetItemsByTier(tier).Where(x => x.tier == 1 && !x.Shield).ToList();
                                }
                                List<Item> combinedList = itemCardsByNumber;
                                if (GetComponent<BoardManager>().companionCardSlot.childCount == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 160);
                                }
                                if (!GetComponent<BoardManager>().isReapersContractItemUsed)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 184);
                                }
                                if (GetComponent<BoardManager>().itemsInInventory.Count == 0)
                                {
                                    combinedList.RemoveAll(item => item.itemNumber == 183);
                                }
                                selectedItemCard = combinedList[UnityEngine.Random.Range(0, combinedList.Count)];
                            }
                        }
                    }
                    // selectedItemCard is passed on with its token like the companion and upgrade
                    // picks. Exact item ids from the id branches go to selectedItems without this
                    // call.
                    CheckIfItemCardExists(selectedItemCard, currentStageCards[i]);
                }
                else if (currentStageCards[i].Count() == 4)
                {
                    // A four-character token that reached this point is a card id, and its first
                    // digit picks the catalogue: 2 monsters, 3 upgrades, 5 bosses, 6 companions, 7
                    // items. Any other first digit is ignored. Count() counts the string's
                    // characters, so "2005" qualifies and adds GetMonsterCardById(2005) to
                    // selectedMonsters.
                    if (currentStageCards[i].StartsWith("2"))
                    {
                        // Id picks skip the hero shield and demo filters entirely; the card named
                        // in the stage string is taken as it is.
                        selectedMonsters.Add(monsters.GetMonsterCardById(int.Parse(currentStageCards[i])));
                    }
                    else if (currentStageCards[i].StartsWith("3"))
                    {
                        // Upgrade ids go to the selectedUpgradeCards list, separate from the
                        // single selectedUpgradeCard that U tokens set.
                        selectedUpgradeCards.Add(upgradeCards.GetUpgradeCardById(int.Parse(currentStageCards[i])));
                    }
                    else if (currentStageCards[i].StartsWith("5"))
                    {
                        selectedBosses.Add(bosses.GetBossCardById(int.Parse(currentStageCards[i])));
                    }
                    else if (currentStageCards[i].StartsWith("6"))
                    {
                        // Companion ids append to selectedCompanions and are not passed to
                        // CheckIfCompanionCardExists.
                        selectedCompanions.Add(companions.GetCompanionCardById(int.Parse(currentStageCards[i])));
                    }
                    else if (currentStageCards[i].StartsWith("7"))
                    {
                        selectedItems.Add(items.GetItemById(int.Parse(currentStageCards[i])));
                    }
                }
                else if (currentStageCards[i].StartsWith("2") && currentStageCards[i].Contains("-"))
                {
                    // A monster token with hyphens and a length other than four lists alternative
                    // ids. For "2001-2002-2003", Split gives three strings, one is chosen
                    // uniformly, and only that one is parsed.
                    List<string> monsterIdsString = currentStageCards[i].Split("-").ToList();
                    MonsterCard randomMonster = monsters.GetMonsterCardById(int.Parse(monsterIdsString[UnityEngine.Random.Range(0, monsterIdsString.Count)]));
                    selectedMonsters.Add(randomMonster);
                }
                else if (currentStageCards[i].StartsWith("17"))
                {
                    // Reached only by tokens starting with "17" whose length is not four, since
                    // four-character tokens were taken by the branch above. The whole token is
                    // parsed as one item id.
                    selectedItems.Add(items.GetItemById(int.Parse(currentStageCards[i])));
                }
            }
            // The tracker is rebuilt from scratch as a six-entry window: the previous stage, the
            // current stage and the next four. Positions outside StageList become StageType.None,
            // so the window always has six entries in that order.
            stageTracker.trackedStages.Clear();
            // At stage 0 there is no previous stage. With three stages and currentStage 0, the
            // window is None, s0, s1, s2, None, None.
            if (currentStage - 1 < 0)
            {
                stageTracker.trackedStages.Add(StageType.None);
            }
            else
            {
                stageTracker.trackedStages.Add(GetStageType(run.StageList[currentStage - 1]));
            }
            // GetStageType receives the raw stage string, not the picks made above.
            stageTracker.trackedStages.Add(GetStageType(run.StageList[currentStage]));
            if (currentStage + 1 >= run.StageList.Count)
            {
                stageTracker.trackedStages.Add(StageType.None);
            }
            else
            {
                stageTracker.trackedStages.Add(GetStageType(run.StageList[currentStage + 1]));
            }
            if (currentStage + 2 >= run.StageList.Count)
            {
                stageTracker.trackedStages.Add(StageType.None);
            }
            else
            {
                stageTracker.trackedStages.Add(GetStageType(run.StageList[currentStage + 2]));
            }
            if (currentStage + 3 >= run.StageList.Count)
            {
                stageTracker.trackedStages.Add(StageType.None);
            }
            else
            {
                stageTracker.trackedStages.Add(GetStageType(run.StageList[currentStage + 3]));
            }
            // Each look-ahead slot checks its own bound, so near the end the trailing entries turn
            // to None one by one; at the last stage all four look-ahead entries are None.
            if (currentStage + 4 >= run.StageList.Count)
            {
                stageTracker.trackedStages.Add(StageType.None);
            } else
            {
                stageTracker.trackedStages.Add(GetStageType(run.StageList[currentStage + 4]));
            }
            // The tracker list is rebuilt on every parse, but UpdateStageTracker is only called
            // from the second stage on; at stage 0 the list is filled without that call.
            if (currentStage != 0) {
                stageTracker.UpdateStageTracker();
            }
            // PlaceCards starts as a coroutine only after every token is processed and the tracker
            // rebuilt, so it sees the complete set of picks. This method returns before placement
            // finishes.
            StartCoroutine(PlaceCards());
        }
    }
}
