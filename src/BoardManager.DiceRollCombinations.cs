/*
 * Scans the dice that are currently rolled and reports every two-dice combination they form, both
 * to the dungeon log and to the debug console. A die counts toward a face when its GameObject name
 * contains that digit as a substring, so a name with several digits counts for each of them.
 * Same-face pairs are counted first. Then three item effects run if their flags are set: Twins'
 * Idol and Twins' Token add silver, and Triple Daggers triggers the dice slots of one random
 * active monster. Mixed-face combinations follow, and each pairing of two distinct faces is
 * reported on its own line. Dice are never used up, so one die can feed several combinations; the
 * method overwrites the shared rolledDice field and may change silverAmount.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public partial class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Takes no input and returns nothing; every result is a side effect: log lines, Debug.Log
    /// output, silver changes and monster slot procedures. Nothing here records that a roll was
    /// already scored, so a second call on the same board repeats the messages and the item
    /// rewards.
    /// </summary>
    public void CheckForDiceRollCombinations()
    {
        // FindGameObjectsWithTag returns only active objects, and dice whose parent's name starts
        // with "HolderSlot" are dropped so held dice are not scored. Every tagged die needs a
        // parent, because the filter reads parent.name. The list replaces whatever rolledDice held
        // from the previous call.
        rolledDice = GameObject.FindGameObjectsWithTag("Dice").Where(dice => !dice.transform.parent.name.StartsWith("HolderSlot")).ToList();

        // CRAPS CONDITIONS
        // SNAKE EYES
        if (rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count >= 2)
        {
            // Integer division counts disjoint pairs. Two or three 1s give 1 Snake Eyes, four give
            // 2 and five give 2. The outer test guarantees the result is at least 1.
            int snakeEyesCount = rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count/2;
            Debug.Log("Rolled Snake Eyes! " + snakeEyesCount.ToString() + " time(s)");

            // Exactly one pair gets the plain sentence; two or more get the count appended, e.g.
            // "Snake Eyes 2 times."
            if (snakeEyesCount == 1)
            {
                // Each message is a new instance of logMessagePrefab parented under
                // dungeonLogContent, so messages appear in the order these blocks run. The prefab
                // must carry a TMP_Text component for the text assignment to work.
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Snake Eyes.";
            }
            else
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Snake Eyes " + snakeEyesCount.ToString() + " times.";  
            }
            
        }
        
        // HARD FOUR
        if (rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count >= 2)
        {
            // Hard Four is a pair of 2s: four 2s give 4/2 = 2 and take the counted branch below.
            int hardFourCount = rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count/2;
            Debug.Log("Rolled Hard Four! " + hardFourCount.ToString() + " time(s)");

            if (hardFourCount == 1)
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Four.";
            }
            else
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Four " + hardFourCount.ToString() + " times.";  
            }
        }

        // HARD SIX
        if (rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count >= 2)
        {
            // Hard Six is a pair of 3s, counted with the same halving, e.g. three 3s give 1.
            int hardSixCount = rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count/2;
            Debug.Log("Rolled Hard Six! " + hardSixCount.ToString() + " times");

            if (hardSixCount == 1)
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Six.";
            }
            else
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Six " + hardSixCount.ToString() + " times.";  
            }
        }

        // HARD EIGHT
        if (rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count >= 2)
        {
            // Hard Eight is a pair of 4s; any odd leftover die is ignored by the integer division.
            int hardEightCount = rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count/2;
            Debug.Log("Rolled Hard Eight! " + hardEightCount.ToString() + " time(s)");
            
            if (hardEightCount == 1)
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Eight.";
            }
            else
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Eight " + hardEightCount.ToString() + " times.";  
            }
        }

        // HARD TEN
        if (rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count >= 2)
        {
            // Hard Ten is a pair of 5s. The 5+5 case is reported only here and never as an Easy
            // Ten.
            int hardTenCount = rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count/2;
            Debug.Log("Rolled Hard Ten! " + hardTenCount.ToString() + " time(s)");

            if (hardTenCount == 1)
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Ten.";
            }
            else
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Hard Ten " + hardTenCount.ToString() + " times.";  
            }
        }

        // BOXCARS
        if (rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count >= 2)
        {
            // Boxcars is a pair of 6s, the only way two faces reach twelve, so it has no
            // mixed-face counterpart below.
            int boxcarsCount = rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count/2;
            Debug.Log("Rolled Boxcars / Midnight! " + boxcarsCount.ToString() + " time(s)");

            if (boxcarsCount == 1)
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Boxcars / Midnight.";
            }
            else
            {
                GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Boxcars / Midnight " + boxcarsCount.ToString() + " times.";  
            }
        }
        
        // These are the same six pair tests as the blocks above, so the condition holds when any
        // face appears on two or more dice. The bonus is applied once per call however many pairs
        // exist: two Snake Eyes plus a Boxcars still pay once.
        if (
        rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count >= 2 ||
        rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count >= 2 ||
        rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count >= 2 ||
        rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count >= 2 ||
        rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count >= 2 ||
        rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count >= 2
        )
        {
            if (isTwinsIdolItemUsed)
            {
                // Takes the first inventory item whose ItemInfo.itemName is exactly "Twins' Idol"
                // and uses its itemAmount as the reward.
                var twinsIdolItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Twins' Idol").FirstOrDefault();

                // The silver gain equals that item's itemAmount; with itemAmount 5 and
                // silverAmount 20 the result is 25.
                silverAmount = silverAmount + twinsIdolItem.GetComponent<ItemInfo>().itemAmount;
                // The displayed total is refreshed right after the change so the UI matches
                // silverAmount.
                UpdateSilverAmountText();
            }
        }

        // This holds when any face appears on three or more dice. Three 4s pass here and are also
        // counted as one Hard Eight above.
        if (
        rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count >= 3 ||
        rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count >= 3 ||
        rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count >= 3 ||
        rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count >= 3 ||
        rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count >= 3 ||
        rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count >= 3 
        )
        {
            // Both the flag and a non-empty activeMonsters are required. With an empty list,
            // Random.Range(0, 0) would yield index 0 into a list that has no element 0.
            if (isTripleDaggersItemUsed && activeMonsters.Count != 0)
            {
                // The int overload of Random.Range excludes its maximum, so the index lies between
                // 0 and Count - 1. With three monsters it is 0, 1 or 2.
                var randomlyChosenMonsterCard = activeMonsters[Random.Range(0, activeMonsters.Count)];

                // Every slot in the chosen card's diceSlotsWithSiblings runs its procedure, not
                // only one. Each entry must carry a DiceSlot component.
                foreach (var diceSlot in randomlyChosenMonsterCard.GetComponent<MonsterCardInfo>().diceSlotsWithSiblings)
                {
                    // The slot is driven through ExecuteConditionMetProcedure directly, without
                    // any die being placed in it from here.
                    diceSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure();
                }
            }
        }

	    // The six pairings are all two-element choices from Ability, Dismantle, Healer and Shield.
	    // The test therefore passes when at least two different kinds appear among the rolled
	    // dice; two Healer dice alone do not pass. Kinds are matched by substring in the die name,
	    // as the faces are.
	    if ((rolledDice.Where(dice => dice.name.Contains("Ability")).ToList().Count >= 1 && 
            rolledDice.Where(dice => dice.name.Contains("Dismantle")).ToList().Count >= 1) ||
            (rolledDice.Where(dice => dice.name.Contains("Ability")).ToList().Count >= 1 && 
            rolledDice.Where(dice => dice.name.Contains("Healer")).ToList().Count >= 1) ||
            (rolledDice.Where(dice => dice.name.Contains("Ability")).ToList().Count >= 1 && 
            rolledDice.Where(dice => dice.name.Contains("Shield")).ToList().Count >= 1) ||
            (rolledDice.Where(dice => dice.name.Contains("Dismantle")).ToList().Count >= 1 && 
            rolledDice.Where(dice => dice.name.Contains("Healer")).ToList().Count >= 1) ||
            (rolledDice.Where(dice => dice.name.Contains("Dismantle")).ToList().Count >= 1 && 
            rolledDice.Where(dice => dice.name.Contains("Shield")).ToList().Count >= 1) ||
            (rolledDice.Where(dice => dice.name.Contains("Healer")).ToList().Count >= 1 && 
            rolledDice.Where(dice => dice.name.Contains("Shield")).ToList().Count >= 1)
            )
        {
            // This bonus runs independently of the Twins' Idol one, so both can pay out in the
            // same call.
            if (isTwinsTokenItemUsed)
            {
                // Looks up the first inventory item named exactly "Twins' Token"; its itemAmount
                // sets the reward.
                var twinsIdolItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Twins' Token").FirstOrDefault();

                // The reward is double the item's amount, applied once per call: itemAmount 3 adds
                // 6 silver.
                silverAmount = silverAmount + twinsIdolItem.GetComponent<ItemInfo>().itemAmount * 2;
                UpdateSilverAmountText();
            }
        }


        // EASIER CRAPS CONDITIONS

        // ACE DEUCE
        if (rolledDice.Any(dice => dice.name.Contains("1")))
        {
            // The two nested Any checks ensure both faces are present, so the Min below is at
            // least 1 and the singular or counted branch never sees zero.
            if(rolledDice.Any(dice => dice.name.Contains("2")))
            {
                // These counts include dice already counted in Snake Eyes or Hard Four above,
                // because scoring does not remove dice from rolledDice.
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count;
                int diceTwoCount = rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count;
                // Min gives how many 1–2 pairs can be formed without reusing a die. Three 1s and
                // one 2 give 1 Ace Deuce, and two of each give 2.
                int aceDeuceCount = Mathf.Min(diceOneCount, diceTwoCount);
                
                Debug.Log("Rolled Ace Deuce! " + aceDeuceCount.ToString() + " time(s)");

                if (aceDeuceCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Ace Deuce.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Ace Deuce " + aceDeuceCount.ToString() + " times.";  
                }
            }

        }

        // EASY FOUR
        if (rolledDice.Any(dice => dice.name.Contains("1")))
        {
            // Easy Four pairs a 1 with a 3. The 2+2 way to four is the Hard Four block.
            if(rolledDice.Any(dice => dice.name.Contains("3")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count;
                int diceThreeCount = rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count;
                // With one 1 and two 3s, Min(1, 2) = 1 and the plain sentence is logged.
                int easyFourCount = Mathf.Min(diceOneCount, diceThreeCount);
                
                Debug.Log("Rolled Easy Four! " + easyFourCount.ToString()  + " time(s)");

                if (easyFourCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Four.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Four " + easyFourCount.ToString() + " times.";  
                }
            }

        }

        // FEVER FIVE
        if (rolledDice.Any(dice => dice.name.Contains("1")))
        {
            // Fever Five is scored twice over, here for 1+4 and below for 2+3, and each pairing
            // writes its own log line.
            if(rolledDice.Any(dice => dice.name.Contains("4")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count;
                int diceFourCount = rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count;
                int feverFiveCount = Mathf.Min(diceOneCount, diceFourCount);
                
                Debug.Log("Rolled Fever Five! " + feverFiveCount.ToString() + " time(s)");

                if (feverFiveCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Fever Five.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Fever Five " + feverFiveCount.ToString() + " times.";  
                }
            }

        }

        // This is the 2+3 route to five. A roll holding 1, 4, 2 and 3 logs "Fever Five" on two
        // separate lines, not once with a count of 2.
        if (rolledDice.Any(dice => dice.name.Contains("2")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("3")))
            {
                // In this block diceOneCount holds the number of 2s and diceFourCount the number
                // of 3s.
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count;
                int diceFourCount = rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count;
                int feverFiveCount = Mathf.Min(diceOneCount, diceFourCount);
                
                Debug.Log("Rolled Fever Five! " + feverFiveCount.ToString() + " time(s)");
                
                if (feverFiveCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Fever Five.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Fever Five " + feverFiveCount.ToString() + " times.";  
                }
            }
        }

        // EASY SIX
        if (rolledDice.Any(dice => dice.name.Contains("1")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("5")))
            {
                // Easy Six pairs a 1 with a 5, and the block below pairs a 2 with a 4. The 3+3 way
                // to six is the Hard Six block.
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count;
                int diceFiveCount = rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count;
                int easySixCount = Mathf.Min(diceOneCount, diceFiveCount);
                
                Debug.Log("Rolled Easy Six! " + easySixCount.ToString() + " time(s)");

                if (easySixCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Six.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Six " + easySixCount.ToString() + " times.";  
                }
            }

        }

        // With two 2s and one 4, Min = 1, so one Easy Six line appears; the same 2s also produced
        // a Hard Four above.
        if (rolledDice.Any(dice => dice.name.Contains("2")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("4")))
            {
                // Here diceOneCount counts 2s and diceFiveCount counts 4s.
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count;
                int diceFiveCount = rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count;
                int easySixCount = Mathf.Min(diceOneCount, diceFiveCount);
                
                Debug.Log("Rolled Easy Six! " + easySixCount.ToString() + " time(s)");

                if (easySixCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Six.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Six " + easySixCount.ToString() + " times.";  
                }
            }

        }
        
        // SEVEN OUT, NATURAL
        if (rolledDice.Any(dice => dice.name.Contains("1")))
        {
            // Natural/Seven Out has three pairings, 1+6 here, then 2+5 and 3+4. Each pairing is
            // logged separately, so a roll of 1, 6, 3, 4 produces two lines.
            if(rolledDice.Any(dice => dice.name.Contains("6")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("1")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count;
                int sevenOutNaturalCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Natural/Seven Out! " + sevenOutNaturalCount.ToString() + " time(s)");
                
                if (sevenOutNaturalCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Natural/Seven Out.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Natural/Seven Out " + sevenOutNaturalCount.ToString() + " times.";  
                }
            }

        }

        // This is the 2+5 route to seven. Here diceOneCount counts 2s and diceSixCount counts 5s.
        if (rolledDice.Any(dice => dice.name.Contains("2")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("5")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count;
                int sevenOutNaturalCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Natural/Seven Out! " + sevenOutNaturalCount.ToString() + " time(s)");
                
                if (sevenOutNaturalCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Natural/Seven Out.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Natural/Seven Out " + sevenOutNaturalCount.ToString() + " times.";  
                }
            }

        }
        
        // This is the 3+4 route to seven. A die may also take part in the Easy Four or Easy Eight
        // pairings at the same time.
        if (rolledDice.Any(dice => dice.name.Contains("3")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("4")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count;
                int sevenOutNaturalCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Natural/Seven Out! " + sevenOutNaturalCount.ToString() + " time(s)");
                
                if (sevenOutNaturalCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Natural/Seven Out.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Natural/Seven Out " + sevenOutNaturalCount.ToString() + " times.";  
                }
            }
        }

        // Easy Eight pairs a 2 with a 6 here and a 3 with a 5 below. The 4+4 way to eight is the
        // Hard Eight block.
        if (rolledDice.Any(dice => dice.name.Contains("2")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("6")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("2")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count;
                int easyEightCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Easy Eight! " + easyEightCount.ToString() + " time(s)");

                if (easyEightCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Eight.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Eight " + easyEightCount.ToString() + " times.";  
                }
            }

        }

        // This is the 3+5 route to eight. With two 3s and three 5s, Min = 2 and the counted
        // message reads "Easy Eight 2 times."
        if (rolledDice.Any(dice => dice.name.Contains("3")))
        {
            if (rolledDice.Any(dice => dice.name.Contains("5")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count;
                int easyEightCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Easy Eight! " + easyEightCount.ToString() + " time(s)");

                if (easyEightCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Eight.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Eight " + easyEightCount.ToString() + " times.";  
                }
            }

        }

        // Nina pairs a 3 with a 6 here and a 4 with a 5 below, and each pairing gets its own log
        // line.
        if (rolledDice.Any(dice => dice.name.Contains("3")))
        {
            if (rolledDice.Any(dice => dice.name.Contains("6")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("3")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count;
                int ninaCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Nina! " + ninaCount.ToString() + " time(s)");

                if (ninaCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Nina.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Nina " + ninaCount.ToString() + " times.";  
                }
            }
        }
        
        // This is the 4+5 route to Nina. Here diceOneCount counts 4s and diceSixCount counts 5s.
        if (rolledDice.Any(dice => dice.name.Contains("4")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("5")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count;
                int ninaCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Nina! " + ninaCount.ToString() + " time(s)");

                if (ninaCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Nina.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Nina " + ninaCount.ToString() + " times.";  
                }
            }

        }

        // Easy Ten only pairs a 4 with a 6, because 5+5 is handled as Hard Ten.
        if (rolledDice.Any(dice => dice.name.Contains("4")))
        {
            if(rolledDice.Any(dice => dice.name.Contains("6")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("4")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count;
                int easyTenCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Easy Ten! " + easyTenCount.ToString() + " time(s)");

                if (easyTenCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Ten.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Easy Ten " + easyTenCount.ToString() + " times.";  
                }
            }

        }


        // YO-LEVEN
        if (rolledDice.Any(dice => dice.name.Contains("5")))
        {
            // Yo-Leven pairs a 5 with a 6, the only mixed pairing that reaches eleven.
            if(rolledDice.Any(dice => dice.name.Contains("6")))
            {
                int diceOneCount = rolledDice.Where(dice => dice.name.Contains("5")).ToList().Count;
                int diceSixCount = rolledDice.Where(dice => dice.name.Contains("6")).ToList().Count;
                // Two 5s and three 6s give Min = 2 and log "Yo-Leven 2 times." The same roll
                // already logged one Hard Ten and one Boxcars above.
                int yoLevenCount = Mathf.Min(diceOneCount, diceSixCount);
                
                Debug.Log("Rolled Yo-Leven! " + yoLevenCount.ToString() + " time(s)");

                if (yoLevenCount == 1)
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Yo-Leven.";
                }
                else
                {
                    GameObject logMessageInstance = Instantiate(logMessagePrefab, dungeonLogContent);
                    logMessageInstance.GetComponent<TMP_Text>().text = "> You have rolled a Yo-Leven " + yoLevenCount.ToString() + " times.";  
                }
            }

        }
    }
}
