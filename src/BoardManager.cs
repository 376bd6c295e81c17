/*
 * Holds the board's shared run state (coin totals, roll and turn counters, per-item flags, prefab
 * and UI references) and ties the on-screen buttons to the game state. Awake subscribes to
 * GameManager.OnGameStateChanged, and OnDestroy unsubscribes. On each state change,
 * GameManagerOnGameStateChanged sets the roll and end-turn buttons, the defeat and victory panels,
 * and the card-selection buttons. Update runs only in the scene with build index 1. There it polls
 * the keyboard for rolling or ending the turn behind a cooldown, and it keeps End Turn disabled
 * while a card is folding. KeepCardOnClick closes a selection: it clears the offered cards, ends
 * and advances the stage, and moves the game to DealingCards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public partial class BoardManager : MonoBehaviour
{
    #region GameObjects & Transforms

    public GameObject trinketPrefab;
    public GameObject trinketLockedPrefab;
    public Transform trinketSlotsParentTransform;

    /// <summary>
    /// Read in Start from the saved "Language" preference, which falls back to 0 when no value is
    /// stored.
    /// </summary>
    public int currentLanguageIndex;

    [SerializeField] GameObject grantedItemBountyPoster;
    public GameObject dungeonLogButton;

    public GameObject grantedItemBeetleOfOdds;
    public GameObject grantedItemForlornsMask;

    int numOfEnemiesAttackedThisStage;
    int numOfRedDiceBeforeTripling;
    int numOfBlueDiceBeforeTripling;
    public int d6SetBonusCoinAmount;

    public int lastCompanionId;
    public int turnCounter;
    public int amountOfTrinketsToUnlock;
    public int numOfSlotsToBeCompletedBySeerNextStage;

    public bool didTakeDamageThisStage;
    public int amountOfSilverCoinsDroppedThisStage;
    public int amountOfSilverCoinsDroppedLastStage;
    public int numOfEnemiesFoldedThisStage;
    public GameObject selectedDice;
    [HideInInspector]
    public GameObject doubleDiceSlotPrefab, tripleDiceSlotPrefab;
    public int totalRollCount;
    public int totalTurnCount;
    public int inStageCounter;
    public Slider turnMeter;
    public int dungeonMasterSpawnRoll;
    public string lastDroppedDiceName;
    /// <summary>
    /// Update enables the undo button only while this is non-null and the game is in the PlayerTurn
    /// state.
    /// </summary>
    public Transform lastCompletedDiceSlot;
    public string lastCompletedUpgradeCard;
    public GameObject d6Set;
    public GameObject rerollItemsParent;
    public GameObject rerollItemsPrefab;
    public GameObject lastAcquiredItemPrefab;
    public Transform lastAcquiredItemPos;
    [HideInInspector]
    public bool isShortcutUsed;
    public bool didReroll;
    public int rerollCount;
    public bool isDungeonMasterSummoned;
    public bool didBossSpawnMinion;
    public bool didMinibossSpawnMinion;
    
    public int goldAmount;
    public int silverAmount;
    [HideInInspector]
    public Image silverImage;
    [HideInInspector]
    public int silverConversionRate;
    public int goldFallCounter;
    public TMP_Text goldAmountText;
    public TMP_Text silverAmountText;
    public GameObject defeatPanel;
    public GameObject victoryPanel;
    public GameObject codexPanel;
    public TMP_Text stageInstructionText;
    /// <summary>
    /// KeepCardOnClick adds one to this for each kept card unless isRoninsHeadbandItemUsed is set.
    /// For example, 3 becomes 4, and the roll button text is then refreshed.
    /// </summary>
    public int rollAmount;
    public float diceMovementSpeed;
    public Button rollDiceButton;
    public Button endTurnButton;
    public Button keepCardButton;
    public Button companionPassButton;
    public Button passButton;
    public Button enterButton;
    public Button undoButton;
    public GameObject heroSelectionPanelScrollView;
    public GameObject heroSelectionPanelContent;
    public GameObject trinketSelectionPanel;
    public GameObject heroSelectionPanelScrollbar;
    public GameObject heroSelectionPanelBackButton;
    public Transform heroCardSlot;
    public Transform upgradeCardSlot;
    public Transform companionCardSlot;
    public GameObject diceHolder;
    public Transform trinketsInInventoryParent;
    /// <summary>
    /// Fetched in Awake from the same GameObject. IncreaseCurrentStage, the state handler and
    /// KeepCardOnClick all dereference it, so a missing RunInfoParser component makes them throw.
    /// </summary>
    RunInfoParser runInfoParser;
    public float diceScalingRatio;
    public GameObject codexDetailsPrefab;
    public GameObject coinPrefab;
    public GameObject silverCoinPrefab;
    public GameObject goldCoinLootPrefab;
    public GameObject itemPrefab;
    public GameObject randomlyAcquiredItemPrefab;
    public GameObject passiveItemPrefab;
    public GameObject logMessagePrefab;
    public GameObject healFXPrefab;
    public GameObject dismantleFXPrefab;
    public GameObject shieldUpFXPrefab;
    public GameObject damageUpFXPrefab;
    public GameObject silencedFXPrefab, explosionPrefab;
    public GameObject diceSlotFramePrefab;
    public GameObject tutorialDiceSlotFramePrefab;
    public GameObject monsterFramePrefab;
    public GameObject itemSlotsParent;
    public Transform bagOfGold;
    public Transform bagOfSilver;
    public Transform inventoryContent;
    public Transform inventoryButton;
    public Transform dungeonLogContent;
    public GameObject inventoryIndicator;
    /// <summary>
    /// Starts at Time.time in Awake, grows by Time.deltaTime every frame in Update, and is reset to
    /// 0 after a keyboard roll or end turn. Space is accepted only once it reaches time.
    /// </summary>
    public float timer;

    #endregion

    #region Item Functions

    [HideInInspector]
    public bool isShieldItemUsed, isShinyShieldItemUsed, isStrawberryItemUsed, isShinyStrawberryItemUsed, isHammerItemUsed, isShinyHammerItemUsed, isSunstoneItemUsed, isSagesTeaItemUsed, isGoblinsEyeItemUsed, isCloakItemUsed;
    [HideInInspector]
    public bool isRustyLocketItemUsed, isShinyRustyLocketItemUsed, isAceydeuceyRelicItemUsed, isCrawlersWatchItemUsed, isTradersManualItemUsed, isGasLanternItemUsed, isTornContractItemUsed;
    [HideInInspector]
    public bool isDragonsHornItemUsed;
    public bool isLuckyHatItemUsed;
    [HideInInspector]
    public bool didUseDragonsHornThisStage;
    [HideInInspector]
    public bool isSharksTeethItemUsed, isReapersContractItemUsed, isSuspiciousShinyPotionItemUsed;
    [HideInInspector]
    public bool isHeartShapedBoxItemUsed, isShinyHeartShapedBoxItemUsed, isBlueMedalItemUsed, isBalanceCharmItemUsed;
    [HideInInspector]
    public bool isLostCouponItemUsed, isGarlicItemUsed, isShinyGarlicItemUsed, isWealthTalismanItemUsed, isDiceCharmItemUsed, isShapelessKeyItemUsed, isMonocleItemUsed, isShinyMonocleItemUsed, isPotItemUsed;
    [HideInInspector]
    public bool isMagiciansLicenseItemUsed, isCrystalToothItemUsed, isPactOfSacrificeItemUsed, isVirtuososCookbookItemUsed, isBoobyTrapItemUsed, isGamblersPurseItemUsed, isGoldenWhipItemUsed, isOrbOfOverkillItemUsed, isTwinsIdolItemUsed, isDiceOfNeedItemUsed, isShinyDiceOfNeedItemUsed,
                            isDuelistsCloakItemUsed, isTripleDaggersItemUsed, isGhostCoinItemUsed, isGoldChestItemUsed, isSilverEngravedPauldronItemUsed, isPaladinsPrayerbookItemUsed, isNomadsFlintstoneItemUsed, isFamilyHeirloomItemUsed, isDrakeEmblemItemUsed, isObsidianPlateItemUsed, isAntPendantItemUsed,
                            isHomingArrowItemUsed, isLyreItemUsed, isTwinsTokenItemUsed, isShieldOfRevengeItemUsed, isFairyInACageItemUsed, isSlumberTreeTwigItemUsed, isSleepingBagItemUsed, 
                            isConjurersContractItemUsed, isWishboneItemUsed, isCloudAmethystItemUsed, isTaintedRubyItemUsed, isLuckstoneItemUsed, isHeartInAJarItemUsed;
    [HideInInspector]
    public bool isSwiftGlovesItemUsed, isBurglarsHelmItemUsed, isPerfectionistsHairpinItemUsed, isSilverEyeItemUsed, isTuningDaggerItemUsed, isEarringsOfFateItemUsed, isParryingShieldItemUsed, isBountyPosterItemUsed;
    [HideInInspector]
    public bool isGriffonsClawItemUsed, isShinyGriffonsClawItemUsed, isMidasGlovesItemUsed, isChameleonTailItemUsed, isEmperorsEggItemUsed, isHealersDiaryItemUsed, isSpellTomeItemUsed, isBriarSwordItemUsed;
    /// <summary>
    /// When isRoninsHeadbandItemUsed is set, a companion selection with no kept companion shows
    /// companionPassButton, and KeepCardOnClick skips the extra roll.
    /// </summary>
    [HideInInspector]
    public bool isRoninsHeadbandItemUsed, isExilesFanItemUsed, isTemplarsHelmetItemUsed, isShinyTemplarsHelmetItemUsed, isBattleAxeItemUsed, isShinyBattleAxeItemUsed;

    [HideInInspector]
    public bool isFluteItemUsed, isRodOfWantItemUsed, isPickpocketsFakeStoneItemUsed, isSunDraughtItemUsed, isLucentDaggerItemUsed;
    public bool didUseLucentDaggerThisTurn;
    [HideInInspector]
    public bool canDealDoubleToTotalSlots;
    [HideInInspector]
    public int knightDoubleDamageMultiplier;
    [HideInInspector]
    public bool isRollAmountModified;
    [HideInInspector]
    public int rollAmountModificationCounter;
    [HideInInspector]
    public bool canEnchantDice;
    [HideInInspector]
    public bool canDoubleRoll;
    [HideInInspector]
    public bool didMissionaryUseInfluence;
    public bool didSavantUseSpecialAbility;
    public bool isProtectedFromAttacks;
    public int amountOfSilverPeasantWillGrant;
    public bool canFoldMinotaur;
    public bool canBreakShield;

    #endregion

    #region Sprite Variantions

    public Sprite lockedSlotSprite;
    public Sprite specialDiceSlotSprite, redSpecialDiceSlotSprite, blackSpecialDiceSlotSprite, anySprite, doubleSprite, tripleSprite, slotBG;
    public Sprite bleedingIcon, burningIcon, poisonedIcon, shockedIcon;
    public Sprite shapeShifterPhase2Sprite, shapeShifterPhase3Sprite, miniBossCardbackSprite;

    #endregion

    #region Statistics

    [HideInInspector]
    public int numOfD6SlotCompleted, numOfDungeonMastersSpawned;
    [HideInInspector]
    public int numOfRedDiceRolled, numOfBlueDiceRolled, numOfOrangeDiceRolled, numOfGrayDiceRolled;
    /// <summary>
    /// Cooldown threshold for the Space key, compared against timer. With time at 0.5, a second
    /// Space press is ignored until about half a second of frames has passed.
    /// </summary>
    public float time;

    #endregion

    /// <summary>
    /// The event is static, so it outlives this component. The matching unsubscribe in OnDestroy
    /// keeps the event from calling this handler on a destroyed board.
    /// </summary>
    private void Awake()
    {
        GameManager.OnGameStateChanged += GameManagerOnGameStateChanged;
        runInfoParser = gameObject.GetComponent<RunInfoParser>();
        timer = Time.time;
    }

    /// <summary>
    /// Sets an absolute total rather than adding a delta: with goldAmount at 10,
    /// ChangeGoldAmount(15) leaves 15. The displayed text is then refreshed.
    /// </summary>
    public void ChangeGoldAmount(int newGoldAmount)
    {
        goldAmount = newGoldAmount;
        UpdateGoldAmountText();
    }

    private void OnDestroy()
    {
        GameManager.OnGameStateChanged -= GameManagerOnGameStateChanged;
    }

    /// <summary>
    /// Reads the slash VFX index from the first child of heroCardSlot. GetChild(0) throws if no
    /// hero card has been placed in the slot yet.
    /// </summary>
    public int GetDamageVFXIndex()
    {
        return heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().slashVFX;
    }
    /// <summary>
    /// Increments the stage first and then picks the music intensity from the new value. Stages
    /// below 10 give 0, 10 to 19 give 1, 20 to 34 give 2, and 35 or more give 0 again. For example,
    /// stage 19 advances to 20 and selects intensity 2.
    /// </summary>
    public void IncreaseCurrentStage()
    {
        runInfoParser.currentStage += 1;

        if (runInfoParser.currentStage < 10)
        {
            Music.instance.ChangeMusicIntensity(0);
        }
        else if (runInfoParser.currentStage >= 10 && runInfoParser.currentStage < 20)
        {
            Music.instance.ChangeMusicIntensity(1);
        }
        else if (runInfoParser.currentStage >= 20 && runInfoParser.currentStage < 35)
        {
            Music.instance.ChangeMusicIntensity(2);
        }
        else
        {
            Music.instance.ChangeMusicIntensity(0);
        }
    }

    void GameManagerOnGameStateChanged(GameState state)
    {
        // Roll and End Turn can be pressed only during PlayerTurn. Update re-evaluates End Turn
        // every frame as well.
        rollDiceButton.interactable = (state == GameState.PlayerTurn);
        endTurnButton.interactable = (state == GameState.PlayerTurn);
        defeatPanel.SetActive(state == GameState.Defeat);
        victoryPanel.SetActive(state == GameState.Victory);

        UpdateStageInstructionText(state);

        // Add functions to be called on state changes
        #region  
        if (state == GameState.SelectingCards && runInfoParser.selectionSlots.Any(slot => slot.GetChild(0).name.StartsWith("Upgrade")) && upgradeCardSlot.childCount > 0)
        {
            // The first three branches only switch buttons on. The buttons are hidden again only
            // when a state other than these selection cases reaches the final else branch.
            keepCardButton.gameObject.SetActive(true);
        }
        else if (state == GameState.SelectingCards && runInfoParser.selectionSlots.Any(slot => slot.GetChild(0).name.StartsWith("Companion")))
        {
            // A companion can be kept only once one sits in companionCardSlot. Otherwise, the pass
            // option appears only when the headband flag is set.
            if (companionCardSlot.childCount > 0)
            {
                keepCardButton.gameObject.SetActive(true);
            }
            else if (isRoninsHeadbandItemUsed)
            {
                companionPassButton.gameObject.SetActive(true);
            }
        }
        else if (state == GameState.SelectingCards && runInfoParser.selectionSlots.Any(slot => slot.GetChild(0).name.StartsWith("Item")))
        {
            // Item selections always offer a pass and start the gold fall at the moment the state
            // is entered.
            passButton.gameObject.SetActive(true);
            StartGoldFall();
        }
        else
        {
            // Every other state, including a selection that matches none of the cases above, hides
            // all three selection buttons.
            keepCardButton.gameObject.SetActive(false);
            passButton.gameObject.SetActive(false);
            companionPassButton.gameObject.SetActive(false);
        }
        #endregion
    }

    void Start()
    {
        currentLanguageIndex = Save.instance.PlayerPrefs.GetInt("Language", 0);

        // End Turn starts hidden, and the roll button's label is set to match the starting
        // rollAmount.
        endTurnButton.gameObject.SetActive(false);
        UpdateRollButtonText();
    }

    void Update()
    {
        // All the per-frame polling below is limited to the scene with build index 1, so it does
        // nothing in any other scene.
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            // Undo needs both the player's turn and a recorded last completed dice slot.
            undoButton.interactable = GameManager.Instance.state == GameState.PlayerTurn && lastCompletedDiceSlot != null;

            #region Cheat Code
            // Holding either Shift and pressing P during the player's turn completes every unmet
            // dice slot on Monster or Boss cards, except slots named "DamageSlot".
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.P) && GameManager.Instance.state == GameState.PlayerTurn)
                {
                    foreach (GameObject slot in GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => (slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Monster") || slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Boss")) && !slot.GetComponent<DiceSlot>().isConditionMet && slot.name != "DamageSlot"))
                    {
                        slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                    }
                }
            }
            #endregion

            #region Roll / Undo Dice

            timer += Time.deltaTime;

            // Space prefers rolling. It ends the turn only when the roll button is unusable or
            // inactive, and each successful action resets the cooldown.
            if (timer >= time && Input.GetKeyDown(KeyCode.Space))
            {
                if (rollDiceButton.GetComponent<Button>().interactable && (rollDiceButton.GetComponent<Button>().gameObject.activeInHierarchy == true))
                {
                    RollDiceOnClick();
                    timer = 0;
                }
                else if (endTurnButton.GetComponent<Button>().interactable && (endTurnButton.GetComponent<Button>().gameObject.activeInHierarchy == true))
                {
                    // End Turn waits while any dice is still snapping into a slot. In that case
                    // the press is ignored and the cooldown is not reset.
                    if (!GameObject.FindGameObjectsWithTag("Dice").Any(dice => dice.GetComponent<Dice>().isGettingSnappedToSlot))
                    {
                        EndTurnOnClick();
                        timer = 0;
                    }
                }
            }
            #endregion

            #region Disable End Turn Button if Monster or Boss is Folding

            // This check runs every frame: End Turn is interactable whenever nothing is folding
            // during the player's turn, as GameManagerOnGameStateChanged sets it.
            if (GameObject.FindGameObjectsWithTag("MonsterCard").Any(monster => monster.GetComponent<MonsterCardInfo>().isGettingFolded) || GameObject.FindGameObjectsWithTag("BossCard").Any(boss => boss.GetComponent<BossCardInfo>().isGettingFolded))
            {
                endTurnButton.interactable = false;
            }
            else
            {
                endTurnButton.interactable = GameManager.Instance.state == GameState.PlayerTurn;
            }
            #endregion
        }
    }

    /// <summary>
    /// Each offered card fades to transparent over 0.25 seconds and is destroyed in the completion
    /// callback. The callback reads GetChild(0) only when it fires, and each callback captures its
    /// own slot from the foreach.
    /// </summary>
    public void KeepCardOnClick()
    {
        foreach (Transform slot in runInfoParser.selectionSlots)
        {
            LeanTween.alphaCanvas(slot.GetChild(0).GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => { Destroy(slot.GetChild(0).gameObject); });
        }

        // The stage-end procedure runs before the stage counter advances, and the state change
        // comes last. So the DealingCards handler, which hides the selection buttons, sees the
        // updated stage and roll amount.
        ExecuteStageEndProcedure();
        IncreaseCurrentStage();

        if (!isRoninsHeadbandItemUsed)
        {
            rollAmount += 1;
            UpdateRollButtonText();
        }

        GameManager.Instance.UpdateGameState(GameState.DealingCards);
    }
}
