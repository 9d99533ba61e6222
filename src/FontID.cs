/*
 * Names the fonts by index, with Count (2) one past the last real font.
 */
namespace Paris
{
    public enum FontID
    {
        FONTS_JAP,
        FONTS_DEFAULT,

        Count
    }
}
