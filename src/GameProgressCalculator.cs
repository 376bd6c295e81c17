/*
 * Shows overall completion as a slider value and a percentage, based on the number of completed
 * heroes out of 20.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class GameProgressCalculator : MonoBehaviour
{
    [SerializeField]
    private float progress;

    [SerializeField]
    private TMP_Text progressText;

    void Start()
    {
        // The count reflects whatever completedHeroes holds when this Start runs.
        List<string> completedHeroes = GameObject.Find("Board").GetComponent<UnlockManager>().completedHeroes;
        
        progress = completedHeroes.Count/ 20f;
        GetComponent<Slider>().value = progress;
        // The translated template must contain 30, which is replaced by the rounded percentage.
        // For example, 3 heroes give 0.15 and the text 15% Completed.
        progressText.text = LocalizationManager.instance.Translate("30% Completed").Replace("30", (progress * 100f).ToString("0"));
    }
}
