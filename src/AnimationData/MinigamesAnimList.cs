/*
 * Names seven animation entries, valued 0 through 6 in declaration order.
 */
namespace Paris.AnimationData
{
    public enum MinigamesAnimList
    {
        Sequencearrow,
        Sequencepanel,
        Tapa,
        Tapameterempty,
        Tapameterfill,
        Tapanometer,
        Tapapanel
    }
}
