using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    [Collection("Core")]
    public class StartTests
    {
        CoreFixture fixture;

        public StartTests(CoreFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartsThroughTheSplashToTheTitleMenu()
        {
            Assert.False(Splash.BlockTitle);
            Assert.Equal(Core.State.Title, Core.state);
            Assert.True(Core.mainMenu.IsOpen);
            Assert.Equal(Menus.Main["root"], Core.mainMenu.Menus["root"]);
        }
    }
}
