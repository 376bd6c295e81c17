/*
 * Drives a set of dice slots that pays a bonus coin into the board's gold once every slot's
 * condition is met. Game state changes show the set fully on the player's turn while it is
 * unfinished and dim it to 0.75 alpha otherwise. CheckIfAllConditionsAreMet marks the set done,
 * logs it, flies and fades the coin and then adds gold; EnableD6Set spawns a fresh coin and resets
 * the slots for another round. BoardManager supplies the gold, sprites, log and hero slots.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class D6Set : MonoBehaviour
{
    /// <summary>
    /// Filled from this object's direct children in Start, appended after any entries set in the
    /// Inspector; each child needs a DiceSlot, Image, BoxCollider2D and CanvasGroup.
    /// </summary>
    public List<Transform> setSlots = new List<Transform>();

    public BoardManager boardManager;

    public bool isCompleted;

    public GameObject bonusCoin;
    public GameObject bonusCoinPrefab;
    public Transform goldTarget;

    private void Awake()
    {
        // The event is static, so OnDestroy removes this handler again; without that, the event
        // would keep calling into a destroyed object.
        GameManager.OnGameStateChanged += GameManagerOnGameStateChanged;
    }

    private void Start()
    {
        foreach (Transform slot in transform)
        {
            setSlots.Add(slot);
        }
    }

    private void OnDestroy()
    {
        GameManager.OnGameStateChanged -= GameManagerOnGameStateChanged;
    }

    private void GameManagerOnGameStateChanged(GameState state)
    {
        UpdateD6SetStatus(state);
    }

    private void UpdateD6SetStatus(GameState state)
    {
        if (state == GameState.PlayerTurn && !isCompleted)
        {
            LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 1f, 0.25f);
            foreach (Transform setSlot in setSlots)
            {
                LeanTween.alphaCanvas(setSlot.GetComponent<CanvasGroup>(), 1f, 0.25f);
            }
        }

        else
        {
            LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0.75f, 0.25f);
            foreach (Transform setSlot in setSlots)
            {
                LeanTween.alphaCanvas(setSlot.GetComponent<CanvasGroup>(), 0.75f, 0.25f);
            }
        }
    }

    public void CheckIfAllConditionsAreMet()
    {
        // All is true on an empty slot list, so a set with no slots completes at once; the
        // isCompleted test keeps the coin from being paid twice.
        if (setSlots.All(slot => slot.GetComponent<DiceSlot>().isConditionMet) && !isCompleted)
        {
            Debug.Log("D6 SET IS COMPLETE");
            isCompleted = true;
            boardManager.lastDroppedDiceName = string.Empty;
            boardManager.lastCompletedDiceSlot = null;

            GameObject logMessage = Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent);
            TMP_Text logMessageText = logMessage.GetComponent<TMP_Text>();
            logMessageText.text = "> You have completed the D6 Set & gained 1 gold.";

            // Gold is added only after the coin reaches goldTarget (0.75 s) and then fades out
            // (0.5 s), about 1.25 s after completion.
            LeanTween.move(bonusCoin, goldTarget, 0.75f).setEaseInBack().setOnComplete(() =>
            {
                LeanTween.alphaCanvas(bonusCoin.GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(() =>
                {
                    boardManager.goldAmount += boardManager.d6SetBonusCoinAmount;
                    boardManager.UpdateGoldAmountText();
                    Destroy(bonusCoin);

                    LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0.75f, 0.25f);

                    foreach (Transform setSlot in setSlots)
                    {
                        LeanTween.alphaCanvas(setSlot.GetComponent<CanvasGroup>(), 0.75f, 0.25f);
                    }
                    
                });
            });
            if (boardManager.isRodOfWantItemUsed)
            {
                // Takes the hero's slots whose condition is unmet and whose sprite is not
                // lockedSlotSprite, and runs each one's condition-met procedure with 0.
                List<GameObject> lockedSlots = boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Where(slot => !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite).ToList();
                foreach (GameObject itemDiceSlot in lockedSlots)
                {
                    itemDiceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0);
                }
            }
        }
        else
        {
            Debug.Log("D6 SET IS NOT COMPLETE");
        }
    }

    public void EnableD6Set()
    {
        isCompleted = false;
        GameObject coin = Instantiate(bonusCoinPrefab, GameObject.Find("Board").transform);
        coin.GetComponent<CanvasGroup>().alpha = 0;
        coin.transform.SetSiblingIndex(19);
        // Aspect is width over height: 16:9 gives about 1.78 and moves the coin 70 units right,
        // while 4:3 gives 1.33 and leaves it in place.
        if (Camera.main.aspect >= 1.7f)
        {
            coin.transform.localPosition = new Vector3(coin.transform.localPosition.x + 70f, coin.transform.localPosition.y, coin.transform.localPosition.z);
        }
        LeanTween.alphaCanvas(coin.GetComponent<CanvasGroup>(), 1f, 0.25f);
        bonusCoin = coin;

        for (int i = 0; i < setSlots.Count; i++)
        {
            setSlots[i].GetComponent<DiceSlot>().isConditionMet = false;
            setSlots[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
            setSlots[i].name = "Exact" + (i + 1);
            // For i = 0 the name is Exact1, Substring(5) yields 1 and the index is 0, so slot i
            // always gets exactDiceSprites[i].
            setSlots[i].GetComponent<Image>().sprite = boardManager.exactDiceSprites[int.Parse(setSlots[i].name.Substring(5)) - 1];
        }
    }
}
