/*
 * Runs one monster card on the board. It copies a MonsterCard record into UI fields, turns each
 * dice-slot name into a sprite and a rule, and reacts once every slot is met. At that point it
 * folds the card, applies card-specific and item effects, and drops coins. Awake caches the
 * BoardManager on the "Board" object and its LocalizationSuffixManager; Start then fills the card
 * and builds the flattened slot list that resets, silencing and elite upgrades work on. Much state
 * lives on BoardManager and is shared with other cards: activeMonsters, roll counts, silver
 * totals, item flags and the last-dropped-dice fields, which several branches clear after they
 * act. Hero and companion abilities reach this card through pointer clicks, and status effects
 * arrive through UpdateMonsterState, which stacks turn counts and raises a static event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The three pointer interfaces let the card receive targeted hero and companion abilities on click
/// and give hover feedback. The GameObject name of each dice slot is its definition, so renaming a
/// slot and calling ParseDiceSlotInfo changes what the slot requires.
/// </summary>
public class MonsterCardInfo : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Set in Awake and dereferenced by almost every method, so this component assumes a GameObject
    /// named "Board" with a BoardManager exists before it wakes.
    /// </summary>
    private BoardManager boardManager;
    /// <summary>
    /// Accumulated turns per status. The Handle methods add to an existing entry rather than
    /// replace it, so Poisoned for 2 turns and then 3 more leaves 5.
    /// </summary>
    public SerializedDictionary<MonsterState, int> monsterStates = new SerializedDictionary<MonsterState, int>();
    /// <summary>
    /// The record the card is filled from. For cards 2008, 2010 and 2019 it is swapped for another
    /// record after folding, and FillMonsterCardInfo runs again so every field follows the new
    /// record.
    /// </summary>
    public MonsterCard monster;
    /// <summary>
    /// Copied from the record in FillMonsterCardInfo. Fold, attack, unfold and coin logic all
    /// branch on specific values of this id.
    /// </summary>
    public int cardId;
    public string monsterName;
    /// <summary>
    /// True from the moment all conditions are met until the fold rotation completes, which covers
    /// the 0.35 second Invoke delay plus the 0.25 second tween.
    /// </summary>
    public bool isGettingFolded;
    /// <summary>
    /// This and the two localized fields below are read by reflection from record fields whose
    /// names carry the language suffix. The description also decides whether the info icon is
    /// shown.
    /// </summary>
    public string localizedMonsterName;
    public string localizedDescription;
    public string localizedLoreDescription;
    public TMP_Text monsterNameText;
    public Image CardFront;
    public Sprite CardFront_minibossSprite;
    public Sprite CardFront_eliteMonsterSprite;
    public GameObject EliteIcon;
    public GameObject MinibossIcon;
    public Image CardTitle;
    /// <summary>
    /// Top-level slots in the same order as DiceSlot1, DiceSlot2 and DiceSlot3 on the record.
    /// FillMonsterCardInfo names slot i from diceSlotInfo[i], so this list must not be longer than
    /// the names appended there.
    /// </summary>
    public List<GameObject> diceSlots = new List<GameObject>();
    public int remainingTurns;
    /// <summary>
    /// Copied from the record. Tier 9 gives the miniboss look and two gold coins, tier 10 has its
    /// own coin rules, and tiers 1 to 5 set the elite bonuses in IncreaseDamageAndTotalSlots.
    /// </summary>
    public int tier;
    public Image monsterImage;
    public List<Image> monsterStateIcons;
    /// <summary>
    /// Used as an index into damageSprites when the card is filled, and as the amount dealt by
    /// DealDamage and by the fold effects of several cards.
    /// </summary>
    public int damage;
    public int totalDismantleValue;
    public int actualDamage;
    public GameObject damageSlot;
    public bool includesSpecial;
    public bool willFold;
    public bool isFirstAttacker;
    public bool immuneToDoT;
    public bool immuneToPoisonAndShock;
    public string description;
    public bool isSilenced;
    /// <summary>
    /// Set as soon as the fold animation starts and cleared as soon as the unfold starts.
    /// CheckIfAllConditionsAreMet and the silence methods use it to avoid acting on a face-down
    /// card.
    /// </summary>
    public bool isFolded;
    /// <summary>
    /// Holds the record's three slot names while the card is filled, then Start replaces them with
    /// the names of the flattened slots. The Conjurer's Contract reset restores slot names from
    /// this list by index.
    /// </summary>
    public List<string> diceSlotInfo = new List<string>();
    public GameObject silencedIcon;
    public GameObject immuneToDoTIcon;
    public GameObject immuneToPoisonAndShockIcon;
    /// <summary>
    /// Every coin this card spawned, silver or gold, kept so FadeAndDestroySilverCoins can fade and
    /// remove them later.
    /// </summary>
    public List<GameObject> droppedCoins = new List<GameObject>();
    
    /// <summary>
    /// Flattened view of the active slots. Each Double or Triple container is replaced by its
    /// individual parts and "Connector" pieces are left out, so one entry is one droppable target.
    /// </summary>
    public List<GameObject> diceSlotsWithSiblings = new List<GameObject>();
    
    /// <summary>
    /// Runs parallel to diceSlotsWithSiblings and stores each slot's isConditionMet as it was when
    /// UpdateDiceSlotStatus last ran. It is not updated when slots change later.
    /// </summary>
    public List<bool> diceSlotStates = new List<bool>();

    [HideInInspector]
    public MonsterState[] states;
    private LocalizationSuffixManager localizationSuffixManager;
    public GameObject infoIcon;
    public GameObject infoIcon_gray;
    public bool willUnfold;

    /// <summary>
    /// Static, so one subscriber hears state changes from every card. It is raised on every
    /// UpdateMonsterState call, including calls the immunity flags rejected.
    /// </summary>
    public static event Action<MonsterState> OnMonsterStateChanged;

    /// <summary>
    /// Runs before Start, so FillMonsterCardInfo can use both cached references. If no "Board"
    /// object exists, GameObject.Find returns null and the GetComponent call throws.
    /// </summary>
    private void Awake()
    {
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        localizationSuffixManager = boardManager.gameObject.GetComponent<LocalizationSuffixManager>();
    }

    /// <summary>
    /// The order matters. FillMonsterCardInfo names the slots and creates the Double/Triple prefab
    /// parts, UpdateDiceSlotStatus can only flatten those parts afterwards, and the flattened names
    /// then replace the record names in diceSlotInfo.
    /// </summary>
    private void Start()
    {
        FillMonsterCardInfo();
        UpdateDiceSlotStatus();
        // FillMonsterCardInfo appended the record's three names. Clearing them here keeps
        // diceSlotInfo aligned index for index with diceSlotsWithSiblings; for example, Total7,
        // Double and Exact3 become Total7, the Double prefab's non-Connector part names, then
        // Exact3.
        diceSlotInfo.Clear();
        foreach (GameObject diceSlot in diceSlotsWithSiblings)
        {
            diceSlotInfo.Add(diceSlot.name);
        }
    }

    /// <summary>
    /// Rebuilds both lists from scratch each call and skips inactive slots, such as ones hidden
    /// because their name was empty. For Double and Triple containers it expects the instantiated
    /// prefab at child index 1 and takes that prefab's children, leaving out "Connector".
    /// </summary>
    public void UpdateDiceSlotStatus()
    {
        diceSlotsWithSiblings.Clear();
        diceSlotStates.Clear();
        
        foreach (var slot in diceSlots)
        {
            if (slot.activeInHierarchy)
            {
                if (slot.name == "Double" || slot.name == "Triple")
                {
                    foreach (Transform child in slot.transform.GetChild(1))
                    {
                        if (child.name == "Connector") continue;
                        diceSlotsWithSiblings.Add(child.gameObject);
                        diceSlotStates.Add(child.GetComponent<DiceSlot>().isConditionMet);
                    }
                }
                else
                {
                    diceSlotsWithSiblings.Add(slot);
                    diceSlotStates.Add(slot.GetComponent<DiceSlot>().isConditionMet);
                }
            }
        }
    }

    /// <summary>
    /// Copies the record into fields and UI, then names and parses each top-level slot. It runs
    /// from Start and again when cards 2008, 2010 or 2019 turn into another record, so it appends
    /// to diceSlotInfo rather than replacing it; callers clear the list first.
    /// </summary>
    private void FillMonsterCardInfo()
    {
        cardId = monster.CardId;
        monsterName = monster.Name;
        // The field name is the base name plus the suffix LocalizationSuffixManager gives for the
        // current language index. If the record has no such field, GetField returns null and the
        // GetValue call throws despite the null-forgiving operator.
        localizedMonsterName = (string)monster.GetType()
            .GetField("Name" + localizationSuffixManager!.AddSuffixForLocalization(boardManager.currentLanguageIndex))!
            .GetValue(monster);
        localizedDescription = (string)monster.GetType()
            .GetField("Description" +
                      localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex))!
            .GetValue(monster);
        localizedLoreDescription = (string)monster.GetType()
            .GetField("LoreDescription" +
                      localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex))!
            .GetValue(monster);
        // The info icon only appears for monsters with a non-empty localized description; the
        // hover handler later cross-fades it to its gray version.
        if (localizedDescription != string.Empty)
        {
            infoIcon.SetActive(true);
        }

        monsterNameText.text = localizedMonsterName;
        tier = monster.Tier;
        // Tier 9 marks a miniboss. The card back is expected at child index 3, and its sprite is
        // swapped before the miniboss icon is shown.
        if (tier == 9)
        {
            transform.GetChild(3).GetComponent<Image>().sprite = boardManager.miniBossCardbackSprite;
            MinibossIcon.SetActive(true);
        }
        
        monsterImage.sprite = monster.Image;
        // These three names become the top-level slot names in the loop below. An empty name there
        // hides the slot.
        diceSlotInfo.Add(monster.DiceSlot1);
        diceSlotInfo.Add(monster.DiceSlot2);
        diceSlotInfo.Add(monster.DiceSlot3);
        damage = monster.Damage;
        actualDamage = monster.Damage;
        // damage indexes the sprite array directly, so the record's Damage must be a valid index
        // into damageSprites.
        damageSlot.GetComponent<Image>().sprite = boardManager.damageSprites[damage];
        includesSpecial = monster.IncludesSpecial;
        description = monster.Description;
        // The tooltip sits on the first child of child 3. The Replace chain turns "/z" into a
        // comma and full-width colon, exclamation, question, parenthesis and semicolon characters
        // into their ASCII forms; the codex text in OnPointerClick is cleaned the same way.
        transform.GetChild(3).GetChild(0).GetComponent<ReactToPointer>().TooltipMessage = localizedDescription.Replace("/z", ",").Replace("：", ":")
            .Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        
        // Renaming comes before parsing because ParseDiceSlotInfo reads only the GameObject name.
        // A Double or Triple name also creates its prefab parts during this loop.
        for (var i = 0; i < diceSlots.Count; i++)
        {
            diceSlots[i].name = diceSlotInfo[i];
            ParseDiceSlotInfo(diceSlots[i]);
        }

        // Card 2031 starts with every top-level slot showing the locked sprite and with its
        // colliders off, so no dice can be dropped on it. Its slots are completed through code
        // instead, in CheckIfAllConditionsAreMet.
        if (cardId == 2031)
        {
            for (var i = 0; i < diceSlots.Count; i++)
            {
                diceSlots[i].GetComponent<Image>().sprite = boardManager.lockedSlotSprite;
                diceSlots[i].GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Branches on the slot name. Numeric kinds read their number after a fixed prefix: "Total12"
    /// gives Substring(5) = "12", so sprite index 12 and hp 12. Exact and Lower numbers are 1-based
    /// ("Exact3" uses index 2), and Higher uses Substring(6). Names that match no branch keep their
    /// current look and rule.
    /// </summary>
    public void ParseDiceSlotInfo(GameObject diceSlot)
    {
        if (diceSlot.name.StartsWith("Total"))
        {
            // The shiny potion adds 3 per item held to both the sprite index and the hp. Total7
            // with two potions gives 7 + 3 × 2 = 13. The flag implies the item is in the
            // inventory; without it, FirstOrDefault returns null and the access throws.
            if (boardManager.isSuspiciousShinyPotionItemUsed)
            {
                var suspiciousShinyPotion =
                    boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Suspicious Potion")
                        .FirstOrDefault();
                diceSlot.GetComponent<Image>().sprite =
                    boardManager.totalSprites[
                        int.Parse(diceSlot.name.Substring(5)) +
                        (3 * suspiciousShinyPotion!.GetComponent<ItemInfo>().itemAmount)];
                diceSlot.GetComponent<DiceSlot>().hp =
                    int.Parse(diceSlot.name.Substring(5)) +
                    (3 * suspiciousShinyPotion.GetComponent<ItemInfo>().itemAmount);
                // hp and actualHP both start at the same value here. Other code such as
                // UpdateTotalSlot, the Griffon's Claw effect and card 2050's attack raise them
                // later.
                diceSlot.GetComponent<DiceSlot>().actualHP =
                    int.Parse(diceSlot.name.Substring(5)) +
                    (3 * suspiciousShinyPotion.GetComponent<ItemInfo>().itemAmount);
            }
            else
            {
                diceSlot.GetComponent<Image>().sprite =
                    boardManager.totalSprites[int.Parse(diceSlot.name.Substring(5))];
                diceSlot.GetComponent<DiceSlot>().hp = int.Parse(diceSlot.name.Substring(5));
                diceSlot.GetComponent<DiceSlot>().actualHP = int.Parse(diceSlot.name.Substring(5));
            }

            // Total slots show their number through the sprite, so the text label in child 0 is
            // hidden. The word-based kinds below switch that label on.
            if (diceSlot.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                diceSlot.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        else if (diceSlot.name.StartsWith("Exact"))
        {
            diceSlot.GetComponent<Image>().sprite =
                boardManager.exactDiceSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
        }
        else if (diceSlot.name == "Even")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.evenOddSprites[0];
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text =
                LocalizationManager.instance.Translate("Even");
        }
        else if (diceSlot.name == "Odd")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.evenOddSprites[1];
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Odd");
        }
        else if (diceSlot.name.StartsWith("Lower"))
        {
            diceSlot.GetComponent<Image>().sprite =
                boardManager.lowerSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
        }
        else if (diceSlot.name.StartsWith("Higher"))
        {
            diceSlot.GetComponent<Image>().sprite =
                boardManager.higherSprites[int.Parse(diceSlot.name.Substring(6)) - 1];
        }
        else if (diceSlot.name == "Any")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.anySprite;
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Any");
        }
        else if (diceSlot.name == "Double")
        {
            // A slot named "Double" is either a part inside the pair prefab, whose parent instance
            // name starts with "Double" because Unity clones carry the prefab name, or a top-level
            // slot. A top-level slot becomes an invisible 180×90 container with its collider off,
            // hosting a new prefab instance whose parts take its parentCard.
            if (diceSlot.transform.parent.name.StartsWith("Double"))
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.doubleSprite;
                diceSlot.transform.GetChild(0).gameObject.SetActive(true);
                diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text =
                    LocalizationManager.instance.Translate("Double");
            }
            else
            {
                diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(180f, 90f);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                // Each call on a top-level Double slot instantiates a new prefab under it.
                // UpdateDiceSlotStatus reads the prefab at child index 1, after the label child.
                foreach (Transform doubleDiceSlot in Instantiate(boardManager.doubleDiceSlotPrefab, diceSlot.transform)
                             .transform)
                {
                    if (doubleDiceSlot.name == "Double")
                    {
                        doubleDiceSlot.GetComponent<DiceSlot>().parentCard =
                            diceSlot.GetComponent<DiceSlot>().parentCard;
                    }
                }
            }
        }
        else if (diceSlot.name == "Triple")
        {
            // Same split as Double. The top-level container is widened to 270×90, which is three
            // 90-wide parts, and the parts named "Triple" inherit parentCard.
            if (diceSlot.transform.parent.name.StartsWith("Triple"))
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.tripleSprite;
                diceSlot.transform.GetChild(0).gameObject.SetActive(true);
                diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text =
                    LocalizationManager.instance.Translate("Triple");
            }
            else
            {
                diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(270f, 90f);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                foreach (Transform tripleDiceSlot in Instantiate(boardManager.tripleDiceSlotPrefab, diceSlot.transform)
                             .transform)
                {
                    if (tripleDiceSlot.name == "Triple")
                    {
                        tripleDiceSlot.GetComponent<DiceSlot>().parentCard =
                            diceSlot.GetComponent<DiceSlot>().parentCard;
                    }
                }
            }
        }
        else if (diceSlot.name == "Special")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSlotSprite;
        }
        else if (diceSlot.name == "Red")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.redSpecialDiceSlotSprite;
        }
        else if (diceSlot.name == "Black")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.blackSpecialDiceSlotSprite;
        }
        else if (diceSlot.name == "Heart" || diceSlot.name == "Diamond" || diceSlot.name == "Club" ||
                 diceSlot.name == "Spade" || diceSlot.name == "Joker")
        {
            // Suit and joker slots use the special dice sprite whose asset name equals the slot
            // name. If no sprite matches, FirstOrDefault returns null and the slot gets no sprite.
            diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSprites
                .Where(sprite => sprite.name == diceSlot.name)
                .FirstOrDefault();
        }
        else if (diceSlot.name == string.Empty)
        {
            diceSlot.SetActive(false);
        }
    }

    /// <summary>
    /// Folds the card when the number of active top-level slots equals the number of top-level
    /// slots whose DiceSlot reports isConditionMet, and the card is not already folded. With three
    /// slots, one hidden and two met, that is 2 against 2, so the card folds. A Double or Triple
    /// counts through its container's flag, not its parts.
    /// </summary>
    public void CheckIfAllConditionsAreMet()
    {
        if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy).ToList().Count ==
            diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet).ToList().Count && !isFolded)
        {
            isGettingFolded = true;
            // The card leaves activeMonsters immediately so the count checks below see only the
            // remaining monsters. The fold itself waits 0.35 seconds through Invoke.
            boardManager.activeMonsters.Remove(this.gameObject);
            Invoke(nameof(PlayFoldAnimation), 0.35f);

            var dungeonLog =
                Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>();
            // The log line uses the unlocalized monsterName from the record.
            dungeonLog.text = "> You have slain the " + monsterName;
            // When card 2031 is the only monster left and this card is not 2008, 2010 or 2019
            // (those turn into another card instead of leaving), every active slot on 2031 is
            // completed through its DiceSlot, which can in turn fold that card.
            if (boardManager.activeMonsters.Count == 1 && 
                boardManager.activeMonsters[0].GetComponent<MonsterCardInfo>().cardId == 2031 && 
                cardId is not (2008 or 2010 or 2019))
            {
                foreach (var diceSlot in boardManager.activeMonsters[0].GetComponent<MonsterCardInfo>().diceSlots)
                {
                    if (diceSlot.activeInHierarchy)
                    {
                        diceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                    }
                }

                // For hero 1001 this also disables the special ability button and locks every hero
                // slot with the locked sprite and a disabled collider.
                if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().cardId == 1001)
                {
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon
                        .GetComponent<Button>().interactable = false;
                    foreach (var diceSlot in boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>()
                                 .diceSlots)
                    {
                        diceSlot.GetComponent<Image>().sprite = boardManager.lockedSlotSprite;
                        diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
            }
            else if (boardManager.activeMonsters.Count == 0)
            {
                LeanTween.alphaCanvas(boardManager.turnMeter.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f)
                    .setOnComplete(() =>
                    {
                        boardManager.turnMeter.gameObject.SetActive(false);
                    });
            }
        }
    }

    /// <summary>
    /// The Animator is disabled first so it cannot override the Y rotation tween. isFolded is set
    /// before the tween starts, and everything else happens in the completion callback once the
    /// card is face-down.
    /// </summary>
    private void PlayFoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        GetComponent<Animator>().enabled = false;
        isFolded = true;
        LeanTween.rotateY(gameObject, 180, 0.25f).setOnComplete(() =>
        {
            isGettingFolded = false;
            // The counter rises before the check, so a value of 1 means this is the first monster
            // folded in the current stage.
            boardManager.numOfEnemiesFoldedThisStage++;
            // With the Conjurer's Contract, the first fold of a stage resets the card instead of
            // killing it. Every flattened slot is renamed from diceSlotInfo at the same index,
            // reparsed and made droppable again, and the card flips back. Card effects and coin
            // drops do not run on this path.
            if (boardManager.numOfEnemiesFoldedThisStage == 1 && boardManager.isConjurersContractItemUsed)
            {
                for (var i = 0; i < diceSlotsWithSiblings.Count; i++)
                {
                    diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                    diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                    diceSlotsWithSiblings[i].name = diceSlotInfo[i];
                    ParseDiceSlotInfo(diceSlotsWithSiblings[i]);

                    if (diceSlotsWithSiblings[i].name == "Double" || diceSlotsWithSiblings[i].name == "Triple")
                    {
                        // A part's parent is the prefab instance and that instance's parent is the
                        // container, so this clears the container's flag. Otherwise the container
                        // would still count as met in CheckIfAllConditionsAreMet.
                        diceSlotsWithSiblings[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                    }
                }

                PlayUnfoldAnimation();
                // The last-dropped-dice fields on BoardManager are cleared after each
                // board-changing effect here and below, so other code does not treat the completed
                // slot as a fresh drop.
                boardManager.lastDroppedDiceName = string.Empty;
                boardManager.lastCompletedDiceSlot = null;
            }
            else
            {
                // Griffon's Claw raises random eligible Total slots by 3, once per item held.
                // Eligible slots are unmet, not locked, and on a face-up card, since rotation.y is
                // 0 only when unrotated. The i < Count test caps calls at the number of eligible
                // slots: amount 3 with 2 eligible slots gives 2 calls, and the same slot can be
                // picked twice.
                if (boardManager.isGriffonsClawItemUsed)
                {
                    var griffonsClaw =
                        boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7023)
                            .FirstOrDefault();
                    var totalSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot =>
                        (slot.name.StartsWith("Total")) && (!slot.GetComponent<DiceSlot>().isConditionMet) &&
                        (slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite) &&
                        (slot.transform.parent.rotation.y == 0)).ToList();
                    for (var i = 0; i < griffonsClaw!.GetComponent<ItemInfo>().itemAmount; i++)
                    {
                        if (totalSlots.Count != 0)
                        {
                            if (i < totalSlots.Count)
                            {
                                totalSlots[Random.Range(0, totalSlots.Count)].GetComponent<DiceSlot>()
                                    .UpdateTotalSlot(3);
                            }
                        }
                    }

                    boardManager.lastCompletedDiceSlot = default;
                    boardManager.lastDroppedDiceName = string.Empty;
                }

                // The shiny variant works the same way but adds 5 per call. It is looked up by its
                // own item id and can run alongside the regular claw in the same fold.
                if (boardManager.isShinyGriffonsClawItemUsed)
                {
                    var shinyGriffonsClaw =
                        boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17023)
                            .FirstOrDefault();
                    var totalSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot =>
                        (slot.name.StartsWith("Total")) && (!slot.GetComponent<DiceSlot>().isConditionMet) &&
                        (slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite) &&
                        (slot.transform.parent.rotation.y == 0)).ToList();
                    for (var i = 0; i < shinyGriffonsClaw!.GetComponent<ItemInfo>().itemAmount; i++)
                    {
                        if (totalSlots.Count != 0)
                        {
                            if (i < totalSlots.Count)
                            {
                                totalSlots[Random.Range(0, totalSlots.Count)].GetComponent<DiceSlot>()
                                    .UpdateTotalSlot(5);
                            }
                        }
                    }

                    boardManager.lastCompletedDiceSlot = default;
                    boardManager.lastDroppedDiceName = string.Empty;
                }

                // Card 2008 turns into card 2032 instead of dying. Its slots are reset, the record
                // is swapped and refilled, and it rejoins activeMonsters. The return skips the
                // remaining card effects and the coin drop.
                if (cardId == 2008)
                {
                    if (!(boardManager.numOfEnemiesFoldedThisStage == 1 && boardManager.isConjurersContractItemUsed))
                    {
                        PlayUnfoldAnimation();
                        // Cleared so that FillMonsterCardInfo's append leaves exactly the new
                        // record's three names.
                        diceSlotInfo.Clear();
                        foreach (var diceSlot in diceSlots)
                        {
                            diceSlot.GetComponent<DiceSlot>().isConditionMet = false;
                            diceSlot.GetComponent<BoxCollider2D>().enabled = true;
                        }

                        // GetMonsterCardById may return null, which the null-forgiving operator
                        // does not check; a missing id would throw inside FillMonsterCardInfo.
                        monster = boardManager.GetComponent<RunInfoParser>().monsters.GetMonsterCardById(2032)!;
                        FillMonsterCardInfo();
                        boardManager.activeMonsters.Add(gameObject);
                        boardManager.lastCompletedDiceSlot = default;
                        boardManager.lastDroppedDiceName = string.Empty;
                        return;
                    }
                }

                // Same transformation as card 2008, but into card 2041.
                if (cardId == 2010)
                {
                    if (!(boardManager.numOfEnemiesFoldedThisStage == 1 && boardManager.isConjurersContractItemUsed))
                    {
                        PlayUnfoldAnimation();
                        diceSlotInfo.Clear();
                        foreach (var diceSlot in diceSlots)
                        {
                            diceSlot.GetComponent<DiceSlot>().isConditionMet = false;
                            diceSlot.GetComponent<BoxCollider2D>().enabled = true;
                        }

                        monster = boardManager.GetComponent<RunInfoParser>().monsters.GetMonsterCardById(2041)!;
                        FillMonsterCardInfo();
                        boardManager.activeMonsters.Add(gameObject);
                        boardManager.lastCompletedDiceSlot = default;
                        boardManager.lastDroppedDiceName = string.Empty;
                        return;
                    }
                }

                // Same transformation again, into card 2035.
                if (cardId == 2019)
                {
                    if (!(boardManager.numOfEnemiesFoldedThisStage == 1 && boardManager.isConjurersContractItemUsed))
                    {
                        PlayUnfoldAnimation();
                        diceSlotInfo.Clear();
                        foreach (var diceSlot in diceSlots)
                        {
                            diceSlot.GetComponent<DiceSlot>().isConditionMet = false;
                            diceSlot.GetComponent<BoxCollider2D>().enabled = true;
                        }

                        monster = boardManager.GetComponent<RunInfoParser>().monsters.GetMonsterCardById(2035)!;
                        FillMonsterCardInfo();
                        boardManager.activeMonsters.Add(gameObject);
                        boardManager.lastCompletedDiceSlot = default;
                        boardManager.lastDroppedDiceName = string.Empty;
                        return;
                    }
                }

                // These three cards hit the hero for their damage when they are folded.
                if (cardId is 2028 or 2036 or 2055)
                {
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>()
                        .DamagePlayer(damage);
                }

                // Card 2038 hits the companion for its damage when folded, but only when a
                // companion exists and is not folded.
                if (cardId == 2038 && boardManager.companionCardSlot.childCount != 0 && !boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().isFolded)
                {
                    boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().DamageCompanion(damage);
                }
                
                // Card 2074 grants one extra roll while folded; PlayUnfoldAnimation takes it back
                // if the card turns face-up again.
                if (cardId == 2074)
                {
                    boardManager.rollAmount++;
                    boardManager.UpdateRollButtonText();
                }

                if (cardId == 2031)
                {
                    boardManager.isDungeonMasterSummoned = false;
                }

                // Card 2083 locks the hero's and companion's slots while it is face-up (see
                // PlayUnfoldAnimation). Folding it reparses those slots, shows conditionMetSprite
                // on met ones with the collider off, and turns colliders on for the rest.
                if (cardId == 2083)
                {
                    foreach (var diceSlot in boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings)
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().ParseDiceSlotInfo(diceSlot);
                        
                        // An unmet part of a Double or Triple also clears its container's flag,
                        // two parents up, so the container is not counted as complete while one
                        // part is open.
                        if (diceSlot.transform.parent.name.StartsWith("Double") || diceSlot.transform.parent.name.StartsWith("Triple"))
                        {
                            if (diceSlot.GetComponent<DiceSlot>().isConditionMet == false)
                            {
                                diceSlot.transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                            }
                        }
                        
                        if (diceSlot.GetComponent<DiceSlot>().isConditionMet)
                        {
                            diceSlot.GetComponent<Image>().sprite = diceSlot.GetComponent<DiceSlot>().conditionMetSprite;
                            diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                        }
                        else
                        {
                            diceSlot.GetComponent<BoxCollider2D>().enabled = true;
                        }
                    }

                    // The companion slot may be empty, so the companion's slots are restored only
                    // when a companion card is present.
                    if (boardManager.companionCardSlot.childCount != 0)
                    {
                        foreach (var diceSlot in boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings)
                        {
                            boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().ParseDiceSlotInfo(diceSlot);
                        
                            if (diceSlot.transform.parent.name.StartsWith("Double") || diceSlot.transform.parent.name.StartsWith("Triple"))
                            {
                                if (diceSlot.GetComponent<DiceSlot>().isConditionMet == false)
                                {
                                    diceSlot.transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                                }
                            }
                        
                            if (diceSlot.GetComponent<DiceSlot>().isConditionMet)
                            {
                                diceSlot.GetComponent<Image>().sprite = diceSlot.GetComponent<DiceSlot>().conditionMetSprite;
                                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                            }
                            else
                            {
                                diceSlot.GetComponent<BoxCollider2D>().enabled = true;
                            }
                        }
                    }
                }

                // Card 2086 summons one of three monster ids chosen at random; Random.Range with
                // int bounds excludes the upper bound, so indices are 0 to 2. The summon is queued
                // only if there is an empty monster slot and the first empty one is not slots[5].
                // PlaceCards is started as a coroutine on this component.
                if (cardId == 2086)
                {
                    var rats = new[] { 2014, 2023, 2054 };
                    var totalRats = boardManager.GetComponent<RunInfoParser>().monsters.GetMonsterCardById(rats[Random.Range(0, rats.Length)]);

                    if (boardManager.GetComponent<RunInfoParser>().monsterCardSlots.Where(slot => slot.childCount == 0)
                            .FirstOrDefault() != null)
                    {
                        if (boardManager.GetComponent<RunInfoParser>().monsterCardSlots
                                .Where(slot => slot.childCount == 0).FirstOrDefault() !=
                            boardManager.GetComponent<RunInfoParser>().monsterCardSlots[5])
                        {
                            boardManager.GetComponent<RunInfoParser>().selectedMonsters.Add(totalRats!);
                            boardManager.didMinibossSpawnMinion = true;
                            StartCoroutine(boardManager.GetComponent<RunInfoParser>().PlaceCards());
                        }
                    }

                    boardManager.lastCompletedDiceSlot = default;
                    boardManager.lastDroppedDiceName = string.Empty;
                }

                // Card 2092 summons a monster tied to the current companion, or to the last
                // companion id if none is present. Companion ids 6001 to 6020 map in order to
                // monster ids 2074 to 2093; 6005 gives 2078. Any other id leaves the value at 0,
                // which is passed to GetMonsterCardById as is.
                if (cardId == 2092)
                {
                    var lastUsedCompanionCardId = boardManager.companionCardSlot.childCount != 0
                        ? boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().cardId
                        : boardManager.lastCompanionId;
                    var rats = 0;

                    if (lastUsedCompanionCardId == 6001)
                    {
                        rats = 2074;
                    }
                    else if (lastUsedCompanionCardId == 6002)
                    {
                        rats = 2075;
                    }
                    else if (lastUsedCompanionCardId == 6003)
                    {
                        rats = 2076;
                    }
                    else if (lastUsedCompanionCardId == 6004)
                    {
                        rats = 2077;
                    }
                    else if (lastUsedCompanionCardId == 6005)
                    {
                        rats = 2078;
                    }
                    else if (lastUsedCompanionCardId == 6006)
                    {
                        rats = 2079;
                    }
                    else if (lastUsedCompanionCardId == 6007)
                    {
                        rats = 2080;
                    }
                    else if (lastUsedCompanionCardId == 6008)
                    {
                        rats = 2081;
                    }
                    else if (lastUsedCompanionCardId == 6009)
                    {
                        rats = 2082;
                    }
                    else if (lastUsedCompanionCardId == 6010)
                    {
                        rats = 2083;
                    }
                    else if (lastUsedCompanionCardId == 6011)
                    {
                        rats = 2084;
                    }
                    else if (lastUsedCompanionCardId == 6012)
                    {
                        rats = 2085;
                    }
                    else if (lastUsedCompanionCardId == 6013)
                    {
                        rats = 2086;
                    }
                    else if (lastUsedCompanionCardId == 6014)
                    {
                        rats = 2087;
                    }
                    else if (lastUsedCompanionCardId == 6015)
                    {
                        rats = 2088;
                    }
                    else if (lastUsedCompanionCardId == 6016)
                    {
                        rats = 2089;
                    }
                    else if (lastUsedCompanionCardId == 6017)
                    {
                        rats = 2090;
                    }
                    else if (lastUsedCompanionCardId == 6018)
                    {
                        rats = 2091;
                    }
                    else if (lastUsedCompanionCardId == 6019)
                    {
                        rats = 2092;
                    }
                    else if (lastUsedCompanionCardId == 6020)
                    {
                        rats = 2093;
                    }

                    var totalLabRats = boardManager.GetComponent<RunInfoParser>().monsters.GetMonsterCardById(rats);
                    // Uses the same empty-slot test as card 2086: the summon is only queued when
                    // the first free monster slot is not slots[5].
                    if (boardManager.GetComponent<RunInfoParser>().monsterCardSlots.Where(slot => slot.childCount == 0)
                            .FirstOrDefault() != null)
                    {
                        if (boardManager.GetComponent<RunInfoParser>().monsterCardSlots
                                .Where(slot => slot.childCount == 0).FirstOrDefault() !=
                            boardManager.GetComponent<RunInfoParser>().monsterCardSlots[5])
                        {
                            boardManager.GetComponent<RunInfoParser>().selectedMonsters.Add(totalLabRats!);
                            boardManager.didMinibossSpawnMinion = true;
                            StartCoroutine(boardManager.GetComponent<RunInfoParser>().PlaceCards());
                        }
                    }

                    boardManager.lastCompletedDiceSlot = null;
                    boardManager.lastDroppedDiceName = string.Empty;
                }

                // Card 2064 rolls three more dice when 25 or fewer unused dice are on the board.
                // Despite its name, diceUsed holds the unused dice. The false flag tells RollDice
                // the roll was not triggered by the button.
                if (cardId == 2064)
                {
                    var diceUsed = GameObject.FindGameObjectsWithTag("Dice").Where(dice => !dice.GetComponent<Dice>().isDiceUsed).ToList();
                    if (diceUsed.Count <= 25)
                    {
                        var isButtonClicked = false;
                        boardManager.RollDice(3, isButtonClicked);
                        boardManager.lastCompletedDiceSlot = default;
                        boardManager.lastDroppedDiceName = string.Empty;
                    }
                }

                // Coins drop only on this path. The Conjurer's Contract reset and the transforming
                // cards return or branch away before reaching it.
                DropSilverAnimation();
            }
        });

        // This runs right after the fold tween starts, not in its callback, so it also applies
        // when the Conjurer's Contract resets the card. Each fold except card 2031 adds the item
        // amount to the available rolls and to rollAmountModificationCounter.
        if (boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Shark's Teeth"))
        {
            boardManager.isSharksTeethItemUsed = true;
            if (boardManager.isSharksTeethItemUsed)
            {
                if (cardId != 2031)
                {
                    var sharksTeeth = boardManager.itemsInInventory
                        .Where(item => item.GetComponent<ItemInfo>().itemName == "Shark's Teeth").FirstOrDefault();
                    boardManager.rollAmount += sharksTeeth!.GetComponent<ItemInfo>().itemAmount;
                    boardManager.rollAmountModificationCounter += sharksTeeth.GetComponent<ItemInfo>().itemAmount;
                    boardManager.UpdateRollButtonText();
                }
            }
        }
    }

    /// <summary>
    /// Tier 10: card 2031 drops one gold coin only with the Golden Whip, card 2032 is treated as
    /// tier 3 (the field stays 3 afterwards), and anything else drops nothing. Then tier 9 drops
    /// two gold, card 2007 one gold, Crystal Tooth blocks the drop, and otherwise tier + 1 + Torn
    /// Contract amount coins fall; tier 2 with one contract gives 4.
    /// </summary>
    private void DropSilverAnimation()
    {
        if (tier == 10)
        {
            if (cardId == 2031 && boardManager.isGoldenWhipItemUsed)
            {
                DropGoldAnimation();
                return;
            }
            else if (cardId == 2032)
            {
                tier = 3;
            }
            else
            {
                return;
            }
        } 
        if (tier == 9)
        {
            DropGoldAnimation();
            DropGoldAnimation();
        }
        else if (cardId == 2007)
        {
            DropGoldAnimation();
        }
        else if (boardManager.isCrystalToothItemUsed)
        {
            return;
        }
        else
        {
            var goldBonus = 0;
            if (boardManager.isTornContractItemUsed)
            {
                goldBonus = boardManager.itemsInInventory
                    .Where(item => item.GetComponent<ItemInfo>().itemName == "Torn Contract").FirstOrDefault()!
                    .GetComponent<ItemInfo>().itemAmount;
            }

            for (var i = 0; i < tier + 1 + goldBonus; i++)
            {
                // Random.Range(0, 20) returns 0 to 19, so with Midas Gloves each coin has a 1 in
                // 20 chance of being gold. Gold coins are not added to
                // amountOfSilverCoinsDroppedThisStage.
                if (boardManager.isMidasGlovesItemUsed && Random.Range(0, 20) == 1)
                {
                    DropGoldAnimation();
                }
                else
                {
                    // Created as a child of the card so it starts at the card's position, then
                    // shifted up to 2 units left or right and bounced 5 units down. When it lands
                    // it is reparented to the board so it no longer follows the card.
                    var instantiatedSilverCoin = Instantiate(boardManager.silverCoinPrefab, transform);

                    boardManager.amountOfSilverCoinsDroppedThisStage++;
                    GameAudioManager.instance.Play("Coin");
                    droppedCoins.Add(instantiatedSilverCoin);
                    instantiatedSilverCoin.transform.position = new Vector3(
                        instantiatedSilverCoin.transform.position.x + Random.Range(-2f, 2f),
                        transform.position.y, transform.position.z);
                    instantiatedSilverCoin.transform.rotation = Quaternion.Euler(Vector3.zero);
                    LeanTween.moveY(instantiatedSilverCoin, transform.position.y - 5f, 0.25f).setEaseOutBounce()
                        .setOnComplete(() => { instantiatedSilverCoin.transform.SetParent(boardManager.transform); });
                }
            }
        }
    }

    /// <summary>
    /// One gold coin with the same spawn, scatter, fall and reparenting as a silver coin. It goes
    /// into droppedCoins but is not counted in the silver total.
    /// </summary>
    private void DropGoldAnimation()
    {
        var instantiatedGoldCoin = Instantiate(boardManager.goldCoinLootPrefab, transform);
        GameAudioManager.instance.Play("Coin");
        droppedCoins.Add(instantiatedGoldCoin);
        instantiatedGoldCoin.transform.position = new Vector3(instantiatedGoldCoin.transform.position.x + Random.Range(-2f, 2f),
            transform.position.y, transform.position.z);
        instantiatedGoldCoin.transform.rotation = Quaternion.Euler(Vector3.zero);
        LeanTween.moveY(instantiatedGoldCoin, transform.position.y - 5f, 0.25f).setEaseOutBounce()
            .setOnComplete(() => { instantiatedGoldCoin.transform.SetParent(boardManager.transform); });
    }

    /// <summary>
    /// Each coin fades over 0.25 seconds and is destroyed in the tween callback, which also lowers
    /// the stage silver count. The list is cleared straight away; each callback keeps its own coin,
    /// because a foreach variable is captured separately on every iteration.
    /// </summary>
    public void FadeAndDestroySilverCoins()
    {
        foreach (GameObject silverCoin in droppedCoins)
        {
            var silverCoinCanvasGroup = silverCoin.GetComponent<CanvasGroup>();
            LeanTween.alphaCanvas(silverCoinCanvasGroup, 0f, 0.25f).setOnComplete(() =>
            {
                Destroy(silverCoin);
                boardManager.amountOfSilverCoinsDroppedThisStage--;
            });
        }

        droppedCoins.Clear();
    }

    /// <summary>
    /// Turns the card face-up and undoes card-specific fold effects. isFolded clears at once, but
    /// the Animator is re-enabled only when the rotation ends, so it cannot fight the tween.
    /// </summary>
    public void PlayUnfoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        isFolded = false;
        LeanTween.rotateY(gameObject, 0f, 0.25f).setOnComplete(() => { GetComponent<Animator>().enabled = true; });
        
        // Takes back the roll that folding card 2074 granted.
        if (cardId == 2074)
        {
            boardManager.rollAmount--;
            boardManager.UpdateRollButtonText();
        }
        // Card 2083 locks every flattened hero slot, and every companion slot if a companion is
        // present, with the locked sprite and disabled colliders. Folding the card restores them.
        if (cardId == 2083)
        {
            foreach (var diceSlot in boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings)
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.lockedSlotSprite;
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
            }

            if (boardManager.companionCardSlot.childCount != 0)
            {
                foreach (var diceSlot in boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings)
                {
                    diceSlot.GetComponent<Image>().sprite = boardManager.lockedSlotSprite;
                    diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Shakes the card 0.5 units along X with the shake ease, plays one repeat, and spawns the hit
    /// effect that BoardManager picks for the current damage.
    /// </summary>
    public void PlayDamageReceivedAnimation()
    {
        LeanTween
            .moveX(gameObject, transform.position.x + 0.5f, 0.25f)
            .setEase(LeanTweenType.easeShake)
            .setLoopClamp()
            .setRepeat(1);
        SlashManager.instance.InstantiateVFX(boardManager.GetDamageVFXIndex(), transform);
    }

    /// <summary>
    /// The attack target comes from a random entry of targetProbabilityList: 0 is the hero and 1 is
    /// the companion. Overrides run in order, so a later one wins: with Pact of Sacrifice, card
    /// 2060 still ends at 0. A value other than 0 or 1 attacks nobody, but card 2050's slot growth
    /// below still runs.
    /// </summary>
    public void DealDamage()
    {
        // No attack while the hero is at 0 hp. The Wishbone also stops the attack once a present
        // companion is at 0 hp.
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp == 0)
        {
            return;
        }
        if (boardManager.companionCardSlot.childCount != 0)
        {
            if (boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hp == 0)
            {
                if (boardManager.isWishboneItemUsed)
                {
                    return;
                }
            }
        }
        
        var damageProbability = boardManager.targetProbabilityList[Random.Range(
            0,
            boardManager.targetProbabilityList.Count)];
        if (boardManager.isPactOfSacrificeItemUsed)
        {
            damageProbability = 1;
        }

        if (cardId == 2057)
        {
            damageProbability = 1;
        }

        if (cardId == 2069)
        {
            damageProbability = 1;
        }
        
        if (cardId == 2030)
        {
            damageProbability = 1;
        }
        
        if (cardId == 2025)
        {
            damageProbability = 1;
        }
        
        if (cardId == 2060)
        {
            damageProbability = 0;
        }

        if (cardId == 2071)
        {
            damageProbability = 0;
        }
        
        if (cardId == 2027)
        {
            damageProbability = 0;
        }

        // Each attack lunges the card 1 unit down over 0.5 seconds, applies damage with the
        // record's slash effect, waits 0.6 seconds and moves back. The return move reads the
        // position after the lunge, so +1 brings the card back.
        if (damageProbability == 0)
        {
            // These three cards set canBreakShield on the board before their hit on the hero.
            if (cardId is 2051 or 2023 or 2066)
            {
                boardManager.canBreakShield = true;
            }
            var heroCard = boardManager.heroCardSlot.GetChild(0);
            if (heroCard.GetComponent<HeroCardInfo>().hp != 0)
            {
                LeanTween
                    .move(gameObject,
                        new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z), 0.5f)
                    .setEaseOutElastic()
                    .setOnComplete(() =>
                    {
                        heroCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(damage, monster.SlashVFX);

                        LeanTween.delayedCall(0.6f, () =>
                        {
                            LeanTween
                                .move(gameObject,
                                    new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z),
                                    0.5f)
                                .setEaseOutElastic();
                        });
                    });
            }

            // Pickpocket's Fake Stone pays silver equal to its amount whenever the hero is the
            // target. The companion branch below pays only when it falls back to the hero.
            if (boardManager.isPickpocketsFakeStoneItemUsed)
            {
                var fakeStone = boardManager.itemsInInventory.Where(item =>
                            item.GetComponent<ItemInfo>().itemName == "Pickpocket's Fake Stone")
                        .FirstOrDefault();
                boardManager.silverAmount += fakeStone!.GetComponent<ItemInfo>().itemAmount;
                boardManager.UpdateSilverAmountText();
            }
        }
        else if (damageProbability == 1)
        {
            // A companion-targeted attack falls back to the hero when no companion is present or
            // the companion is folded.
            if (boardManager.companionCardSlot.childCount != 0)
            {
                var companion = boardManager.companionCardSlot.GetChild(0);
                if (!companion.GetComponent<CompanionCardInfo>().isFolded)
                {
                    LeanTween
                        .move(gameObject,
                            new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z), 0.5f)
                        .setEaseOutElastic()
                        .setOnComplete(() =>
                        {
                            companion.GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().DamageCompanion(damage, monster.SlashVFX);

                            LeanTween.delayedCall(0.6f, () =>
                            {
                                LeanTween
                                    .move(gameObject,
                                        new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z),
                                        0.5f)
                                    .setEaseOutElastic();
                            });
                        });
                }
                else
                {
                    var heroCard = boardManager.heroCardSlot.GetChild(0);

                    LeanTween
                        .move(gameObject,
                            new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z), 0.5f)
                        .setEaseOutElastic()
                        .setOnComplete(() =>
                        {
                            heroCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(damage, monster.SlashVFX);

                            LeanTween.delayedCall(0.6f, () =>
                            {
                                LeanTween
                                    .move(gameObject,
                                        new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z),
                                        0.5f)
                                    .setEaseOutElastic();
                            });
                        });

                    if (boardManager.isPickpocketsFakeStoneItemUsed)
                    {
                        var fakeStone = boardManager.itemsInInventory.Where(item =>
                                    item.GetComponent<ItemInfo>().itemName == "Pickpocket's Fake Stone")
                                .FirstOrDefault();
                        boardManager.silverAmount += fakeStone!.GetComponent<ItemInfo>().itemAmount;
                        boardManager.UpdateSilverAmountText();
                    }
                }
            }
            else
            {
                var heroCard = boardManager.heroCardSlot.GetChild(0);
                
                LeanTween
                    .move(gameObject, new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z),
                        0.5f)
                    .setEaseOutElastic()
                    .setOnComplete(() =>
                    {
                        heroCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(damage, monster.SlashVFX);

                        LeanTween.delayedCall(0.6f, () =>
                        {
                            LeanTween
                                .move(gameObject,
                                    new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z),
                                    0.5f)
                                .setEaseOutElastic();
                        });
                    });

                if (boardManager.isPickpocketsFakeStoneItemUsed)
                {
                    var fakeStone = boardManager.itemsInInventory.Where(item =>
                                item.GetComponent<ItemInfo>().itemName == "Pickpocket's Fake Stone")
                            .FirstOrDefault();
                    boardManager.silverAmount += fakeStone!.GetComponent<ItemInfo>().itemAmount;
                    boardManager.UpdateSilverAmountText();
                }
            }
        }

        // After attacking, card 2050 grows each unmet top-level Total slot by its damage. Total5
        // with damage 3 becomes Total8 with hp and actualHP each raised by 3. The name is
        // rewritten so later reparses keep the new value.
        if (cardId == 2050)
        {
            foreach (var diceSlot in diceSlots)
            {
                if ((diceSlot.name.StartsWith("Total")) && (!diceSlot.GetComponent<DiceSlot>().isConditionMet))
                {
                    diceSlot.name = "Total" + ((int.Parse(diceSlot.name.Substring(5)) + damage).ToString());
                    diceSlot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse(diceSlot.name.Substring(5))];
                    diceSlot.GetComponent<DiceSlot>().hp = diceSlot.GetComponent<DiceSlot>().hp + damage;
                    diceSlot.GetComponent<DiceSlot>().actualHP = diceSlot.GetComponent<DiceSlot>().actualHP + damage;
                }
            }
        }
    }

    /// <summary>
    /// Silencing turns the card face-down at once, with isSilenced set and the Animator off. After
    /// the rotation, a card that is not folded gets the silence effect (scale 0.4, local z 50) and
    /// all its flattened slots lose their colliders, so no dice can be dropped on it.
    /// </summary>
    public void SilenceEnemy()
    {
        isSilenced = true;
        GetComponent<Animator>().enabled = false;
        LeanTween.rotateY(gameObject, 180, 0.25f).setOnComplete(() =>
        {
            if (!isFolded)
            {
                var silencedFX = Instantiate(boardManager.silencedFXPrefab, transform);
                silencedFX.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                silencedFX.transform.localPosition = new Vector3(0, 0, 50);
                foreach (var diceSlot in diceSlotsWithSiblings)
                {
                    diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        });
    }
    
    /// <summary>
    /// Destroys every child whose name starts with "Silence", clears the flag, and leaves a folded
    /// card face-down.
    /// </summary>
    public void RemoveSilenceEffect()
    {
        foreach (Transform fx in transform)
        {
            if (fx.name.StartsWith("Silence"))
            {
                Destroy(fx.gameObject);
            }
        }
        isSilenced = false;
        if (isFolded)
        {
            return;
        }
        LeanTween.rotateY(gameObject, 0f, 0.25f).setOnComplete(() =>
        {
            // The colliders of open slots are turned back on only after the card is face-up, so
            // dice cannot be dropped on a card that is still turning.
            GetComponent<Animator>().enabled = true;
            foreach (var diceSlot in diceSlotsWithSiblings)
            {
                diceSlot.GetComponent<BoxCollider2D>().enabled = !diceSlot.GetComponent<DiceSlot>().isConditionMet;
            }
        });
    }
    
    /// <summary>
    /// A click does two independent things: it opens codex details when the codex panel is showing,
    /// then applies any armed hero or companion ability to this card. Each ability branch first
    /// destroys every "MonsterFrame" object, even when its ability is not armed.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (boardManager.codexPanel.activeInHierarchy)
        {
            // The details clone expects the image at child 1 and the name, lore and description
            // texts at children 0, 1 and 2 of child 3.
            var codexDetailsClone = Instantiate(boardManager.codexDetailsPrefab, boardManager.codexPanel.transform);
            codexDetailsClone.transform.GetChild(1).gameObject.SetActive(true);
            codexDetailsClone.transform.GetChild(1).GetComponent<Image>().sprite = monster.Image;
            codexDetailsClone.transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text = localizedMonsterName;
            codexDetailsClone.transform.GetChild(3).GetChild(1).GetComponent<TMP_Text>().text = localizedLoreDescription.Replace("/z", ",").Replace("：", ":")
                .Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            codexDetailsClone.transform.GetChild(3).GetChild(2).GetComponent<TMP_Text>().text = localizedDescription.Replace("/z", ",").Replace("：", ":")
                .Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (boardManager.heroCardSlot.childCount != 0)
        {
            // Executioner does not work on a card named "Dungeon Master", and works only on a
            // face-up card (rotation.y of 0). When the projectile lands, every active unmet
            // top-level slot is completed; a Double or Triple container completes each
            // non-Connector part. The ability costs one roll.
            if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Executioner"
                && monsterName != "Dungeon Master")
            {
                var heroCard = boardManager.heroCardSlot.GetChild(0);
                foreach (var monsterFrame in GameObject.FindGameObjectsWithTag("MonsterFrame").ToList())
                {
                    Destroy(monsterFrame);
                }
                if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                        .canChooseSlotToComplete && transform.rotation.y == 0)
                {
                    var instantiatedProjectile = Instantiate(
                        boardManager.skillVFXList
                            .Where(projectile => projectile.name == "Executioner_projectile")
                            .FirstOrDefault(), heroCard!);
                    LeanTween
                        .move(instantiatedProjectile, transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            Instantiate(boardManager.explosionPrefab, this.transform);
                                    
                            foreach (var diceSlot in diceSlots)
                            {
                                if ((diceSlot.activeInHierarchy) && (!diceSlot.GetComponent<DiceSlot>().isConditionMet))
                                {
                                    if (diceSlot.name == "Double" || diceSlot.name == "Triple")
                                    {
                                        foreach (Transform slot in diceSlot.transform.GetChild(1))
                                        {
                                            if (slot.name == "Connector") continue;
                                            slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                                        }
                                    }
                                    else
                                    {
                                        diceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                                    }
                                }
                            }
                                    
                            Destroy(instantiatedProjectile.gameObject);
                            boardManager.rollAmount--;
                            boardManager.rollAmountModificationCounter--;
                            boardManager.UpdateRollButtonText();
                            boardManager.isRollAmountModified = true;
                        });
                    // The ability is disarmed at once, before the projectile arrives, so a second
                    // click during the 0.75 second flight cannot fire it again.
                    heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                        .canChooseSlotToComplete = false;

                    // This check uses hero.Name, not heroName; when it is "Savant", ResetSavant
                    // runs after the ability is spent.
                    if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                    }
                }
            }
            else if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Wizard")
            {
                var heroCard = boardManager.heroCardSlot.GetChild(0);
                foreach (var monsterFrame in GameObject.FindGameObjectsWithTag("MonsterFrame").ToList())
                {
                    Destroy(monsterFrame);
                }
                if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                    .canChooseSlotToComplete)
                {
                    var instantiatedProjectile = Instantiate(
                        boardManager.skillVFXList
                            .Where(projectile => projectile.name == "Wizard_projectile")
                            .FirstOrDefault(), heroCard!);
                    LeanTween
                        .move(instantiatedProjectile, damageSlot.transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            Instantiate(boardManager.explosionPrefab, damageSlot.transform);
                            damageSlot.GetComponent<DiceSlot>().ReduceEnemyDamage(damage - 1);
                            Destroy(instantiatedProjectile.gameObject);
                        });
                    heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                        .canChooseSlotToComplete = false;

                    if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                    }
                }
            }
            else if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Warrior"
                     && monsterName != "Dungeon Master")
            {
                var heroCard = boardManager.heroCardSlot.GetChild(0);
                foreach (var monsterFrame in GameObject.FindGameObjectsWithTag("MonsterFrame").ToList())
                {
                    Destroy(monsterFrame);
                }
                if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                        .canChooseSlotToComplete && transform.rotation.y == 0)
                {
                    var possibleSlots = diceSlots.Where(slot =>
                        (!slot.GetComponent<DiceSlot>().isConditionMet) &&
                        (slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite) && slot.activeInHierarchy).ToList();
                    var selectedDiceSlot = possibleSlots[Random.Range(0, possibleSlots.Count)];

                    var instantiatedProjectile = Instantiate(
                        boardManager.skillVFXList
                            .Where(projectile => projectile.name == "Warrior_projectile")
                            .FirstOrDefault(), heroCard!);
                    LeanTween
                        .move(instantiatedProjectile, selectedDiceSlot.transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            Instantiate(boardManager.explosionPrefab, selectedDiceSlot.transform);
                            
                            if (selectedDiceSlot.name == "Double" || selectedDiceSlot.name == "Triple")
                            {
                                var slotParts = new List<GameObject>();
                                foreach (Transform slot in selectedDiceSlot.transform.GetChild(1))
                                {
                                    if (slot.name == "Connector") continue;
                                    slotParts.Add(slot.gameObject);
                                }

                                var possibleSlotParts = slotParts.Where(slot =>
                                    (!slot.GetComponent<DiceSlot>().isConditionMet) &&
                                    (slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite) && slot.activeInHierarchy).ToList();
                                possibleSlotParts[Random.Range(0, possibleSlotParts.Count)].GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                            }
                            else
                            {
                                selectedDiceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                            }
                            
                            Destroy(instantiatedProjectile.gameObject);
                        });
                    heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                        .canChooseSlotToComplete = false;

                    if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                    }
                }
            }
        }

        // Companion abilities are checked after the hero's, so one click can trigger both when
        // both are armed.
        if (boardManager.companionCardSlot.childCount != 0)
        {
            // Seducer always passes 5 to ReduceEnemyDamage, whatever the card's damage.
            if (boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().companionName == "Seducer")
            {
                var companionCard = boardManager.companionCardSlot.GetChild(0);
                foreach (var monsterFrame in GameObject.FindGameObjectsWithTag("MonsterFrame").ToList())
                {
                    Destroy(monsterFrame);
                }
                if (companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                    .canChooseSlotToComplete)
                {
                    var instantiatedProjectile = Instantiate(
                        boardManager.skillVFXList
                            .Where(projectile => projectile.name == "Seducer_projectile")
                            .FirstOrDefault(), companionCard!);
                    LeanTween
                        .move(instantiatedProjectile, damageSlot.transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            Instantiate(boardManager.explosionPrefab, damageSlot.transform);
                            damageSlot.GetComponent<DiceSlot>().ReduceEnemyDamage(5);
                            Destroy(instantiatedProjectile.gameObject);
                        });
                    companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                        .canChooseSlotToComplete = false;
                }
            }
            else if (boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().companionName == "Bard")
            {
                var companionCard = boardManager.companionCardSlot.GetChild(0);
                foreach (var monsterFrame in GameObject.FindGameObjectsWithTag("MonsterFrame").ToList())
                {
                    Destroy(monsterFrame);
                }
                if (companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                    .canChooseSlotToComplete)
                {
                    var instantiatedProjectile = Instantiate(
                        boardManager.skillVFXList
                            .Where(projectile => projectile.name == "Bard_projectile")
                            .FirstOrDefault(), companionCard!);
                    LeanTween
                        .move(instantiatedProjectile, transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            Instantiate(boardManager.explosionPrefab, this.transform);
                            SilenceEnemy();
                            Destroy(instantiatedProjectile.gameObject);
                        });
                    companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>()
                        .canChooseSlotToComplete = false;
                }
            }
        }
    }

    /// <summary>
    /// Only these four states are recorded; any other value changes nothing on the card but still
    /// raises the event.
    /// </summary>
    public void UpdateMonsterState(MonsterState newState, int turns)
    {
        switch (newState)
        {
            case MonsterState.Poisoned:
                HandlePoisoned(newState, turns);
                break;
            case MonsterState.Bleeding:
                HandleBleeding(newState, turns);
                break;
            case MonsterState.Burning:
                HandleBurning(newState, turns);
                break;
            case MonsterState.Shocked:
                HandleShocked(newState, turns);
                break;
        }
        
        OnMonsterStateChanged?.Invoke(newState);
    }

    /// <summary>
    /// Shock and Poison share the immuneToPoisonAndShock flag, while Burning and Bleeding share
    /// immuneToDoT. An immune card only logs a message.
    /// </summary>
    private void HandleShocked(MonsterState newState, int turns)
    {
        if (!immuneToPoisonAndShock)
        {
            if (monsterStates.ContainsKey(newState))
            {
                // New turns are added to the stored total, and the icon gets the same increment,
                // so the dictionary and the icon number stay equal.
                monsterStates[newState] = monsterStates[newState] + turns;
            }
            else
            {
                monsterStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.shockedIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to Poison & Shock effects.");
        }
    }

    private void HandleBurning(MonsterState newState, int turns)
    {
        if (!immuneToDoT)
        {
            if (monsterStates.ContainsKey(newState))
            {
                monsterStates[newState] = monsterStates[newState] + turns;
            }
            else
            {
                monsterStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.burningIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to damage over time effects.");
        }
    }

    private void HandleBleeding(MonsterState newState, int turns)
    {
        if (!immuneToDoT)
        {
            if (monsterStates.ContainsKey(newState))
            {
                monsterStates[newState] = monsterStates[newState] + turns;
            }
            else
            {
                monsterStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.bleedingIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to damage over time effects.");
        }
    }

    private void HandlePoisoned(MonsterState newState, int turns)
    {
        if (!immuneToPoisonAndShock)
        {
            if (monsterStates.ContainsKey(newState))
            {
                monsterStates[newState] = monsterStates[newState] + turns;
            }
            else
            {
                monsterStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.poisonedIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to Poison & Shock effects.");
        }
    }

    /// <summary>
    /// If no icon already holds this sprite, the first inactive icon fades in with the sprite, the
    /// turn count and an English tooltip chosen by sprite-name prefix. Otherwise that icon's number
    /// is parsed and increased: Bleeding 2 then 3 shows "5". A new state needs an inactive icon
    /// free, or the null result throws.
    /// </summary>
    private void UpdateStateIcon(Sprite icon, int turns)
    {
        if (!monsterStateIcons.Any(stateIcon => stateIcon.sprite == icon))
        {
            var nextAvailableStateIcon = monsterStateIcons.Where(stateIcon => !stateIcon.gameObject.activeInHierarchy).FirstOrDefault();
            nextAvailableStateIcon!.GetComponent<CanvasGroup>().alpha = 0f;
            nextAvailableStateIcon.gameObject.SetActive(true);
            LeanTween.alphaCanvas(nextAvailableStateIcon.GetComponent<CanvasGroup>(), 1f, 0.25f);
            nextAvailableStateIcon.sprite = icon;
            nextAvailableStateIcon.transform.GetChild(0).GetComponent<TMP_Text>().text = turns.ToString();
            if (icon.name.StartsWith("bleeding"))
            {
                nextAvailableStateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Reduces Total dice slot by 1 at the beginning of the turn.";
            }
            else if (icon.name.StartsWith("burning"))
            {
                nextAvailableStateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Reduces Total dice slot by 1 at the beginning of the turn & has a 50% chance to spread to an adjacent enemy card.";
            }
            else if (icon.name.StartsWith("poisoned"))
            {
                nextAvailableStateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Reduces Exact dice slot by 1 at the beginning of the turn. (Min 1)";
            }
            else if (icon.name.StartsWith("shocked"))
            {
                nextAvailableStateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Randomizes Exact dice slot at the beginning of the turn.";
            }
        }
        else
        {
            var availableStateIcon = monsterStateIcons.Where(stateIcon => stateIcon.sprite == icon).FirstOrDefault();
            availableStateIcon!.transform.GetChild(0).GetComponent<TMP_Text>().text = (int.Parse(availableStateIcon.transform.GetChild(0).GetComponent<TMP_Text>().text) + turns).ToString();
        }
    }
    
    /// <summary>
    /// A silenced card peeks face-up on hover. isTweening() with no arguments checks every
    /// LeanTween tween, so the peek is skipped while anything in the scene is animating.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isSilenced)
        {
            if (!LeanTween.isTweening())
            {
                LeanTween.rotateY(gameObject, 0f, 0.25f);
            }
        }

        // The info icon cross-fades to its gray version on hover. The exit handler does not fade
        // it back.
        if (infoIcon.activeInHierarchy)
        {
            LeanTween.alphaCanvas(infoIcon.GetComponent<CanvasGroup>(), 0f, 0.25f);
            LeanTween.alphaCanvas(infoIcon_gray.GetComponent<CanvasGroup>(), 1f, 0.25f);
        }
    }
    
    /// <summary>
    /// Turns a silenced card face-down again when the pointer leaves, with the same global tween
    /// check as the enter handler.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (isSilenced)
        {
            if (!LeanTween.isTweening())
            {
                LeanTween.rotateY(gameObject, 180f, 0.25f);
            }
        }
    }

    /// <summary>
    /// The chance of becoming elite depends on the hero's tier. Random.Range(0, 100) returns 0 to
    /// 99, so "&lt; 5" is 5%, and tiers 1 to 4 give 5%, 10%, 15% and 25%. Any other hero tier never
    /// converts.
    /// </summary>
    public void ConvertToEliteMonster()
    {
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().tier == 1)
        {
            if (Random.Range(0, 100) < 5)
            {
                IncreaseDamageAndTotalSlots();
            }
        }
        else if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().tier == 2)
        {
            if (Random.Range(0, 100) < 10)
            {
                IncreaseDamageAndTotalSlots();
            }
        }
        else if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().tier == 3)
        {
            if (Random.Range(0, 100) < 15)
            {
                IncreaseDamageAndTotalSlots();
            }
        }
        else if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().tier == 4)
        {
            if (Random.Range(0, 100) < 25)
            {
                IncreaseDamageAndTotalSlots();
            }
        }
    }
    
    /// <summary>
    /// The monster's own tier sets the bonus: damage +1, +2, +2, +3, +3 and every Total slot +2,
    /// +3, +4, +5, +6 for tiers 1 to 5. A tier 3 "Total8" becomes "Total12" and is reparsed, so
    /// sprite and hp follow. Other tiers get no change.
    /// </summary>
    public void IncreaseDamageAndTotalSlots()
    {
        if (tier == 1)
        {
            CardFront.sprite = CardFront_eliteMonsterSprite;
            EliteIcon.SetActive(true);
            CardTitle.color = new Color(0.9622642f, 0.6973278f, 0.6973278f);
            damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
            if (diceSlotsWithSiblings.Any(slot => slot.name.StartsWith("Total")))
            {
                foreach (var slot in diceSlotsWithSiblings.Where(slot => slot.name.StartsWith("Total")))
                {
                    // The name is rewritten before the reparse because ParseDiceSlotInfo reads the
                    // value from the name. Any Suspicious Potion bonus is added again on top of
                    // the new value.
                    slot.name = "Total" + ((int.Parse(slot.name.Substring(5)) + 2).ToString());
                    ParseDiceSlotInfo(slot);
                }
            }
        }
        else if (tier == 2)
        {
            CardFront.sprite = CardFront_eliteMonsterSprite;
            EliteIcon.SetActive(true);
            CardTitle.color = new Color(0.9622642f, 0.6973278f, 0.6973278f);
            damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(2);
            if (diceSlotsWithSiblings.Any(slot => slot.name.StartsWith("Total")))
            {
                foreach (var slot in diceSlotsWithSiblings.Where(slot => slot.name.StartsWith("Total")))
                {
                    slot.name = "Total" + ((int.Parse(slot.name.Substring(5)) + 3).ToString());
                    ParseDiceSlotInfo(slot);
                }
            }
        }
        else if (tier == 3)
        {
            CardFront.sprite = CardFront_eliteMonsterSprite;
            CardTitle.color = new Color(0.9622642f, 0.6973278f, 0.6973278f);
            EliteIcon.SetActive(true);
            damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(2);
            if (diceSlotsWithSiblings.Any(slot => slot.name.StartsWith("Total")))
            {
                foreach (var slot in diceSlotsWithSiblings.Where(slot => slot.name.StartsWith("Total")))
                {
                    slot.name = "Total" + ((int.Parse(slot.name.Substring(5)) + 4).ToString());
                    ParseDiceSlotInfo(slot);
                }
            }
        }
        else if (tier == 4)
        {
            CardFront.sprite = CardFront_eliteMonsterSprite;
            CardTitle.color = new Color(0.9622642f, 0.6973278f, 0.6973278f);
            EliteIcon.SetActive(true);
            damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(3);
            if (diceSlotsWithSiblings.Any(slot => slot.name.StartsWith("Total")))
            {
                foreach (var slot in diceSlotsWithSiblings.Where(slot => slot.name.StartsWith("Total")))
                {
                    slot.name = "Total" + ((int.Parse(slot.name.Substring(5)) + 5).ToString());
                    ParseDiceSlotInfo(slot);
                }
            }
        }
        else if (tier == 5)
        {
            CardFront.sprite = CardFront_eliteMonsterSprite;
            CardTitle.color = new Color(0.9622642f, 0.6973278f, 0.6973278f);
            EliteIcon.SetActive(true);
            damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(3);
            if (diceSlotsWithSiblings.Any(slot => slot.name.StartsWith("Total")))
            {
                foreach (var slot in diceSlotsWithSiblings.Where(slot => slot.name.StartsWith("Total")))
                {
                    slot.name = "Total" + ((int.Parse(slot.name.Substring(5)) + 6).ToString());
                    ParseDiceSlotInfo(slot);
                }
            }
        }
    }
}
