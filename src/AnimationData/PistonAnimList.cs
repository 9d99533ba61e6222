/*
 * Names four animation entries valued 0 through 3, with the idle states at 0 and 2.
 */
namespace Paris.AnimationData
{
    public enum PistonAnimList
    {
        CutterDownIdle,
        CutterUp,
        CutterUpIdle,
        CutterDown
    }
}
