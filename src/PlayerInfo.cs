/// <summary>
/// The innkeeper's name, kept across scenes and written to the save.
/// </summary>
public static class PlayerInfo
{
    public static string playerName;
}
