/*
 * At the end of a run, records the current hero's win, rebuilds the list of completed heroes from
 * saved flags, works out which heroes that progress unlocks that are not yet unlocked, and spawns
 * one card per newly unlocked hero under this object. Start drives these three steps in that
 * order. SetCompletedHeroes must run first so that the current win is already in the saved flags
 * that DetectUnlockedHeroes reads. Shared state lives on the board's UnlockManager
 * (completedHeroes, unlockedHeroes) and in Save.instance.PlayerPrefs, where each completion is an
 * int flag set to 1. Card text comes from localized HeroCard fields read by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class EndgameUnlockedHeroesLister : MonoBehaviour
{
    /// <summary>
    /// Board whose hero card slot and components (RunInfoParser, LocalizationSuffixManager,
    /// UnlockManager) this class reads. Every method dereferences it, so it must be assigned in the
    /// inspector.
    /// </summary>
    [SerializeField]
    BoardManager boardManager;
    
    /// <summary>
    /// Spawned once per unlocked hero. Its first child must carry an Image and a ReactToPointer,
    /// which Start fills in.
    /// </summary>
    [SerializeField]
    private GameObject endgameUnlockedHeroPrefab;
    
    /// <summary>
    /// Filled only by DetectUnlockedHeroes, which appends to it and never clears it. Start then
    /// turns each entry into one card, in list order.
    /// </summary>
    [SerializeField]
    private List<string> newlyUnlockedHeroes = new List<string>();

    void Start()
    {
        // Order matters here. The win flag for the current hero is written before the flags are
        // read back, so a first win with a hero unlocks its successors on this same screen.
        SetCompletedHeroes();
        DetectUnlockedHeroes();
        foreach (var heroName in newlyUnlockedHeroes)
        {
            // Cards are parented to this transform, so they appear in the order in which the
            // unlock rules added them.
            var cardInstance = Instantiate(endgameUnlockedHeroPrefab, transform);
            // Looks up the full HeroCard by exact Name. Every name added by DetectUnlockedHeroes
            // must match one; a miss yields null, and the reflection calls below would then throw.
            HeroCard hero = boardManager.GetComponent<RunInfoParser>().heroes.heroes.Where(heroCard => heroCard.Name == heroName).FirstOrDefault();
            // Localized text is read by reflection from a field named after the base name plus the
            // suffix that LocalizationSuffixManager returns for the current language index. Such a
            // field must exist on HeroCard for every suffix in use; otherwise GetField returns
            // null and GetValue throws.
            var heroNameText = (string)hero.GetType().GetField("Name" + boardManager.GetComponent<LocalizationSuffixManager>().AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(hero);
            var heroSpecialNameText = (string)hero.GetType().GetField("SpecialName" + boardManager.GetComponent<LocalizationSuffixManager>().AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(hero);
            var heroSpecialText = (string)hero.GetType().GetField("Special" + boardManager.GetComponent<LocalizationSuffixManager>().AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(hero);
            // The card face shows the hero's sprite.
            cardInstance.transform.GetChild(0).GetComponent<Image>().sprite = hero.Image;
            // The tooltip shows the bold name, a line break, then the bold special name, a colon
            // and the description. In the description, /z becomes a comma, and the full-width
            // colon, exclamation mark, question mark, parentheses and semicolon become their ASCII
            // forms. For example, （3）！ turns into (3)!.
            cardInstance.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + heroNameText + "</b><br><b>" + heroSpecialNameText + "</b>: " + heroSpecialText.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
    }

    /// <summary>
    /// Marks the hero in the first child of the board's hero slot as completed. It saves a
    /// didCompleteWith flag set to 1 and grants the matching achievement. Names are compared
    /// exactly, and a hero not listed here records nothing. The slot's first child is read again
    /// for each check, so it must hold a HeroCardInfo whenever this runs.
    /// </summary>
    void SetCompletedHeroes()
    {
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Jack")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithJack", 1);
            SteamAchievementManager.Instance.Achieve("WinJack");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Queen")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithQueen", 1);
            SteamAchievementManager.Instance.Achieve("WinQueen");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "King")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithKing", 1);
            SteamAchievementManager.Instance.Achieve("WinKing");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Joker")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithJoker", 1);
            SteamAchievementManager.Instance.Achieve("WinJoker");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Warrior")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithWarrior", 1);
            SteamAchievementManager.Instance.Achieve("WinWarrior");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Sorceress")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithSorceress", 1);
            SteamAchievementManager.Instance.Achieve("WinSorceress");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Executioner")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithExecutioner", 1);
            SteamAchievementManager.Instance.Achieve("WinExecutioner");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Paladin")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithPaladin", 1);
            SteamAchievementManager.Instance.Achieve("WinPaladin");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Thief")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithThief", 1);
            SteamAchievementManager.Instance.Achieve("WinThief");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Rogue")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithRogue", 1);
            SteamAchievementManager.Instance.Achieve("WinRogue");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Gladiator")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithGladiator", 1);
            SteamAchievementManager.Instance.Achieve("WinGladiator");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Sculptor")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithSculptor", 1);
            SteamAchievementManager.Instance.Achieve("WinSculptor");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Wizard")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithWizard", 1);
            SteamAchievementManager.Instance.Achieve("WinWizard");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Missionary")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithMissionary", 1);
            SteamAchievementManager.Instance.Achieve("WinMissionary");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Knight")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithKnight", 1);
            SteamAchievementManager.Instance.Achieve("WinKnight");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Craftsman")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithCraftsman", 1);
            SteamAchievementManager.Instance.Achieve("WinCraftsman");
        }
        // The hero name contains a space, but the flag and achievement keys do not.
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Blood Mage")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithBloodMage", 1);
            SteamAchievementManager.Instance.Achieve("WinBloodMage");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Trader")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithTrader", 1);
            SteamAchievementManager.Instance.Achieve("WinTrader");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Enchanter")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithEnchanter", 1);
            SteamAchievementManager.Instance.Achieve("WinEnchanter");
        }
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWithSavant", 1);
            SteamAchievementManager.Instance.Achieve("WinSavant");
        }
    }


    /// <summary>
    /// Rebuilds UnlockManager.completedHeroes from the saved flags. It appends to
    /// newlyUnlockedHeroes each hero whose condition is now met but who is not yet in
    /// unlockedHeroes. The rules form a tree: Jack opens Queen and King, Queen opens Sorceress,
    /// King opens Warrior, Queen plus King opens Joker, and Warrior outside the demo also opens
    /// Sorceress. From there, Warrior plus Sorceress opens Executioner and Paladin, and further
    /// completions open the rest.
    /// </summary>
    void DetectUnlockedHeroes()
    {
        // Cleared first so that repeated calls do not stack duplicates. After this, the list
        // reflects saved progress only.
        boardManager.GetComponent<UnlockManager>().completedHeroes.Clear();

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithJack", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Jack");
            // Heroes that unlock as a group are added only when none of the group is unlocked yet.
            // If any one of them already is, none of them is listed.
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Queen") && !boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("King"))
            {
                newlyUnlockedHeroes.Add("Queen");
                newlyUnlockedHeroes.Add("King");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithQueen", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Queen");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Sorceress"))
            {
                newlyUnlockedHeroes.Add("Sorceress");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithKing", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("King");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Warrior"))
            {
                newlyUnlockedHeroes.Add("Warrior");
            }
        }

        // Needs both Queen and King completed. Joker's own completion is recorded separately
        // below.
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithQueen", 0) == 1 && Save.instance.PlayerPrefs.GetInt("didCompleteWithKing", 0) == 1)
        {
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Joker"))
            {
                newlyUnlockedHeroes.Add("Joker");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithJoker", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Joker");
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithWarrior", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Warrior");
            // In the demo, this path does not offer Sorceress. The Queen path above is unaffected.
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Sorceress") && !DemoManager.instance.IsDemo())
            {
                newlyUnlockedHeroes.Add("Sorceress");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithSorceress", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Sorceress");
        }

        // Needs both Warrior and Sorceress completed.
        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithWarrior", 0) == 1 && Save.instance.PlayerPrefs.GetInt("didCompleteWithSorceress", 0) == 1)
        {
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Executioner") && !boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Paladin"))
            {
                newlyUnlockedHeroes.Add("Executioner");
                newlyUnlockedHeroes.Add("Paladin");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithExecutioner", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Executioner");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Thief") && !boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Rogue") && !boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Gladiator"))
            {
                newlyUnlockedHeroes.Add("Thief");
                newlyUnlockedHeroes.Add("Rogue");
                newlyUnlockedHeroes.Add("Gladiator");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithPaladin", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Paladin");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Sculptor") && !boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Wizard"))
            {
                newlyUnlockedHeroes.Add("Sculptor");
                newlyUnlockedHeroes.Add("Wizard");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithThief", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Thief");
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithRogue", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Rogue");
            
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Knight"))
            {
                newlyUnlockedHeroes.Add("Knight");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithGladiator", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Gladiator");
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithSculptor", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Sculptor");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Craftsman"))
            {
                newlyUnlockedHeroes.Add("Craftsman");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithWizard", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Wizard");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Missionary") && !boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Blood Mage"))
            {
                newlyUnlockedHeroes.Add("Missionary");
                newlyUnlockedHeroes.Add("Blood Mage");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithMissionary", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Missionary");
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithKnight", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Knight");
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithCraftsman", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Craftsman");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Trader"))
            {
                newlyUnlockedHeroes.Add("Trader");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithBloodMage", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Blood Mage");
            if (!boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Enchanter"))
            {
                newlyUnlockedHeroes.Add("Enchanter");
            }
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithTrader", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Trader");
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithEnchanter", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Enchanter");
        }

        if (Save.instance.PlayerPrefs.GetInt("didCompleteWithSavant", 0) == 1)
        {
            boardManager.GetComponent<UnlockManager>().completedHeroes.Add("Savant");
        }

        // Savant is offered once exactly 19 of the 20 names this method can record are present.
        // For example, completing every hero except Savant gives a count of 19.
        if (boardManager.GetComponent<UnlockManager>().completedHeroes.Count == 19 && boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains("Savant") == false)
        {
            newlyUnlockedHeroes.Add("Savant");
        }
    }
}
