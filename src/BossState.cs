/// <summary>
/// Status effects a boss can carry, each with its remaining turns.
/// </summary>
public enum BossState
{
    Poisoned,
    Bleeding,
    Burning,
    Shocked
}
