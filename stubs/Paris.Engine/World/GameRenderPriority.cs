// Stand-in for the missing Paris engine: the render layers of game objects (type of GameObject2d.GamePriority, which game classes override).
namespace Paris.Engine
{
    /// <summary>
    /// Render layers of game objects, drawn from first to last.
    /// </summary>
    public static class GameRenderPriority
    {
        public enum GamePriority
        {
            ActorsMain,
            VFX_4,
            BigExplosionFX,
        }
    }
}
