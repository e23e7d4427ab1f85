/// <summary>
/// Three device targets: iPhoneOnly 0, iPadOnly 1 and iPhoneAndiPad 2.
/// </summary>
public enum RuntimeIOSTargetDevice
{
    iPhoneOnly,

    iPadOnly,

    iPhoneAndiPad
}
