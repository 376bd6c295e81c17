using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the preference and run saves; the last Save to wake becomes the static instance.
/// </summary>
public class Save : MonoBehaviour
{
    public static Save instance { get; private set; }

    public JsonPlayerPrefs PlayerPrefs;
    public GameData Game;
    public string savePath;
    public string savePathGame;

    void Awake()
    {
        instance = this;
        savePath = Application.persistentDataPath + "/Preferences.json";
        PlayerPrefs = new JsonPlayerPrefs(savePath);
        InitGameSave();

        // First time opening the game.
        if (!PlayerPrefs.HasKey("firstTime"))
        {
            PlayerPrefs.SetInt("firstTime", 0);

            // TUTORIAL
            PlayerPrefs.SetInt("TutorialToggle", 1);
        }
    }

    /// <summary>
    /// Deletes the run file, then builds a fresh GameData; with no file present, all fields keep
    /// their defaults.
    /// </summary>
    public void CurrentGameReset()
    {
        instance.Game.Reset();
        PlayerPrefs.Save();
        InitGameSave();
    }
    void InitGameSave()
    {
        
        savePathGame = Application.persistentDataPath + "/Game.json";
        Game = new GameData(savePathGame);
    }

    public void SaveAll()
    {
        PlayerPrefs.Save();
        // Scene 0 has no board objects to read a run from, and at stage 0 no run has begun, so the
        // run is not saved then.
        if (SceneManager.GetActiveScene().buildIndex != 0 && GameObject.Find("Board").GetComponent<RunInfoParser>().currentStage != 0)
        {
            Game.Save();
        }
        // Finds "Board" in every scene, including scene 0, and skips the check when there is no
        // board there.
        GameObject board = GameObject.Find("Board");
        if(board != null && (board.GetComponent<BoardManager>().victoryPanel.activeInHierarchy == true ||
            board.GetComponent<BoardManager>().defeatPanel.activeInHierarchy == true))
        {
            // A finished run is saved, then its file is deleted, so no ended run is resumed.
            CurrentGameReset();
        }

    }

    void OnApplicationQuit()
    {
        SaveAll();
    }
}
