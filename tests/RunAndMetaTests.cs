/*
 * Drives whole runs and the menus around them with the start's commands, on the fresh save folder
 * and fixed seed that Play sets up. Many tests boot once, write PlayerPrefs through Save.instance
 * and boot again so that the board loads with those values. The helpers enter with Jack, win with
 * the LeftShift P cheat or lose by ending turns. Some tests quit, edit the run file Game.json as
 * text, and boot again to resume at a chosen stage. Checks read components, PlayerPrefs, the files
 * in the folder, the Steam achievements list and the text dumps that show prints.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The run around the stages: saving and resuming it, its end (defeat, victory, retry, menu), the
/// unlocks it leaves behind, and the menu, tutorial, trinket, skill and cheat paths.
/// </summary>
public class RunAndMetaTests : Play
{
    /// <summary>
    /// Looked up on every access, so it always reads the Board object found at that moment, after
    /// any Boot or scene load.
    /// </summary>
    static RunInfoParser Parser => GameObject.Find("Board").GetComponent<RunInfoParser>();

    static HeroCardInfo Hero => Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>();

    /// <summary>
    /// The run save that quitting writes into the test's temporary folder, which Play set as
    /// persistentDataPath.
    /// </summary>
    string RunFile => Path.Combine(folder, "Game.json");

    /// <summary>The hero card listed under that name on the hero selection.</summary>
    static HeroCardInfo Card(string hero)
    {
        // The object named after the hero sits one level below the card, so the HeroCardInfo is
        // taken from its parent; Find failing gives a NullReferenceException.
        return Start.Find("Content/" + hero).transform.parent.GetComponent<HeroCardInfo>();
    }

    static string RollText()
    {
        // The label under the roll button, such as "Roll (5)", holds the number of dice to roll.
        return Board.rollDiceButton.transform.GetChild(0).GetComponent<TMP_Text>().text;
    }

    /// <summary>The number of trinkets the selection panel shows with a lock.</summary>
    int Locks()
    {
        // Counts only lines that are exactly "Lock" once trimmed. A fresh save shows 41, one for
        // each trinket.
        return Do("show TrinketList").Split('\n').Count(line => line.Trim() == "Lock");
    }

    /// <summary>Picks Jack and the first trinket of the list (the Creature Head once dropped), enters and waits for the deal.</summary>
    void EnterWithJackAndTheFirstTrinket(int wait = 5)
    {
        // The first TrinketList entry is a trinket, not the remove button, which the selection
        // panel lists under its own name. The wait is raised for runs that take longer to deal,
        // such as the shop run 4009.
        Do("click Jack", "wait 1", "click TrinketSlots/Trinket(Clone)", "wait 0.1", "click TrinketList/Trinket(Clone)", "click EnterButton", "wait " + wait);
    }

    /// <summary>Rolls and ends the turn (closing the tutorials on the way) until the monsters have killed the hero.</summary>
    void LoseTheRun()
    {
        // The bound of 20 turns stops the loop if the hero survives, and the later Defeat asserts
        // then fail. The OK clicks close tutorials, since the toggle is left on here.
        for (int turn = 0; turn < 20 && GameManager.Instance.state != GameState.Defeat; turn++)
        {
            Do("click OK", "wait 0.5", "click RollButton", "wait 2", "click OK", "wait 0.5", "click EndTurnButton", "wait 5");
        }
    }

    /// <summary>Plays the two-stage run 4008 with Jack: the cheat fills the monster's slots, the turn ends, the run is won.</summary>
    void WinTheShortRun()
    {
        // The run id is switched before entering, so the two-stage run 4008 is the one that loads.
        Parser.ChangeRunId(4008);
        EnterWithJack();
        // The cheat fills the single monster's slots on the last stage; ending the turn then
        // clears the stage and wins the run.
        Do("click OK", "wait 0.5", "click RollButton", "wait 2", "click OK", "key LeftShift P", "wait 2", "click OK", "wait 0.5", "click EndTurnButton", "wait 6");
    }

    /// <summary>
    /// Enters with Jack (after the given picks), quits, resumes at the run's last stage as a session that
    /// had reached it would, and wins it with the cheat.
    /// </summary>
    void WinTheLastStage(params string[] picks)
    {
        // The picks, such as "click Hard", go between choosing Jack and entering.
        Do(new[] { "click Jack", "wait 1" }.Concat(picks).Concat(new[] { "click EnterButton", "wait 5" }).ToArray());
        // Taken while run 4008 or the default run is loaded: a run of 30 stages gives 29, the
        // index of its last stage.
        int last = Parser.run.StageList.Count - 1;
        Do("quit");
        // The text replace needs the file to hold "currentStage":1, with no spaces, as it does
        // right after entering. Otherwise nothing changes and the run resumes at stage 1.
        File.WriteAllText(RunFile, File.ReadAllText(RunFile).Replace("\"currentStage\":1,", "\"currentStage\":" + last + ","));
        Boot();
        // The first wait lets the resumed stage deal. The cheat and End Turn then clear it, and as
        // it is the last stage the run ends in victory.
        Do("wait 5", "click RollButton", "wait 2", "key LeftShift P", "wait 3", "click EndTurnButton", "wait 8");
    }

    [Fact]
    public void QuittingSavesTheRunAndBootingAgainResumesIt()
    {
        // The first Boot creates Save.instance. The second makes the board load with the Creature
        // Head already dropped.
        Boot();
        Save.instance.PlayerPrefs.SetInt("didDropCreatureHead", 1);
        Boot();
        EnterWithJackAndTheFirstTrinket();
        // One turn of rolling with no dice placed lets the monsters strike, so the hero ends below
        // the starting 12 hp.
        Do("click OK", "wait 0.5", "click RollButton", "wait 2", "click OK", "wait 0.5", "click EndTurnButton", "wait 6");
        int hp = Hero.hp;
        // The dump of the held dice, kept to compare with the resumed run's dice.
        string held = Do("show DiceHolder");
        Assert.True(hp < 12);

        Do("quit");
        Assert.True(File.Exists(RunFile));

        Boot();
        Do("wait 5");

        Assert.Equal("Jack", Hero.heroName);
        Assert.Equal(hp, Hero.hp);
        Assert.Contains("<Health" + hp + ">", Do("show HeroCardSlot"));
        Assert.Equal(1, Parser.currentStage);
        // ChangeRunId is never called in this test, so 4002 is the run that was entered and saved.
        Assert.Equal(4002, Parser.runId);
        Assert.Equal(held, Do("show DiceHolder"));
        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
        Assert.Null(Start.Find("HeroSelectionPanel"));
        // The trinket is back, and its gold is not paid a second time.
        Assert.Contains("<CreatureHeadIcon>", Do("show TrinketsInInventory"));
        // Still 3: the Creature Head's 3 gold is restored with the run, not paid on top of it,
        // which would give 6.
        Assert.Equal("3", Board.goldAmountText.text);
    }

    [Fact]
    public void DyingShowsTheDefeatScreenAndTheRunIsNotResumed()
    {
        // Enters, quits and boots again, so the defeat below happens on a resumed run whose file
        // exists.
        Boot();
        EnterWithJack();
        Do("quit");
        Boot();
        Do("wait 5");
        Assert.True(File.Exists(RunFile));

        LoseTheRun();

        Assert.Equal(GameState.Defeat, GameManager.Instance.state);
        Assert.Equal(0, Hero.hp);
        string defeat = Do("show Defeat");
        Assert.Contains("Difficulty \"Normal Difficulty\"", defeat);
        Assert.Contains("RetryButton [button]", defeat);
        Assert.DoesNotContain("MenuButton", defeat);
        // The defeat deletes the run file at once, before any quit.
        Assert.False(File.Exists(RunFile));

        // Quitting on the defeat screen writes no new run file. The next Boot therefore starts at
        // the hero list, with no hero and stage 0.
        Do("quit");
        Assert.False(File.Exists(RunFile));
        Boot();
        Assert.Equal(0, Board.heroCardSlot.childCount);
        Assert.Equal(0, Parser.currentStage);
        Assert.Contains("\"Jack\"", Do("show Content"));
    }

    [Fact]
    public async Task WinningTheShortRunShowsVictoryRecordsTheWinAndPostsTheWebhook()
    {
        // Binding port 0 lets the system pick a free port. The probe is stopped straight away so
        // that HttpListener can bind the same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Started before the run, so the POST sent at victory is caught whenever it arrives.
        Task<HttpListenerContext> request = listener.GetContextAsync();
        // Clears achievements left by earlier tests, so the WinJack check sees only this run's
        // unlocks.
        SteamUserStats.ResetAllStats(true);
        // Points the victory's webhook post at the local listener.
        Environment.SetEnvironmentVariable("DISCORD_WEBHOOK_URL", "http://127.0.0.1:" + port + "/");
        try
        {
            Boot();
            WinTheShortRun();

            Assert.Equal(GameState.Victory, GameManager.Instance.state);
            string victory = Do("show Victory");
            Assert.Contains("<QueenArt>", victory);
            Assert.Contains("<KingArt>", victory);
            Assert.DoesNotContain("RetryButton", victory);
            // One of the two tier-1 trinkets drops for the tier-1 hero.
            string dropped = new[] { "CreatureHead", "CosmicPetal" }.Single(t => Save.instance.PlayerPrefs.GetInt("didDrop" + t, 0) == 1);
            Assert.Contains("<" + dropped + "Icon>", victory);
            // LatestUnlocks holds the dropped trinket's id: 8001 for the Creature Head, 8002 for
            // the Cosmic Petal.
            Assert.Equal(dropped == "CreatureHead" ? "8001" : "8002", Save.instance.PlayerPrefs.GetString("LatestUnlocks", ""));
            Assert.Equal(1, Save.instance.PlayerPrefs.GetInt("didCompleteWithJack", 0));
            Assert.Contains("WinJack", SteamUserStats.achievements);
            Assert.False(File.Exists(RunFile));
            // Fails with a timeout if no request reaches the listener within 5 seconds.
            HttpListenerContext posted = await request.WaitAsync(TimeSpan.FromSeconds(5));
            using StreamReader body = new StreamReader(posted.Request.InputStream);
            Assert.Contains("Jack won a run with " + Hero.hp + " HP left.", body.ReadToEnd());
        }
        finally
        {
            // In finally, so that a failed assert still unsets the variable; MenuAfterAVictory
            // checks that it is unset.
            Environment.SetEnvironmentVariable("DISCORD_WEBHOOK_URL", null);
        }
    }

    [Fact]
    public void WinningANormalRunUnlocksTheHardDifficultyWhoseWinEarnsTheHardAchievement()
    {
        SteamUserStats.ResetAllStats(true);
        Boot();
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        Do("click Jack", "wait 1");
        // On a fresh save Hard cannot be picked. Back returns to the hero list before the normal
        // win.
        Assert.False(Start.Find("Difficulty/Hard").GetComponent<Button>().interactable);
        Do("click BackButton", "wait 1");

        // No picks, so this win is on Normal.
        WinTheLastStage();
        Do("click MenuButton", "wait 1", "click Jack", "wait 1");

        Assert.Equal(1, Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithJack", 0));
        Assert.True(Start.Find("Difficulty/Hard").GetComponent<Button>().interactable);
        Do("click BackButton", "wait 1");
        // Hard is now clickable, so the second win is on Hard; its Victory screen and the HardJack
        // achievement are checked.
        WinTheLastStage("click Hard");
        Assert.Contains("Difficulty \"Hard Difficulty\"", Do("show Victory"));
        Do("click MenuButton", "wait 1");
        Assert.Equal(1, Save.instance.PlayerPrefs.GetInt("didCompleteInHardModeWithJack", 0));
        Assert.Contains("HardJack", SteamUserStats.achievements);
    }

    [Fact]
    public void RetryAfterLosingWithJackUnlocksQueenAndKing()
    {
        Boot();
        // On a fresh save Queen is not yet unlocked.
        Assert.DoesNotContain("Queen", Board.GetComponent<UnlockManager>().unlockedHeroes);
        EnterWithJack();
        LoseTheRun();

        Do("click RetryButton", "wait 1");

        Assert.Equal(1, Save.instance.PlayerPrefs.GetInt("didPlayWithJack", 0));
        Assert.Equal(0, Board.heroCardSlot.childCount);
        // Hidden lock overlays mean Queen and King are now unlocked; Joker keeps its lock.
        Assert.False(Card("Queen").unlockableUIElement.activeSelf);
        Assert.False(Card("King").unlockableUIElement.activeSelf);
        Assert.True(Card("Joker").unlockableUIElement.activeSelf);
        Do("click Queen", "wait 1");
        Assert.True(Board.enterButton.interactable);
    }

    [Fact]
    public void MenuAfterAVictoryMarksJackCompletedAndTurnsTheTutorialOff()
    {
        Boot();
        // With no webhook set the victory posts nothing and the screen still comes up.
        Assert.Null(Environment.GetEnvironmentVariable("DISCORD_WEBHOOK_URL"));
        WinTheShortRun();
        Assert.NotNull(Start.Find("Victory"));

        Do("click MenuButton", "wait 1");

        // The default of 1 is passed, so a 0 proves the menu wrote the toggle off.
        Assert.Equal(0, Save.instance.PlayerPrefs.GetInt("TutorialToggle", 1));
        Assert.Equal(0, Board.heroCardSlot.childCount);
        Assert.True(Card("Jack").completedUIElement.activeSelf);
        Assert.False(Card("Queen").unlockableUIElement.activeSelf);
        // One completed hero out of the 20 listed gives 5%.
        Assert.Equal("5% Completed", Start.Find("ProgressText").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void EscapeOpensTheMenuAndPausesTheSoundCloseResumesHHidesTheUiAndSpeedKeysScaleTime()
    {
        Boot();
        EnterWithJack();
        Do("click OK", "wait 0.5");

        Do("key Escape");
        Assert.NotNull(Start.Find("MenuCanvas/PausePanel/CodexButton"));
        // The pause stops the sound and leaves the game clock running.
        Assert.True(AudioListener.pause);
        // Time.timeScale is still 1 while paused, so the pause mutes the sound without stopping
        // game time.
        Assert.Equal(1f, Time.timeScale);
        Do("key F");
        Assert.Equal(2f, Time.timeScale);
        Do("key N");
        Assert.Equal(1f, Time.timeScale);
        // Per these asserts, two more F presses and then S leave timeScale at 2.
        Do("key F", "key F", "key S");
        Assert.Equal(2f, Time.timeScale);

        Do("key H");
        // H hides GameUI, so the Roll button cannot be found at once. After 0.1 seconds of game
        // time the button is found again under GameUI.
        Assert.Null(Start.Find("GameUI"));
        Assert.Null(Start.Find("RollButton"));
        Do("wait 0.1");
        Assert.NotNull(Start.Find("GameUI/RollButton"));

        Do("click CloseMenuButton");
        Assert.Null(Start.Find("MenuCanvas"));
        Assert.False(AudioListener.pause);
        Do("click RollButton", "wait 2");
        // A roll after closing the menu counts as the run's first roll.
        Assert.Equal(1, Board.totalRollCount);
    }

    [Fact]
    public void TheFirstStageShowsATutorialThatOkClosesUnlessTheToggleIsOff()
    {
        Boot();
        EnterWithJack();

        string tutorial = Do("show Tutorial(Clone)");
        Assert.Contains("Message \"Drag a die onto a slot of matching value to fill it\"", tutorial);
        Do("click OK", "wait 1");
        Assert.Null(Start.Find("Tutorial(Clone)"));

        // The toggle is written off and the game booted again, so the second entry shows no
        // tutorial.
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        Boot();
        EnterWithJack();
        Assert.Equal(1, Parser.currentStage);
        Assert.Null(Start.Find("Tutorial(Clone)"));
    }

    [Fact]
    public void AnOpenTutorialOrTheMenuKeepsThePointerFromTheBoardUnderIt()
    {
        Boot();
        EnterWithJack();
        Do("click OK", "wait 0.5", "click RollButton", "wait 2");

        // The first roll's tutorial covers End Turn until OK closes it.
        Assert.Contains("cannot do: click EndTurnButton (covered by Tutorial(Clone)/Background)", Do("click EndTurnButton", "wait 5"));
        // The End Turn click was blocked: the Roll button is still gone, because the roll has
        // happened and the turn has not ended.
        Assert.Null(Start.Find("RollButton"));
        Do("click OK", "wait 0.5", "click EndTurnButton", "wait 5");
        Assert.NotNull(Start.Find("RollButton"));

        Assert.Contains("cannot do: click RollButton (covered by GameCanvas/MenuCanvas)", Do("key Escape", "wait 0.5", "click RollButton"));
        // The click under the menu was blocked, so the count stays at the first turn's single
        // roll.
        Assert.Equal(1, Board.totalRollCount);
    }

    [Fact]
    public void AltZeroUnlocksEveryHeroAndAltTSwitchesToTheTestRun()
    {
        Boot();
        Assert.True(Card("Savant").unlockableUIElement.activeSelf);

        // Alt+0 unlocks every hero. Alt+T switches the run to 4007.
        Do("key LeftAlt Alpha0", "wait 1", "key LeftAlt T");

        Assert.All(Board.heroSelectionPanelContent.transform.Cast<Transform>(), card => Assert.False(card.GetComponent<HeroCardInfo>().unlockableUIElement.activeSelf));
        // One unlocked entry for each of the 20 heroes on the list.
        Assert.Equal(20, Board.GetComponent<UnlockManager>().unlockedHeroes.Count);
        Assert.Equal(4007, Parser.runId);
        Do("click Savant", "wait 1");
        Assert.True(Board.enterButton.interactable);
    }

    [Fact]
    public void ATrinketPickedBeforeTheRunIsCarriedInAndUsedAtEnter()
    {
        Boot();
        // A victory of an earlier session dropped the Creature Head; that session was quit on the hero list.
        Save.instance.PlayerPrefs.SetInt("didDropCreatureHead", 1);
        Do("quit");
        Boot();
        Do("click Jack", "wait 1", "click TrinketSlots/Trinket(Clone)", "wait 0.1");
        Assert.Contains("TrinketRemove(Clone)", Do("show TrinketSelectionPanel"));

        Do("click TrinketList/Trinket(Clone)", "wait 0.1");
        Assert.Null(Start.Find("TrinketSelectionPanel"));
        Assert.Contains("<CreatureHeadIcon>", Do("show TrinketSlots"));
        // The remove entry empties the slot again.
        Do("click TrinketSlots/Trinket(Clone)", "wait 0.1", "click TrinketRemove(Clone)", "wait 0.1");
        // Removing the trinket brings the slot's PickIcon back.
        Assert.NotNull(Start.Find("TrinketSlots/Trinket(Clone)/PickIcon"));
        Assert.DoesNotContain("<CreatureHeadIcon>", Do("show TrinketSlots"));
        Do("click TrinketSlots/Trinket(Clone)", "wait 0.1", "click TrinketList/Trinket(Clone)", "wait 0.1");

        Do("click EnterButton", "wait 5");
        // The Creature Head's 3 gold is paid at entry and its id 8001 is in the inventory.
        Assert.Equal("3", Board.goldAmountText.text);
        Assert.Equal(new[] { 8001 }, Board.trinketsInInventory);
        Assert.Contains("<CreatureHeadIcon>", Do("show TrinketsInInventory"));
    }

    [Fact]
    public void JacksSkillRollsTwoMoreDiceOnceItsSlotIsFilled()
    {
        Boot();
        EnterWithJack();
        Do("click OK", "wait 0.5");
        GameObject die = null;
        // Rolls for up to 6 turns until a die that fits the hero's Exact6 slot shows up, a six or
        // an ability die. A turn with neither is ended.
        for (int turn = 0; turn < 6 && die == null; turn++)
        {
            Do("click RollButton", "wait 2", "click OK", "wait 0.5");
            die = GameObject.FindGameObjectsWithTag("Dice").FirstOrDefault(d => d.name == "Dice6(Clone)" || d.name.StartsWith("AbilityDice"));
            if (die == null)
            {
                Do("click EndTurnButton", "wait 5");
            }
        }
        Assert.NotNull(die);
        // The skill cannot be used until its slot is filled.
        Assert.False(Hero.specialIcon.GetComponent<Button>().interactable);

        Do("drag " + die.name + " HeroCardSlot/HeroCard(Clone)/DiceSlots/Exact6", "wait 1");
        Assert.Contains("SpecialIcon <JackIcon> [button]", Do("show HeroCardSlot"));
        // Counts the filled dice slots before the skill, so the check after it needs exactly two
        // more.
        int dice = Board.diceSlots.Count(slot => slot.childCount > 0);
        Do("click OK", "wait 0.5", "click SpecialIcon", "wait 2");

        Assert.Equal(dice + 2, Board.diceSlots.Count(slot => slot.childCount > 0));
        // Using the skill disables the button again.
        Assert.False(Hero.specialIcon.GetComponent<Button>().interactable);
    }

    [Fact]
    public void BackFromThePickedHeroListsTheHeroesAgainAndEscapeDoesTheSame()
    {
        Boot();
        Do("click Jack", "wait 1");
        Assert.True(Board.enterButton.interactable);

        Do("click BackButton", "wait 1");
        Assert.False(Board.enterButton.interactable);
        // Back removes itself, and the enter button turns off again.
        Assert.Null(Start.Find("BackButton"));
        Assert.Equal(20, Board.heroSelectionPanelContent.transform.childCount);

        Do("click Jack", "wait 1", "key Escape", "wait 1");
        Assert.False(Board.enterButton.interactable);
        Assert.Equal(20, Board.heroSelectionPanelContent.transform.childCount);
        // Escape went back and did not open the menu.
        Assert.Null(Start.Find("MenuCanvas"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OnlyTrinketsDroppedByAVictoryAreUnlockedForPicking()
    {
        Boot();
        Do("click Jack", "wait 1", "click TrinketSlots/Trinket(Clone)", "wait 0.1");
        // Every trinket is locked on a fresh save, and picking a locked one does nothing.
        Assert.Equal(41, Locks());
        Do("click TrinketList/Trinket(Clone)", "wait 0.1");
        Assert.NotNull(Start.Find("TrinketSelectionPanel"));
        // Picking a locked trinket leaves the first slot on id 0, empty.
        Assert.Equal(0, Board.trinketSlotsParentTransform.GetChild(0).GetComponent<TrinketInfo>().trinketId);

        Do("key Escape", "click BackButton", "wait 1");
        // Under this seed a second draw at the victory would pick the other tier-1 trinket.
        UnityEngine.Random.Seed(5);
        WinTheShortRun();
        Do("click MenuButton", "wait 1", "click Jack", "wait 1", "click TrinketSlots/Trinket(Clone)", "wait 0.1");

        // Single also fails if the win unlocked no trinket or more than one.
        int dropped = Assert.Single(Board.GetComponent<TrinketUnlockManager>().unlockedTrinkets);
        Assert.Equal(40, Locks());
        // The list starts with the remove button, then the trinkets in id order.
        Assert.False(Start.Find("TrinketList").transform.GetChild(dropped - 8000).GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void CompletionsSavedByEarlierRunsUnlockTheNextHeroesAndShowTheProgress()
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("didPlayWithJack", 1);
        foreach (string hero in new[] { "Queen", "King", "Warrior", "Sorceress" })
        {
            Save.instance.PlayerPrefs.SetInt("didCompleteWith" + hero, 1);
        }
        // The second Boot makes the board read the completions written above.
        Boot();

        // Four completed heroes out of 20 give 20%, and the slider shows 0.2. Jack was only
        // played, so he does not count.
        Assert.Equal("20% Completed", Start.Find("ProgressText").GetComponent<TMP_Text>().text);
        Assert.Equal(0.2f, Start.Find("Progress").GetComponent<Slider>().value);
        foreach (string hero in new[] { "Jack", "Queen", "King", "Sorceress", "Warrior", "Joker", "Executioner", "Paladin" })
        {
            Assert.False(Card(hero).unlockableUIElement.activeSelf, hero);
        }
        Assert.True(Card("Queen").completedUIElement.activeSelf);
        Assert.False(Card("Jack").completedUIElement.activeSelf);
        // Thief and Savant stay locked with these saves.
        Assert.True(Card("Thief").unlockableUIElement.activeSelf);
        Assert.True(Card("Savant").unlockableUIElement.activeSelf);
    }

    [Fact]
    public void TheCodexOpensFromTheMenuAndShowsDetailsAndDroppedTrinkets()
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("didDropCosmicPetal", 1);
        Boot();

        Do("key Escape", "click CodexButton", "wait 1");
        // In the codex list the trinkets start at index 0 with id 8001, so the Cosmic Petal, 8002,
        // is the only entry at index 1 with its dropped indicator on.
        Assert.Equal(20, Start.Find("CardList").transform.childCount);

        Do("click CardList/Queen", "wait 0.1");
        string details = Do("show CodexDetails(Clone)");
        Assert.Contains("Name \"Queen\"", details);
        Assert.Contains("Special \"Queen Skill: Use the Queen skill once its slots are filled\"", details);
        // A hero clicked in the codex is not picked.
        Assert.False(Board.enterButton.interactable);
        Do("click CodexDetails(Clone)/Background/CloseButton", "wait 0.1");
        Assert.Null(Start.Find("CodexDetails(Clone)"));

        Do("click CodexPanel/BackButton", "click TrinketsButton", "wait 1");
        Transform list = Start.Find("CardList").transform;
        Assert.Equal(41, list.childCount);
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 41).Where(i => list.GetChild(i).GetComponent<TrinketInfo>().droppedIndicator.activeSelf));
        Do("click BossesTab", "wait 0.1");
        // The bosses tab lists 12 cards.
        Assert.Equal(12, list.childCount);
    }

    [Fact]
    public void TheSettingsPanelLoadsTheSavedSettingsAndAppliesThem()
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        Save.instance.PlayerPrefs.SetFloat("MasterVolume", 0.3f);
        Save.instance.PlayerPrefs.SetInt("PostProcessing", 1);
        Save.instance.PlayerPrefs.SetInt("ShadowQuality", 0);
        Save.instance.PlayerPrefs.SetInt("InputMode", 2);
        Boot();

        // Applied when the board loads, before the panel is first opened.
        Assert.Equal(0.7f, GameObject.Find("Global Volume").GetComponent<UnityEngine.Rendering.Volume>().weight);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Do("key Escape", "click SettingsButton");

        // Settings replaces the pause panel and opens on the Gameplay tab.
        Assert.Null(Start.Find("MenuCanvas/PausePanel"));
        Assert.NotNull(Start.Find("SettingsPanel/Gameplay/TutorialToggle"));
        Assert.False(Start.Find("TutorialToggle").GetComponent<Toggle>().isOn);
        // The input device is read back under the name it is saved as.
        Assert.Equal(2, Start.Find("InputDevice").GetComponent<TMP_Dropdown>().value);

        Do("click AudioTab");
        Assert.Null(Start.Find("SettingsPanel/Gameplay/TutorialToggle"));
        // A saved volume of 0.3 shows as 0.3 on the slider.
        Assert.Equal(0.3f, Start.Find("SettingsPanel/Audio/MasterVolume").GetComponent<Slider>().value);
        Assert.NotNull(Start.Find("AudioTab/Highlight"));
        Assert.Null(Start.Find("GameplayTab/Highlight"));
        Do("click ControlsTab");
        Assert.Equal("PlaystationControlIcon", Start.Find("ControlIcon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SettingsMovedInThePanelAreSavedAtOnceAndApplied()
    {
        Boot();

        // Each set command moves a control. InputDevice 1 is shown with the Xbox icon.
        Do("key Escape", "click SettingsButton", "set TutorialToggle 0", "set InputDevice 1", "click ControlsTab");
        Assert.Contains("ControlIcon <XboxControlIcon>", Do("show Controls"));
        Do("click GraphicsTab", "set PostProcessing 0", "set ShadowQuality 1", "set Fullscreen 0");
        Assert.Equal(0, GameObject.Find("Global Volume").GetComponent<UnityEngine.Rendering.Volume>().weight);
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Do("click AudioTab", "set MasterVolume 0.3", "set TrackVolume 0.6");
        string prefs = File.ReadAllText(Path.Combine(folder, "Preferences.json"));
        // Preferences.json stores every value as a string under its key.
        Assert.Contains("{\"key\":\"MasterVolume\",\"value\":\"0.3\"}", prefs);
        Assert.Contains("{\"key\":\"TrackVolume\",\"value\":\"0.6\"}", prefs);
        // A music volume of 0.18 matches master 0.3 times track 0.6.
        Assert.EndsWith("volume 0.18", Do("show Music").Trim());

        // A new language reloads the board in it, with the hero list shown and the sound on.
        Do("click GameplayTab", "set Language 6", "wait 1");
        Assert.Null(Start.Find("MenuCanvas"));
        Assert.False(AudioListener.pause);
        // Each hero card is fully opaque after the reload, so the hero list is shown.
        Assert.All(Board.heroSelectionPanelContent.transform.Cast<Transform>(), card => Assert.Equal(1f, card.GetComponent<CanvasGroup>().alpha));
        Do("click HeroCard(Clone)", "wait 1", "click EnterButton", "wait 5");
        // The language choice is saved, and the roll button and stage tracker are read in the new
        // language.
        Assert.Equal(6, Save.instance.PlayerPrefs.GetInt("Language", 0));
        Assert.Equal("Würfeln (5)", RollText());
        Assert.Contains("CurrentStage \"Stufe 2/30\"", Do("show StageTracker"));
        Assert.Null(Start.Find("Tutorial(Clone)"));
    }

    [Fact]
    public void TheStageTrackerShowsTheStagesAroundTheCurrentOneAndRevealsTheUpcomingOnes()
    {
        Boot();
        EnterWithJack();

        string tracker = Do("show StageTracker");
        // Slots 0 to 5 of the tracker show the kinds of the stages from the hero stage on.
        string[] sprites = { "HeroStage", "EnemyStage", "EnemyStage", "UpgradeStage", "EnemyStage", "StoreStage" };
        for (int i = 0; i < sprites.Length; i++)
        {
            Assert.Contains("Stage" + i + " <" + sprites[i] + ">", tracker);
        }
        // The tracker shows currentStage + 1 over the stage count: index 1 of a 30-stage run reads
        // "Stage 2/30".
        Assert.Contains("CurrentStage \"Stage 2/30\"", tracker);
        // The upcoming stage is drawn transparent until Reveal is clicked.
        Assert.Contains("Upcoming0 (transparent)", tracker);
        Do("click OK", "wait 0.5", "click Reveal", "wait 0.5");
        Assert.DoesNotContain("(transparent)", Do("show StageTracker"));

        // On the last stage of a run there is no gate to reveal.
        Boot();
        Parser.ChangeRunId(4008);
        EnterWithJack();
        // In the two-stage run 4008, index 1 is the last stage, so there is no Upcoming entry
        // before or after Reveal.
        Assert.Contains("CurrentStage \"Stage 2/2\"", Do("show StageTracker"));
        Do("click OK", "wait 0.5", "click Reveal", "wait 0.5");
        Assert.DoesNotContain("Upcoming", Do("show StageTracker"));
    }

    [Fact]
    public void AnItemBoughtInTheShopGivesItsExtraRollAtOnce()
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("didDropCreatureHead", 1);
        Boot();
        // Run 4009 opens on a shop whose third offer is the Trickster's Note; the Creature Head pays for it.
        Parser.ChangeRunId(4009);
        EnterWithJackAndTheFirstTrinket(8);
        Assert.Equal("Roll (5)", RollText());

        Do("click OK", "wait 0.5", "click Trickster's Note", "wait 4");

        // Gold goes from the Creature Head's 3 to 2, so the note costs 1.
        Assert.Equal("2", Board.goldAmountText.text);
        Assert.Equal("Roll (6)", RollText());
        Assert.Contains("ItemName \"Trickster's Note\"", Do("show InventoryContent"));
        Do("click PassButton", "wait 5", "click OK", "wait 0.5", "click RollButton", "wait 2");
        // The extra roll holds on the next stage: 6 dice land in the slots.
        Assert.Equal(6, Board.diceSlots.Count(slot => slot.childCount > 0));
    }

    [Fact]
    public void AResumedRunDeepInTheDungeonPlaysTheMoreIntenseMusic()
    {
        Boot();
        Save.instance.PlayerPrefs.SetFloat("MasterVolume", 0.4f);
        EnterWithJack();
        Music music = GameObject.Find("Music").GetComponent<Music>();
        Assert.DoesNotContain("Intensity", music.source.clip.name);
        Do("quit");
        // The run file as a session that had reached stage 12 would have left it.
        File.WriteAllText(RunFile, File.ReadAllText(RunFile).Replace("\"currentStage\":1,", "\"currentStage\":12,"));

        Boot();
        Do("wait 5");

        music = GameObject.Find("Music").GetComponent<Music>();
        Assert.Equal(12, Parser.currentStage);
        // Stage 12 plays the Intensity1 track.
        Assert.EndsWith("Intensity1", music.source.clip.name);
        Assert.Equal(0.2f, music.source.volume, 3);
    }

    [Fact]
    public void InTheDemoWishlistingUnlocksTheWarrior()
    {
        Boot();
        // The same build as a demo edition.
        Application.version = "1.0.0-demo";
        // Loads the board scene without Boot, so that the board reads the demo version with the
        // save folder left as it is.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Do("wait 1");
        Assert.True(Card("Warrior").unlockableUIElement.activeSelf);
        Do("click Queen", "wait 1");
        // In the demo Queen is not unlocked, so picking her leaves Enter disabled.
        Assert.False(Board.enterButton.interactable);

        Do("click WishlistToUnlock", "wait 4");

        Assert.Equal(1, Save.instance.PlayerPrefs.GetInt("didWishlist", 0));
        Assert.False(Card("Warrior").unlockableUIElement.activeSelf);
        // After wishlisting, the button is gone and the Warrior can be picked.
        Assert.Null(Start.Find("WishlistToUnlock"));
        Do("click Warrior", "wait 1");
        Assert.True(Board.enterButton.interactable);
    }

}
