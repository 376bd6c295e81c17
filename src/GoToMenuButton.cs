/*
 * Records which hero the player used in a finished run, and at what difficulty, then returns to
 * the menu scene. Awake caches the board's BoardManager. The click handler later reads the hero
 * card from that board, reads the stored difficulty string, and writes per-hero completion flags
 * through Save.instance.PlayerPrefs. For a run on the Hard setting it also passes a per-hero
 * achievement name to SteamAchievementManager. After writing the flags it requests scene index 1
 * and stores 0 under TutorialToggle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System;

/// <summary>
/// GoToMenuButtonOnClick is public and takes no arguments, so it can be bound to a UI Button's
/// OnClick event. It relies on Awake having already cached the board reference before any click
/// arrives.
/// </summary>
public class GoToMenuButton : MonoBehaviour

{
    /// <summary>
    /// Set once in Awake and only read after that. The click handler uses it to reach heroCardSlot.
    /// </summary>
    private BoardManager boardManager;

    private void Awake()
    {
        // GameObject.Find matches by name among active objects only. An active object named
        // "Board" that carries a BoardManager must therefore exist when this component wakes.
        // Otherwise Find returns null and the GetComponent call fails here rather than at click
        // time.
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

    /// <summary>
    /// Precondition: heroCardSlot has at least one child, and that first child carries a
    /// HeroCardInfo with a non-null hero. When no "difficultySetting" entry exists, the difficulty
    /// falls back to an empty string. That matches neither "Normal" nor "Hard", so only the plain
    /// completion flag is written. Every flag is set to 1 and none is cleared here, so repeat
    /// clicks or repeat runs leave earlier flags as they were.
    /// </summary>
    public void GoToMenuButtonOnClick()
    {
        //hero
        String HeroName = boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name;
        //difficulty
        String difficulty = Save.instance.PlayerPrefs.GetString("difficultySetting", "");


        // Matching is an exact, case-sensitive comparison against the hero's Name. A name that
        // matches no case writes no flags and goes straight on to the scene load. Each case writes
        // the base completion flag and then at most one difficulty flag, because both checks
        // compare the same string against different values.
        switch (HeroName)
        {
            // Example: Jack finished on "Hard" sets didCompleteWithJack, didPlayWithJack and
            // didCompleteInHardModeWithJack to 1 and sends the achievement name "HardJack". On
            // "Normal" the last flag written is didCompleteInNormalModeWithJack, and no
            // achievement call is made.
            case "Jack":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithJack", 1);
                // This branch is the only one that also writes a didPlayWith flag. The other
                // heroes' cases write completion flags alone.
                Save.instance.PlayerPrefs.SetInt("didPlayWithJack", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithJack", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithJack", 1);
                    // The achievement is requested only on Hard. A Normal completion is stored in
                    // the save but makes no achievement call.
                    SteamAchievementManager.Instance.Achieve("HardJack");
                }
                break;

            // Follows the same sequence as Jack, minus the played flag. Every case below repeats
            // this pattern, with its own hero name in each key and in the achievement string.
            case "Queen":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithQueen", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithQueen", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithQueen", 1);
                    SteamAchievementManager.Instance.Achieve("HardQueen");
                }
                break;

            case "King":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithKing", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithKing", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithKing", 1);
                    SteamAchievementManager.Instance.Achieve("HardKing");
                }
                break;

            case "Joker":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithJoker", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithJoker", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithJoker", 1);
                    SteamAchievementManager.Instance.Achieve("HardJoker");
                }
                break;

            case "Warrior":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithWarrior", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithWarrior", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithWarrior", 1);
                    SteamAchievementManager.Instance.Achieve("HardWarrior");
                }
                break;

            case "Sorceress":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithSorceress", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithSorceress", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithSorceress", 1);
                    SteamAchievementManager.Instance.Achieve("HardSorceress");
                }
                break;

            case "Executioner":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithExecutioner", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithExecutioner", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithExecutioner", 1);
                    SteamAchievementManager.Instance.Achieve("HardExecutioner");
                }
                break;

            case "Paladin":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithPaladin", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithPaladin", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithPaladin", 1);
                    SteamAchievementManager.Instance.Achieve("HardPaladin");
                }
                break;

            case "Thief":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithThief", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithThief", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithThief", 1);
                    SteamAchievementManager.Instance.Achieve("HardThief");
                }
                break;

            case "Rogue":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithRogue", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithRogue", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithRogue", 1);
                    SteamAchievementManager.Instance.Achieve("HardRogue");
                }
                break;

            case "Gladiator":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithGladiator", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithGladiator", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithGladiator", 1);
                    SteamAchievementManager.Instance.Achieve("HardGladiator");
                }
                break;

            case "Sculptor":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithSculptor", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithSculptor", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithSculptor", 1);
                    SteamAchievementManager.Instance.Achieve("HardSculptor");
                }
                break;

            case "Wizard":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithWizard", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithWizard", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithWizard", 1);
                    SteamAchievementManager.Instance.Achieve("HardWizard");
                }
                break;

            case "Missionary":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithMissionary", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithMissionary", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithMissionary", 1);
                    SteamAchievementManager.Instance.Achieve("HardMissionary");
                }
                break;

            case "Knight":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithKnight", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithKnight", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithKnight", 1);
                    SteamAchievementManager.Instance.Achieve("HardKnight");
                }
                break;

            case "Craftsman":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithCraftsman", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithCraftsman", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithCraftsman", 1);
                    SteamAchievementManager.Instance.Achieve("HardCraftsman");
                }
                break;

            // The display name contains a space, but the save keys and achievement name drop it.
            // For example, "Blood Mage" on Hard writes didCompleteInHardModeWithBloodMage and
            // requests "HardBloodMage". A changed display name needs this case label changed too,
            // or the run records nothing.
            case "Blood Mage":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithBloodMage", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithBloodMage", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithBloodMage", 1);
                    SteamAchievementManager.Instance.Achieve("HardBloodMage");
                }
                break;

            case "Trader":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithTrader", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithTrader", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithTrader", 1);
                    SteamAchievementManager.Instance.Achieve("HardTrader");
                }
                break;

            case "Enchanter":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithEnchanter", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithEnchanter", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithEnchanter", 1);
                    SteamAchievementManager.Instance.Achieve("HardEnchanter");
                }
                break;

            // This is the last case. There is no default branch, so a hero without its own case
            // here gets no completion flags and no achievement.
            case "Savant":
                Save.instance.PlayerPrefs.SetInt("didCompleteWithSavant", 1);
                if (difficulty == "Normal")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInNormalModeWithSavant", 1);
                }
                if (difficulty == "Hard")
                {
                    Save.instance.PlayerPrefs.SetInt("didCompleteInHardModeWithSavant", 1);
                    SteamAchievementManager.Instance.Achieve("HardSavant");
                }
                break;
        }
        // Loads build index 1 in single mode. Unity finishes the load on a later frame, so the
        // line below still runs within this call, before the current scene is unloaded.
        SceneManager.LoadScene(1);
        // Runs in the same call as the load request, so the value is stored before any script in
        // the loaded scene starts and can read TutorialToggle.
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
    }
}
