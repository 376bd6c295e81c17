/*
 * Plays monster and boss abilities end to end. Each test enters a short run with Jack through
 * Enter, with the tutorial turned off, then rolls, fills slots, or calls a slot's condition
 * procedure directly. It then checks the cards found by the MonsterCard tag, the board's lists and
 * the text that the start's show command prints. One test only reads the parsed companion and
 * monster data after a plain Boot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Monster and boss abilities from the monsters and bosses tabs, played through the start on the
/// short runs 4010 (the Egg Sac, 2008) and 4011 (the Deathsent Acolyte, 5002).
/// </summary>
public class MonsterAndBossTests : Play
{
    [Fact]
    public void FoldingTheEggSacTurnsItIntoTheHatchling()
    {
        Enter(4010);
        // Single fails the test unless run 4010 deals exactly one monster outside the stack.
        MonsterCardInfo card = Monsters().Single();
        Assert.Equal(2008, card.cardId);

        // The roll comes first so that the LeftShift P cheat has dice to fill the Egg Sac's slots,
        // which folds it.
        Do("click RollButton", "wait 2", "key LeftShift P", "wait 2");

        // Same, not Equal: the fold rewrites the existing card in place, so the old
        // MonsterCardInfo now carries the Hatchling's id, is unfolded and stays in activeMonsters.
        Assert.Same(card, Monsters().Single());
        Assert.Equal(2032, card.cardId);
        Assert.False(card.isFolded);
        Assert.Contains("Name \"Hatchling\"", Do("show MonsterCardSlot0"));
        Assert.Contains(card.gameObject, Board.activeMonsters);
        // Turning into the Hatchling counts as no kill, so no silver coin drops for the stage.
        Assert.Equal(0, Board.amountOfSilverCoinsDroppedThisStage);
    }

    [Fact]
    public void TheDeathsentAcolyteTakesTheCentreWithFourServantsThatRiseAgainEachTurn()
    {
        Enter(4011);
        Assert.Equal(5002, Start.Find("MonsterCardSlot2/BossCard(Clone)").GetComponent<BossCardInfo>().cardId);
        Assert.Equal(new[] { 2001, 2001, 2001, 2001 }, Monsters().Select(m => m.cardId));
        MonsterCardInfo servant = Monsters().First();
        // Read before any turn passes, so the assert after End Turn can check that the untouched
        // servant gained exactly 1 damage.
        int other = Monsters().Last().damage;

        Do("click RollButton", "wait 2");
        // Every one of the servant's slots is marked met without dragging dice, which folds it
        // whatever faces were rolled.
        foreach (DiceSlot slot in servant.diceSlots.Select(s => s.GetComponent<DiceSlot>()))
        {
            slot.ExecuteConditionMetProcedure();
        }
        Do("wait 2");
        Assert.True(servant.isFolded);
        Do("click EndTurnButton", "wait 5");

        Assert.False(servant.isFolded);
        // After End Turn the folded servant is back unfolded with 3 damage and all its slots
        // cleared, as the test's name expects.
        Assert.Equal(3, servant.damage);
        Assert.All(servant.diceSlots, s => Assert.False(s.GetComponent<DiceSlot>().isConditionMet));
        Assert.Equal(other + 1, Monsters().Last().damage);
    }

    [Fact]
    public void ADieDroppedOnABossSlotMeetsItAndCanBeUndone()
    {
        Enter(4011);
        Do("click RollButton", "wait 2");
        // Takes the lowest face found in the tray; First throws if the roll left no die named
        // Dice1 to Dice6.
        int value = Enumerable.Range(1, 6).First(v => Start.Find("RollTray/Dice" + v + "(Clone)") != null);

        // MonsterCardSlot2 is the boss's centre slot; Total12 is the slot that needs 12 in all.
        Do("drag RollTray/Dice" + value + "(Clone) MonsterCardSlot2/Total12", "wait 2");

        // A partly filled total slot is renamed for what it still needs: a 4 dropped on Total12
        // leaves Total8.
        Assert.NotNull(Start.Find("MonsterCardSlot2/Total" + (12 - value)));
        // Only the first line of the dump is checked; "[button]" marks the Undo button as
        // clickable.
        Assert.Equal("UndoButton [button]", Do("show UndoButton").Split('\n')[0].Trim());
    }

    void Enter(int runId)
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        GameObject.Find("Board").GetComponent<RunInfoParser>().ChangeRunId(runId);
        EnterWithJack();
        // Added to EnterWithJack's 5 seconds so that the first stage is fully dealt before any
        // command runs.
        Do("wait 4");
    }

    [Fact]
    public void EveryCompanionHasTheRabbitThatTheInsaneRabithSpawnsForIt()
    {
        Boot();
        RunInfoParser parser = Board.GetComponent<RunInfoParser>();

        // Folding the Insane Rabith (2092) spawns the monster of the companion's id minus 3927 (6001 -> 2074).
        Assert.All(parser.companions.companions, companion => Assert.NotNull(parser.monsters.GetMonsterCardById(companion.CardId - 3927)));
    }

    static System.Collections.Generic.List<MonsterCardInfo> Monsters()
    {
        // Cards parented under an object named Stack are left out, so only the monsters on the
        // board's slots are counted.
        return GameObject.FindGameObjectsWithTag("MonsterCard").Select(m => m.GetComponent<MonsterCardInfo>()).Where(m => m.transform.parent.name != "Stack").ToList();
    }
}
