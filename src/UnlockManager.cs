/*
 * Rebuilds at start which heroes are unlocked, completed and completed in hard mode, using only
 * flags in Save.instance.PlayerPrefs where 1 means set. Other code reads the three public lists
 * once Start has run. Unlocks form a chain: completing one hero unlocks the next ones, a few
 * unlocks need two completions together, and Savant depends on how many heroes are completed, so
 * the completion checks must run before that count test.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockManager : MonoBehaviour
{
    /// <summary>
    /// Holds display names, for example "Blood Mage" with a space although its save keys use
    /// BloodMage. A name can appear twice, such as Sorceress when both Queen and Warrior are
    /// completed, or Warrior from both the wishlist flag and King.
    /// </summary>
    public List<string> unlockedHeroes = new List<string>();
    public List<string> completedHeroes = new List<string>();
    public List<string> hardCompletedHeroes = new List<string>();
    private RunInfoParser runInfoParser;

    void Awake()
    {
        // Needs a GameObject named Board in the scene; without it Find returns null and the
        // GetComponent call throws.
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
    }

    /// <summary>
    /// Start runs once per component, and only unlockedHeroes is cleared here; the two completed
    /// lists start empty from their initializers and are only appended to.
    /// </summary>
    void Start()
    {
        unlockedHeroes.Clear();
        // Jack is always available, with no flag needed.
        unlockedHeroes.Add("Jack");
        if (Save.instance.PlayerPrefs.GetInt("didWishlist", 0) == 1)
        {
            unlockedHeroes.Add("Warrior");
        }
        // Playing with Jack is enough, without completing, to unlock Queen and King.
        if (Save.instance.PlayerPrefs.GetInt("didPlayWithJack", 0) == 1)
        {
            unlockedHeroes.Add("Queen");
            unlockedHeroes.Add("King");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithJack", 0) == 1)
        {
            completedHeroes.Add("Jack");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithQueen", 0) == 1)
        {
            completedHeroes.Add("Queen");
            unlockedHeroes.Add("Sorceress");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithKing", 0) == 1)
        {
            completedHeroes.Add("King");
            unlockedHeroes.Add("Warrior");
        }
        // Joker needs both Queen and King completed; either one alone does not unlock Joker.
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithQueen", 0) == 1
            && Save.instance.PlayerPrefs.GetInt("didCompleteWithKing", 0) == 1)
        {
            unlockedHeroes.Add("Joker");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithJoker", 0) == 1)
        {
            completedHeroes.Add("Joker");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithWarrior", 0) == 1)
        {
            completedHeroes.Add("Warrior");
            unlockedHeroes.Add("Sorceress");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithSorceress", 0) == 1)
        {
            completedHeroes.Add("Sorceress");
        }
        // Executioner and Paladin need both Warrior and Sorceress completed.
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithWarrior", 0) == 1
             && Save.instance.PlayerPrefs.GetInt("didCompleteWithSorceress", 0) == 1)
        {
            unlockedHeroes.Add("Executioner");
            unlockedHeroes.Add("Paladin");
        }
        // Completing Executioner opens three heroes at once: Thief, Rogue and Gladiator.
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithExecutioner", 0) == 1)
        {
            completedHeroes.Add("Executioner");
            unlockedHeroes.Add("Thief");
            unlockedHeroes.Add("Rogue");
            unlockedHeroes.Add("Gladiator");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithPaladin", 0) == 1)
        {
            completedHeroes.Add("Paladin");
            unlockedHeroes.Add("Sculptor");
            unlockedHeroes.Add("Wizard");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithThief", 0) == 1)
        {
            completedHeroes.Add("Thief");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithRogue", 0) == 1)
        {
            completedHeroes.Add("Rogue");
            unlockedHeroes.Add("Knight");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithGladiator", 0) == 1)
        {
            completedHeroes.Add("Gladiator");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithSculptor", 0) == 1)
        {
            completedHeroes.Add("Sculptor");
            unlockedHeroes.Add("Craftsman");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithWizard", 0) == 1)
        {
            completedHeroes.Add("Wizard");
            unlockedHeroes.Add("Missionary");
            unlockedHeroes.Add("Blood Mage");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithMissionary", 0) == 1)
        {
            completedHeroes.Add("Missionary");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithKnight", 0) == 1)
        {
            completedHeroes.Add("Knight");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithCraftsman", 0) == 1)
        {
            completedHeroes.Add("Craftsman");
            unlockedHeroes.Add("Trader");
        }
        // The key spells BloodMage without a space, but the list entry is "Blood Mage", matching
        // the unlock added for Wizard.
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithBloodMage", 0) == 1)
        {
            completedHeroes.Add("Blood Mage");
            unlockedHeroes.Add("Enchanter");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithTrader", 0) == 1)
        {
            completedHeroes.Add("Trader");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithEnchanter", 0) == 1)
        {
            completedHeroes.Add("Enchanter");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithSavant", 0) == 1)
        {
            completedHeroes.Add("Savant");
        }
        // Twenty names can enter completedHeroes, Savant included, and each at most once, so Count
        // equals the number of completion flags set. 19 is reached by completing every other hero,
        // or Savant plus 18 others, and 20 covers completing Savant as well.
        if (completedHeroes.Count == 19 || completedHeroes.Count == 20)
        {
            unlockedHeroes.Add("Savant");
        }
        // Hard-mode completions are read for all twenty heroes but unlock nothing here; they only
        // fill hardCompletedHeroes.
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithJack", 0) == 1)
        {
            hardCompletedHeroes.Add("Jack");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithQueen", 0) == 1)
        {
            hardCompletedHeroes.Add("Queen");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithKing", 0) == 1)
        {
            hardCompletedHeroes.Add("King");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithJoker", 0) == 1)
        {
            hardCompletedHeroes.Add("Joker");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithWarrior", 0) == 1)
        {
            hardCompletedHeroes.Add("Warrior");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithSorceress", 0) == 1)
        {
            hardCompletedHeroes.Add("Sorceress");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithExecutioner", 0) == 1)
        {
            hardCompletedHeroes.Add("Executioner");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithPaladin", 0) == 1)
        {
            hardCompletedHeroes.Add("Paladin");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithThief", 0) == 1)
        {
            hardCompletedHeroes.Add("Thief");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithRogue", 0) == 1)
        {
            hardCompletedHeroes.Add("Rogue");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithGladiator", 0) == 1)
        {
            hardCompletedHeroes.Add("Gladiator");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithSculptor", 0) == 1)
        {
            hardCompletedHeroes.Add("Sculptor");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithWizard", 0) == 1)
        {
            hardCompletedHeroes.Add("Wizard");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithMissionary", 0) == 1)
        {
            hardCompletedHeroes.Add("Missionary");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithKnight", 0) == 1)
        {
            hardCompletedHeroes.Add("Knight");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithCraftsman", 0) == 1)
        {
            hardCompletedHeroes.Add("Craftsman");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithBloodMage", 0) == 1)
        {
            hardCompletedHeroes.Add("Blood Mage");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithTrader", 0) == 1)
        {
            hardCompletedHeroes.Add("Trader");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithEnchanter", 0) == 1)
        {
            hardCompletedHeroes.Add("Enchanter");
        }
        if (Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithSavant", 0) == 1)
        {
            hardCompletedHeroes.Add("Savant");
        }
    }
}
