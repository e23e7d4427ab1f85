/// <summary>
/// Three modes numbered OFF 0, Development 1 and On 2; OFF is the default.
/// </summary>
public enum LocalizationMode
{
    OFF,

    Development,

    On
}
