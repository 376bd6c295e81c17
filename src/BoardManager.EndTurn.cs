/*
 * Ends the turn from a click by starting a coroutine owned by this board.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.InputSystem;
using TMPro;
using AYellowpaper.SerializedCollections;

public partial class BoardManager : MonoBehaviour
{
    public void EndTurnOnClick()
    {
        // Returns once the routine first yields; any remaining steps run on later frames.
        StartCoroutine(EndTurnOnClickRoutine());
    }

}
