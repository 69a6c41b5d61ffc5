using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace TheCollector.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartShowsSplashNoteThenMainMenuWithMusic()
        {
            game.Frames(2);
            Assert.IsType<SplashScreen>(game.Focus);
            game.Until(() => game.Focus is StartupScreen);
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is MainMenuScreen);
            Assert.Contains(game.Screens.GetScreens(), s => s is BackgroundScreen);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(TheCollector.storageOpen);
            Assert.NotNull(TheCollector.deviceManager.Device);
        }
    }
}
