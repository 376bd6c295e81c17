/*
 * Builds every template and data list that the two scenes hand out: the sheet-backed lists, the
 * card, die, coin, trinket and panel templates, and the board's asset table. Templates come from
 * Prefab, which records each one in prefabs. Their children come from Make with the template as
 * parent, so child order is creation order, and the child indices in the summaries follow from the
 * order of the Make and Text calls. The static fields and boardAssets are read later when a scene
 * is built, so MakeAssets has to run before then. Once every template exists, Defaults runs over
 * all their components.
 */
using System.Collections.Generic;
using System.Linq;
using Coffee.UIEffects;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The assets: the list assets filled by their own Sync from the shipped tabs, blank sprites with
/// the names the code compares, and the prefabs with the child layouts their scripts index into.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The sheet-backed lists. Sheet fills them in MakeAssets, and the same objects are later
    /// handed to the parser, codex, hero selection, trinket and tutorial components of the board
    /// scene.
    /// </summary>
    static RunList runList;
    static HeroList heroList;
    static MonsterCardList monsterList;
    static UpgradeCardList upgradeList;
    static BossCardList bossList;
    static CompanionList companionList;
    static ItemList itemList;
    static TrinketList trinketList;
    static TutorialList tutorialList;
    /// <summary>
    /// Templates shared by reference with the scene builders. Each one is created through Prefab,
    /// so it is also in prefabs and gets the Defaults pass at the end of MakeAssets.
    /// </summary>
    static GameObject heroCardPrefab, monsterCardPrefab, bossCardPrefab, upgradeCardPrefab, companionCardPrefab, itemCardPrefab;
    static GameObject endgameItemPrefab, endgameTrinketPrefab, endgameHeroPrefab;
    static GameObject trinketPrefab, trinketLockedPrefab, trinketRemovePrefab, trinketCodexPrefab, lockedPrefab, tutorialPrefab, bonusCoinPrefab;
    /// <summary>
    /// Exact1 to Exact6. They serve both as the board asset exactDiceSprites and as the images of
    /// the D6Set slots, where slot Exact i shows exactSprites[i - 1].
    /// </summary>
    static List<Sprite> exactSprites;
    /// <summary>
    /// The six bare Slash0 to Slash5 templates. The SlashManager receives a new list that holds
    /// these same objects.
    /// </summary>
    static List<GameObject> slashVfx;
    /// <summary>
    /// Every template made through Prefab since the last clear. MakeAssets runs Defaults over all
    /// of their components and their children's components.
    /// </summary>
    static readonly List<GameObject> prefabs = new List<GameObject>();
    /// <summary>
    /// Keyed by BoardManager field name. BuildBoardObject writes each entry into the field of that
    /// name with Set, so every key must name a field of BoardManager.
    /// </summary>
    static readonly Dictionary<string, object> boardAssets = new Dictionary<string, object>();
    /// <summary>
    /// Shared by every DiceSlot and by the shop price slot. Slot and ItemCard copy it as they
    /// build, so it has to exist before the first card is made.
    /// </summary>
    static Sprite conditionMetSprite;

    /// <summary>The names the code looks up in BoardManager.skillVFXList.</summary>
    const string SkillVfx = "Advisor Archeologist Artist Bard Beggar BloodMage Cook Craftsman Enchanter Executioner Fisherman Gambler Gladiator Guard Healer Jack Joker King Knight Missionary Monk Paladin Peasant Princess Queen Rogue Savant Scribe Sculptor Seducer Seer Shopkeeper Sorceress Spy Thief Trader Treasurer Wanderer Warrior Wizard";

    static void MakeAssets()
    {
        // Clearing first means a repeated call does not keep the templates or board entries of the
        // previous call.
        prefabs.Clear();
        boardAssets.Clear();
        runList = Sheet<RunList>("runs");
        heroList = Sheet<HeroList>("heroes");
        monsterList = Sheet<MonsterCardList>("monsters");
        upgradeList = Sheet<UpgradeCardList>("upgradecards");
        bossList = Sheet<BossCardList>("bosses");
        companionList = Sheet<CompanionList>("companions");
        itemList = Sheet<ItemList>("items");
        trinketList = Sheet<TrinketList>("trinkets");
        tutorialList = Sheet<TutorialList>("tutorials");
        // These two come before any card, because Slot and ItemCard copy conditionMetSprite into
        // each slot at build time. If they were made later, those slots would hold null.
        exactSprites = Sprites("Exact", 1, 6);
        conditionMetSprite = new Sprite("ConditionMet");

        heroCardPrefab = HeroCard();
        monsterCardPrefab = EnemyCard("MonsterCard", typeof(MonsterCardInfo));
        bossCardPrefab = EnemyCard("BossCard", typeof(BossCardInfo));
        companionCardPrefab = CompanionCard();
        upgradeCardPrefab = UpgradeCard();
        itemCardPrefab = ItemCard();
        // trinketPrefab and trinketLockedPrefab have to exist before BoardAssets runs, because it
        // stores both in boardAssets.
        trinketPrefab = Trinket("Trinket");
        trinketCodexPrefab = Trinket("TrinketCodex");
        trinketLockedPrefab = Prefab("TrinketLocked", typeof(Image), typeof(ReactToPointer), typeof(CanvasGroup)).At(0, 0, 80, 80);
        trinketRemovePrefab = Prefab("TrinketRemove", typeof(Image), typeof(Button)).At(0, 0, 80, 80);
        lockedPrefab = Prefab("Locked", typeof(Image), typeof(ReactToPointer)).At(0, 0, 200, 280);
        // Sits at the same position as the BonusCoin object that BuildBoardObject puts on the
        // board. That object's Coin child starts hidden, while this template's Coin child is
        // shown.
        bonusCoinPrefab = Prefab("BonusCoin", typeof(CanvasGroup)).At(400, 480, 60, 60);
        Make("Coin", bonusCoinPrefab.transform, typeof(Image));
        tutorialPrefab = Prefab("Tutorial", typeof(CanvasGroup), typeof(FadeAndDestroy)).At(0, 100, 600, 300);
        // Starts fully transparent through its CanvasGroup. FadeAndDestroy is on the same object.
        tutorialPrefab.Get<CanvasGroup>().alpha = 0;
        // A full-screen panel over the board (the pop-up sits 100 above the centre).
        Make("Background", tutorialPrefab.transform, typeof(Image)).At(0, -100, 1920, 1080);
        // Child order is Background 0, Box 1 (holding Title and Message), then CloseButton 2.
        Transform box = Make("Box", tutorialPrefab.transform).transform;
        Text("Title", box, "Tutorial");
        Text("Message", box, "");
        // Button is given no target, so the click is wired here instead, to the FadeAndDestroy on
        // the same template.
        Wire(Button("CloseButton", tutorialPrefab.transform, null, null, 0, -120, "OK"), tutorialPrefab.Get<FadeAndDestroy>(), "FadeAndDestroyObject");
        // Only the item entry gets UIShiny. Entry adds the extra types ahead of Image and
        // ReactToPointer, so this icon gets UIShiny, Image and ReactToPointer in that order.
        endgameItemPrefab = Entry("EndgameItem", typeof(UIShiny));
        endgameTrinketPrefab = Entry("EndgameTrinket");
        endgameHeroPrefab = Entry("EndgameHero");
        // ToList forces the lazy Select, so all six Slash templates are created at this point, in
        // index order.
        slashVfx = Enumerable.Range(0, 6).Select(i => Prefab("Slash" + i)).ToList();
        BoardAssets();
        // Runs last, once every template and child exists. Values set above are kept, and only
        // fields still null become empty strings, lists, arrays or plain instances.
        foreach (Component c in prefabs.SelectMany(Tree))
        {
            Defaults(c, 0);
        }
    }

    /// <summary>A list asset pointed at its tab (sheet "tabs", gId = name) and filled by its own Sync.</summary>
    static T Sheet<T>(string gId) where T : ScriptableObject, new()
    {
        T list = new T();
        // Set writes by name, so private serialized fields work too. Every list points at the
        // sheet "tabs" and differs only in gId.
        Set(list, "sheetId", "tabs");
        Set(list, "gId", gId);
        // Sync is looked up by name on the runtime type and called with no arguments. A type
        // without a public Sync makes GetMethod return null, and the call then throws. Sync runs
        // before Defaults, so any rows it adds get defaulted as well.
        list.GetType().GetMethod("Sync").Invoke(list, null);
        Defaults(list, 0);
        return list;
    }

    /// <summary>An endgame list entry: child 0 the icon with its tooltip, child 0/0 the amount.</summary>
    static GameObject Entry(string name, params System.Type[] extra)
    {
        GameObject entry = Prefab(name).At(0, 0, 80, 80);
        // The icon is child 0 and Amount is the icon's child 0. The extra component types go on
        // the icon, ahead of Image and ReactToPointer.
        Text("Amount", Make("Icon", entry.transform, extra.Concat(new[] { typeof(Image), typeof(ReactToPointer) }).ToArray()).transform, "");
        return entry;
    }

    static List<Sprite> Sprites(string prefix, int from, int to)
    {
        // Both bounds are inclusive. Sprites("Total", 0, 60) yields 61 sprites, Total0 to Total60,
        // and Sprites("Exact", 1, 6) yields Exact1 to Exact6. With to one below from, the list is
        // empty.
        return Enumerable.Range(from, to - from + 1).Select(i => new Sprite(prefix + i)).ToList();
    }

    /// <summary>
    /// The board's prefabs, dice, sprite lists and effect objects. The codex details view holds the
    /// card image at child 1, the item image at 2, the texts at 3/0-2 and the trinket image at 5.
    /// </summary>
    static void BoardAssets()
    {
        // Each key is a BoardManager field name. BuildBoardObject assigns the value later, copying
        // lists at that point.
        A("trinketPrefab", trinketPrefab);
        A("trinketLockedPrefab", trinketLockedPrefab);
        A("logMessagePrefab", Prefab("LogMessage", typeof(TMP_Text)));
        A("coinPrefab", Coin("Coin", "Coin", typeof(Coin), typeof(UIDissolve)));
        A("silverCoinPrefab", Coin("SilverCoin", "SilverCoin", typeof(SilverCoin)));
        A("goldCoinLootPrefab", Coin("GoldCoinLoot", "CoinLoot", typeof(CoinLoot)));
        A("passiveItemPrefab", InventoryItem("PassiveItem"));
        A("itemPrefab", InventoryItem("Item"));
        A("randomlyAcquiredItemPrefab", Prefab("RandomlyAcquiredItem", typeof(AutoDestroyRandomlyAcquiredItem), typeof(CanvasGroup), typeof(Image)).At(0, 0, 80, 80));
        GameObject lastAcquired = Prefab("LastAcquiredItem", typeof(CanvasGroup)).At(0, 0, 80, 80);
        Make("InventoryImage", lastAcquired.transform, typeof(Image), typeof(ReactToPointer));
        A("lastAcquiredItemPrefab", lastAcquired);
        GameObject reroll = Prefab("RerollItems", typeof(CanvasGroup));
        // Built like ItemCard's price slot, except that PriceSlot's parentCard and
        // conditionMetSprite stay unset.
        GameObject rerollPrice = Make("RerollPrice", reroll.transform, typeof(PriceSlot), typeof(Image), typeof(BoxCollider2D), typeof(CanvasGroup)).At(0, -300, 90, 90);
        rerollPrice.Get<BoxCollider2D>().isTrigger = true;
        Text("Label", rerollPrice.transform, "");
        A("rerollItemsPrefab", reroll);
        GameObject details = Prefab("CodexDetails", typeof(Image));
        // The close button sits under child 0, Background. Button got no target, so it is wired to
        // a CloseCodexDetails added to the button object itself.
        Button close = Button("CloseButton", Make("Background", details.transform, typeof(Image)).transform, null, null, 500, 300, "X");
        Wire(close, close.gameObject.Add<CloseCodexDetails>(), "CloseCodexDetailsOnClick");
        // CardImage, ItemImage and TrinketImage start hidden, while Frame (child 4) stays shown.
        Make("CardImage", details.transform, typeof(Image)).Off();
        Make("ItemImage", details.transform, typeof(Image)).Off();
        Transform texts = Make("Texts", details.transform).transform;
        // Texts holds its children in order: Name 0, Lore 1, Special 2.
        foreach (string name in new[] { "Name", "Lore", "Special" })
        {
            Text(name, texts, "");
        }
        Make("Frame", details.transform, typeof(Image));
        Make("TrinketImage", details.transform, typeof(Image)).Off();
        A("codexDetailsPrefab", details);
        foreach (string fx in new[] { "healFXPrefab", "dismantleFXPrefab", "shieldUpFXPrefab", "damageUpFXPrefab", "silencedFXPrefab", "explosionPrefab", "grantedItemBeetleOfOdds", "grantedItemForlornsMask", "grantedItemBountyPoster" })
        {
            // The object name is the key with its first letter capitalized and "Prefab" removed.
            // For example, "healFXPrefab" becomes "HealFX" and "grantedItemBountyPoster" becomes
            // "GrantedItemBountyPoster".
            A(fx, Prefab(char.ToUpper(fx[0]) + fx.Substring(1).Replace("Prefab", "")));
        }
        // Each of these three frame templates is tagged with its own object name.
        A("diceSlotFramePrefab", Prefab("DiceSlotFrame", typeof(Image)).Tag("DiceSlotFrame"));
        A("tutorialDiceSlotFramePrefab", Prefab("TutorialDiceSlotFrame", typeof(Image)).Tag("TutorialDiceSlotFrame"));
        A("monsterFramePrefab", Prefab("MonsterFrame", typeof(Image)).Tag("MonsterFrame"));
        // Slots in these groups are named after the group and have no parentCard.
        A("doubleDiceSlotPrefab", Group("Double", 2));
        A("tripleDiceSlotPrefab", Group("Triple", 3));
        // Two templates per name, in SkillVfx order, activated then projectile. The name at
        // position k therefore has its pair at indexes 2k and 2k + 1: Advisor_activated is 0,
        // Advisor_projectile 1, Archeologist_activated 2.
        A("skillVFXList", SkillVfx.Split(' ').SelectMany(n => new[] { Prefab(n + "_activated"), Prefab(n + "_projectile") }).ToList());

        // Each dice list holds six templates, named prefix1 to prefix6 and tagged Dice.
        A("diceFaces", Dice("Dice"));
        A("healerDice", Dice("HealerDice"));
        A("abilityDice", Dice("AbilityDice"));
        A("dismantleDice", Dice("DismantleDice"));
        A("shieldDice", Dice("ShieldDice"));
        // The same Sprite objects go both into specialDiceSprites and onto the special dice. Each
        // of those dice is named after its sprite, is tagged SpecialDice and carries the
        // SpecialDice script instead of Dice.
        List<Sprite> suits = new[] { "Heart", "Diamond", "Club", "Spade", "Joker" }.Select(n => new Sprite(n)).ToList();
        A("specialDiceSprites", suits);
        A("specialDice", suits.Select(s => Die(s.name, "SpecialDice", typeof(SpecialDice), s)).ToList());

        A("exactDiceSprites", exactSprites);
        A("evenOddSprites", new List<Sprite> { new Sprite("Even"), new Sprite("Odd") });
        A("higherSprites", Sprites("Higher", 1, 6));
        A("lowerSprites", Sprites("Lower", 1, 6));
        // List sizes are Total 61 (0 to 60), Health 150 (0 to 149), Damage and Shield 31 each, and
        // Price 21. Higher and Lower start at 1 and hold six each.
        A("totalSprites", Sprites("Total", 0, 60));
        A("healthSprites", Sprites("Health", 0, 149));
        A("damageSprites", Sprites("Damage", 0, 30));
        A("shieldSprites", Sprites("Shield", 0, 30));
        A("priceSprites", Sprites("Price", 0, 20));
        // Every public Sprite field of BoardManager gets a sprite named after the field, first
        // letter capitalized. These calls come last and A overwrites by key, so for any name also
        // set above, this sprite is the one kept.
        foreach (var field in typeof(BoardManager).GetFields().Where(f => f.FieldType == typeof(Sprite)))
        {
            A(field.Name, new Sprite(char.ToUpper(field.Name[0]) + field.Name.Substring(1)));
        }
    }

    /// <summary>
    /// A later call with the same key replaces the earlier value.
    /// </summary>
    static void A(string field, object value)
    {
        boardAssets[field] = value;
    }

    static GameObject Card(string name, string tag, System.Type info)
    {
        // Every card is 200 by 280, with its info script as the first added component and its
        // Animator turned off. Only HeroCard turns the Animator back on.
        GameObject card = Prefab(name, info, typeof(CanvasGroup), typeof(Animator), typeof(Image)).At(0, 0, 200, 280).Tag(tag);
        card.Get<Animator>().enabled = false;
        return card;
    }

    /// <summary>Three dice slots in child 2 ("DiceSlots"), one per DiceSlot1..3 of the card's row, laid out by their widths.</summary>
    static List<GameObject> CardSlots(GameObject card)
    {
        // Becomes child 2 of the card, because each caller makes exactly two children before
        // calling this.
        Transform slots = Make("DiceSlots", card.transform, typeof(HorizontalLayoutGroup)).transform;
        slots.GetComponent<HorizontalLayoutGroup>().spacing = 10;
        // For i = 1, 2 and 3, the slots start at x -100, 0 and 100, y -60. Each carries the card
        // as parentCard, and the layout group's spacing is 10.
        return Enumerable.Range(1, 3).Select(i => Slot("Slot" + i, slots, card, -200 + 100 * i, -60)).ToList();
    }

    /// <summary>
    /// Hero card: child 3 "Front" holds 0 a CanvasGroup (dimmed when locked) and 6 the special icon
    /// button; children 4 and 6 are the unlock hints, so the lock overlay added by the list is child 9.
    /// </summary>
    static GameObject HeroCard()
    {
        GameObject card = Card("HeroCard", "HeroCard", typeof(HeroCardInfo));
        // Card turns the Animator off, and the hero card is the only one that turns it back on.
        card.Get<Animator>().enabled = true;
        HeroCardInfo info = card.Get<HeroCardInfo>();
        info.heroImage = Make("HeroImage", card.transform, typeof(Image)).At(0, 40, 180, 150).Get<Image>();
        info.heroNameText = Text("HeroName", card.transform, "").At(0, 120).Get<TMP_Text>();
        info.diceSlots = CardSlots(card);
        Transform front = Make("Front", card.transform).transform;
        // Shade is Front's child 0. With PlayerHP 1, ShieldSlot 2, SpecialOnce 3, Outlaw 4 and
        // Pirates 5 made next, SpecialIcon lands at 6.
        Make("Shade", front, typeof(CanvasGroup), typeof(Image));
        info.hpSlot = Slot("PlayerHP", front, card, -70, 100);
        info.shieldSlot = Slot("ShieldSlot", front, card, 70, 100);
        info.SpecialOnceIndicator = Make("SpecialOnce", front, typeof(Image)).Off();
        info.OutlawObject = Make("Outlaw", front, typeof(Image)).Off();
        info.PiratesObject = Make("Pirates", front, typeof(Image)).Off();
        info.specialIcon = SpecialIcon(front, card);
        info.unlockableUIElement = Make("Unlockable", card.transform, typeof(Image), typeof(ReactToPointer)).Off();
        info.completedUIElement = Make("Completed", card.transform, typeof(Image)).Off();
        info.wishlistToUnlockUIElement = Make("WishlistToUnlock", card.transform, typeof(Image), typeof(Button), typeof(Wishlist)).Off();
        // The Wishlist receives its own object as WishlistToUnlockButtonObject, and the Button on
        // that same object calls its WishlistToUnlockButton.
        info.wishlistToUnlockUIElement.Get<Wishlist>().WishlistToUnlockButtonObject = info.wishlistToUnlockUIElement;
        Wire(info.wishlistToUnlockUIElement.Get<Button>(), info.wishlistToUnlockUIElement.Get<Wishlist>(), "WishlistToUnlockButton");
        info.hardCompletedUIElement = Make("HardCompleted", card.transform, typeof(Image)).Off();
        info.difficultySelectionParent = Make("DifficultySelection", card.transform).Off();
        info.LockedSprite = new Sprite("Locked");
        return card;
    }

    static Image SpecialIcon(Transform parent, GameObject card)
    {
        GameObject icon = Make("SpecialIcon", parent, typeof(Image), typeof(Button), typeof(UIShiny), typeof(ReactToPointer), typeof(SpecialAbility)).At(0, -125, 50, 50);
        // The icon starts non-interactable. The SpecialAbility on the same object gets the card as
        // parentCard and is the target of the icon's click.
        icon.Get<Button>().interactable = false;
        icon.Get<SpecialAbility>().parentCard = card;
        Wire(icon.Get<Button>(), icon.Get<SpecialAbility>(), "UseSpecialAbility");
        return icon.Get<Image>();
    }

    /// <summary>
    /// Monster or boss card: child 3 "Front" (card back sprite) holds 0 the info tooltip and the damage slot; the
    /// image fades through its CanvasGroup (5009's phases); a boss's revive draws hold four 1s, so 5005 can rise once.
    /// </summary>
    static GameObject EnemyCard(string name, System.Type infoType)
    {
        GameObject card = Card(name, name, infoType);
        // Card children are Image 0, Title 1 (holding Name), DiceSlots 2 and Front 3.
        Image image = Make("Image", card.transform, typeof(Image), typeof(CanvasGroup)).At(0, 40, 180, 150).Get<Image>();
        GameObject title = Make("Title", card.transform, typeof(Image)).At(0, 120, 180, 30);
        TMP_Text nameText = Text("Name", title.transform, "").Get<TMP_Text>();
        List<GameObject> slots = CardSlots(card);
        GameObject front = Make("Front", card.transform, typeof(Image));
        GameObject infoIcon = Make("Info", front.transform, typeof(Image), typeof(ReactToPointer), typeof(CanvasGroup)).Off();
        GameObject damage = Slot("DamageSlot", front.transform, card, 70, 100);
        // Append's argument is evaluated before ToArray runs the lazy Select. InfoGray is
        // therefore made first and becomes Front's child 2, and the five named icons follow at 3
        // to 7, with States at 8. In the array, InfoGray is still at index 5.
        GameObject[] icons = new[] { "Silenced", "ImmuneToDoT", "ImmuneToPoisonAndShock", "Elite", "Miniboss" }.Select(n => Make(n, front.transform, typeof(Image)).Off()).Append(Make("InfoGray", front.transform, typeof(Image), typeof(CanvasGroup))).ToArray();
        // InfoGray starts with alpha 0.
        icons[5].Get<CanvasGroup>().alpha = 0;
        Transform states = Make("States", front.transform).transform;
        // Four hidden state icons go under States, each with a Turns text starting at "0". Only
        // their Images are kept.
        List<Image> stateIcons = Enumerable.Range(0, 4).Select(i => Make("State" + i, states, typeof(Image)).Off()).Select(go => { Text("Turns", go.transform, "0"); return go.Get<Image>(); }).ToList();
        // The info component is found by the type passed in, which is the type Card added.
        object info = card.components.First(infoType.IsInstanceOfType);
        // These fields are set by name on both info types, so each of the two types needs a field
        // of every listed name. Fields that differ between the types are set per type below.
        foreach (var (field, value) in new (string, object)[] { ("damageSlot", damage), ("infoIcon", infoIcon), ("silencedIcon", icons[0]), ("immuneToDoTIcon", icons[1]), ("immuneToPoisonAndShockIcon", icons[2]), ("diceSlots", slots) })
        {
            Set(info, field, value);
        }
        if (info is MonsterCardInfo monster)
        {
            monster.monsterImage = image;
            monster.monsterNameText = nameText;
            monster.CardTitle = title.Get<Image>();
            monster.CardFront = front.Get<Image>();
            monster.EliteIcon = icons[3];
            monster.MinibossIcon = icons[4];
            monster.infoIcon_gray = icons[5];
            monster.monsterStateIcons = stateIcons;
            monster.CardFront_minibossSprite = new Sprite("MinibossFront");
            monster.CardFront_eliteMonsterSprite = new Sprite("EliteFront");
        }
        else if (info is BossCardInfo boss)
        {
            boss.bossImage = image;
            boss.bossNameText = nameText;
            boss.bossStateIcons = stateIcons;
            Set(boss, "unfoldProbabilityList", new List<int> { 1, 1, 1, 1, 0 });
        }
        return card;
    }

    /// <summary>Companion card: child 3 "Front" holds 4 the special icon button (hidden until the card is kept).</summary>
    static GameObject CompanionCard()
    {
        // Tagged "Untagged", whereas hero and enemy cards use their own names as tags.
        GameObject card = Card("CompanionCard", "Untagged", typeof(CompanionCardInfo));
        CompanionCardInfo info = card.Get<CompanionCardInfo>();
        info.companionImage = Make("CompanionImage", card.transform, typeof(Image)).At(0, 40, 180, 150).Get<Image>();
        info.companionNameText = Text("CompanionName", card.transform, "").At(0, 120).Get<TMP_Text>();
        info.diceSlots = CardSlots(card);
        Transform front = Make("Front", card.transform).transform;
        Make("Shade", front, typeof(CanvasGroup), typeof(Image));
        info.hpSlot = Slot("CompanionHP", front, card, -70, 100);
        info.SpecialOnceIndicator = Make("SpecialOnce", front, typeof(Image)).Off();
        Make("Frame", front, typeof(Image));
        info.specialIcon = SpecialIcon(front, card);
        info.specialIcon.gameObject.SetActive(false);
        return card;
    }

    static GameObject UpgradeCard()
    {
        GameObject card = Card("UpgradeCard", "UpgradeCard", typeof(UpgradeCardInfo));
        UpgradeCardInfo info = card.Get<UpgradeCardInfo>();
        info.upgradeCardImage = Make("UpgradeImage", card.transform, typeof(Image)).At(0, 40, 180, 150).Get<Image>();
        info.upgradeCardNameText = Text("UpgradeName", card.transform, "").At(0, 120).Get<TMP_Text>();
        info.diceSlots = CardSlots(card);
        // Upgrade cards have no Front. Description is child 3, after the DiceSlots.
        info.descriptionText = Text("Description", card.transform, "").At(0, 10).Get<TMP_Text>();
        return card;
    }

    /// <summary>Shop card: child 2 the price slot, child 3 "Front" with 1 the image tooltip, the rarity and the shiny holder.</summary>
    static GameObject ItemCard()
    {
        GameObject card = Card("ItemCard", "Untagged", typeof(ItemInfo));
        ItemInfo info = card.Get<ItemInfo>();
        info.itemCardImage = Make("CardImage", card.transform, typeof(Image)).At(0, 40, 180, 150).Get<Image>();
        info.itemNameText = Text("ItemName", card.transform, "").At(0, 120).Get<TMP_Text>();
        // A PriceSlot rather than a DiceSlot. It is set up like Slot's result but placed at (0,
        // -90), and its Label is shown, whereas Slot hides its label.
        GameObject price = Make("PriceSlot", card.transform, typeof(PriceSlot), typeof(Image), typeof(BoxCollider2D), typeof(CanvasGroup)).At(0, -90, 90, 90);
        price.Get<PriceSlot>().parentCard = card;
        price.Get<PriceSlot>().conditionMetSprite = conditionMetSprite;
        price.Get<BoxCollider2D>().isTrigger = true;
        Text("Label", price.transform, "");
        info.priceSlot = price;
        GameObject front = Make("Front", card.transform, typeof(Image));
        info.ItemFront = front.Get<Image>();
        info.descriptionText = Text("Description", front.transform, "").Get<TMP_Text>();
        Make("ImageInfo", front.transform, typeof(Image), typeof(ReactToPointer), typeof(CanvasGroup));
        info.RarityImageObject = Make("Rarity", front.transform, typeof(Image), typeof(ReactToPointer));
        // The holder starts hidden, so its ShinyImage child with UIShiny is not active in the
        // hierarchy until the holder is turned on.
        info.ShinyHolder = Make("Shiny", front.transform).Off();
        Make("ShinyImage", info.ShinyHolder.transform, typeof(Image), typeof(UIShiny));
        info.UsedTag = Make("Used", front.transform, typeof(Image)).Off();
        info.AvailableTag = Make("Available", front.transform, typeof(Image)).Off();
        // Rarity1 to Rarity6, the same names Trinket uses, but as new Sprite objects each time.
        info.RaritySprites = Sprites("Rarity", 1, 6).ToArray();
        info.ShinyItemFrontSprite = new Sprite("ShinyItemFront");
        return card;
    }

    /// <summary>Inventory item: child 0 the image, child 1 the tooltip, child 2 the amount, child 3 the name.</summary>
    static GameObject InventoryItem(string name, params System.Type[] extra)
    {
        // The extra types go first. Neither caller passes any, so the order is ItemInfo,
        // CanvasGroup, Button, Image.
        GameObject item = Prefab(name, extra.Concat(new[] { typeof(ItemInfo), typeof(CanvasGroup), typeof(Button), typeof(Image) }).ToArray()).At(0, 0, 80, 80);
        ItemInfo info = item.Get<ItemInfo>();
        info.itemInventoryImage = Make("InventoryImage", item.transform, typeof(Image), typeof(UIShiny), typeof(ReactToPointer)).Get<Image>();
        Make("Info", item.transform, typeof(Image), typeof(ReactToPointer));
        // Amount also gets an Image. Add returns that Image, and Get then reads the TMP_Text from
        // the same object.
        info.itemAmountText = Text("Amount", item.transform, "").Add<Image>().Get<TMP_Text>();
        info.itemNameText = Text("ItemName", item.transform, "").Get<TMP_Text>();
        info.UsedTag = Make("Used", item.transform, typeof(Image)).Off();
        info.AvailableTag = Make("Available", item.transform, typeof(Image)).Off();
        return item;
    }

    /// <summary>Trinket slot: child 0 the frame, 1/0 the icon, 2 the lock marker, 5 the rarity.</summary>
    static GameObject Trinket(string name)
    {
        GameObject trinket = Prefab(name, typeof(TrinketInfo), typeof(Button), typeof(ReactToPointer), typeof(Image), typeof(CanvasGroup)).At(0, 0, 80, 80);
        TrinketInfo info = trinket.Get<TrinketInfo>();
        Make("Frame", trinket.transform, typeof(Image));
        info.trinketInventoryImage = Make("Icon", Make("IconHolder", trinket.transform).transform, typeof(Image)).Get<Image>();
        // The Lock marker and the Frame are not stored on TrinketInfo.
        Make("Lock", trinket.transform, typeof(Image)).Off();
        info.PickIcon = Make("PickIcon", trinket.transform, typeof(Image)).Off();
        info.trinketNameText = Text("TrinketName", trinket.transform, "").Get<TMP_Text>();
        info.RarityImageObject = Make("Rarity", trinket.transform, typeof(Image), typeof(ReactToPointer));
        info.droppedIndicator = Make("Dropped", trinket.transform, typeof(Image)).Off();
        info.notDroppedIndicator = Make("NotDropped", trinket.transform, typeof(Image)).Off();
        info.RaritySprites = Sprites("Rarity", 1, 6).ToArray();
        return trinket;
    }

    /// <summary>The Double/Triple group: slots named like the group, joined by "Connector" objects.</summary>
    static GameObject Group(string name, int count)
    {
        // The group is 90 wide per slot. For count 3, slots sit at x -90, 0 and 90 with connectors
        // at -45 and 45, halfway between neighbours. For count 2, slots sit at -45 and 45 with one
        // connector at 0.
        GameObject group = Prefab(name + "Slots").At(0, 0, 90 * count, 90);
        for (int i = 0; i < count; i++)
        {
            // Connectors start from the second slot, so the children run slot, connector, slot,
            // and so on.
            if (i > 0)
            {
                Make("Connector", group.transform, typeof(Image)).At(-45 * count + 90 * i, 0, 10, 10);
            }
            // These slots have no parentCard, and all of them share the group's name, for example
            // "Triple" three times.
            Slot(name, group.transform, null, -45 * (count - 1) + 90 * i, 0);
        }
        return group;
    }

    /// <summary>Six dice prefabs named prefix1..prefix6 (the code reads the face from the name).</summary>
    static List<GameObject> Dice(string prefix)
    {
        return Enumerable.Range(1, 6).Select(i => Die(prefix + i, "Dice", typeof(Dice), new Sprite(prefix + i))).ToList();
    }

    static GameObject Die(string name, string tag, System.Type script, Sprite sprite)
    {
        // The given script comes first, then the shared components. The die is 80 by 80 with a
        // trigger box.
        GameObject die = Prefab(name, script, typeof(Draggable), typeof(UIDissolve), typeof(CanvasGroup), typeof(Image), typeof(BoxCollider2D)).At(0, 0, 80, 80).Tag(tag);
        die.Get<Image>().sprite = sprite;
        die.Get<BoxCollider2D>().isTrigger = true;
        return die;
    }

    static GameObject Coin(string name, string tag, params System.Type[] scripts)
    {
        // The given scripts come first, then CanvasGroup, Image, a Rigidbody2D and a
        // CircleCollider2D. The coin is 50 by 50 and carries the given tag.
        GameObject coin = Prefab(name, scripts.Concat(new[] { typeof(CanvasGroup), typeof(Image), typeof(Rigidbody2D), typeof(CircleCollider2D) }).ToArray()).At(0, 0, 50, 50).Tag(tag);
        return coin;
    }
}
