/// <summary>
/// Layer blend mode, either normal or additive.
/// </summary>
public enum AELayerBlendingType
{
    NORMAL,
    ADD
}
