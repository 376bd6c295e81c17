/*
 * Lights up the dice holder during the player's turn and dims it otherwise, turning dragging on or
 * off for each held die to match. It lists its child slots at Start and reacts to the
 * GameManager's state-change event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DiceHolder : MonoBehaviour
{
    public List<GameObject> holderSlots = new List<GameObject>();

    private void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the static event from calling
        // a destroyed holder.
        GameManager.OnGameStateChanged += GameManagerOnGameStateChanged;
    }

    private void OnDestroy()
    {
        GameManager.OnGameStateChanged -= GameManagerOnGameStateChanged;
    }

    private void GameManagerOnGameStateChanged(GameState state)
    {
        UpdateDiceHolderStatus(state);
    }

    private void Start()
    {
        // Only direct children present at Start are listed as slots; slots added later are not
        // tracked.
        foreach (Transform slot in transform)
        {
            holderSlots.Add(slot.gameObject);
        }
    }

    private void UpdateDiceHolderStatus(GameState state)
    {
        if (state == GameState.PlayerTurn)
        {
            LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 1f, 0.25f);

            // Dragging is re-enabled only after the fade-in completes, so held dice cannot be
            // grabbed while still dimmed.
            foreach (var slot in holderSlots.Where(slot => slot.transform.childCount != 0 && slot.transform.GetChild(0).GetComponent<Draggable>() != null))
            {
                LeanTween.alphaCanvas(slot.transform.GetChild(0).GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() => {
                    slot.transform.GetChild(0).GetComponent<Draggable>().enabled = true;
                });
            }
        }
        else
        {
            // Only slots whose first child is a die (not a tutorial frame) are faded. Each tween
            // reads GetChild(0) again on completion, so a die moved out during the 0.25 s fade
            // would throw.
            LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0.75f, 0.25f);

            foreach (var slot in holderSlots.Where(slot => slot.transform.childCount != 0 && slot.transform.GetChild(0).GetComponent<Draggable>() != null))
            {
                LeanTween.alphaCanvas(slot.transform.GetChild(0).GetComponent<CanvasGroup>(), 0.75f, 0.25f).setOnComplete(() => {
                    slot.transform.GetChild(0).GetComponent<Draggable>().enabled = false;
                });
            }
        }
    }
}
