/*
 * Animation states of a spout: hidden, starting up, spouting, ending.
 */
namespace Paris.AnimationData
{
    public enum SpoutAnimList
    {
        Hidden,
        StartUp,
        Spout,
        End
    }
}
