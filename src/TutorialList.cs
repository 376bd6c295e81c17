/*
 * Asset holding tutorial rows, replaced in full by Sync and searched by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "TutorialList", menuName = "TutorialList")]
public class TutorialList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Tutorial> tutorials;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Tutorial>(sheetId, gId, (data) =>
        {
            tutorials = data;
        });
    }

    public Tutorial GetTutorialById(int tutorialId)
    {
        // Null when no tutorial has the id; the first match when ids repeat.
        return tutorials.Where(tutorial => tutorial.TutorialId == tutorialId).FirstOrDefault();
    }
}
