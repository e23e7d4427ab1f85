/// <summary>
/// Two modes, Increment and Set, implicitly valued zero and one.
/// </summary>
public enum SetIntMode
{
    Increment,

    Set
}
