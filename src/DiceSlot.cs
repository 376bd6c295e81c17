/*
 * Drives one requirement slot on a card. It takes dice results, item effects and skill clicks,
 * keeps count of what the slot still needs, and changes its sprite and name to show progress. When
 * the slot is met, it tells the owning card and the shared BoardManager. Most public entry points
 * (total hits, heals, shields, player hits, dismantles) start a coroutine that waits 0.25 s before
 * changing any value. ExecuteConditionMetProcedure marks the slot complete and then runs
 * card-specific and item-specific follow-ups. UndoLastDice reverses a drop by calling those same
 * entry points with negated amounts, so the forward and reverse arithmetic must stay in step. The
 * GameObject name is also the slot's rule (Exact, Lower, Higher, Total, Double, Triple and
 * others), and it is parsed and rewritten at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Coffee.UIEffects;

public class DiceSlot : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Amount a Total slot still needs. UpdateTotalSlotCoroutine clamps it at 0, uses it as the
    /// index into totalSprites and writes it into the name as "Total&lt;hp&gt;".
    /// </summary>
    [HideInInspector] public int hp;
    /// <summary>
    /// Takes the same subtractions as hp but is never clamped, so it goes negative on overkill (hp
    /// 3, a 5 lands: hp 0, actualHP -2). UndoLastMove uses that surplus to restore the exact
    /// amount.
    /// </summary>
    [HideInInspector] public int actualHP;
    /// <summary>
    /// Set true by ExecuteConditionMetCoroutine and cleared by the undo paths. Click skills and
    /// Tuning Dagger skip slots where it is true. A Double/Triple container is marked true once
    /// every member is true.
    /// </summary>
    public bool isConditionMet;
    public Sprite conditionMetSprite;
    /// <summary>
    /// The card whose name prefix or tag decides which info component (Hero, Companion, Monster,
    /// Boss, Upgrade or D6Set) each branch below reads and updates.
    /// </summary>
    public GameObject parentCard;
    /// <summary>
    /// Face value parsed from Exact/Lower/Higher names in Start. It is used as a 1-based index into
    /// sprite arrays (value 4 reads index 3), and the Joker skill rewrites it.
    /// </summary>
    public int diceSlotValue;
    private BoardManager boardManager;
    /// <summary>
    /// Rises by one for each positive call to UpdateTotalSlot and falls by one for each zero or
    /// negative call. The "Any" undo path lowers it directly. Homing Arrow pays only when a Total
    /// slot is finished while this count is 1.
    /// </summary>
    public int numOfDicePlacedOnSlot;
    /// <summary>
    /// Filled in Start with every child of this slot's parent except "Connector", so the list
    /// includes this slot itself.
    /// </summary>
    public List<Transform> siblingSlots = new();

    private void Awake()
    {
        // Done in Awake so the reference exists before Start and before any other object's Start
        // calls into this slot. It needs a scene object named "Board" carrying a BoardManager.
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

    private void Start()
    {
        // The number after the prefix becomes diceSlotValue: "Exact4" gives 4, "Lower3" gives 3,
        // "Higher5" gives 6 characters skipped, so 5. Other names leave the inspector value
        // untouched.
        if (name.StartsWith("Exact"))
        {
            diceSlotValue = int.Parse(name.Substring(5));
        }
        else if (name.StartsWith("Lower"))
        {
            diceSlotValue = int.Parse(name.Substring(5));
        }
        else if (name.StartsWith("Higher"))
        {
            diceSlotValue = int.Parse(name.Substring(6));
        }

        // Sibling lists are built only when the grandparent is named Double or Triple. Because the
        // loop includes this slot, the All() check in ExecuteConditionMetCoroutine counts it too.
        if (transform.parent.parent.name == "Double" || transform.parent.parent.name == "Triple")
        {
            foreach (Transform slot in transform.parent)
            {
                if (slot.name != "Connector")
                {
                    siblingSlots.Add(slot);
                }
            }
        }
    }

    /// <summary>
    /// A positive amount is damage from a die. UndoLastMove passes zero or negative amounts to
    /// reverse one. The call returns at once and the change lands 0.25 s later.
    /// </summary>
    public void UpdateTotalSlot(int damageDealt)
    {
        StartCoroutine(UpdateTotalSlotCoroutine(damageDealt));
    }

    private IEnumerator UpdateTotalSlotCoroutine(int damageDealt)
    {
        // Every change below happens after this pause, so code that reads hp right after calling
        // UpdateTotalSlot still sees the old value. UndoLastMove relies on this when it copies hp
        // into actualHP before the negative change lands.
        yield return new WaitForSeconds(0.25f);

        // Any non-positive amount counts as removing a die, including the 0 that UndoLastMove
        // sends for ability dice.
        if (damageDealt > 0)
        {
            numOfDicePlacedOnSlot++;
        }
        else
        {
            numOfDicePlacedOnSlot--;
        }

        // Uses the raw die amount, before hammer, dagger or doubling bonuses. It fires only on an
        // exact finish (amount equals remaining hp) on a card that is neither Hero nor Companion.
        // Example: hp 4 and a 4 lands, so the face-4 prefab (index 3) of the family named by
        // lastDroppedDiceName's prefix is spawned.
        if ((damageDealt == hp) && boardManager.isVirtuososCookbookItemUsed && !parentCard.name.StartsWith("Hero") && !parentCard.name.StartsWith("Companion"))
        {
            if (boardManager.lastDroppedDiceName.StartsWith("Ability"))
            {
                // Recomputed on each trigger. A board slot counts as free only when it has no
                // child die, and one free slot is picked at random.
                boardManager.availableSlots = boardManager.diceSlots
                    .Where(slot => (slot.childCount == 0))
                    .ToList();

                Transform randomSlot = boardManager.availableSlots[Random.Range(0, boardManager.availableSlots.Count)];

                // The copy appears at the roll button and tweens to the chosen slot. It is
                // reparented right away, so that slot already counts as occupied for later
                // childCount checks while the tween runs.
                GameObject bonusDice = Instantiate(boardManager.abilityDice[damageDealt - 1],
                    boardManager.rollDiceButton.transform.position, Quaternion.identity);

                LeanTween.move(bonusDice, randomSlot, 0.25f);
                LeanTween.rotate(bonusDice, new Vector3(0, 0, Random.Range(-20, 20)), 0.25f);

                bonusDice.transform.SetParent(randomSlot);
                bonusDice.transform.localScale = Vector3.one * boardManager.diceScalingRatio;
            }
            else if (boardManager.lastDroppedDiceName.StartsWith("Dismantle"))
            {
                // Determine available slots to move dice
                boardManager.availableSlots = boardManager.diceSlots
                    .Where(slot => (slot.childCount == 0))
                    .ToList();

                Transform randomSlot = boardManager.availableSlots[Random.Range(0, boardManager.availableSlots.Count)];

                // Same spawn, move, parent and scale steps as the Ability branch. Each branch
                // differs only in which prefab array it indexes with damageDealt - 1.
                GameObject bonusDice = Instantiate(boardManager.dismantleDice[damageDealt - 1],
                    boardManager.rollDiceButton.transform.position, Quaternion.identity);

                LeanTween.move(bonusDice, randomSlot, 0.25f);
                LeanTween.rotate(bonusDice, new Vector3(0, 0, Random.Range(-20, 20)), 0.25f);

                bonusDice.transform.SetParent(randomSlot);
                bonusDice.transform.localScale = Vector3.one * boardManager.diceScalingRatio;
            }
            else if (boardManager.lastDroppedDiceName.StartsWith("Healer"))
            {
                boardManager.availableSlots = boardManager.diceSlots
                    .Where(slot => (slot.childCount == 0))
                    .ToList();

                Transform randomSlot = boardManager.availableSlots[Random.Range(0, boardManager.availableSlots.Count)];

                GameObject bonusDice = Instantiate(boardManager.healerDice[damageDealt - 1],
                    boardManager.rollDiceButton.transform.position, Quaternion.identity);

                LeanTween.move(bonusDice, randomSlot, 0.25f);
                LeanTween.rotate(bonusDice, new Vector3(0, 0, Random.Range(-20, 20)), 0.25f);

                bonusDice.transform.SetParent(randomSlot);
                bonusDice.transform.localScale = Vector3.one * boardManager.diceScalingRatio;
            }
            else if (boardManager.lastDroppedDiceName.StartsWith("Shield"))
            {
                boardManager.availableSlots = boardManager.diceSlots
                    .Where(slot => (slot.childCount == 0))
                    .ToList();

                Transform randomSlot = boardManager.availableSlots[Random.Range(0, boardManager.availableSlots.Count)];

                GameObject bonusDice = Instantiate(boardManager.shieldDice[damageDealt - 1],
                    boardManager.rollDiceButton.transform.position, Quaternion.identity);

                LeanTween.move(bonusDice, randomSlot, 0.25f);
                LeanTween.rotate(bonusDice, new Vector3(0, 0, Random.Range(-20, 20)), 0.25f);

                bonusDice.transform.SetParent(randomSlot);
                bonusDice.transform.localScale = Vector3.one * boardManager.diceScalingRatio;
            }
            else if (boardManager.lastDroppedDiceName.StartsWith("Dice"))
            {
                boardManager.availableSlots = boardManager.diceSlots
                    .Where(slot => (slot.childCount == 0))
                    .ToList();

                Transform randomSlot = boardManager.availableSlots[Random.Range(0, boardManager.availableSlots.Count)];

                GameObject bonusDice = Instantiate(boardManager.diceFaces[damageDealt - 1],
                    boardManager.rollDiceButton.transform.position, Quaternion.identity);

                LeanTween.move(bonusDice, randomSlot, 0.25f);
                LeanTween.rotate(bonusDice, new Vector3(0, 0, Random.Range(-20, 20)), 0.25f);

                bonusDice.transform.SetParent(randomSlot);
                bonusDice.transform.localScale = Vector3.one * boardManager.diceScalingRatio;
            }

            // Every item effect in this class clears these two BoardManager fields once it
            // triggers.
            boardManager.lastDroppedDiceName = string.Empty;
            boardManager.lastCompletedDiceSlot = null;
        }

        // Overkill counts against hp before subtraction: hp 2 and a 5 gives 3, which meets the
        // threshold, so RollDice is called with the item's amount.
        if ((damageDealt - hp >= 3) && boardManager.isOrbOfOverkillItemUsed)
        {
            // There is no null check after FirstOrDefault, so this path expects the item to be in
            // itemsInInventory whenever its BoardManager flag is set. The same holds for each item
            // lookup below.
            GameObject orbOfOverkill = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemName == "Orb of Overkill")
                .FirstOrDefault();

            boardManager.RollDice(orbOfOverkill.GetComponent<ItemInfo>().itemAmount, false, false);

            boardManager.lastDroppedDiceName = string.Empty;
            boardManager.lastCompletedDiceSlot = null;
        }

        // The bonus is added on every call, undo calls included. UndoLastMove pre-adds twice the
        // amount so the net is right: hammer 1 with a 3 gives +4 forward; the undo sends -(3+2) =
        // -5, and this adds 1 back to give -4.
        if (boardManager.isHammerItemUsed)
        {
            GameObject hammer = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemId == 7004)
                .FirstOrDefault();

            damageDealt += hammer.GetComponent<ItemInfo>().itemAmount;

            GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            logMessage.GetComponent<TMP_Text>().text = "> You have used the " + hammer.GetComponent<ItemInfo>().itemName + ".";
        }

        if (boardManager.isShinyHammerItemUsed)
        {
            GameObject shinyHammer = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemId == 17004)
                .FirstOrDefault();

            // Shiny version adds twice its item amount, and UndoLastMove pre-adds four times the
            // amount to cancel it.
            damageDealt += (2 * shinyHammer.GetComponent<ItemInfo>().itemAmount);

            GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            logMessage.GetComponent<TMP_Text>().text = "> You have used the " + shinyHammer.GetComponent<ItemInfo>().itemName + ".";
        }

        // didUseLucentDaggerThisTurn is set at the end of ExecuteConditionMetCoroutine, so once
        // any slot completes, later total hits get the dagger bonus.
        if (boardManager.didUseLucentDaggerThisTurn)
        {
            GameObject lucentDagger = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemName == "Lucent Dagger")
                .FirstOrDefault();

            damageDealt += lucentDagger.GetComponent<ItemInfo>().itemAmount;

            boardManager.lastCompletedDiceSlot = null;
            boardManager.lastDroppedDiceName = string.Empty;
        }

        if (boardManager.canDealDoubleToTotalSlots)
        {
            // The multiplier is an exponent of 2: a multiplier of 2 turns a 3 into 12, and 0
            // leaves the value unchanged.
            damageDealt *= (int)Mathf.Pow(2, boardManager.knightDoubleDamageMultiplier);
        }

        if (parentCard.name.StartsWith("Monster") && (parentCard.GetComponent<MonsterCardInfo>().cardId == 2079))
        {
            // Applied after every bonus and doubling, with the result rounded up: 5 becomes
            // ceil(2.5) = 3.
            damageDealt = (int)Mathf.Ceil(damageDealt / 2f);
        }

        // hp is clamped to 0 for the sprite index and name, while actualHP keeps the overshoot for
        // undo.
        hp -= damageDealt;
        actualHP -= damageDealt;
        hp = hp <= 0 ? 0 : hp;

        // Once the slot is met, its completion sprite stays even if hp changes.
        if (!isConditionMet)
        {
            transform.GetComponent<Image>().sprite = boardManager.totalSprites[hp];
        }

        // The rule is encoded in the name, so a finished slot reads "Total0". The undo and click
        // code test StartsWith("Total") on it.
        transform.name = "Total" + hp;

        // The card recounts its slots after every total change, not only on completion.
        if (parentCard.name.StartsWith("HeroCard"))
        {
            parentCard.GetComponent<HeroCardInfo>().UpdateDiceSlotStatus();
        }
        else if (parentCard.name.StartsWith("CompanionCard"))
        {
            parentCard.GetComponent<CompanionCardInfo>().UpdateDiceSlotStatus();
        }

        // The reward needs the slot to be emptied to 0 by a single die (counter equals 1).
        if ((hp == 0) && boardManager.isHomingArrowItemUsed && (numOfDicePlacedOnSlot == 1))
        {
            GameObject homingArrow = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemName == "Homing Arrow")
                .FirstOrDefault();

            boardManager.silverAmount += homingArrow.GetComponent<ItemInfo>().itemAmount;
            boardManager.UpdateSilverAmountText();

            boardManager.lastDroppedDiceName = string.Empty;
            boardManager.lastCompletedDiceSlot = null;
        }
        
        // A total that reaches 0 completes the slot. An undo raises hp back above 0 and so never
        // reaches this.
        if (hp == 0)
        {
            ExecuteConditionMetProcedure(0f);
        }
    }

    /// <summary>
    /// Positive values come from a dismantle die. UndoLastMove passes negative values to raise the
    /// damage back.
    /// </summary>
    public void ReduceEnemyDamage(int dismantleDiceValue)
    {
        StartCoroutine(ReduceEnemyDamageCoroutine(dismantleDiceValue));
    }

    /// <summary>
    /// Unlike the other entry points, this applies at once with no pause. It re-enables the
    /// collider that completion turned off when damage had been brought down to 1.
    /// </summary>
    public void IncreaseEnemyDamage(int damageToAdd)
    {
        GameObject damageUpFX = Instantiate(boardManager.damageUpFXPrefab, transform);
        damageUpFX.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        damageUpFX.transform.localPosition = new Vector3(0, 0, -50f);

        if (parentCard.CompareTag("MonsterCard"))
        {
            GameAudioManager.instance.Play("EnemyDamageUp");

            parentCard.GetComponent<MonsterCardInfo>().damage += damageToAdd;
            parentCard.GetComponent<MonsterCardInfo>().actualDamage += damageToAdd;
            transform.GetComponent<Image>().sprite = boardManager.damageSprites[parentCard.GetComponent<MonsterCardInfo>().damage];
            GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (parentCard.CompareTag("BossCard"))
        {
            GameAudioManager.instance.Play("EnemyDamageUp");

            parentCard.GetComponent<BossCardInfo>().damage += damageToAdd;
            parentCard.GetComponent<BossCardInfo>().actualDamage += damageToAdd;
            transform.GetComponent<Image>().sprite = boardManager.damageSprites[parentCard.GetComponent<BossCardInfo>().damage];
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    private IEnumerator ReduceEnemyDamageCoroutine(int dismantleDiceValue)
    {
        yield return new WaitForSeconds(0.25f);

        GameAudioManager.instance.Play("EnemyDamageDown");

        if (parentCard.CompareTag("MonsterCard"))
        {
            // totalDismantleValue counts only what was really removed. At damage 5, a 3 adds 3. At
            // damage 5, a 7 adds 4, since damage cannot go below 1. A negative undo value is below
            // damage, so it is added and so subtracted.
            if (dismantleDiceValue < parentCard.GetComponent<MonsterCardInfo>().damage)
            {
                parentCard.GetComponent<MonsterCardInfo>().totalDismantleValue += dismantleDiceValue;
            }
            else
            {
                parentCard.GetComponent<MonsterCardInfo>().totalDismantleValue += (parentCard.GetComponent<MonsterCardInfo>().damage - 1);
            }

            // damage is floored at 1 and indexes damageSprites; actualDamage keeps the overshoot
            // for UndoLastMove.
            parentCard.GetComponent<MonsterCardInfo>().damage -= dismantleDiceValue;
            parentCard.GetComponent<MonsterCardInfo>().actualDamage -= dismantleDiceValue;
            parentCard.GetComponent<MonsterCardInfo>().damage = parentCard.GetComponent<MonsterCardInfo>().damage <= 1 ?
                1 : parentCard.GetComponent<MonsterCardInfo>().damage;
            transform.GetComponent<Image>().sprite = boardManager.damageSprites[parentCard.GetComponent<MonsterCardInfo>().damage];

            // Bringing damage down to 1 counts as meeting the damage slot.
            if (parentCard.GetComponent<MonsterCardInfo>().damage == 1)
            {
                ExecuteConditionMetProcedure(0f);
            }
        }
        else if (parentCard.CompareTag("BossCard"))
        {
            if (dismantleDiceValue < parentCard.GetComponent<BossCardInfo>().damage)
            {
                parentCard.GetComponent<BossCardInfo>().totalDismantleValue += dismantleDiceValue;
            }
            else
            {
                parentCard.GetComponent<BossCardInfo>().totalDismantleValue += (parentCard.GetComponent<BossCardInfo>().damage - 1);
            }

            parentCard.GetComponent<BossCardInfo>().damage -= dismantleDiceValue;
            parentCard.GetComponent<BossCardInfo>().actualDamage -= dismantleDiceValue;
            parentCard.GetComponent<BossCardInfo>().damage = parentCard.GetComponent<BossCardInfo>().damage <= 1 ?
                1 : parentCard.GetComponent<BossCardInfo>().damage;
            transform.GetComponent<Image>().sprite = boardManager.damageSprites[parentCard.GetComponent<BossCardInfo>().damage];

            if (parentCard.GetComponent<BossCardInfo>().damage == 1)
            {
                ExecuteConditionMetProcedure(0f);
            }
        }
    }

    /// <summary>
    /// Called by drops, skills, items and recursively by itself. Even with delay 0 the coroutine
    /// suspends once at its first yield, so its effects land on a later frame than the caller's
    /// next lines.
    /// </summary>
    public void ExecuteConditionMetProcedure(float delay = 0f)
    {
        StartCoroutine(ExecuteConditionMetCoroutine(delay));
    }

    private IEnumerator ExecuteConditionMetCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Removes the highlight frame children, matched by name prefix, before the completion
        // visuals are shown.
        foreach (Transform element in transform)
        {
            if (element.name.StartsWith("DiceSlotFrame"))
            {
                Destroy(element.gameObject);
            }
        }

        GameAudioManager.instance.Play("DiceSlotCompleted");

        // The disabled collider and the isConditionMet flag are what the undo paths switch back
        // on.
        isConditionMet = true;
        GetComponent<BoxCollider2D>().enabled = false;
        gameObject.GetComponent<Image>().sprite = conditionMetSprite;

        // Child 0 is the slot's label; the undo paths treat it as a TMP_Text. D6Set slots keep
        // theirs visible.
        if (parentCard.name != "D6Set")
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }

        if (siblingSlots.Count > 0)
        {
            // Because siblingSlots contains this slot as well, the container (the grandparent
            // DiceSlot) is marked met only when this completion is the last one in the group.
            if (siblingSlots.All(slot => slot.GetComponent<DiceSlot>().isConditionMet))
            {
                transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = true;
            }
        }

        if (parentCard.name.StartsWith("Monster"))
        {
            // Completing the card's damage slot writes no log line and does not run the
            // all-conditions check.
            if (gameObject.name != "DamageSlot")
            {
                GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
                logMessage.GetComponent<TMP_Text>().text = "> You have completed the " + gameObject.name + " slot of the "
                    + parentCard.GetComponent<MonsterCardInfo>().monsterName + ".";

                // The remaining unmet slots are completed through this same procedure.
                // canFoldMinotaur is cleared on this frame, while those nested coroutines resume
                // on a later frame, so they find it false and do not repeat the fold.
                if (parentCard.GetComponent<MonsterCardInfo>().cardId == 2067 && boardManager.canFoldMinotaur)
                {
                    foreach (GameObject slot in parentCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings.Where(slot => !slot.GetComponent<DiceSlot>().isConditionMet))
                    {
                        slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                    }

                    boardManager.lastCompletedDiceSlot = null;
                    boardManager.lastDroppedDiceName = string.Empty;
                    boardManager.canFoldMinotaur = false;
                }

                // Runs after the fold above, but the nested completions have not landed yet; each
                // of them calls this check again when it runs.
                parentCard.GetComponent<MonsterCardInfo>().CheckIfAllConditionsAreMet();
            }
        }
        else if (parentCard.name.StartsWith("Hero"))
        {
            parentCard.GetComponent<HeroCardInfo>().UpdateDiceSlotStatus();

            // Both checks are delayed 0.35 s by Invoke, so they run after UpdateDiceSlotStatus.
            // The HP check is skipped while the card is folded.
            if (!parentCard.GetComponent<HeroCardInfo>().isFolded)
            {
                parentCard.GetComponent<HeroCardInfo>().Invoke(nameof(HeroCardInfo.CheckIfHPConditionsAreMet), 0.35f);
            }

            parentCard.GetComponent<HeroCardInfo>().Invoke(nameof(HeroCardInfo.CheckIfAllSpecialAbilityConditionsAreMet), 0.35f);
        }
        else if (parentCard.name.StartsWith("Companion"))
        {
            parentCard.GetComponent<CompanionCardInfo>().UpdateDiceSlotStatus();

            if (!parentCard.GetComponent<CompanionCardInfo>().isFolded)
            {
                parentCard.GetComponent<CompanionCardInfo>().Invoke(nameof(CompanionCardInfo.CheckIfHPConditionsAreMet), 0.35f);
            }

            parentCard.GetComponent<CompanionCardInfo>().Invoke(nameof(CompanionCardInfo.CheckIfAllSpecialAbilityConditionsAreMet), 0.35f);
        }
        else if (parentCard.name.StartsWith("Upgrade"))
        {
            parentCard.GetComponent<UpgradeCardInfo>().Invoke(nameof(UpgradeCardInfo.CheckIfAllConditionsAreMet), 0.35f);
        }
        else if (parentCard.name.StartsWith("Boss"))
        {
            if (gameObject.name != "DamageSlot")
            {
                GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
                logMessage.GetComponent<TMP_Text>().text = "> You have completed the " + gameObject.name + " slot of the "
                    + parentCard.GetComponent<BossCardInfo>().bossName + ".";

                parentCard.GetComponent<BossCardInfo>().CheckIfAllConditionsAreMet();

                // cardId 5004 folds only while its isIllusion flag is set.
                // CheckIfAllConditionsAreMet has already run by this point.
                if ((parentCard.GetComponent<BossCardInfo>().cardId == 5004) && parentCard.GetComponent<BossCardInfo>().isIllusion)
                {
                    parentCard.GetComponent<BossCardInfo>().PlayFoldAnimation();
                }

                if (parentCard.GetComponent<BossCardInfo>().cardId == 5008)
                {
                    // Completing a slot on cardId 5008 deals 15 to the hero through the hero's HP
                    // slot, including shield and item handling.
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(15);
                }

                if (parentCard.GetComponent<BossCardInfo>().cardId == 5009)
                {
                    // Each completed slot on cardId 5009 advances bossPhase by one. Phase 2
                    // reopens diceSlots[1] and phase 3 reopens diceSlots[0], each re-parsed, with
                    // its collider enabled and +5 enemy damage; other phase values only bump the
                    // counter.
                    boardManager.bossPhase += 1;
                    boardManager.lastCompletedDiceSlot = null;
                    boardManager.lastDroppedDiceName = string.Empty;

                    if (boardManager.bossPhase == 2)
                    {
                        // Fades the boss image out over 0.25 s, swaps the sprite in the completion
                        // callback, then fades back in, so the swap is hidden.
                        LeanTween.alphaCanvas(parentCard.GetComponent<BossCardInfo>().bossImage.GetComponent<CanvasGroup>(), 0, 0.25f)
                            .setOnComplete(() =>
                            {
                                parentCard.GetComponent<BossCardInfo>().bossImage.sprite = boardManager.shapeShifterPhase2Sprite;
                                LeanTween.alphaCanvas(parentCard.GetComponent<BossCardInfo>().bossImage.GetComponent<CanvasGroup>(), 1, 0.25f);
                            });

                        parentCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(parentCard.GetComponent<BossCardInfo>().diceSlots[1]);
                        parentCard.GetComponent<BossCardInfo>().diceSlots[1].GetComponent<BoxCollider2D>().enabled = true;

                        parentCard.GetComponent<BossCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(5);
                    }
                    else if (boardManager.bossPhase == 3)
                    {
                        LeanTween.alphaCanvas(parentCard.GetComponent<BossCardInfo>().bossImage.GetComponent<CanvasGroup>(), 0, 0.25f)
                            .setOnComplete(() =>
                            {
                                parentCard.GetComponent<BossCardInfo>().bossImage.sprite = boardManager.shapeShifterPhase3Sprite;
                                LeanTween.alphaCanvas(parentCard.GetComponent<BossCardInfo>().bossImage.GetComponent<CanvasGroup>(), 1, 0.25f);
                            });

                        parentCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(parentCard.GetComponent<BossCardInfo>().diceSlots[0]);
                        parentCard.GetComponent<BossCardInfo>().diceSlots[0].GetComponent<BoxCollider2D>().enabled = true;

                        parentCard.GetComponent<BossCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(5);
                    }
                }
            }
        }
        else if (parentCard.name == "D6Set")
        {
            GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            logMessage.GetComponent<TMP_Text>().text = "> You have completed the " + gameObject.name + " slot of the D6 Set.";

            parentCard.GetComponent<D6Set>().Invoke(nameof(D6Set.CheckIfAllConditionsAreMet), 0.35f);
            // The counter rises on every D6 Set completion, and the tutorial fires only when it
            // first reaches 1 with the stored toggle set to 1.
            boardManager.numOfD6SlotCompleted += 1;

            if ((boardManager.numOfD6SlotCompleted == 1) && (Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0) == 1))
            {
                boardManager.GetComponent<TutorialManager>().ShowTutorial(9008);

                foreach (Transform element in boardManager.d6Set.transform)
                {
                    // Adds a tutorial frame to each D6 Set slot; ExecuteConditionMetCoroutine
                    // removes frames named DiceSlotFrame when a slot completes.
                    _ = Instantiate(boardManager.tutorialDiceSlotFramePrefab, element.transform);
                }
            }
        }

        // Silver Eye pays for each completed Exact slot, including ones completed by skills or by
        // Tuning Dagger.
        if (gameObject.name.StartsWith("Exact") && boardManager.isSilverEyeItemUsed)
        {
            GameObject silverEye = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemName == "Silver Eye")
                .FirstOrDefault();

            boardManager.silverAmount += silverEye.GetComponent<ItemInfo>().itemAmount;
            boardManager.UpdateSilverAmountText();

            boardManager.lastDroppedDiceName = string.Empty;
            boardManager.lastCompletedDiceSlot = null;
        }

        if (gameObject.name.StartsWith("Exact") && boardManager.isTuningDaggerItemUsed)
        {
            // Candidates share this slot's exact name (for example "Exact3"), are not met, are not
            // locked, and have a parent rotation whose quaternion y component is 0. This slot is
            // excluded since it is already met.
            List<GameObject> diceSlots = GameObject.FindGameObjectsWithTag("DiceSlot")
                .Where(slot => slot.name == gameObject.name && !slot.GetComponent<DiceSlot>().isConditionMet &&
                    slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite && (slot.transform.parent.rotation.y == 0))
                .ToList();

            if (diceSlots.Count != 0)
            {
                diceSlots[Random.Range(0, diceSlots.Count)].GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
            }

            // The nested completion started above resumes on a later frame, after this flag is
            // cleared, so Tuning Dagger completes at most one extra slot per trigger.
            boardManager.isTuningDaggerItemUsed = false;
            boardManager.lastCompletedDiceSlot = null;
            boardManager.lastDroppedDiceName = string.Empty;
        }

        // Sets the per-turn flag that UpdateTotalSlotCoroutine reads to add the Lucent Dagger
        // bonus to later total hits.
        if (boardManager.isLucentDaggerItemUsed)
        {
            boardManager.didUseLucentDaggerThisTurn = true;
        }
    }

    /// <summary>
    /// Also used by UndoLastMove with negative amounts to take back healing, and by item effects on
    /// the hero's HP slot.
    /// </summary>
    public void HealPlayer(int healAmount)
    {
        StartCoroutine(HealPlayerCoroutine(healAmount));
    }

    private IEnumerator HealPlayerCoroutine(int healAmount)
    {
        yield return new WaitForSeconds(0.25f);

        if (parentCard.name.StartsWith("Hero"))
        {
            parentCard.GetComponent<HeroCardInfo>().hp += healAmount;
            // hp is kept within 0–149 and then used directly as the index into healthSprites: 147
            // + 5 becomes 149, and 2 - 6 becomes 0.
            parentCard.GetComponent<HeroCardInfo>().hp = parentCard.GetComponent<HeroCardInfo>().hp <= 0 ?
                0 : parentCard.GetComponent<HeroCardInfo>().hp;

            parentCard.GetComponent<HeroCardInfo>().hp = parentCard.GetComponent<HeroCardInfo>().hp >= 149 ?
                149 : parentCard.GetComponent<HeroCardInfo>().hp;

            transform.GetComponent<Image>().sprite = boardManager.healthSprites[parentCard.GetComponent<HeroCardInfo>().hp];
        }
        else if (parentCard.name.StartsWith("Companion"))
        {
            parentCard.GetComponent<CompanionCardInfo>().hp += healAmount;
            parentCard.GetComponent<CompanionCardInfo>().hp = parentCard.GetComponent<CompanionCardInfo>().hp <= 0 ?
                0 : parentCard.GetComponent<CompanionCardInfo>().hp;

            parentCard.GetComponent<CompanionCardInfo>().hp = parentCard.GetComponent<CompanionCardInfo>().hp >= 149 ?
                149 : parentCard.GetComponent<CompanionCardInfo>().hp;

            transform.GetComponent<Image>().sprite = boardManager.healthSprites[parentCard.GetComponent<CompanionCardInfo>().hp];
        }

        // Negative amounts (undo) change the value without the heal effect.
        if (healAmount >= 0)
        {
            GameObject healFX = Instantiate(boardManager.healFXPrefab, transform);
            healFX.transform.localPosition = new Vector3(0, 0, -50f);
            healFX.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }
    }

    /// <summary>
    /// Always reads HeroCardInfo, so it only works on a slot whose parentCard has one.
    /// </summary>
    public void AddShield(int shieldAmount)
    {
        StartCoroutine(AddShieldCoroutine(shieldAmount));
    }

    private IEnumerator AddShieldCoroutine(int shieldAmount)
    {
        yield return new WaitForSeconds(0.25f);

        // Obsidian Plate doubles every amount, negative undo values too (undo of 3 subtracts 6).
        // Shield is floored at 0, with no upper clamp before indexing shieldSprites.
        if (boardManager.isObsidianPlateItemUsed)
        {
            parentCard.GetComponent<HeroCardInfo>().shield += (shieldAmount * 2);
            parentCard.GetComponent<HeroCardInfo>().shield = parentCard.GetComponent<HeroCardInfo>().shield <= 0 ?
                0 : parentCard.GetComponent<HeroCardInfo>().shield;
            transform.GetComponent<Image>().sprite = boardManager.shieldSprites[parentCard.GetComponent<HeroCardInfo>().shield];
        }
        else
        {
            parentCard.GetComponent<HeroCardInfo>().shield += shieldAmount;
            parentCard.GetComponent<HeroCardInfo>().shield = parentCard.GetComponent<HeroCardInfo>().shield <= 0 ?
                0 : parentCard.GetComponent<HeroCardInfo>().shield;
            transform.GetComponent<Image>().sprite = boardManager.shieldSprites[parentCard.GetComponent<HeroCardInfo>().shield];
        }

        if (shieldAmount >= 0)
        {
            GameObject shieldUpFX = Instantiate(boardManager.shieldUpFXPrefab, transform);
            shieldUpFX.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            shieldUpFX.transform.localPosition = new Vector3(0, 0, -50f);
        }
    }

    /// <summary>
    /// Applies to the hero only. SlashVFX is passed through to the hit animation.
    /// </summary>
    public void DamagePlayer(int damage,int SlashVFX=0)
    {
        StartCoroutine(DamagePlayerCoroutine(damage, SlashVFX));
    }

    private IEnumerator DamagePlayerCoroutine(int damage,int SlashVFX=0)
    {
        yield return new WaitForSeconds(0.25f);
        // The hit animation plays before the protection check, so it shows even when the attack is
        // blocked.
        parentCard.GetComponent<HeroCardInfo>().PlayDamageReceivedAnimation(SlashVFX);
        if (boardManager.isDrakeEmblemItemUsed)
        {
            GameObject drakeEmblem = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemName == "Drake Emblem")
                .FirstOrDefault();

            // Drake Emblem cannot bring damage below 1: a 3 against an emblem of 5 becomes 1.
            damage -= drakeEmblem.GetComponent<ItemInfo>().itemAmount;
            damage = damage <= 1 ? 1 : damage;
        }

        // Protection absorbs one whole attack and is used up by it (cleared in the else branch).
        if (!boardManager.isProtectedFromAttacks)
        {
            boardManager.didTakeDamageThisStage = true;

            // With no shield the full damage goes to hp, clamped at 0 for the sprite index.
            if (parentCard.GetComponent<HeroCardInfo>().shield == 0)
            {
                parentCard.GetComponent<HeroCardInfo>().hp -= damage;
                parentCard.GetComponent<HeroCardInfo>().hp = parentCard.GetComponent<HeroCardInfo>().hp <= 0 ?
                    0 : parentCard.GetComponent<HeroCardInfo>().hp;
                transform.GetComponent<Image>().sprite = boardManager.healthSprites[parentCard.GetComponent<HeroCardInfo>().hp];

            GameObject logMessageObject = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            TMP_Text logMessage = logMessageObject.GetComponent<TMP_Text>();
            logMessage.text = $"> You have taken {damage} damage.";
            }
            else
            {
                // A hit no larger than the shield is fully absorbed. With canBreakShield set, the
                // damage is raised to the whole shield so it drops to 0 (shield 6, hit 2: all 6
                // removed), and the flag is spent.
                if (damage <= parentCard.GetComponent<HeroCardInfo>().shield)
                {
                    GameObject logMessageObject = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
                    TMP_Text logMessage = logMessageObject.GetComponent<TMP_Text>();
                    
                    if (boardManager.canBreakShield)
                    {
                        damage = parentCard.GetComponent<HeroCardInfo>().shield;
                        boardManager.canBreakShield = false;
                    }
                    
                    parentCard.GetComponent<HeroCardInfo>().shield -= damage;
                    parentCard.GetComponent<HeroCardInfo>().shieldSlot.GetComponent<Image>().sprite = boardManager.shieldSprites[parentCard.GetComponent<HeroCardInfo>().shield];
                    logMessage.text = $"> Your shield has protected you from {damage} damage.";
                }
                else
                {
                    // Overflow case: shield 3 and a hit of 8 zero the shield and leave 5 for hp.
                    // The original shield value is kept for the first log line.
                    int initialShieldAmount = parentCard.GetComponent<HeroCardInfo>().shield;
                    damage -= parentCard.GetComponent<HeroCardInfo>().shield;
                    parentCard.GetComponent<HeroCardInfo>().shield = 0;
                    parentCard.GetComponent<HeroCardInfo>().shieldSlot.GetComponent<Image>().sprite = boardManager.shieldSprites[0];

                    parentCard.GetComponent<HeroCardInfo>().hp -= damage;
                    parentCard.GetComponent<HeroCardInfo>().hp = parentCard.GetComponent<HeroCardInfo>().hp <= 0 ?
                        0 : parentCard.GetComponent<HeroCardInfo>().hp;
                    transform.GetComponent<Image>().sprite = boardManager.healthSprites[parentCard.GetComponent<HeroCardInfo>().hp];

                    GameObject shieldLogMessageObject = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
                    TMP_Text shieldLogMessage = shieldLogMessageObject.GetComponent<TMP_Text>();
                    shieldLogMessage.text = $"> Your shield has protected you from {initialShieldAmount} damage.";

                    GameObject healthLogMessageObject = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
                    TMP_Text healthLogMessage = healthLogMessageObject.GetComponent<TMP_Text>();
                    healthLogMessage.text = $"> You have taken {damage} damage.";
                }
            }

            // damage here is what remains after the shield steps: the overflow in that branch, the
            // absorbed amount when the shield covered it, or the full hit with no shield. Shield 3
            // against 8 leaves 5, which triggers the roll bonus.
            if (boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemName 
                == "Shield of Revenge") && damage >= 5)
            {
                boardManager.isShieldOfRevengeItemUsed = true;

                if (boardManager.isShieldOfRevengeItemUsed)
                {
                    GameObject shieldOfRevenge = boardManager.itemsInInventory
                        .Where(item => item.GetComponent<ItemInfo>().itemName == "Shield of Revenge")
                        .FirstOrDefault();

                    boardManager.rollAmount += shieldOfRevenge.GetComponent<ItemInfo>().itemAmount;
                    // rollAmountModificationCounter grows alongside rollAmount by the same amount.
                    boardManager.rollAmountModificationCounter += shieldOfRevenge.GetComponent<ItemInfo>().itemAmount;
                    boardManager.UpdateRollButtonText();
                }
            }
        }
        else
        {
            GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            logMessage.GetComponent<TMP_Text>().text = "> You have been protected from the incoming attack.";
            boardManager.isProtectedFromAttacks = false;
        }

        // A hero brought to 0 hp has this HP slot marked met, and then the board checks whether
        // all heroes are dead.
        if (parentCard.GetComponent<HeroCardInfo>().hp == 0)
        {
            ExecuteConditionMetProcedure(0f);
        }

        boardManager.CheckIfAllHeroesAreDead();
    }

    public void DamageCompanion(int damage,int SlashVFX=0)
    {
        StartCoroutine(DamageCompanionCoroutine(damage, SlashVFX));
    }

    
    /// <summary>
    /// Companion hits skip Drake Emblem, shields and protection and go straight to hp, clamped at
    /// 0.
    /// </summary>
    private IEnumerator DamageCompanionCoroutine(int damage,int SlashVFX=0)
    {
        yield return new WaitForSeconds(0.25f);
       
        parentCard.GetComponent<CompanionCardInfo>().PlayDamageReceivedAnimation(SlashVFX);
        parentCard.GetComponent<CompanionCardInfo>().hp -= damage;
        parentCard.GetComponent<CompanionCardInfo>().hp = parentCard.GetComponent<CompanionCardInfo>().hp <= 0 ?
                    0 : parentCard.GetComponent<CompanionCardInfo>().hp;

        transform.GetComponent<Image>().sprite = boardManager.healthSprites[parentCard.GetComponent<CompanionCardInfo>().hp];

        GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
        logMessage.GetComponent<TMP_Text>().text = "> Your companion has taken " + damage + " damage.";

        if (boardManager.isHeartShapedBoxItemUsed)
        {
            GameObject heartShapedBox = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemId == 7033)
                .FirstOrDefault();

            // Heart-Shaped Box heals the hero by twice its amount each time the companion is hit;
            // the shiny version below heals three times its amount.
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot
                .GetComponent<DiceSlot>().HealPlayer(2 * heartShapedBox.GetComponent<ItemInfo>().itemAmount);
            
            GameObject logMessage2 = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            logMessage2.GetComponent<TMP_Text>().text = "> You have used the " + heartShapedBox.GetComponent<ItemInfo>().itemName + ".";

        }

        if (boardManager.isShinyHeartShapedBoxItemUsed)
        {
            GameObject shinyHeartShapedBox = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemId == 17033)
                .FirstOrDefault();

            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot
                .GetComponent<DiceSlot>().HealPlayer(3 * shinyHeartShapedBox.GetComponent<ItemInfo>().itemAmount);
            
            GameObject logMessage2 = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            logMessage2.GetComponent<TMP_Text>().text = "> You have used the " + shinyHeartShapedBox.GetComponent<ItemInfo>().itemName + ".";
        }

        // A companion at 0 hp has this HP slot marked met, just as the hero's is.
        if (parentCard.GetComponent<CompanionCardInfo>().hp == 0)
        {
            ExecuteConditionMetProcedure(0f);
        }
    }

    /// <summary>
    /// Reverses the last die on this slot. If the owning card already folded, its tweens are
    /// cancelled and it is unfolded before the slot values are restored.
    /// </summary>
    public void UndoLastDice(int diceValue)
    {
        if (parentCard.CompareTag("MonsterCard"))
        {
            if (parentCard.GetComponent<MonsterCardInfo>().isFolded)
            {
                LeanTween.cancel(parentCard);
                parentCard.GetComponent<MonsterCardInfo>().PlayUnfoldAnimation();
                parentCard.GetComponent<MonsterCardInfo>().FadeAndDestroySilverCoins();

                UndoLastMove(diceValue);

                // For cardId 2004, undoing any slot except its damage slot heals the hero by the
                // die value.
                if ((parentCard.GetComponent<MonsterCardInfo>().cardId == 2004) && !gameObject.name.StartsWith("Damage"))
                {
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(diceValue);
                }
            }
            else
            {
                UndoLastMove(diceValue);
            }
        }
        else if (parentCard.CompareTag("BossCard"))
        {
            if (parentCard.GetComponent<BossCardInfo>().isFolded)
            {
                LeanTween.cancel(parentCard);
                parentCard.GetComponent<BossCardInfo>().PlayUnfoldAnimation();
                parentCard.GetComponent<BossCardInfo>().FadeAndDestroySilverCoins();

                UndoLastMove(diceValue);
            }
            else
            {
                UndoLastMove(diceValue);
            }
        }
        else if (parentCard.CompareTag("UpgradeCard"))
        {
            // An upgrade card unfolds only when a completed upgrade is recorded on the board.
            if (parentCard.GetComponent<UpgradeCardInfo>().isFolded && boardManager.lastCompletedUpgradeCard != null)
            {
                parentCard.GetComponent<UpgradeCardInfo>().PlayUnfoldAnimation();
                UndoLastMove(diceValue);
            }
            else
            {
                UndoLastMove(diceValue);
            }
        }
        else
        {
            UndoLastMove(diceValue);
        }
    }

    /// <summary>
    /// Branches on the slot's current name, negates the forward effect through the same entry
    /// points and reopens the slot. The last block then reverses the effect of the upgrade card
    /// named in lastCompletedUpgradeCard.
    /// </summary>
    private void UndoLastMove(int diceValue)
    {
        if (gameObject.name.StartsWith("Total"))
        {
            GameObject hammer = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemId == 7004)
                .FirstOrDefault();

            GameObject shinyHammer = boardManager.itemsInInventory
                .Where(item => item.GetComponent<ItemInfo>().itemId == 17004)
                .FirstOrDefault();

            if (boardManager.isHammerItemUsed)
            {
                // Pre-adds twice the hammer amount because UpdateTotalSlotCoroutine will add the
                // amount once more to the negated value; Shiny Hammer uses four times its amount
                // against its doubled bonus.
                diceValue += (hammer.GetComponent<ItemInfo>().itemAmount * 2);
            }

            if (boardManager.isShinyHammerItemUsed)
            {
                diceValue += (shinyHammer.GetComponent<ItemInfo>().itemAmount * 4);
            }

            if (parentCard.name.StartsWith("HeroCard") || parentCard.name.StartsWith("CompanionCard"))
            {
                // Ability dice on hero/companion totals send a value that nets to zero after the
                // coroutine's bonus (hammer 1: -1 + 1 = 0), so only the die counter drops.
                if (boardManager.lastDroppedDiceName.StartsWith("AbilityDice"))
                {
                    if (boardManager.isHammerItemUsed)
                    {
                        UpdateTotalSlot(-hammer.GetComponent<ItemInfo>().itemAmount);
                    }

                    if (boardManager.isShinyHammerItemUsed)
                    {
                        UpdateTotalSlot(-shinyHammer.GetComponent<ItemInfo>().itemAmount * 2);
                    }

                    if (!boardManager.isHammerItemUsed && !boardManager.isShinyHammerItemUsed)
                    {
                        UpdateTotalSlot(0);
                    }
                }
                else
                {
                    if (hp == 0)
                    {
                        // Trace: hp 3 hit by 5 left hp 0 and actualHP -2. The undo sends -(5 - 2)
                        // = -3. actualHP is set to 0 now, and 0.25 s later the coroutine raises
                        // both hp and actualHP to 3.
                        UpdateTotalSlot(-(diceValue + actualHP));
                        actualHP = hp;
                    }
                    else
                    {
                        UpdateTotalSlot(-diceValue);
                    }
                }

                if (parentCard.name.StartsWith("HeroCard"))
                {
                    // Undoing any total on a hero or companion switches off the special-ability
                    // button and its shine effect.
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.GetComponent<Button>().interactable = false;
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<UIShiny>().Stop(true);
                }
                else if (parentCard.name.StartsWith("CompanionCard"))
                {
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.GetComponent<Button>().interactable = false;
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<UIShiny>().Stop(true);
                }
            }
            else
            {
                if (hp == 0)
                {
                    UpdateTotalSlot(-(diceValue + actualHP));
                    actualHP = hp;
                }
                else
                {
                    UpdateTotalSlot(-diceValue);
                }
            }
            
            isConditionMet = false;
            GetComponent<BoxCollider2D>().enabled = true;

            if (parentCard.name.StartsWith("HeroCard"))
            {
                parentCard.GetComponent<HeroCardInfo>().UpdateDiceSlotStatus();
            }
            else if (parentCard.name.StartsWith("CompanionCard"))
            {
                parentCard.GetComponent<CompanionCardInfo>().UpdateDiceSlotStatus();
            }
        }
        else if (gameObject.name == "PlayerHP" || gameObject.name == "CompanionHP")
        {
            // Reverses healing by healing a negative amount; the 0–149 clamp still applies.
            HealPlayer(-diceValue);
            isConditionMet = false;
            GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (gameObject.name == "ShieldSlot")
        {
            // A negative shield amount; the Obsidian Plate doubling applies to it as well.
            AddShield(-diceValue);
            isConditionMet = false;
            GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (gameObject.name == "DamageSlot")
        {
            if (parentCard.CompareTag("MonsterCard"))
            {
                if (parentCard.GetComponent<MonsterCardInfo>().damage == 1)
                {
                    // At the floor of 1, actualDamage holds the surplus: damage 5 hit by 7 gave
                    // damage 1 and actualDamage -2. The undo sends -(7 - 2 - 1) = -4, actualDamage
                    // resets to 1, and the coroutine brings both back to 5.
                    ReduceEnemyDamage(-(diceValue + parentCard.GetComponent<MonsterCardInfo>().actualDamage - 1));
                    parentCard.GetComponent<MonsterCardInfo>().actualDamage = parentCard.GetComponent<MonsterCardInfo>().damage;
                }
                else
                {
                    ReduceEnemyDamage(-diceValue);
                }
            }
            else if (parentCard.CompareTag("BossCard"))
            {
                if (parentCard.GetComponent<BossCardInfo>().damage == 1)
                {
                    ReduceEnemyDamage(-(diceValue + parentCard.GetComponent<BossCardInfo>().actualDamage - 1));
                    parentCard.GetComponent<BossCardInfo>().actualDamage = parentCard.GetComponent<BossCardInfo>().damage;
                }
                else
                {
                    ReduceEnemyDamage(-diceValue);
                }
            }

            isConditionMet = false;
            GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            if (gameObject.name.StartsWith("Exact"))
            {
                if (transform.parent.name.StartsWith("Double"))
                {
                    // This slot is still marked met here (it is cleared further down). A count of
                    // 1 therefore means it is the group's only met member, and the whole group is
                    // reset to its Double name, sprite and label.
                    if (GetComponent<DiceSlot>().siblingSlots.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet).ToList().Count == 1)
                    {
                        foreach (Transform slot in GetComponent<DiceSlot>().siblingSlots)
                        {
                            slot.GetComponent<Image>().sprite = boardManager.doubleSprite;
                            slot.GetComponent<DiceSlot>().isConditionMet = false;
                            slot.GetComponent<BoxCollider2D>().enabled = true;
                            slot.name = "Double";
                            slot.GetChild(0).gameObject.SetActive(true);
                            slot.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Double");
                        }
                    }
                    else
                    {
                        // Otherwise only this member gets its exact sprite back, and the container
                        // loses its met flag.
                        GetComponent<Image>().sprite = boardManager.exactDiceSprites[diceSlotValue - 1];
                        transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                    }
                }
                else if (transform.parent.name.StartsWith("Triple"))
                {
                    if (GetComponent<DiceSlot>().siblingSlots.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet).ToList().Count == 1)
                    {
                        foreach (Transform slot in GetComponent<DiceSlot>().siblingSlots)
                        {
                            slot.GetComponent<Image>().sprite = boardManager.tripleSprite;
                            slot.GetComponent<DiceSlot>().isConditionMet = false;
                            slot.GetComponent<BoxCollider2D>().enabled = true;
                            slot.name = "Triple";
                            slot.GetChild(0).gameObject.SetActive(true);
                            slot.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Triple");
                        }
                    }
                    else
                    {
                        GetComponent<Image>().sprite = boardManager.exactDiceSprites[diceSlotValue - 1];
                        transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                    }

                    if (parentCard.name.StartsWith("HeroCard"))
                    {
                        if (boardManager.lastDroppedDiceName.StartsWith("AbilityDice"))
                        {
                            // tempDiceSlotsWithSiblings and tempdiceSlotStates are parallel lists
                            // read by index. Each slot is re-parsed and given back its saved met
                            // state, sprite and collider.
                            List<GameObject> diceSlots = parentCard.GetComponent<HeroCardInfo>().tempDiceSlotsWithSiblings;

                            for (int i = 0; i < diceSlots.Count; i++)
                            {
                                parentCard.GetComponent<HeroCardInfo>().ParseDiceSlotInfo(diceSlots[i]);
                                diceSlots[i].GetComponent<DiceSlot>().isConditionMet = parentCard.GetComponent<HeroCardInfo>().tempdiceSlotStates[i];

                                if (diceSlots[i].GetComponent<DiceSlot>().isConditionMet)
                                {
                                    diceSlots[i].GetComponent<Image>().sprite = conditionMetSprite;
                                    diceSlots[i].GetComponent<BoxCollider2D>().enabled = false;
                                }
                                else
                                {
                                    diceSlots[i].GetComponent<BoxCollider2D>().enabled = true;
                                }
                            }
                        }
                    }
                    else if (parentCard.name.StartsWith("CompanionCard"))
                    {
                        if (boardManager.lastDroppedDiceName.StartsWith("AbilityDice"))
                        {
                            List<GameObject> diceSlots = parentCard.GetComponent<CompanionCardInfo>().tempDiceSlotsWithSiblings;

                            for (int i = 0; i < diceSlots.Count; i++)
                            {
                                parentCard.GetComponent<CompanionCardInfo>().ParseDiceSlotInfo(diceSlots[i]);
                                diceSlots[i].GetComponent<DiceSlot>().isConditionMet = parentCard.GetComponent<CompanionCardInfo>().tempdiceSlotStates[i];

                                if (diceSlots[i].GetComponent<DiceSlot>().isConditionMet)
                                {
                                    diceSlots[i].GetComponent<Image>().sprite = conditionMetSprite;
                                    diceSlots[i].GetComponent<BoxCollider2D>().enabled = false;
                                }
                                else
                                {
                                    diceSlots[i].GetComponent<BoxCollider2D>().enabled = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    GetComponent<Image>().sprite = boardManager.exactDiceSprites[diceSlotValue - 1];
                }
            }
            else if (gameObject.name == "Even")
            {
                // Even and Odd restore their sprite and show the label that completion hid.
                GetComponent<Image>().sprite = boardManager.evenOddSprites[0];
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (gameObject.name == "Odd")
            {
                GetComponent<Image>().sprite = boardManager.evenOddSprites[1];
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (gameObject.name.StartsWith("Lower"))
            {
                GetComponent<Image>().sprite = boardManager.lowerSprites[diceSlotValue - 1];
            }
            else if (gameObject.name.StartsWith("Higher"))
            {
                GetComponent<Image>().sprite = boardManager.higherSprites[diceSlotValue - 1];
            }
            else if (gameObject.name == "Any")
            {
                // Lowered here directly because this branch does not go through UpdateTotalSlot.
                numOfDicePlacedOnSlot -= 1;
                GetComponent<Image>().sprite = boardManager.anySprite;
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (gameObject.name == "Double")
            {
                // Resets every member of the pair to the plain Double name, sprite and translated
                // label, and unmarks the container.
                foreach (Transform slot in GetComponent<DiceSlot>().siblingSlots)
                {
                    slot.GetComponent<Image>().sprite = boardManager.doubleSprite;
                    slot.GetComponent<DiceSlot>().isConditionMet = false;
                    slot.GetComponent<BoxCollider2D>().enabled = true;
                    slot.name = "Double";
                    slot.GetChild(0).gameObject.SetActive(true);
                    slot.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Double");
                }

                transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
            }
            else if (gameObject.name == "Triple")
            {
                foreach (Transform slot in GetComponent<DiceSlot>().siblingSlots)
                {
                    slot.GetComponent<Image>().sprite = boardManager.tripleSprite;
                    slot.GetComponent<DiceSlot>().isConditionMet = false;
                    slot.GetComponent<BoxCollider2D>().enabled = true;
                    slot.name = "Triple";
                    slot.GetChild(0).gameObject.SetActive(true);
                    slot.GetChild(0).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Triple");
                }

                transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
            }

            // Common reopen step for all rule slots, then the hero or companion special button is
            // switched off and the card recounts its slots.
            isConditionMet = false;
            GetComponent<BoxCollider2D>().enabled = true;

            if (parentCard.name.StartsWith("HeroCard"))
            {
                parentCard.GetComponent<HeroCardInfo>().specialIcon.GetComponent<Button>().interactable = false;
                parentCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<UIShiny>().Stop(true);
                parentCard.GetComponent<HeroCardInfo>().UpdateDiceSlotStatus();
            }
            else if (parentCard.name.StartsWith("CompanionCard"))
            {
                parentCard.GetComponent<CompanionCardInfo>().specialIcon.GetComponent<Button>().interactable = false;
                parentCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<UIShiny>().Stop(true);
                parentCard.GetComponent<CompanionCardInfo>().UpdateDiceSlotStatus();
            }
        }

        if (parentCard.name.StartsWith("UpgradeCard"))
        {
            // The amount comes from the name suffix: "Health5".Substring(6) is "5", so the hero
            // takes 5 damage through the normal damage path.
            if (boardManager.lastCompletedUpgradeCard == "Health5")
            {
                GameObject.FindGameObjectWithTag("HeroCard").GetComponent<HeroCardInfo>().hpSlot
                    .GetComponent<DiceSlot>().DamagePlayer(int.Parse(boardManager.lastCompletedUpgradeCard.Substring(6)));
            }
            else if (boardManager.lastCompletedUpgradeCard == "Roll1")
            {
                BoardManager boardManager = GameObject.Find("Board").GetComponent<BoardManager>();

                // "Roll1".Substring(4) is "1", so one roll is removed.
                boardManager.rollAmount -= int.Parse(boardManager.lastCompletedUpgradeCard.Substring(4));
                boardManager.UpdateRollButtonText();
            }
            else if (boardManager.lastCompletedUpgradeCard == "InstaSkill")
            {
                HeroCardInfo heroCard = GameObject.FindGameObjectWithTag("HeroCard").GetComponent<HeroCardInfo>();
                // Restores the hero's saved slot states by index. Any Double/Triple member
                // restored as unmet also clears its container's met flag.
                List<GameObject> diceSlots = heroCard.tempDiceSlotsWithSiblings;

                for (int i = 0; i < diceSlots.Count; i++)
                {
                    heroCard.ParseDiceSlotInfo(diceSlots[i]);
                    diceSlots[i].GetComponent<DiceSlot>().isConditionMet = heroCard.tempdiceSlotStates[i];

                    if (diceSlots[i].transform.parent.name.StartsWith("Double") || diceSlots[i].transform.parent.name.StartsWith("Triple"))
                    {
                        if (!diceSlots[i].GetComponent<DiceSlot>().isConditionMet)
                        {
                            diceSlots[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                        }
                    }

                    if (diceSlots[i].GetComponent<DiceSlot>().isConditionMet)
                    {
                        diceSlots[i].GetComponent<Image>().sprite = conditionMetSprite;
                        diceSlots[i].GetComponent<BoxCollider2D>().enabled = false;
                    }
                    else
                    {
                        diceSlots[i].GetComponent<BoxCollider2D>().enabled = true;
                    }
                }

                heroCard.UpdateDiceSlotStatus();

                heroCard.GetComponent<HeroCardInfo>().specialIcon.GetComponent<Button>().interactable = false;
                heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<UIShiny>().Stop(true);
            }
            else if (boardManager.lastCompletedUpgradeCard == "ExtraHolder")
            {
                List<Transform> diceHolders = new List<Transform>();
                foreach (Transform holder in boardManager.diceHolder.transform)
                {
                    diceHolders.Add(holder);
                }

                // Only active holders count; the last one in child order is switched off, and
                // nothing happens if none are active.
                List<Transform> availableDiceHolders = diceHolders
                    .Where(slot => slot.gameObject.activeInHierarchy)
                    .ToList();

                if (availableDiceHolders.Count != 0)
                {
                    availableDiceHolders[availableDiceHolders.Count - 1].gameObject.SetActive(false);
                }
            }
            else if (boardManager.lastCompletedUpgradeCard == "HealthChance")
            {
                if (boardManager.numericalDiceProbabilityList.Contains(1))
                {
                    // Only the first matching entry is zeroed: a list of [1, 2, 1] becomes [0, 2,
                    // 1]. Where(...).First() returns the value itself, so IndexOf finds its first
                    // position.
                    int matchingValue = boardManager.numericalDiceProbabilityList.Where(value => value == 1).First();
                    int indexOfElement = boardManager.numericalDiceProbabilityList.IndexOf(matchingValue);
                    boardManager.numericalDiceProbabilityList[indexOfElement] = 0;
                }
            }
            else if (boardManager.lastCompletedUpgradeCard == "SkillChance")
            {
                if (boardManager.numericalDiceProbabilityList.Contains(2))
                {
                    int matchingValue = boardManager.numericalDiceProbabilityList.Where(value => value == 2).First();
                    int indexOfElement = boardManager.numericalDiceProbabilityList.IndexOf(matchingValue);
                    boardManager.numericalDiceProbabilityList[indexOfElement] = 0;
                }
            }
            else if (boardManager.lastCompletedUpgradeCard == "DismantleChance")
            {
                if (boardManager.numericalDiceProbabilityList.Contains(3))
                {
                    int matchingValue = boardManager.numericalDiceProbabilityList.Where(value => value == 3).First();
                    int indexOfElement = boardManager.numericalDiceProbabilityList.IndexOf(matchingValue);
                    boardManager.numericalDiceProbabilityList[indexOfElement] = 0;
                }
            }
            else if (boardManager.lastCompletedUpgradeCard == "ShieldChance")
            {
                if (boardManager.numericalDiceProbabilityList.Contains(4))
                {
                    int matchingValue = boardManager.numericalDiceProbabilityList.Where(value => value == 4).First();
                    int indexOfElement = boardManager.numericalDiceProbabilityList.IndexOf(matchingValue);
                    boardManager.numericalDiceProbabilityList[indexOfElement] = 0;
                }
            }
            else if (boardManager.lastCompletedUpgradeCard == "Block5")
            {
                HeroCardInfo heroCard = GameObject.FindGameObjectWithTag("HeroCard").GetComponent<HeroCardInfo>();
                // Block5 is undone by clearing the one-attack protection flag.
                boardManager.isProtectedFromAttacks = false;
            }
            else if (boardManager.lastCompletedUpgradeCard == "DoubleRoll")
            {
                // DoubleRoll is undone by clearing canDoubleRoll.
                boardManager.canDoubleRoll = false;
            }
        }
    }

    /// <summary>
    /// Runs the hero's slot-targeting skill (at most one of the hero branches) and then,
    /// separately, the companion's. Nothing happens for the hero when the hero slot is empty.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (boardManager.heroCardSlot.childCount != 0)
        {
            // Queen targets any unmet, unlocked slot except the HP, damage and shield slots.
            if ((boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Queen") &&
                (!gameObject.name.Equals("PlayerHP") && !gameObject.name.Equals("CompanionHP") &&
                !gameObject.name.Equals("DamageSlot") && !gameObject.name.Equals("ShieldSlot")) && !isConditionMet &&
                (gameObject.GetComponent<Image>().sprite != boardManager.lockedSlotSprite))
            {
                Transform heroCard = boardManager.heroCardSlot.GetChild(0);

                // Highlight frames are removed on any qualifying click, even when the skill is not
                // armed.
                List<GameObject> diceSlotFrames = GameObject.FindGameObjectsWithTag("DiceSlotFrame")
                    .ToList();

                foreach (GameObject diceSlotFrame in diceSlotFrames)
                {
                    Destroy(diceSlotFrame);
                }

                if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete)
                {
                    GameObject skillProjectile = boardManager.skillVFXList
                        .Where(projectile => projectile.name == "Queen_projectile")
                        .FirstOrDefault();

                    GameObject instantiatedProjectile = Instantiate(skillProjectile, heroCard);

                    // The projectile moves to this slot over 0.75 s, and the slot is completed in
                    // the callback when it lands.
                    LeanTween.move(instantiatedProjectile, transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            GameObject explosionPrefab = Instantiate(boardManager.explosionPrefab, transform);

                            ExecuteConditionMetProcedure(0);

                            Destroy(instantiatedProjectile);
                        });

                    // The skill flag is cleared on the click rather than on landing, so a second
                    // click during the flight finds it disarmed.
                    heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;

                    // If hero.Name is "Savant", ResetSavant runs after any skill use; every hero
                    // branch repeats this step.
                    if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                    }
                }
            }
            else if ((boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Joker") && gameObject.name.StartsWith("Exact") &&
                (!gameObject.name.Equals("PlayerHP") && !gameObject.name.Equals("CompanionHP") &&
                !gameObject.name.Equals("DamageSlot") && !gameObject.name.Equals("ShieldSlot")) && !isConditionMet &&
                (gameObject.GetComponent<Image>().sprite != boardManager.lockedSlotSprite))
            {
                Transform heroCard = boardManager.heroCardSlot.GetChild(0);

                List<GameObject> diceSlotFrames = GameObject.FindGameObjectsWithTag("DiceSlotFrame")
                    .ToList();

                foreach (GameObject diceSlotFrame in diceSlotFrames)
                {
                    Destroy(diceSlotFrame);
                }

                if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete)
                {
                    GameObject skillProjectile = boardManager.skillVFXList
                        .Where(projectile => projectile.name == "Joker_projectile")
                        .FirstOrDefault();

                    GameObject instantiatedProjectile = Instantiate(skillProjectile, heroCard);

                    LeanTween.move(instantiatedProjectile, transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            GameObject explosionPrefab = Instantiate(boardManager.explosionPrefab, transform);
                            
                            List<int> probabilityList = new List<int>();
                            probabilityList.Add(1);
                            probabilityList.Add(2);
                            probabilityList.Add(3);
                            probabilityList.Add(4);
                            probabilityList.Add(5);
                            probabilityList.Add(6);

                            // The new value is drawn uniformly from 1–6 minus the current one: an
                            // Exact3 becomes one of 1, 2, 4, 5 or 6.
                            List<int> tempProbabilityList = probabilityList.Where(probability => probability != gameObject.GetComponent<DiceSlot>().diceSlotValue).ToList();
                            int newDiceValue = tempProbabilityList[Random.Range(0, tempProbabilityList.Count)];

                            gameObject.name = "Exact" + newDiceValue;
                            gameObject.GetComponent<DiceSlot>().diceSlotValue = newDiceValue;

                            if (gameObject.GetComponent<DiceSlot>().parentCard.name.StartsWith("Monster"))
                            {
                                gameObject.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(gameObject);
                            }
                            else if (gameObject.GetComponent<DiceSlot>().parentCard.name.StartsWith("Boss"))
                            {
                                gameObject.GetComponent<DiceSlot>().parentCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(gameObject);
                            }
                            else if (gameObject.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion"))
                            {
                                gameObject.GetComponent<DiceSlot>().parentCard.GetComponent<CompanionCardInfo>().ParseDiceSlotInfo(gameObject);
                            }
                            else if (gameObject.transform.parent.name == "D6Set")
                            {
                                // D6 Set slots are matched by parent name, not by parentCard, and
                                // only their sprite is updated from the new value.
                                gameObject.GetComponent<Image>().sprite = boardManager.exactDiceSprites[newDiceValue - 1];
                            }

                            Destroy(instantiatedProjectile);
                        });

                    heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;

                    if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                    }
                }
            }
            else if ((boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Gladiator"))
            {
                // Gladiator clears highlight frames on a click on any slot, but fires only on an
                // unmet, unlocked Total slot.
                Transform heroCard = boardManager.heroCardSlot.GetChild(0);

                List<GameObject> diceSlotFrames = GameObject.FindGameObjectsWithTag("DiceSlotFrame")
                    .ToList();

                foreach (GameObject diceSlotFrame in diceSlotFrames)
                {
                    Destroy(diceSlotFrame);
                }

                if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete &&
                    gameObject.name.StartsWith("Total") && !isConditionMet && (gameObject.GetComponent<Image>().sprite != boardManager.lockedSlotSprite))
                {
                    GameObject skillProjectile = boardManager.skillVFXList
                        .Where(projectile => projectile.name == "Gladiator_projectile")
                        .FirstOrDefault();

                    GameObject instantiatedProjectile = Instantiate(skillProjectile, heroCard);

                    LeanTween.move(instantiatedProjectile, transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            GameObject explosionPrefab = Instantiate(boardManager.explosionPrefab, transform);

                            ExecuteConditionMetProcedure(0);

                            Destroy(instantiatedProjectile);
                    });

                    heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;

                    if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                    }
                }
            }
            else if ((boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Rogue") &&
                (!gameObject.name.Equals("PlayerHP") && !gameObject.name.Equals("CompanionHP") &&
                !gameObject.name.Equals("DamageSlot") && !gameObject.name.Equals("ShieldSlot")) && (transform.parent.name != "D6Set") &&
                !isConditionMet && (gameObject.GetComponent<Image>().sprite != boardManager.lockedSlotSprite))
            {
                // Rogue excludes the HP, damage and shield slots and D6 Set slots.
                Transform heroCard = boardManager.heroCardSlot.GetChild(0);

                List<GameObject> diceSlotFrames = GameObject.FindGameObjectsWithTag("DiceSlotFrame")
                    .ToList();

                foreach (GameObject diceSlotFrame in diceSlotFrames)
                {
                    Destroy(diceSlotFrame);
                }

                if (heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete)
                {
                    GameObject skillProjectile = boardManager.skillVFXList
                        .Where(projectile => projectile.name == "Rogue_projectile")
                        .FirstOrDefault();

                    GameObject instantiatedProjectile = Instantiate(skillProjectile, heroCard);

                    LeanTween.move(instantiatedProjectile, transform, 0.75f)
                        .setEaseInBack()
                        .setOnComplete(() =>
                        {
                            GameObject explosionPrefab = Instantiate(boardManager.explosionPrefab, transform);

                            // Renaming to "Total3" turns the slot into a Total requirement of 3.
                            // The owning card then re-parses it from the name.
                            gameObject.name = "Total3";

                            if (parentCard.name.StartsWith("Hero"))
                            {
                                parentCard.GetComponent<HeroCardInfo>().ParseDiceSlotInfo(gameObject);
                            }
                            else if (parentCard.name.StartsWith("Monster"))
                            {
                                parentCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(gameObject);
                            }
                            else if (parentCard.name.StartsWith("Upgrade"))
                            {
                                parentCard.GetComponent<UpgradeCardInfo>().ParseDiceSlotInfo(gameObject);
                            }
                            else if (parentCard.name.StartsWith("Boss"))
                            {
                                parentCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(gameObject);
                            }
                            else if (parentCard.name.StartsWith("Companion"))
                            {
                                parentCard.GetComponent<CompanionCardInfo>().ParseDiceSlotInfo(gameObject);
                            }

                            Destroy(instantiatedProjectile);
                        });

                    heroCard.GetComponent<HeroCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;

                    if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<SpecialAbility>().ResetSavant();
                    }
                }
            }
        }
        
        if ((boardManager.companionCardSlot.childCount != 0))
        {
            // Princess targets unmet, unlocked Exact slots on any card other than a Companion
            // card, and completes the chosen slot when the projectile lands.
            if ((boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().companionName == "Princess") &&
                (gameObject.name.StartsWith("Exact") && !gameObject.GetComponent<DiceSlot>().isConditionMet && 
                !gameObject.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") && (gameObject.GetComponent<Image>().sprite != 
                boardManager.lockedSlotSprite)))
            {
                if (!gameObject.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") || !boardManager.isSunstoneItemUsed)
                {
                    Transform companionCard = boardManager.companionCardSlot.GetChild(0);

                    List<GameObject> diceSlotFrames = GameObject.FindGameObjectsWithTag("DiceSlotFrame")
                        .ToList();

                    foreach (GameObject diceSlotFrame in diceSlotFrames)
                    {
                        Destroy(diceSlotFrame);
                    }

                    if (companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete)
                    {
                        GameObject skillProjectile = boardManager.skillVFXList
                            .Where(projectile => projectile.name == "Princess_projectile")
                            .FirstOrDefault();

                        GameObject instantiatedProjectile = Instantiate(skillProjectile, companionCard);

                        LeanTween.move(instantiatedProjectile, transform, 0.75f)
                            .setEaseInBack()
                            .setOnComplete(() =>
                            {
                                GameObject explosionPrefab = Instantiate(boardManager.explosionPrefab, transform);

                                ExecuteConditionMetProcedure(0);

                                Destroy(instantiatedProjectile);
                            });

                        // As with the hero skills, the flag is cleared at click time so only one
                        // slot can be chosen per arming.
                        companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.GetComponent<SpecialAbility>().canChooseSlotToComplete = false;
                    }
                }
            }
        }
    }
}
