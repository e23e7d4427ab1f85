/// <summary>
/// Lists nine sprite material kinds, implicitly numbered zero through eight as declared.
/// </summary>
public enum SpriteMaterial
{
    Solid,

    AlphaBlended,

    PremultipliedAlpha,

    Additive,

    Multiplicative,

    MaskSolid,

    MaskAdditive,

    MaskedAdditive,

    MaskedAlphaBlended
}
