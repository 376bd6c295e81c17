/*
 * Builds a list of selected companion cards without duplicates. A card not yet in
 * selectedCompanions is added; a duplicate is replaced by a random draw from the tier or tier
 * range in the element string, and the replacement is checked again by recursion. Each draw reads
 * three things: the hero in the BoardManager hero slot decides whether shield companions may be
 * drawn, isHeartInAJarItemUsed raises the tier, and demo mode limits the pool.
 * HasUnselectedCompanion applies the same tier mapping and filters before each recursion, so the
 * two must stay in step.
 */
using System.Linq;
using UnityEngine;

public partial class RunInfoParser : MonoBehaviour
{
    /// <summary>
    /// Adds cardToAdd or a redrawn substitute to selectedCompanions. The same element string
    /// defines the tiers for every redraw, and the method returns without adding anything once no
    /// candidate is left.
    /// </summary>
    private void CheckIfCompanionCardExists(CompanionCard cardToAdd, string element)
    {
        if (!selectedCompanions.Contains(cardToAdd))
        {
            selectedCompanions.Add(cardToAdd);
            return;
        }
        else
        {
            // A hero with includesShield may receive shield companions. The else branch repeats
            // the same range, tier bump and demo logic but also filters out IncludesShield cards.
            if (GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>()
                    .includesShield)
            {
                if (element.Contains("-"))
                {
                    // The single character at index 1 is the lower tier and the text from index 3
                    // is the upper tier. The +1 makes the integer Random.Range include the upper
                    // bound, so "x1-3" rolls 1, 2 or 3.
                    var random =
                        Random.Range(int.Parse(element.Substring(1, 1)), int.Parse(element.Substring(3)) + 1);

                    // The item raises the tier by one but caps it at 3. With it, a roll of 1
                    // becomes 2, and a roll of 2 or 3 becomes 3.
                    if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                    {
                        if (random != 3)
                        {
                            random++;
                        }
                    }

                    // In demo mode only IncludedInDemo cards are candidates. The filtered list is
                    // built twice, once for the index range and once to index into.
                    if (DemoManager.instance.IsDemo())
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(random).Where(companion =>
                            companion.IncludedInDemo).ToList()[Random.Range(0, companions.GetCompanionCardsByTier(random).Where(companion =>
                            companion.IncludedInDemo).ToList().Count)];
                    }
                    else
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(random)[Random.Range(0,
                            companions.GetCompanionCardsByTier(random)
                                .Count)];
                    }
                }
                else
                {
                    // Without a dash, all text after the first character is one tier, so "x2"
                    // gives tier 2.
                    var tier = int.Parse(element.Substring(1));

                    if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                    {
                        if (tier != 3)
                        {
                            tier++;
                        }
                    }

                    if (DemoManager.instance.IsDemo())
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(tier).Where(companion =>
                            companion.IncludedInDemo).ToList()[Random.Range(0, companions.GetCompanionCardsByTier(tier).Where(companion =>
                            companion.IncludedInDemo).ToList().Count)];
                    }
                    else
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(tier)[Random.Range(
                            0, companions.GetCompanionCardsByTier(tier).Count)];
                    }
                }
            }
            else
            {
                // The hero has no shield, so every draw below also excludes IncludesShield
                // companions.
                if (element.Contains("-"))
                {
                    var random =
                        Random.Range(int.Parse(element.Substring(1, 1)), int.Parse(element.Substring(3)) + 1);

                    if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                    {
                        if (random != 3)
                        {
                            random++;
                        }
                    }

                    if (DemoManager.instance.IsDemo())
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(random).Where(companion =>
                            companion.IncludedInDemo && !companion.IncludesShield).ToList()[Random.Range(
                            0, companions.GetCompanionCardsByTier(random).Where(companion =>
                                companion.IncludedInDemo && !companion.IncludesShield).ToList().Count)];
                    }
                    else
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(random).Where(companion =>
                            !companion.IncludesShield).ToList()[Random.Range(0,
                            companions.GetCompanionCardsByTier(random).Where(companion =>
                                !companion.IncludesShield).ToList().Count)];
                    }
                }
                else
                {
                    var tier = int.Parse(element.Substring(1));

                    if (GetComponent<BoardManager>().isHeartInAJarItemUsed)
                    {
                        if (tier != 3)
                        {
                            tier++;
                        }
                    }

                    if (DemoManager.instance.IsDemo())
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(tier).Where(companion =>
                            companion.IncludedInDemo && !companion.IncludesShield).ToList()[Random.Range(
                            0, companions.GetCompanionCardsByTier(tier).Where(companion =>
                                companion.IncludedInDemo && !companion.IncludesShield).ToList().Count)];
                    }
                    else
                    {
                        cardToAdd = companions.GetCompanionCardsByTier(tier).Where(companion =>
                            !companion.IncludesShield).ToList()[Random.Range(
                            0, companions.GetCompanionCardsByTier(tier)
                                .Where(companion => !companion.IncludesShield).ToList().Count)];
                    }
                }
            }

            // Recursion repeats until an unused card is drawn. If every card the element allows
            // is already selected, no card is added.
            if (!HasUnselectedCompanion(element, GetComponent<BoardManager>().heroCardSlot.GetChild(0)
                    .GetComponent<HeroCardInfo>().includesShield))
            {
                return;
            }

            // The new card goes through the same test, so another duplicate triggers another draw.
            CheckIfCompanionCardExists(cardToAdd, element);
        }
    }

    /// <summary>
    /// Returns true when at least one companion in the element's tiers passes the draws' demo and
    /// shield filters and is not yet selected.
    /// </summary>
    private bool HasUnselectedCompanion(string element, bool heroIncludesShield)
    {
        // Bounds are parsed exactly as the draws parse them. A single tier gives low equal to
        // high, so the loop runs once.
        var low = element.Contains("-") ? int.Parse(element.Substring(1, 1)) : int.Parse(element.Substring(1));
        var high = element.Contains("-") ? int.Parse(element.Substring(3)) : low;
        var isDemo = DemoManager.instance.IsDemo();
        for (var tier = low; tier <= high; tier++)
        {
            // Uses the same capped bump as the draws, so only tiers a draw can actually reach are
            // checked.
            var actualTier = GetComponent<BoardManager>().isHeartInAJarItemUsed && tier != 3 ? tier + 1 : tier;
            if (companions.GetCompanionCardsByTier(actualTier).Any(companion =>
                    (!isDemo || companion.IncludedInDemo) && (heroIncludesShield || !companion.IncludesShield) &&
                    !selectedCompanions.Contains(companion)))
            {
                return true;
            }
        }

        // Every reachable tier is used up, so the caller stops recursing.
        return false;
    }
}
