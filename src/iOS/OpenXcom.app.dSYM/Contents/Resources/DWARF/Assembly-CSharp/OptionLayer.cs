/// <summary>
/// Names three option layers, valued zero to two in declared order.
/// </summary>
public enum OptionLayer
{
    Build,

    Global,

    Profile
}
