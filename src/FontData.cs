namespace Paris
{
    /// <summary>
    /// A font of the game: the asset it loads.
    /// </summary>
    public class FontData
    {
        /// <summary>Font ids, in the order of RENDERER_FONT_LIST.</summary>
        public enum FontType
        {
            Default,
            Small,
            Regular,
            Grobold,
            Big,
            Terminal,
            SharpKnifeNumbersOutline,
            Count
        }

        public string Name { get; set; }

        public FontData(string i_name)
        {
            Name = i_name;
        }

        /// <summary>Fonts the renderer loads; index = FontType.</summary>
        public static readonly FontData[] RENDERER_FONT_LIST = new FontData[]
        {
            new FontData("Fonts\\Default"),
            new FontData("Fonts\\Small"),
            new FontData("Fonts\\Regular"),
            new FontData("Fonts\\Grobold"),
            new FontData("Fonts\\Big"),
            new FontData("Fonts\\Terminal"),
            new FontData("Fonts\\SharpKnifeNumbersOutline"),
        };

        /// <summary>Font names by id, for the localisation manager.</summary>
        public static readonly string[] FONT_LIST = global::System.Enum.GetNames(typeof(FontType))[..(int)FontType.Count];
    }
}
