namespace Paris.Game.Data
{
    public static class ParisPreloadedGlobalAssets
    {
        /// <summary>Content loaded once at start and kept for the whole run.</summary>
        public static readonly string[] Assets = new string[]
        {
            "Menu\\Generic\\ListArrow",
        };
    }
}
