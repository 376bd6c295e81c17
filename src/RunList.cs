/*
 * Asset holding run rows, which Sync fetches and then parses into stage lists, and which are found
 * by RunID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "RunList", menuName = "RunList")]
public class RunList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Run> runs;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Run>(sheetId, gId, (data) =>
        {
            runs = data;
        });

        foreach (var run in runs)
        {
            // Splitting "A*B*C" on "*" gives three entries; a trailing "*" adds an empty last
            // entry, and a null Stages would throw.
            run.StageList = run.Stages.Split("*").ToList();
        }
    }

    public Run GetRunById(int runId)
    {
        return runs.Where(run => run.RunID == runId).FirstOrDefault();
    }
}
