/*
 * Shows the upcoming stages while the pointer is over this object and hides them two seconds after
 * it leaves. Start collects the sibling stages; entering fades them in, enables their tooltip
 * reactions and cancels any pending hide. Exit schedules the fade-out by method name with Invoke.
 * Both paths hide gates that lie past the run's end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class RevealUpcomingStages : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public List<GameObject> stagesToReveal = new List<GameObject>();
    RunInfoParser runInfoParser;

    void Awake() {
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
    }

    void Start() {
        foreach (Transform child in transform.parent) {
            // Sibling indices 7 to 12 give up to six stage objects, in sibling order, which
            // DisableExtraDungeonGates addresses by position.
            if (child.GetSiblingIndex() > 6 && child.GetSiblingIndex() < 13) {
               stagesToReveal.Add(child.gameObject);
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Re-entering within the two-second delay cancels the scheduled hide, so the stages stay
        // shown.
        CancelInvoke("ExecutePointerExitProcedure");
        foreach (GameObject stage in stagesToReveal) {
            LeanTween.alphaCanvas(stage.GetComponent<CanvasGroup>(), 1f, 0.25f);
            if (stage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>() != null) {
                stage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().enabled = true;
            }
        }
        DisableExtraDungeonGates();
    }

    public void OnPointerExit(PointerEventData eventData) { 
        DisableExtraDungeonGates();
        Invoke("ExecutePointerExitProcedure", 2f);
    }

    public void ExecutePointerExitProcedure() {
        foreach (GameObject stage in stagesToReveal) {
            LeanTween.alphaCanvas(stage.GetComponent<CanvasGroup>(), 0f, 0.25f);
            if (stage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>() != null) {
                stage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().enabled = false;
            }
        }
    }

    // Disables unusable dungeon gates that are displayed when hovering over the upcoming stages panel
    // this can occur when near the end of a run.
    void DisableExtraDungeonGates() {
        // Example: with 10 stages and currentStage 7, entries from index 4 onward are deactivated;
        // at stage 8 from index 2, and at stage 9 all of them.
        if (runInfoParser.currentStage == runInfoParser.run.StageList.Count - 3) {
            for (int i = 4; i <= stagesToReveal.Count - 1; i++) {
                stagesToReveal[i].SetActive(false);
            }
        } else if (runInfoParser.currentStage == runInfoParser.run.StageList.Count - 2) {
            for (int i = 2; i <= stagesToReveal.Count - 1; i++) {
                stagesToReveal[i].SetActive(false);
            }
        } else if (runInfoParser.currentStage == runInfoParser.run.StageList.Count - 1) {
            for (int i = 0; i <= stagesToReveal.Count - 1; i++) {
                stagesToReveal[i].SetActive(false);
            }
        }
    }
}
