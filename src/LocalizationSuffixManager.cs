using UnityEngine;

/// <summary>
/// Maps a language index to the suffix of the data classes' translated fields ("Name" + "_G").
/// </summary>
public class LocalizationSuffixManager : MonoBehaviour
{
    /// <summary>
    /// Index order of the language setting: English, Simplified and Traditional Chinese, Japanese,
    /// Korean, Turkish, German, Spanish, French, Portuguese, Russian, Polish.
    /// </summary>
    public static readonly string[] Suffixes = { "", "_SC", "_TC", "_J", "_K", "_TR", "_G", "_S", "_F", "_P", "_R", "_PL" };

    public string AddSuffixForLocalization(int languageIndex)
    {
        return Suffixes[languageIndex];
    }
}
