/*
 * Reloads scene 1 on retry, first saving a flag in prefs when the hero in the board's hero slot is
 * named Jack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RetryButton : MonoBehaviour
{
    BoardManager boardManager;

    void Awake() {
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

    public void RetryButtonOnClick() {
        if (boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName == "Jack")
        {
            Save.instance.PlayerPrefs.SetInt("didPlayWithJack", 1);
        }
        SceneManager.LoadScene(1);
    }
}
