/*
 * Names five animation entries, valued 0 through 4 in declaration order.
 */
namespace Paris.AnimationData
{
    public enum ExplosionsAnimList
    {
        ExA,
        ExB,
        ExBigA,
        ExBigB,
        BloodExplosion
    }
}
