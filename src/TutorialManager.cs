/*
 * Shows a tutorial popup by id when the TutorialToggle setting is 1, taking the message from a
 * field picked by name on the tutorial asset and fading the popup in over 0.25 s.
 */
using TMPro;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] private TutorialList tutorialList;
    [SerializeField] private GameObject tutorialPrefab;

    private BoardManager boardManager;
    private LocalizationSuffixManager localizationSuffixManager;

    private void Awake()
    {
        boardManager = GetComponent<BoardManager>();
        localizationSuffixManager = GetComponent<LocalizationSuffixManager>();
    }

    public void ShowTutorial(int tutorialId)
    {
        if(Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0) == 1)
        {
            GameObject tutorial = Instantiate(tutorialPrefab, transform);
            Tutorial tutorialScriptable = tutorialList.GetTutorialById(tutorialId);
            // The field name is "Message" plus the suffix for the board's current language; if no
            // field has that name, GetField returns null and the GetValue call throws.
            var message = (string)tutorialScriptable.GetType().GetField("Message" + localizationSuffixManager.AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(tutorialScriptable);
            tutorial.transform.GetChild(1).GetChild(1).GetComponent<TMP_Text>().text = message.Replace("/z",",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            LeanTween.alphaCanvas(tutorial.GetComponent<CanvasGroup>(), 1f, 0.25f);
        }
    }
}
