/*
 * Runs one hero card. At Start it fills the card's text, sprites, HP and shield from the HeroCard
 * data, and turns each dice-slot name into the matching sprite and DiceSlot values. During play it
 * enables the special-ability button once every active dice slot has its condition met in the
 * player's turn. Pointer events drive two selection flows, one in the hero-selection panel and one
 * in the in-game card selection, plus the codex details popup. The card also folds when its HP
 * slot's condition is met and can unfold again through ReviveHero. Awake must run before Start
 * because it caches the BoardManager, RunInfoParser and LocalizationSuffixManager that every other
 * method uses.
 */
using Coffee.UIEffects;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HeroCardInfo : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler, UnityEngine.EventSystems.IPointerClickHandler
{
    /// <summary>
    /// Both references come from the scene object named "Board" in Awake; every method below
    /// assumes they are set.
    /// </summary>
    BoardManager boardManager;
    RunInfoParser runInfoParser;
    public HeroCard hero;
    public int count;
    public int cardId;
    public string heroName;
    public string localizedHeroName;
    public string localizedSpecial;
    public string localizedSpecialName;
    public string localizedDescription;
    public string localizedLoreDescription;
    public string localizedToUnlock;
    /// <summary>
    /// Copied from hero.HealthAmount and used directly as an index into boardManager.healthSprites,
    /// so it must lie inside that array.
    /// </summary>
    public int hp;
    /// <summary>
    /// Either 5 or 0 in FillHeroCardInfo, and used as an index into boardManager.shieldSprites.
    /// </summary>
    public int shield;
    public int slashVFX;
    public GameObject hpSlot;
    public GameObject shieldSlot;   
    public Image heroImage;
    public int tier;
    public TMP_Text heroNameText;
    /// <summary>
    /// Holds the name of the hero's first dice slot, the same string later parsed by
    /// ParseDiceSlotInfo.
    /// </summary>
    public string specialCostInfo;
    public Image specialIcon;
    public bool includesSpecial;
    public bool includesShield;
    public bool canUseSpecialOnce;
    /// <summary>
    /// Only read in the shown code; while true, a hero whose special is once-per-stage keeps its
    /// special button from being enabled.
    /// </summary>
    public bool didUseSpecialThisStage;
    public bool isSelectable;
    public bool isSelected;
    public bool isFolded;
    public GameObject unlockableUIElement;
    public GameObject completedUIElement;
    public GameObject hardCompletedUIElement;
    public GameObject wishlistToUnlockUIElement;
    /// <summary>
    /// Incremented each time CheckIfAllSpecialAbilityConditionsAreMet enables the special, so the
    /// tutorial only appears on the first time (value 1).
    /// </summary>
    public int heroSkillReady;
    public GameObject difficultySelectionParent;
    LocalizationSuffixManager localizationSuffixManager;
    public GameObject OutlawObject;
    public GameObject PiratesObject;

    /// <summary>
    /// The card's own top-level dice slots; FillHeroCardInfo renames them by position from
    /// diceSlotInfo, so their order matters.
    /// </summary>
    public List<GameObject> diceSlots = new List<GameObject>();
    /// <summary>
    /// Starts with the hero's three slot names (DiceSlot1..3) for the rename loop; Start then
    /// replaces the contents with the names of the flattened slots.
    /// </summary>
    public List<string> diceSlotInfo = new List<string>();
    /// <summary>
    /// Flattened view of the active slots: Double and Triple slots contribute their inner slots
    /// instead of themselves. diceSlotStates holds each entry's isConditionMet at the same index.
    /// </summary>
    public List<GameObject> diceSlotsWithSiblings = new List<GameObject>();
    public List<bool> diceSlotStates = new();

    public List<GameObject> tempDiceSlotsWithSiblings = new List<GameObject>();
    public List<bool> tempdiceSlotStates = new();

    public Sprite LockedSprite;

    public GameObject SpecialOnceIndicator;

    void Awake()
    {
        // Paired with the unsubscribe in OnDestroy so the static event no longer calls into a
        // destroyed card.
        GameManager.OnGameStateChanged += GameManagerOnGameStateChanged;

        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
        localizationSuffixManager = boardManager.GetComponent<LocalizationSuffixManager>();
    }

    void OnDestroy()
    {
        GameManager.OnGameStateChanged -= GameManagerOnGameStateChanged;
    }

    /// <summary>
    /// Reacts to every game-state change, but only while the number of active slots equals the
    /// number of slots whose DiceSlot.isConditionMet is true. With three active slots and two met
    /// (3 != 2), nothing happens, not even the disable branch. The count of met slots is taken over
    /// all of diceSlots, active or not.
    /// </summary>
    void GameManagerOnGameStateChanged(GameState state)
    {
        if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy == true).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet == true).ToList().Count)
        {
            if (state == GameState.PlayerTurn)
            {
                // Once-per-stage heroes can only have the button re-enabled while
                // didUseSpecialThisStage is false. Other heroes skip that check.
                if(canUseSpecialOnce)
                {
                    if (!didUseSpecialThisStage)
                    {
                        // While the sleeping-bag flag is set on the board, the special is not
                        // re-enabled on entering the player turn.
                        if(boardManager.isSleepingBagItemUsed)
                        {
                            return;
                        }

                        // Also blocked when the last entry in activeMonsters has card id 2083; an
                        // empty list skips the check.
                        if(boardManager.activeMonsters.Count > 0 && boardManager.activeMonsters[boardManager.activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2083)
                        {
                            return;
                        }

                        // The Button and the UIShiny effect on the special icon are switched
                        // together, here and in every other place that toggles the special.
                        specialIcon.gameObject.GetComponent<Button>().interactable = true;
                        specialIcon.gameObject.GetComponent<UIShiny>().Play(true);
                    }

                }
                else
                {
                    if (boardManager.isSleepingBagItemUsed)
                    {
                        return;
                    }
                    if (boardManager.activeMonsters.Count > 0 && boardManager.activeMonsters[boardManager.activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2083)
                    {
                        return;
                    }
                    specialIcon.gameObject.GetComponent<Button>().interactable = true;
                    specialIcon.gameObject.GetComponent<UIShiny>().Play(true);
                }
            }
            else
            {
                // Any state other than PlayerTurn disables and un-shines the special, provided the
                // slot counts above matched.
                specialIcon.gameObject.GetComponent<Button>().interactable = false;
                specialIcon.gameObject.GetComponent<UIShiny>().Stop(true);
            }
        }
    }

    /// <summary>
    /// The order matters. FillHeroCardInfo names the slots and instantiates any Double/Triple
    /// prefabs. UpdateDiceSlotStatus then flattens them, including those new children. diceSlotInfo
    /// is finally rebuilt from the flattened names.
    /// </summary>
    void Start()
    {
        // In the codex the card's Animator is turned off.
        if (boardManager.codexPanel.activeInHierarchy)
        {
            GetComponent<Animator>().enabled = false;
        }

        FillHeroCardInfo();
        UpdateDiceSlotStatus();
        diceSlotInfo.Clear();

        foreach (GameObject diceSlot in diceSlotsWithSiblings)
        {
            diceSlotInfo.Add(diceSlot.name);
        }

        // A nonzero saved HP for hero index 0 is treated as a run to restore, so the saved
        // dice-slot data is applied after the slots are built.
        if (Save.instance.Game.GetHeroHP(0) != 0)
            runInfoParser.SyncSavedHeroDiceSlots();
    }

    /// <summary>
    /// Rebuilds both parallel lists from scratch on each call. Inactive slots are skipped,
    /// including slots that ParseDiceSlotInfo deactivated for an empty name.
    /// </summary>
    public void UpdateDiceSlotStatus()
    {
        diceSlotsWithSiblings.Clear();
        diceSlotStates.Clear();

        foreach (GameObject diceSlot in diceSlots)
        {
            if (diceSlot.activeInHierarchy == true)
            {
                // For a Double or Triple slot, it reads the children of child index 1 and skips
                // any child named "Connector". A Double slot whose prefab holds two "Double" slots
                // and a Connector adds two entries and two states.
                if (diceSlot.name == "Double" || diceSlot.name == "Triple")
                {
                    foreach (Transform sibling in diceSlot.transform.GetChild(1))
                    {
                        if (sibling.name != "Connector")
                        {
                            diceSlotsWithSiblings.Add(sibling.gameObject);
                            diceSlotStates.Add(sibling.GetComponent<DiceSlot>().isConditionMet);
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
    /// Copies the HeroCard data onto this card and its UI, then builds the dice slots. Start calls
    /// it once, after Awake has cached the board references.
    /// </summary>
    private void FillHeroCardInfo()
    {
        cardId = hero.CardId;
        heroName = hero.Name;
        // Localized text is read by reflection: the field name is a base name plus the language
        // suffix, so suffix S reads the field "NameS". Type.GetField returns null when no such
        // field exists, and GetValue on that null then throws.
        var localizedLanguage = localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex);
        localizedHeroName = (string)hero.GetType().GetField("Name" + localizedLanguage).GetValue(hero);
        localizedSpecialName = (string)hero.GetType().GetField("SpecialName" + localizedLanguage).GetValue(hero);
        localizedSpecial = (string)hero.GetType().GetField("Special" + localizedLanguage).GetValue(hero);
        localizedDescription = (string)hero.GetType().GetField("Description" + localizedLanguage).GetValue(hero);
        localizedLoreDescription = (string)hero.GetType().GetField("LoreDescription" + localizedLanguage).GetValue(hero);
        localizedToUnlock = (string)hero.GetType().GetField("ToUnlock" + localizedLanguage).GetValue(hero);               
        heroImage.sprite = hero.Image;
        tier = hero.Tier;
        // The rename loop further down pairs diceSlots[i] with diceSlotInfo[i], so the list needs
        // at least as many names as there are slots.
        diceSlotInfo.Add(hero.DiceSlot1);
        diceSlotInfo.Add(hero.DiceSlot2);
        diceSlotInfo.Add(hero.DiceSlot3);
        heroNameText.text = localizedHeroName;
        hp = hero.HealthAmount;
        slashVFX = hero.SlashVFX;
        hpSlot.GetComponent<Image>().sprite = boardManager.healthSprites[hp];
        specialCostInfo = hero.DiceSlot1;
        specialIcon.sprite = hero.SpecialAbilityIcon;
        // Card ids above 1020 show LockedSprite instead of their ability icon. The icon is scaled
        // to 1.16 and moved 0.1 up in world space, and its tooltip is cleared further down.
        if (hero.CardId > 1020)
        {
            specialIcon.sprite = LockedSprite;
            specialIcon.transform.localScale = new Vector3(1.16f, 1.16f, 1.16f);
            specialIcon.transform.position = new Vector3(specialIcon.transform.position.x, specialIcon.transform.position.y + 0.1f, specialIcon.transform.position.z);
        }

        includesSpecial = hero.IncludesSpecial;
        includesShield = hero.IncludesShield;
        canUseSpecialOnce = hero.SpecialOnce;

        // The once-per-stage indicator is only switched on here, never off.
        if (canUseSpecialOnce)
        {
            SpecialOnceIndicator.SetActive(true);
        }

        // A shield is all-or-nothing at this point: 5 with the slot shown, or 0 with it hidden.
        // The sprite is still set from shieldSprites in both cases.
        if (includesShield)
        {
            shield = 5;
            shieldSlot.SetActive(true);
        }
        else
        {
            shield = 0;
            shieldSlot.SetActive(false);
        }

        shieldSlot.GetComponent<Image>().sprite = boardManager.shieldSprites[shield];

        // Runs after hp and shield are filled from the card data, using the same saved-run test as
        // Start.
        if (Save.instance.Game.GetHeroHP(0) != 0)
            runInfoParser.SyncSavedHeroHP();
        
        // The chained Replace calls bind to localizedSpecial alone, because method calls bind
        // before the + concatenation. So only the special text gets "/z" turned into a comma and
        // full-width punctuation turned into ASCII; the name part is left as is.
        specialIcon.GetComponent<ReactToPointer>().TooltipMessage = "<b>" + localizedSpecialName + ":</b> " + localizedSpecial
            .Replace("/z", ",")
            .Replace("：", ":")
            .Replace("！", "!")
            .Replace("？", "?")
            .Replace("（", "(")
            .Replace("）", ")")
            .Replace("；", ";");

        if (hero.CardId > 1020)
        {
            specialIcon.GetComponent<ReactToPointer>().TooltipMessage = "";
        }

        // The choice of wording compares the unlocalized hero.ToUnlock with "Jack". "Jack" gets
        // the play-one-game phrase; any other value gets the beat-the-game phrase. Both are
        // followed by the localized name.
        if (hero.ToUnlock != string.Empty)
            unlockableUIElement.GetComponent<ReactToPointer>().TooltipMessage = hero.ToUnlock == "Jack"
                ? LocalizationManager.instance.Translate("<b> To Unlock:</b> Play one game with ") + localizedToUnlock
                : LocalizationManager.instance.Translate("<b> To Unlock:</b> Beat the game with ") + localizedToUnlock;

        // The wishlist prompt only appears on card 1005 in the demo, outside the codex, while the
        // saved didWishlist value is 0.
        if (DemoManager.instance.IsDemo() && hero.CardId == 1005
            && !boardManager.codexPanel.activeInHierarchy
            && Save.instance.PlayerPrefs.GetInt("didWishlist") == 0)
        {
            wishlistToUnlockUIElement.SetActive(true);
        }

        // Each top-level slot takes its name from the card data, and ParseDiceSlotInfo then styles
        // it according to that name.
        for (int i = 0; i < diceSlots.Count; i++)
        {
            diceSlots[i].name = diceSlotInfo[i];
            ParseDiceSlotInfo(diceSlots[i]);
        }

        // Ids 1021 to 1031 show the Outlaw marker with a black silhouette and no unlock element.
        // In the codex the silhouette is drawn at alpha 0.5, since Clamp01(0.5) is 0.5.
        if (cardId > 1020 && cardId < 1032)
        {
            OutlawObject.SetActive(true);
            unlockableUIElement.SetActive(false);
            heroImage.color = Color.black;

            if (boardManager.codexPanel.activeInHierarchy)
            {
                var tempColor = heroImage.color;
                tempColor.a = Mathf.Clamp01(0.5f);
                heroImage.color = tempColor;
            }
        }

        // Ids 1032 to 1039 get the same treatment with the Pirates marker.
        if (cardId > 1031 && cardId < 1040)
        {
            PiratesObject.SetActive(true);
            unlockableUIElement.SetActive(false);
            heroImage.color = Color.black;

            if (boardManager.codexPanel.activeInHierarchy)
            {
                var tempColor = heroImage.color;
                tempColor.a = Mathf.Clamp01(0.5f);
                heroImage.color = tempColor;
            }
        }
    }

    /// <summary>
    /// Dispatches on the slot's name. Any trailing number is read with int.Parse after the fixed
    /// prefix ("Total", "Exact" and "Lower" are 5 characters, "Higher" is 6), so a name with a
    /// non-numeric tail throws. Names that match no branch are left untouched.
    /// </summary>
    public void ParseDiceSlotInfo(GameObject diceSlot)
    {
        // For "Total" slots the number is the target value. It picks the sprite and sets both hp
        // and actualHP on the DiceSlot.
        if (diceSlot.name.StartsWith("Total"))
        {
            if(boardManager.isSuspiciousShinyPotionItemUsed)
            {
                // While the Suspicious Potion flag is set, the target grows by 3 per potion held:
                // "Total10" with itemAmount 2 gives 10 + 3*2 = 16, so totalSprites[16] and hp 16.
                var suspiciousPotion = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Suspicious Potion").FirstOrDefault();
                

                diceSlot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse((diceSlot.name.Substring(5))) + 3 * suspiciousPotion.GetComponent<ItemInfo>().itemAmount];
                diceSlot.GetComponent<DiceSlot>().hp = int.Parse((diceSlot.name.Substring(5))) + 3 * suspiciousPotion.GetComponent<ItemInfo>().itemAmount;
                diceSlot.GetComponent<DiceSlot>().actualHP = int.Parse((diceSlot.name.Substring(5))) + 3 * suspiciousPotion.GetComponent<ItemInfo>().itemAmount;
            }
            else
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse((diceSlot.name.Substring(5)))];
                diceSlot.GetComponent<DiceSlot>().hp = int.Parse((diceSlot.name.Substring(5)));
                diceSlot.GetComponent<DiceSlot>().actualHP = int.Parse((diceSlot.name.Substring(5)));
            }

            
            // Total slots hide their child-0 label. Even, Odd, Any, Double and Triple slots show
            // it with translated text.
            if (diceSlot.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                diceSlot.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        else if(diceSlot.name.StartsWith("Exact"))
        {
            // These sprite arrays are indexed from zero while the face values start at 1: "Exact3"
            // uses exactDiceSprites[2], and "Higher4" uses higherSprites[3].
            diceSlot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[int.Parse((diceSlot.name.Substring(5))) - 1];
        }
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
        else if (diceSlot.name.StartsWith("Lower"))
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.lowerSprites[int.Parse((diceSlot.name.Substring(5))) - 1];
        }
        else if (diceSlot.name.StartsWith("Higher"))
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.higherSprites[int.Parse((diceSlot.name.Substring(6))) - 1];
        }
        else if (diceSlot.name == "Any")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.anySprite;
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Any");
        }
        else if (diceSlot.name == "Double")
        {
            // A parent name starting with "Double" marks a slot that lives inside the double
            // prefab, which gets the normal sprite and label. The card's own "Double" slot takes
            // the else branch, which is why the prefab's inner slots do not expand again.
            if (diceSlot.transform.parent.name.StartsWith("Double"))
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.doubleSprite;
                diceSlot.transform.GetChild(0).gameObject.SetActive(true);
                diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Double");
            }
            else
            {
                // The outer slot becomes an invisible, non-clickable holder two 90-unit widths
                // wide (180 x 90). The prefab instantiated under it supplies the actual slots.
                diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(180, 90);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;

                var doubleSlots = Instantiate(boardManager.doubleDiceSlotPrefab, diceSlot.transform);

                foreach (Transform child in doubleSlots.transform)
                {
                    if (child.name == "Double")
                    {
                        // Inner slots named "Double" inherit the outer slot's parentCard, so they
                        // report to the same card.
                        child.GetComponent<DiceSlot>().parentCard = diceSlot.GetComponent<DiceSlot>().parentCard;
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
                // Same holder setup for three slots, three 90-unit widths (270 x 90), with the
                // triple prefab.
                diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(270, 90);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;

                var tripleSlots = Instantiate(boardManager.tripleDiceSlotPrefab, diceSlot.transform);

                foreach (Transform child in tripleSlots.transform)
                {
                    if (child.name == "Triple")
                    {
                        child.GetComponent<DiceSlot>().parentCard = diceSlot.GetComponent<DiceSlot>().parentCard;
                    }
                }
            }
        }
        else if (diceSlot.name == "Special")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSlotSprite;
        }
        else if(diceSlot.name == "Red")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.redSpecialDiceSlotSprite;
        }
        else if (diceSlot.name == "Black")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.blackSpecialDiceSlotSprite;
        }
        else if (diceSlot.name == "Heart" || diceSlot.name == "Diamond" || diceSlot.name == "Club" || diceSlot.name == "Spade" || diceSlot.name == "Joker")
        {
            // The suit sprite is the one whose name equals the slot name; if none matches,
            // FirstOrDefault yields null and the image gets no sprite.
            diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSprites.Where(sprite => sprite.name == diceSlot.name).FirstOrDefault();
        }
        else if (diceSlot.name == string.Empty)
        {
            // An empty name deactivates the slot, which removes it from every activeInHierarchy
            // count in this class.
            diceSlot.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same all-active-slots-met count as the state handler, and additionally requires the
    /// current state to be PlayerTurn. Once-per-stage heroes are skipped after their special has
    /// been used. Each successful call plays the sound again and increments heroSkillReady.
    /// </summary>
    public void CheckIfAllSpecialAbilityConditionsAreMet()
    {
        if(canUseSpecialOnce)
        {
            if(!didUseSpecialThisStage)
            {
                if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy == true).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet == true).ToList().Count
                    && GameManager.Instance.state == GameState.PlayerTurn)
                {
                    specialIcon.gameObject.GetComponent<Button>().interactable = true;
                    specialIcon.gameObject.GetComponent<UIShiny>().Play(true);
                    GameAudioManager.instance.Play("SkillAvailable");
                    heroSkillReady++;

                    // Tutorial 9007 and its highlight frame under the special icon only appear on
                    // the first enable, and only while the saved TutorialToggle is 1.
                    if (heroSkillReady == 1)
                    {
                        if (Save.instance.PlayerPrefs.GetInt("TutorialToggle") == 1)
                        {
                            boardManager.GetComponent<TutorialManager>().ShowTutorial(9007);
                            Instantiate(boardManager.tutorialDiceSlotFramePrefab, specialIcon.transform);
                        }
                    }
                }
            }
        }
        else
        {
            if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy == true).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet == true).ToList().Count
                    && GameManager.Instance.state == GameState.PlayerTurn)
            {
                specialIcon.gameObject.GetComponent<Button>().interactable = true;
                specialIcon.gameObject.GetComponent<UIShiny>().Play(true);
                GameAudioManager.instance.Play("SkillAvailable");
                heroSkillReady++;

                if(heroSkillReady == 1)
                {
                    if (Save.instance.PlayerPrefs.GetInt("TutorialToggle") == 1)
                    {
                        boardManager.GetComponent<TutorialManager>().ShowTutorial(9007);
                        Instantiate(boardManager.tutorialDiceSlotFramePrefab, specialIcon.transform);
                    }
                }
            }
        }
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Reads this component's own isSelected; the hover sound only plays in the selection panel
        // and not for an already picked card.
        if (runInfoParser.heroSelectionPanel.activeInHierarchy && !gameObject.GetComponent<HeroCardInfo>().isSelected)
        {
            GameAudioManager.instance.Play("CardHovered");
        }

        // Only cards parented directly under "Content" lift: local y goes to 25 in 0.05 s on enter
        // and back to 0 in 0.1 s on exit.
        if (transform.parent.name == "Content" && !isSelected)
        {
            LeanTween.moveLocalY(gameObject, 25, 0.05f);
        }
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (transform.parent.name == "Content" && !isSelected)
        {
            LeanTween.moveLocalY(gameObject, 0, 0.1f);
        }
    }

    /// <summary>
    /// Three independent checks, each of which can act on the same click: the codex details popup,
    /// the in-game hero pick, and the hero-selection panel pick.
    /// </summary>
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Card ids 1021 and up open no details. The popup's layout is addressed by child index:
        // child 1 holds the image, and children 0, 1 and 2 of child 3 hold the name, the lore and
        // the special text.
        if (boardManager.codexPanel.activeInHierarchy && hero.CardId < 1021)
        {
            GameObject newObject = Instantiate(boardManager.codexDetailsPrefab, boardManager.codexPanel.transform);
            newObject.transform.GetChild(1).gameObject.SetActive(true);
            newObject.transform.GetChild(1).GetComponent<Image>().sprite = hero.Image;
            newObject.transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text = localizedHeroName;
            newObject.transform.GetChild(3).GetChild(1).GetComponent<TMP_Text>().text = localizedLoreDescription
            .Replace("/z", ",")
            .Replace("：", ":")
            .Replace("！", "!")
            .Replace("？", "?")
            .Replace("（", "(")
            .Replace("）", ")")
            .Replace("；", ";");
            newObject.transform.GetChild(3).GetChild(2).GetComponent<TMP_Text>().text = (localizedSpecialName + ": " + localizedSpecial)
            .Replace("/z", ",")
            .Replace("：", ":")
            .Replace("！", "!")
            .Replace("？", "?")
            .Replace("（", "(")
            .Replace("）", ")")
            .Replace("；", ";");
        }

        // Build index 1 is the in-game scene here. A pick requires a hero card in some filled
        // selection slot, this card sitting in a SelectionSlot, and no card in a filled slot
        // already selected.
        if (SceneManager.GetActiveScene().buildIndex == 1 && GameManager.Instance.state == GameState.SelectingCards) //in game
        {
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount > 0).Any(slot => slot.GetChild(0).name.StartsWith("Hero")) && transform.parent.name.StartsWith("SelectionSlot"))
            {
                if (runInfoParser.selectionSlots.Where(slot => slot.childCount > 0).All(slot => slot.GetChild(0).GetComponent<HeroCardInfo>().isSelected == false))
                {
                    // Set at once, so a second click during the animations fails the "none
                    // selected" check.
                    isSelected = true;

                    // Every other filled slot's card fades to alpha 0 over 0.25 s and is destroyed
                    // when its fade completes.
                    foreach (Transform slot in runInfoParser.selectionSlots)
                    {
                        // Empty selection slots are skipped before GetChild(0) is read.
                        if (slot.childCount > 0 && slot.GetChild(0) != transform)
                        {
                            LeanTween.alphaCanvas(slot.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
                            {
                                Destroy(slot.GetChild(0).gameObject);
                            });
                        }
                    }

                    // The move starts after the 0.25 s fade. Only once it finishes is the card
                    // reparented, the stage advanced and the state switched to DealingCards. The
                    // log line is written immediately, before the move ends.
                    LeanTween.move(gameObject, boardManager.heroCardSlot.position, 0.5f).setDelay(0.25f).setOnComplete(() =>
                    {
                        this.transform.SetParent(boardManager.heroCardSlot);
                        runInfoParser.currentStage++;
                        GameManager.Instance.UpdateGameState(GameState.DealingCards);
                    });
                    Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have entered the dungeon.";
                }
            }
        }

        // The panel pick requires the selection panel to be open, the card to be selectable, not
        // yet selected and unlocked by hero.Name, and the codex to be closed.
        if (runInfoParser.heroSelectionPanel.activeInHierarchy
            && !gameObject.GetComponent<HeroCardInfo>().isSelected // not yet selected
            && isSelectable
            && boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains(this.hero.Name)
            && !boardManager.codexPanel.activeInHierarchy)
        {
            // Clearing the board-wide flag lets the Enter/Escape shortcuts in Update fire once for
            // this new pick.
            boardManager.isShortcutUsed = false;
            isSelected = true;
            GameAudioManager.instance.Play("HeroPicked");
            unlockableUIElement.SetActive(false);
            completedUIElement.SetActive(false);
            hardCompletedUIElement.SetActive(false);
            wishlistToUnlockUIElement.SetActive(false);
            // The scroll view, layout group and scrollbar are disabled. With the
            // HorizontalLayoutGroup off, it no longer repositions the picked card while its
            // siblings are destroyed.
            boardManager.heroSelectionPanelScrollView.GetComponent<ScrollRect>().enabled = false;
            boardManager.heroSelectionPanelContent.GetComponent<HorizontalLayoutGroup>().enabled = false;
            boardManager.heroSelectionPanelScrollbar.SetActive(false);

            // The siblings are walked while this card is still under the same parent. Reparenting
            // comes after the loop so the loop sees the original children.
            foreach (Transform heroCard in this.transform.parent)
            {
                if (heroCard != this.transform)
                {
                    LeanTween.alphaCanvas(heroCard.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
                    {
                        Destroy(heroCard.gameObject);
                    });
                }
            }

            this.transform.SetParent(boardManager.transform);

            // The card moves to 0.2 above the board's world position, starting after the 0.25 s
            // fade.
            var heroCardSlot = new Vector2(boardManager.transform.position.x, boardManager.transform.position.y + 0.2f);
            LeanTween.alphaCanvas(boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().heroSelectionPanelTopBar.GetComponent<CanvasGroup>(), 0, 0.25f);
            // When the move completes, the enter and back buttons, the trinket area and the
            // difficulty area become usable. The trinket and difficulty areas fade in, and trinket
            // slots are rendered for this hero's TrinketSlots.
            LeanTween.move(gameObject, heroCardSlot, 0.5f).setDelay(0.25f).setOnComplete(() =>
            {
                boardManager.enterButton.interactable = true;
                boardManager.enterButton.GetComponent<CanvasGroup>().interactable = true;
                boardManager.enterButton.GetComponent<CanvasGroup>().alpha = 1;
                boardManager.heroSelectionPanelBackButton.SetActive(true);
                boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().trinketsParent.SetActive(true);
                boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().difficultyParent.SetActive(true);
                LeanTween.alphaCanvas(boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().trinketsParent.GetComponent<CanvasGroup>(), 1, 0.25f);
                LeanTween.alphaCanvas(boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().difficultyParent.GetComponent<CanvasGroup>(), 1, 0.25f);
                TrinketManager.instance.RenderSlots(hero.TrinketSlots);
            }
            );


            // If any listed hero has its saved normal-mode completion flag at 1, the element at
            // child 2 of child 7 of the scroll view's parent becomes interactable, with its
            // tooltip off and its child 0 hidden. Otherwise all three are reversed.
            if (Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithJack") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithQueen") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithKing") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithJoker") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithWarrior") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithSorceress") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithExecutioner") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithPaladin") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithThief") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithRogue") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithGladiator") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithSculptor") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithWizard") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithMissionary") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithKnight") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithCraftsman") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithBloodMage") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithTrader") == 1 ||
                    Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithEnchanter") == 1 || Save.instance.PlayerPrefs.GetInt("didCompleteInNormalModeWithSavant") == 1)
            {
                boardManager.heroSelectionPanelScrollView.transform.parent.GetChild(7).GetChild(2).GetComponent<ReactToPointer>().enabled = false;
                boardManager.heroSelectionPanelScrollView.transform.parent.GetChild(7).GetChild(2).GetComponent<Button>().interactable = true;
                boardManager.heroSelectionPanelScrollView.transform.parent.GetChild(7).GetChild(2).GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                boardManager.heroSelectionPanelScrollView.transform.parent.GetChild(7).GetChild(2).GetComponent<ReactToPointer>().enabled = true;
                boardManager.heroSelectionPanelScrollView.transform.parent.GetChild(7).GetChild(2).GetComponent<Button>().interactable = false;
                boardManager.heroSelectionPanelScrollView.transform.parent.GetChild(7).GetChild(2).GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The card folds and the log reports the hero slain only when the HP slot's DiceSlot condition
    /// is met.
    /// </summary>
    public void CheckIfHPConditionsAreMet()
    {
        if (hpSlot.GetComponent<DiceSlot>().isConditionMet)
        {
            PlayFoldAnimation();
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> Your hero has been slain.";
        }
    }

    void PlayFoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        // The Animator is stopped before the rotation and only re-enabled after the unfold, so it
        // does not drive the transform while the card is flipped.
        GetComponent<Animator>().enabled = false;
        isFolded = true;
        LeanTween.rotateY(gameObject, 180, 0.25f).setOnComplete(() =>
        {
            specialIcon.gameObject.SetActive(false);

            // With Reaper's Contract active, ReviveHero is scheduled 0.5 s after the fold
            // finishes; Invoke finds it by name, so the string must match the method.
            if (boardManager.isReapersContractItemUsed)
            {
                Invoke("ReviveHero", 0.5f);
            }
        });
    }

    public void PlayUnfoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        isFolded = false;
        LeanTween.rotateY(gameObject, 0, 0.25f).setOnComplete(() =>
        {
            specialIcon.gameObject.SetActive(true);
            GetComponent<Animator>().enabled = true;
        });
    }

    /// <summary>
    /// Every card instance polls here, but the shared isShortcutUsed flag on the board lets
    /// Enter/Space or Escape trigger only one panel action per pick. Once the trinket panel is
    /// open, Escape only closes it.
    /// </summary>
    void Update()
    {
        if (boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().difficultyParent.activeInHierarchy)
        {
            if (!boardManager.trinketSelectionPanel.activeInHierarchy)
            {
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
                {
                    if (!boardManager.isShortcutUsed)
                    {
                        boardManager.isShortcutUsed = true;
                        boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().EnterButtonOnClick();
                    }
                }
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (!boardManager.isShortcutUsed)
                    {
                        boardManager.isShortcutUsed = true;
                        boardManager.heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().BackButtonClick();
                    }
                }
            }
            else
            {
                // trinket selection panel is active
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    TrinketManager.instance.CloseTrinketSelectionPanel();
                }
            }
        }
    }

    /// <summary>
    /// Undoes the fold: heals 10, clears the HP slot's met condition and re-enables its collider.
    /// It also clears the Reaper's Contract flag, so the next fold does not revive again.
    /// </summary>
    public void ReviveHero()
    {
        PlayUnfoldAnimation();
        hpSlot.GetComponent<DiceSlot>().HealPlayer(10);
        hpSlot.GetComponent<DiceSlot>().isConditionMet = false;
        hpSlot.GetComponent<BoxCollider2D>().enabled = true;
        boardManager.isReapersContractItemUsed = false;

        // The log reads the name from the inventory item, so the contract must still be in
        // itemsInInventory at this point.
        var reapersContract = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Reaper's Contract").FirstOrDefault();
        Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + reapersContract.GetComponent<ItemInfo>().itemName + ".";

        // Play resumes in PlayerTurn unless the game is currently selecting cards.
        if (GameManager.Instance.state != GameState.SelectingCards)
        {
            GameManager.Instance.UpdateGameState(GameState.PlayerTurn);
        }
    }

    /// <summary>
    /// Shakes the card 0.5 along x over 0.25 s, with one repeat. The slash effect uses the SlashVFX
    /// argument (default 0), not the slashVFX field.
    /// </summary>
    public void PlayDamageReceivedAnimation(int SlashVFX = 0)
    {
        GameAudioManager.instance.Play("DamageTaken");
        LeanTween.moveX(gameObject, this.transform.position.x + 0.5f, 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(1);

        SlashManager.instance.InstantiateVFX(SlashVFX, this.transform);
    }
}

#nullable restore
