/*
 * Names five animation entries, valued 0 through 4 in declaration order.
 */
namespace Paris.AnimationData
{
    public enum MenuitemiconAnimList
    {
        Locked,
        New,
        Done,
        Primary,
        Star
    }
}
