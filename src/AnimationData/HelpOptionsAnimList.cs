/*
 * Names four animation states, In, Out, Idle and Select, valued 0 through 3.
 */
namespace Paris.AnimationData
{
    public enum HelpOptionsAnimList
    {
        In,
        Out,
        Idle,
        Select
    }
}
