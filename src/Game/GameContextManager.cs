using Paris.Engine.Context;

namespace Paris.Game
{
    /// <summary>
    /// The game's context manager: remembers the cutscene to play while the next context loads.
    /// </summary>
    public class GameContextManager : ContextManager
    {
        public GameLoadingCutscene LoadingCutscene { get; private set; }

        public GameContextManager(Microsoft.Xna.Framework.Game i_game)
            : base(i_game)
        {
        }

        public void SetLoadingCutscene(GameLoadingCutscene i_cutscene)
        {
            LoadingCutscene = i_cutscene;
        }

        /// <summary>A scene path (such as the multiplayer lobby's) opens as a level that loads that scene.</summary>
        protected override Context CreateContext(string i_name)
        {
            return i_name.Contains('\\') ? new SPGameContext(i_name) : base.CreateContext(i_name);
        }
    }
}
