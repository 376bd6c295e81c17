/*
 * Drives one upgrade card in the UI. At Start it copies name, tier, special, description and image
 * from the upgradeCard data, then turns up to three slot codes into each dice slot's sprite,
 * health or nested prefab. When CheckIfAllConditionsAreMet finds the active dice slots satisfied,
 * the card folds over, applies its special effect to the shared BoardManager or hero card, and
 * records the special as the last completed upgrade. In the SelectingCards state the pointer
 * handlers lift a hovered card and, on click, keep this card: they fade out the other offered
 * cards and any card already in upgradeCardSlot, move this card there, advance the run stage and
 * switch to DealingCards. BoardManager and RunInfoParser are both taken from the object named
 * Board in Awake, so that object must exist when cards wake.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UpgradeCardInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Supplies every sprite table, the inventory and the counters that the specials change.
    /// </summary>
    BoardManager boardManager;
    /// <summary>
    /// FillUpgradeCardInfo appends three codes and reads diceSlotInfo[i] for each diceSlots index,
    /// so diceSlots needs no more entries than diceSlotInfo holds.
    /// </summary>
    public List<GameObject> diceSlots = new List<GameObject>();
    public List<string> diceSlotInfo = new List<string>();
    private RunInfoParser runInfoParser;
    /// <summary>
    /// Data source read in FillUpgradeCardInfo; it must be assigned before Start runs.
    /// </summary>
    public UpgradeCard upgradeCard;
    public int cardId;
    public string upgradeCardName;
    public TMP_Text upgradeCardNameText;
    public int tier;
    public TMP_Text descriptionText;
    public Image upgradeCardImage;
    /// <summary>
    /// Effect code checked in CheckIfAllConditionsAreMet; in some codes a trailing number is parsed
    /// as the amount.
    /// </summary>
    public string special;
    /// <summary>
    /// Set when this card is chosen; it stops the hover lift and makes every later click fail the
    /// selection check.
    /// </summary>
    public bool isSelected;
    /// <summary>
    /// True once the fold tween starts and false once the unfold tween starts.
    /// </summary>
    public bool isFolded;
    private void Awake()
    {
        // Looked up in Awake so the values are ready when Start parses the slots; both components
        // must sit on the same Board object.
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();

    }
    private void Start()
    {
        // Runs after every Awake, so boardManager is already cached when the slot codes are
        // parsed.
        FillUpgradeCardInfo();
    }

    private void FillUpgradeCardInfo()
    {

        upgradeCardName = upgradeCard.Name;
        upgradeCardNameText.text = upgradeCardName;
        tier = upgradeCard.Tier;
        special = upgradeCard.Special;
        descriptionText.text = upgradeCard.Description;
        upgradeCardImage.sprite = upgradeCard.Image;

        // Codes are added in slot order, so DiceSlot1 labels diceSlots[0].
        diceSlotInfo.Add(upgradeCard.DiceSlot1);
        diceSlotInfo.Add(upgradeCard.DiceSlot2);
        diceSlotInfo.Add(upgradeCard.DiceSlot3);

        for (int i = 0; i < diceSlots.Count; i++)
        {
            // The code is stored as the slot's GameObject name, and ParseDiceSlotInfo reads only
            // that name.
            diceSlots[i].name = diceSlotInfo[i];
            ParseDiceSlotInfo(diceSlots[i]);
        }
    }

    /// <summary>
    /// Chooses the slot's look from its name. Numbered codes carry a number after a fixed prefix
    /// (Total, Exact and Lower are five letters, Higher six), while the other codes must match the
    /// whole name. A name that matches none of them leaves the slot unchanged, and an empty name
    /// hides the slot.
    /// </summary>
    public void ParseDiceSlotInfo(GameObject diceSlot)
    {
        // Total slots carry a health value: "Total7" gives 7, which picks totalSprites[7] and sets
        // both hp and actualHP to 7.
        if (diceSlot.name.StartsWith("Total"))
        {
            // With the shiny potion used, each Suspicious Potion held adds 3: Total7 with
            // itemAmount 2 becomes 13, so totalSprites needs an entry at that raised index. This
            // branch expects such an item in itemsInInventory.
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
            
        }
        else if (diceSlot.name.StartsWith("Exact"))
        {
            // Exact numbers are 1-based: "Exact3" uses exactDiceSprites[2].
            diceSlot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
        }
        else if (diceSlot.name == "Even")
        {
            // Even uses entry 0 and Odd uses entry 1 of evenOddSprites.
            diceSlot.GetComponent<Image>().sprite = boardManager.evenOddSprites[0];
        }
        else if (diceSlot.name == "Odd")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.evenOddSprites[1];
        }
        else if (diceSlot.name.StartsWith("Lower"))
        {
            // Also 1-based: "Lower4" uses lowerSprites[3].
            diceSlot.GetComponent<Image>().sprite = boardManager.lowerSprites[int.Parse(diceSlot.name.Substring(5)) - 1];
        }
        else if (diceSlot.name.StartsWith("Higher"))
        {
            // Higher is six letters long, so "Higher2" reads 2 and uses higherSprites[1].
            diceSlot.GetComponent<Image>().sprite = boardManager.higherSprites[int.Parse(diceSlot.name.Substring(6)) - 1];
        }
        else if (diceSlot.name == "Any")
        {
            diceSlot.GetComponent<Image>().sprite = boardManager.anySprite;
        }
        else if (diceSlot.name == "Double")
        {
            // The slot becomes invisible and unclickable and is widened to 180x90 to hold the
            // prefab's sub-slots. Only the prefab's direct children named Double get this card's
            // parentCard.
            diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(180, 90);
            diceSlot.GetComponent<BoxCollider2D>().enabled = false;
            foreach (Transform child in Instantiate(boardManager.doubleDiceSlotPrefab, diceSlot.transform).transform)
            {
                if (child.name == "Double")
                {
                    child.GetComponent<DiceSlot>().parentCard = diceSlot.GetComponent<DiceSlot>().parentCard;
                }
            }
        }
        else if (diceSlot.name == "Triple")
        {
            diceSlot.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            // Same as Double, but 270 wide, which is three 90-unit cells where Double has two.
            diceSlot.GetComponent<RectTransform>().sizeDelta = new Vector2(270, 90);
            diceSlot.GetComponent<BoxCollider2D>().enabled = false;
            foreach (Transform child in Instantiate(boardManager.tripleDiceSlotPrefab, diceSlot.transform).transform)
            {
                if (child.name == "Triple")
                {
                    child.GetComponent<DiceSlot>().parentCard = diceSlot.GetComponent<DiceSlot>().parentCard;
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
            // If no sprite carries the matching name, FirstOrDefault yields null and the Image
            // gets no sprite.
            diceSlot.GetComponent<Image>().sprite = boardManager.specialDiceSprites.Where(sprite => sprite.name == diceSlot.name).FirstOrDefault();//just playing safe here if ever for some reason there is something already with the same name
        }
        else if (diceSlot.name == string.Empty)
        {
            // A hidden slot drops out of the active count in CheckIfAllConditionsAreMet.
            diceSlot.SetActive(false);
        }
    }

    /// <summary>
    /// Completes the card when the number of active slots equals the number of slots whose
    /// isConditionMet is true. The second count does not filter on active state.
    /// </summary>
    public void CheckIfAllConditionsAreMet()
    {
        if (diceSlots.Where(diceSlot => diceSlot.activeInHierarchy).ToList().Count == diceSlots.Where(diceSlot => diceSlot.GetComponent<DiceSlot>().isConditionMet).ToList().Count)
        {
            PlayFoldAnimation();
            // The special is compared as a whole string, and its number is parsed from the tail:
            // "Health5".Substring(6) is "5", so the player is healed by 5.
            if (special == "Health5")
            {
                GameObject heroCardObj = GameObject.FindGameObjectWithTag("HeroCard");

                heroCardObj.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(int.Parse(special.Substring(6)));
            }
            else if (special == "Roll1")
            {
                BoardManager boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
                // "Roll1".Substring(4) is "1", so one roll is added before the button text is
                // refreshed.
                boardManager.rollAmount += int.Parse(special.Substring(4));
                boardManager.UpdateRollButtonText();
            }
            else if (special == "InstaSkill")
            {
                HeroCardInfo heroCardInfo = GameObject.FindGameObjectWithTag("HeroCard").GetComponent<HeroCardInfo>();

                // The hero's slot lists are copied into the temp lists before its slots are forced
                // complete. Clearing first keeps the copies from stacking up on repeated use.
                heroCardInfo.tempDiceSlotsWithSiblings.Clear();
                heroCardInfo.tempdiceSlotStates.Clear();

                foreach(GameObject diceSlot in heroCardInfo.diceSlotsWithSiblings)
                {
                    heroCardInfo.tempDiceSlotsWithSiblings.Add(diceSlot);
                }

                foreach (bool diceSlotState in heroCardInfo.diceSlotStates)
                {
                    heroCardInfo.tempdiceSlotStates.Add(diceSlotState);
                }

                // Every active hero slot that is still unmet is completed with
                // ExecuteConditionMetProcedure(0). For Double and Triple slots, the sub-slots are
                // the non-Connector children of the slot's child at index 1.
                foreach (GameObject diceSlot in heroCardInfo.diceSlots)
                {
                    if (diceSlot.activeInHierarchy && !diceSlot.GetComponent<DiceSlot>().isConditionMet)
                    {
                        if (diceSlot.name == "Double" || diceSlot.name == "Triple")
                        {
                            foreach (Transform diceSlotChild in diceSlot.transform.GetChild(1))
                            {
                                if (diceSlotChild.name != "Connector")
                                {
                                    diceSlotChild.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                                }
                            }
                        }
                        else
                        {
                            diceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                        }
                    }
                }
            }
            else if (special == "ExtraHolder")
            {
                // Enables the first inactive child of diceHolder in child order; when every child
                // is already active, only a log line is written.
                List<Transform> diceHolderChildList = new List<Transform>();
                foreach (Transform diceHolder in boardManager.diceHolder.transform) { diceHolderChildList.Add(diceHolder); }

                List<Transform> DisabledDiceIndicators = diceHolderChildList.Where(slot => !slot.gameObject.activeInHierarchy).ToList();
                if(DisabledDiceIndicators.Count != 0)
                {
                    DisabledDiceIndicators[0].gameObject.SetActive(true);
                }
                else
                {
                    Debug.Log("MAX HOLDER SLOT REACHED");
                }
            }
            else if (special == "HealthChance")
            {
                // Puts 1 into the first 0 entry of numericalDiceProbabilityList, or appends it if
                // there is none; [1,0,0] becomes [1,1,0].
                if (boardManager.numericalDiceProbabilityList.Contains(0))
                {
                    int firstZeroValue = boardManager.numericalDiceProbabilityList.Where(value => value == 0).First();
                    int firstZeroIndex = boardManager.numericalDiceProbabilityList.IndexOf(firstZeroValue);
                    boardManager.numericalDiceProbabilityList[firstZeroIndex] = 1;
                }
                else
                {
                    boardManager.numericalDiceProbabilityList.Add(1);
                }
            }
            else if (special == "SkillChance")
            {
                // Same as HealthChance, using the value 2.
                if (boardManager.numericalDiceProbabilityList.Contains(0))
                {
                    int firstZeroValue = boardManager.numericalDiceProbabilityList.Where(value => value == 0).First();
                    int firstZeroIndex = boardManager.numericalDiceProbabilityList.IndexOf(firstZeroValue);
                    boardManager.numericalDiceProbabilityList[firstZeroIndex] = 2;
                }
                else
                {
                    boardManager.numericalDiceProbabilityList.Add(2);
                }
            }
            else if (special == "DismantleChance")
            {
                // Same pattern, using the value 3.
                if (boardManager.numericalDiceProbabilityList.Contains(0))
                {
                    int firstZeroValue = boardManager.numericalDiceProbabilityList.Where(value => value == 0).First();
                    int firstZeroIndex = boardManager.numericalDiceProbabilityList.IndexOf(firstZeroValue);
                    boardManager.numericalDiceProbabilityList[firstZeroIndex] = 3;
                }
                else
                {
                    boardManager.numericalDiceProbabilityList.Add(3);
                }
            }
            else if (special == "ShieldChance")
            {
                // Same pattern, using the value 4.
                if (boardManager.numericalDiceProbabilityList.Contains(0))
                {
                    int firstZeroValue = boardManager.numericalDiceProbabilityList.Where(value => value == 0).First();
                    int firstZeroIndex = boardManager.numericalDiceProbabilityList.IndexOf(firstZeroValue);
                    boardManager.numericalDiceProbabilityList[firstZeroIndex] = 4;
                }
                else
                {
                    boardManager.numericalDiceProbabilityList.Add(4);
                }
            }
            else if (special == "Block5")
            {
                GameObject heroCardObj = GameObject.FindGameObjectWithTag("HeroCard");
                HeroCardInfo heroCardInfo = heroCardObj.GetComponent<HeroCardInfo>();
                // Only the board flag changes in this branch.
                boardManager.isProtectedFromAttacks = true;
            }
            else if (special == "DoubleRoll")
            {
                // Sets the board flag for a double roll.
                boardManager.canDoubleRoll = true;
            }
            // Recorded for every completed card, including specials that have no branch above.
            boardManager.lastCompletedUpgradeCard = special;
        }
    }

    /// <summary>
    /// The Animator is turned off before the tween so that it stops driving the object while the
    /// card turns 180 degrees over 0.25 s.
    /// </summary>
    private void PlayFoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        GetComponent<Animator>().enabled = false;
        isFolded = true;
        LeanTween.rotateY(gameObject, 180f, 0.25f);
    }

    public void PlayUnfoldAnimation()
    {
        GameAudioManager.instance.Play("CardFolded");
        isFolded = false;
        // The Animator is turned back on only after the 0.25 s turn back to 0 has finished.
        LeanTween.rotateY(gameObject, 0f, 0.25f).setOnComplete(() =>
        {
            GetComponent<Animator>().enabled = true;
        });
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GameManager.Instance.state == GameState.SelectingCards)
        {
            //checks if there are upgrade cards to be selected on slots, checks if the upgrade card is not on the upgradeCardSlot (to prevent reselecting!!) and if it's not selected itself
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Upgrade")) && !transform.parent.name.StartsWith("UpgradeCardSlot") && !isSelected)
            {
                // Raises the card 25 local units in 0.05 s; OnPointerExit brings it back to 0 over
                // 0.1 s.
                LeanTween.moveLocalY(gameObject, 25f, 0.05f);
            }
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameManager.Instance.state == GameState.SelectingCards)
        {
            //checks if there are upgrade cards to be selected on slots, checks if the upgrade card is not on the upgradeCardSlot (to prevent reselecting!!) and if it's not selected itself
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Upgrade")) && !transform.parent.name.StartsWith("UpgradeCardSlot") && !isSelected)
            {
                LeanTween.moveLocalY(gameObject, 0f, 0.1f);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameManager.Instance.state == GameState.SelectingCards)
        {
            //checks if there are upgrade cards to be selected on slots and checks if the upgrade card is not on the upgradeCardSlot (to prevent reselecting!!)
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Upgrade")) && !transform.parent.name.StartsWith("UpgradeCardSlot"))
            {
                //checks if the card is not selected by any other cards
                if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).All(slot => !slot.GetChild(0).GetComponent<UpgradeCardInfo>().isSelected))
                {
                    // Set first, so the All check above fails for every later click and only one
                    // card can be chosen.
                    isSelected = true;
                    //delete unselected cards using fade animations
                    foreach (Transform slot in runInfoParser.selectionSlots)
                    {
                        // Empty selection slots are skipped before GetChild(0) is read.
                        if (slot.childCount != 0 && slot.GetChild(0) != transform)
                        {
                            // Each other offered card fades over 0.25 s and is then destroyed; the
                            // callback reads slot.GetChild(0) again at the time it runs.
                            LeanTween.alphaCanvas(slot.GetChild(0).GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                            {
                                Destroy(slot.GetChild(0).gameObject);
                            });

                            // Any card already in upgradeCardSlot is faded and destroyed in the
                            // same way, which clears the slot for this card.
                            if (boardManager.upgradeCardSlot.childCount != 0)
                            {
                                LeanTween.alphaCanvas(boardManager.upgradeCardSlot.GetChild(0).GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                                {
                                    Destroy(boardManager.upgradeCardSlot.GetChild(0).gameObject);
                                });
                            }
                        }
                    }

                    // Hidden once a card is chosen.
                    boardManager.keepCardButton.gameObject.SetActive(false);
                    // The move waits out the 0.25 s fade. When it completes, the card is
                    // reparented into upgradeCardSlot, the stage counter goes up by one and the
                    // game moves to DealingCards.
                    LeanTween.move(gameObject, boardManager.upgradeCardSlot, 0.5f).setDelay(0.25f).setOnComplete(() =>
                    {
                        transform.SetParent(boardManager.upgradeCardSlot);
                        runInfoParser.currentStage += 1;
                        GameManager.Instance.UpdateGameState(GameState.DealingCards);
                    });
                    // The log entry is written at once, not when the move completes.
                    GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
                    logMessage.GetComponent<TMP_Text>().text = $"> You have selected the {upgradeCardName} upgrade card.";
                }
            }
        }
    }
}
