namespace Paris.Game.Data
{
    public static class GameMessages
    {
        /// <summary>Game message types, after the ones of MessageType.</summary>
        public enum MESSAGE_ID
        {
            PLAYER_JOINED_GAME = (int)MessageType.Count,
            Count
        }
    }
}
