/// <summary>
/// Footage source kind, either a solid or a file.
/// </summary>
public enum AEFootageType
{
    SolidSource,
    FileSource
}
