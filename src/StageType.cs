/// <summary>
/// The kind of a stage, as shown by the stage tracker.
/// </summary>
public enum StageType
{
    None,
    Hero,
    Enemy,
    Companion,
    Upgrade,
    Item,
    Boss,
    Gate
}
