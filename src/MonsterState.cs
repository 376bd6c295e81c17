/// <summary>
/// Status effects a monster can carry, each with its remaining turns.
/// </summary>
public enum MonsterState
{
    Poisoned,
    Bleeding,
    Burning,
    Shocked
}
