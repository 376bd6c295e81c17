using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Translates the English interface texts through the translation tab read by sheetId and gId.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public string sheetId;
    public string gId;

    public List<Translation> translations;

    public static LocalizationManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
        ReadGoogleSheets.FillData<Translation>(sheetId, gId, (data) =>
        {
            translations = data;
        });
    }

    /// <summary>
    /// Returns the text in the saved language; an unknown key or an empty cell gives the key back.
    /// </summary>
    public string Translate(string english)
    {
        int language = Save.instance.PlayerPrefs.GetInt("Language", 0);
        Translation row = translations.Where(translation => translation.Text == english).FirstOrDefault();
        if (row == null)
        {
            return english;
        }
        string text = (string)typeof(Translation).GetField("Text" + LocalizationSuffixManager.Suffixes[language]).GetValue(row);
        // Cells hold "/z" for a comma, as the card texts do.
        return string.IsNullOrEmpty(text) ? english : text.Replace("/z", ",");
    }
}
