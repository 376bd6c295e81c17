using TMPro;
using UnityEngine;

/// <summary>
/// Shows its label in the saved language; the label's English text is kept the first time.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    private string english;

    public void OnEnable()
    {
        TMP_Text label = GetComponent<TMP_Text>();
        if (english == null)
        {
            english = label.text;
        }
        label.text = LocalizationManager.instance.Translate(english);
    }
}
