namespace Paris.Game
{
    /// <summary>
    /// Fonts of the game's character sets.
    /// </summary>
    public class Language
    {
        public enum Character
        {
            Regular_384 = (int)FontData.FontType.Regular
        }
    }
}
