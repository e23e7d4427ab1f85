/// <summary>
/// Enumerates eight interaction kinds, valued zero to seven in declared order; reordering changes
/// those values.
/// </summary>
public enum InteractionType
{
    MoveUp,

    MoveDown,

    MoveLeft,

    MoveRight,

    Inspect,

    PickUp,

    MoveUpRightStairs,

    MoveUpLeftStairs
}
