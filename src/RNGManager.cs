/*
 * Deals die faces 1 to 6 from an 18-entry pool holding three copies of each face, removing every
 * drawn face so repeats thin out. The pool refills when empty or, on any draw, with a 15% chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class RNGManager : MonoBehaviour
{
    public static RNGManager instance { get; private set; }
    public List<int> availableNumbers = new List<int>();
    private float resetChance = .15f;

    void Awake() {
        instance = this;
        ResetAvailableNumbers();
    }

    void ResetAvailableNumbers() {
        availableNumbers.Clear();
        for (int i = 1; i <= 6; i++) {
            availableNumbers.Add(i);
            availableNumbers.Add(i);
            availableNumbers.Add(i);
        }

    }

    public int Get1to6() {
        // The empty check keeps Random.Range from being called on an empty pool.
        if (availableNumbers.Count == 0 || Random.value < resetChance) {
            ResetAvailableNumbers();
        }

        int randomIndex = Random.Range(0, availableNumbers.Count);
        int number = availableNumbers[randomIndex];
        availableNumbers.RemoveAt(randomIndex);
        Debug.Log(availableNumbers);
        return number;
    }
}
