using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Items, companions, trinkets and upgrade cards of the shipped data, played through the start.</summary>
public class ItemAndCompanionTests : Play
{
    static RunInfoParser Parser => Board.GetComponent<RunInfoParser>();

    static HeroCardInfo Hero => Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>();

    /// <summary>Boots with the Creature Head (3 gold) dropped, enters the given run with it and waits for the first stage.</summary>
    void EnterWithCreatureHead(int runId)
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("didDropCreatureHead", 1);
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        Boot();
        Parser.ChangeRunId(runId);
        Do("click Jack", "wait 1", "click TrinketSlots/Trinket(Clone)", "wait 0.1", "click TrinketList/Trinket(Clone)", "click EnterButton", "wait 8");
    }

    [Fact]
    public void AnAppleBoughtInTheShopHealsTheHeroAtOnce()
    {
        EnterWithCreatureHead(4020);
        Assert.Equal(12, Hero.hp);

        Do("click Apple", "wait 4");

        Assert.Equal(18, Hero.hp);
        Assert.Contains("You have used the Apple.", Do("show DungeonLogContent"));
    }

    [Fact]
    public void TheAlchemyStarterKitBoughtIntoAnEmptyInventoryStaysAndPaysNothing()
    {
        EnterWithCreatureHead(4023);

        Do("click Alchemy Starter Kit", "wait 3");

        Assert.Equal(1, Board.goldAmount);
        Assert.Equal("Alchemy Starter Kit", Board.itemsInInventory.Single().GetComponent<ItemInfo>().itemName);
    }

    [Fact]
    public void TheTreasurersSkillGivesAGoldCoinOnceItsSlotIsDone()
    {
        EnterWithCreatureHead(4021);
        Do("click SelectionSlot0/CompanionCard(Clone)", "wait 6");
        // The Tonic of Pact completes the companion's slot, which arms its skill once the monsters' stage is dealt.
        Do("click Tonic of Pact", "wait 4", "click PassButton", "wait 6");
        Assert.Equal(0, Board.goldAmount);

        Do("click CompanionCardSlot/SpecialIcon", "wait 1");

        Assert.Equal(1, Board.goldAmount);
    }

    [Fact]
    public void TheDivineBranchBringsARareCompanionAtEnter()
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("didDropDivineBranch", 1);
        Boot();
        Do("click Jack", "wait 1", "click TrinketSlots/Trinket(Clone)", "wait 0.1");
        // The list holds the remove button, then the trinkets in id order.
        Start.Find("TrinketList").transform.GetChild(5).name = "DivineBranch";

        Do("click DivineBranch", "click EnterButton", "wait 6");

        CompanionCardInfo companion = Board.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>();
        Assert.Equal(2, companion.tier);
        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
    }

    [Fact]
    public void AnInstaSkillUpgradeDoneCompletesTheHerosSlots()
    {
        EnterWithCreatureHead(4022);
        Do("click SelectionSlot0/UpgradeCard(Clone)", "wait 6");
        Assert.False(Hero.diceSlots[0].GetComponent<DiceSlot>().isConditionMet);

        for (int turn = 0; turn < 4 && !Board.upgradeCardSlot.GetChild(0).GetComponent<UpgradeCardInfo>().isFolded; turn++)
        {
            Do("click RollButton", "wait 2");
            string odd = new[] { "Dice1(Clone)", "Dice3(Clone)", "Dice5(Clone)" }.FirstOrDefault(die => Start.Find("RollTray/" + die) != null);
            Do(odd == null ? "click EndTurnButton" : "drag RollTray/" + odd + " UpgradeCardSlot/Odd", "wait 4");
        }

        Assert.Equal("InstaSkill", Board.lastCompletedUpgradeCard);
        Assert.True(Hero.diceSlots[0].GetComponent<DiceSlot>().isConditionMet);
    }

    [Fact]
    public void ADoubleRollGrantedBeforeTheDiceCharmsPreviewIsUsedOnce()
    {
        EnterWithCreatureHead(4024);
        Do("click Dice Charm", "wait 4", "click PassButton", "wait 6", "click SelectionSlot0/UpgradeCard(Clone)", "wait 6");

        // Double Throw is done with a pair on a roll just before the charm's preview roll (the third of four).
        for (int turn = 0; turn < 8 && !Board.canDoubleRoll; turn++)
        {
            Do("click RollButton", "wait 2");
            int face = Enumerable.Range(1, 6).FirstOrDefault(f => Start.Find("RollTray/Dice" + f + "(Clone)#2") != null);
            if (Board.totalRollCount % 4 == 2 && face != 0)
            {
                Do("drag RollTray/Dice" + face + "(Clone) DoubleSlots(Clone)/Double", "wait 0.5", "drag RollTray/Dice" + face + "(Clone) DoubleSlots(Clone)/Exact" + face + "#2", "wait 4");
            }
            Do("click EndTurnButton", "wait 4");
        }
        Do("click RollButton", "wait 2");
        Assert.Equal(3, Board.totalRollCount % 4);
        Assert.NotNull(Start.Find("RollButton"));

        Do("click RollButton", "wait 2");

        Assert.Null(Start.Find("RollButton"));
        Assert.NotNull(Start.Find("EndTurnButton"));
    }

    [Fact]
    public void TheBriarSwordHitsNoMonsterBackOnceTheHeroIsSlain()
    {
        EnterWithCreatureHead(4025);
        // The kit turns the Tin Cup into 5 gold, enough for the Briar Sword.
        Do("click Tin Cup", "wait 3", "click Alchemy Starter Kit", "wait 3", "click Briar Sword", "wait 3", "click PassButton", "wait 6");
        Assert.Contains("You have purchased the Briar Sword.", Do("show DungeonLogContent"));

        // Five Mortar Heaps hit for 5 each: the third slays the 12-hp hero before the last has acted.
        Do("click RollButton", "wait 2", "click EndTurnButton", "wait 8");

        Assert.Equal(GameState.Defeat, GameManager.Instance.state);
        Assert.DoesNotContain("You have completed", Do("show DungeonLogContent"));
    }
}
