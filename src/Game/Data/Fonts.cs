namespace Paris.Game.Data
{
    /// <summary>
    /// Font ids by name, as the renderer takes them.
    /// </summary>
    public static class Fonts
    {
        public const int Grobold = (int)FontData.FontType.Grobold;
    }
}
