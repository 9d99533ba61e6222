/*
 * Names eight animation entries in Air and Ground pairs, valued 0 through 7.
 */
namespace Paris.AnimationData
{
    public enum BodypartsAnimList
    {
        BpBoneAir,
        BpBoneGround,
        BpBrainAir,
        BpBrainGround,
        BpEarAir,
        BpEarGround,
        BpEyeAir,
        BpEyeGround
    }
}
