/// <summary>
/// Playback wrap mode that either plays once or loops.
/// </summary>
public enum AEWrapMode
{
    Once,
    Loop
}
