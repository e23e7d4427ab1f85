/// <summary>
/// Three requirement levels; None is 0 and therefore the default enum value.
/// </summary>
public enum ProfileLockRequirement
{
    None,

    Requires,

    Consumes
}
