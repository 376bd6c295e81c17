/*
 * Drives one item object in two roles, chosen by its GameObject name: a shop card whose name
 * starts with "ItemCard", and an inventory entry, which is every other object. Start fills the
 * visuals from the assigned Item. A left click on a card pays with coins.
 * CheckIfAllConditionsAreMet then moves the item into BoardManager.itemsInInventory and calls
 * UseItem. UseItem applies the item's effect, mostly by raising a BoardManager flag, and OnDestroy
 * of a "PassiveItem" entry lowers that flag again. Inventory entries are stacked by itemId and
 * counted in itemAmount.
 */
using System.Collections.Generic;
using System.Linq;
using TwoPm.TooltipDemo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Coffee.UIEffects;
using UnityEngine.SceneManagement;

/// <summary>
/// Needs an active GameObject named "Board" that carries BoardManager, RunInfoParser and
/// LocalizationSuffixManager. It also relies on child objects at fixed indices, used in
/// FillItemInfo, CheckIfAllConditionsAreMet and OnPointerClick, so the prefab layouts and these
/// GetChild indices must change together.
/// </summary>
public class ItemInfo : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Cached in Awake from the "Board" object. Every effect in UseItem reads or writes game state
    /// through it.
    /// </summary>
    private BoardManager boardManager;
    /// <summary>
    /// Cached from the same "Board" object. It supplies the item catalogue, the companion catalogue
    /// and the selection slots used by the hover handlers.
    /// </summary>
    private RunInfoParser runInfoParser;

    /// <summary>
    /// Data record this object displays and applies. FillItemInfo reads it without a check, so it
    /// must be set before Start runs. Code that instantiates the inventory prefab assigns it right
    /// after Instantiate, which is early enough because Start comes later.
    /// </summary>
    public Item item;

    /// <summary>
    /// Copied from item.ItemId in FillItemInfo, and inventory entries are matched on this field.
    /// Until Start has run on an object, it keeps its default value.
    /// </summary>
    public int itemId;
    /// <summary>
    /// English name copied from item.Name. The Lost Coupon and Burglar's Helm lookups compare
    /// against this field, so they depend on the untranslated name, not on localizedItemName.
    /// </summary>
    public string itemName;
    /// <summary>
    /// Display strings read by reflection from the Item field whose name is the base name plus the
    /// suffix for the current language.
    /// </summary>
    public string localizedItemName;
    public string localizedDescription;
    public string localizedLoreDescription;
    public TMP_Text itemNameText;
    public Image itemInventoryImage;
    public Image itemCardImage;
    /// <summary>
    /// Copied from item.Tier. FillItemInfo names tiers 1 to 6, and the RaritySprites index needs a
    /// tier of at least 1.
    /// </summary>
    public int tier;
    /// <summary>
    /// Keeps the untranslated item.Description, while descriptionText shows the localized,
    /// normalised text.
    /// </summary>
    public string description;
    public TMP_Text descriptionText;
    /// <summary>
    /// On shop cards, the price after any Lost Coupon discount. On inventory entries, the plain
    /// parsed item.Price.
    /// </summary>
    public int price;

    /// <summary>
    /// Raw ItemType string from the item. UseItem compares it with "WhenPurchased" for the
    /// Burglar's Helm bonus.
    /// </summary>
    public string itemType;
    public bool isUnique;

    public TMP_Text priceText;
    public GameObject priceSlot;

    /// <summary>
    /// Stack count on inventory entries. It is incremented once when the entry is created and once
    /// more for each further copy. Other code reads it as a multiplier, for example the Lost Coupon
    /// discount and the Burglar's Helm gold.
    /// </summary>
    public int itemAmount;
    public TMP_Text itemAmountText;

    /// <summary>
    /// Set by OnPointerClick after a successful payment. It blocks a second purchase of the same
    /// card and stops its hover lift.
    /// </summary>
    [SerializeField] private bool isBought;

    private LocalizationSuffixManager localizationSuffixManager;

    public GameObject UsedTag;
    public GameObject AvailableTag;
    public GameObject RarityImageObject;
    /// <summary>
    /// Indexed by tier minus one, so tier 1 uses element 0. It needs at least as many sprites as
    /// the highest tier shown.
    /// </summary>
    public Sprite[] RaritySprites;

    /// <summary>
    /// Name of the BoardManager flag field that UseItem raises for this item, filled by
    /// AssignIsUsedCheckVariable. Items that set no flag leave it untouched.
    /// </summary>
    public string isUsedCheckVariable;

    public Image ItemFront;
    public Sprite ShinyItemFrontSprite;
    /// <summary>
    /// Overlay shown on cards of items with an ItemId above 17000. Its first child's Image carries
    /// the UIShiny effect.
    /// </summary>
    public GameObject ShinyHolder;

    /// <summary>
    /// Material put back on the shiny overlay when a bought card flips. It replaces the null
    /// material set for the codex view in FillItemInfo.
    /// </summary>
    public Material singleSidedSprite;

    /// <summary>
    /// Resolves shared references before Start and before any UseItem call made right after
    /// Instantiate can need them. Awake runs during Instantiate, so the "Board" object must already
    /// exist then. GameObject.Find returns null when no active object has that name, and the
    /// chained GetComponent would then throw.
    /// </summary>
    void Awake()
    {
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
        // Taken from the BoardManager's own GameObject, which is the same "Board" object found
        // above.
        localizationSuffixManager = boardManager.GetComponent<LocalizationSuffixManager>();
    }

    /// <summary>
    /// Filling waits for Start, so a creator can assign item after Instantiate in the same frame
    /// and still have it displayed.
    /// </summary>
    void Start()
    {
        FillItemInfo();
    }



    /// <summary>
    /// Copies data from item into this component and its UI. The "ItemCard" branch sets up a shop
    /// card: card art, price with an optional Lost Coupon discount, price sprite, rarity badge and
    /// shiny front. The other branch sets up an inventory entry: inventory art, tooltip, a shiny
    /// icon effect and a coloured name. Both end by choosing the flag name that UseItem and
    /// OnDestroy work with.
    /// </summary>
    void FillItemInfo()
    {
        // The name prefix decides the role. Instantiated objects keep the prefab name plus a clone
        // suffix, so the prefix test still matches them.
        if (gameObject.name.StartsWith("ItemCard"))
        {
            itemId = item.ItemId;
            itemName = item.Name;
            // GetField looks up a public field named Name plus the suffix returned for the current
            // language index, so Item needs one Name, Description and LoreDescription field per
            // suffix. A missing field makes GetField return null, and the chained GetValue then
            // throws.
            localizedItemName = (item.GetType().GetField("Name" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(item) as string);
            localizedDescription = (item.GetType().GetField("Description" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(item) as string);
            localizedLoreDescription = (item.GetType().GetField("LoreDescription" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(item) as string);

            itemNameText.text = localizedItemName;
            itemCardImage.sprite = item.CardImage;
            tier = item.Tier;
            description = item.Description;
            // Localized text is normalised before display: each listed full-width punctuation mark
            // becomes its ASCII form, and the sequence "/z" becomes a comma. For example, "Heal
            // 3/z then roll！" is shown as "Heal 3, then roll!". The same chain is repeated for
            // every tooltip and codex text in this class, so a new replacement has to be added to
            // each copy.
            descriptionText.text = localizedDescription
                .Replace("/z", ",")
                .Replace("：", ":")
                .Replace("！","!")
                .Replace("？", "?")
                .Replace("（", "(")
                .Replace("）", ")")
                .Replace("；", ";");
            // Subtracts the Lost Coupon stack size from the catalogue price and clamps the result
            // at 1. Price "5" with two coupons gives 3; price "2" with three coupons gives -1,
            // which becomes 1. This runs only in FillItemInfo, so a card's discount is fixed when
            // the card starts, and cards filled before the coupon flag was raised keep their full
            // price.
            if (boardManager.isLostCouponItemUsed)
            {
                // Finds the coupon entry by its English name; its itemAmount is the number of
                // coupons owned.
                GameObject LostCouponItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Lost Coupon").FirstOrDefault();
                price = int.Parse(item.Price) - LostCouponItem.GetComponent<ItemInfo>().itemAmount;
                price = price <= 0 ? 1 : price;
            } else
            {
                // int.Parse expects item.Price to hold a plain integer and throws FormatException
                // otherwise.
                price = int.Parse(item.Price);
            }
            isUnique = item.Unique;
            itemType = item.ItemType;
            // The price doubles as an index into priceSprites. Every possible price, including the
            // clamped minimum of 1, needs a sprite at that index.
            priceSlot.GetComponent<Image>().sprite = boardManager.priceSprites[price];
            // PriceSlot keeps its own copy of the price, and OnPointerClick reads the price from
            // there rather than from this field.
            priceSlot.GetComponent<PriceSlot>().price = price;
            // Child 3, then child 1, is the card picture. It carries the description tooltip, and
            // it is the object detached and flown to the inventory button after purchase.
            transform.GetChild(3).GetChild(1).GetComponent<ReactToPointer>().TooltipMessage = localizedDescription
                .Replace("/z", ",")
                .Replace("：", ":")
                .Replace("！", "!")
                .Replace("？", "?")
                .Replace("（", "(")
                .Replace("）", ")")
                .Replace("；", ";");

            // The tier picks both the badge sprite (tier 1 uses RaritySprites[0]) and the label
            // passed to the translator. A tier with no matching branch keeps the initial "Common"
            // label.
            RarityImageObject.GetComponent<Image>().sprite = RaritySprites[item.Tier - 1];
            string tierText = "Common";
            if(item.Tier == 1)
            {
                tierText = "Common";
            } else if(item.Tier == 2)
            {
                tierText = "Rare";
            } else if(item.Tier == 3)
            {
                tierText = "Epic";
            } else if(item.Tier == 4)
            {
                tierText = "Legendary";
            } else if(item.Tier == 5)
            {
                tierText = "Insane";
            } else if(item.Tier == 6)
            {
                tierText = "Divine";
            }
            // The English tier name is the lookup key for LocalizationManager, so these labels
            // must match its keys.
            RarityImageObject.GetComponent<ReactToPointer>().TooltipMessage = LocalizationManager.instance.Translate(tierText);


            // Only prefabs with an ItemFront image get shiny handling; an unassigned Unity
            // reference tests as false here.
            if (ItemFront)
            {
                // ItemIds above 17000 are drawn as shiny, with the card front swapped and the
                // overlay shown. For example, 17002 is shiny and 7002 is not.
                if (item.ItemId > 17000)
                {
                    ItemFront.sprite = ShinyItemFrontSprite;
                    ShinyHolder.SetActive(true);

                    // In the codex view, the overlay's material is cleared and its UIShiny effect
                    // enabled. CheckIfAllConditionsAreMet reverses both, disabling the effect and
                    // restoring singleSidedSprite, before a bought card flips.
                    if (boardManager.codexPanel.activeInHierarchy)
                    {
                        ShinyHolder.transform.GetChild(0).GetComponent<Image>().material = null;
                        ShinyHolder.transform.GetChild(0).GetComponent<Image>().GetComponent<UIShiny>().enabled = true;
                    }
                } else
                {
                    ShinyHolder.SetActive(false);
                }
            }
        }
        else
        {
            // Inventory-entry branch. It differs from the card branch in using InventoryImage,
            // applying no coupon discount and putting the tooltip on child 1.
            itemId = item.ItemId;
            itemName = item.Name;
            localizedItemName = (item.GetType().GetField("Name" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(item) as string);
            localizedDescription = (item.GetType().GetField("Description" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(item) as string);
            localizedLoreDescription = (item.GetType().GetField("LoreDescription" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(item) as string);

            itemNameText.text = localizedItemName;
            itemInventoryImage.sprite = item.InventoryImage;
            tier = item.Tier;
            description = item.Description;
            price = int.Parse(item.Price);
            isUnique = item.Unique;
            itemType = item.ItemType;
            // Child 1 of the inventory prefab carries the hover tooltip.
            transform.GetChild(1).GetComponent<ReactToPointer>().TooltipMessage = localizedDescription
                .Replace("/z", ",")
                .Replace("：", ":")
                .Replace("！", "!")
                .Replace("？", "?")
                .Replace("（", "(")
                .Replace("）", ")")
                .Replace("；", ";");

            // Shiny inventory entries get an animated UIShiny icon and a name wrapped in a
            // TextMeshPro colour tag. Non-shiny entries have the effect switched off, so the
            // prefab's setting does not decide it.
            if (item.ItemId > 17000)
            {
                itemInventoryImage.GetComponent<UIShiny>().enabled = true;
                itemNameText.text = "<color=#E04FE0>" + localizedItemName + "</color>";
            } else
            {
                itemInventoryImage.GetComponent<UIShiny>().enabled = false;
            }
        }

        // Runs after both branches, once item is known, so the flag name is ready before any
        // purchase or destruction of this object.
        AssignIsUsedCheckVariable();
    }

    /// <summary>
    /// Maps the item to the name of the BoardManager flag that UseItem sets for it. The shiny IDs
    /// are tested before the names, and the first match returns. The string must equal the
    /// BoardManager field name, which is not always derived from the item name: "Everlasting Fire"
    /// maps to "isPotItemUsed". Items whose effect is applied once, such as Apple or Gatekeeper's
    /// Obol, have no entry and leave the field as it was.
    /// </summary>
    void AssignIsUsedCheckVariable()
    {

        // The IDs tested here must stay in step with the ID branches in UseItem and OnDestroy.
        // Otherwise a flag would be raised under one name and cleared under another, or never
        // cleared.
        if(item.ItemId == 17002)
        {
            isUsedCheckVariable = "isShinyShieldItemUsed";
            return;
        } else if(item.ItemId == 17003)
        {
            isUsedCheckVariable = "isShinyStrawberryItemUsed";
            return;
        } else if (item.ItemId == 17004)
        {
            isUsedCheckVariable = "isShinyHammerItemUsed";
            return;
        } else if (item.ItemId == 17011)
        {
            isUsedCheckVariable = "isShinyRustyLocketItemUsed";
            return;
        } else if (item.ItemId == 17015)
        {
            isUsedCheckVariable = "isShinyGarlicItemUsed";
            return;
        } else if (item.ItemId == 17102)
        {
            isUsedCheckVariable = "isShinyTemplarsHelmetItemUsed";
            return;
        } else if (item.ItemId == 17103)
        {
            isUsedCheckVariable = "isShinyBattleAxeItemUsed";
            return;
        } else if (item.ItemId == 17033)
        {
            isUsedCheckVariable = "isShinyHeartShapedBoxItemUsed";
            return;
        } else if (item.ItemId == 17023)
        {
            isUsedCheckVariable = "isShinyGriffonsClawItemUsed";
            return;
        } else if (item.ItemId == 17027)
        {
            isUsedCheckVariable = "isShinyMonocleItemUsed";
            return;
        } else if (item.ItemId == 17051)
        {
            isUsedCheckVariable = "isShinyDiceOfNeedItemUsed";
            return;
        } else if(item.Name == "Shield")
        {
            isUsedCheckVariable = "isShieldItemUsed";
            return;
        } else if (item.Name == "Strawberry")
        {
            isUsedCheckVariable = "isStrawberryItemUsed";
            return;
        } else if (item.Name == "Hammer")
        {
            isUsedCheckVariable = "isHammerItemUsed";
            return;
        } else if (item.Name == "Sunstone")
        {
            isUsedCheckVariable = "isSunstoneItemUsed";
            return;
        } else if (item.Name == "Sage's Tea")
        {
            isUsedCheckVariable = "isSagesTeaItemUsed";
            return;
        } else if (item.Name == "Goblin's Eye")
        {
            isUsedCheckVariable = "isGoblinsEyeItemUsed";
            return;
        } else if (item.Name == "Cloak")
        {
            isUsedCheckVariable = "isCloakItemUsed";
            return;
        } else if (item.Name == "Rusty Locket")
        {
            isUsedCheckVariable = "isRustyLocketItemUsed";
            return;
        } else if (item.Name == "Acey-deucey Relic")
        {
            isUsedCheckVariable = "isAceydeuceyRelicItemUsed";
            return;
        } else if (item.Name == "Crawler's Watch")
        {
            isUsedCheckVariable = "isCrawlersWatchItemUsed";
            return;
        } else if (item.Name == "Trader's Manual")
        {
            isUsedCheckVariable = "isTradersManualItemUsed";
            return;
        } else if (item.Name == "Gas Lantern")
        {
            isUsedCheckVariable = "isGasLanternItemUsed";
            return;
        } else if (item.Name == "Torn Contract")
        {
            isUsedCheckVariable = "isTornContractItemUsed";
            return;
        } else if (item.Name == "Dragon's Horn")
        {
            isUsedCheckVariable = "isDragonsHornItemUsed";
            return;
        } else if (item.Name == "Shark's Teeth")
        {
            isUsedCheckVariable = "isSharksTeethItemUsed";
            return;
        } else if (item.Name == "Reaper's Contract")
        {
            isUsedCheckVariable = "isReapersContractItemUsed";
            return;
        } else if (item.Name == "Suspicious Potion")
        {
            // This name maps to a flag with "Shiny" in it, matching the field that UseItem sets
            // for the same name.
            isUsedCheckVariable = "isSuspiciousShinyPotionItemUsed";
            return;
        } else if (item.Name == "Heart Shaped Box")
        {
            isUsedCheckVariable = "isHeartShapedBoxItemUsed";
            return;
        } else if (item.Name == "Blue Medal")
        {
            isUsedCheckVariable = "isBlueMedalItemUsed";
            return;
        } else if (item.Name == "Balance Charm")
        {
            isUsedCheckVariable = "isBalanceCharmItemUsed";
            return;
        } else if (item.Name == "Lost Coupon")
        {
            isUsedCheckVariable = "isLostCouponItemUsed";
            return;
        }
        else if (item.Name == "Garlic")
        {
            isUsedCheckVariable = "isGarlicItemUsed";
            return;
        }
        else if (item.Name == "Wealth Talisman")
        {
            isUsedCheckVariable = "isWealthTalismanItemUsed";
            return;
        }
        else if (item.Name == "Dice Charm")
        {
            isUsedCheckVariable = "isDiceCharmItemUsed";
            return;
        }
        else if (item.Name == "Shapeless Key")
        {
            isUsedCheckVariable = "isShapelessKeyItemUsed";
            return;
        }
        else if (item.Name == "Monocle")
        {
            isUsedCheckVariable = "isMonocleItemUsed";
            return;
        }
        else if (item.Name == "Everlasting Fire")
        {
            // The flag name differs from the item name; it matches the field that UseItem raises
            // for Everlasting Fire.
            isUsedCheckVariable = "isPotItemUsed";
            return;
        }
        else if (item.Name == "Magician's License")
        {
            isUsedCheckVariable = "isMagiciansLicenseItemUsed";
            return;
        }
        else if (item.Name == "Crystal Tooth")
        {
            isUsedCheckVariable = "isCrystalToothItemUsed";
            return;
        }
        else if (item.Name == "Pact of Sacrifice")
        {
            isUsedCheckVariable = "isPactOfSacrificeItemUsed";
            return;
        }
        else if (item.Name == "Virtuoso's Cookbook")
        {
            isUsedCheckVariable = "isVirtuososCookbookItemUsed";
            return;
        }
        else if (item.Name == "Booby Trap")
        {
            isUsedCheckVariable = "isBoobyTrapItemUsed";
            return;
        }
        else if (item.Name == "Gambler's Purse")
        {
            isUsedCheckVariable = "isGamblersPurseItemUsed";
            return;
        }
        else if (item.Name == "Golden Whip")
        {
            isUsedCheckVariable = "isGoldenWhipItemUsed";
            return;
        }
        else if (item.Name == "Orb of Overkill")
        {
            isUsedCheckVariable = "isOrbOfOverkillItemUsed";
            return;
        }
        else if (item.Name == "Twins' Idol")
        {
            isUsedCheckVariable = "isTwinsIdolItemUsed";
            return;
        }
        else if (item.Name == "Dice of Need")
        {
            isUsedCheckVariable = "isDiceOfNeedItemUsed";
            return;
        }
        else if (item.Name == "Duelist's Cloak")
        {
            isUsedCheckVariable = "isDuelistsCloakItemUsed";
            return;
        }
        else if (item.Name == "Triple Daggers")
        {
            isUsedCheckVariable = "isTripleDaggersItemUsed";
            return;
        }
        else if (item.Name == "Ghost Coin")
        {
            isUsedCheckVariable = "isGhostCoinItemUsed";
            return;
        }
        else if (item.Name == "Gold Chest")
        {
            isUsedCheckVariable = "isGoldChestItemUsed";
            return;
        }
        else if (item.Name == "Silver Engraved Pauldron")
        {
            isUsedCheckVariable = "isSilverEngravedPauldronItemUsed";
            return;
        }
        else if (item.Name == "Paladin's Prayerbook")
        {
            isUsedCheckVariable = "isPaladinsPrayerbookItemUsed";
            return;
        }
        else if (item.Name == "Nomad's Flintstone")
        {
            isUsedCheckVariable = "isNomadsFlintstoneItemUsed";
            return;
        }
        else if (item.Name == "Family Heirloom")
        {
            isUsedCheckVariable = "isFamilyHeirloomItemUsed";
            return;
        }
        else if (item.Name == "Drake Emblem")
        {
            isUsedCheckVariable = "isDrakeEmblemItemUsed";
            return;
        }
        else if (item.Name == "Obsidian Plate")
        {
            isUsedCheckVariable = "isObsidianPlateItemUsed";
            return;
        }
        else if (item.Name == "Ant Pendant")
        {
            isUsedCheckVariable = "isAntPendantItemUsed";
            return;
        }
        else if (item.Name == "Homing Arrow")
        {
            isUsedCheckVariable = "isHomingArrowItemUsed";
            return;
        }
        else if (item.Name == "Lyre")
        {
            isUsedCheckVariable = "isLyreItemUsed";
            return;
        }
        else if (item.Name == "Twins' Token")
        {
            isUsedCheckVariable = "isTwinsTokenItemUsed";
            return;
        }
        else if (item.Name == "Shield of Revenge")
        {
            isUsedCheckVariable = "isShieldOfRevengeItemUsed";
            return;
        }
        else if (item.Name == "Fairy In A Cage")
        {
            isUsedCheckVariable = "isFairyInACageItemUsed";
            return;
        }
        else if (item.Name == "Slumber Tree Twig")
        {
            isUsedCheckVariable = "isSlumberTreeTwigItemUsed";
            return;
        }
        else if (item.Name == "Sleeping Bag")
        {
            isUsedCheckVariable = "isSleepingBagItemUsed";
            return;
        }
        else if (item.Name == "Conjurer's Contract")
        {
            isUsedCheckVariable = "isConjurersContractItemUsed";
            return;
        }
        else if (item.Name == "Wishbone")
        {
            isUsedCheckVariable = "isWishboneItemUsed";
            return;
        }
        else if (item.Name == "Cloud Amethyst")
        {
            isUsedCheckVariable = "isCloudAmethystItemUsed";
            return;
        }
        else if (item.Name == "Tainted Ruby")
        {
            isUsedCheckVariable = "isTaintedRubyItemUsed";
            return;
        }
        else if (item.Name == "Luckstone")
        {
            isUsedCheckVariable = "isLuckstoneItemUsed";
            return;
        } else if (item.Name == "Heart In A Jar")
        {
            isUsedCheckVariable = "isHeartInAJarItemUsed";
            return;
        } else if (item.Name == "Swift Glove")
        {
            // The item is "Swift Glove" but the flag is "isSwiftGlovesItemUsed", the same field
            // UseItem sets.
            isUsedCheckVariable = "isSwiftGlovesItemUsed";
            return;
        } else if (item.Name == "Burglar's Helm")
        {
            isUsedCheckVariable = "isBurglarsHelmItemUsed";
            return;
        } else if (item.Name == "Perfectionist's Hairpin")
        {
            isUsedCheckVariable = "isPerfectionistsHairpinItemUsed";
            return;
        } else if (item.Name == "Silver Eye")
        {
            isUsedCheckVariable = "isSilverEyeItemUsed";
            return;
        } else if (item.Name == "Tuning Dagger")
        {
            isUsedCheckVariable = "isTuningDaggerItemUsed";
            return;
        } else if (item.Name == "Parrying Shield")
        {
            isUsedCheckVariable = "isParryingShieldItemUsed";
            return;
        } else if (item.Name == "Bounty Poster")
        {
            isUsedCheckVariable = "isBountyPosterItemUsed";
            return;
        } else if (item.Name == "Griffon's Claw")
        {
            isUsedCheckVariable = "isGriffonsClawItemUsed";
            return;
        } else if (item.Name == "Midas' Gloves")
        {
            isUsedCheckVariable = "isMidasGlovesItemUsed";
            return;
        }
        else if (item.Name == "Chameleon Tail")
        {
            isUsedCheckVariable = "isChameleonTailItemUsed";
            return;
        }
        else if (item.Name == "Emperor's Egg")
        {
            isUsedCheckVariable = "isEmperorsEggItemUsed";
            return;
        }
        else if (item.Name == "Healer's Diary")
        {
            isUsedCheckVariable = "isHealersDiaryItemUsed";
            return;
        }
        else if (item.Name == "Spell Tome")
        {
            isUsedCheckVariable = "isSpellTomeItemUsed";
            return;
        }
        else if (item.Name == "Briar Sword")
        {
            isUsedCheckVariable = "isBriarSwordItemUsed";
            return;
        } else if (item.Name == "Ronin's Headband")
        {
            isUsedCheckVariable = "isRoninsHeadbandItemUsed";
            return;
        } else if (item.Name == "Exile's Fan")
        {
            isUsedCheckVariable = "isExilesFanItemUsed";
            return;
        } else if (item.Name == "Templar's Helmet")
        {
            isUsedCheckVariable = "isTemplarsHelmetItemUsed";
            return;
        } else if (item.Name == "Battle Axe")
        {
            isUsedCheckVariable = "isBattleAxeItemUsed";
            return;
        } else if (item.Name == "Flute")
        {
            isUsedCheckVariable = "isFluteItemUsed";
            return;
        } else if (item.Name == "Rod Of Want")
        {
            isUsedCheckVariable = "isRodOfWantItemUsed";
            return;
        } else if (item.Name == "Pickpocket's Fake Stone")
        {
            isUsedCheckVariable = "isPickpocketsFakeStoneItemUsed";
            return;
        } else if (item.Name == "Sun Draught")
        {
            isUsedCheckVariable = "isSunDraughtItemUsed";
            return;
        } else if (item.Name == "Lucent Dagger")
        {
            isUsedCheckVariable = "isLucentDaggerItemUsed";
            return;
        }
    }

    /// <summary>
    /// Completes a purchase once the price slot reports its condition met. It animates the card
    /// picture into the inventory button and flips the card, logs the purchase, adds or increments
    /// the inventory entry, and shows the inventory indicator. Finally it applies the item through
    /// UseItem. While PriceSlot.isConditionMet is false, it does nothing at all.
    /// </summary>
    public void CheckIfAllConditionsAreMet()
    {
        if (priceSlot.GetComponent<PriceSlot>().isConditionMet)
        {
            GameAudioManager.instance.Play("ItemPurchased");
            // Detaching the picture from the card before tweening lets it fly across the board
            // while the card itself stays in place and flips.
            Transform itemImage = this.gameObject.transform.GetChild(3).GetChild(1);
            itemImage.SetParent(boardManager.transform);
            // Scale, move and fade all last 0.4 s, and only the fade's completion callback does
            // the cleanup. The three durations must stay equal, or the picture is destroyed before
            // the other tweens finish.
            LeanTween.scale(itemImage.gameObject, Vector3.one * 0.25f, 0.4f);
            LeanTween.move(itemImage.gameObject, boardManager.inventoryButton, 0.4f);
            LeanTween.alphaCanvas(itemImage.gameObject.GetComponent<CanvasGroup>(), 0f, 0.4f).setOnComplete(() =>
            {

                // Cleanup runs only when the fade completes, so the card flips after the picture
                // has vanished. A shiny overlay first loses its effect and gets singleSidedSprite
                // back, which reverses the codex setup from FillItemInfo.
                Destroy(itemImage.gameObject);

                GetComponent<Animator>().enabled = false;
                if (ShinyHolder.activeInHierarchy)
                {
                    ShinyHolder.transform.GetChild(0).GetComponent<Image>().GetComponent<UIShiny>().enabled = false;
                    ShinyHolder.transform.GetChild(0).GetComponent<Image>().material = singleSidedSprite;
                }
                LeanTween.rotateY(gameObject, 180f, 0.25f);
            }); ;
            Debug.Log("Item " + itemId.ToString() + " purchased");

            // The log line uses the English itemName, not the localized name.
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have purchased the " + itemName + ".";

            // Inventory entries are unique per itemId. The first copy creates a passive entry;
            // further copies only raise its itemAmount.
            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == itemId))
            {
                // Instantiate runs the new entry's Awake at once but its Start later, so assigning
                // item below still happens before FillItemInfo reads it.
                GameObject passiveItem = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                boardManager.itemsInInventory.Add(passiveItem);

                // Counts this copy on the new entry. An amount of exactly 1 shows a blank label,
                // because UpdateItemAmountText hides it.
                passiveItem.GetComponent<ItemInfo>().itemAmount++;
                passiveItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                passiveItem.transform.SetParent(boardManager.inventoryContent);

                // Starts invisible and fades in over 0.5 s once setup is finished.
                passiveItem.GetComponent<CanvasGroup>().alpha = 0;

                passiveItem.GetComponent<ItemInfo>().item = runInfoParser.items.GetItemById(itemId);
                // Re-adds the ID of every unique item now in the inventory, not only the new one,
                // so each owned unique ID is added again on every call. Beetle Of Odds filters its
                // random pool against this collection.
                foreach (GameObject ownedUniqueItem in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                {
                    boardManager.ownedUniqueItemsIds.Add(ownedUniqueItem.GetComponent<ItemInfo>().item.ItemId);
                }
                LeanTween.alphaCanvas(passiveItem.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            } else
            {
                // The existing entry is found by itemId. Its stack count rises and its label is
                // refreshed, for example from blank (1) to "x 2".
                GameObject passiveItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == itemId).FirstOrDefault();
                passiveItem.GetComponent<ItemInfo>().itemAmount++;
                passiveItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(passiveItem.GetComponent<ItemInfo>().itemName);
            }



            // The indicator is shown for both new and stacked items.
            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();

            // UseItem runs on this card's item after the inventory entry is updated. Effects that
            // count inventory entries or stacks, such as Gatekeeper's Obol, Golden Blessing and
            // Burglar's Helm, therefore already see the item just bought.
            UseItem();
        }
    }

    /// <summary>
    /// Applies the item's effect once. Shiny variants are matched by ItemId first, then base items
    /// by English Name, and only the first matching branch runs. Flag items only raise a
    /// BoardManager flag, which OnDestroy lowers again. The rest act at once on hit points, gold,
    /// silver, rolls, dice slots or the inventory. Items with no branch do nothing here.
    /// Afterwards, a WhenPurchased item pays the Burglar's Helm bonus. Called after a purchase, and
    /// recursively for items granted by Beetle Of Odds and Forlorn's Mask.
    /// </summary>
    public void UseItem()
    {
        // Heals the hero by 10 through the hero card's HP slot. Each hero branch takes the hero
        // card as the first child of heroCardSlot, so that child must exist.
        if (item.ItemId == 17001)
        {
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(10);
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + item.Name + ".";
        }
        else if (item.ItemId == 17002)
        {
            boardManager.isShinyShieldItemUsed = true;
        }
        else if (item.ItemId == 17003)
        {
            boardManager.isShinyStrawberryItemUsed = true;
        }
        else if (item.ItemId == 17004)
        {
            boardManager.isShinyHammerItemUsed = true;
        }
        else if (item.ItemId == 17010)
        {
            // Companion effects are guarded by a childCount check because the companion slot may
            // be empty. With no companion, this branch does nothing.
            if (boardManager.companionCardSlot.childCount != 0)
            {
                boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(12);
            }
        }
        else if (item.ItemId == 17011)
        {
            boardManager.isShinyRustyLocketItemUsed = true;
        }
        else if (item.ItemId == 17015)
        {
            boardManager.isShinyGarlicItemUsed = true;
        }
        else if (item.ItemId == 17020)
        {
            // Heals the hero by 10 and, when a companion is present, the companion by 10 as well.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(10);
            if (boardManager.companionCardSlot.childCount != 0)
            {
                boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(10);
            }
        }
        else if (item.ItemId == 17047)
        {
            // Appends four entries with value 1 to numericalDiceProbabilityList. Each copy used
            // appends four more, so two uses add eight entries in total.
            for (int i = 0; i < 4; i++)
            {
                boardManager.numericalDiceProbabilityList.Add(1);
            }
        }
        else if (item.ItemId == 17048)
        {
            for (int i = 0; i < 4; i++)
            {
                boardManager.numericalDiceProbabilityList.Add(2);
            }
        } 
        else if (item.ItemId == 17107)
        {
            // Fixed-tier form of the Beetle Of Odds grant further below. It always draws from tier
            // 4 and shares the pool filter, the fly-in animation and the recursive UseItem.
            int selectedTier = 4;

            // The pool keeps items that are included in the demo, flagged CanAcquireRandomly,
            // absent from ownedUniqueItemsIds, and not one of the three listed IDs.
            List<Item> itemList = runInfoParser.items.GetItemsByTier(selectedTier).Where(item => item.IncludedInDemo && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList();


            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count - 1.
            Item randomItem = itemList[UnityEngine.Random.Range(0, itemList.Count)];

            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
            {
                // The granted entry is stored on BoardManager, where the nested tween callbacks,
                // the log line and the recursive UseItem below reach it.
                boardManager.grantedItemBeetleOfOdds = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item = randomItem;
                boardManager.itemsInInventory.Add(boardManager.grantedItemBeetleOfOdds);

                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().itemAmount++;
                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().UpdateItemAmountText();
                boardManager.grantedItemBeetleOfOdds.transform.SetParent(boardManager.inventoryContent);

                boardManager.grantedItemBeetleOfOdds.GetComponent<CanvasGroup>().alpha = 0;

                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item = randomItem;

                // A temporary visual spawned on the board 50 units above the prefab position. It
                // fades in over 0.25 s and grows to double size over 0.3 s. After a 1 s pause it
                // shrinks to a quarter, moves to the inventory button and fades out over 0.4 s,
                // then is destroyed, about 1.95 s in total.
                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);

                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);

                        });
                    });
                });

                // Same unique-ID refresh as after a purchase, so the granted item counts as owned
                // for later draws.
                foreach (GameObject ownedUniqueItem in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                {
                    boardManager.ownedUniqueItemsIds.Add(ownedUniqueItem.GetComponent<ItemInfo>().item.ItemId);
                }
                LeanTween.alphaCanvas(boardManager.grantedItemBeetleOfOdds.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                // Already owned: the granted item is the existing entry, and its stack count rises
                // below.
                boardManager.grantedItemBeetleOfOdds = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId).FirstOrDefault();

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);

                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);

                        });
                    });
                });

                // Looks the same entry up again by itemId; it is the object just stored in
                // grantedItemBeetleOfOdds.
                GameObject passiveItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().itemId).FirstOrDefault();
                passiveItem.GetComponent<ItemInfo>().itemAmount++;
                passiveItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(passiveItem.GetComponent<ItemInfo>().itemName);
            }

            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();

            // Logs the English name of the granted item, then applies that item's own effect. Its
            // UseItem branch runs exactly as for a bought item, including the Burglar's Helm
            // check.
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> Beetle Of Odds has granted you the " + boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item.Name + ".";
            boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().UseItem();
        }
        else if (item.ItemId == 17102)
        {
            boardManager.isShinyTemplarsHelmetItemUsed = true;
        }
        else if (item.ItemId == 17103)
        {
            boardManager.isShinyBattleAxeItemUsed = true;
        }
        else if (item.ItemId == 17033)
        {
            boardManager.isShinyHeartShapedBoxItemUsed = true;
        }
        else if (item.ItemId == 17023)
        {
            boardManager.isShinyGriffonsClawItemUsed = true;
        }
        else if (item.ItemId == 17027)
        {
            boardManager.isShinyMonocleItemUsed = true;
        }
        else if (item.ItemId == 17051)
        {
            boardManager.isShinyDiceOfNeedItemUsed = true;
        }
        else if (item.Name == "Apple")
        {
            // Apple heals the hero by 6 and writes a log line. Only a few immediate-use items log
            // here; flag items do not.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(6);
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + item.Name + ".";
        }
        else if (item.Name == "Shield")
        {
            boardManager.isShieldItemUsed = true;
        }
        else if (item.Name == "Strawberry")
        {
            boardManager.isStrawberryItemUsed = true;
        }
        else if (item.Name == "Hammer")
        {
            boardManager.isHammerItemUsed = true;
        }
        else if (item.Name == "Star Fruit")
        {
            // Star Fruit satisfies every open hero dice slot at once: slots that are active in the
            // hierarchy, not yet met and not showing the locked sprite. Compound slots named
            // "Double" or "Triple" keep their sub-slots under child 1, next to a "Connector"
            // object. Each sub-slot is therefore completed on its own, and the connector is
            // skipped. The argument 0 is passed unchanged to ExecuteConditionMetProcedure.
            GameObject[] diceSlots = boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlots.Where(slot => slot.activeInHierarchy && !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite).ToList().ToArray();
            for (int i = 0; i < diceSlots.Length; i++)
            {
                if (diceSlots[i].name == "Double" || diceSlots[i].name == "Triple")
                {
                    foreach (Transform holder in diceSlots[i].transform.GetChild(1))
                    {
                        if (holder.name != "Connector")
                        {
                            holder.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                        }
                    }
                }
                else
                {
                    diceSlots[i].GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                }
            }

            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + item.Name + ".";
        }
        else if (item.Name == "Sunstone")
        {
            boardManager.isSunstoneItemUsed = true;
        }
        else if (item.Name == "Sage's Tea")
        {
            boardManager.isSagesTeaItemUsed = true;
        }
        else if (item.Name == "Goblin's Eye")
        {
            boardManager.isGoblinsEyeItemUsed = true;
        }
        else if (item.Name == "Cloak")
        {
            boardManager.isCloakItemUsed = true;
        }
        else if (item.Name == "Promotion Meal")
        {
            if (boardManager.companionCardSlot.childCount != 0)
            {
                boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(8);
            }
        }
        else if (item.Name == "Tonic of Pact")
        {
            // Same slot-completion pass as Star Fruit, applied to the companion's dice slots.
            // Without a companion, nothing happens.
            if (boardManager.companionCardSlot.childCount != 0)
            {
                GameObject[] diceSlots = boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlots.Where(slot => slot.activeInHierarchy && !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite).ToList().ToArray();
                for (int i = 0; i < diceSlots.Length; i++)
                {
                    if (diceSlots[i].name == "Double" || diceSlots[i].name == "Triple")
                    {
                        foreach (Transform holder in diceSlots[i].transform.GetChild(1))
                        {
                            if (holder.name != "Connector")
                            {
                                holder.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                            }
                        }
                    }
                    else
                    {
                        diceSlots[i].GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                    }
                }
            }
        }
        else if (item.Name == "Healthberry Tart")
        {
            // Heals the hero by 5, and the companion, if there is one, by 5.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(5);
            if (boardManager.companionCardSlot.childCount != 0)
            {
                boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(5);
            }
        }
        else if (item.Name == "Gatekeeper's Obol")
        {
            // Gold rises by the total stack count of the whole inventory, counted after this
            // item's own entry was added. Entries with amounts 1, 2 and 1 give +4 gold, and
            // TriggerAdditionalGoldFall receives the same amount.
            int totalItemAmount = 0;
            foreach(GameObject gameObject in boardManager.itemsInInventory)
            {
                totalItemAmount += gameObject.GetComponent<ItemInfo>().itemAmount;
            }

            boardManager.goldAmount += totalItemAmount;
            boardManager.UpdateGoldAmountText();
            boardManager.TriggerAdditionalGoldFall(totalItemAmount);
        } 
        else if (item.Name == "Rusty Locket")
        {
            boardManager.isRustyLocketItemUsed = true;
        }
        else if (item.Name == "Acey-deucey Relic")
        {
            boardManager.isAceydeuceyRelicItemUsed = true;
        }
        else if (item.Name == "Crawler's Watch")
        {
            boardManager.isCrawlersWatchItemUsed = true;
        }
        else if (item.Name == "Trader's Manual")
        {
            boardManager.isTradersManualItemUsed = true;
        }
        else if (item.Name == "Gas Lantern")
        {
            boardManager.isGasLanternItemUsed = true;
        }
        else if (item.Name == "Torn Contract")
        {
            boardManager.isTornContractItemUsed = true;
        }
        else if (item.Name == "Dragon's Horn")
        {
            boardManager.isDragonsHornItemUsed = true;
        }
        else if (item.Name == "Shark's Teeth")
        {
            boardManager.isSharksTeethItemUsed = true;
        }
        else if (item.Name == "Reaper's Contract")
        {
            boardManager.isReapersContractItemUsed = true;
        }
        else if (item.Name == "Suspicious Potion")
        {
            // Raises the flag whose name includes "Shiny" and also writes a log line.
            boardManager.isSuspiciousShinyPotionItemUsed = true;
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + item.Name + ".";
        }
        else if (item.Name == "Heart Shaped Box")
        {
            boardManager.isHeartShapedBoxItemUsed = true;
        }
        else if (item.Name == "Blue Medal")
        {
            boardManager.isBlueMedalItemUsed = true;
        }
        else if (item.Name == "Balance Charm")
        {
            boardManager.isBalanceCharmItemUsed = true;
        }
        else if (item.Name == "Lost Coupon")
        {
            // Once this flag is up, FillItemInfo discounts cards that start afterwards by the Lost
            // Coupon stack size.
            boardManager.isLostCouponItemUsed = true;
        }
        else if (item.Name == "Garlic")
        {
            boardManager.isGarlicItemUsed = true;
        }
        else if (item.Name == "Wealth Talisman")
        {
            boardManager.isWealthTalismanItemUsed = true;
        }
        else if (item.Name == "Dice Charm")
        {
            boardManager.isDiceCharmItemUsed = true;
        }
        else if (item.Name == "Shapeless Key")
        {
            boardManager.isShapelessKeyItemUsed = true;
        }
        else if (item.Name == "Monocle")
        {
            boardManager.isMonocleItemUsed = true;
        } else if (item.Name == "Aleia's Flower")
        {
            // Adds two entries with value 1 per use, where the tier-item form above adds four.
            for (int i = 0; i < 2; i++)
            {
                boardManager.numericalDiceProbabilityList.Add(1);
            }
        } else if (item.Name == "Archmage's Staff")
        {
            for (int i = 0; i < 2; i++)
            {
                boardManager.numericalDiceProbabilityList.Add(2);
            }
        } else if (item.Name == "Everlasting Fire")
        {
            boardManager.isPotItemUsed = true;
        } else if (item.Name == "Magician's License")
        {
            boardManager.isMagiciansLicenseItemUsed = true;
        } else if (item.Name == "Crystal Tooth")
        {
            // Besides the flag, grants two extra rolls at once and refreshes the roll button.
            // OnDestroy later lowers only the flag; the two rolls stay.
            boardManager.isCrystalToothItemUsed = true;
            boardManager.rollAmount += 2;
            boardManager.UpdateRollButtonText();
        } else if (item.Name == "Pact of Sacrifice")
        {
            boardManager.isPactOfSacrificeItemUsed = true;
        } else if (item.Name == "Trickster's Note")
        {
            // One extra roll and no flag, so nothing is undone when the entry is destroyed.
            boardManager.rollAmount += 1;
            boardManager.UpdateRollButtonText();
        } else if (item.Name == "Virtuoso's Cookbook")
        {
            boardManager.isVirtuososCookbookItemUsed = true;
        } else if (item.Name == "Booby Trap")
        {
            boardManager.isBoobyTrapItemUsed = true;
        } else if (item.Name == "Gambler's Purse")
        {
            boardManager.isGamblersPurseItemUsed = true;
        } else if (item.Name == "Golden Whip")
        {
            boardManager.isGoldenWhipItemUsed = true;
        } else if (item.Name == "Orb of Overkill")
        {
            boardManager.isOrbOfOverkillItemUsed = true;
        } else if (item.Name == "Twins' Idol")
        {
            boardManager.isTwinsIdolItemUsed = true;
        } else if (item.Name == "Dice of Need")
        {
            boardManager.isDiceOfNeedItemUsed = true;
        } else if (item.Name == "Duelist's Cloak")
        {
            boardManager.isDuelistsCloakItemUsed = true;
        } else if (item.Name == "Triple Daggers")
        {
            boardManager.isTripleDaggersItemUsed = true;
        } else if (item.Name == "Ghost Coin")
        {
            boardManager.isGhostCoinItemUsed = true;
        } else if (item.Name == "Gold Chest")
        {
            boardManager.isGoldChestItemUsed = true;
        } else if (item.Name == "Silver Engraved Pauldron")
        {
            boardManager.isSilverEngravedPauldronItemUsed = true;
        } else if (item.Name == "Paladin's Prayerbook")
        {
            boardManager.isPaladinsPrayerbookItemUsed = true;
        } else if (item.Name == "Nomad's Flintstone")
        {
            boardManager.isNomadsFlintstoneItemUsed = true;
        } else if (item.Name == "Family Heirloom")
        {
            boardManager.isFamilyHeirloomItemUsed = true;
        } else if (item.Name == "Drake Emblem")
        {
            boardManager.isDrakeEmblemItemUsed = true;
        } else if (item.Name == "Health Insurance")
        {
            // Trades all money for 15 HP: gold and silver drop to 0, and the hero heals by 15.
            // Each Coin-tagged object whose dissolve factor is still 0 is then dissolved and made
            // non-draggable. This keeps the unused coins on screen in line with the zero gold
            // count, which OnPointerClick compares against.
            boardManager.goldAmount = 0;
            boardManager.UpdateGoldAmountText();
            boardManager.silverAmount = 0;
            boardManager.UpdateSilverAmountText();

            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(15);

            foreach (GameObject coin in GameObject.FindGameObjectsWithTag("Coin"))
            {
                if (coin.GetComponent<UIDissolve>().effectFactor == 0)
                {
                    coin.GetComponent<Coin>().DissolveCoin();
                    coin.GetComponent<Coin>().isDraggable = false;
                }
            }
        } else if(item.Name == "Obsidian Plate")
        {
            boardManager.isObsidianPlateItemUsed = true;
        } else if (item.Name == "Ant Pendant")
        {
            boardManager.isAntPendantItemUsed = true;
        } else if (item.Name == "Homing Arrow")
        {
            boardManager.isHomingArrowItemUsed = true;
        } else if (item.Name == "Lyre")
        {
            boardManager.isLyreItemUsed = true;
        } else if (item.Name == "Twins' Token")
        {
            boardManager.isTwinsTokenItemUsed = true;
        } else if (item.Name == "Shield of Revenge")
        {
            boardManager.isShieldOfRevengeItemUsed = true;
        } else if (item.Name == "Goblin's Purse")
        {
            // Lowers the silver-to-gold rate by one and rewrites the tooltip, replacing "10" in
            // the translated template with the new rate. For example, a rate going from 10 to 9
            // reads "9 Silver Coin turns into 1 Gold Coin". Each further copy lowers it by one
            // more.
            boardManager.silverConversionRate--;
            boardManager.silverImage.GetComponent<ReactToPointer>().TooltipMessage = LocalizationManager.instance.Translate("<b>Silver Coin:</b> 10 Silver Coin turns into 1 Gold Coin").Replace("10", boardManager.silverConversionRate.ToString());
        } else if (item.Name == "Fairy In A Cage")
        {
            boardManager.isFairyInACageItemUsed = true;
        } else if (item.Name == "Handbell of Distraction")
        {
            // Adds one to the number of rolls before the Dungeon Master appears. The "7" in the
            // translated tooltip is replaced with the new count, and the turn meter's maximum is
            // set to match, so 7 becomes 8.
            boardManager.dungeonMasterSpawnRoll++;
            boardManager.turnMeter.transform.GetChild(3).GetComponent<ReactToPointer>().TooltipMessage = LocalizationManager.instance.Translate("After rolling 7 times in a Stage: Dungeon Master will unfold").Replace("7", boardManager.dungeonMasterSpawnRoll.ToString());
            boardManager.turnMeter.maxValue = boardManager.dungeonMasterSpawnRoll;
        } else if (item.Name == "Slumber Tree Twig")
        {
            boardManager.isSlumberTreeTwigItemUsed = true;
        } else if (item.Name == "Sleeping Bag")
        {
            boardManager.isSleepingBagItemUsed = true;
        } else if (item.Name == "Conjurer's Contract")
        {
            boardManager.isConjurersContractItemUsed = true;
        } else if(item.Name == "Forlorn's Crown")
        {
            // Deals damage equal to the hero's current hp value, then grants 12 gold with the
            // coin-fall effect. The second argument 0 is passed through unchanged.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp, 0);
            boardManager.goldAmount += 12;
            boardManager.UpdateGoldAmountText();
            boardManager.TriggerAdditionalGoldFall(12);
        } else if (item.Name == "Wishbone")
        {
            boardManager.isWishboneItemUsed = true;
        } else if (item.Name == "Divorce Ring")
        {
            // Works only with a companion present: damage equal to the companion's current hp,
            // then +3 gold. Without a companion, the ring gives nothing.
            if (boardManager.companionCardSlot.childCount != 0)
            {
                boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().DamageCompanion(boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hp, 0);
                boardManager.goldAmount += 3;
                boardManager.UpdateGoldAmountText();
                boardManager.TriggerAdditionalGoldFall(3);
            }
        } else if (item.Name == "Cloud Amethyst")
        {
            boardManager.isCloudAmethystItemUsed = true;
        } else if(item.Name == "Tainted Ruby")
        {
            boardManager.isTaintedRubyItemUsed = true;
        } else if(item.Name == "Luckstone")
        {
            boardManager.isLuckstoneItemUsed = true;
        } else if (item.Name == "Heart In A Jar") {
            boardManager.isHeartInAJarItemUsed = true;
        } else if(item.Name == "Swift Glove")
        {
            boardManager.isSwiftGlovesItemUsed = true;
        } else if(item.Name == "Glimmery Ration")
        {
            // Heals by the number of silver coins recorded for the last stage; a count of 0 heals
            // nothing.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(boardManager.amountOfSilverCoinsDroppedLastStage);
        } else if (item.Name == "Burglar's Helm")
        {
            boardManager.isBurglarsHelmItemUsed = true;
        } else if(item.Name == "Perfectionist's Hairpin")
        {
            boardManager.isPerfectionistsHairpinItemUsed = true;
        } else if (item.Name == "Tiny Bag")
        {
            // Activates the first child of diceHolder that is not active in the hierarchy, in
            // child order. When every child is active, it only logs. activeInHierarchy also
            // reports false for every child while diceHolder itself is inactive.
            List<Transform> diceHolders = new List<Transform>();
            foreach(Transform diceHolder in boardManager.diceHolder.transform) { diceHolders.Add(diceHolder); }
            List<Transform> orderedDiceHolders = diceHolders.Where(slot => !slot.gameObject.activeInHierarchy).ToList();

            if (orderedDiceHolders.Count != 0)
            {
                orderedDiceHolders[0].gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("MAX HOLDER SLOT REACHED");
            }
        } else if (item.Name == "Silver Eye")
        {
            boardManager.isSilverEyeItemUsed = true;
        }  else if (item.Name == "Tuning Dagger")
        {
            boardManager.isTuningDaggerItemUsed = true;
        } else if(item.Name == "Earrings of Fate")
        {
            // Counter only; each copy adds one, and OnDestroy has no branch for it.
            boardManager.amountOfTrinketsToUnlock++;
        } else if (item.Name == "Parrying Shield")
        {
            boardManager.isParryingShieldItemUsed = true;
        } else if (item.Name == "Bounty Poster")
        {
            boardManager.isBountyPosterItemUsed = true;
        } else if (item.Name == "Griffon's Claw")
        {
            boardManager.isGriffonsClawItemUsed = true;
        } else if (item.Name == "Hungry Pouch")
        {
            // Heals by the current silver amount and then spends all of it. The heal must read
            // silverAmount before it is zeroed: 7 silver heals 7 and leaves 0.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(boardManager.silverAmount);
            boardManager.silverAmount = 0;
            boardManager.UpdateSilverAmountText();
        } else if (item.Name == "Midas' Gloves")
        {
            boardManager.isMidasGlovesItemUsed = true;
        }
        else if (item.Name == "Chameleon Tail")
        {
            boardManager.isChameleonTailItemUsed = true;
        }
        else if (item.Name == "Emperor's Egg")
        {
            boardManager.isEmperorsEggItemUsed = true;
        }
        else if (item.Name == "Tailor's Needle")
        {
            // Counter increment with no flag, so nothing is undone in OnDestroy.
            boardManager.d6SetBonusCoinAmount++;
        }
        else if (item.Name == "Healer's Diary")
        {
            boardManager.isHealersDiaryItemUsed = true;
        }
        else if (item.Name == "Spell Tome")
        {
            boardManager.isSpellTomeItemUsed = true;
        }
        else if (item.Name == "Briar Sword")
        {
            boardManager.isBriarSwordItemUsed = true;
        } else if (item.Name == "Ronin's Headband")
        {
            boardManager.isRoninsHeadbandItemUsed = true;
            // Flag plus an immediate 12 gold with the coin-fall effect; OnDestroy lowers only the
            // flag.
            boardManager.goldAmount += 12;
            boardManager.UpdateGoldAmountText();
            boardManager.TriggerAdditionalGoldFall(12);
        } else if (item.Name == "Golden Blessing")
        {
            // Destroys every inventory entry, including the one just added for Golden Blessing
            // itself, then empties the list and grants 15 gold. Unity defers Destroy to the end of
            // the frame, so the loop still sees every object. Each destroyed entry's OnDestroy
            // lowers its flag, so persistent effects end along with the items.
            foreach(GameObject itemObject in boardManager.itemsInInventory)
            {
                Destroy(itemObject);
            }
            boardManager.itemsInInventory.Clear();
            boardManager.goldAmount += 15;
            boardManager.UpdateGoldAmountText();
            boardManager.TriggerAdditionalGoldFall(15);
        } else if (item.Name == "Alchemy Starter Kit")
        {
            // Candidates exclude Alchemy Starter Kit entries, so the kit cannot remove itself.
            // With nothing else in the inventory, no item is removed and no gold is given.
            // Otherwise one random candidate is destroyed and removed from the list for +5 gold.
            List<GameObject> itemInventoryOrdered = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Name != "Alchemy Starter Kit").ToList();
            if(itemInventoryOrdered.Count != 0)
            {
                var randomIndex = UnityEngine.Random.Range(0, itemInventoryOrdered.Count);
                Destroy(itemInventoryOrdered[randomIndex]);
                boardManager.itemsInInventory.Remove(itemInventoryOrdered[randomIndex]);

                // Reading the destroyed entry's name still works here because Destroy takes effect
                // only at the end of the frame.
                Debug.Log("Alchemy Starter Kit has removed the " + itemInventoryOrdered[randomIndex].GetComponent<ItemInfo>().itemName);

                boardManager.goldAmount += 5;
                boardManager.UpdateGoldAmountText();
                boardManager.TriggerAdditionalGoldFall(5);
            }
            // Rebuilds the inventory layout immediately, so the gap left by a removed entry closes
            // in this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(boardManager.inventoryContent.GetComponent<RectTransform>());
        } else if (item.Name == "Exile's Fan")
        {
            boardManager.isExilesFanItemUsed = true;
        } else if (item.Name == "Templar's Helmet")
        {
            boardManager.isTemplarsHelmetItemUsed = true;
        } else if (item.Name == "Battle Axe")
        {
            boardManager.isBattleAxeItemUsed = true;
        } else if (item.Name == "Flute")
        {
            boardManager.isFluteItemUsed = true;
        } else if (item.Name == "Beetle Of Odds")
        {
            // Int Random.Range excludes its maximum, so the tier is 1, 2, 3 or 4 with equal
            // chance. The rest mirrors the ItemId 17107 branch above.
            int selectedTier = UnityEngine.Random.Range(1, 5);

            List<Item> itemList = runInfoParser.items.GetItemsByTier(selectedTier).Where(item => item.IncludedInDemo && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList();


            Item randomItem = itemList[UnityEngine.Random.Range(0, itemList.Count)];

            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
            {
                boardManager.grantedItemBeetleOfOdds = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item = randomItem;
                boardManager.itemsInInventory.Add(boardManager.grantedItemBeetleOfOdds);

                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().itemAmount++;
                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().UpdateItemAmountText();
                boardManager.grantedItemBeetleOfOdds.transform.SetParent(boardManager.inventoryContent);

                boardManager.grantedItemBeetleOfOdds.GetComponent<CanvasGroup>().alpha = 0;

                boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item = randomItem;

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);

                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);

                        });
                    });
                });

                foreach (GameObject ownedUniqueItem in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                {
                    boardManager.ownedUniqueItemsIds.Add(ownedUniqueItem.GetComponent<ItemInfo>().item.ItemId);
                }
                LeanTween.alphaCanvas(boardManager.grantedItemBeetleOfOdds.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                boardManager.grantedItemBeetleOfOdds = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId).FirstOrDefault();

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);

                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);

                        });
                    });
                });

                GameObject passiveItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().itemId).FirstOrDefault();
                passiveItem.GetComponent<ItemInfo>().itemAmount++;
                passiveItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(passiveItem.GetComponent<ItemInfo>().itemName);
            }

            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();

            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> Beetle Of Odds has granted you the " + boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().item.Name + ".";
            boardManager.grantedItemBeetleOfOdds.GetComponent<ItemInfo>().UseItem();
        } else if(item.Name == "Rod Of Want")
        {
            boardManager.isRodOfWantItemUsed = true;
        } else if(item.Name == "Pickpocket's Fake Stone")
        {
            boardManager.isPickpocketsFakeStoneItemUsed = true;
        } else if (item.Name == "Forlorn's Crossbow")
        {
            // Damage equal to the hero's current hp, then one extra roll.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp, 0);
            boardManager.rollAmount += 1;
            boardManager.UpdateRollButtonText();
        } else if (item.Name == "Forlorn's Cuirass ")
        {
            // Damage equal to the hero's current hp, then the same next-dice-holder activation as
            // Tiny Bag.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp, 0);

            List<Transform> diceHolders = new List<Transform>();
            foreach (Transform diceHolder in boardManager.diceHolder.transform) { diceHolders.Add(diceHolder); }
            List<Transform> orderedDiceHolders = diceHolders.Where(slot => !slot.gameObject.activeInHierarchy).ToList();

            if (orderedDiceHolders.Count != 0)
            {
                orderedDiceHolders[0].gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("MAX HOLDER SLOT REACHED");
            }
        } else if (item.Name == "Forlorn's Mask")
        {
            // Damage equal to the hero's current hp, then a random tier 3 or 4 item, since Range
            // excludes 5.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp, 0);

            int selectedTier = UnityEngine.Random.Range(3, 5);

            // The pool depends on DemoManager.IsDemo(): demo builds take items IncludedInDemo,
            // other builds items IncludedInBeta, and both require the chosen tier and
            // CanAcquireRandomly. Unlike Beetle Of Odds, this filter does not consult
            // ownedUniqueItemsIds or exclude the three IDs.
            List<Item> itemList = DemoManager.instance.IsDemo() ? runInfoParser.items.items.Where(item => item.IncludedInDemo && item.Tier == selectedTier && item.CanAcquireRandomly).ToList() : runInfoParser.items.items.Where(item => item.IncludedInBeta && item.Tier == selectedTier && item.CanAcquireRandomly).ToList();


            Item randomItem = itemList[UnityEngine.Random.Range(0, itemList.Count)];

            if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
            {
                // Stored in grantedItemForlornsMask for the tween callbacks, the log line and the
                // recursive UseItem.
                boardManager.grantedItemForlornsMask = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().item = randomItem;
                boardManager.itemsInInventory.Add(boardManager.grantedItemForlornsMask);

                boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().itemAmount++;
                boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().UpdateItemAmountText();
                boardManager.grantedItemForlornsMask.transform.SetParent(boardManager.inventoryContent);

                boardManager.grantedItemForlornsMask.GetComponent<CanvasGroup>().alpha = 0;

                boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().item = randomItem;

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);

                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);
                            // Only for a newly created entry: once the fly-in ends, about 1.95 s
                            // later, a last-acquired marker fades in at lastAcquiredItemPos. It
                            // shows the item's icon and a tooltip of the bold localized name, a
                            // line break and the normalised localized description. Those localized
                            // strings come from the new entry's Start, which has run by then.
                            GameObject lastObtainedArtifact = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                            LeanTween.alphaCanvas(lastObtainedArtifact.GetComponent<CanvasGroup>(), 1f, 0.25f);
                            lastObtainedArtifact.transform.SetParent(boardManager.lastAcquiredItemPos);
                            lastObtainedArtifact.transform.GetChild(0).GetComponent<Image>().sprite = boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().item.InventoryImage;
                            lastObtainedArtifact.transform.GetChild(0).GetComponent<ReactToPointer>().TooltipMessage = "<b>" + boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().localizedItemName + "</b>" + "<br>" + boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().localizedDescription
                                .Replace("/z", ",")
                                .Replace("：", ":")
                                .Replace("！", "!")
                                .Replace("？", "?")
                                .Replace("（", "(")
                                .Replace("）", ")")
                                .Replace("；", ";");
                        });
                    });
                });

                foreach (GameObject ownedUniqueItem in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                {
                    boardManager.ownedUniqueItemsIds.Add(ownedUniqueItem.GetComponent<ItemInfo>().item.ItemId);
                }
                LeanTween.alphaCanvas(boardManager.grantedItemForlornsMask.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            }
            else
            {
                boardManager.grantedItemForlornsMask = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId).FirstOrDefault();

                GameObject randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);

                randomlyAcquiredItemVisual.GetComponent<Image>().sprite = boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().item.InventoryImage;

                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
                {
                    LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                        LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                        LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f).setOnComplete(() =>
                        {
                            Destroy(randomlyAcquiredItemVisual);

                        });
                    });
                });

                GameObject passiveItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().itemId).FirstOrDefault();
                passiveItem.GetComponent<ItemInfo>().itemAmount++;
                passiveItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                Debug.Log(passiveItem.GetComponent<ItemInfo>().itemName);
            }

            boardManager.inventoryIndicator.SetActive(true);
            LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();

            // The log line credits the grant to "Artist", then the granted item's effect is
            // applied through its own UseItem.
            Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> Artist has granted you the " + boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().item.Name + ".";
            boardManager.grantedItemForlornsMask.GetComponent<ItemInfo>().UseItem();
        } else if (item.Name == "Sun Draught")
        {
            boardManager.isSunDraughtItemUsed = true;
        } else if (item.Name == "Twinblade")
        {
            // Without a companion, summons a random one whose ID runs from 6001 to 6020, since
            // Range excludes 6021. It is faded in from transparent, scaled by diceScalingRatio and
            // marked with its special icon. With a companion already present, it heals that
            // companion by 13 instead.
            if(boardManager.companionCardSlot.childCount == 0)
            {
                // GetCompanionCardById needs an entry for every ID in that range.
                CompanionCard randomCompanionCard = runInfoParser.companions.GetCompanionCardById(UnityEngine.Random.Range(6001, 6021));
                // Spawned at the slot's position with no rotation and then parented to the slot.
                // The scale is set after parenting, so it is relative to the slot.
                GameObject companionCard = Instantiate(runInfoParser.companionCardPrefab, boardManager.companionCardSlot.position, Quaternion.Euler(0, 0, 0));
                companionCard.GetComponent<CanvasGroup>().alpha = 0;
                companionCard.GetComponent<CompanionCardInfo>().companion = randomCompanionCard;
                companionCard.transform.SetParent(boardManager.companionCardSlot);
                companionCard.transform.localScale = Vector3.one * boardManager.diceScalingRatio;

                companionCard.GetComponent<Animator>().enabled = true;

                companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);
                LeanTween.alphaCanvas(companionCard.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            } else
            {
                boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(13);
            }
        }  else if (item.Name == "Lucent Dagger")
        {
            boardManager.isLucentDaggerItemUsed = true;
        }

        // Runs after whichever branch matched above. If Burglar's Helm is owned and this item's
        // type is "WhenPurchased", gold rises by the helm stack size, so two helms give +2 gold
        // per such item. The lookup by English name finds the helm entry while the flag is raised,
        // because destroying that entry lowers the flag.
        if (boardManager.isBurglarsHelmItemUsed && item.ItemType == "WhenPurchased")
        {
            GameObject BurglarsHelmItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Burglar's Helm").FirstOrDefault();
            boardManager.goldAmount += BurglarsHelmItem.GetComponent<ItemInfo>().itemAmount;
            boardManager.UpdateGoldAmountText();
            boardManager.TriggerAdditionalGoldFall(BurglarsHelmItem.GetComponent<ItemInfo>().itemAmount);
        }
    }

    /// <summary>
    /// The label is blank for exactly one copy, otherwise "x " and the count: 3 shows "x 3", and 0
    /// also shows "x 0".
    /// </summary>
    public void UpdateItemAmountText()
    {
        if (itemAmount != 1)
        {
            itemAmountText.text = "x " + itemAmount.ToString();
        } else
        {
            itemAmountText.text = "";
        }
    }

    /// <summary>
    /// Handles two independent cases. While the codex is open, any click opens a detail panel for
    /// this item. A left click on an unbought shop card pays for it when gold covers the PriceSlot
    /// price, the count of unused Coin-tagged objects equals goldAmount, the price is not being
    /// updated and the codex is closed.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (boardManager.codexPanel.activeInHierarchy)
        {
            // Detail prefab layout: child 2 is the card image, and child 3 holds the name, lore
            // and description texts at indices 0, 1 and 2.
            GameObject codexDetail = Instantiate(boardManager.codexDetailsPrefab, boardManager.codexPanel.transform);
            codexDetail.transform.GetChild(2).gameObject.SetActive(true);
            codexDetail.transform.GetChild(2).GetComponent<Image>().sprite = item.CardImage;
            codexDetail.transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text = localizedItemName;
            codexDetail.transform.GetChild(3).GetChild(1).GetComponent<TMP_Text>().text = localizedLoreDescription
                .Replace("/z", ",")
                .Replace("：", ":")
                .Replace("！", "!")
                .Replace("？", "?")
                .Replace("（", "(")
                .Replace("）", ")")
                .Replace("；", ";");
            codexDetail.transform.GetChild(3).GetChild(2).GetComponent<TMP_Text>().text = localizedDescription
                .Replace("/z", ",")
                .Replace("：", ":")
                .Replace("！", "!")
                .Replace("？", "?")
                .Replace("（", "(")
                .Replace("）", ")")
                .Replace("；", ";");
        }

        // The outer test uses the PriceSlot price, which already includes any Lost Coupon
        // discount.
        if (eventData.button == PointerEventData.InputButton.Left && gameObject.name.StartsWith("ItemCard") && boardManager.goldAmount >= priceSlot.GetComponent<PriceSlot>().price && !isBought) {
            // The coin-count equality ties the visible unused coins to goldAmount. It also
            // guarantees that at least price unused coins exist, so the loop below can index
            // goldCoins from 0 to price - 1. Clicks while the counts disagree are ignored.
            if (GameObject.FindGameObjectsWithTag("Coin").ToList().Where(coin => !coin.GetComponent<Coin>().isCoinUsed).ToList().Count() == boardManager.goldAmount && !priceSlot.GetComponent<PriceSlot>().isUpdatingPrice && !boardManager.codexPanel.activeInHierarchy)
            {
                // Gold is deducted before the coins dissolve. With 7 gold and a price of 3, 4 gold
                // is left, and the first 3 unused coins in FindGameObjectsWithTag order are
                // dissolved and locked.
                boardManager.goldAmount -= priceSlot.GetComponent<PriceSlot>().price;
                boardManager.UpdateGoldAmountText();

                List<GameObject> goldCoins = GameObject.FindGameObjectsWithTag("Coin").ToList().Where(coin => !coin.GetComponent<Coin>().isCoinUsed).ToList();

                for (int i = 0; i < priceSlot.GetComponent<PriceSlot>().price; i++)
                {
                    goldCoins[i].GetComponent<Coin>().DissolveCoin();
                    goldCoins[i].GetComponent<Coin>().isDraggable = false;
                }

                // Marks the price slot satisfied with argument 0, then flags the card bought so
                // that repeat clicks do nothing.
                priceSlot.GetComponent<PriceSlot>().ExecuteConditionMetProcedure(0);
                isBought = true;
            }
        }
    }

    /// <summary>
    /// Lowers the BoardManager flag of a persistent item when its inventory entry is destroyed, for
    /// example by Golden Blessing, Alchemy Starter Kit or a scene unload. Only objects whose name
    /// starts with "PassiveItem" qualify, so shop cards never clear flags. One entry holds a whole
    /// stack, so destroying it clears the flag regardless of itemAmount. Counters and immediate
    /// effects from UseItem, such as extra rolls, the conversion rate or gold, are not reversed
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        if (gameObject.name.StartsWith("PassiveItem"))
        {
            // Shiny IDs come first, then English names, in the same order as UseItem and
            // AssignIsUsedCheckVariable. Each branch returns after clearing its one flag.
            if (item.ItemId == 17002)
            {
                boardManager.isShinyShieldItemUsed = false;
                return;
            }
            else if (item.ItemId == 17003)
            {
                boardManager.isShinyStrawberryItemUsed = false;
                return;
            }
            else if (item.ItemId == 17004)
            {
                boardManager.isShinyHammerItemUsed = false;
                return;
            }
            else if (item.ItemId == 17011)
            {
                boardManager.isShinyRustyLocketItemUsed = false;
                return;
            }
            else if (item.ItemId == 17015)
            {
                boardManager.isShinyGarlicItemUsed = false;
                return;
            }
            else if (item.ItemId == 17102)
            {
                boardManager.isShinyTemplarsHelmetItemUsed = false;
                return;
            }
            else if (item.ItemId == 17103)
            {
                boardManager.isShinyBattleAxeItemUsed = false;
                return;
            }
            else if (item.ItemId == 17033)
            {
                boardManager.isShinyHeartShapedBoxItemUsed = false;
                return;
            }
            else if (item.ItemId == 17023)
            {
                boardManager.isShinyGriffonsClawItemUsed = false;
                return;
            }
            else if (item.ItemId == 17027)
            {
                boardManager.isShinyMonocleItemUsed = false;
                return;
            }
            else if (item.ItemId == 17051)
            {
                boardManager.isShinyDiceOfNeedItemUsed = false;
                return;
            }
            else if (item.Name == "Shield")
            {
                boardManager.isShieldItemUsed = false;
                return;
            }
            else if (item.Name == "Strawberry")
            {
                boardManager.isStrawberryItemUsed = false;
                return;
            }
            else if (item.Name == "Hammer")
            {
                boardManager.isHammerItemUsed = false;
                return;
            }
            else if (item.Name == "Sunstone")
            {
                boardManager.isSunstoneItemUsed = false;
                return;
            }
            else if (item.Name == "Sage's Tea")
            {
                boardManager.isSagesTeaItemUsed = false;
                return;
            }
            else if (item.Name == "Goblin's Eye")
            {
                boardManager.isGoblinsEyeItemUsed = false;
                return;
            }
            else if (item.Name == "Cloak")
            {
                boardManager.isCloakItemUsed = false;
                return;
            }
            else if (item.Name == "Rusty Locket")
            {
                boardManager.isRustyLocketItemUsed = false;
                return;
            }
            else if (item.Name == "Acey-deucey Relic")
            {
                boardManager.isAceydeuceyRelicItemUsed = false;
                return;
            }
            else if (item.Name == "Crawler's Watch")
            {
                boardManager.isCrawlersWatchItemUsed = false;
                return;
            }
            else if (item.Name == "Trader's Manual")
            {
                boardManager.isTradersManualItemUsed = false;
                return;
            }
            else if (item.Name == "Gas Lantern")
            {
                boardManager.isGasLanternItemUsed = false;
                return;
            }
            else if (item.Name == "Torn Contract")
            {
                boardManager.isTornContractItemUsed = false;
                return;
            }
            else if (item.Name == "Dragon's Horn")
            {
                boardManager.isDragonsHornItemUsed = false;
                return;
            }
            else if (item.Name == "Shark's Teeth")
            {
                boardManager.isSharksTeethItemUsed = false;
                return;
            }
            else if (item.Name == "Reaper's Contract")
            {
                boardManager.isReapersContractItemUsed = false;
                return;
            }
            else if (item.Name == "Suspicious Potion")
            {
                // Clears the same "Shiny"-named flag that UseItem raises for this name.
                boardManager.isSuspiciousShinyPotionItemUsed = false;
                return;
            }
            else if (item.Name == "Heart Shaped Box")
            {
                boardManager.isHeartShapedBoxItemUsed = false;
                return;
            }
            else if (item.Name == "Blue Medal")
            {
                boardManager.isBlueMedalItemUsed = false;
                return;
            }
            else if (item.Name == "Balance Charm")
            {
                boardManager.isBalanceCharmItemUsed = false;
                return;
            }
            else if (item.Name == "Lost Coupon")
            {
                boardManager.isLostCouponItemUsed = false;
                return;
            }
            else if (item.Name == "Garlic")
            {
                boardManager.isGarlicItemUsed = false;
                return;
            }
            else if (item.Name == "Wealth Talisman")
            {
                boardManager.isWealthTalismanItemUsed = false;
                return;
            }
            else if (item.Name == "Dice Charm")
            {
                boardManager.isDiceCharmItemUsed = false;
                return;
            }
            else if (item.Name == "Shapeless Key")
            {
                boardManager.isShapelessKeyItemUsed = false;
                return;
            }
            else if (item.Name == "Monocle")
            {
                boardManager.isMonocleItemUsed = false;
                return;
            }
            else if (item.Name == "Everlasting Fire")
            {
                boardManager.isPotItemUsed = false;
                return;
            }
            else if (item.Name == "Magician's License")
            {
                boardManager.isMagiciansLicenseItemUsed = false;
                return;
            }
            else if (item.Name == "Crystal Tooth")
            {
                boardManager.isCrystalToothItemUsed = false;
                return;
            }
            else if (item.Name == "Pact of Sacrifice")
            {
                boardManager.isPactOfSacrificeItemUsed = false;
                return;
            }
            else if (item.Name == "Virtuoso's Cookbook")
            {
                boardManager.isVirtuososCookbookItemUsed = false;
                return;
            }
            else if (item.Name == "Booby Trap")
            {
                boardManager.isBoobyTrapItemUsed = false;
                return;
            }
            else if (item.Name == "Gambler's Purse")
            {
                boardManager.isGamblersPurseItemUsed = false;
                return;
            }
            else if (item.Name == "Golden Whip")
            {
                boardManager.isGoldenWhipItemUsed = false;
                return;
            }
            else if (item.Name == "Orb of Overkill")
            {
                boardManager.isOrbOfOverkillItemUsed = false;
                return;
            }
            else if (item.Name == "Twins' Idol")
            {
                boardManager.isTwinsIdolItemUsed = false;
                return;
            }
            else if (item.Name == "Dice of Need")
            {
                boardManager.isDiceOfNeedItemUsed = false;
                return;
            }
            else if (item.Name == "Duelist's Cloak")
            {
                boardManager.isDuelistsCloakItemUsed = false;
                return;
            }
            else if (item.Name == "Triple Daggers")
            {
                boardManager.isTripleDaggersItemUsed = false;
                return;
            }
            else if (item.Name == "Ghost Coin")
            {
                boardManager.isGhostCoinItemUsed = false;
                return;
            }
            else if (item.Name == "Gold Chest")
            {
                boardManager.isGoldChestItemUsed = false;
                return;
            }
            else if (item.Name == "Silver Engraved Pauldron")
            {
                boardManager.isSilverEngravedPauldronItemUsed = false;
                return;
            }
            else if (item.Name == "Paladin's Prayerbook")
            {
                boardManager.isPaladinsPrayerbookItemUsed = false;
                return;
            }
            else if (item.Name == "Nomad's Flintstone")
            {
                boardManager.isNomadsFlintstoneItemUsed = false;
                return;
            }
            else if (item.Name == "Family Heirloom")
            {
                boardManager.isFamilyHeirloomItemUsed = false;
                return;
            }
            else if (item.Name == "Drake Emblem")
            {
                boardManager.isDrakeEmblemItemUsed = false;
                return;
            }
            else if (item.Name == "Obsidian Plate")
            {
                boardManager.isObsidianPlateItemUsed = false;
                return;
            }
            else if (item.Name == "Ant Pendant")
            {
                boardManager.isAntPendantItemUsed = false;
                return;
            }
            else if (item.Name == "Homing Arrow")
            {
                boardManager.isHomingArrowItemUsed = false;
                return;
            }
            else if (item.Name == "Lyre")
            {
                boardManager.isLyreItemUsed = false;
                return;
            }
            else if (item.Name == "Twins' Token")
            {
                boardManager.isTwinsTokenItemUsed = false;
                return;
            }
            else if (item.Name == "Shield of Revenge")
            {
                boardManager.isShieldOfRevengeItemUsed = false;
                return;
            }
            else if (item.Name == "Fairy In A Cage")
            {
                boardManager.isFairyInACageItemUsed = false;
                return;
            }
            else if (item.Name == "Slumber Tree Twig")
            {
                boardManager.isSlumberTreeTwigItemUsed = false;
                return;
            }
            else if (item.Name == "Sleeping Bag")
            {
                boardManager.isSleepingBagItemUsed = false;
                return;
            }
            else if (item.Name == "Conjurer's Contract")
            {
                boardManager.isConjurersContractItemUsed = false;
                return;
            }
            else if (item.Name == "Wishbone")
            {
                boardManager.isWishboneItemUsed = false;
                return;
            }
            else if (item.Name == "Cloud Amethyst")
            {
                boardManager.isCloudAmethystItemUsed = false;
                return;
            }
            else if (item.Name == "Tainted Ruby")
            {
                boardManager.isTaintedRubyItemUsed = false;
                return;
            }
            else if (item.Name == "Luckstone")
            {
                boardManager.isLuckstoneItemUsed = false;
                return;
            }
            else if (item.Name == "Heart In A Jar")
            {
                boardManager.isHeartInAJarItemUsed = false;
                return;
            }
            else if (item.Name == "Swift Glove")
            {
                boardManager.isSwiftGlovesItemUsed = false;
                return;
            }
            else if (item.Name == "Burglar's Helm")
            {
                boardManager.isBurglarsHelmItemUsed = false;
                return;
            }
            else if (item.Name == "Perfectionist's Hairpin")
            {
                boardManager.isPerfectionistsHairpinItemUsed = false;
                return;
            }
            else if (item.Name == "Silver Eye")
            {
                boardManager.isSilverEyeItemUsed = false;
                return;
            }
            else if (item.Name == "Tuning Dagger")
            {
                boardManager.isTuningDaggerItemUsed = false;
                return;
            }
            else if (item.Name == "Parrying Shield")
            {
                boardManager.isParryingShieldItemUsed = false;
                return;
            }
            else if (item.Name == "Bounty Poster")
            {
                boardManager.isBountyPosterItemUsed = false;
                return;
            }
            else if (item.Name == "Griffon's Claw")
            {
                boardManager.isGriffonsClawItemUsed = false;
                return;
            }
            else if (item.Name == "Midas' Gloves")
            {
                boardManager.isMidasGlovesItemUsed = false;
                return;
            }
            else if (item.Name == "Chameleon Tail")
            {
                boardManager.isChameleonTailItemUsed = false;
                return;
            }
            else if (item.Name == "Emperor's Egg")
            {
                boardManager.isEmperorsEggItemUsed = false;
                return;
            }
            else if (item.Name == "Healer's Diary")
            {
                boardManager.isHealersDiaryItemUsed = false;
                return;
            }
            else if (item.Name == "Spell Tome")
            {
                boardManager.isSpellTomeItemUsed = false;
                return;
            }
            else if (item.Name == "Briar Sword")
            {
                boardManager.isBriarSwordItemUsed = false;
                return;
            }
            else if (item.Name == "Ronin's Headband")
            {
                boardManager.isRoninsHeadbandItemUsed = false;
                return;
            }
            else if (item.Name == "Exile's Fan")
            {
                boardManager.isExilesFanItemUsed = false;
                return;
            }
            else if (item.Name == "Templar's Helmet")
            {
                boardManager.isTemplarsHelmetItemUsed = false;
                return;
            }
            else if (item.Name == "Battle Axe")
            {
                boardManager.isBattleAxeItemUsed = false;
                return;
            }
            else if (item.Name == "Flute")
            {
                boardManager.isFluteItemUsed = false;
                return;
            }
            else if (item.Name == "Rod Of Want")
            {
                boardManager.isRodOfWantItemUsed = false;
                return;
            }
            else if (item.Name == "Pickpocket's Fake Stone")
            {
                boardManager.isPickpocketsFakeStoneItemUsed = false;
                return;
            } else if (item.Name == "Sun Draught")
            {
                boardManager.isSunDraughtItemUsed = false;
                return;
            } else if(item.Name == "Lucent Dagger")
            {
                boardManager.isLucentDaggerItemUsed = false;
                return;
            }
        }
    }

    /// <summary>
    /// Raises a shop card by 25 local units in 0.05 s on hover. This happens only in the scene with
    /// build index 1 during GameState.SelectingCards, while some selection slot shows an object
    /// whose name starts with "Item", the codex is closed and the card is unbought.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (SceneManager.GetActiveScene().buildIndex == 1 && GameManager.Instance.state==GameState.SelectingCards)
        {
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Item")) && !boardManager.codexPanel.activeInHierarchy && !isBought && gameObject.name.StartsWith("ItemCard")) { LeanTween.moveLocalY(gameObject, 25f, 0.05f); }
        }

    }


    /// <summary>
    /// Lowers the card back to local Y 0 in 0.1 s under the same scene, state, slot and codex
    /// conditions. It has no isBought test, so a card that was raised before its purchase still
    /// returns.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (SceneManager.GetActiveScene().buildIndex == 1 && GameManager.Instance.state==GameState.SelectingCards)
        {
            if (runInfoParser.selectionSlots.Where(slot => slot.childCount != 0).Any(slot => slot.GetChild(0).name.StartsWith("Item")) && !boardManager.codexPanel.activeInHierarchy && gameObject.name.StartsWith("ItemCard")) { LeanTween.moveLocalY(gameObject, 0f, 0.1f); }
        }
    }
}
