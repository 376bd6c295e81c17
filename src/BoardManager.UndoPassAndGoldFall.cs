using System;
using System.Linq;
using TMPro;
using UnityEngine;

public partial class BoardManager : MonoBehaviour
{
    #region APPROVED
    // Undo on click
    public void UndoOnClick()
    {
        // Only run if there's a dice to remove
        if (lastDroppedDiceName != string.Empty && lastCompletedDiceSlot != null)
        {
            // Each branch reads one face digit right after its prefix. "Dice" is 4 characters, so
            // "Dice3..." gives face 3. HealerDice and ShieldDice are 10, AbilityDice is 11 and
            // DismantleDice is 13. Only a single digit is read, so faces run 1 to 9 and pick array
            // entry face - 1.
            if (lastDroppedDiceName.StartsWith("Dice"))
            {
                int diceFaceCode;
                // For example, "Dice3" gives Substring(4, 1) = "3", which loads diceFaces[2].
                diceFaceCode = int.Parse(lastDroppedDiceName.Substring(4, 1));

                // Instantiate the prefab at the target position as a child of the target slot
                GameObject instantiatedDice = Instantiate(diceFaces[diceFaceCode - 1], lastCompletedDiceSlot.transform);
                // The die is spawned under the slot so it starts at the slot's position. It is
                // then moved under the board, keeping its world position, so it no longer sits
                // inside the slot while it flies back.
                instantiatedDice.transform.SetParent(transform);

                // Setscale to scaled level
                instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;
                // This clears any rotation inherited from the slot it was spawned under.
                instantiatedDice.transform.rotation = Quaternion.Euler(Vector3.zero);

                // Find the next empty dice slot
                Transform targetDiceSlot = diceSlots.Where(slot => slot.childCount == 0).FirstOrDefault();

                // Perform the move animation to the next slot
                float distanceBetween;
                // The tween duration is distance divided by speed, measured from the board's own
                // position. For example, 6 units at speed 12 gives 0.5 seconds.
                distanceBetween = Vector3.Distance(transform.position, targetDiceSlot.transform.position) / diceMovementSpeed;
                LeanTween.move(instantiatedDice, targetDiceSlot, distanceBetween).setOnComplete(() =>
                {
                    // Reset to the new slot parent after animation completes
                    instantiatedDice.transform.SetParent(targetDiceSlot);
                    // The die is only marked as off a slot once it has landed and been parented to
                    // the tray slot.
                    instantiatedDice.GetComponent<Dice>().isOnDiceSlot = false;
                });

                // The slot is told which face was removed so it can reverse what that placement
                // did.
                lastCompletedDiceSlot.GetComponent<DiceSlot>().UndoLastDice(diceFaceCode);
            }
            else if (lastDroppedDiceName.StartsWith("HealerDice"))
            {
                int diceFaceCode;
                // "HealerDice" is 10 characters, so the face digit sits at index 10.
                diceFaceCode = int.Parse(lastDroppedDiceName.Substring(10, 1));

                // Instantiate the prefab at the target position as a child of the target slot
                GameObject instantiatedDice = Instantiate(healerDice[diceFaceCode - 1], lastCompletedDiceSlot.transform);
                instantiatedDice.transform.SetParent(transform);

                // Setscale to scaled level
                instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;
                instantiatedDice.transform.rotation = Quaternion.Euler(Vector3.zero);

                // Find the next empty dice slot
                Transform targetDiceSlot = diceSlots.Where(slot => slot.childCount == 0).FirstOrDefault();

                // Perform the move animation to the next slot
                float distanceBetween;
                distanceBetween = Vector3.Distance(transform.position, targetDiceSlot.transform.position) / diceMovementSpeed;
                LeanTween.move(instantiatedDice, targetDiceSlot, distanceBetween).setOnComplete(() =>
                {
                    // Reset to the new slot parent after animation completes
                    instantiatedDice.transform.SetParent(targetDiceSlot);
                    instantiatedDice.GetComponent<Dice>().isOnDiceSlot = false;
                });

                lastCompletedDiceSlot.GetComponent<DiceSlot>().UndoLastDice(diceFaceCode);
            }
            else if (lastDroppedDiceName.StartsWith("AbilityDice"))
            {
                int diceFaceCode;
                // "AbilityDice" is 11 characters, so the face digit sits at index 11.
                diceFaceCode = int.Parse(lastDroppedDiceName.Substring(11, 1));

                // Instantiate the prefab at the target position as a child of the target slot
                GameObject instantiatedDice = Instantiate(abilityDice[diceFaceCode - 1], lastCompletedDiceSlot.transform);
                instantiatedDice.transform.SetParent(transform);

                // Setscale to scaled level
                instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;
                instantiatedDice.transform.rotation = Quaternion.Euler(Vector3.zero);

                // Find the next empty dice slot
                Transform targetDiceSlot = diceSlots.Where(slot => slot.childCount == 0).FirstOrDefault();

                // Perform the move animation to the next slot
                float distanceBetween;
                distanceBetween = Vector3.Distance(transform.position, targetDiceSlot.transform.position) / diceMovementSpeed;
                LeanTween.move(instantiatedDice, targetDiceSlot, distanceBetween).setOnComplete(() =>
                {
                    // Reset to the new slot parent after animation completes
                    instantiatedDice.transform.SetParent(targetDiceSlot);
                    instantiatedDice.GetComponent<Dice>().isOnDiceSlot = false;
                });

                lastCompletedDiceSlot.GetComponent<DiceSlot>().UndoLastDice(diceFaceCode);
            }
            else if (lastDroppedDiceName.StartsWith("DismantleDice"))
            {
                int diceFaceCode;
                // "DismantleDice" is 13 characters, so the face digit sits at index 13.
                diceFaceCode = int.Parse(lastDroppedDiceName.Substring(13, 1));

                // Instantiate the prefab at the target position as a child of the target slot
                GameObject instantiatedDice = Instantiate(dismantleDice[diceFaceCode - 1], lastCompletedDiceSlot.transform);
                instantiatedDice.transform.SetParent(transform);

                // Setscale to scaled level
                instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;
                instantiatedDice.transform.rotation = Quaternion.Euler(Vector3.zero);

                // Find the next empty dice slot
                Transform targetDiceSlot = diceSlots.Where(slot => slot.childCount == 0).FirstOrDefault();

                // Perform the move animation to the next slot
                float distanceBetween;
                distanceBetween = Vector3.Distance(transform.position, targetDiceSlot.transform.position) / diceMovementSpeed;
                LeanTween.move(instantiatedDice, targetDiceSlot, distanceBetween).setOnComplete(() =>
                {
                    // Reset to the new slot parent after animation completes
                    instantiatedDice.transform.SetParent(targetDiceSlot);
                    instantiatedDice.GetComponent<Dice>().isOnDiceSlot = false;
                });

                lastCompletedDiceSlot.GetComponent<DiceSlot>().UndoLastDice(diceFaceCode);
            }
            else if (lastDroppedDiceName.StartsWith("ShieldDice"))
            {
                int diceFaceCode;
                // "ShieldDice" is 10 characters, so the face digit sits at index 10.
                diceFaceCode = int.Parse(lastDroppedDiceName.Substring(10, 1));

                // Instantiate the prefab at the target position as a child of the target slot
                GameObject instantiatedDice = Instantiate(shieldDice[diceFaceCode - 1], lastCompletedDiceSlot.transform);
                instantiatedDice.transform.SetParent(transform);

                // Setscale to scaled level
                instantiatedDice.transform.localScale = Vector3.one * diceScalingRatio;
                instantiatedDice.transform.rotation = Quaternion.Euler(Vector3.zero);

                // Find the next empty dice slot
                Transform targetDiceSlot = diceSlots.Where(slot => slot.childCount == 0).FirstOrDefault();

                // Perform the move animation to the next slot
                float distanceBetween;
                distanceBetween = Vector3.Distance(transform.position, targetDiceSlot.transform.position) / diceMovementSpeed;
                LeanTween.move(instantiatedDice, targetDiceSlot, distanceBetween).setOnComplete(() =>
                {
                    // Reset to the new slot parent after animation completes
                    instantiatedDice.transform.SetParent(targetDiceSlot);
                    instantiatedDice.GetComponent<Dice>().isOnDiceSlot = false;
                });

                lastCompletedDiceSlot.GetComponent<DiceSlot>().UndoLastDice(diceFaceCode);
            }

            // Clearing these makes the guard above fail, so a second click does nothing until
            // another die is dropped.
            lastDroppedDiceName = string.Empty;
            lastCompletedDiceSlot = null;
            lastCompletedUpgradeCard = null;

            // The undo is logged even when the name matched none of the prefixes above.
            GameObject logMessage = Instantiate(logMessagePrefab, dungeonLogContent);
            logMessage.GetComponent<TMP_Text>().text = "> You have undone your last move.";
        }
    }

    public void PassOnClick()
    {
        // Coin spawning stops before unspent coins are gathered, so no new coin appears after the
        // list is built.
        CancelInvoke("GoldFall");
        goldFallCounter = 0;

        // Reroll state is reset for the next stage.
        didReroll = false;
        rerollCount = 0;

        // Only coins not yet used are sent back to the bag.
        unspentCoins = GameObject.FindGameObjectsWithTag("Coin").Where(coin => coin.GetComponent<Coin>().isCoinUsed == false).ToList();

        if (unspentCoins.Count > 0)
        {
            foreach (var coin in unspentCoins)
            {
                // Physics is switched off so gravity and collisions don't fight the move to the
                // bag.
                coin.GetComponent<Rigidbody2D>().isKinematic = true;
                coin.GetComponent<Rigidbody2D>().simulated = false;
                coin.GetComponent<CircleCollider2D>().enabled = false;
                coin.GetComponent<Coin>().MoveCoinToBag();
            }
        }

        foreach (var slot in runInfoParser.selectionSlots)
        {
            if (slot.childCount != 0)
            {
                // The card fades over 0.25 seconds before it is destroyed. The child is looked up
                // again when the fade completes.
                LeanTween.alphaCanvas(slot.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
                {
                    Destroy(slot.GetChild(0).gameObject);
                });
            }
        }

        // Also clear other unused slot containers
        // rerollManager handled in this section
        if (rerollItemsParent != null)
        {
            // The whole reroll container is destroyed after it fades out.
            LeanTween.alphaCanvas(rerollItemsParent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                Destroy(rerollItemsParent);
            });
        }

        // Remove companion card here, unless it is wishbone
        if (companionCardSlot.childCount != 0 && companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().isFolded == true && !isWishboneItemUsed)
        {
            // Only a folded companion card is removed, and only when the wishbone item was not
            // used.
            LeanTween.alphaCanvas(companionCardSlot.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                Destroy(companionCardSlot.GetChild(0).gameObject);
            });
        }

        // The stage-end work runs before the stage counter advances, and both happen before the
        // game moves to dealing cards.
        ExecuteStageEndProcedure();
        IncreaseCurrentStage();

        GameManager.Instance.UpdateGameState(GameState.DealingCards);
    }

    public void StartGoldFall()
    {
        // With no gold, the repeating call is never started.
        if (goldAmount != 0)
        {
            // The first coin drops at once, then one more every 0.15 seconds.
            InvokeRepeating("GoldFall", 0f, 0.15f);
        }
    }

    void GoldFall()
    {
        // The sound also plays on the final tick that stops the loop.
        GameAudioManager.instance.Play("CoinDrop");
        // Coins stop once goldAmount have dropped or a reroll has happened. For example, with 5
        // gold, coins fall from 0 to 0.6 seconds and the loop stops at 0.75 seconds.
        if (goldFallCounter < goldAmount && !didReroll)
        {
            goldFallCounter++;

            GameObject coin = Instantiate(coinPrefab, bagOfGold);

            // LeanTween CanvasGroup alpha
            coin.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(coin.GetComponent<CanvasGroup>(), 1, 0.25f);

            // The integer overload of Random.Range excludes its upper bound, so the sideways push
            // is 5 to 9.
            coin.GetComponent<Rigidbody2D>().AddForce(new Vector2 (UnityEngine.Random.Range(5, 10), 0), ForceMode2D.Impulse);
        }
        else
        {
            CancelInvoke("GoldFall");
            // The counter is reset so the next fall starts from zero.
            goldFallCounter = 0;
        }
    }

    // Additional money bag gold falls animation
    public void TriggerAdditionalGoldFall(int i)
    {
        // Extra coins fall only when tracked stage index 1 is an Item stage.
        if (GetComponent<RunInfoParser>().stageTracker.trackedStages[1] is StageType.Item)
        {
            for (int j = 0; j < i ; j++)
            {
                // Every call is scheduled with zero delay, so all i coins drop together rather
                // than one after another.
                Invoke ("SingleGoldFall", 0);
            }
        }
    }

    public void SingleGoldFall()
    {
        GameAudioManager.instance.Play("CoinDrop");
        GameObject coin = Instantiate(coinPrefab, bagOfGold);
        // Each coin starts transparent and fades in over 0.25 seconds.
        coin.GetComponent<CanvasGroup>().alpha = 0;
        LeanTween.alphaCanvas(coin.GetComponent<CanvasGroup>(), 1, 0.25f);
        coin.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(5, 10), 0), ForceMode2D.Impulse);
    }
    #endregion
}
