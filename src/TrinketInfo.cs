/*
 * Binds one Trinket asset to a UI element and runs that trinket's one-shot effect. Awake finds the
 * BoardManager, RunInfoParser and LocalizationSuffixManager on the object named "Board". Start
 * then calls FillTrinketInfo, which copies the trinket's id, tier and localized texts into fields,
 * sets the icon, tooltips and indicators, and wires the Button to either PickTrinket or
 * OpenTrinketSelection. Those two handlers pass the choice to TrinketManager.instance. UseTrinket
 * switches on the trinket id to change gold, rolls, health, holder slots, companions or inventory
 * items owned by the BoardManager. OnPointerClick reads the localized fields that FillTrinketInfo
 * stored, so its codex text is only correct once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Besides the Button listener that FillTrinketInfo adds, Unity's EventSystem calls OnPointerClick
/// on the same click. OnPointerClick does nothing unless the codex panel is open, so in normal play
/// only the Button listener has an effect.
/// </summary>
public class TrinketInfo : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Every method here dereferences this reference, so a BoardManager must be on the "Board"
    /// object when Awake runs.
    /// </summary>
    private BoardManager boardManager;
    /// <summary>
    /// Supplies the companion and item catalogs that UseTrinket draws random picks from, and the
    /// companion card prefab.
    /// </summary>
    private RunInfoParser runInfoParser;
    /// <summary>
    /// Data this element shows and applies. In a slot, an empty Name marks the slot as empty rather
    /// than holding a real trinket.
    /// </summary>
    [SerializeField] public Trinket trinket;
    /// <summary>
    /// Selects which of droppedIndicator and notDroppedIndicator is shown. Changing it has no
    /// visible effect until ApplyIsDropped or the codex path of FillTrinketInfo runs.
    /// </summary>
    public bool isDropped;
    /// <summary>
    /// Copied from trinket.TrinketId by FillTrinketInfo. PickTrinket compares slots through this
    /// field, not through their trinket, so it keeps its default value until the fill has run.
    /// </summary>
    public int trinketId;
    public string trinketName;
    /// <summary>
    /// Read by reflection for the current language. The tooltips and OnPointerClick use this copy
    /// and the two below instead of reading the trinket again.
    /// </summary>
    public string localizedTrinketName;
    public string localizedDescription;
    public string localizedLoreDescription;
    /// <summary>
    /// Written only on the codex path. In a slot, the name appears inside the tooltip instead.
    /// </summary>
    [SerializeField] public TMP_Text trinketNameText;
    [SerializeField] public Image trinketInventoryImage;
    /// <summary>
    /// Shown in place of the trinket image when the slot's trinket has an empty Name.
    /// </summary>
    [SerializeField] public GameObject PickIcon;
    /// <summary>
    /// Indexed by tier minus one, so entry 0 is the tier 1 sprite.
    /// </summary>
    [SerializeField] public Sprite[] RaritySprites;
    /// <summary>
    /// Its Image gets the rarity sprite, and its tooltip gets the translated rarity name.
    /// </summary>
    [SerializeField] public GameObject RarityImageObject;
    public int tier;
    public bool isUnique;
    private bool isBought;
    /// <summary>
    /// Turns boardManager.currentLanguageIndex into the suffix appended to field names in
    /// FillTrinketInfo.
    /// </summary>
    private LocalizationSuffixManager localizationSuffixManager;
    [SerializeField] public GameObject droppedIndicator;
    [SerializeField] public GameObject notDroppedIndicator;
    public GameObject TrinketSelectionPanelPrefab;

    //Currently Granted Items
    public GameObject grantedItemBrokenTrident;
    /// <summary>
    /// Inventory entry most recently granted or incremented by trinket id 8008. The delayed tween
    /// callbacks read this field when they finish, not when they are set up.
    /// </summary>
    public GameObject grantedItemCoffinSculpture;
    /// <summary>
    /// Inventory entry most recently granted or incremented by trinket id 8009, read the same
    /// delayed way as the field above.
    /// </summary>
    public GameObject grantedItemArcaneCandle;
    /// <summary>
    /// Inventory entry most recently granted or incremented by trinket id 8041, read the same
    /// delayed way.
    /// </summary>
    public GameObject grantedItemTheCricket;

    /// <summary>
    /// Runs before Start, so FillTrinketInfo can rely on these three references. GameObject.Find
    /// only returns active objects, so if no active object is named "Board" the GetComponent calls
    /// throw.
    /// </summary>
    void Awake()
    {
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
        localizationSuffixManager = boardManager.GetComponent<LocalizationSuffixManager>();
    }

    void Start()
    {
        FillTrinketInfo();
    }

    /// <summary>
    /// Lets a caller refresh the indicators after changing isDropped without refilling texts.
    /// FillTrinketInfo would also add another click listener on a slot. Afterwards exactly one of
    /// the two indicators is active.
    /// </summary>
    public void ApplyIsDropped()
    {
        if (isDropped)
        {
            droppedIndicator.SetActive(true);
            notDroppedIndicator.SetActive(false);
        }
        else
        {
            droppedIndicator.SetActive(false);
            notDroppedIndicator.SetActive(true);
        }
    }

    /// <summary>
    /// One component serves two layouts. An object whose name contains "Codex" is a read-only codex
    /// entry. Any other object is a trinket slot or a selection entry, and gets a Button listener.
    /// </summary>
    public void FillTrinketInfo()
    {
        // The name test is a plain substring match, so any object name containing "Codex" takes
        // this path.
        if (gameObject.name.Contains("Codex"))
        {
            trinketId = trinket.TrinketId;
            trinketName = trinket.Name;
            // The field name is built as "Name" plus the language suffix, and that public field is
            // read from the trinket. If the Trinket type declares no field with that exact name,
            // GetField returns null and GetValue throws. The same holds for the Description and
            // LoreDescription lookups below.
            localizedTrinketName = (string)trinket.GetType().GetField("Name" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
            localizedDescription = (string)trinket.GetType().GetField("Description" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
            localizedLoreDescription = (string)trinket.GetType().GetField("LoreDescription" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
            tier = trinket.Tier;
            trinketNameText.text = localizedTrinketName;
            trinketInventoryImage.sprite = trinket.InventoryImage;
            tier = trinket.Tier;
            isUnique = trinket.Unique;
            trinketNameText.text = localizedTrinketName;

            // Same indicator logic as ApplyIsDropped, applied once while filling the codex entry.
            if (isDropped)
            {
                droppedIndicator.SetActive(true);
                notDroppedIndicator.SetActive(false);
            }
            else
            {
                droppedIndicator.SetActive(false);
                notDroppedIndicator.SetActive(true);
            }

            // Normalizes the text before display: the token "/z" becomes a comma, and full-width
            // colon, exclamation mark, question mark, parentheses and semicolon become their ASCII
            // forms. For example, "Gain 3：gold" becomes "Gain 3:gold". The same chain is used
            // wherever a description is shown in this class.
            transform.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");

            // Tier 1 reads index 0. A tier of 0 or below, or one above RaritySprites.Length,
            // throws IndexOutOfRangeException.
            RarityImageObject.GetComponent<Image>().sprite = RaritySprites[trinket.Tier - 1];

            // Tiers 1 to 6 map to the six names below, and any other tier keeps "Common". For
            // example, tier 3 gives "Epic". The English name is the key passed to
            // LocalizationManager.Translate.
            string rarity = "Common";

            if (trinket.Tier == 1)
            {
                rarity = "Common";
            }
            else if (trinket.Tier == 2)
            {
                rarity = "Rare";
            }
            else if (trinket.Tier == 3)
            {
                rarity = "Epic";
            }
            else if (trinket.Tier == 4)
            {
                rarity = "Legendary";
            }
            else if (trinket.Tier == 5)
            {
                rarity = "Insane";
            }
            else if (trinket.Tier == 6)
            {
                rarity = "Divine";
            }

            RarityImageObject.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = LocalizationManager.instance.Translate(rarity);
        }
        else
        {
            #region Trinket Slots

            // A trinket with an empty Name means nothing occupies this slot, which is handled by
            // the else branch.
            if (trinket.Name != "")
            {
                // Swaps the pick placeholder for the trinket's own image.
                trinketInventoryImage.gameObject.SetActive(true);
                PickIcon.SetActive(false);

                trinketId = trinket.TrinketId;
                trinketName = trinket.Name;
                localizedTrinketName = (string)trinket.GetType().GetField("Name" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
                localizedDescription = (string)trinket.GetType().GetField("Description" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
                localizedLoreDescription = (string)trinket.GetType().GetField("LoreDescription" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
                trinketInventoryImage.sprite = trinket.InventoryImage;
                tier = trinket.Tier;
                isUnique = trinket.Unique;

                // TextMeshPro rich text: the name is shown in bold on its own line, followed by
                // the normalized description.
                transform.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + localizedTrinketName + "</b>" + "<br>" + localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");

                // Entries outside the equipped-slot container are offers in a selection list, so
                // clicking them picks the trinket. Equipped slots instead reopen the selection
                // panel for themselves.
                if (transform.parent != boardManager.trinketSlotsParentTransform)
                {
                    // AddListener adds to any listeners already present. Each further
                    // FillTrinketInfo call on the same object makes one click run the handler once
                    // more.
                    gameObject.GetComponent<Button>().onClick.AddListener(PickTrinket);
                }
                else
                {
                    gameObject.GetComponent<Button>().onClick.AddListener(OpenTrinketSelection);
                }
            }
            else
            {
                // An empty slot shows the pick icon and always opens the selection panel when
                // clicked.
                PickIcon.SetActive(true);
                trinketInventoryImage.gameObject.SetActive(false);
                gameObject.GetComponent<Button>().onClick.AddListener(OpenTrinketSelection);
            }

            #endregion
        }

    }

    /// <summary>
    /// The slot's position among its siblings is the index TrinketManager receives. Reordering the
    /// slot children therefore changes which slot a click refers to.
    /// </summary>
    public void OpenTrinketSelection()
    {
        TrinketManager.instance.OpenTrinketSelectionPanel(transform.GetSiblingIndex());
        Debug.Log(transform.GetSiblingIndex());
    }

    /// <summary>
    /// Picks this offered trinket through TrinketManager, unless one of two checks blocks it.
    /// </summary>
    public void PickTrinket()
    {
        // Despite its name, this list collects the trinketId of every slot whose name does not
        // start with "TrinketLocked". Empty slots add whatever id their TrinketInfo holds. Each
        // child of trinketSlotsTransform must carry a TrinketInfo, otherwise GetComponent returns
        // null and the read throws.
        List<int> lockedTrinketIds = new List<int>();

        foreach (Transform trinketSlot in TrinketManager.instance.trinketSlotsTransform)
        {
            if (!trinketSlot.name.StartsWith("TrinketLocked"))
            {
                lockedTrinketIds.Add(trinketSlot.GetComponent<TrinketInfo>().trinketId);
            }
        }

        // Both conditions must hold. First, this entry's third child must be inactive in the
        // hierarchy. Second, no collected slot may already hold the same TrinketId. For example,
        // if a slot holds id 8002, an offer of 8002 is ignored.
        if (!transform.GetChild(2).gameObject.activeInHierarchy && !lockedTrinketIds.Any(id => id == trinket.TrinketId))
        {
            TrinketManager.instance.PickTrinket(trinket);
        }
    }

    /// <summary>
    /// Applies the effect for trinket.TrinketId, tested in order through one else-if chain. An id
    /// with no branch does nothing. Most effects change BoardManager state at once. The 8024 branch
    /// starts a coroutine, and the item-granting branches finish their visuals over about two
    /// seconds of tweens.
    /// </summary>
    public void UseTrinket()
    {
        // Adds 3 gold and refreshes the gold display. For example, 10 becomes 13.
        if (trinket.TrinketId == 8001)
        {
            boardManager.goldAmount += 3;
            boardManager.UpdateGoldAmountText();
        }
        else if (trinket.TrinketId == 8002)
        {
            // Grants one extra roll and refreshes the roll button label.
            boardManager.rollAmount++;
            boardManager.UpdateRollButtonText();
        }
        else if (trinket.TrinketId == 8003)
        {
            // Reveals one more dice holder slot, if one is still hidden.
            List<Transform> holderSlots = new List<Transform>();

            foreach (Transform slot in boardManager.diceHolder.transform)
            {
                holderSlots.Add(slot);
            }

            // A slot counts as free when it is not active in the hierarchy. The first such child,
            // in transform order, is switched on.
            List<Transform> unoccupiedSlots = holderSlots.Where(slot => !slot.gameObject.activeInHierarchy).ToList();

            // When every slot is already active, the trinket is used up without any effect apart
            // from the log line.
            if (unoccupiedSlots.Count != 0)
            {
                unoccupiedSlots[0].gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("MAX HOLDER SLOT REACHED");
            }
        }
        else if (trinket.TrinketId == 8004)
        {
            // The random companion is drawn before checking the slot. If the slot is occupied, the
            // draw still advances Unity's random state but no card is created.
            List<CompanionCard> commonCompanions = runInfoParser.companions.GetCompanionCardsByTier(1);
            // The integer overload of Random.Range excludes its maximum, so any index from 0 to
            // Count-1 can come up. The tier list must be non-empty, since Range(0, 0) returns 0
            // and indexing an empty list throws.
            CompanionCard randomCommonCompanion = commonCompanions[Random.Range(0, commonCompanions.Count)];

            // Only one companion card is allowed in the slot. An occupied slot means the effect is
            // skipped.
            if (boardManager.companionCardSlot.childCount == 0)
            {
                GameObject createdCard = Instantiate(runInfoParser.companionCardPrefab, boardManager.companionCardSlot.position, Quaternion.Euler(0, 0, 0));
                // Starts the card invisible so the fade at the end of this block can bring it in.
                createdCard.GetComponent<CanvasGroup>().alpha = 0;
                createdCard.GetComponent<CompanionCardInfo>().companion = randomCommonCompanion;
                createdCard.transform.SetParent(boardManager.companionCardSlot);
                // Matches the board's current scale factor, so the card is sized like the other
                // board elements.
                createdCard.transform.localScale = Vector3.one * boardManager.diceScalingRatio;

                createdCard.GetComponent<Animator>().enabled = true;
                createdCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);

                // Fades the card to full opacity over 0.5 seconds with a cubic ease-in.
                LeanTween.alphaCanvas(createdCard.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
        }
        else if (trinket.TrinketId == 8005)
        {
            // Same flow as the 8004 branch, drawing from tier 2 companions.
            List<CompanionCard> rareCompanions = runInfoParser.companions.GetCompanionCardsByTier(2);
            CompanionCard randomRareCompanion = rareCompanions[Random.Range(0, rareCompanions.Count)];

            if (boardManager.companionCardSlot.childCount == 0)
            {
                GameObject createdCard = Instantiate(runInfoParser.companionCardPrefab, boardManager.companionCardSlot.position, Quaternion.Euler(0, 0, 0));
                createdCard.GetComponent<CanvasGroup>().alpha = 0;
                createdCard.GetComponent<CompanionCardInfo>().companion = randomRareCompanion;
                createdCard.transform.SetParent(boardManager.companionCardSlot);
                createdCard.transform.localScale = Vector3.one * boardManager.diceScalingRatio;

                createdCard.GetComponent<Animator>().enabled = true;
                createdCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);

                LeanTween.alphaCanvas(createdCard.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
        }
        else if (trinket.TrinketId == 8006)
        {
            // Same flow as the 8004 branch, drawing from tier 3 companions.
            List<CompanionCard> epicCompanions = runInfoParser.companions.GetCompanionCardsByTier(3);
            CompanionCard randomEpicCompanion = epicCompanions[Random.Range(0, epicCompanions.Count)];

            if (boardManager.companionCardSlot.childCount == 0)
            {
                GameObject createdCard = Instantiate(runInfoParser.companionCardPrefab, boardManager.companionCardSlot.position, Quaternion.Euler(0, 0, 0));
                createdCard.GetComponent<CanvasGroup>().alpha = 0;
                createdCard.GetComponent<CompanionCardInfo>().companion = randomEpicCompanion;
                createdCard.transform.SetParent(boardManager.companionCardSlot);
                createdCard.transform.localScale = Vector3.one * boardManager.diceScalingRatio;

                createdCard.GetComponent<Animator>().enabled = true;
                createdCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);

                LeanTween.alphaCanvas(createdCard.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
        }
        else if (trinket.TrinketId == 8007)
        {
            // The pool is tier 1 items flagged for the demo or the beta build, depending on
            // DemoManager. Each item must also be randomly acquirable, not an owned unique item,
            // and none of item ids 7037, 7002 or 7025. This branch stores its result in
            // grantedItemBrokenTrident.
            List<Item> commonItems = DemoManager.instance.IsDemo() ? runInfoParser.items.GetItemsByTier(1).Where(item => item.IncludedInDemo && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList() : runInfoParser.items.GetItemsByTier(1).Where(item => item.IncludedInBeta && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList();
            // The filtered pool must be non-empty, for the same Random.Range reason as in the
            // companion branches.
            Item randomCommonItem = commonItems[Random.Range(0, commonItems.Count)];

            // A new item gets its own inventory entry. An item already owned only has its count
            // raised in the else branch.
            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomCommonItem.ItemId))
            {
                // Creates the inventory entry under inventoryContent and registers it in
                // itemsInInventory, so later lookups by item id find it.
                grantedItemBrokenTrident = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                grantedItemBrokenTrident.GetComponent<ItemInfo>().item = randomCommonItem;
                boardManager.itemsInInventory.Add(grantedItemBrokenTrident);
                // Raises the new entry's count by one from the prefab's starting value and
                // refreshes the count label.
                grantedItemBrokenTrident.GetComponent<ItemInfo>().itemAmount++;
                grantedItemBrokenTrident.GetComponent<ItemInfo>().UpdateItemAmountText();

                grantedItemBrokenTrident.transform.SetParent(boardManager.inventoryContent);
                // Hides the entry until the fade at the end of this block.
                grantedItemBrokenTrident.GetComponent<CanvasGroup>().alpha = 0;
                grantedItemBrokenTrident.GetComponent<ItemInfo>().item = randomCommonItem;

                // Spawns a floating icon on the board, 50 local units above its prefab position,
                // to show the grant.
                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemBrokenTrident.GetComponent<ItemInfo>().item.InventoryImage;

                // Tween sequence: fade in over 0.25 s, grow to twice the size over 0.3 s, then
                // after a 1 s delay shrink to a quarter size, move to the inventory button and
                // fade out, all over 0.4 s. That is about 1.95 s in total.
                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            // When the fade-out ends, the floating icon is destroyed and a
                            // last-acquired badge appears in its place. The badge shows the item's
                            // sprite and tooltip.
                            Destroy(randomlyAcquiredItemVisual);
                            GameObject lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                            LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f);
                            lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItemBrokenTrident.GetComponent<ItemInfo>().item.InventoryImage;
                            // The lambda reads the grantedItemBrokenTrident field when it runs. If
                            // this branch runs again within about two seconds, the badge shows the
                            // newer item.
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItemBrokenTrident.GetComponent<ItemInfo>().localizedItemName + "</b>" + "<br>" + grantedItemBrokenTrident.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                        });
                    });
                });

                // Adds the id of every unique item now in the inventory, not only the new one, to
                // ownedUniqueItemsIds. The 8007 pool filter reads this collection to exclude owned
                // unique items.
                List<GameObject> uniqueItemsInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList();

                foreach (GameObject unique in uniqueItemsInInventory)
                {
                    boardManager.ownedUniqueItemsIds.Add(unique.GetComponent<ItemInfo>().item.ItemId);
                }

                // Fades the new inventory entry in over 0.5 s.
                LeanTween.alphaCanvas(grantedItemBrokenTrident.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                // The Any check above succeeded for this id, so First always finds the existing
                // entry.
                grantedItemBrokenTrident = boardManager.itemsInInventory.First(item => item.GetComponent<ItemInfo>().itemId == randomCommonItem.ItemId);
                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemBrokenTrident.GetComponent<ItemInfo>().item.InventoryImage;

                // Same floating-icon sequence as for a new item, but no last-acquired badge is
                // created at the end.
                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                        });
                    });
                });

                // Looks up the same entry again by item id and raises its count by one.
                GameObject itemInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == grantedItemBrokenTrident.GetComponent<ItemInfo>().itemId).FirstOrDefault();
                itemInInventory.GetComponent<ItemInfo>().itemAmount++;
                itemInInventory.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(itemInInventory.GetComponent<ItemInfo>().itemName);
            }

            // Shows the inventory indicator and fades it in, whether the item was new or a repeat.
            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            // Runs the item's own effect once per trinket use. This happens for a new entry as
            // well as a repeated one.
            grantedItemBrokenTrident.GetComponent<ItemInfo>().UseItem();
        }
        else if (trinket.TrinketId == 8008)
        {
            // Unlike the 8007 branch, this pool filters the full item list by Tier == 2 and by the
            // demo or beta flag and random acquisition. It does not exclude owned unique items or
            // any specific ids. The rest of this branch follows the 8007 flow using
            // grantedItemCoffinSculpture.
            List<Item> rareItems = DemoManager.instance.IsDemo() ? runInfoParser.items.items.Where(item => item.IncludedInDemo && item.Tier == 2 && item.CanAcquireRandomly).ToList() : runInfoParser.items.items.Where(item => item.IncludedInBeta && item.Tier == 2 && item.CanAcquireRandomly).ToList();
            Item randomRareItem = rareItems[Random.Range(0, rareItems.Count)];

            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomRareItem.ItemId))
            {
                grantedItemCoffinSculpture = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                grantedItemCoffinSculpture.GetComponent<ItemInfo>().item = randomRareItem;
                boardManager.itemsInInventory.Add(grantedItemCoffinSculpture);
                grantedItemCoffinSculpture.GetComponent<ItemInfo>().itemAmount++;
                grantedItemCoffinSculpture.GetComponent<ItemInfo>().UpdateItemAmountText();

                grantedItemCoffinSculpture.transform.SetParent(boardManager.inventoryContent);
                grantedItemCoffinSculpture.GetComponent<CanvasGroup>().alpha = 0;
                grantedItemCoffinSculpture.GetComponent<ItemInfo>().item = randomRareItem;

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemCoffinSculpture.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                            GameObject lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                            LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f);
                            lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItemCoffinSculpture.GetComponent<ItemInfo>().item.InventoryImage;
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItemCoffinSculpture.GetComponent<ItemInfo>().localizedItemName + "</b>" + "<br>" + grantedItemCoffinSculpture.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                        });
                    });
                });

                List<GameObject> uniqueItemsInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList();

                foreach (GameObject unique in uniqueItemsInInventory)
                {
                    boardManager.ownedUniqueItemsIds.Add(unique.GetComponent<ItemInfo>().item.ItemId);
                }

                LeanTween.alphaCanvas(grantedItemCoffinSculpture.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                grantedItemCoffinSculpture = boardManager.itemsInInventory.First(item => item.GetComponent<ItemInfo>().itemId == randomRareItem.ItemId);
                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemCoffinSculpture.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                        });
                    });
                });

                GameObject itemInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == grantedItemCoffinSculpture.GetComponent<ItemInfo>().itemId).FirstOrDefault();
                itemInInventory.GetComponent<ItemInfo>().itemAmount++;
                itemInInventory.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(itemInInventory.GetComponent<ItemInfo>().itemName);
            }

            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            grantedItemCoffinSculpture.GetComponent<ItemInfo>().UseItem();
        }
        else if (trinket.TrinketId == 8009)
        {
            // Same pool rule as the 8008 branch, but for Tier == 3. The result is tracked in
            // grantedItemArcaneCandle through the same grant, tween and UseItem flow.
            List<Item> epicItems = DemoManager.instance.IsDemo() ? runInfoParser.items.items.Where(item => item.IncludedInDemo && item.Tier == 3 && item.CanAcquireRandomly).ToList() : runInfoParser.items.items.Where(item => item.IncludedInBeta && item.Tier == 3 && item.CanAcquireRandomly).ToList();
            Item randomItem = epicItems[Random.Range(0, epicItems.Count)];

            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
            {
                grantedItemArcaneCandle = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                grantedItemArcaneCandle.GetComponent<ItemInfo>().item = randomItem;
                boardManager.itemsInInventory.Add(grantedItemArcaneCandle);
                grantedItemArcaneCandle.GetComponent<ItemInfo>().itemAmount++;
                grantedItemArcaneCandle.GetComponent<ItemInfo>().UpdateItemAmountText();

                grantedItemArcaneCandle.transform.SetParent(boardManager.inventoryContent);
                grantedItemArcaneCandle.GetComponent<CanvasGroup>().alpha = 0;
                grantedItemArcaneCandle.GetComponent<ItemInfo>().item = randomItem;

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemArcaneCandle.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                            GameObject lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                            LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f);
                            lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItemArcaneCandle.GetComponent<ItemInfo>().item.InventoryImage;
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItemArcaneCandle.GetComponent<ItemInfo>().localizedItemName + "</b>" + "<br>" + grantedItemArcaneCandle.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                        });
                    });
                });

                List<GameObject> uniqueItemsInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList();

                foreach (GameObject unique in uniqueItemsInInventory)
                {
                    boardManager.ownedUniqueItemsIds.Add(unique.GetComponent<ItemInfo>().item.ItemId);
                }

                LeanTween.alphaCanvas(grantedItemArcaneCandle.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                grantedItemArcaneCandle = boardManager.itemsInInventory.First(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId);
                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemArcaneCandle.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                        });
                    });
                });

                GameObject itemInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == grantedItemArcaneCandle.GetComponent<ItemInfo>().itemId).FirstOrDefault();
                itemInInventory.GetComponent<ItemInfo>().itemAmount++;
                itemInInventory.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(itemInInventory.GetComponent<ItemInfo>().itemName);
            }

            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            grantedItemArcaneCandle.GetComponent<ItemInfo>().UseItem();
        }
        else if (trinket.TrinketId == 8010)
        {
            // The hero card is taken as the first child of heroCardSlot. This branch heals through
            // its hp slot by 5, and the next two branches heal by 10 and 15.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(5);
        }
        else if (trinket.TrinketId == 8011)
        {
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(10);
        }
        else if (trinket.TrinketId == 8012)
        {
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(15);
        }
        else if (trinket.TrinketId == 8015)
        {
            // Each use lowers the silver-to-gold rate by one. For example, 10 becomes 9, so 9
            // silver then makes one gold. The code sets no lower limit.
            boardManager.silverConversionRate--;
            // Translates the English sentence, then replaces every "10" in the translated text
            // with the current rate. The translation must therefore keep the digits "10" for the
            // number to update.
            boardManager.silverImage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = LocalizationManager.instance.Translate("<b>Silver Coin:</b> 10 Silver Coin turns into 1 Gold Coin").Replace("10", boardManager.silverConversionRate.ToString());
        }
        else if (trinket.TrinketId == 8019)
        {
            // Picks the hero's dice slots that are active, whose condition is not yet met, and
            // that do not show the locked-slot sprite.
            List<GameObject> slotsWithConditions = boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlots
                .Where(slot => slot.activeInHierarchy && !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite)
                .ToList();

            foreach (GameObject slot in slotsWithConditions)
            {
                // Slots named "Double" or "Triple" are groups. Their sub-slots sit under the
                // slot's second child, and each sub-slot is completed individually.
                if (slot.name == "Double" || slot.name == "Triple")
                {
                    foreach (Transform val in slot.transform.GetChild(1))
                    {
                        // "Connector" children are not slots and carry no DiceSlot, so they are
                        // skipped.
                        if (val.name != "Connector")
                        {
                            val.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                        }
                    }
                }
                else
                {
                    slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                }
            }
        }
        else if (trinket.TrinketId == 8034)
        {
            // Heals by the hero card's hp value, read at the moment of use.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp);
        }

        #region Granted Item After Using Trinket

        else if (trinket.TrinketId == 8041)
        {
            // Always grants item id 7030 through the same grant, tween and count flow as the 8007
            // branch, tracked in grantedItemTheCricket. GetItemById must find the item, since its
            // ItemId is read on the next line.
            Item reapersContract = runInfoParser.items.GetItemById(7030);
            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == reapersContract.ItemId))
            {
                grantedItemTheCricket = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                grantedItemTheCricket.GetComponent<ItemInfo>().item = reapersContract;
                boardManager.itemsInInventory.Add(grantedItemTheCricket);
                grantedItemTheCricket.GetComponent<ItemInfo>().itemAmount++;
                grantedItemTheCricket.GetComponent<ItemInfo>().UpdateItemAmountText();

                grantedItemTheCricket.transform.SetParent(boardManager.inventoryContent);
                grantedItemTheCricket.GetComponent<CanvasGroup>().alpha = 0;
                grantedItemTheCricket.GetComponent<ItemInfo>().item = reapersContract;

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemTheCricket.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                            GameObject lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                            LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f);
                            lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItemTheCricket.GetComponent<ItemInfo>().item.InventoryImage;
                            lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItemTheCricket.GetComponent<ItemInfo>().localizedItemName + "</b>" + "<br>" + grantedItemTheCricket.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                        });
                    });
                });

                List<GameObject> uniqueItemsInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList();

                foreach (GameObject unique in uniqueItemsInInventory)
                {
                    boardManager.ownedUniqueItemsIds.Add(unique.GetComponent<ItemInfo>().item.ItemId);
                }

                LeanTween.alphaCanvas(grantedItemTheCricket.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                // The id is already owned here, so this reuses the existing entry and only raises
                // its count.
                grantedItemTheCricket = boardManager.itemsInInventory.First(item => item.GetComponent<ItemInfo>().itemId == reapersContract.ItemId);
                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItemTheCricket.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                        });
                    });
                });

                GameObject itemInInventory = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == grantedItemTheCricket.GetComponent<ItemInfo>().itemId).FirstOrDefault();
                itemInInventory.GetComponent<ItemInfo>().itemAmount++;
                itemInInventory.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(itemInInventory.GetComponent<ItemInfo>().itemName);
            }

            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            // Runs the granted item's effect once, as in the other item branches.
            grantedItemTheCricket.GetComponent<ItemInfo>().UseItem();
        }

        #endregion

        else if (trinket.TrinketId == 8024)
        {
            // Unity stops a coroutine when its GameObject is deactivated or destroyed. If this
            // element goes away within 0.35 s, the dice are placed but never marked.
            StartCoroutine(PlaceDiceOnHoldSirensTongue());
        }
    }

    /// <summary>
    /// Opens a detail view for this trinket, but only while the codex panel is active in the
    /// hierarchy.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (boardManager.codexPanel.activeInHierarchy)
        {
            // Every click instantiates a new detail panel under the codex panel. Earlier panels
            // are not removed here.
            GameObject createdDetailsPrefab = Instantiate(boardManager.codexDetailsPrefab, boardManager.codexPanel.transform);
            // The details prefab's layout is fixed by index: child 5 holds the image, and the
            // children of child 3 hold the name, lore and description texts.
            createdDetailsPrefab.transform.GetChild(5).gameObject.SetActive(true);
            createdDetailsPrefab.transform.GetChild(5).GetComponent<Image>().sprite = trinket.InventoryImage;
            createdDetailsPrefab.transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text = localizedTrinketName;
            // Lore and description get the same punctuation normalization as the tooltips.
            createdDetailsPrefab.transform.GetChild(3).GetChild(1).GetComponent<TMP_Text>().text = localizedLoreDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            createdDetailsPrefab.transform.GetChild(3).GetChild(2).GetComponent<TMP_Text>().text = localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
    }

    /// <summary>
    /// Places three dice from boardManager.diceFaces into the first three holder slots. After a
    /// short wait, it marks the dice in the holder as used.
    /// </summary>
    private IEnumerator PlaceDiceOnHoldSirensTongue()
    {
        List<Transform> holderSlots = new List<Transform>();

        foreach (Transform slot in boardManager.diceHolder.transform)
        {
            holderSlots.Add(slot);
        }

        // Uses diceFaces entries 3, 4 and 5 for holder slots 0, 1 and 2. The holder needs at least
        // three children and diceFaces at least six entries. The slots' active state is not
        // checked here.
        GameObject createdDice1 = Instantiate(boardManager.diceFaces[3], holderSlots[0]);
        createdDice1.transform.SetParent(holderSlots[0]);
        // Sets unit scale inside the slot, whatever the prefab's own scale.
        createdDice1.transform.localScale = Vector3.one;

        GameObject createdDice2 = Instantiate(boardManager.diceFaces[4], holderSlots[1]);
        createdDice2.transform.SetParent(holderSlots[1]);
        createdDice2.transform.localScale = Vector3.one;

        GameObject createdDice3 = Instantiate(boardManager.diceFaces[5], holderSlots[2]);
        createdDice3.transform.SetParent(holderSlots[2]);
        createdDice3.transform.localScale = Vector3.one;

        // Waits 0.35 s before marking, giving the new dice time to settle in their slots.
        yield return new WaitForSeconds(0.35f);

        // Marks the first child of every active, non-empty holder slot. This includes dice that
        // were already in the holder, not only the three placed above.
        foreach (Transform slot in holderSlots)
        {
            if (slot.gameObject.activeInHierarchy && slot.transform.childCount != 0)
            {
                slot.transform.GetChild(0).GetComponent<Dice>().isDiceUsed = true;
                slot.transform.GetChild(0).GetComponent<Dice>().isOnDiceSlot = true;
            }
        }
    }
}
