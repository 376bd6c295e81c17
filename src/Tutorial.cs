/*
 * One tutorial row: an id, the base message, and the same message under each suffixed field;
 * TutorialList stores these and finds them by TutorialId.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class Tutorial
{
    public int TutorialId;
    public string Message;
    public string Message_SC;
    public string Message_TC;
    public string Message_J;
    public string Message_K;
    public string Message_TR;
    public string Message_G;
    public string Message_S;
    public string Message_F;
    public string Message_P;
    public string Message_R;
    public string Message_PL;
}
