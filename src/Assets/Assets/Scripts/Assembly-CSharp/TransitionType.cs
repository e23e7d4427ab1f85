/// <summary>
/// Three transition kinds with default values WALK 0, WOLF 1 and BOAT 2.
/// </summary>
public enum TransitionType
{
    WALK,

    WOLF,

    BOAT
}
