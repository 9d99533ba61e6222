namespace Paris.Game.Data
{
    public static class GameStats
    {
        /// <summary>The game's stats (GameStatsID less Count).</summary>
        public static readonly GameStatsID[] GAMESTAT_INFO = global::System.Array.FindAll(
            global::System.Enum.GetValues<GameStatsID>(), s => s != GameStatsID.Count);
    }
}
