/*
 * Drives the game through its host with text commands. It goes from the start screen to the main
 * screen and into Scene1, then hops from platform 0 to 1 and checks that the score is counted and
 * shown.
 */
using Hopetown.Host;
using UnityEngine.SceneManagement;
using Xunit;

namespace Hopetown.Tests
{
    // The host starts the game and a hop scores.
    public class StartTests : GameTest
    {
        [Fact]
        public void FromTheStartScreenToAHopThatScores()
        {
            Game.Boot("StartScreen");
            Do("wait 3");
            Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);

            Do("click YKMainScreen.GoAdventure");
            Do("wait 3");
            Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameManager.Player);
            Assert.Equal(0, GameManager.CurrentPlatformIndex);
            Assert.True(GameManager.Player.CheckInPos2Pos(GameManager.CurrentPlatform));

            // The test relies on a 0.6 second hold to land the hop on the next platform.
            Do("hold 0.6");
            Do("wait 2");
            Assert.Equal(1, GameManager.CurrentPlatformIndex);
            Assert.True(GameManager.GamePoints > 0);
            Assert.Contains("score: " + GameManager.GamePoints, Do("show"));
        }
    }
}
