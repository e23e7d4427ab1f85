/// <summary>
/// Two choices; SetTrue is 0, so an uninitialized field holds SetTrue.
/// </summary>
public enum SetBoolMode
{
    SetTrue,

    SetFalse
}
