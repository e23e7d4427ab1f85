/// <summary>
/// Two placement values; ABOVE is 0, so an unset field defaults to it.
/// </summary>
public enum OnGUITextImagePlacement
{
    ABOVE,

    BELOW
}
