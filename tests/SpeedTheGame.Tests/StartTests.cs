using Paris.Engine.Context;
using Paris.Game.Menu;
using Xunit;

namespace SpeedTheGame.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void LogoScreenLeadsToTitleScreen()
        {
            fixture.SwitchTo("Paris.Game.Menu.LogoScreen");
            Assert.IsType<LogoScreen>(ContextManager.Singleton.CurrentContext);
            fixture.Tick(0.1f, 90);
            Assert.IsType<TitleScreen>(ContextManager.Singleton.CurrentContext);
        }
    }
}
