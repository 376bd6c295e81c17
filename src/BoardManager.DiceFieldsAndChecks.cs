using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the overall operations of the game board.
/// </summary>
public partial class BoardManager : MonoBehaviour
{
    /// <summary>
    /// List of unfinished monsters that can roll exact dice
    /// </summary>
    [SerializeField] private List<GameObject> uncompletedExactMonsterSlots = new List<GameObject>();

    /// <summary>
    /// int Variable that is used to keep the phase of the boss when the boss is the active card
    /// </summary>

    [HideInInspector]public int bossPhase = 1;
    
    /// <summary>
    /// List of dice faces
    /// </summary>
    [HideInInspector]
    public List<GameObject> diceFaces = new List<GameObject>();

    /// <summary>
    /// List of dice slots
    /// </summary>
    [HideInInspector] public List<Transform> diceSlots = new List<Transform>();

    /// <summary>
    /// List of special dice
    /// </summary>
    [HideInInspector]
    public List<GameObject> specialDice = new List<GameObject>();

    /// <summary>
    /// List of healer dice
    /// </summary>
    [HideInInspector]
    public List<GameObject> healerDice = new List<GameObject>();
    
    /// <summary>
    /// List of ability dice
    /// </summary>
    [HideInInspector]
    public List<GameObject> abilityDice = new List<GameObject>();
    
    
    /// <summary>
    /// List of dismantle dice
    /// </summary>
    
    [HideInInspector]
    public List<GameObject> dismantleDice = new List<GameObject>();
    
    /// <summary>
    /// List of shield dice
    /// </summary>
    [HideInInspector]
    public List<GameObject> shieldDice = new List<GameObject>();
    
    /// <summary>
    /// List of deactivated monster cards in inventory
    /// </summary>
    public List<GameObject> foldedMonsters = new List<GameObject>();
    
    /// <summary>
    /// List of deactivated bosses in inventory
    /// </summary>
    public List<GameObject> foldedBosses = new List<GameObject>();
    
    /// <summary>
    /// List of deactivated upgrade cards in inventory
    /// </summary>
    public List<GameObject> foldedUpgradeCards = new List<GameObject>();
    
    /// <summary>
    /// List of monster cards that have been debuffed
    /// </summary>
    public List<GameObject> debuffedMonsters = new List<GameObject>();
    
    /// <summary>
    /// List of bosses that have been debuffed
    /// </summary>
    public List<GameObject> debuffedBosses = new List<GameObject>();
    
    /// <summary>
    /// List of skill VFX objects.
    /// </summary>
    public List<GameObject> skillVFXList = new List<GameObject>();

    /// <summary>
    /// List of rolled dice.
    /// </summary>
    public List<GameObject> rolledDice = new List<GameObject>();

    /// <summary>
    /// List of rolled dice that was rolled by using a skill
    /// </summary>
    public List<GameObject> rolledDiceBySkill = new List<GameObject>();

    /// <summary>
    /// List of dice that haven't been rolled this turn.
    /// </summary>
    public List<GameObject> unusedDice = new List<GameObject>();


    /// <summary>
    /// List of special dice that haven't been rolled this turn.
    /// </summary>
    public List<GameObject> unusedSpecialDice = new List<GameObject>();

    /// <summary>
    /// List of coins that can be used to spend coins on combat
    /// </summary>
    public List<GameObject> unspentCoins = new List<GameObject>();

    /// <summary>
    /// List of accessible dice slots.
    /// </summary>
    public List<Transform> availableSlots = new List<Transform>();

    /// <summary>
    /// List of items currently owned by the player.
    /// </summary>
    public List<GameObject> itemsInInventory = new List<GameObject>();

    /// <summary>
    /// List of Trinkets currently owned by the player.
    /// </summary>
    public List<int> trinketsInInventory = new List<int>();

    /// <summary>
    /// List of Ids of unique items currently owned by the player.
    /// </summary>

    public List<int> ownedUniqueItemsIds = new List<int>();
    
    /// <summary>
    /// List of monster cards currently active.
    /// </summary>
    public List<GameObject> activeMonsters = new List<GameObject>();

    
    /// <summary>
    /// List of bosses currently active.
    /// </summary>
    public List<GameObject> activeBosses = new List<GameObject>();
    

    /// <summary>
    /// List of silver coins that haven't been collected by the player.
    /// </summary>
    public List<GameObject> uncollectedSilverCoins = new List<GameObject>();


    /// <summary>
    /// List of gold coins that haven't been collected by the player.
    /// </summary>
    public List<GameObject> uncollectedGoldCoins = new List<GameObject>();

    /// <summary>
    /// List of probabilities for each dice face when using special die.
    /// </summary>
    public List<int> specialDiceProbabilityList = new List<int>();

    /// <summary>
    /// List of probabilities for each dice face when using numerical die to roll probabilities for higher and lower.
    /// </summary>
    public List<int> numericalDiceProbabilityList = new List<int>();


    /// <summary>
    /// List of target dice rolls.
    /// </summary>
    public List<int> targetProbabilityList = new List<int>();
    
    /// <summary>
    /// List of item slots references
    /// </summary>
    public List<Transform> itemSlots = new List<Transform>();
    
    /// <summary>
    /// Collection of exact dice sprites.
    /// </summary>

    [HeaderAttribute("Sprite References")]
    public List<Sprite> exactDiceSprites = new List<Sprite>();
    /// <summary>
    /// Collection of even and odd monster sprites.
    /// </summary>
    public List<Sprite> evenOddSprites = new List<Sprite>();

    /// <summary>
    /// Collection of higher monster sprites.
    /// </summary>
    public List<Sprite> higherSprites = new List<Sprite>();

    /// <summary>
    /// Collection of lower monster sprites.
    /// </summary>
    public List<Sprite> lowerSprites = new List<Sprite>();

    /// <summary>
    /// Collection of total monster sprites.
    /// </summary>
    public List<Sprite> totalSprites = new List<Sprite>();

    /// <summary>
    /// Collection of health monster sprites.
    /// </summary>
    public List<Sprite> healthSprites = new List<Sprite>();

    /// <summary>
    /// Collection of damage monster sprites.
    /// </summary>
    public List<Sprite> damageSprites = new List<Sprite>();

    /// <summary>
    /// Collection of shield monster sprites.
    /// </summary>
    public List<Sprite> shieldSprites = new List<Sprite>();
    
    /// <summary>
    /// List of special dice sprites.
    /// </summary>
    public List<Sprite> specialDiceSprites = new List<Sprite>();

    /// <summary>
    /// Collection of price sprites.
    /// </summary>
    public List<Sprite> priceSprites = new List<Sprite>();
    

    /// <summary>
    /// Check if an item is available to be acquired randomly
    /// </summary>
    /// <param name="item"></param>
    /// <returns>Return true if the item is in included in demo and was not previously acquired</returns>

    private bool ValidateRandomItemRequirements(Item item)
    {
        // Grants only items flagged for the demo and allowed at random; ids 7037, 7002 and 7025
        // are always refused here even when flagged, and an id already in ownedUniqueItemsIds is
        // refused so a unique item is never granted twice.
        return item.IncludedInDemo && !ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002
                                    && item.ItemId != 7025 && item.CanAcquireRandomly;        
    }
    
    
    
    /// <summary>
    /// Same filter as ValidateRandomItemRequirements but keyed on the beta flag; the excluded ids
    /// 7037, 7002 and 7025 are listed in both methods, so a change to that exclusion must be made
    /// in both places.
    /// </summary>
    private bool ValidateBetaItemRequirements(Item item)
    {
        // Order matters only for cost: the beta flag and the owned-id lookup run before the
        // fixed-id checks, and CanAcquireRandomly is read last.
        return item.IncludedInBeta && !ownedUniqueItemsIds.Contains(item.ItemId) &&  item.ItemId != 7037 && item.ItemId != 7002
                                    && item.ItemId != 7025 && item.CanAcquireRandomly;        
    }

    /// <summary>
    /// Matches by itemId rather than by object reference, so any copy of the granted bounty poster
    /// counts, not only the granted instance itself. Both objects must carry an ItemInfo component,
    /// and grantedItemBountyPoster must be set, or this throws.
    /// </summary>
    private bool IsUnorganizedBoard(GameObject item)
    {
        // A null item, or one without ItemInfo, throws here instead of returning false.
        return item.GetComponent<ItemInfo>().itemId == grantedItemBountyPoster.GetComponent<ItemInfo>().itemId;
    }

    /// <summary>
    /// Removes only the first child of companionCardSlot; any further children stay. The slot must
    /// have at least one child, otherwise GetChild(0) throws.
    /// </summary>
    private void DestroyCompanionSlot()
    {
        // Unity's Destroy is deferred to the end of the frame, so the child is still reachable
        // through companionCardSlot for the rest of this frame.
        Destroy(companionCardSlot.GetChild(0).gameObject);
    }

    /// <summary>
    /// A slot counts as locked purely by showing lockedSlotSprite, so swapping that sprite on the
    /// Image changes the lock state without touching any other field.
    /// </summary>
    private bool slotIsLocked(GameObject slot)
    {
        // The slot must have an Image component; the sprite is compared by reference, so a
        // different asset that looks the same is not treated as locked.
        return slot.GetComponent<Image>().sprite == lockedSlotSprite;
    }
    
    /// <summary>
    /// Uses exactly the same test as slotIsLocked: the ending condition holds when the slot's Image
    /// shows lockedSlotSprite.
    /// </summary>
    private bool ValidateMonsterEndingCondition(GameObject slot)
    {
        return slot.GetComponent<Image>().sprite == lockedSlotSprite;
    }

    private void DisableInstructions()
    {
        // Deactivates the whole GameObject of stageInstructionText rather than clearing its text,
        // so whatever text it holds is still there when it is shown again.
        stageInstructionText.gameObject.SetActive(false);
    }
}
