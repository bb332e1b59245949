/// <summary>
/// Message that holds a single version string.
/// </summary>
public class VersionMsg
{
    public string version;
}
