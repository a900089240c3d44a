/// <summary>
/// Declares one parameterless ScaleText call for types whose displayed text can be rescaled.
/// </summary>
public interface IScaledText
{
    void ScaleText();
}
