/*
 * Tests start-up behaviour with xunit facts that each begin with Boot and then drive the game
 * through Do command strings, scene lookups and direct component reads. Several facts call Boot a
 * second time after writing preferences, so their checks read whatever survived that restart.
 * EnterWithJack leads from hero selection into play, and later assertions read the board it leaves
 * behind.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Start-up: the preferences and run files, the data tabs, the translation table, and the way from
/// the hero selection into the first stage.
/// </summary>
public class StartTests : Play
{
    [Fact]
    public void PreferencesSetThroughSaveAreThereAfterANewSaveWakes()
    {
        Boot();
        // First launch: the tutorial is switched on.
        Assert.True(Save.instance.PlayerPrefs.HasKey("firstTime"));
        Assert.Equal(1, Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0));
        // Both values are changed before the second Boot, so the checks below can tell a stored
        // value apart from the first-launch default.
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        Save.instance.PlayerPrefs.SetInt("Language", 6);

        Boot();

        // The fallback arguments differ from the expected values, so a key that was not stored
        // fails these checks instead of passing on the default.
        Assert.Equal(6, Save.instance.PlayerPrefs.GetInt("Language", 0));
        Assert.Equal(0, Save.instance.PlayerPrefs.GetInt("TutorialToggle", 1));
        Assert.True(File.Exists(Path.Combine(folder, "Preferences.json")));
    }

    [Fact]
    public void TextsAreShownInTheSavedLanguage()
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("Language", 6);
        Boot();

        // The dice button's first child holds its label, and only the prefix is compared, so the
        // bracketed part may vary.
        Assert.StartsWith("Würfeln (", Board.rollDiceButton.transform.GetChild(0).GetComponent<TMP_Text>().text);
        // A text the table lacks stays English.
        Assert.Equal("No such text", LocalizationManager.instance.Translate("No such text"));
        // The content's names and texts where the data has no German: the English text stands in.
        Assert.Contains("HeroName \"Jack\"", Do("show Content"));
        EnterWithJack();
        Assert.Contains("Message \"", Do("show Tutorial(Clone)"));
        Assert.All(GameObject.FindGameObjectsWithTag("MonsterCard"), card => Assert.NotEmpty(card.GetComponent<MonsterCardInfo>().monsterNameText.text));
    }

    [Fact]
    public void TheListsAreFilledFromTheirTabsAtStart()
    {
        Boot();
        RunInfoParser parser = GameObject.Find("Board").GetComponent<RunInfoParser>();
        // Expected values come from the same CSV row the parser reads, id 1001: column 1 is the
        // name and column 4 the health.
        string[] jack = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "data", "tabs", "heroes.csv"))
            .First(row => row.StartsWith("1001,")).Split(',');

        HeroCard hero = parser.heroes.GetHeroCardById(1001);

        Assert.Equal(jack[1], hero.Name);
        Assert.Equal(int.Parse(jack[4]), hero.HealthAmount);
        // An id with no row gives null rather than throwing.
        Assert.Null(parser.heroes.GetHeroCardById(999));
        // The run's stages are split on "*", and every run opens on the hero stage.
        Assert.All(parser.runs.runs, run => Assert.Equal("H", run.StageList[0]));
    }

    [Fact]
    public void PickingAnUnlockedHeroAndEnteringDealsTheFirstStage()
    {
        Boot();
        string heroes = Do("show Content");
        Assert.Contains("\"Jack\"", heroes);
        Assert.Contains("\"Queen\"", heroes);

        EnterWithJack();

        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
        Assert.Equal(1, GameObject.Find("Board").GetComponent<RunInfoParser>().currentStage);
        Assert.Equal("Jack", Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName);
        Assert.Contains("MonsterCard(Clone)", Do("show MonsterCardSlots"));
        Assert.DoesNotContain("HeroCard(Clone)", Do("show Content"));
    }

    [Fact]
    public void ALockedHeroCannotBePicked()
    {
        Boot();

        // The wait gives the click time to take effect before the Enter button and the hero slot
        // are checked.
        Do("click Queen", "wait 1");

        Assert.False(Board.enterButton.interactable);
        Assert.Equal(0, Board.heroCardSlot.childCount);
        Assert.Contains("\"Queen\"", Do("show Content"));
    }

    [Fact]
    public void AHeroHealedUpToTheCapShowsItsHealth()
    {
        Boot();
        EnterWithJack();
        HeroCardInfo hero = Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>();
        // Starting at 145, a heal of 8 would give 153, but 149 is expected, so the heal stops at
        // the cap.
        hero.hp = 145;

        hero.hpSlot.GetComponent<DiceSlot>().HealPlayer(8);

        Assert.Contains("PlayerHP <Health149>", Do("wait 1", "show HeroCardSlot"));
        Assert.Equal(149, hero.hp);
    }
}
