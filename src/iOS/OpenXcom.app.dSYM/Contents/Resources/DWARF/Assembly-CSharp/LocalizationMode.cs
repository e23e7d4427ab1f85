public enum LocalizationMode
{
    Off,

    Development,

    On
}
