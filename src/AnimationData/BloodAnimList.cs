/*
 * Names five animation entries, A to E, valued 0 through 4 by declaration order.
 */
namespace Paris.AnimationData
{
    public enum BloodAnimList
    {
        A,
        B,
        C,
        D,
        E
    }
}
