/// <summary>
/// The phases of a run, in the order GameManager.UpdateGameState moves through them.
/// </summary>
public enum GameState
{
    DealingCards,
    SelectingCards,
    PlayerTurn,
    EnemyTurn,
    Victory,
    Defeat
}
