/*
 * Registers two scenes whose contents are built entirely in code: a loader scene with four manager
 * objects, and the board scene. The board scene holds its managers, audio templates, canvas,
 * board, HUD, hero selection and pause menu. BuildBoard makes objects in a fixed order, because
 * later steps read what earlier ones made, such as the GameCanvas and Settings found on the canvas
 * and the stage tracker taken from the parser. References are assigned directly or through Set,
 * which writes fields by name with reflection, and events are wired by method name through
 * AddPersistentListener. When a scene is finished, Defaults fills the null serialized fields of
 * every component under its roots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Coffee.UIEffects;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build settings: scene 0 (the loader) and scene 1 "MainMenu" (the board), each built in code
/// with the objects, names, tags and references the scripts read, as the scene files would hold them.
/// </summary>
public static partial class Scenes
{
    /// <summary>Makes the assets and registers both scenes.</summary>
    public static void Register()
    {
        // Assets come first, because both builders read the static fields that MakeAssets fills.
        // The builders are passed as callbacks here, not called.
        MakeAssets();
        EngineLoop.RegisterScene(0, "Load", BuildLoad);
        EngineLoop.RegisterScene(1, "MainMenu", BuildBoard);
    }

    static void BuildLoad()
    {
        // Each of these is a root object with a single component.
        Make("LoadManager", null, typeof(LoadManager));
        Make("Save", null, typeof(Save));
        Make("SteamManager", null, typeof(SteamManager));
        Make("SteamAchievementManager", null, typeof(SteamAchievementManager));
    }

    static void BuildBoard()
    {
        Make("Main Camera", null, typeof(Camera));
        Make("Global Volume", null, typeof(UnityEngine.Rendering.Volume));
        Make("Save", null, typeof(Save));
        // Made before the Board so that its Start deals stage 0 before a saved run is resumed.
        GameManager gameManager = Make("GameManager", null, typeof(GameManager)).Get<GameManager>();
        GameObject audio = Make("GameAudioManager", null, typeof(GameAudioManager));
        // Gives the manager one AudioSource child per AudioSource field, and the next lines
        // collect those children.
        AudioTemplates(audio.Get<GameAudioManager>());
        SFX sfx = audio.Add<SFX>();
        // At this point every child of the audio object comes from AudioTemplates, so each one has
        // an AudioSource. sources follows child order.
        sfx.sources = audio.transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).ToArray();
        // The game's effects are the sounds the autism filter mutes.
        sfx.disableForAutismFilter = true;
        Music music = Make("Music", null, typeof(Music), typeof(AudioSource)).Get<Music>();
        music.source = music.Get<AudioSource>();
        // One clip per music intensity (0 to 2), as ChangeMusicIntensity indexes them.
        music.Track2 = new[] { Clip("Track2"), Clip("Track2Intensity1"), Clip("Track2Intensity2") };
        music.Track3 = new[] { Clip("Track3"), Clip("Track3Intensity1"), Clip("Track3Intensity2") };
        music.boss = new[] { Clip("Boss") };
        music.mainmenu = new[] { Clip("MainMenu") };
        // The UI manager gets its own templates and volumes the same way, but no SFX list.
        AudioTemplates(Make("UIAudioManager", null, typeof(UIAudioManager)).Get<UIAudioManager>());
        Make("RNGManager", null, typeof(RNGManager));
        // ToList hands the manager its own list holding the shared slash templates.
        Make("SlashManager", null, typeof(SlashManager)).Get<SlashManager>().vfxList = slashVfx.ToList();
        Make("DemoManager", null, typeof(DemoManager));
        Make("SteamAchievementManager", null, typeof(SteamAchievementManager));
        PauseManager pauseManager = Make("PauseManager", null, typeof(PauseManager)).Get<PauseManager>();
        Make("DiscordWebhook", null, typeof(DiscordWebhook));
        Make("FPS", null, typeof(FPS));
        LocalizationManager localization = Make("LocalizationManager", null, typeof(LocalizationManager)).Get<LocalizationManager>();
        // The translations come from the same sheet as the data lists, under gId "translations".
        localization.sheetId = "tabs";
        localization.gId = "translations";
        TrinketManager trinkets = Make("TrinketManager", null, typeof(TrinketManager)).Get<TrinketManager>();

        // Canvas children in creation order are Background, Controller, Board and GameUI. GameUI
        // is then moved ahead of Board by SetSiblingIndex, and HeroSelectionPanel and MenuCanvas
        // follow.
        GameObject canvas = Make("GameCanvas", null);
        GameObject background = Make("Background", canvas.transform).At(0, 0, 1920, 1080);
        GameObject controller = Make("Controller", canvas.transform);
        // Must run before BuildHud, which reads dungeonMasterSpawnRoll, and before
        // BuildHeroSelection, which reads the parser's stageTracker.
        BoardManager board = BuildBoardObject(canvas.transform);
        RunInfoParser parser = board.Get<RunInfoParser>();
        gameManager.boardManager = board;
        gameManager.runInfoParser = parser;
        GameObject ui = BuildHud(canvas.transform, board, gameManager);
        // Drawn before the board, so a tutorial opened on the board covers the buttons.
        ui.transform.SetSiblingIndex(board.transform.GetSiblingIndex());
        BuildHeroSelection(canvas.transform, board, trinkets);
        // Added before BuildMenu, because BuildMenu finds GameCanvas on the canvas to wire the
        // Codex and Trinkets buttons.
        GameCanvas gameCanvas = canvas.Add<GameCanvas>();
        RTSCameraTargetController cameraTarget = Make("CameraTarget", null, typeof(RTSCameraTargetController)).Get<RTSCameraTargetController>();
        Set(cameraTarget, "gameUI", ui);
        // BuildMenu also adds Settings to this canvas and sets its Controller to cameraTarget.
        Set(gameCanvas, "MenuCanvas", BuildMenu(canvas.transform, board, cameraTarget, pauseManager));
        Set(gameCanvas, "Controller", controller);
        gameCanvas.movableBackgroundOverlay = background;

        // The trinket manager shares the same trinketList object as the parser and the codex.
        trinkets.trinketList = trinketList;
        trinkets.TrinketSlot = trinketPrefab;
        trinkets.TrinketLockedSlot = trinketLockedPrefab;
        trinkets.TrinketRemoveSlot = trinketRemovePrefab;
        // Tree covers every root and all of their children. The pass runs after all references are
        // set, so only fields still null are filled.
        foreach (Component c in EngineLoop.Roots.SelectMany(Tree))
        {
            Defaults(c, 0);
        }
    }

    /// <summary>The object named "Board" with its six components and the play area under it.</summary>
    static BoardManager BuildBoardObject(Transform canvas)
    {
        // All six components share the Board object, which is why the parser and the tutorial
        // manager are read from it with Get.
        GameObject go = Make("Board", canvas, typeof(BoardManager), typeof(RunInfoParser), typeof(UnlockManager),
            typeof(TrinketUnlockManager), typeof(TutorialManager), typeof(LocalizationSuffixManager)).At(0, 0, 1920, 1080);
        Transform t = go.transform;
        BoardManager board = go.Get<BoardManager>();
        RunInfoParser parser = go.Get<RunInfoParser>();

        parser.runs = runList;
        // 4002 is the run id that the Normal difficulty button passes to ChangeRunId.
        parser.runId = 4002;
        parser.monsters = monsterList;
        parser.upgradeCards = upgradeList;
        parser.bosses = bossList;
        parser.heroes = heroList;
        parser.companions = companionList;
        parser.items = itemList;
        parser.trinkets = trinketList;
        parser.monsterCardPrefab = monsterCardPrefab;
        parser.bossCardPrefab = bossCardPrefab;
        parser.heroCardPrefab = heroCardPrefab;
        parser.upgradeCardPrefab = upgradeCardPrefab;
        parser.companionCardPrefab = companionCardPrefab;
        parser.itemCardPrefab = itemCardPrefab;
        parser.cardStack = Make("Stack", t).At(900, 250).transform;
        // The row sits at y 250. Its six slots sit at x -950, -570, -190, 190, 570 and 950.
        GameObject monsterSlots = Make("MonsterCardSlots", t).At(0, 250);
        // 380 apart: the widest monster slot rows (a Double and two slots) side by side take no die of the other.
        parser.monsterCardSlots = Enumerable.Range(0, 6).Select(i => Make("MonsterCardSlot" + i, monsterSlots.transform).At(-950 + 380 * i, 0, 200, 280).transform).ToList();
        GameObject selection = Make("SelectionSlots", t).At(0, 250);
        // Three selection slots, at x -300, 0 and 300.
        parser.selectionSlots = Enumerable.Range(0, 3).Select(i => Make("SelectionSlot" + i, selection.transform).At(-300 + 300 * i, 0, 200, 280).transform).ToList();
        board.heroCardSlot = Make("HeroCardSlot", t).At(-650, -150, 200, 280).transform;
        board.companionCardSlot = Make("CompanionCardSlot", t).At(-350, -150, 200, 280).transform;
        board.upgradeCardSlot = Make("UpgradeCardSlot", t).At(350, -150, 200, 280).transform;

        GameObject tray = Make("RollTray", t).At(0, -420);
        // 28 slots in two rows of 14, spaced 100 apart. Slot 0 is at (-650, 0), slot 13 at (650,
        // 0), slot 14 at (-650, -100) and slot 27 at (650, -100).
        board.diceSlots = Enumerable.Range(0, 28).Select(i => Make("RollSlot" + i, tray.transform).At(-650 + 100 * (i % 14), i < 14 ? 0 : -100, 90, 90).transform).ToList();
        GameObject holder = Make("DiceHolder", t, typeof(DiceHolder), typeof(CanvasGroup)).At(800, -150);
        for (int i = 0; i < 6; i++)
        {
            GameObject slot = Make("HolderSlot" + i, holder.transform, typeof(Image), typeof(CanvasGroup), typeof(BoxCollider2D), typeof(HolderSlotClickToDrop)).At(0, 100 - 100 * i, 90, 90).Tag("HolderSlot");
            slot.Get<BoxCollider2D>().isTrigger = true;
            // Six holder slots run from y 100 down to -400. Only the first three start active.
            slot.SetActive(i < 3);
        }
        board.diceHolder = holder;

        GameObject d6 = Make("D6Set", t, typeof(D6Set), typeof(CanvasGroup)).At(0, 480);
        for (int i = 1; i <= 6; i++)
        {
            // Exact1 to Exact6 sit at x -250 to 250, each showing exactSprites[i - 1], with the
            // D6Set object as parentCard.
            Slot("Exact" + i, d6.transform, d6, -350 + 100 * i, 0).Get<Image>().sprite = exactSprites[i - 1];
        }
        // The board's own bonus coin, at the same place as bonusCoinPrefab but with its Coin child
        // hidden. D6Set receives both this object and the template.
        GameObject bonusCoin = Make("BonusCoin", t, typeof(CanvasGroup)).At(400, 480, 60, 60);
        Make("Coin", bonusCoin.transform, typeof(Image)).Off();
        D6Set set = d6.Get<D6Set>();
        set.boardManager = board;
        set.bonusCoin = bonusCoin;
        set.bonusCoinPrefab = bonusCoinPrefab;
        board.d6Set = d6;

        board.bagOfGold = Make("GoldBag", t, typeof(Image)).At(-850, 480, 80, 80).transform;
        board.bagOfSilver = Make("SilverBag", t, typeof(Image)).At(-700, 480, 80, 80).transform;
        // goldTarget is the same transform as the board's gold bag.
        set.goldTarget = board.bagOfGold;
        board.silverImage = Make("SilverImage", t, typeof(Image), typeof(ReactToPointer)).At(-700, 400, 40, 40).Get<Image>();
        board.lastAcquiredItemPos = Make("LastAcquiredItemPos", t).At(600, -150).transform;
        board.trinketsInInventoryParent = Make("TrinketsInInventory", t).At(-850, 350).transform;
        board.inventoryContent = Make("InventoryContent", Make("Inventory", t).At(-850, 0).transform).transform;
        board.itemSlotsParent = Make("ItemSlots", t, typeof(CanvasGroup)).At(600, 0);
        board.dungeonLogContent = Make("DungeonLogContent", Make("DungeonLog", t).At(850, 350).transform).transform;

        GameObject tracker = Make("StageTracker", t, typeof(StageTracker), typeof(CanvasGroup)).At(0, 380).Off();
        // The tracker starts hidden. Its six Stage images sit at x -250 to 250, and the tracker is
        // given seven stage sprites by name.
        List<Image> stages = Enumerable.Range(0, 6).Select(i => Make("Stage" + i, tracker.transform, typeof(Image), typeof(ReactToPointer), typeof(CanvasGroup)).At(-250 + 100 * i, 0, 60, 60).Get<Image>()).ToList();
        Set(tracker.Get<StageTracker>(), "stageImages", stages);
        Set(tracker.Get<StageTracker>(), "stageSprites", new[] { "HeroStage", "EnemyStage", "CompanionStage", "UpgradeStage", "StoreStage", "BossStage", "GateStage" }.Select(n => new Sprite(n)).ToList());
        Set(tracker.Get<StageTracker>(), "currentStageText", Text("CurrentStage", tracker.transform, "").Get<TMP_Text>());
        // Six Upcoming slots at x 350 to 850 start transparent, with their pointer reactions off.
        // The Reveal object sits just left of them, at 300.
        for (int i = 0; i < 6; i++)
        {
            GameObject upcoming = Make("Upcoming" + i, tracker.transform, typeof(Image), typeof(CanvasGroup), typeof(ReactToPointer)).At(350 + 100 * i, 0, 60, 60);
            upcoming.Get<CanvasGroup>().alpha = 0;
            upcoming.Get<ReactToPointer>().enabled = false;
        }
        Make("Reveal", tracker.transform, typeof(Image), typeof(RevealUpcomingStages)).At(300, 0, 60, 60);
        // The parser keeps the tracker, and BuildHeroSelection later reads it from there.
        parser.stageTracker = tracker.Get<StageTracker>();

        TutorialManager tutorials = go.Get<TutorialManager>();
        Set(tutorials, "tutorialList", tutorialList);
        // Both tutorial fields are written by name. The template and the list come from
        // MakeAssets.
        Set(tutorials, "tutorialPrefab", tutorialPrefab);

        board.rollAmount = 5;
        board.silverConversionRate = 10;
        // BuildHud copies this value into the TurnMeter's maxValue, so changing it here changes
        // the meter's range.
        board.dungeonMasterSpawnRoll = 7;
        board.d6SetBonusCoinAmount = 1;
        board.amountOfTrinketsToUnlock = 1;
        board.diceMovementSpeed = 2000f;
        board.diceScalingRatio = 1f;
        board.time = 0.3f;
        board.specialDiceProbabilityList = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1 };
        board.numericalDiceProbabilityList = new List<int> { 0, 0, 0, 0, 0, 0, 1, 2, 4, 0 };
        board.targetProbabilityList = new List<int> { 0, 0, 0, 1 };
        foreach (KeyValuePair<string, object> asset in boardAssets)
        {
            // A list is copied into a new list of the same type before it is stored, for example
            // new List<Sprite>(healthSprites). The board can then change its lists without
            // changing boardAssets, while the templates and sprites inside stay shared. Other
            // values are stored as they are.
            Set(board, asset.Key, asset.Value is IList list ? Activator.CreateInstance(list.GetType(), list) : asset.Value);
        }
        return board;
    }

    /// <summary>Buttons, counters and panels over the board, wired to the board's handlers.</summary>
    static GameObject BuildHud(Transform canvas, BoardManager board, GameManager gameManager)
    {
        Transform ui = Make("GameUI", canvas).transform;
        board.rollDiceButton = Button("RollButton", ui, board, "RollDiceOnClick", 0, -300, "Roll");
        // Roll and End Turn share the position (0, -300).
        board.endTurnButton = Button("EndTurnButton", ui, board, "EndTurnOnClick", 0, -300, "End Turn");
        board.undoButton = Button("UndoButton", ui, board, "UndoOnClick", 250, -300, "Undo");
        board.keepCardButton = Button("KeepButton", ui, board, "KeepCardOnClick", 0, 50, "Keep");
        board.passButton = Button("PassButton", ui, board, "PassOnClick", 250, 50, "Pass");
        // Pass and CompanionPass share a position and the PassOnClick handler. The three choice
        // buttons start hidden.
        board.companionPassButton = Button("CompanionPassButton", ui, board, "PassOnClick", 250, 50, "Pass");
        board.keepCardButton.gameObject.SetActive(false);
        board.passButton.gameObject.SetActive(false);
        board.companionPassButton.gameObject.SetActive(false);
        // StageInstruction gets a CanvasGroup. Add returns it, and Get reads the text back from
        // the same object.
        board.stageInstructionText = Text("StageInstruction", ui, "").At(0, 100).Add<CanvasGroup>().Get<TMP_Text>();
        gameManager.stateText = Text("State", ui, "").At(0, 520).Get<TMP_Text>();
        board.goldAmountText = Text("GoldAmount", ui, "0").At(-850, 420).Get<TMP_Text>();
        board.silverAmountText = Text("SilverAmount", ui, "0").At(-700, 420).Get<TMP_Text>();
        // Hidden until the fifth roll of a stage shows it.
        GameObject meter = Make("TurnMeter", ui, typeof(Slider), typeof(CanvasGroup)).At(0, 330, 400, 20).Off();
        foreach (string part in new[] { "Background", "Fill", "Handle" })
        {
            Make(part, meter.transform, typeof(Image));
        }
        Make("Info", meter.transform, typeof(ReactToPointer));
        board.turnMeter = meter.Get<Slider>();
        // dungeonMasterSpawnRoll has already been set to 7 in BuildBoardObject, so the meter's
        // maxValue is 7.
        board.turnMeter.maxValue = board.dungeonMasterSpawnRoll;
        board.inventoryButton = Make("InventoryButton", ui, typeof(Button), typeof(Image)).At(-850, -450, 80, 80).transform;
        // The indicator is a child of the inventory button and starts hidden.
        board.inventoryIndicator = Make("InventoryIndicator", board.inventoryButton, typeof(Image), typeof(CanvasGroup), typeof(InventoryIndicatorDisabler)).Off();
        board.dungeonLogButton = Make("DungeonLogButton", ui, typeof(Button), typeof(Image)).At(850, -450, 80, 80);
        // Defeat is made before Victory, and both panels start hidden.
        board.defeatPanel = Endgame(ui, "Defeat", board);
        board.victoryPanel = Endgame(ui, "Victory", board);
        return ui.gameObject;
    }

    /// <summary>
    /// An end panel named "Victory" or "Defeat": child 2 the difficulty label; the trinket and
    /// inventory listers sit three levels down, under "TrinketsList" and "InventoryList". Victory
    /// returns to the menu through its MenuButton, Defeat through its RetryButton.
    /// </summary>
    static GameObject Endgame(Transform parent, string name, BoardManager board)
    {
        // Children are Title 0, Frame 1, Difficulty 2, TrinketsList 3 and InventoryList 4,
        // followed by UnlockedHeroes and the Menu button on Victory, or the Retry button on
        // Defeat.
        GameObject panel = Make(name, parent, typeof(Image)).At(0, 0, 1200, 800).Off();
        // The title text is the panel name, and LocalizedText is added after that text is set.
        Text("Title", panel.transform, name).Add<LocalizedText>();
        Make("Frame", panel.transform, typeof(Image));
        Text("Difficulty", panel.transform, "");
        foreach (string list in new[] { "TrinketsList", "InventoryList" })
        {
            // Each list is laid out as list/Viewport/Content, with the lister on Content. Both
            // listers get the same board and the same two endgame templates.
            EndgameInventoryLister lister = Make("Content", Make("Viewport", Make(list, panel.transform).transform).transform, typeof(EndgameInventoryLister)).Get<EndgameInventoryLister>();
            Set(lister, "boardManager", board);
            Set(lister, "endgameItemPrefab", endgameItemPrefab);
            Set(lister, "endgameTrinketPrefab", endgameTrinketPrefab);
        }
        if (name == "Victory")
        {
            EndgameUnlockedHeroesLister heroes = Make("UnlockedHeroes", panel.transform, typeof(EndgameUnlockedHeroesLister)).Get<EndgameUnlockedHeroesLister>();
            Set(heroes, "boardManager", board);
            Set(heroes, "endgameUnlockedHeroPrefab", endgameHeroPrefab);
            // Victory's button sits on the left and Defeat's on the right. In each case, a
            // component added to the button itself is its click target.
            Button menu = Button("MenuButton", panel.transform, null, null, -150, -350, "Menu");
            Wire(menu, menu.gameObject.Add<GoToMenuButton>(), "GoToMenuButtonOnClick");
        }
        else
        {
            Button retry = Button("RetryButton", panel.transform, null, null, 150, -350, "Retry");
            Wire(retry, retry.gameObject.Add<RetryButton>(), "RetryButtonOnClick");
        }
        return panel;
    }

    /// <summary>
    /// The hero selection panel: the scroll view's content lists the heroes; child 7 holds the
    /// difficulty buttons (child 2 is the hard one), child 8 the trinket slots.
    /// </summary>
    static void BuildHeroSelection(Transform canvas, BoardManager board, TrinketManager trinkets)
    {
        GameObject panel = Make("HeroSelectionPanel", canvas, typeof(UIDissolve)).At(0, 0, 1920, 1080);
        Transform p = panel.transform;
        GameObject topBar = Make("TopBar", p, typeof(CanvasGroup)).At(0, 450, 1920, 100);
        GameObject progress = Make("Progress", topBar.transform, typeof(Slider), typeof(GameProgressCalculator)).At(-700, 0, 300, 20);
        // The calculator sits on the Progress object and gets its text child by name.
        Set(progress.Get<GameProgressCalculator>(), "progressText", Text("ProgressText", progress.transform, "").Get<TMP_Text>());
        Button wishlist = Button("WishlistButton", topBar.transform, null, null, 700, 0, "Wishlist");
        wishlist.gameObject.Add<CanvasGroup>();
        // This Wishlist sits on the top-bar button itself, separate from the one on the hero card.
        Wire(wishlist, wishlist.gameObject.Add<Wishlist>(), "WishlistButton");
        GameObject logo = Make("LanleLorLogo", topBar.transform, typeof(Image), typeof(ReactToPointer), typeof(LanleLorLogoViewController)).At(0, 0, 200, 80);
        logo.Get<LanleLorLogoViewController>().ReactToPointer = logo.Get<ReactToPointer>();
        Make("Inner", Make("Frame", p, typeof(UIDissolve)).transform, typeof(UIDissolve));
        GameObject scrollView = Make("ScrollView", p, typeof(ScrollRect)).At(0, 0, 1800, 400);
        GameObject content = Make("Content", scrollView.transform, typeof(HorizontalLayoutGroup));
        GameObject scrollbar = Make("Scrollbar", p, typeof(Image)).At(0, -250, 1800, 20);
        GameObject selectText = Text("SelectHeroText", p, "Select a hero").At(0, 350);
        selectText.Add<LocalizedText>();
        Button enter = Button("EnterButton", p, null, null, 0, -350, "Enter");
        // Enter starts disabled in two ways: Button.interactable is false, and its CanvasGroup is
        // at alpha 0.3 and not interactable.
        enter.interactable = false;
        // Child 0 is the label text that Button made.
        enter.transform.GetChild(0).gameObject.Add<LocalizedText>();
        enter.gameObject.Add<CanvasGroup>().alpha = 0.3f;
        enter.Get<CanvasGroup>().interactable = false;
        GameObject back = Button("BackButton", p, null, null, -300, -350, "Back").gameObject.Off();
        GameObject difficulty = Make("Difficulty", p, typeof(CanvasGroup)).At(300, -350).Off();
        // Easy, Normal and Hard pass 4001, 4002 and 4003 to ChangeRunId on the parser. Normal
        // matches the runId the parser starts with.
        foreach (var (name, run) in new[] { ("Easy", 4001), ("Normal", 4002), ("Hard", 4003) })
        {
            Button button = Button(name, difficulty.transform, board.Get<RunInfoParser>(), "ChangeRunId", 0, 0, name, run);
            button.gameObject.Add<ReactToPointer>();
            // The Lock goes to index 0, so the button's label moves to child 1.
            Make("Lock", button.transform, typeof(Image)).Off().transform.SetSiblingIndex(0);
        }
        GameObject trinketsParent = Make("Trinkets", p, typeof(CanvasGroup)).At(-500, -350).Off();
        GameObject selectionPanel = Make("TrinketSelectionPanel", p, typeof(Image)).At(0, 0, 1200, 600).Off();
        // The trinket manager and the board share this TrinketSlots transform. Its parent and the
        // selection panel start hidden.
        trinkets.trinketSlotsTransform = Make("TrinketSlots", trinketsParent.transform).transform;
        trinkets.TrinketSelectionPanel = selectionPanel;
        trinkets.TrinketSelectionPanelContentTransform = Make("TrinketList", selectionPanel.transform).transform;

        // The selection script sits on the scroll view's content and receives the panel parts
        // through its fields.
        HeroSelectionPanel selection = content.Add<HeroSelectionPanel>();
        Set(selection, "scrollRect", scrollView.Get<ScrollRect>());
        selection.heroList = heroList;
        selection.heroSelectionPanel = panel;
        selection.selectHeroText = selectText;
        selection.enterButton = enter.gameObject;
        selection.trinketsParent = trinketsParent;
        selection.difficultyParent = difficulty;
        selection.heroSelectionPanelTopBar = topBar;
        // Reads the parser's stageTracker, so BuildBoardObject must already have run.
        Set(selection, "stageTracker", board.Get<RunInfoParser>().stageTracker.gameObject);
        Set(selection, "lockedPrefab", lockedPrefab);
        // Enter and Back both call the selection script.
        Wire(enter, selection, "EnterButtonOnClick");
        Wire(back.Get<Button>(), selection, "BackButtonClick");

        board.enterButton = enter;
        board.heroSelectionPanelScrollView = scrollView;
        board.heroSelectionPanelContent = content;
        board.heroSelectionPanelScrollbar = scrollbar;
        board.heroSelectionPanelBackButton = back;
        board.trinketSelectionPanel = selectionPanel;
        board.trinketSlotsParentTransform = trinkets.trinketSlotsTransform;
        board.Get<RunInfoParser>().heroSelectionPanel = panel;
    }

    /// <summary>The menu opened with Esc, a full-screen panel over the board; panel 6 is the codex. The pause panel's close button hides it, the codex and settings go back to the pause panel.</summary>
    static GameObject BuildMenu(Transform canvas, BoardManager board, RTSCameraTargetController cameraTarget, PauseManager pauseManager)
    {
        GameObject menuCanvas = Make("MenuCanvas", canvas, typeof(Menu), typeof(Image)).At(0, 0, 1920, 1080).Off();
        Menu menu = menuCanvas.Get<Menu>();
        GameObject pause = Make("PausePanel", menuCanvas.transform);
        GameCanvas gameCanvas = canvas.GetComponent<GameCanvas>();
        // The Codex and Trinkets buttons call GameCanvas, which BuildBoard added to the canvas
        // before calling here.
        Button("CodexButton", pause.transform, gameCanvas, "OpenCodex", 0, 100, "Codex");
        Button("TrinketsButton", pause.transform, gameCanvas, "OpenTrinkets", 0, 0, "Trinkets");
        // Settings opens menu panel 1, and the Back buttons below open panel 0, matching the order
        // of menu.panels.
        Button("SettingsButton", pause.transform, menu, "OpenPanel", 0, -100, "Settings", 1);
        Button("CloseMenuButton", pause.transform, pauseManager, "ResumeGame", 0, -200, "Close");
        GameObject settings = BuildSettings(menuCanvas.transform);
        // BuildSettings has just added Settings to this canvas, so this GetComponent finds it.
        Set(canvas.GetComponent<Settings>(), "Controller", cameraTarget);
        // The empty Panel2 to Panel5 fill indexes 2 to 5, which puts the codex at 6 in
        // menu.panels.
        GameObject[] panels = Enumerable.Range(2, 4).Select(i => Make("Panel" + i, menuCanvas.transform).Off()).ToArray();
        GameObject codex = Make("CodexPanel", menuCanvas.transform, typeof(CodexPanel)).Off();
        foreach (GameObject panel in new[] { settings, codex })
        {
            Button("BackButton", panel.transform, menu, "OpenPanel", -800, 450, "Back", 0);
        }
        menu.panels = new[] { pause, settings }.Concat(panels).Append(codex).ToArray();
        string[] tabs = { "Heroes", "Companions", "Items", "Trinkets", "Monsters", "Bosses" };
        for (int i = 0; i < tabs.Length; i++)
        {
            // Six tabs at x -500 to 500 pass indexes 0 to 5 to OpenTab, in the order of tabs.
            Button(tabs[i] + "Tab", codex.transform, codex.Get<CodexPanel>(), "OpenTab", -500 + 200 * i, 450, tabs[i], i);
        }
        CodexPanel codexPanel = codex.Get<CodexPanel>();
        GameObject scroll = Make("CodexScrollView", codex.transform, typeof(ScrollRect));
        codexPanel.scrollRect = scroll.Get<ScrollRect>();
        codexPanel.CardListTransform = Make("CardList", scroll.transform).transform;
        // The scroll content is the CardList transform cast to RectTransform, the same cast that
        // At relies on.
        codexPanel.scrollRect.content = (RectTransform)codexPanel.CardListTransform;
        codexPanel.heroList = heroList;
        codexPanel.heroCardPrefab = heroCardPrefab;
        codexPanel.companionList = companionList;
        codexPanel.companionCardPrefab = companionCardPrefab;
        codexPanel.itemList = itemList;
        codexPanel.itemCardPrefab = itemCardPrefab;
        codexPanel.monsterList = monsterList;
        codexPanel.monsterCardPrefab = monsterCardPrefab;
        codexPanel.trinketList = trinketList;
        // The codex uses trinketCodexPrefab, a separate template built the same way as
        // trinketPrefab.
        codexPanel.trinketPrefab = trinketCodexPrefab;
        codexPanel.bossList = bossList;
        codexPanel.bossCardPrefab = bossCardPrefab;
        board.codexPanel = codex;
        return menuCanvas;
    }

    /// <summary>
    /// The settings panel (menu panel 1): a tab row with a highlight child 0, one content per tab, the controls,
    /// each wired to its handler. Settings sits on the canvas, which is active when the board loads, so its
    /// Start applies the saved settings then.
    /// </summary>
    static GameObject BuildSettings(Transform menu)
    {
        GameObject panel = Make("SettingsPanel", menu).Off();
        // The panel hangs under the menu canvas, but Settings goes on menu.parent, which is the
        // game canvas.
        Settings settings = menu.parent.gameObject.Add<Settings>();
        string[] names = { "Gameplay", "Audio", "Controls", "Graphics" };
        // Four tab buttons at x -300 to 300 pass 0 to 3 to OpenPanel on Settings.
        settings.tabs = names.Select((n, i) => Button(n + "Tab", panel.transform, settings, "OpenPanel", -300 + 200 * i, 300, n, i).gameObject).ToArray();
        foreach (GameObject tab in settings.tabs)
        {
            // Highlight becomes child 0, pushing the tab's label to child 1.
            Make("Highlight", tab.transform, typeof(Image)).transform.SetSiblingIndex(0);
        }
        // The index into contents is the tab number used in controls: 0 Gameplay, 1 Audio, 2
        // Controls, 3 Graphics. Controls gets only the control icon.
        settings.contents = names.Select(n => Make(n, panel.transform)).ToArray();
        var controls = new (int tab, string name, Type type, string handler)[]
        {
            (0, "Language", typeof(TMP_Dropdown), "Settings_GamePlay_ChangeLanguage"), (0, "TutorialToggle", typeof(Toggle), "Settings_GamePlay_ChangeTutorialToggle"),
            (0, "InputDevice", typeof(TMP_Dropdown), "Settings_GamePlay_ChangeInputMode"), (0, "CameraSensitivity", typeof(Slider), "Settings_GamePlay_ChangeCameraSensitivity"),
            (0, "CameraMode", typeof(TMP_Dropdown), "Settings_GamePlay_ChangeCameraMode"), (1, "MasterVolume", typeof(Slider), "Settings_Audio_ChangeMasterVolume"),
            (1, "TrackVolume", typeof(Slider), "Settings_Audio_ChangeTrackVolume"), (1, "SoundEffects", typeof(Slider), "Settings_Audio_ChangeSoundEffects"),
            (1, "SpeechVolume", typeof(Slider), "Settings_Audio_ChangeSpeechVolume"), (1, "AutismFilter", typeof(Toggle), "Settings_Audio_ChangeAutismToggle"),
            (3, "Fullscreen", typeof(Toggle), "Settings_Graphics_ChangeFullscreen"), (3, "GraphicsQuality", typeof(TMP_Dropdown), "Settings_Graphics_ChangeGraphicsQuality"),
            (3, "VSync", typeof(Toggle), "Settings_Graphics_ChangeVSync"), (3, "ShadowQuality", typeof(TMP_Dropdown), "Settings_Graphics_ChangeShadowQuality"),
            (3, "VFXQuality", typeof(TMP_Dropdown), "Settings_Graphics_ChangeVFXQuality"), (3, "PostProcessing", typeof(TMP_Dropdown), "Settings_Graphics_ChangePostProcessing"),
        };
        foreach (var (tab, name, type, handler) in controls)
        {
            // components[1] is the single control type passed to Make, since the entry before it
            // is the component the object starts with. Set then needs a Settings field named after
            // each control.
            Component input = Make(name, settings.contents[tab].transform, type).components[1];
            Set(settings, name, input);
            // The handler takes the control itself, as the scene wires its value-changed event.
            ((input as Slider)?.onValueChanged ?? (input as Toggle)?.onValueChanged ?? ((TMP_Dropdown)input).onValueChanged).AddPersistentListener(settings, handler, input);
        }
        settings.RenderPipelineAssets = new[] { "Low", "Medium", "High" }.Select(n => new UnityEngine.Rendering.RenderPipelineAsset { name = n }).ToArray();
        ControlButton control = Make("ControlIcon", settings.contents[2].transform, typeof(Image), typeof(ControlButton)).Get<ControlButton>();
        control.ControlImage = control.Get<Image>();
        // Each sprite is named after the ControlButton field it fills.
        foreach (string icon in new[] { "KeyboardControlIcon", "XboxControlIcon", "PlaystationControlIcon", "SteamDeckControlIcon" })
        {
            Set(control, icon, new Sprite(icon));
        }
        Set(settings, "ControlButtons", new[] { control });
        return panel;
    }

    // ---- helpers ----

    /// <summary>A new object under parent (a scene root, or an asset when parent is one), with components.</summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // The parent is set with worldPositionStays false, so At's localPosition is measured
            // from the parent.
            go.transform.SetParent(parent, false);
        }
        // Components are added in argument order.
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>A template (an asset, outside the scene), built the same way.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        // Unlike Make, this uses EngineLoop.NewPrefab and records the object in prefabs for the
        // Defaults pass in MakeAssets.
        GameObject go = EngineLoop.NewPrefab(name);
        prefabs.Add(go);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// Without width and height the size is 100 by 100. The object's transform has to be a
    /// RectTransform for the cast.
    /// </summary>
    static GameObject At(this GameObject go, float x, float y, float width = 100, float height = 100)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static GameObject Off(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static GameObject Tag(this GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    static T Get<T>(this GameObject go)
    {
        return go.GetComponent<T>();
    }

    static T Get<T>(this Component c)
    {
        return c.gameObject.GetComponent<T>();
    }

    static T Add<T>(this GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Makes a TMP_Text object with its text set. Callers chain At or Add onto the returned object.
    /// </summary>
    static GameObject Text(string name, Transform parent, string text)
    {
        GameObject go = Make(name, parent, typeof(TMP_Text));
        go.Get<TMP_Text>().text = text;
        return go;
    }

    /// <summary>A button with a text child 0 and its hover and press sounds, its click wired to target.method as the scene wires it.</summary>
    static Button Button(string name, Transform parent, UnityEngine.Object target, string method, float x, float y, string label, int? argument = null)
    {
        // The button is 200 by 60 with its label at child 0. A null target leaves the click
        // unwired, so the caller can Wire it to a component made after the button.
        GameObject go = Make(name, parent, typeof(Image), typeof(Button), typeof(ButtonSFX)).At(x, y, 200, 60);
        Text("Text", go.transform, label);
        if (target != null)
        {
            Wire(go.Get<Button>(), target, method, argument);
        }
        return go.Get<Button>();
    }

    static void Wire(Button button, UnityEngine.Object target, string method, int? argument = null)
    {
        // argument is passed along with the target and method name. Callers use it for run ids and
        // for panel or tab indexes.
        button.onClick.AddPersistentListener(target, method, argument);
    }

    /// <summary>A dice slot: DiceSlot for parentCard, tagged DiceSlot, with a trigger box and a hidden label child.</summary>
    static GameObject Slot(string name, Transform parent, GameObject parentCard, float x, float y)
    {
        // The slot is 90 by 90, tagged DiceSlot, and holds the shared conditionMetSprite.
        // parentCard may be null, as in Group's slots.
        GameObject go = Make(name, parent, typeof(DiceSlot), typeof(Image), typeof(BoxCollider2D), typeof(CanvasGroup)).At(x, y, 90, 90).Tag("DiceSlot");
        go.Get<DiceSlot>().parentCard = parentCard;
        go.Get<DiceSlot>().conditionMetSprite = conditionMetSprite;
        go.Get<BoxCollider2D>().isTrigger = true;
        // The Label child starts hidden.
        Text("Label", go.transform, "").Off();
        return go;
    }

    /// <summary>Every component of the object and its children.</summary>
    static IEnumerable<Component> Tree(GameObject go)
    {
        // Depth-first: the object's own components, then each child's tree in child order.
        return go.components.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
    }

    /// <summary>Sets a serialized field by name, as the scene file would (private [SerializeField] ones too).</summary>
    static void Set(object target, string field, object value)
    {
        {
            // Looks the field up only on the runtime type, where private fields declared on a base
            // class are not found. If no field matches, GetField returns null and the call throws,
            // so every name passed here has to match a field.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// One AudioSource template child (named after the field, with "Sound", its clip named after the field) for
    /// each AudioSource field of the manager; each per-sound volume of the manager (its [Range] fields) at 0.8.
    /// </summary>
    static void AudioTemplates(MonoBehaviour manager)
    {
        // GetFields() without flags returns only public fields, so only public AudioSource fields
        // get a template.
        foreach (FieldInfo field in manager.GetType().GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            // For a field named "click", the child would be "clickSound" and its clip "click".
            AudioSource source = Make(field.Name + "Sound", manager.transform, typeof(AudioSource)).Get<AudioSource>();
            source.clip = Clip(field.Name);
            field.SetValue(manager, source);
        }
        foreach (FieldInfo field in manager.GetType().GetFields().Where(f => f.GetCustomAttribute<RangeAttribute>() != null))
        {
            // The value is a boxed float, so every [Range] field of the manager has to be a float.
            field.SetValue(manager, 0.8f);
        }
    }

    /// <summary>
    /// What the engine's serialization gives a loaded object: no null strings, lists, arrays or
    /// plain serializable class fields, in its own fields and in the rows of its lists.
    /// </summary>
    static void Defaults(object target, int depth)
    {
        // Stops on null, beyond depth 3, on Transforms, and at the top level on anything that is
        // not a MonoBehaviour or ScriptableObject. Rows at depth 1 to 3 may be any object.
        if (target == null || depth > 3 || target is Transform || !(target is MonoBehaviour || target is ScriptableObject || depth > 0))
        {
            return;
        }
        // Walks from the runtime type up to the first type from the engine's assembly, or to
        // object, so fields of engine base classes are left alone. DeclaredOnly keeps each level's
        // fields from being visited twice.
        for (Type type = target.GetType(); type != null && type.Assembly != typeof(MonoBehaviour).Assembly && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Visits only the fields the engine would serialize: public fields and private
                // [SerializeField] ones, excluding [NonSerialized].
                if (f.GetCustomAttribute<NonSerializedAttribute>() != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                {
                    continue;
                }
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    // A null string becomes "", an array becomes an empty array, and a List<T>
                    // becomes an empty list. A [Serializable] plain class with a parameterless
                    // constructor becomes a new instance, while engine objects, delegates and
                    // anything else stay null.
                    value = ft == typeof(string) ? ""
                        : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
                        : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(ft)
                        : ft.IsClass && !ft.IsAbstract && ft.GetCustomAttribute<SerializableAttribute>() != null && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft)
                        : null;
                    // When the result is null, this write leaves the field as it was.
                    f.SetValue(target, value);
                }
                if (value is IList list && !(value is Array))
                {
                    foreach (object row in list)
                    {
                        // Each row of a list, whether existing or just created, is visited one
                        // level deeper. For example, a list asset at depth 0 has rows at 1, a
                        // class inside a row is at 2, and a list inside that class is at 3, while
                        // anything at depth 4 is skipped. Arrays are not walked.
                        Defaults(row, depth + 1);
                    }
                }
                else if (value != null && !(value is string) && !(value is Array) && ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft))
                {
                    // Other plain class values, such as a nested serializable object, are visited
                    // one level deeper. Strings, arrays and engine objects are not.
                    Defaults(value, depth + 1);
                }
            }
        }
    }
}
