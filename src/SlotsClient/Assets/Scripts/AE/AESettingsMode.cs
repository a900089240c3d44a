/// <summary>
/// Two settings modes, a simple one and an advanced one.
/// </summary>
public enum AESettingsMode
{
    Simple,
    Advanced
}
