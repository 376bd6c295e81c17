/*
 * Exercises the stage loop end to end by driving the game through text commands and then checking
 * both the board's fields and the text that "show" returns. Each test starts a run, through Enter,
 * ReachShop or Boot followed by EnterWithJack. It then sends "click", "drag", "key" and "wait"
 * commands through Do. The helpers read a die's face from its object name, judge from a slot's
 * name whether it takes a face, and build the shortest object path that a command can find. Record
 * listens to GameManager.OnGameStateChanged while an action runs, so turn transitions can be
 * compared in order. PlayTo chains ClearStage, shop passes and first-card picks to reach a given
 * stage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage loop: roll, drop dice on slots, undo, end the turn, fold the monsters and move on to
/// the next stages (upgrade, shop, companion), played through the start's commands.
/// </summary>
public class StageLoopTests : Play
{
    [Fact]
    public void RollPutsTheRollAmountOfDiceInTheTrayAndSwapsRollForEndTurn()
    {
        Enter();
        // Before any roll, the button label already carries the roll amount, 5 in a fresh run.
        Assert.Contains("\"Roll (5)\"", Do("show RollButton"));

        // The wait gives the roll time to place the dice in the tray before they are counted.
        Do("click RollButton", "wait 2");

        Assert.Equal(5, TrayDice().Count);
        // Faces come from the digit in each die's name, so every name must carry a digit from 1 to
        // 6.
        Assert.All(TrayDice(), die => Assert.InRange(Face(die), 1, 6));
        // Start.Find gives null once the roll button is gone, and End Turn then takes its place.
        Assert.Null(Start.Find("RollButton"));
        Assert.Contains("End Turn", Do("show EndTurnButton"));
        // After this test's single roll, totalRollCount is expected to be 1.
        Assert.Equal(1, Board.totalRollCount);
    }

    [Fact]
    public void ARollAndAButtonPressAreHeard()
    {
        Enter();

        // No wait follows the click: the sound objects are inspected straight after it.
        Do("click RollButton");

        // The roll's own volume 0.8 times master 1 and sound effects 0.5.
        Assert.Contains("DiceRollSound(Clone) <DiceRoll> volume 0.4", Do("show DiceRollSound(Clone)"));
        // The click sound is expected to report volume 1 under the same settings.
        Assert.Contains("ButtonClickedSound(Clone) <ButtonClicked> volume 1", Do("show ButtonClickedSound(Clone)"));
    }

    [Fact]
    public void DieDroppedOnAMonsterSlotItMatchesFillsTheSlot()
    {
        Enter();
        Do("click RollButton", "wait 2");
        (GameObject die, GameObject slot) = TrayDice().SelectMany(d => MonsterSlots().Select(s => (d, s))).First(p => Accepts(p.s.name, Face(p.d)));
        // Name and face are captured before the drop, because a Total slot renames itself when a
        // die lands on it.
        string name = slot.name;
        int face = Face(die);

        Do("drag " + Path(die) + " " + Path(slot), "wait 2");

        Assert.Equal(4, TrayDice().Count);
        if (name.StartsWith("Total"))
        {
            // The five characters of "Total" are stripped, leaving the remainder. Total12 with a 4
            // becomes Total8, and Total3 with a 5 clamps to Total0.
            int left = Math.Max(0, int.Parse(name.Substring(5)) - face);
            Assert.Equal("Total" + left, slot.name);
            // A Total slot counts as met only once its remainder reaches zero.
            Assert.Equal(left == 0, slot.GetComponent<DiceSlot>().isConditionMet);
        }
        else
        {
            Assert.True(slot.GetComponent<DiceSlot>().isConditionMet);
            // The slot's "show" line carries a <ConditionMet> tag once it is filled.
            Assert.Contains("<ConditionMet>", Do("show " + Path(slot)));
            Assert.Contains("You have completed the " + name + " slot", Do("show DungeonLogContent"));
        }
    }

    [Fact]
    public void UndoPutsTheLastDroppedDieBackAndRestoresTheSlot()
    {
        Enter();
        Do("click RollButton", "wait 2");
        // Faces are sorted so that the comparison after undo ignores which tray slot each die goes
        // back to.
        List<int> faces = TrayDice().Select(Face).OrderBy(f => f).ToList();
        (GameObject die, GameObject slot) = TrayDice().SelectMany(d => MonsterSlots().Select(s => (d, s))).First(p => Accepts(p.s.name, Face(p.d)));
        string name = slot.name;
        Do("drag " + Path(die) + " " + Path(slot), "wait 2");
        // "[button]" without "off" means undo is enabled after a drop.
        Assert.Contains("UndoButton [button]", Do("show UndoButton"));

        Do("click UndoButton", "wait 2");

        Assert.Equal(faces, TrayDice().Select(Face).OrderBy(f => f).ToList());
        Assert.Equal(name, slot.name);
        Assert.False(slot.GetComponent<DiceSlot>().isConditionMet);
        Assert.Contains("You have undone your last move.", Do("show DungeonLogContent"));
        // With its only move undone, the undo button reads "off" again.
        Assert.Contains("UndoButton [button, off]", Do("show UndoButton"));
    }

    [Fact]
    public void EndTurnLetsTheMonstersHitTheHeroThenGivesTheTurnBack()
    {
        Enter();
        Do("click RollButton", "wait 2");
        // The hero card is the first child of heroCardSlot.
        HeroCardInfo hero = Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>();
        int hp = hero.hp;
        // No monster is folded yet, so each one hits: damages of 2, 3 and 1 should cost the hero 6
        // HP.
        int damage = Monsters().Sum(m => m.damage);
        // Record collects every state entered while End Turn plays out.
        List<GameState> states = Record(() => Do("click EndTurnButton", "wait 4"));

        Assert.Equal(new[] { GameState.EnemyTurn, GameState.PlayerTurn }, states);
        Assert.Equal(hp - damage, hero.hp);
        Assert.Contains("<Health" + (hp - damage) + ">", Do("show HeroCardSlot"));
        Assert.Contains("You have taken", Do("show DungeonLogContent"));
        Assert.Contains("Roll (5)", Do("show RollButton"));
        // Unused dice leave the tray at End Turn.
        Assert.Empty(TrayDice());
    }

    [Fact]
    public void FoldingEveryMonsterClearsTheStageAtEndTurnAndDealsTheNext()
    {
        Enter();
        HeroCardInfo hero = Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>();
        int hp = hero.hp;
        // Shift+P folds every monster, and the wait lets the folds finish.
        Do("click RollButton", "wait 2", "key LeftShift P", "wait 3");
        Assert.All(Monsters(), m => Assert.True(m.isFolded));
        Assert.Contains("You have slain the", Do("show DungeonLogContent"));

        // The longer wait covers dealing the next stage.
        List<GameState> states = Record(() => Do("click EndTurnButton", "wait 6"));

        // With every monster folded, no EnemyTurn is entered: the game goes straight to dealing,
        // and the hero's HP stays unchanged.
        Assert.Equal(new[] { GameState.DealingCards, GameState.PlayerTurn }, states);
        // These asserts expect the "Stage 3/30" label while currentStage holds 2.
        Assert.Equal(2, Board.GetComponent<RunInfoParser>().currentStage);
        Assert.Contains("\"Stage 3/30\"", Do("show CurrentStage"));
        Assert.Equal(3, Monsters().Count);
        Assert.All(Monsters(), m => Assert.False(m.isFolded));
        Assert.Equal(hp, hero.hp);
        // The fold's silver reaches the bag at stage clear, even though no coin was clicked.
        Assert.True(Board.silverAmount > 0);
    }

    [Fact]
    public void DieHeldInTheHolderStaysThereAndUnusedDiceGoToTheHolderAtEndTurn()
    {
        Enter();
        Do("click RollButton", "wait 2");
        GameObject die = TrayDice()[0];

        // "HolderSlot0" is found by its name alone, so it serves as the drop path.
        Do("drag " + Path(die) + " HolderSlot0", "wait 1");

        Assert.Equal("HolderSlot0", die.transform.parent.name);
        Assert.Equal(4, TrayDice().Count);
        Do("click EndTurnButton", "wait 4");
        Assert.Empty(TrayDice());
        // The holder ends with three dice, one of them the die placed by hand, while the tray is
        // left empty.
        Assert.Equal(3, HeldDice().Count);
        Assert.Contains(die, HeldDice());
    }

    [Fact]
    public void FillingEveryD6SetSlotPaysTheBonusGold()
    {
        Enter();
        // The D6Set's children are its Exact slots, and Met checks all of them.
        Transform set = Start.Find("D6Set").transform;
        // The lowest-damage monster stays standing, so the stage is not cleared while the set is
        // still being filled across turns.
        MonsterCardInfo kept = Monsters().OrderBy(m => m.damage).First();
        // At most six rolls are tried, and the loop stops as soon as the set is met.
        for (int roll = 1; roll < 7 && !Met(set); roll++)
        {
            Do("click RollButton", "wait 2");
            Feed(set);
            // Dice the set cannot use go on the other monsters, which leaves holder room and spares the hero.
            foreach (MonsterCardInfo monster in Monsters().Where(m => m != kept && !m.isFolded))
            {
                Feed(monster.transform.GetChild(2));
            }
            if (!Met(set))
            {
                // The extra wait lets the last drop settle before the turn ends.
                Do("wait 1", "click EndTurnButton", "wait 4");
            }
        }
        Assert.True(Met(set));
        Assert.Contains("of the D6 Set.", Do("show DungeonLogContent"));
        // Gold is read once the set is met but before the bonus lands; the next wait should add
        // exactly 1, for example 0 becoming 1.
        int gold = Board.goldAmount;

        Do("wait 2");

        Assert.Equal(gold + 1, Board.goldAmount);
        Assert.Contains("You have completed the D6 Set & gained 1 gold.", Do("show DungeonLogContent"));
        Assert.Contains("GoldAmount \"" + (gold + 1) + "\"", Do("show GoldAmount"));
    }

    [Fact]
    public void RollingSevenTimesInAStageSummonsTheDungeonMaster()
    {
        Enter();
        // Returns the weakest monster, which is still standing after six turns.
        MonsterCardInfo kept = PlaySixTurnsKeepingTheWeakestMonster();
        Assert.False(kept.isFolded);
        // Before the seventh roll, no card with cardId 2031 is on the board.
        Assert.DoesNotContain(Monsters(), m => m.cardId == 2031);
        int hp = Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp;

        // The seventh roll of the stage triggers the summon.
        Do("click RollButton", "wait 3");

        Assert.Contains(Monsters(), m => m.cardId == 2031);
        Assert.Contains("\"Dungeon Master\"", Do("show MonsterCardSlots"));
        Assert.True(Board.isDungeonMasterSummoned);
        // The arrival itself takes 1 HP from the hero.
        Assert.Equal(hp - 1, Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp);
    }

    [Fact]
    public void AHeroSlainByTheDungeonMastersArrivalStaysDefeatedAndTheRunIsDiscarded()
    {
        Enter();
        PlaySixTurnsKeepingTheWeakestMonster();
        HeroCardInfo hero = Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>();
        // The fight has worn the hero down to 1 HP.
        hero.hpSlot.GetComponent<DiceSlot>().DamagePlayer(hero.hp - 1);
        Do("wait 1");

        Do("click RollButton", "wait 3");

        Assert.Equal(0, hero.hp);
        // At 0 HP the state is not Defeat yet; it only reaches Defeat after these inputs end the
        // turn.
        Do("key Space", "click EndTurnButton", "wait 4");
        Assert.Equal(GameState.Defeat, GameManager.Instance.state);
        Assert.NotNull(Start.Find("Defeat"));
        Do("quit");
        // System.IO.Path is written in full because this class defines its own Path helper. After
        // quitting a defeated run, no Game.json is left in folder.
        Assert.False(File.Exists(System.IO.Path.Combine(folder, "Game.json")));
    }

    [Fact]
    public void ClickingASilverCoinPutsItInTheBag()
    {
        Enter();
        Do("click RollButton", "wait 2", "key LeftShift P", "wait 3");
        // Coins are counted by the SilverCoin tag.
        int coins = GameObject.FindGameObjectsWithTag("SilverCoin").Length;
        Assert.True(coins > 0);

        Do("click SilverCoin(Clone)", "wait 2");

        Assert.Equal(coins - 1, GameObject.FindGameObjectsWithTag("SilverCoin").Length);
        // One clicked coin adds one silver to an empty bag.
        Assert.Equal(1, Board.silverAmount);
        Assert.Contains("SilverAmount \"1\"", Do("show SilverAmount"));
    }

    [Fact]
    public void ClickingTheGoldLootOfAnEliteMonsterAddsAGoldCoin()
    {
        Enter();
        // Stage 13 is expected to deal a monster of tier 9, and the assert checks for it.
        PlayTo(13);
        Assert.Contains(Monsters(), m => m.tier == 9);
        Do("click RollButton", "wait 2", "key LeftShift P", "wait 3");
        int coins = GameObject.FindGameObjectsWithTag("CoinLoot").Length;
        int gold = Board.goldAmount;
        Assert.True(coins > 0);

        Do("click GoldCoinLoot(Clone)", "wait 2");

        // Gold loot carries the CoinLoot tag; clicking one coin removes it from the board and adds
        // 1 gold.
        Assert.Equal(coins - 1, GameObject.FindGameObjectsWithTag("CoinLoot").Length);
        Assert.Equal(gold + 1, Board.goldAmount);
        Assert.Contains("GoldAmount \"" + (gold + 1) + "\"", Do("show GoldAmount"));
    }

    [Fact]
    public void PickingAnUpgradeCardKeepsItAndDealsTheNextStage()
    {
        Enter();
        PlayTo(3);
        Assert.Equal(GameState.SelectingCards, GameManager.Instance.state);
        Assert.Contains("CHOOSE AN UPGRADE CARD", Do("show StageInstruction"));
        // SelectionSlot1 holds the second card on offer.
        UpgradeCardInfo card = Start.Find("SelectionSlot1/UpgradeCard(Clone)").GetComponent<UpgradeCardInfo>();

        Do("click SelectionSlot1/UpgradeCard(Clone)", "wait 3");

        // The picked card is reparented under upgradeCardSlot, and every selection slot ends up
        // empty.
        Assert.Same(card.transform.parent, Board.upgradeCardSlot);
        Assert.All(Board.GetComponent<RunInfoParser>().selectionSlots, slot => Assert.Equal(0, slot.childCount));
        Assert.Contains("You have selected the " + card.upgradeCardName + " upgrade card.", Do("show DungeonLogContent"));
        // Picking at stage 3 moves currentStage to 4.
        Assert.Equal(4, Board.GetComponent<RunInfoParser>().currentStage);
        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
        Assert.NotEmpty(Monsters());
    }

    [Fact]
    public void PassingOnTheShopLeavesItUnboughtAndDealsTheNextStage()
    {
        // ReachShop stops at stage 5, where item cards are on offer.
        ReachShop();
        int gold = Board.goldAmount;
        Assert.Contains("PassButton [button]", Do("show PassButton"));

        Do("click PassButton", "wait 5");

        Assert.Equal(6, Board.GetComponent<RunInfoParser>().currentStage);
        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
        Assert.Null(Start.Find("PassButton"));
        // Passing removes the reroll offer and every Coin-tagged object, and no gold is spent.
        Assert.Null(Start.Find("RerollItems(Clone)"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
        Assert.Equal(gold, Board.goldAmount);
        Assert.Empty(Board.itemsInInventory);
    }

    [Fact]
    public void GoldCoinsDroppedOnAPriceBuyTheItem()
    {
        // Three extra gold are added so the first item is affordable, as the next asserts check.
        ReachShop(3);
        ItemInfo card = Start.Find("SelectionSlot0/ItemCard(Clone)").GetComponent<ItemInfo>();
        int price = card.priceSlot.GetComponent<PriceSlot>().price;
        int gold = Board.goldAmount;
        Assert.True(gold >= price);

        for (int i = 0; i < price; i++)
        {
            // One coin is dragged per unit of price, so a price of 2 takes two drags. The same
            // path is reused each time, relying on it finding a coin still in the bag.
            Do("drag GoldBag/Coin(Clone) SelectionSlot0/ItemCard(Clone)/PriceSlot", "wait 1");
        }
        Do("wait 3");

        Assert.Equal(gold - price, Board.goldAmount);
        Assert.True(card.priceSlot.GetComponent<PriceSlot>().isConditionMet);
        Assert.Single(Board.itemsInInventory);
        Assert.Equal(card.itemName, Board.itemsInInventory[0].GetComponent<ItemInfo>().itemName);
        Assert.Contains("ItemName \"" + card.itemName + "\"", Do("show InventoryContent"));
    }

    [Fact]
    public void PayingTheRerollPriceDealsANewOffer()
    {
        ReachShop();
        // Snapshots the offered card objects so that replacement can be checked slot by slot.
        List<GameObject> offer = Board.GetComponent<RunInfoParser>().selectionSlots.Select(s => s.GetChild(0).gameObject).ToList();
        int gold = Board.goldAmount;
        // The reroll price starts at 1 and is expected to rise to 2 after one reroll.
        Assert.Contains("RerollPrice <Price1>", Do("show RerollItems(Clone)"));

        Do("drag GoldBag/Coin(Clone) RerollPrice", "wait 6");

        Assert.Equal(gold - 1, Board.goldAmount);
        Assert.Equal(1, Board.rerollCount);
        // Each slot must now hold a new object, not any card from the old offer.
        Assert.All(Board.GetComponent<RunInfoParser>().selectionSlots, slot => Assert.DoesNotContain(slot.GetChild(0).gameObject, offer));
        Assert.All(Board.GetComponent<RunInfoParser>().selectionSlots, slot => Assert.StartsWith("ItemCard", slot.GetChild(0).name));
        Assert.Contains("RerollPrice <Price2>", Do("show RerollItems(Clone)"));
        Assert.Equal(GameState.SelectingCards, GameManager.Instance.state);
    }

    [Fact]
    public void PickingACompanionSeatsItBesideTheHeroAndAddsARoll()
    {
        Enter();
        // Stage 7 is expected to offer companion cards in every selection slot.
        PlayTo(7);
        Assert.All(Board.GetComponent<RunInfoParser>().selectionSlots, slot => Assert.StartsWith("CompanionCard", slot.GetChild(0).name));
        CompanionCardInfo card = Start.Find("SelectionSlot0/CompanionCard(Clone)").GetComponent<CompanionCardInfo>();

        Do("click SelectionSlot0/CompanionCard(Clone)", "wait 4");

        Assert.Same(card.transform.parent, Board.companionCardSlot);
        Assert.Equal(8, Board.GetComponent<RunInfoParser>().currentStage);
        // Seating the companion raises rollAmount from 5 to 6, and the button label follows.
        Assert.Equal(6, Board.rollAmount);
        Assert.Contains("Roll (6)", Do("show RollButton"));
        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
        Assert.All(Board.GetComponent<RunInfoParser>().selectionSlots, slot => Assert.Equal(0, slot.childCount));
    }

    [Fact]
    public void KeepingTheCurrentUpgradeSkipsTheOfferAndAddsARoll()
    {
        Enter();
        // Stage 9 is expected to show a KeepButton next to the upgrade offer.
        PlayTo(9);
        GameObject kept = Board.upgradeCardSlot.GetChild(0).gameObject;
        int rolls = Board.rollAmount;
        Assert.Contains("KeepButton [button]", Do("show KeepButton"));

        Do("click KeepButton", "wait 5");

        Assert.Equal(10, Board.GetComponent<RunInfoParser>().currentStage);
        Assert.Same(kept, Board.upgradeCardSlot.GetChild(0).gameObject);
        // Keeping the current upgrade adds one roll, with the same card left in upgradeCardSlot.
        Assert.Equal(rolls + 1, Board.rollAmount);
        Assert.All(Board.GetComponent<RunInfoParser>().selectionSlots, slot => Assert.Equal(0, slot.childCount));
        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
        Assert.Null(Start.Find("KeepButton"));
    }

    [Fact]
    public void SpaceRollsTheDiceAndThenEndsTheTurn()
    {
        Enter();

        // Space rolls while the roll button is shown.
        Do("key Space", "wait 2");

        Assert.Equal(5, TrayDice().Count);
        Assert.Null(Start.Find("RollButton"));
        // A second Space, once the dice are out, ends the turn.
        List<GameState> states = Record(() => Do("key Space", "wait 4"));
        Assert.Equal(new[] { GameState.EnemyTurn, GameState.PlayerTurn }, states);
        Assert.Empty(TrayDice());
        Assert.NotNull(Start.Find("RollButton"));
    }

    [Fact]
    public void DiceThatBreakASlotsRuleGoBackToTheirTraySlot()
    {
        Enter();
        Do("click RollButton", "wait 2");
        // Picks a normal die, whose name starts with "Dice", because special dice carry other
        // names.
        GameObject die = TrayDice().First(d => d.name.StartsWith("Dice"));
        Transform home = die.transform.parent;
        int face = Face(die);
        HeroCardInfo hero = Board.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>();
        int hp = hero.hp;
        int damage = Monsters()[0].damage;
        // face % 6 + 1 names a different Exact slot: 3 gives Exact4 and 6 wraps to Exact1. The
        // hero HP slot and the first monster's damage slot are also targets.
        List<string> targets = new List<string> { "D6Set/Exact" + (face % 6 + 1), "HeroCardSlot/HeroCard(Clone)/Front/PlayerHP", "MonsterCardSlot0/MonsterCard(Clone)/Front/DamageSlot" };
        // Adds every unmet monster slot that Accepts rejects for this face.
        targets.AddRange(MonsterSlots().Where(s => !Accepts(s.name, face)).Select(Path));

        foreach (string target in targets)
        {
            Do("drag " + Path(die) + " " + target, "wait 1");

            Assert.Same(home, die.transform.parent);
            // A rejected die returns to its own tray slot and to that slot's position.
            Assert.Equal(home.position, die.transform.position);
            Assert.False(Start.Find(target).GetComponent<DiceSlot>().isConditionMet);
        }
        Assert.Equal(5, TrayDice().Count);
        // Drops on the hero or on a damage slot change neither the hero's HP nor the monster's
        // damage.
        Assert.Equal(hp, hero.hp);
        Assert.Equal(damage, Monsters()[0].damage);
        // Undo stays off because no rejected drop counts as a move.
        Assert.Contains("UndoButton [button, off]", Do("show UndoButton"));
    }

    [Fact]
    public void TotalSlotCountsDownByEachDieAndUndoRestoresTheExactRemainder()
    {
        Enter();
        // Clears stages until a monster with a Total slot is on the board.
        while (!MonsterSlots().Any(s => s.name.StartsWith("Total")))
        {
            ClearStage();
        }
        Do("click RollButton", "wait 2");
        GameObject slot = MonsterSlots().First(s => s.name.StartsWith("Total"));
        // Substring(5) strips "Total", leaving the amount the slot needs.
        int total = int.Parse(slot.name.Substring(5));
        int sum = 0;
        int last = 0;
        // Drops the first tray die, one at a time, until the slot is met or the tray is empty.
        while (!slot.GetComponent<DiceSlot>().isConditionMet && TrayDice().Any())
        {
            GameObject die = TrayDice()[0];
            last = Face(die);
            sum += last;
            Do("drag " + Path(die) + " " + Path(slot), "wait 1");
            // After each drop the name shows max(0, total - sum). For Total10 fed 4, 5 and 3, the
            // names read Total6, Total1, then Total0.
            Assert.Equal("Total" + Math.Max(0, total - sum), slot.name);
        }
        // The assert requires this roll's dice to add up to at least the total.
        Assert.True(slot.GetComponent<DiceSlot>().isConditionMet);
        Assert.Contains("<ConditionMet>", Do("show " + Path(slot)));

        Do("click UndoButton", "wait 1");

        // Undo restores the remainder as it stood before the last die: 10 - 12 + 3 gives Total1.
        Assert.Equal("Total" + (total - sum + last), slot.name);
        Assert.False(slot.GetComponent<DiceSlot>().isConditionMet);
        Assert.Contains("<Total" + (total - sum + last) + ">", Do("show " + Path(slot)));
    }

    [Fact]
    public void UndoingTheDropThatFoldedAMonsterUnfoldsItAndTakesBackItsSilver()
    {
        Enter();
        MonsterCardInfo first = Monsters()[0];
        // Feeds the first monster for at most four turns, ending each turn that does not fold it.
        for (int turn = 0; turn < 4 && !first.isFolded; turn++)
        {
            Do("click RollButton", "wait 2");
            Feed(first.transform.GetChild(2));
            Do("wait 1");
            if (!first.isFolded)
            {
                Do("click EndTurnButton", "wait 4");
            }
        }
        Assert.True(first.isFolded);
        // The fold drops silver coins onto the board.
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("SilverCoin"));

        Do("click UndoButton", "wait 1");

        Assert.False(first.isFolded);
        // After undo, at least one of the monster's dice slots is unmet again.
        Assert.Contains(first.transform.GetChild(2).Cast<Transform>(), t => !t.GetComponent<DiceSlot>().isConditionMet);
        // Undo removes the uncollected coins, and silver stays at 0.
        Assert.Empty(GameObject.FindGameObjectsWithTag("SilverCoin"));
        Assert.Equal(0, Board.silverAmount);
    }

    [Fact]
    public void FillingThePickedUpgradeCardFoldsItAndAppliesItsBonus()
    {
        Enter();
        PlayTo(3);
        // Chooses the first offer with no open Double or Triple slot, so Feed only has to meet
        // slots that Accepts judges by a single face.
        Transform pick = Board.GetComponent<RunInfoParser>().selectionSlots.First(s => !Open(s).Any(slot => slot.name == "Double" || slot.name == "Triple"));
        UpgradeCardInfo card = pick.GetChild(0).GetComponent<UpgradeCardInfo>();
        // pick.name is the selection slot's name, for example SelectionSlot0, which forms the
        // click path.
        Do("click " + pick.name + "/UpgradeCard(Clone)", "wait 3");
        for (int turn = 0; turn < 4 && !card.isFolded; turn++)
        {
            Do("click RollButton", "wait 2");
            // Like a monster card, the upgrade card keeps its dice slots as child 2.
            Feed(card.transform.GetChild(2));
            Do("wait 1");
            if (!card.isFolded)
            {
                Do("click EndTurnButton", "wait 4");
            }
        }

        Assert.True(card.isFolded);
        // Once folded, the card's special value is recorded in lastCompletedUpgradeCard.
        Assert.Equal(card.special, Board.lastCompletedUpgradeCard);
    }

    [Fact]
    public void ClickingAnItemCardBuysItWithTheGoldCoinsOnTheBoard()
    {
        ReachShop(3);
        ItemInfo card = Start.Find("SelectionSlot1/ItemCard(Clone)").GetComponent<ItemInfo>();
        int price = card.priceSlot.GetComponent<PriceSlot>().price;
        int gold = Board.goldAmount;

        // Clicking the card pays its price from the gold coins on the board.
        Do("click SelectionSlot1/ItemCard(Clone)", "wait 3");

        Assert.Equal(gold - price, Board.goldAmount);
        // The Coin-tagged objects not marked used must match the gold that remains.
        Assert.Equal(gold - price, GameObject.FindGameObjectsWithTag("Coin").Count(c => !c.GetComponent<Coin>().isCoinUsed));
        Assert.Single(Board.itemsInInventory);
        Assert.Contains("You have purchased the " + card.itemName + ".", Do("show DungeonLogContent"));
    }

    [Fact]
    public void AnItemDearerThanTheGoldStaysUnboughtWhileTheRerollPriceCanBePaidByClick()
    {
        ReachShop();
        int gold = Board.goldAmount;
        // Without extra gold, at least one offer is expected to cost more than the player holds;
        // First throws otherwise.
        Transform dear = Board.GetComponent<RunInfoParser>().selectionSlots.First(s => s.GetChild(0).GetComponent<ItemInfo>().priceSlot.GetComponent<PriceSlot>().price > gold);

        Do("click " + dear.name + "/ItemCard(Clone)", "wait 3");

        Assert.Equal(gold, Board.goldAmount);
        Assert.Empty(Board.itemsInInventory);
        Assert.False(dear.GetChild(0).GetComponent<ItemInfo>().priceSlot.GetComponent<PriceSlot>().isConditionMet);
        // Clicking the reroll price pays its 1 gold without a drag.
        Do("click RerollPrice", "wait 6");
        Assert.Equal(gold - 1, Board.goldAmount);
        Assert.Equal(1, Board.rerollCount);
        Assert.Contains("RerollPrice <Price2>", Do("show RerollItems(Clone)"));
    }

    [Fact]
    public void SilverCollectedAtStageClearTurnsIntoGoldAtTheConversionRate()
    {
        Enter();
        // Ten silver make one gold.
        Assert.Equal(10, Board.silverConversionRate);

        PlayTo(2);
        // At stage 2 the bag holds 4 silver and no gold; by stage 3 that silver and the next
        // clear's silver are expected to become exactly one gold, leaving no silver.
        Assert.Equal(4, Board.silverAmount);
        Assert.Equal(0, Board.goldAmount);
        PlayTo(3);

        Assert.Equal(0, Board.silverAmount);
        Assert.Equal(1, Board.goldAmount);
        Assert.Contains("SilverAmount \"0\"", Do("show SilverAmount"));
        Assert.Contains("GoldAmount \"1\"", Do("show GoldAmount"));
    }

    [Fact]
    public void SpecialDieDroppedOnASlotOfItsSuitFillsIt()
    {
        // Boots without Enter so that the test run can be chosen before entering.
        Boot();
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        // Alt+T picks the test run 4007, whose first stage deals the Suit Keeper (Red and Black slots).
        Do("key LeftAlt T");
        EnterWithJack();
        // Single throws unless exactly one monster is dealt.
        MonsterCardInfo keeper = Monsters().Single();
        Assert.Equal(2029, keeper.cardId);
        // A lambda, so the search runs again after each turn: it finds the first special tray die
        // that is not a Joker.
        Func<GameObject> suited = () => Board.diceSlots.SelectMany(s => s.Cast<Transform>()).Select(t => t.gameObject).FirstOrDefault(d => d.GetComponent<SpecialDice>() != null && !d.name.StartsWith("Joker"));
        Do("click RollButton", "wait 2");
        // Up to five more turns are played, each ending the turn and rolling again, until a suited
        // die shows up.
        for (int turn = 1; turn < 6 && suited() == null; turn++)
        {
            Do("click EndTurnButton", "wait 4", "click RollButton", "wait 2");
        }
        GameObject die = suited();
        Transform home = die.transform.parent;
        // Hearts and Diamonds count as red, which the keeper's slot 0 takes; every other suit goes
        // to slot 1.
        bool red = die.name.StartsWith("Heart") || die.name.StartsWith("Diamond");
        DiceSlot match = keeper.transform.GetChild(2).GetChild(red ? 0 : 1).GetComponent<DiceSlot>();
        DiceSlot other = keeper.transform.GetChild(2).GetChild(red ? 1 : 0).GetComponent<DiceSlot>();

        // On a slot of the other colour nothing happens: the die stays in its tray slot, unused and draggable.
        Do("drag " + Path(die) + " " + Path(other.gameObject), "wait 1");
        Assert.False(other.isConditionMet);
        Assert.Same(home, die.transform.parent);
        Assert.False(die.GetComponent<SpecialDice>().isDiceUsed);
        Assert.True(die.GetComponent<Draggable>().enabled);

        Do("drag " + Path(die) + " " + Path(match.gameObject), "wait 2");

        Assert.True(match.isConditionMet);
        Assert.Contains("<ConditionMet>", Do("show " + Path(match.gameObject)));
        Assert.Contains("You have completed the " + match.name + " slot", Do("show DungeonLogContent"));
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the die was consumed.
        Assert.True(die == null);
        Assert.False(other.isConditionMet);
        Assert.False(keeper.isFolded);
    }

    [Fact]
    public void SpecialDiceLeftAtEndTurnWaitInTheHolderAndTheNextTurnStarts()
    {
        Boot();
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        Do("key LeftAlt T");
        EnterWithJack();
        // Every die rolls special, as one in ten does while the Suit Keeper's suit slots are out.
        Board.specialDiceProbabilityList = new List<int> { 1 };
        Do("click RollButton", "wait 2");

        Do("click EndTurnButton", "wait 4");

        // Collects the first child of each holder slot that holds one.
        List<GameObject> held = Board.diceHolder.transform.Cast<Transform>().Where(s => s.childCount > 0).Select(s => s.GetChild(0).gameObject).ToList();
        Assert.Equal(3, held.Count);
        // Special dice moved to the holder are marked as used.
        Assert.All(held, die => Assert.True(die.GetComponent<SpecialDice>().isDiceUsed));
        Assert.Equal(GameState.PlayerTurn, GameManager.Instance.state);
        Do("click RollButton", "wait 2");
        // The next roll fills all five tray slots, so the holder's dice do not hold any of them
        // back.
        Assert.Equal(5, Board.diceSlots.Count(slot => slot.childCount > 0));
    }

    [Fact]
    public void SpaceEndsTheTurnWhileTheHolderTutorialFramesAnEmptyHolderSlot()
    {
        Boot();
        EnterWithJack();
        // Tutorials stay on in this test, so each "click OK" closes the popup that opens.
        Do("click OK", "wait 0.5", "click RollButton", "wait 2", "click OK", "wait 0.5");
        // Dice used on the D6 Set leave holder slots empty at End Turn.
        foreach (GameObject die in TrayDice())
        {
            // Each die goes onto the Exact slot matching its face, so it is used and never reaches
            // the holder.
            Do("drag " + Path(die) + " D6Set/Exact" + Face(die), "wait 0.5", "click OK", "wait 0.5");
        }
        Do("wait 1", "click EndTurnButton", "wait 4", "click OK", "wait 0.5", "key Space", "wait 2");
        // At least one holder slot holds a TutorialDiceSlotFrame child, the frame the tutorial
        // shows.
        Assert.Contains(Board.diceHolder.transform.Cast<Transform>(), slot => slot.childCount > 0 && slot.GetChild(0).CompareTag("TutorialDiceSlotFrame"));

        // Space must still end the turn while the frame is shown.
        List<GameState> states = Record(() => Do("key Space", "wait 4"));

        Assert.Equal(new[] { GameState.EnemyTurn, GameState.PlayerTurn }, states);
    }

    // ---- helpers ----

    /// <summary>
    /// Boots with the tutorials turned off (as the settings toggle leaves them) and enters with
    /// Jack: the tutorial frames would otherwise sit in the slots until each tutorial is closed.
    /// </summary>
    void Enter()
    {
        Boot();
        // The toggle is written after Boot and before EnterWithJack, which enters with it already
        // set.
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", 0);
        EnterWithJack();
    }

    /// <summary>
    /// Plays six turns of the first stage: the weakest monster (returned) is left standing, folding
    /// the others keeps the hero alive. The turn meter shows from the fifth roll; the next roll summons the Dungeon Master.
    /// </summary>
    MonsterCardInfo PlaySixTurnsKeepingTheWeakestMonster()
    {
        // OrderBy is stable, so when damages tie, the first of those monsters on the board is
        // kept.
        MonsterCardInfo kept = Monsters().OrderBy(m => m.damage).First();
        for (int roll = 1; roll < 7; roll++)
        {
            Do("click RollButton", "wait 2");
            foreach (MonsterCardInfo monster in Monsters().Where(m => m != kept && !m.isFolded))
            {
                Feed(monster.transform.GetChild(2));
            }
            // The turn meter must be hidden on rolls 1 to 4 and shown from roll 5 on.
            Assert.Equal(roll >= 5, Start.Find("TurnMeter") != null);
            // The wait lets the last drops settle before End Turn.
            Do("wait 1", "click EndTurnButton", "wait 4");
        }
        return kept;
    }

    /// <summary>Rolls, folds every monster with the Shift+P cheat and ends the turn: the next stage is dealt.</summary>
    void ClearStage()
    {
        // The six-second wait covers the fold, the stage clear and the dealing of the next stage.
        Do("click RollButton", "wait 2", "key LeftShift P", "wait 3", "click EndTurnButton", "wait 6");
    }

    /// <summary>
    /// Plays on, the way a player would, until the given stage is dealt: monster stages are cleared
    /// with the cheat, the first upgrade or companion is picked, shops are passed.
    /// </summary>
    void PlayTo(int stage)
    {
        RunInfoParser parser = Board.GetComponent<RunInfoParser>();
        while (parser.currentStage < stage)
        {
            // Reads the first offer's name, or "" if the slot is empty, to tell shops from card
            // picks.
            string offer = parser.selectionSlots[0].childCount > 0 ? parser.selectionSlots[0].GetChild(0).name : "";
            // A monster stage is being played: clear it.
            if (GameManager.Instance.state == GameState.PlayerTurn)
            {
                ClearStage();
            }
            else if (offer.StartsWith("ItemCard"))
            {
                // Item cards mean a shop, which is passed without buying.
                Do("click PassButton", "wait 5");
            }
            else
            {
                // Any other offer is taken by clicking the card in the first selection slot.
                Do("click SelectionSlot0/" + offer, "wait 4");
            }
        }
        // Lets the newly dealt stage settle before the caller inspects it.
        Do("wait 2");
    }

    /// <summary>Plays to the first shop (stage 5), with extra gold, as earlier coins would have brought, added just before.</summary>
    void ReachShop(int extraGold = 0)
    {
        Enter();
        PlayTo(4);
        // ChangeGoldAmount takes the new total, so the current gold is added to extraGold.
        Board.ChangeGoldAmount(Board.goldAmount + extraGold);
        PlayTo(5);
    }

    /// <summary>Drops matching dice (tray, then holder) on the open slots under parent until none matches.</summary>
    void Feed(Transform parent)
    {
        // Repeats full passes; after any drop the pass restarts, because slots and dice have
        // changed. It stops after a pass that drops nothing.
        for (bool dropped = true; dropped;)
        {
            dropped = false;
            // ToList snapshots the slots before drags change the hierarchy.
            foreach (GameObject slot in Open(parent).ToList())
            {
                // Only normal dice are tried, tray first and then holder, since Face and Accepts
                // read a normal die's name.
                GameObject die = TrayDice().Concat(HeldDice()).FirstOrDefault(d => d.name.StartsWith("Dice") && Accepts(slot.name, Face(d)));
                if (die != null)
                {
                    Do("drag " + Path(die) + " " + Path(slot), "wait 0.5");
                    dropped = true;
                    break;
                }
            }
        }
    }

    /// <summary>The unmet slots under parent (nested Double/Triple groups too) that take dice.</summary>
    static IEnumerable<GameObject> Open(Transform parent)
    {
        // Walks depth first: each qualifying slot is yielded before its descendants, so a Double
        // group and the slots inside it are both returned.
        foreach (Transform t in parent)
        {
            DiceSlot slot = t.GetComponent<DiceSlot>();
            // A slot must be active, unmet and have its BoxCollider2D enabled.
            if (slot != null && t.gameObject.activeSelf && !slot.isConditionMet && t.GetComponent<BoxCollider2D>().enabled)
            {
                yield return t.gameObject;
            }
            foreach (GameObject inner in Open(t))
            {
                yield return inner;
            }
        }
    }

    static bool Met(Transform parent)
    {
        // A parent with no children counts as met, because All is true on an empty sequence.
        return parent.Cast<Transform>().All(t => t.GetComponent<DiceSlot>().isConditionMet);
    }

    /// <summary>The dice lying in the holder's slots.</summary>
    static List<GameObject> HeldDice()
    {
        return Board.diceHolder.transform.Cast<Transform>().SelectMany(s => s.Cast<Transform>()).Where(t => t.GetComponent<Dice>() != null).Select(t => t.gameObject).ToList();
    }

    /// <summary>The dice lying in the roll tray.</summary>
    static List<GameObject> TrayDice()
    {
        return Board.diceSlots.SelectMany(s => s.Cast<Transform>()).Where(t => t.GetComponent<Dice>() != null).Select(t => t.gameObject).ToList();
    }

    /// <summary>The face a die shows: the digit its name carries (e.g. "Dice4(Clone)").</summary>
    static int Face(GameObject die)
    {
        // Takes the character just before '(' and subtracts '0': in "Dice4(Clone)", '(' is at
        // index 5, the character at index 4 is '4', and 52 - 48 gives 4.
        return die.name[die.name.IndexOf('(') - 1] - '0';
    }

    /// <summary>The monster cards in their slots.</summary>
    static List<MonsterCardInfo> Monsters()
    {
        // Empty monster slots are skipped; each card is the first child of its slot.
        return Board.GetComponent<RunInfoParser>().monsterCardSlots.Where(s => s.childCount > 0).Select(s => s.GetChild(0).GetComponent<MonsterCardInfo>()).ToList();
    }

    /// <summary>The unmet dice slots of the monster cards (child 2 "DiceSlots" of each card).</summary>
    static IEnumerable<GameObject> MonsterSlots()
    {
        // Unlike Open, this looks only at the direct children of DiceSlots, leaving out inactive
        // and met ones.
        return Monsters().SelectMany(m => m.transform.GetChild(2).Cast<Transform>()).Select(t => t.gameObject).Where(s => s.activeSelf && !s.GetComponent<DiceSlot>().isConditionMet);
    }

    /// <summary>Whether a normal die with this face meets the rule the slot's name gives.</summary>
    static bool Accepts(string slot, int face)
    {
        // Total, Any, Double and Triple take any face here. "Lower3" takes 1 to 3 and "Higher4"
        // takes 4 to 6; the prefixes are 5 and 6 characters long.
        return slot.StartsWith("Total") || slot == "Any" || slot == "Double" || slot == "Triple" || slot == "Exact" + face || (slot == "Odd" && face % 2 == 1) || (slot == "Even" && face % 2 == 0)
            || (slot.StartsWith("Lower") && face <= int.Parse(slot.Substring(5))) || (slot.StartsWith("Higher") && face >= int.Parse(slot.Substring(6)));
    }

    /// <summary>The shortest command path (the object's name after those of its nearest ancestors) that finds the object.</summary>
    static string Path(GameObject go)
    {
        string path = go.name;
        // Prepends ancestor names one at a time until Start.Find returns this very object, so a
        // repeated name like Exact3 becomes D6Set/Exact3.
        for (Transform t = go.transform.parent; Start.Find(path) != go; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    /// <summary>The game states entered while the action runs.</summary>
    static List<GameState> Record(Action action)
    {
        List<GameState> states = new List<GameState>();
        // The delegate is kept in a variable so that the same instance is removed afterwards.
        Action<GameState> add = states.Add;
        GameManager.OnGameStateChanged += add;
        try
        {
            action();
        }
        finally
        {
            // Runs in finally, so the handler is removed even when the action throws.
            GameManager.OnGameStateChanged -= add;
        }
        return states;
    }
}
