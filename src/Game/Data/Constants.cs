using Microsoft.Xna.Framework;

namespace Paris.Game.Data
{
    public static class Constants
    {
        /// <summary>Size of the game's screen, in game pixels.</summary>
        public static readonly Point GAME_SCREENSIZE = new Point(480, 270);
    }
}
