using System;

/// <summary>
/// One row of the translation table: the English key and its text in each language.
/// </summary>
[Serializable]
public class Translation
{
    public string Text;
    public string Text_SC;
    public string Text_TC;
    public string Text_J;
    public string Text_K;
    public string Text_TR;
    public string Text_G;
    public string Text_S;
    public string Text_F;
    public string Text_P;
    public string Text_R;
    public string Text_PL;
}
