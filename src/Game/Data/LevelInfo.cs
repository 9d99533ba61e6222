namespace Paris.Game.Data
{
    /// <summary>
    /// One entry of the "LevelInfo" content list (GameInfo.Levels); nothing reads its fields yet.
    /// </summary>
    public class LevelInfo
    {
    }
}
