/*
 * Drives one boss card on the board. On Start it copies data from the assigned BossCard, reads
 * localized texts by reflection and turns each dice slot's name into a sprite and slot setup.
 * Other code calls CheckIfAllConditionsAreMet as slots complete. Once every active slot is met,
 * the card leaves the board's active list and folds. It then drops silver, unfolds with reset
 * slots (card 5005) or becomes card 5011 (card 5010). DealDamage attacks the hero or companion,
 * UpdateBossState stacks status turns and icons, and the pointer handlers fill the codex or fire
 * the Warrior and Bard abilities. Nearly all shared state lives on the BoardManager found in
 * Awake.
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

public class BossCardInfo : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    /// <summary>
    /// Resolved in Awake and read or changed by almost every method, so no method here may run
    /// before Awake.
    /// </summary>
    private BoardManager boardManager;

    public BossCard boss;
    /// <summary>
    /// Copied from boss; ids 5001, 5005, 5009 and 5010 switch on extra behaviour in DealDamage,
    /// PlayFoldAnimation and FillBossCardInfo.
    /// </summary>
    public int cardId;
    public string bossName;
    /// <summary>
    /// True from the moment all slots are met until the fold rotation finishes.
    /// </summary>
    public bool isGettingFolded;
    public string localizedBossName;
    public string localizedDescription;
    public string localizedLoreDescription;
    public TMP_Text bossNameText;

    public int remainingTurns;
    public int tier;
    public Image bossImage;
    public List<UnityEngine.UI.Image> bossStateIcons;
    /// <summary>
    /// Both set from boss.Damage. damage indexes boardManager.damageSprites, so it must fall inside
    /// that array, and it is the amount DealDamage passes on.
    /// </summary>
    public int damage;
    public int totalDismantleValue;
    public int actualDamage;
    public GameObject damageSlot;
    /// <summary>
    /// Parallel by index with diceSlotInfo: slot i takes its name from diceSlotInfo[i] when filled
    /// or reset, so there must be no more slots than descriptors.
    /// </summary>
    public List<GameObject> diceSlots = new();
    /// <summary>
    /// Gets the three DiceSlot descriptors of the boss on each fill; it is cleared before the card
    /// is refilled as 5011, so it never holds more than one boss's entries.
    /// </summary>
    public List<string> diceSlotInfo = new();
    public bool includesSpecial;
    /// <summary>
    /// Coins spawned by DropSilverAnimation; they stay listed after being reparented to the board
    /// until FadeAndDestroySilverCoins clears the list.
    /// </summary>
    public List<GameObject> droppedCoins = new();
    public bool immuneToDoT;
    public bool immuneToPoisonAndShock;
    public string description;
    public bool isSilenced;
    /// <summary>
    /// Set when the fold starts and cleared by PlayUnfoldAnimation; SilenceEnemy reads it to skip
    /// its effect on a folded card.
    /// </summary>
    public bool isFolded;
    public bool isIllusion;
    /// <summary>
    /// Remaining turns per state. Repeated applications add up instead of replacing.
    /// </summary>
    public SerializedDictionary<BossState, int> bossStates = new();

    [SerializeField]
    private List<int> unfoldProbabilityList = new();

    public GameObject silencedIcon;
    public GameObject immuneToDoTIcon;
    public GameObject immuneToPoisonAndShockIcon;

    /// <summary>
    /// Raised on every UpdateBossState call, including calls blocked by an immunity and states none
    /// of the handlers cover.
    /// </summary>
    public static event Action<BossState> OnBossStateChanged;
    
    [HideInInspector]
    public BossState[] states;
    
    private LocalizationSuffixManager localizationSuffixManager;

    /// <summary>
    /// Requires an active object named "Board" that carries both BoardManager and
    /// LocalizationSuffixManager.
    /// </summary>
    private void Awake()
    {
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        localizationSuffixManager = boardManager.GetComponent<LocalizationSuffixManager>();
    }

    /// <summary>
    /// Filling waits until Start so the spawner can assign boss after instantiation. boss must be
    /// set before the first frame.
    /// </summary>
    private void Start()
    {
        FillBossCardInfo();
    }
    
    /// <summary>
    /// Copies the boss data into the fields and UI. Runs from Start, and again from
    /// PlayFoldAnimation when card 5010 is replaced by card 5011.
    /// </summary>
    private void FillBossCardInfo()
    {
        cardId = boss.CardId;
        bossName = boss.Name;
        // The field name is the base name plus the current language's suffix, so BossCard needs a
        // public field with exactly that name for each language; otherwise GetField returns null
        // and GetValue throws.
        localizedBossName = (string)boss.GetType().GetField("Name" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(boss);
        localizedDescription = (string)boss.GetType().GetField("Description" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(boss);
        localizedLoreDescription = (string)boss.GetType().GetField("LoreDescription" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(boss);
        // The info icon only appears when there is a localized description; OnPointerEnter fades
        // it out later.
        if(localizedDescription != string.Empty) infoIcon.SetActive(true);
        
        bossNameText.text = localizedBossName;
        tier = boss.Tier;
        bossImage.sprite = boss.Image;
        // Always three descriptors, in slot order.
        diceSlotInfo.Add(boss.DiceSlot1);
        diceSlotInfo.Add(boss.DiceSlot2);
        diceSlotInfo.Add(boss.DiceSlot3);

        damage = boss.Damage;
        actualDamage = boss.Damage;
        // Uses damage as an index, so a value outside damageSprites throws here.
        damageSlot.GetComponent<Image>().sprite = boardManager.damageSprites[damage];
        includesSpecial = boss.IncludesSpecial;

        description = boss.Description;
        // Child 3/0 of the card must carry ReactToPointer. "/z" becomes a comma, and full-width
        // colon, exclamation and question marks, parentheses and semicolon become their ASCII
        // forms before display.
        transform.GetChild(3).GetChild(0).GetComponent<ReactToPointer>().TooltipMessage = localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");

        // Each slot's name is set before parsing because ParseDiceSlotInfo reads only the
        // GameObject name.
        for (var i = 0; i < diceSlots.Count; i++)
        {
            diceSlots[i].name = diceSlotInfo[i];
            ParseDiceSlotInfo(diceSlots[i]);
        }

        // Card 5009 locks every slot but the last. With three slots, slots 0 and 1 get the locked
        // sprite and lose their colliders, leaving slot 2 playable. The Warrior ability in
        // OnPointerClick also skips slots showing the locked sprite.
        if (cardId == 5009)
        {
            for (var i = 0; i < diceSlots.Count - 1; i++)
            {
                diceSlots[i].GetComponent<Image>().sprite = boardManager.lockedSlotSprite;
                diceSlots[i].GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Sets up a slot from its name alone: a prefix picks the type and any number follows it
    /// ("Total", "Exact" and "Lower" are five characters long, "Higher" six). Names that match no
    /// branch leave the slot unchanged.
    /// </summary>
    public void ParseDiceSlotInfo(GameObject diceSlot)
    {
        // "Total12" yields 12, which becomes the slot's hp and actualHP and picks the sprite of
        // the same index.
        if (diceSlot.name.StartsWith("Total"))
        {
            if (boardManager.isSuspiciousShinyPotionItemUsed)
            {
                // Each potion adds 3. "Total10" with itemAmount 2 gives 16 for the sprite index,
                // hp and actualHP. The found item is used without a null check, so the flag must
                // only be set while the potion is in the inventory.
                var suspiciousShinyPotionItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Suspicious Potion").FirstOrDefault();
                diceSlot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse(diceSlot.name.Substring(5)) + 3 * suspiciousShinyPotionItem.GetComponent<ItemInfo>().itemAmount];
                diceSlot.GetComponent<DiceSlot>().hp = int.Parse(diceSlot.name.Substring(5)) + 3 * suspiciousShinyPotionItem.GetComponent<ItemInfo>().itemAmount;
                diceSlot.GetComponent<DiceSlot>().actualHP = int.Parse(diceSlot.name.Substring(5)) + 3 * suspiciousShinyPotionItem.GetComponent<ItemInfo>().itemAmount;
            }
            else
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse(diceSlot.name.Substring(5))];
                diceSlot.GetComponent<DiceSlot>().hp = int.Parse(diceSlot.name.Substring(5));
                diceSlot.GetComponent<DiceSlot>().actualHP = int.Parse(diceSlot.name.Substring(5));
            }
            
            // A Total slot shows its value through its sprite, so the text child that Even, Odd,
            // Any, Double and Triple switch on is hidden.
            if (diceSlot.transform.GetChild(0).gameObject.activeInHierarchy) diceSlot.transform.GetChild(0).gameObject.SetActive(false);
        }
        else if (diceSlot.name.StartsWith("Exact"))
        {
            // Exact values are 1-based: "Exact1" maps to exactDiceSprites[0]. Lower and Higher
            // follow the same offset.
            diceSlot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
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
            diceSlot.GetComponent<Image>().sprite = boardManager.lowerSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
        }
        else if (diceSlot.name.StartsWith("Higher"))
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.higherSprites[int.Parse(diceSlot.name.Substring(6)) - 1];
        }
        else if (diceSlot.name == "Any")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.anySprite;
            diceSlot.transform.GetChild(0).gameObject.SetActive(true);
            diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Any");
        }
        else if (diceSlot.name == "Double")
        {
            // A slot whose parent's name starts with "Double" is a die inside the spawned prefab
            // and just shows the Double look. Otherwise this is the outer slot. It becomes an
            // invisible, non-clickable holder two dice wide (180 by 90, at 90 per die) and the
            // prefab is spawned inside it.
            if (diceSlot.transform.parent.name.StartsWith("Double"))
            {
                diceSlot.GetComponent<Image>().sprite = boardManager.doubleSprite;
                diceSlot.transform.GetChild(0).gameObject.SetActive(true);
                diceSlot.transform.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Double");
            }
            else
            {
                diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(180, 90);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                var instantiatedDoubleDice = Instantiate(boardManager.doubleDiceSlotPrefab, diceSlot.transform);
                foreach (Transform child in instantiatedDoubleDice.transform)
                {
                    if (child.name == "Double")
                    {
                        // Each inner "Double" die gets the same parentCard as the outer slot.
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
                diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                // The Triple holder is three dice wide: 3 × 90 = 270.
                diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(270, 90);
                diceSlot.GetComponent<BoxCollider2D>().enabled = false;
                var instantiatedTripleDice = Instantiate(boardManager.tripleDiceSlotPrefab, diceSlot.transform);
                foreach (Transform child in instantiatedTripleDice.transform)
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
        else if (diceSlot.name == "Red")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.redSpecialDiceSlotSprite;
        }
        else if (diceSlot.name == "Black")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.blackSpecialDiceSlotSprite;
        }
        else if (diceSlot.name == "Heart" || diceSlot.name == "Diamond" || diceSlot.name == "Club" || diceSlot.name == "Spade" || diceSlot.name == "Joker")
        {
            // The sprite is looked up by a name equal to the suit name. If none matches,
            // FirstOrDefault gives null and the slot gets no sprite.
            diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSprites.Where(sprite => sprite.name == diceSlot.name).FirstOrDefault();
        }
        else if (diceSlot.name == string.Empty)
        {
            // An empty descriptor hides the slot, which also drops it from the active count in
            // CheckIfAllConditionsAreMet.
            diceSlot.SetActive(false);
        }
    }

    /// <summary>
    /// Folds the card when the number of active slots equals the number of met slots. Met slots are
    /// counted over all slots, hidden or not. Example: three slots, one hidden by an empty
    /// descriptor and two met, gives 2 == 2, so the card folds.
    /// </summary>
    public void CheckIfAllConditionsAreMet()
    {
        if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet).ToList().Count && !isFolded)
        {
            isGettingFolded = true;
            boardManager.activeBosses.Remove(gameObject);
            // The fold starts 0.35 s later through Invoke by method name, so the string must match
            // PlayFoldAnimation exactly.
            Invoke("PlayFoldAnimation", 0.35f);
            // The dungeon log uses the unlocalized bossName.
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have slain the " + bossName;
        }
    }

    /// <summary>
    /// The Animator is turned off so it can't override the rotation tween. What follows the fold is
    /// decided in the tween's completion callback, while the Shark's Teeth bonus below is applied
    /// right away.
    /// </summary>
    public void PlayFoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        GetComponent<Animator>().enabled = false;
        isFolded = true;
        LeanTween.rotateY(gameObject, 180, 0.25f).setOnComplete(() =>
        {
            isGettingFolded = false;
            // The random index is uniform over the list; see unfoldProbabilityList for a worked
            // case.
            if (cardId == 5005 && unfoldProbabilityList[UnityEngine.Random.Range(0, unfoldProbabilityList.Count())] == 1)
            {
                if (unfoldProbabilityList.Where(value => value == 1).ToList().Count >= 4)
                {
                    PlayUnfoldAnimation();

                    // Each slot is reset: condition cleared, collider on, name restored from
                    // diceSlotInfo and parsed again. Total slots therefore regain full hp, with
                    // the potion bonus if active.
                    for (var i = 0; i < diceSlots.Count; i++)
                    {
                        diceSlots[i].GetComponent<DiceSlot>().isConditionMet = false;
                        diceSlots[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                        diceSlots[i].name = diceSlotInfo[i];
                        ParseDiceSlotInfo(diceSlots[i]);
                    }

                    // All ones are equal, so IndexOf finds the first 1. Setting it to 0 lowers the
                    // count of ones by one for the next check.
                    var firstOne = unfoldProbabilityList.Where(value => value == 1).First();
                    var firstOneIndex = unfoldProbabilityList.IndexOf(firstOne);
                    unfoldProbabilityList[firstOneIndex] = 0;
                }
                else
                {
                    DropSilverAnimation();
                }
            }
            else if (cardId == 5010)
            {
                PlayUnfoldAnimation();
                
                diceSlotInfo.Clear();
                foreach (var slot in diceSlots)
                {
                    slot.GetComponent<DiceSlot>().isConditionMet = false;
                    slot.GetComponent<BoxCollider2D>().enabled = true;
                }
                    
                boss = boardManager.GetComponent<RunInfoParser>().bosses.GetBossCardById(5011);
                FillBossCardInfo();
                // The board's record of the last completed slot and last dropped die is reset so
                // nothing from the old boss carries over to the new one.
                boardManager.lastCompletedDiceSlot = null;
                boardManager.lastDroppedDiceName = string.Empty;
            }
            else
            {
                DropSilverAnimation();
            }
        });
        
        // Every fold with Shark's Teeth in the inventory adds its itemAmount to the rolls. Amount
        // 2 raises rollAmount and rollAmountModificationCounter by 2 each, and the button text is
        // refreshed.
        if (boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName == "Shark's Teeth"))
        {
            boardManager.isSharksTeethItemUsed = true;
            if (boardManager.isSharksTeethItemUsed)
            {
                var sharksTeethItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Shark's Teeth").FirstOrDefault();
                boardManager.rollAmount += sharksTeethItem.GetComponent<ItemInfo>().itemAmount;
                boardManager.rollAmountModificationCounter += sharksTeethItem.GetComponent<ItemInfo>().itemAmount;
                boardManager.UpdateRollButtonText();
            }
        }
    }

    /// <summary>
    /// The Crystal Tooth flag cancels all coins. Otherwise tier + 1 + Torn Contract amount coins
    /// drop: tier 2 with an amount of 1 gives 4.
    /// </summary>
    void DropSilverAnimation()
    {
        if(boardManager.isCrystalToothItemUsed) return;
        
        int torncontractamount = 0;
        if (boardManager.isTornContractItemUsed)
        {
            var tornContractItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Torn Contract").FirstOrDefault();
            torncontractamount = tornContractItem.GetComponent<ItemInfo>().itemAmount;
        }
        
        for (var i = 0; i < tier + 1 + torncontractamount; i++)
        {
            var instantiatedSilverCoin = Instantiate(boardManager.silverCoinPrefab, transform);
            GameAudioManager.instance.Play("Coin");
            droppedCoins.Add(instantiatedSilverCoin);
            // Each coin starts within ±2 units of its spawn x, at the card's height.
            instantiatedSilverCoin.transform.position = new Vector3(instantiatedSilverCoin.transform.position.x + UnityEngine.Random.Range(-2f, 2f), transform.position.y, transform.position.z);
            // The card is turned 180° around Y by the fold and the coin is spawned as its child,
            // so the world rotation is reset to face the camera.
            instantiatedSilverCoin.transform.rotation = Quaternion.Euler(Vector3.zero);
            LeanTween.moveY(instantiatedSilverCoin, transform.position.y - 5f, 0.25f).setEaseOutBounce().setOnComplete(()=>
            {
                // After a 0.25 s bounce five units down, the coin is moved under the board so it
                // no longer follows the card's transform.
                instantiatedSilverCoin.transform.SetParent(boardManager.transform);
            });
        }
    }

    /// <summary>
    /// Each closure captures its own coin, so the list can be cleared right away while the fades
    /// are still running.
    /// </summary>
    public void FadeAndDestroySilverCoins()
    {
        foreach (var silverCoin in droppedCoins)
        {
            LeanTween.alphaCanvas(silverCoin.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(()=>
            {
                Destroy(silverCoin);
            });
        }
        droppedCoins.Clear();
    }

    /// <summary>
    /// Reverses the fold; the Animator is turned back on only after the rotation ends so the two
    /// don't fight.
    /// </summary>
    public void PlayUnfoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        isFolded = false;
        LeanTween.rotateY(gameObject, 0f, 0.25f).setOnComplete(()=>
        {
            GetComponent<Animator>().enabled = true;
        });
    }

    public void PlayDamageReceivedAnimation()
    {
        // A shake of 0.5 units along x, played twice by the clamp loop with one repeat.
        LeanTween.moveX(gameObject, transform.position.x + 0.5f, 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(1);
        SlashManager.instance.InstantiateVFX(5, transform);
    }

    /// <summary>
    /// An attack happens only while the hero has hp. It is also skipped when the companion is dead
    /// and Wishbone is active.
    /// </summary>
    public void DealDamage()
    {
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp == 0) return;
        if (boardManager.companionCardSlot.childCount != 0 && boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hp == 0 && boardManager.isWishboneItemUsed) return;
        
        // Entries of targetProbabilityList choose the target: 0 is the hero and 1 is the
        // companion. Any other value means no attack. Pact of Sacrifice always forces 1.
        int randomizedTargetNumber = boardManager.targetProbabilityList[UnityEngine.Random.Range(0, boardManager.targetProbabilityList.Count)];

        if (boardManager.isPactOfSacrificeItemUsed) randomizedTargetNumber = 1;
        
        if (randomizedTargetNumber == 0)
        {
            var heroCard = boardManager.heroCardSlot.GetChild(0);
            
            if (heroCard.GetComponent<HeroCardInfo>().hp != 0)
            {
                // The card lunges one unit down and back over 0.5 s, and the damage lands only
                // when that tween completes.
                LeanTween.move(gameObject, new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z), 0.5f).setLoopPingPong(1).setEaseOutElastic()
                    .setOnComplete(() =>
                    {
                        heroCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(damage, boss.SlashVFX);
                    });
            }
            
            // Pickpocket's Fake Stone pays its itemAmount in silver whenever the hero is the
            // target. It pays at once, not when the hit lands.
            if (boardManager.isPickpocketsFakeStoneItemUsed)
            {
                var item = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Pickpocket's Fake Stone").FirstOrDefault();
                boardManager.silverAmount += item.GetComponent<ItemInfo>().itemAmount;
                boardManager.UpdateSilverAmountText();
            }
        }
        else if(randomizedTargetNumber == 1)
        {
            if (boardManager.companionCardSlot.childCount != 0)
            {
                var companioncard = boardManager.companionCardSlot.GetChild(0);
                // A folded companion redirects the attack to the hero, as does an empty companion
                // slot below.
                if (!companioncard.GetComponent<CompanionCardInfo>().isFolded)
                {
                    LeanTween.move(gameObject, new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z), 0.5f).setLoopPingPong(1).setEaseOutElastic()
                        .setOnComplete(() =>
                        {
                            companioncard.GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().DamageCompanion(damage, boss.SlashVFX);
                        });
                }
                else
                {
                    var heroCard = boardManager.heroCardSlot.GetChild(0);
                    
                    LeanTween.move(gameObject, new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z), 0.5f).setLoopPingPong(1).setEaseOutElastic()
                        .setOnComplete(() =>
                        {
                            heroCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(damage, boss.SlashVFX);
                        });
                    
                    if (boardManager.isPickpocketsFakeStoneItemUsed)
                    {
                        var item = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Pickpocket's Fake Stone").FirstOrDefault();
                        boardManager.silverAmount += item.GetComponent<ItemInfo>().itemAmount;
                        boardManager.UpdateSilverAmountText();
                    }
                }
            }
            else
            {
                var heroCard = boardManager.heroCardSlot.GetChild(0);
                LeanTween.move(gameObject, new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z), 0.5f).setLoopPingPong(1).setEaseOutElastic()
                    .setOnComplete(() =>
                    {
                        heroCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(damage, boss.SlashVFX);
                    });
                if (boardManager.isPickpocketsFakeStoneItemUsed)
                {
                    var item = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Pickpocket's Fake Stone").FirstOrDefault();
                    boardManager.silverAmount += item.GetComponent<ItemInfo>().itemAmount;
                    boardManager.UpdateSilverAmountText();
                }
            }
        }

        // Card 5001 grows every unmet Total slot by its damage after each attack, whichever target
        // was chosen. "Total8" with damage 2 becomes "Total10", with sprite index 10 and hp and
        // actualHP each raised by 2.
        if (cardId == 5001)
        {
            foreach (var slot in diceSlots)
            {
                if (slot.name.StartsWith("Total") && !slot.GetComponent<DiceSlot>().isConditionMet)
                {
                    slot.name = "Total" + (int.Parse(slot.name.Substring(5)) + damage).ToString();
                    slot.GetComponent<Image>().sprite = boardManager.totalSprites[int.Parse(slot.name.Substring(5))];
                    slot.GetComponent<DiceSlot>().hp += damage;
                    slot.GetComponent<DiceSlot>().actualHP += damage;
                }
            }
        }
    }

    /// <summary>
    /// Turns the card face down like a fold but leaves isFolded unchanged. The silenced effect
    /// appears only if the card hasn't folded by the time the rotation ends.
    /// </summary>
    public void SilenceEnemy()
    {
        isSilenced = true;
        GetComponent<Animator>().enabled = false;
        LeanTween.rotateY(gameObject, 180, 0.25f).setOnComplete(()=>
        {
            if (!isFolded)
            {
                // RemoveSilenceEffect finds this object by a child name starting with "Silence".
                // Unity names clones after their prefab, so the prefab's name must start that way.
                var instantiatedSilencedFX = Instantiate(boardManager.silencedFXPrefab, transform);
                instantiatedSilencedFX.transform.localPosition = new Vector3(0, 0, 50f);
                instantiatedSilencedFX.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            }
        });
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so removing children while looping over the
    /// transform doesn't disturb the loop.
    /// </summary>
    public void RemoveSilenceEffect()
    {
        foreach (Transform child in transform)
        {
            if (child.name.StartsWith("Silence"))
            {
                Destroy(child.gameObject);
            }
        }
        isSilenced = false;
        LeanTween.rotateY(gameObject, 0f, 0.25f).setOnComplete(()=>
        {
            GetComponent<Animator>().enabled = true;
        });
    }

    /// <summary>
    /// Three independent reactions to a click: codex details when the codex is open, the Warrior
    /// slot strike and the Bard silence. Each ability fires only when its canChooseSlotToComplete
    /// flag is set, and the flag is cleared at launch.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (boardManager.codexPanel.activeInHierarchy)
        {
            var instantiatedCodexDetails = Instantiate(boardManager.codexDetailsPrefab, boardManager.codexPanel.transform);
            // The details prefab needs an image at child 1 and three texts under child 3: name,
            // lore, then description.
            instantiatedCodexDetails.transform.GetChild(1).gameObject.SetActive(true);
            instantiatedCodexDetails.transform.GetChild(1).GetComponent<Image>().sprite = boss.Image;
            instantiatedCodexDetails.transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text = localizedBossName;
            instantiatedCodexDetails.transform.GetChild(3).GetChild(1).GetComponent<TMP_Text>().text = localizedLoreDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            instantiatedCodexDetails.transform.GetChild(3).GetChild(2).GetComponent<TMP_Text>().text = localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (boardManager.heroCardSlot.childCount != 0 && boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Warrior")
        {
            var heroCard = boardManager.heroCardSlot.GetChild(0);
            // Every click with a Warrior hero removes all MonsterFrame-tagged objects, even when
            // the ability isn't ready.
            var monsterFrames = GameObject.FindGameObjectsWithTag("MonsterFrame").ToList();
            foreach (var frame in monsterFrames)
            {
                Destroy(frame);
            }

            // The quaternion's y component is 0 only when the card isn't turned about Y; a folded
            // or silenced card at 180° has y equal to 1 and is skipped.
            if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete && transform.rotation.y == 0)
            {
                // Targets are slots that are unmet, not locked and active. Random.Range with ints
                // excludes the upper bound, so every eligible slot can be picked.
                var eligibleSlots = diceSlots.Where(slot => !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite && slot.activeInHierarchy)
                    .ToList();
                var selectedDiceSlot = eligibleSlots[UnityEngine.Random.Range(0, eligibleSlots.Count)];
                var instantiatedProjectile = Instantiate(boardManager.skillVFXList.Where(projectile => projectile.name == "Warrior_projectile").FirstOrDefault(), heroCard);
                
                LeanTween.move(instantiatedProjectile, selectedDiceSlot.transform, 0.75f).setEaseInBack().setOnComplete(() =>
                {
                    var instantiatedExplosion = Instantiate(boardManager.explosionPrefab, selectedDiceSlot.transform);
                    
                        // For a Double or Triple holder, child 1 is the spawned die group (child 0
                        // is the label). One of its unmet dice other than the Connector is
                        // completed instead of the holder.
                        if (selectedDiceSlot.name == "Double" || selectedDiceSlot.name == "Triple")
                        {
                            List<GameObject> doubleSlots = new();
                            foreach (Transform child in selectedDiceSlot.transform.GetChild(1))
                            {
                                if (child.name != "Connector")
                                {
                                    doubleSlots.Add(child.gameObject);
                                }
                            }
                            
                            List<GameObject> eligibleSlots = doubleSlots
                                .Where(slot => !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite && slot.activeInHierarchy)
                                .ToList();
                            
                            eligibleSlots[UnityEngine.Random.Range(0, eligibleSlots.Count)].GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                        }
                        else
                        {
                            selectedDiceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                        }
                        
                        Destroy(instantiatedProjectile);
                });
                // The ability is used up at launch, before the projectile lands.
                heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;
                

                if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                }
            }
        }
        if (boardManager.companionCardSlot.childCount != 0 && boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().companionName == "Bard")
        {
            var companionCard = boardManager.companionCardSlot.GetChild(0);
            var monsterFrames = GameObject.FindGameObjectsWithTag("MonsterFrame").ToList();
            foreach (var frame in monsterFrames)
            {
                Destroy(frame);
            }

            // The Bard's projectile flies to this card for 0.75 s, then silences it.
            if (companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete)
            {
                var instantiatedProjectile = Instantiate(boardManager.skillVFXList.Where(projectile => projectile.name == "Bard_projectile").FirstOrDefault(), companionCard);
                LeanTween.move(instantiatedProjectile, transform, 0.75f).setEaseInBack().setOnComplete(() =>
                {
                    var instantiatedExplosion = Instantiate(boardManager.explosionPrefab, transform);
                    SilenceEnemy();
                    Destroy(instantiatedProjectile);
                });
                companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;
            }
        }
    }

    /// <summary>
    /// Routes the four known states to their handlers; any other state only raises the event.
    /// </summary>
    public void UpdateBossState(BossState newState, int turns)
    {
        switch (newState)
        {
            case BossState.Poisoned:
                HandlePoisoned(newState, turns);
                break;
            case BossState.Bleeding:
                HandleBleeding(newState, turns);
                break;
            case BossState.Burning:
                HandleBurning(newState, turns);
                break;
            case BossState.Shocked:
                HandleShocked(newState, turns);
                break;
        }
        
        OnBossStateChanged?.Invoke(newState);
    }

    /// <summary>
    /// Poison and Shock share the immuneToPoisonAndShock flag, while Burning and Bleeding share
    /// immuneToDoT. Turns add up: Shocked for 2 and then 3 gives 5, and the icon counter gets the
    /// same added turns.
    /// </summary>
    private void HandleShocked(BossState newState, int turns)
    {
        if(!immuneToPoisonAndShock)
        {
            if (bossStates.ContainsKey(newState))
            {
                bossStates[newState] = bossStates[newState] + turns;
            }
            else
            {
                bossStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.shockedIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to Poison & Shock effects.");
        }
    }

    private void HandleBurning(BossState newState, int turns)
    {
        if(!immuneToDoT)
        {
            if (bossStates.ContainsKey(newState))
            {
                bossStates[newState] = bossStates[newState] + turns;
            }
            else
            {
                bossStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.burningIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to damage over time effects.");
        }
    }

    private void HandleBleeding(BossState newState, int turns)
    {
        if(!immuneToDoT)
        {
            if (bossStates.ContainsKey(newState))
            {
                bossStates[newState] = bossStates[newState] + turns;
            }
            else
            {
                bossStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.bleedingIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to damage over time effects.");
        }
    }

    private void HandlePoisoned(BossState newState, int turns)
    {
        if(!immuneToPoisonAndShock)
        {
            if (bossStates.ContainsKey(newState))
            {
                bossStates[newState] = bossStates[newState] + turns;
            }
            else
            {
                bossStates.Add(newState, turns);
            }
            UpdateStateIcon(boardManager.poisonedIcon, turns);
        }
        else
        {
            Debug.Log("This card is immune to Poison & Shock effects.");
        }
    }

    /// <summary>
    /// Reuses the icon already showing this state's sprite. Otherwise the first inactive icon is
    /// taken, faded in over 0.25 s and given the turns and a tooltip chosen by the sprite name's
    /// prefix. With no inactive icon left, FirstOrDefault returns null.
    /// </summary>
    private void UpdateStateIcon(Sprite icon, int turns)
    {
        if (!bossStateIcons.Any(stateIcon => stateIcon.sprite == icon))
        {
            var stateIcon = bossStateIcons.Where(a => !a.gameObject.activeInHierarchy).FirstOrDefault();
            stateIcon.GetComponent<CanvasGroup>().alpha = 0;
            stateIcon.gameObject.SetActive(true);
            
            LeanTween.alphaCanvas(stateIcon.GetComponent<CanvasGroup>(), 1, 0.25f);
            stateIcon.sprite = icon;
            stateIcon.transform.GetChild(0).GetComponent<TMP_Text>().text = turns.ToString();
            
            if (icon.name.StartsWith("bleeding")) stateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Reduces Total dice slot by 1 at the beginning of the turn.";
            else if (icon.name.StartsWith("burning")) stateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Reduces Total dice slot by 1 at the beginning of the turn & has a 50% chance to spread to an adjacent enemy card.";
            else if (icon.name.StartsWith("poisoned")) stateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Reduces Exact dice slot by 1 at the beginning of the turn. (Min 1)";
            else if (icon.name.StartsWith("shocked")) stateIcon.GetComponent<ReactToPointer>().TooltipMessage = "Randomizes Exact dice slot at the beginning of the turn.";
        }
        else
        {
            var stateIcon = bossStateIcons.Where(stateIcon => stateIcon.sprite == icon).FirstOrDefault();
            // The counter is kept as text and incremented in place: "2" plus 3 becomes "5",
            // matching the sum kept in bossStates.
            stateIcon.transform.GetChild(0).GetComponent<TMP_Text>().text = (int.Parse(stateIcon.transform.GetChild(0).GetComponent<TMP_Text>().text) + turns).ToString();
        }
    }


    /// <summary>
    /// Turned on by FillBossCardInfo when a description exists. OnPointerEnter fades it to zero
    /// alpha but leaves it active.
    /// </summary>
    public GameObject infoIcon;
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (infoIcon.activeInHierarchy)
        {
            LeanTween.alphaCanvas(infoIcon.GetComponent<CanvasGroup>(), 0, 0.25f);
        }
    }
}
