/*
 * Drives one companion card on the board. It copies a CompanionCard asset into localized text,
 * sprites, HP and up to three dice-slot rules. It then enables the special-ability button
 * whenever, during the player's turn, the number of visible dice slots equals the number whose
 * condition is met. Awake caches the board components and subscribes to game-state changes, and
 * Start fills the card and builds a flattened slot list. The pointer handlers let the player pick
 * this card from the selection slots, which moves it into the companion slot and advances the
 * stage. Losing all HP folds the card, and inventory item flags kept on BoardManager can pay gold
 * or revive it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Coffee.UIEffects;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompanionCardInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Top-level slot objects on the card. FillCompanionCardInfo renames each one from diceSlotInfo
    /// by index, so this list must hold no more entries than the three slot strings added there.
    /// </summary>
    public List<GameObject> diceSlots = new List<GameObject>();
    /// <summary>
    /// While filling, this holds the companion's three slot strings; Start then replaces them with
    /// the names of the flattened slots.
    /// </summary>
    public List<string> diceSlotInfo = new List<string>();
    /// <summary>
    /// Flattened list of active slots, where a Double or Triple container is replaced by its inner
    /// slots. UpdateDiceSlotStatus rebuilds it from scratch and keeps it index-aligned with
    /// diceSlotStates.
    /// </summary>
    public List<GameObject> diceSlotsWithSiblings = new List<GameObject>();
    /// <summary>
    /// The isConditionMet value of each entry in diceSlotsWithSiblings, captured at the last
    /// rebuild rather than read live.
    /// </summary>
    public List<bool> diceSlotStates = new List<bool>();
    public List<GameObject> tempDiceSlotsWithSiblings = new List<GameObject>();
    public List<bool> tempdiceSlotStates = new List<bool>();
    private BoardManager boardManager;
    private RunInfoParser runInfoParser;
    public CompanionCard companion;
    public int cardId;
    public string companionName;
    public string localizedCompanionName;
    public string localizedSpecial;
    public string localizedSpecialName;
    public string localizedDescription;
    public string localizedLoreDescription;
    public int hp;
    public GameObject hpSlot;
    public Image companionImage;
    public int tier;
    public TMP_Text companionNameText;
    public string specialCostInfo;
    public Image specialIcon;
    public bool includesSpecial;
    /// <summary>
    /// Copied from companion.SpecialOnce. When true, the special is offered only while
    /// didUseSpecialThisStage is false, and the once indicator is shown.
    /// </summary>
    public bool canUseSpecialOnce;
    public bool didUseSpecialThisStage = false;
    /// <summary>
    /// Set when the player picks this card during selection. It blocks the hover lift and stops any
    /// further card from being picked.
    /// </summary>
    public bool isSelected;
    public bool isFolded;
    private LocalizationSuffixManager localizationSuffixManager;
    public GameObject SpecialOnceIndicator;

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy, so a card destroyed after another companion is
        // picked gets no more callbacks.
        GameManager.OnGameStateChanged += GameManagerOnGameStateChanged;

        // Finds the board by object name. A missing object named Board throws here, before Start
        // uses any of these references.
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
        localizationSuffixManager = boardManager.GetComponent<LocalizationSuffixManager>();
    }

    private void OnDestroy()
    {
        GameManager.OnGameStateChanged -= GameManagerOnGameStateChanged;
    }

    /// <summary>
    /// Refreshes the special button on each state change. In the player's turn it enables the
    /// button and plays the shine; in any other state it disables the button and stops the shine.
    /// When the counts differ, neither branch runs and the button keeps its previous state.
    /// </summary>
    private void GameManagerOnGameStateChanged(GameState state)
    {
        // Compares counts, not individual slots. For example, two active slots and two met
        // conditions pass, and a third empty, hidden slot does not change the active count.
        if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet).ToList().Count)
        {
            if (state == GameState.PlayerTurn)
            {
                // A once-per-stage special is not re-enabled after it has been used. Any other
                // special goes straight to the same monster check below.
                if (canUseSpecialOnce)
                {
                    if (!didUseSpecialThisStage)
                    {
                        // The button stays off when the last entry in activeMonsters has card id
                        // 2083. An empty monster list always allows it.
                        if (boardManager.activeMonsters.Count == 0 || !(boardManager.activeMonsters[^1].GetComponent<MonsterCardInfo>().cardId == 2083))
                        {
                            specialIcon.gameObject.GetComponent<Button>().interactable = true;
                            specialIcon.gameObject.GetComponent<UIShiny>().Play();
                        }
                    }
                }
                else
                {
                    if (boardManager.activeMonsters.Count == 0 || !(boardManager.activeMonsters[^1].GetComponent<MonsterCardInfo>().cardId == 2083))
                    {
                        specialIcon.gameObject.GetComponent<Button>().interactable = true;
                        specialIcon.gameObject.GetComponent<UIShiny>().Play();
                    }
                }
            }
            else
            {
                specialIcon.gameObject.GetComponent<Button>().interactable = false;
                specialIcon.gameObject.GetComponent<UIShiny>().Stop();
            }
        }
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Filling must come first, because it renames the slots and creates the Double and Triple
        // inner slots that UpdateDiceSlotStatus then flattens.
        FillCompanionCardInfo();
        UpdateDiceSlotStatus();
        // Drops the three raw slot strings, so diceSlotInfo now mirrors the flattened slot names.
        // For example, a Double container contributes the names of its inner slots.
        diceSlotInfo.Clear();
        
        foreach (var diceSlot in diceSlotsWithSiblings)
        {
            diceSlotInfo.Add(diceSlot.name);
        }

        // Synchronizes companion's HP and dice slot states upon game restart
        if (Save.instance.Game.GetCompanionHP(defaultValue: 0) != 0 && transform.parent == boardManager.companionCardSlot)
        {
            // Runs after UpdateDiceSlotStatus, so diceSlotsWithSiblings is already rebuilt when
            // the saved slot states are synced. A saved HP of 0 counts as no saved companion.
            runInfoParser.SyncSavedCompanionDiceSlots();
        }
    }

    // Updates diceslots that player has including their siblings if they have any
    public void UpdateDiceSlotStatus()
    {
        // Both lists are cleared together so they stay index-aligned. Calling this again after
        // conditions change refreshes the captured states.
        diceSlotsWithSiblings.Clear();
        diceSlotStates.Clear();
        
        foreach (var diceSlot in diceSlots)
        {
            if (diceSlot.activeInHierarchy)
            {
                // For a Double or Triple container, the inner slots are read from child index 1,
                // which is where the prefab instantiated by ParseDiceSlotInfo is expected. The
                // container's own DiceSlot is not added.
                if (diceSlot.name == "Double" || diceSlot.name == "Triple")
                {
                    foreach (Transform doubleSibling in diceSlot.transform.GetChild(1))
                    {
                        // Every inner child except one named Connector is treated as a slot and
                        // must carry a DiceSlot component.
                        if (doubleSibling.name != "Connector")
                        {
                            diceSlotsWithSiblings.Add(doubleSibling.gameObject);
                            diceSlotStates.Add(doubleSibling.GetComponent<DiceSlot>().isConditionMet);
                        }
                    }
                }
                else
                {
                    diceSlotsWithSiblings.Add(diceSlot);
                    diceSlotStates.Add(diceSlot.GetComponent<DiceSlot>().isConditionMet);
                }
            }
        }
    }

    /// <summary>
    /// Copies the CompanionCard asset onto this card, then renames and parses each top-level slot.
    /// It must run before anything reads diceSlotInfo or the localized fields.
    /// </summary>
    private void FillCompanionCardInfo()
    {
        cardId = companion.CardId;
        companionName = companion.Name;
        // Each localized string is read by reflection from a field whose name is the base name
        // plus the suffix for currentLanguageIndex. If no field has that name, GetField returns
        // null and GetValue throws.
        localizedCompanionName = (string) companion.GetType().GetField("Name" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(companion);
        localizedSpecialName = (string) companion.GetType().GetField("SpecialName" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(companion);
        localizedSpecial = (string) companion.GetType().GetField("Special" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(companion);
        localizedDescription = (string) companion.GetType().GetField("Description" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(companion);
        localizedLoreDescription = (string) companion.GetType().GetField("LoreDescription" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(companion);
        companionImage.sprite = companion.Image;
        tier = companion.Tier;
        // The slot strings are appended, not assigned, so diceSlotInfo must be empty at this
        // point; later, entry i names diceSlots[i].
        diceSlotInfo.Add(companion.DiceSlot1);
        diceSlotInfo.Add(companion.DiceSlot2);
        diceSlotInfo.Add(companion.DiceSlot3);
        companionNameText.text = localizedCompanionName;
        hp = companion.HealthAmount;
        // healthSprites is indexed directly by HP, so it needs an entry for every starting HP. For
        // example, hp 5 needs at least six sprites.
        hpSlot.GetComponent<Image>().sprite = boardManager.healthSprites[hp];

        // Synchronizes companion's HP and dice slot states upon game restart
        if (Save.instance.Game.GetCompanionHP(defaultValue: 0) != 0 && transform.parent == boardManager.companionCardSlot)
        {
            // Ordered after hp and its sprite are set from the asset, so the saved-HP sync is the
            // last thing to touch them here.
            runInfoParser.SyncSavedCompanionHP();
        }
        
        // The special's cost info is taken from the first slot string.
        specialCostInfo = companion.DiceSlot1;
        specialIcon.sprite = companion.SpecialAbilityIcon;
        includesSpecial = companion.IncludesSpecial;
        canUseSpecialOnce = companion.SpecialOnce;
        // Builds the tooltip as a bold special name followed by the description. A literal /z
        // becomes a comma, and the full-width colon, exclamation mark, question mark, parentheses
        // and semicolon become their ASCII forms.
        specialIcon.GetComponent<ReactToPointer>().TooltipMessage = "<b>" + localizedSpecialName + ": </b>" + localizedSpecial.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        
        if (canUseSpecialOnce)
        {
            SpecialOnceIndicator.SetActive(true);
        }
        
        // Renaming happens before parsing because ParseDiceSlotInfo dispatches entirely on the
        // object's name.
        for (int i = 0; i < diceSlots.Count; i++)
        {
            diceSlots[i].name = diceSlotInfo[i];
            ParseDiceSlotInfo(diceSlots[i]);
        }
    }

    // Parses companion dice slots
    public void ParseDiceSlotInfo(GameObject diceSlot)
    {
        // A Total slot carries a number after its five-letter prefix; for example, Total12 gives
        // 12. When the potion flag is set, each potion in the stack adds 3, so two potions make
        // 18. That value indexes totalSprites and sets both hp and actualHP.
        if (diceSlot.name.StartsWith("Total"))
        {
            if (boardManager.isSuspiciousShinyPotionItemUsed)
            {
                GameObject suspiciousPotionItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Suspicious Potion").FirstOrDefault();
                diceSlot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse(diceSlot.name.Substring(5)) + (3 * suspiciousPotionItem.GetComponent<ItemInfo>().itemAmount)];
                diceSlot.GetComponent<DiceSlot>().hp = int.Parse(diceSlot.name.Substring(5)) + (3 * suspiciousPotionItem.GetComponent<ItemInfo>().itemAmount);
                diceSlot.GetComponent<DiceSlot>().actualHP = int.Parse(diceSlot.name.Substring(5)) + (3 * suspiciousPotionItem.GetComponent<ItemInfo>().itemAmount);
            }
            else
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse(diceSlot.name.Substring(5))];
                diceSlot.GetComponent<DiceSlot>().hp = int.Parse(diceSlot.name.Substring(5));
                diceSlot.GetComponent<DiceSlot>().actualHP = int.Parse(diceSlot.name.Substring(5));
            }
            
            // Child 0 is the label text. Total slots hide it, while Even, Odd, Any, Double and
            // Triple show it with a translated word.
            if (diceSlot.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                diceSlot.transform.GetChild(0).gameObject.SetActive(false);
            }
        }        
        else if (diceSlot.name.StartsWith("Exact")) diceSlot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
        else if (diceSlot.name == "Even")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.evenOddSprites[0];
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Even");
        }
        else if (diceSlot.name == "Odd")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.evenOddSprites[1];
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Odd");
        }
        else if (diceSlot.name.StartsWith("Lower")) diceSlot.GetComponent<Image>().sprite = boardManager.lowerSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
        else if (diceSlot.name.StartsWith("Higher")) diceSlot.GetComponent<Image>().sprite = boardManager.higherSprites[int.Parse(diceSlot.name.Substring(6)) - 1];
        else if (diceSlot.name == "Any")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.anySprite;
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Any");
        }
        else if (diceSlot.name == "Double")
        {
            // A Double slot whose parent's name starts with Double is one of the prefab's inner
            // slots and only gets the sprite and label. A top-level Double instead becomes a
            // transparent, unclickable container 180 wide that holds a new prefab instance.
            if (diceSlot.transform.parent.name.StartsWith("Double"))
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.doubleSprite;
                diceSlot.transform.GetChild(0).gameObject.SetActive(true);
                diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Double");
            }
            else
            {
                diceSlot.GetComponent<Image>().color = new Color(r: 0, g: 0, b: 0, a: 0);
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(x: 180, y: 90);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                // Only inner children named Double inherit the container's parentCard. Other
                // children, such as a Connector, keep whatever the prefab gives them.
                foreach (Transform doubleSibling in Instantiate(boardManager.doubleDiceSlotPrefab, diceSlot.transform).transform)
                {
                    if (doubleSibling.name == "Double")
                    {
                        doubleSibling.GetComponent<DiceSlot>().parentCard = diceSlot.GetComponent<DiceSlot>().parentCard;
                    }
                }
            }
        }
        else if (diceSlot.name == "Triple")
        {
            if (diceSlot.transform.parent.name.StartsWith("Triple"))
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.tripleSprite;
                diceSlot.transform.GetChild(0).gameObject.SetActive(true);
                diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Triple");
            }
            else
            {
                diceSlot.GetComponent<Image>().color = new Color(r: 0, g: 0, b: 0, a: 0);
                // Same as the Double case, but the container is 270 wide, 1.5 times the Double
                // width, and only inner children named Triple get the parentCard.
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(x: 270, y: 90);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                foreach (Transform tripleSibling in Instantiate(boardManager.tripleDiceSlotPrefab, diceSlot.transform).transform)
                {
                    if (tripleSibling.name == "Triple")
                    {
                        tripleSibling.GetComponent<DiceSlot>().parentCard = diceSlot.GetComponent<DiceSlot>().parentCard;
                    }
                }
            }
        }
        else if (diceSlot.name == "Special") diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSlotSprite;
        else if (diceSlot.name == "Red") diceSlot.GetComponent<Image>().sprite = boardManager.redSpecialDiceSlotSprite;
        else if (diceSlot.name == "Black") diceSlot.GetComponent<Image>().sprite = boardManager.blackSpecialDiceSlotSprite;
        else if (diceSlot.name == "Heart" || diceSlot.name == "Diamond" || diceSlot.name == "Club" || diceSlot.name == "Spade" || diceSlot.name == "Joker")
            diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSprites.Where(sprite => sprite.name == diceSlot.name).FirstOrDefault();
        else if (diceSlot.name == string.Empty) diceSlot.SetActive(false);
    }

    /// <summary>
    /// Called when a slot's state may have changed. During the player's turn, if the active and met
    /// counts match, it enables the special with shine and a sound. Unlike the state-change
    /// handler, it never disables the button and has no monster id check.
    /// </summary>
    public void CheckIfAllSpecialAbilityConditionsAreMet()
    {
        if (canUseSpecialOnce)
        {
            if (!didUseSpecialThisStage)
            {
                if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet).ToList().Count)
                {
                    if (GameManager.Instance.state == GameState.PlayerTurn)
                    {
                        specialIcon.gameObject.GetComponent<Button>().interactable = true;
                        specialIcon.gameObject.GetComponent<UIShiny>().Play();
                        GameAudioManager.instance.Play("SkillAvailable");
                    }
                }
            }
        }
        else
        {
            if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet).ToList().Count)
            {
                if (GameManager.Instance.state == GameState.PlayerTurn)
                {
                    specialIcon.gameObject.GetComponent<Button>().interactable = true;
                    specialIcon.gameObject.GetComponent<UIShiny>().Play();
                    GameAudioManager.instance.Play("SkillAvailable");
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover lift applies only in build index 1 during card selection, and only while some
        // selection slot holds a card whose name starts with Companion.
        if (SceneManager.GetActiveScene().buildIndex == 1 && GameManager.Instance.state == GameState.SelectingCards)
        {
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Companion")))
            {
                // Skips a card already placed in the companion slot, a card already selected, and
                // any hover while the codex is open.
                if (!transform.parent.name.StartsWith("CompanionCardSlot") && !isSelected && !boardManager.codexPanel.activeInHierarchy)
                {
                    GameAudioManager.instance.Play("CardHovered");
                    // Lifts the card to local y 25 in 0.05s. OnPointerExit tweens it back to 0
                    // under the same conditions.
                    LeanTween.moveLocalY(gameObject, to: 25, time: 0.05f);
                }
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (SceneManager.GetActiveScene().buildIndex == 1 && GameManager.Instance.state == GameState.SelectingCards)
        {
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Companion")))
            {
                if (!transform.parent.name.StartsWith("CompanionCardSlot") && !isSelected && !boardManager.codexPanel.activeInHierarchy)
                {
                    LeanTween.moveLocalY(gameObject, to: 0, time: 0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Runs two independent branches. With the codex panel open, it opens a details view of this
    /// companion; during selection, it performs the pick. Both can run on the same click.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (boardManager.codexPanel.activeInHierarchy)
        {
            GameObject codexDetailsInstance = Instantiate(boardManager.codexDetailsPrefab, boardManager.codexPanel.transform);
            // Uses fixed child indices of codexDetailsPrefab: child 1 is the image, and children
            // 0, 1 and 2 under child 3 take the name, the lore and the special text.
            codexDetailsInstance.transform.GetChild(1).gameObject.SetActive(true);
            codexDetailsInstance.transform.GetChild(1).GetComponent<Image>().sprite = companion.Image;
            codexDetailsInstance.transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text = localizedCompanionName;
            codexDetailsInstance.transform.GetChild(3).GetChild(1).GetComponent<TMP_Text>().text = localizedLoreDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            codexDetailsInstance.transform.GetChild(3).GetChild(2).GetComponent<TMP_Text>().text = (localizedSpecialName + ": " + localizedSpecial).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        
        // Picking is blocked entirely while the Ronin's Headband flag is set on the board.
        if (SceneManager.GetActiveScene().buildIndex == 1 && GameManager.Instance.state == GameState.SelectingCards && !boardManager.isRoninsHeadbandItemUsed)
        {
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Companion")))
            {
                if (!transform.parent.name.StartsWith("CompanionCardSlot"))
                {
                    // Only the first pick counts. Once any card in the selection slots has
                    // isSelected set, later clicks do nothing.
                    if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).All(slot => slot.GetChild(0).GetComponent<CompanionCardInfo>().isSelected != true))
                    {
                        GameAudioManager.instance.Play("CompanionSelected");
                        isSelected = true;
                        foreach (var slot in runInfoParser.selectionSlots)
                        {
                            // Every other offered card fades out over 0.25s and is then destroyed.
                            // Any companion already in companionCardSlot is faded and destroyed
                            // the same way, so the new pick replaces it.
                            if (slot.childCount != 0 && slot.GetChild(0) != transform)
                            {
                                LeanTween.alphaCanvas(slot.GetChild(0).GetComponent<CanvasGroup>(), to: 0, time: 0.25f).setOnComplete(onCompleteParam: () => Destroy(slot.GetChild(0).gameObject));
                                if (boardManager.companionCardSlot.childCount != 0) LeanTween.alphaCanvas(boardManager.companionCardSlot.GetChild(0).GetComponent<CanvasGroup>(), to: 0, time: 0.25f).setOnComplete(onCompleteParam: () => Destroy(boardManager.companionCardSlot.GetChild(0).gameObject));
                            }
                        }
                        
                        boardManager.keepCardButton.gameObject.SetActive(false);
                        
                        // The 0.5s move starts after the 0.25s fade. When it completes, this card
                        // is reparented into companionCardSlot.
                        LeanTween.move(gameObject, boardManager.companionCardSlot.position, time: 0.5f).setDelay(delayTime: 0.25f).setOnComplete(onComplete: () =>
                        {
                            transform.SetParent(boardManager.companionCardSlot);
                            // Raises the disabled alpha of the button at child 3, then 4, to 0.78.
                            // ColorBlock is a struct, so it is copied, edited and assigned back.
                            var colors = transform.GetChild(3).GetChild(4).GetComponent<Button>().colors;
                            var disabledColor = colors.disabledColor;
                            disabledColor.a = 0.78f;
                            colors.disabledColor = disabledColor;
                            transform.GetChild(3).GetChild(4).GetComponent<Button>().colors = colors;
                            
                            // The stage increment and the switch to DealingCards happen only when
                            // the move completes, after the card is already in its slot.
                            runInfoParser.currentStage++;
                            GameManager.Instance.UpdateGameState(GameState.DealingCards);
                        });
                        
                        Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> " + companionName + " have joined your party.";
                        
                        // Picking a companion grants one extra roll and refreshes the roll
                        // button's label.
                        boardManager.rollAmount++;
                        boardManager.UpdateRollButtonText();
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Folds the card and logs the death when the HP slot's condition is met; otherwise the call
    /// does nothing.
    /// </summary>
    public void CheckIfHPConditionsAreMet()
    {
        if (hpSlot.GetComponent<DiceSlot>().isConditionMet)
        {
            PlayFoldAnimation();
            
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> Your companion has been slain.";
        }
    }
    
    // Events that would happen if HP conditions are met
    private void PlayFoldAnimation()
    {
        if (boardManager.isFamilyHeirloomItemUsed)
        {
            // Each Family Heirloom in the stack pays 3 gold, so two heirlooms give 6, with a
            // matching gold-fall effect, before the card folds.
            GameObject familyHeirloomItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Family Heirloom").FirstOrDefault();
            boardManager.goldAmount += 3 * familyHeirloomItem.GetComponent<ItemInfo>().itemAmount;
            boardManager.UpdateGoldAmountText();
            boardManager.TriggerAdditionalGoldFall(3 * familyHeirloomItem.GetComponent<ItemInfo>().itemAmount);
        }
        
        GameAudioManager.instance.Play("CardFolded");
        
        // Disables the Animator so the rotation is driven only by the tween. PlayUnfoldAnimation
        // re-enables it after the card flips back.
        GetComponent<Animator>().enabled = false;
        isFolded = true;
        // Records this card as the last companion. The id is reset to 0 after the flip when a
        // Wishbone revive is queued.
        boardManager.lastCompanionId = cardId;

        LeanTween.rotateY(gameObject, to: 180, time: 0.25f).setOnComplete(onComplete: () => 
        {
            specialIcon.gameObject.SetActive(false);

            if (boardManager.isWishboneItemUsed)
            {
                // The revive waits 0.5s after the flip finishes, so the folded card is visible
                // before it unfolds.
                Invoke(nameof(ReviveCompanion), time: 0.5f);
                boardManager.lastCompanionId = 0;
            }
        });
    }
    
    public void PlayUnfoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        
        isFolded = false;
        LeanTween.rotateY(gameObject, to: 0, time: 0.25f).setOnComplete(onComplete: () => 
        {
            specialIcon.gameObject.SetActive(true);
            GetComponent<Animator>().enabled = true;
        });
    }
    
    /// <summary>
    /// Undoes a fold. It unfolds the card, heals through the HP slot by 10, clears the slot's met
    /// flag, re-enables its collider, consumes the Wishbone flag and logs the item.
    /// </summary>
    public void ReviveCompanion()
    {
        PlayUnfoldAnimation();
            
        hpSlot.GetComponent<DiceSlot>().HealPlayer(healAmount: 10);
        hpSlot.GetComponent<DiceSlot>().isConditionMet = false;
        hpSlot.GetComponent<BoxCollider2D>().enabled = true;
        boardManager.isWishboneItemUsed = false;
        
        var wishboneItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Wishbone").FirstOrDefault();
        Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + wishboneItem.GetComponent<ItemInfo>().itemName + ".";
        
        // During card selection the state is left unchanged, so a revive there does not start a
        // player turn.
        if (GameManager.Instance.state != GameState.SelectingCards)
        {
            GameManager.Instance.UpdateGameState(GameState.PlayerTurn);
        }
    }
    
    /// <summary>
    /// Shakes the card 0.5 units along x with one repeat, and spawns slash effect number SlashVFX
    /// (0 by default) on this card.
    /// </summary>
    public void PlayDamageReceivedAnimation(int SlashVFX = 0)
    {
        GameAudioManager.instance.Play("DamageTaken");

        LeanTween.moveX(gameObject, to: transform.position.x + 0.5f, time: 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(repeatNum: 1);
        SlashManager.instance.InstantiateVFX(SlashVFX, transform);
    }
}
