/*
 * Drives one draggable die on a card board: its face value comes from its object name, and trigger
 * contacts record which slot it hovers over. On release, OnPointerUp matches the hovered slot's
 * name against the die's value and type, then either snaps the die into the slot with SnapToSlot
 * or tweens it back with ReturnToLastPosition. OnPointerDown must run first, because it stores the
 * position and parent that a rejected drop returns to. A click outside a drag can instead enchant
 * the die: it dissolves and, 0.6 s later, a randomly chosen special die of the same value takes
 * its place. Shared board state is read from and written to BoardManager, such as the last dropped
 * die and whether enchanting is allowed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Coffee.UIEffects;

public class Dice : MonoBehaviour, IPointerUpHandler, IPointerClickHandler, IPointerDownHandler
{
    /// <summary>
    /// True only while the die overlaps a DiceSlot or HolderSlot trigger; OnPointerUp ignores drops
    /// when it is false.
    /// </summary>
    public bool isOnDiceSlot;
    /// <summary>
    /// Set once the die has been accepted by a slot, which blocks further drops; leaving a slot
    /// whose BoxCollider2D is enabled clears it again.
    /// </summary>
    public bool isDiceUsed;
    /// <summary>
    /// Last slot entered. Exiting does not clear it, so its value only matters while isOnDiceSlot
    /// is true.
    /// </summary>
    public Transform hoveredSlot;
    public int diceValue;
    /// <summary>
    /// Derived from diceValue in Start and used by the Odd and Even slot checks.
    /// </summary>
    public bool isEven;

    private BoardManager boardManager;

    /// <summary>
    /// Parent when the die was grabbed or clicked; a rejected drop reparents to it, and enchanting
    /// spawns the replacement under it.
    /// </summary>
    public Transform parentSlot;
    /// <summary>
    /// World position captured at pointer down; ReturnToLastPosition tweens back to it.
    /// </summary>
    private Vector3 lastPos;
    /// <summary>
    /// World position saved just before an enchant dissolve and reused for the replacement die.
    /// </summary>
    public Vector3 posBeforeDissolve;
    public bool isMoving;
    /// <summary>
    /// Set when the die lands on a Monster or Boss card slot, just before that card's damage
    /// animation plays.
    /// </summary>
    public bool isGettingSnappedToSlot;
    /// <summary>
    /// While any die has this flag, clicks on other dice do not start a second enchant.
    /// </summary>
    public bool isGettingEnchanted;

    private void Awake() {
        // Throws if no object named "Board" with a BoardManager exists, since every later method
        // dereferences boardManager.
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

    private void Start()
    {
        // The value is the single character right after the type prefix, for example "Dice3" gives
        // Substring(4, 1) = "3" and "HealerDice5" gives index 10 = "5". A "(Clone)" suffix does
        // not interfere. Only one digit is read, and a name matching none of the prefixes leaves
        // diceValue as it was.
        if(gameObject.name.StartsWith("Dice"))
            diceValue = int.Parse(gameObject.name.Substring(4, 1));
        else if(gameObject.name.StartsWith("HealerDice"))
            diceValue = int.Parse(gameObject.name.Substring(10, 1));
        else if(gameObject.name.StartsWith("AbilityDice"))
            diceValue = int.Parse(gameObject.name.Substring(11, 1));
        else if(gameObject.name.StartsWith("DismantleDice"))
            diceValue = int.Parse(gameObject.name.Substring(13, 1));
        else if(gameObject.name.StartsWith("ShieldDice"))
            diceValue = int.Parse(gameObject.name.Substring(10, 1));
        
        isEven = diceValue % 2 == 0;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Both board slots and holder slots count as drop targets; the slot is dimmed to 0.75
        // alpha while hovered.
        if (other.CompareTag("DiceSlot") || other.CompareTag("HolderSlot"))
        {
            hoveredSlot = other.transform;
            isOnDiceSlot = true;
            LeanTween.alphaCanvas(other.GetComponent<CanvasGroup>(), 0.75f, 0.25f);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("DiceSlot") || other.CompareTag("HolderSlot"))
        {
            isOnDiceSlot = false;

            // A slot with its collider disabled does not clear isDiceUsed, so only leaving an
            // active slot frees the die for another drop.
            if(other.GetComponent<BoxCollider2D>().enabled)
                isDiceUsed = false;

            LeanTween.alphaCanvas(other.GetComponent<CanvasGroup>(), 1f, 0.25f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Each branch is chosen by the hovered slot's name. A Hero or Companion card slot
        // (CheckIfAbilityDiceSlot) lets an AbilityDice meet the condition whatever its value;
        // elsewhere the value test decides between snapping and returning.
        if (isOnDiceSlot && !isDiceUsed)
        {
            // Total slots normally add the die's value, but an ability die on a Hero or Companion
            // card meets the condition outright instead of adding.
            if (hoveredSlot.name.StartsWith("Total"))
            {
                if(CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        hoveredSlot.GetComponent<DiceSlot>().UpdateTotalSlot(diceValue);
                        SnapToSlot();
                    }
                }
                else
                {
                    hoveredSlot.GetComponent<DiceSlot>().UpdateTotalSlot(diceValue);
                    SnapToSlot();
                }
            }
            else if (hoveredSlot.name.StartsWith("Exact"))
            {
                // The required value follows the five-character prefix, so "Exact4" needs a die
                // showing 4.
                int hoveredDiceValue = int.Parse(hoveredSlot.name.Substring(5));

                if(CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else if(hoveredDiceValue == diceValue)
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
                else
                {
                    if (hoveredDiceValue == diceValue)
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
            }
            else if (hoveredSlot.name == "Odd")
            {
                if(CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else if (!isEven)
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
                else
                {
                    if (!isEven)
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
            }
            else if (hoveredSlot.name == "Even")
            {
                if(CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else if (isEven)
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
                else
                {
                    if (isEven)
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
            }
            else if (hoveredSlot.name == "PlayerHP" || hoveredSlot.name == "CompanionHP")
            {
                // Only HealerDice are accepted on the player or companion HP slots, and they heal
                // by the die's value.
                if (gameObject.name.StartsWith("HealerDice"))
                {
                    hoveredSlot.GetComponent<DiceSlot>().HealPlayer(diceValue);
                    SnapToSlot();
                }
                else
                {
                    ReturnToLastPosition();
                }
            }
            else if (hoveredSlot.name.StartsWith("Lower"))
            {
                if(CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else if(diceValue <= int.Parse(hoveredSlot.name.Substring(5)))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
                else
                {
                    if (diceValue <= int.Parse(hoveredSlot.name.Substring(5)))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
            }
            else if (hoveredSlot.name.StartsWith("Higher"))
            {
                if(CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else if (diceValue >= int.Parse(hoveredSlot.name.Substring(6)))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
                else
                {
                    if (diceValue >= int.Parse(hoveredSlot.name.Substring(6)))
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        ReturnToLastPosition();
                    }
                }
            }
            else if (hoveredSlot.name == "Any")
            {
                // Any accepts every die without an ability-card check and also counts how many
                // dice were placed on the slot.
                hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                hoveredSlot.GetComponent<DiceSlot>().numOfDicePlacedOnSlot++;
                SnapToSlot();
            }
            else if (hoveredSlot.name == "Double")
            {
                if (CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        // An ability die turns every other sibling slot that is still unmet and
                        // not showing the locked sprite into an Any slot, with a translated label,
                        // so the rest of the group can take any die.
                        IEnumerable<Transform> siblingsWithCoveredCondition = hoveredSlot.GetComponent<DiceSlot>().siblingSlots.Where(slot => (slot != hoveredSlot) && (!slot.GetComponent<DiceSlot>().isConditionMet) && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite);
                        
                        foreach(var slot in siblingsWithCoveredCondition)
                        {
                            slot.GetComponent<Image>().sprite = boardManager.anySprite;
                            slot.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Any");
                            slot.name = "Any";
                        }
                        
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();

                        // The first die placed on a Double group fixes the value for the rest:
                        // each still-unmet Double slot under the same parent becomes "Exact" plus
                        // the value, with sprite index diceValue - 1 (a 4 uses
                        // exactDiceSprites[3]) and its label child hidden.
                        // ExecuteConditionMetProcedure runs before this loop, so any state it sets
                        // on the hovered slot is already visible to the isConditionMet check.
                        foreach (Transform slot in hoveredSlot.parent)
                        {
                            if (slot.name == "Double" && !slot.GetComponent<DiceSlot>().isConditionMet)
                            {
                                slot.name = "Exact" + diceValue.ToString();
                                slot.GetComponent<DiceSlot>().diceSlotValue = diceValue;
                                slot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[diceValue - 1];
                                slot.GetChild(0).gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                    SnapToSlot();

                    foreach (Transform slot in hoveredSlot.parent)
                    {
                        if (slot.name == "Double" && !slot.GetComponent<DiceSlot>().isConditionMet)
                        {
                            slot.name = "Exact" + diceValue.ToString();
                            slot.GetComponent<DiceSlot>().diceSlotValue = diceValue;
                            slot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[diceValue - 1];
                            slot.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (hoveredSlot.name == "Triple")
            {
                if (CheckIfAbilityDiceSlot())
                {
                    if(gameObject.name.StartsWith("AbilityDice"))
                    {
                        // Same conversion to Any slots as the Double case, applied to the other
                        // unmet, unlocked siblings of a Triple slot.
                        IEnumerable<Transform> siblingsWithCoveredCondition = hoveredSlot.GetComponent<DiceSlot>().siblingSlots.Where(slot => (slot != hoveredSlot) && (!slot.GetComponent<DiceSlot>().isConditionMet) && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite);
                        
                        foreach(var slot in siblingsWithCoveredCondition)
                        {
                            slot.GetComponent<Image>().sprite = boardManager.anySprite;
                            slot.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Any");
                            slot.name = "Any";
                        }
                    
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();
                    }
                    else
                    {
                        hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.25f);
                        SnapToSlot();

                        // Same as Double: the first die fixes the value that the remaining unmet
                        // Triple slots now require as Exact slots.
                        foreach (Transform slot in hoveredSlot.parent)
                        {
                            if (slot.name == "Triple" && !slot.GetComponent<DiceSlot>().isConditionMet)
                            {
                                slot.name = "Exact" + diceValue.ToString();
                                slot.GetComponent<DiceSlot>().diceSlotValue = diceValue;
                                slot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[diceValue - 1];
                                slot.GetChild(0).gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    // Unlike the other condition-met calls in this method, this one passes 0.5f.
                    hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.5f);
                    SnapToSlot();

                    foreach (Transform slot in hoveredSlot.parent)
                    {
                        if (slot.name == "Triple" && !slot.GetComponent<DiceSlot>().isConditionMet)
                        {
                            slot.name = "Exact" + diceValue.ToString();
                            slot.GetComponent<DiceSlot>().diceSlotValue = diceValue;
                            slot.GetComponent<Image>().sprite = boardManager.exactDiceSprites[diceValue - 1];
                            slot.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (hoveredSlot.name.StartsWith("Holder"))
            {
                // Holder slots take any die; SnapToSlot only moves it there if the holder is
                // empty.
                SnapToSlot();
            }
            else if (hoveredSlot.name == "DamageSlot")
            {
                // Only DismantleDice are accepted on a DamageSlot, and they reduce the enemy's
                // damage by the die's value.
                if (gameObject.name.StartsWith("DismantleDice"))
                {
                    hoveredSlot.GetComponent<DiceSlot>().ReduceEnemyDamage(diceValue);
                    SnapToSlot();
                }
                else
                {
                    ReturnToLastPosition();
                }
            }
            else if (hoveredSlot.name == "ShieldSlot")
            {
                // Only ShieldDice are accepted on a ShieldSlot, and they add shield equal to the
                // die's value.
                if (gameObject.name.StartsWith("ShieldDice"))
                {
                    hoveredSlot.GetComponent<DiceSlot>().AddShield(diceValue);
                    SnapToSlot();
                }
                else
                {
                    ReturnToLastPosition();
                }
            }
        }

        // The drop sound plays on every release, whether the die was accepted, rejected or not
        // over a slot.
        GameAudioManager.instance.Play("DiceDrop");
    }

    private void ReturnToLastPosition()
    {
        // The duration scales with distance so the return moves at a constant speed; a 3-unit gap
        // at speed 6 takes 0.5 s.
        float distance = Vector3.Distance(transform.position, lastPos);
        float returnTime = distance / boardManager.diceMovementSpeed;
        LeanTween.move(gameObject, lastPos, returnTime);
        // Reparenting happens right away, while the move tween is still running.
        transform.SetParent(parentSlot);
    }

    /// <summary>
    /// A board slot uses up the die: it is locked in place, merged visually into the slot and
    /// destroyed. A holder slot just stores it for later use.
    /// </summary>
    private void SnapToSlot()
    {
        if (hoveredSlot.CompareTag("DiceSlot"))
        {
            // Disabling Draggable and setting isDiceUsed together stop the die from being picked
            // up or dropped again during its 0.13 s move.
            GetComponent<Draggable>().enabled = false;
            isDiceUsed = true;
            LeanTween.move(gameObject, hoveredSlot, 0.13f);
            LeanTween.rotateZ(gameObject, 0f, 0.13f).setOnComplete(() =>
            {
                // The card-specific effects below run only after the move and rotation finish,
                // once the die is a child of the slot.
                transform.SetParent(hoveredSlot);

                if(hoveredSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Monster"))
                {
                    isGettingSnappedToSlot = true;
                    hoveredSlot.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().PlayDamageReceivedAnimation();
                    
                    // The cardId values are checked one by one. A monster with cardId 2091 also
                    // deals the die's value to the hero's HP slot, and one with 2004 does the same
                    // unless the slot's name starts with "Damage".
                    if(hoveredSlot.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().cardId == 2091)
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(diceValue, 0);
                    }

                    if(hoveredSlot.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().cardId == 2004)
                    {
                        if(!hoveredSlot.name.StartsWith("Damage"))
                        {
                            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(diceValue, 0);
                        }
                    }

                    if(hoveredSlot.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().cardId == 2067)
                    {
                        // For the card with cardId 2067, only a HealerDice sets canFoldMinotaur.
                        if(gameObject.name.StartsWith("Healer"))
                            boardManager.canFoldMinotaur = true;
                    }
                }
                else if(hoveredSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Boss"))
                {
                    isGettingSnappedToSlot = true;
                    hoveredSlot.GetComponent<DiceSlot>().parentCard.GetComponent<BossCardInfo>().PlayDamageReceivedAnimation();
                }
                else if (hoveredSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion"))
                {
                    if (hoveredSlot.GetComponent<DiceSlot>().parentCard.GetComponent<CompanionCardInfo>().cardId == 6013)
                    {
                        // The die's value is stored as amountOfSilverPeasantWillGrant, and the
                        // last-dropped record is cleared; the assignments after this block write
                        // it again.
                        boardManager.amountOfSilverPeasantWillGrant = diceValue;
                        boardManager.lastDroppedDiceName = string.Empty;
                        boardManager.lastCompletedDiceSlot = null;
                    }
                }

                if (hoveredSlot.name == "DamageSlot")
                {
                    // The dismantle effect is parented to the slot, shrunk to 0.4 and pushed to
                    // local z -50.
                    var fx = Instantiate(boardManager.dismantleFXPrefab, hoveredSlot);
                    fx.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    fx.transform.localPosition = new Vector3(0, 0, -50);
                }

                // The die's name, without any "(Clone)" suffix, and its new parent slot are
                // published on BoardManager for use after this die is destroyed.
                boardManager.lastDroppedDiceName = this.gameObject.name.Replace("(Clone)", string.Empty);
                boardManager.lastCompletedDiceSlot = this.transform.parent;

                GetComponent<UIDissolve>().Play(true);
            });
            GameAudioManager.instance.Play("DiceSlotProgressed");
            // Destruction is scheduled right away; the 1.25 s delay outlasts the 0.13 s tween, so
            // the completion callback and the start of the dissolve still run.
            Destroy(gameObject, 1.25f);
        }
        else if (hoveredSlot.CompareTag("HolderSlot") && hoveredSlot.childCount == 0)
        {
            // Draggable stays enabled here, so the die can be dragged out again. Leaving the
            // holder's active collider then clears isDiceUsed.
            isDiceUsed = true;
            LeanTween.move(gameObject, hoveredSlot, 0.25f);
            LeanTween.rotateZ(gameObject, 0f, 0.25f).setOnComplete(() => {
                transform.SetParent(hoveredSlot);
            });
        }
    }

    public bool CheckIfAbilityDiceSlot()
    {
        // The check uses the name prefix of the slot's parent card, and it throws if the hovered
        // slot has no DiceSlot component.
        if(hoveredSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Hero") || hoveredSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion"))
        {
            return true;
        }

        return false;
    }

    public void DissolveDice()
    {
        GetComponent<UIDissolve>().Play(true);
        // The object lives 1 s after the dissolve starts, which leaves EnchantDice, invoked at 0.6
        // s, time to run on this instance.
        Destroy(gameObject, 1f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Requires a hero card on the board, an enchant made available by BoardManager, and a
        // click that did not end a drag.
        if(boardManager.heroCardSlot.childCount != 0 && boardManager.canEnchantDice && !eventData.dragging)
        {
            if(!GameObject.FindGameObjectsWithTag("Dice").Any(dice => dice.GetComponent<Dice>().isGettingEnchanted))
            {
                // Every object tagged DiceSlotFrame is removed before enchanting starts.
                foreach(var slotFrame in GameObject.FindGameObjectsWithTag("DiceSlotFrame").ToList())
                {
                    Destroy(slotFrame);
                }

                isGettingEnchanted = true;
                // The parent and position are captured here because pointer down may have recorded
                // an older place, and the die is about to disappear.
                parentSlot = transform.parent;
                posBeforeDissolve = transform.position;

                DissolveDice();
                Invoke("EnchantDice", 0.6f);
            }
        }
    }

    private void EnchantDice()
    {
        List<GameObject> replacementDiceList = new List<GameObject>();
        // The candidates are the four special dice of the same face value, indexed diceValue - 1,
        // so the value must be between 1 and the length of each array.
        replacementDiceList.Add(boardManager.healerDice[diceValue - 1]);
        replacementDiceList.Add(boardManager.abilityDice[diceValue - 1]);
        replacementDiceList.Add(boardManager.dismantleDice[diceValue - 1]);
        replacementDiceList.Add(boardManager.shieldDice[diceValue - 1]);
    
        // Index 3 is the shield die; it is dropped when the hero does not include shields, which
        // leaves three candidates.
        if(!boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield)
            replacementDiceList.RemoveAt(3);

        // Random.Range with ints excludes the upper bound, so every remaining candidate is equally
        // likely. The tilt below is likewise a whole number from -20 to 19 degrees.
        GameObject replacement = Instantiate(replacementDiceList[Random.Range(0, replacementDiceList.Count)], parentSlot);
        replacement.transform.rotation = Quaternion.Euler(0f,0f,Random.Range(-20,20));

        // A replacement inside a holder is shown upright at full scale and marked used, matching a
        // die that was snapped into a holder.
        if(parentSlot.name.StartsWith("HolderSlot"))
        {
            replacement.transform.localScale = Vector3.one;
            replacement.GetComponent<Dice>().isDiceUsed = true;
            replacement.transform.rotation = Quaternion.Euler(0f,0f,0f);
        }

        replacement.transform.position = posBeforeDissolve;
        // Setting localPosition last overrides the world position just assigned, so the
        // replacement sits at the parent's origin.
        replacement.transform.localPosition = Vector3.zero;

        // Clearing canEnchantDice means each granted enchant changes only one die.
        boardManager.canEnchantDice = false;

        // The hero's name is compared against "Savant" to reset that hero's special ability after
        // the enchant is used.
        if(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // These are the return target and parent that ReturnToLastPosition uses if the coming drop
        // is rejected.
        lastPos = transform.position;
        parentSlot = transform.parent;
        GameAudioManager.instance.Play("DiceGrab");
    }
}
