/*
 * Holds the current battle state and runs a handler for each state change, then notifies
 * subscribers and shows the state name on screen. Start enters DealingCards, which parses the
 * current stage. EnemyTurn starts the board's MonsterAttack coroutine, and Victory reports the
 * hero's name and HP through DiscordWebhook.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently woken instance.
    /// </summary>
    public static GameManager Instance;
    public BoardManager boardManager;
    public RunInfoParser runInfoParser;
    public TMP_Text stateText;

    public GameState state;

    public static event Action<GameState> OnGameStateChanged;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        UpdateGameState(GameState.DealingCards);
    }

    public void UpdateGameState(GameState newState)
    {
        // The state is stored before its handler runs, so handlers and subscribers both see the
        // new value.
        state = newState;
        switch (newState)
        {
            case GameState.DealingCards:
                HandleDealingCards();
                break;
            case GameState.SelectingCards:
                HandleSelectingCards();
                break;
            case GameState.PlayerTurn:
                HandlePlayerTurn();
                break;
            case GameState.EnemyTurn:
                HandleEnemyTurn();
                break;
            case GameState.Victory:
                HandleVictory();
                break;
            case GameState.Defeat:
                HandleDefeat();
                break;
        }

        // Subscribers are notified only after the handler has run or started its work.
        OnGameStateChanged?.Invoke(newState);
        stateText.text = state.ToString();
    }

    private void HandleDealingCards()
    {
        Debug.Log(state);
        runInfoParser.ParseCurrentStageInfo();
    }

    private void HandleSelectingCards()
    {
        Debug.Log(state);
    }

    private void HandlePlayerTurn()
    {
        Debug.Log(state);
    }

    private void HandleEnemyTurn()
    {
        Debug.Log(state);
        // Started by name, so the string must exactly match a coroutine method on BoardManager.
        boardManager.StartCoroutine("MonsterAttack");
    }

    private void HandleVictory()
    {
        Debug.Log(state);
        DiscordWebhook.instance.Say(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Name, boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp);
    }

    private void HandleDefeat()
    {
        Debug.Log(state);
    }
}
