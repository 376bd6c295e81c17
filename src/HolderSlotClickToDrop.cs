/*
 * Finds the scene object named Board on Awake and caches its BoardManager; no other behaviour is
 * defined.
 */
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIEffects;
using UnityEngine.EventSystems;
using TMPro;

public class HolderSlotClickToDrop : MonoBehaviour
{
    BoardManager boardManager;

    void Awake()
    {
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

}
