/*
 * One run row: an id, raw Stages text, and StageList, which RunList.Sync fills by splitting
 * Stages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Run
{
    public int RunID;
    public string Stages;

    public List<string> StageList;
}
