using System.Linq;
using Hopetown.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Hopetown.Tests
{
    // The game scene (Scene1) as a player meets it.
    public class GameSceneTests : GameTest
    {
        /// <summary>
        /// Platform(index) gives null once that platform is gone (see the end of the first test).
        /// </summary>
        static YKPlatform Platform(int index) { return GameManager.SelectPlatform(index); }

        // Hops onto the next platform and waits until the player is on it (or 3 s).
        static void Hop()
        {
            // Waits at most 60 × 0.05 s = 3 s and never fails by itself. Callers check the
            // platform index afterwards.
            int from = GameManager.CurrentPlatformIndex;
            Do("hold " + F(HoldToLand(GameManager.NextPlatform)));
            for (int i = 0; i < 60 && GameManager.CurrentPlatformIndex == from; i++)
            {
                Do("wait 0.05");
            }
        }

        // Seed 8: two hops, and the platform ahead is a path platform (type13), set moving by the landing.
        static YKPlatform PathPlatformAhead()
        {
            // The fixed seed makes the platform sequence repeatable. It must be set before
            // StartGame, and the asserted types hold only for this seed.
            UnityEngine.Random.InitState(8);
            StartGame();
            Hop();
            Hop();
            return GameManager.NextPlatform;
        }

        // A jump that falls short, into the gap before the next platform; waits for its end.
        static void FallShort()
        {
            // Aims midway between child 1 of the current platform and child 0 of the next one, so
            // the jump comes down in the gap.
            float gapX = (GameManager.CurrentPlatform.transform.GetChild(1).position.x + GameManager.NextPlatform.transform.GetChild(0).position.x) / 2;
            Do("hold " + F(HoldFor(gapX)));
            // Four seconds is enough for the fall and whatever follows it to finish.
            Do("wait 4");
        }

        // A hop: the hold's reach, the score by distance, the score text, the view, the platforms.
        [Fact]
        public void AHopScoresItsDistanceAndMovesTheViewAndThePlatformsOn()
        {
            StartGame();
            float startX = GameManager.Player.transform.position.x;
            float viewX = Camera.main.transform.position.x;
            int lastAhead = GameManager.createPlatformIndex;
            YKPlatform target = GameManager.NextPlatform;
            YKGUIManager.Instance.IsRefresh = false; // as when Unity starts the GUI before the game
            Do("wait 0.1");

            Hop();
            Assert.Same(target, GameManager.CurrentPlatform);
            float x = GameManager.Player.transform.position.x;
            Assert.InRange(x, target.GetPlatformCenter().x - 0.3f, target.GetPlatformCenter().x + 0.3f);
            int score = GameManager.GamePoints;
            // The score is the distance × 100, truncated, with ±1 for rounding. Example: a hop of
            // 2.345 units gives 234, and 233 to 235 pass.
            Assert.InRange(score, (int)((x - startX) * 100) - 1, (int)((x - startX) * 100) + 1);
            Assert.DoesNotContain("Canvas/Point: " + score, Do("show")); // still counting up
            Do("wait 1");
            Assert.Contains("Canvas/Point: " + score, Do("show"));
            // The camera has to move more than 3 units, not just start moving.
            Assert.True(Camera.main.transform.position.x > viewX + 3);
            Assert.True(GameManager.createPlatformIndex > lastAhead);

            Hop();
            Hop();
            // After three hops platform 0 has been removed, so its lookup is null.
            Assert.Null(Platform(0)); // far behind: gone
        }

        // The reach grows with the hold up to 1.5 s, no further.
        [Fact]
        public void TheReachGrowsWithTheHoldUpToOneAndAHalfSeconds()
        {
            float[] reach = new float[3];
            float[] holds = { 0.75f, 1.5f, 3f };
            // Each hold starts from the same seed and the same start, so the only thing that
            // differs is the hold.
            for (int i = 0; i < holds.Length; i++)
            {
                UnityEngine.Random.InitState(7);
                StartGame();
                float startX = GameManager.Player.transform.position.x;
                Do("hold " + F(holds[i]));
                // The reach is read 0.5 s after the hold, with the same wait for all three holds.
                Do("wait 0.5");
                reach[i] = GameManager.Player.transform.position.x - startX;
            }
            // Doubling the hold from 0.75 s to 1.5 s must add at least 0.3 units.
            Assert.True(reach[1] > reach[0] + 0.3f);
            // A 3 s hold lands within 0.1 of a 1.5 s hold, so the reach stops growing at 1.5 s.
            Assert.InRange(reach[2], reach[1] - 0.1f, reach[1] + 0.1f);
        }

        // The difficulty follows the score, and the new platforms follow the difficulty.
        [Fact]
        public void TheDifficultyFollowsTheScoreAndTheNewPlatformsFollowIt()
        {
            StartGame();
            // These values pair up across each boundary: 12000, 20000 and 45000 are the first
            // scores of normal, hard and god. Between hard and veryHard, only 35000 and 42000 are
            // pinned.
            int[] points = { 11999, 12000, 19999, 20000, 35000, 42000, 44999, 45000 };
            string[] states = { "easy", "normal", "normal", "hard", "hard", "veryHard", "veryHard", "god" };
            for (int i = 0; i < points.Length; i++)
            {
                GameManager.SetGamePoints(points[i]);
                Do("wait 0.1");
                Assert.Contains("state: " + states[i], Do("show"));
            }
            // Platforms up to this index already exist before the hop, and the ones after it are
            // made while the state is god.
            int lastEasy = GameManager.createPlatformIndex;
            Hop();
            YKEnum.PlatformType[] easy = { YKEnum.PlatformType.type1, YKEnum.PlatformType.type2, YKEnum.PlatformType.type3, YKEnum.PlatformType.type4, YKEnum.PlatformType.type13 };
            YKEnum.PlatformType[] god = { YKEnum.PlatformType.type5, YKEnum.PlatformType.type6, YKEnum.PlatformType.type8, YKEnum.PlatformType.type9,
                YKEnum.PlatformType.type11, YKEnum.PlatformType.type12, YKEnum.PlatformType.type14, YKEnum.PlatformType.type15 };
            Assert.True(GameManager.createPlatformIndex > lastEasy);
            for (int i = GameManager.CurrentPlatformIndex; i <= GameManager.createPlatformIndex; i++)
            {
                // Platforms made before the score changed must be easy types, and later ones god
                // types.
                Assert.Contains(Platform(i).PlatformType, i <= lastEasy ? easy : god);
            }
        }

        // After a landing the platform ahead may rise or sink (seed 31: it sinks).
        [Fact]
        public void ThePlatformAheadMayRiseOrSink()
        {
            UnityEngine.Random.InitState(31);
            StartGame();
            Hop();
            YKPlatform ahead = GameManager.NextPlatform;
            float y = ahead.transform.position.y;
            Do("wait 3.5");
            // The rise or fall is between 0.3 and 1 unit either way, so the sign is not checked.
            Assert.InRange(Mathf.Abs(ahead.transform.position.y - y), 0.3f, 1f);
        }

        // A path platform (type13-15) ahead moves up, back and down, pausing at each stop (seed 8).
        [Fact]
        public void APathPlatformMovesUpAndDown()
        {
            YKPlatform path = PathPlatformAhead();
            Assert.True(path.PlatformType >= YKEnum.PlatformType.type13);
            float y = path.transform.position.y;
            Do("wait 3");
            // Precision 1 compares after rounding to one decimal. Each leg of 3 or 4 s includes
            // the pause at the stop.
            Assert.Equal(y + 2, path.transform.position.y, 1);
            Do("wait 4");
            Assert.Equal(y, path.transform.position.y, 1);
            Do("wait 4");
            Assert.Equal(y - 2, path.transform.position.y, 1);
        }

        // The kid who lands on a moving platform stays on it (the contact's friction) and hops on (seed 8).
        [Fact]
        public void TheKidStaysOnAMovingPlatformAndHopsOnFromIt()
        {
            YKPlatform path = PathPlatformAhead();
            Do("wait 2"); // up and waiting there
            Assert.True(path.hasAnimation);
            Hop();
            Assert.Same(path, GameManager.CurrentPlatform);
            Do("wait 2");
            Assert.True(GameManager.Player.CheckInPos2Pos(path));
            // Precision 0 rounds to whole units. The player stands 0.5 above the platform's
            // center.
            Assert.Equal(path.GetPlatformCenter().y + 0.5f, GameManager.Player.transform.position.y, 0);
            int index = GameManager.CurrentPlatformIndex;
            Hop();
            Assert.Equal(index + 1, GameManager.CurrentPlatformIndex);
        }

        // A cracked platform (type10-12) shakes, then falls with the player on it (seed 625, hard).
        [Fact]
        public void ACrackedPlatformShakesThenFallsWithThePlayer()
        {
            UnityEngine.Random.InitState(625);
            StartGame();
            GameManager.SetGamePoints(20000);
            for (int i = 0; i < 4; i++)
            {
                Hop();
            }
            YKPlatform cracked = GameManager.CurrentPlatform;
            Assert.InRange(cracked.PlatformType, YKEnum.PlatformType.type10, YKEnum.PlatformType.type12);
            Vector3 at = cracked.transform.position;
            Do("wait 2");
            Assert.NotEqual(at, cracked.transform.position);
            // Shaking moves the platform without changing its height, to one decimal.
            Assert.Equal(at.y, cracked.transform.position.y, 1);
            Do("wait 2");
            // After 4 s both the platform and the player are more than 2 units below where the
            // platform started.
            Assert.True(cracked.transform.position.y < at.y - 2);
            Assert.True(GameManager.Player.transform.position.y < at.y - 2);
            Do("wait 3");
            Assert.Contains("lives: 0", Do("show"));
        }

        // A balance platform (type7-9) lets go of the player after a moment (seed 4, hard).
        [Fact]
        public void ABalancePlatformLetsGoOfThePlayer()
        {
            UnityEngine.Random.InitState(4);
            StartGame();
            GameManager.SetGamePoints(20000);
            for (int i = 0; i < 5; i++)
            {
                Hop();
            }
            Assert.InRange(GameManager.CurrentPlatform.PlatformType, YKEnum.PlatformType.type7, YKEnum.PlatformType.type9);
            Rigidbody2D body = GameManager.Player.GetComponent<Rigidbody2D>();
            Do("wait 0.5");
            // Just after landing, the player's x is frozen.
            Assert.True((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0);
            Do("wait 1");
            // After 1.5 s only rotation stays frozen, so the player can move in x again.
            Assert.Equal(RigidbodyConstraints2D.FreezeRotation, body.constraints);
        }

        // Falls: a life lost and the crab comes back; then the result panel, the ranking, the best, the name.
        [Fact]
        public void AFallCostsALifeAndTheLastOneOpensTheResultPanel()
        {
            Game.Boot("MainScreen");
            // This is set before GoAdventure, so the run starts with two lives.
            Freeman.HaveMonsters[(int)YKEnum.MonsterType.monsterCrab] = 1; // the crab partner: a second life
            // These two ranking entries bracket the run's score, which should land in Row1 between
            // them.
            Freeman.AddGamePoint(5000);
            Freeman.AddGamePoint(100);
            // The best stays 5000 because the run scores less.
            Freeman.HightestGamePoint = 5000;
            Do("wait 3");
            Do("click YKMainScreen.GoAdventure");
            Do("wait 3");
            Assert.Contains("lives: 2", Do("show"));
            Hop();
            Hop();
            int score = GameManager.GamePoints;
            for (int i = 3; i <= 5; i++)
            {
                Assert.Equal(YKEnum.PlatformType.type13, Platform(i).PlatformType); // path platforms: no respawn there
            }

            FallShort();
            string shown = Do("show");
            Assert.Contains("lives: 1", shown);
            Assert.Contains("player: MonsterCrabPlayer(Clone)", shown);
            // Platforms 3 to 5 are path platforms, so platform 6 is the first that can take the
            // respawn.
            Assert.Contains("on platform 6", shown);
            Assert.True(GameManager.Player.CheckInPos2Pos(GameManager.CurrentPlatform));
            Assert.Equal(GameManager.CurrentPlatform.GetPlatformCenter().y + 0.5f, GameManager.Player.transform.position.y, 1);

            FallShort();
            shown = Do("show");
            Assert.Contains("open: HiddenBoxRoom", shown);
            Assert.Contains("HiddenBoxRoom/Score/Text: " + score, shown);
            Assert.Contains("Row0/Score: 5000", shown);
            Assert.Contains("Row1/Score: " + score, shown);
            Assert.Contains("Row2/Score: 100", shown);
            Assert.Contains("best: 5000", shown);
            // Only three of the four typed letters are kept as the name of the run's row.
            Do("type ABCD");
            Assert.Equal("ABC", Freeman.ScoreRankList[1].RankName);
        }

        // The rescue partner BaDa, owned and not yet used, carries a falling player back once.
        [Fact]
        public void BaDaOwnedRescuesAFallingPlayerOnce()
        {
            StartGame();
            // This is set after StartGame. The next two falls show that the rescue works once
            // only.
            Freeman.HaveMonsters[(int)YKEnum.MonsterType.monsterBada] = 1;
            YKPlatform start = GameManager.CurrentPlatform;
            FallShort();
            Do("wait 2"); // carried back, let go over the platform
            Assert.Contains("lives: 1", Do("show"));
            Assert.Same(start, GameManager.CurrentPlatform);
            Assert.True(GameManager.Player.CheckInPos2Pos(start));

            // The rescue is used up and there is no crab, so this fall ends the game.
            FallShort();
            Assert.Contains("lives: 0", Do("show"));
        }

        // No platform to stand on ahead (all path platforms), the first ones already gone: the
        // second life starts on a new platform after the last (seed 17).
        [Fact]
        public void WithNoPlatformToStandOnAheadTheSecondLifeStartsOnANewOne()
        {
            UnityEngine.Random.InitState(17);
            Game.Boot("MainScreen");
            Freeman.HaveMonsters[(int)YKEnum.MonsterType.monsterCrab] = 1;
            Do("wait 3");
            Do("click YKMainScreen.GoAdventure");
            Do("wait 3");
            for (int i = 0; i < 4; i++)
            {
                Hop();
            }
            Assert.Null(Platform(0));
            int last = GameManager.createPlatformIndex;
            // Every platform ahead is type7 or above, and none of them is taken for the respawn.
            for (int i = GameManager.CurrentPlatformIndex + 1; i <= last; i++)
            {
                Assert.True(Platform(i).PlatformType >= YKEnum.PlatformType.type7);
            }

            FallShort();
            // The new platform comes right after the last existing one, and it is type1.
            Assert.Contains("on platform " + (last + 1) + " (type1)", Do("show"));
            Assert.True(GameManager.Player.CheckInPos2Pos(GameManager.CurrentPlatform));
        }

        // A near miss: a hop that comes down inside the next platform's corner, short of
        // the part the game counts, finds no top there: the kid falls and the game ends.
        [Fact]
        public void ANearMissFallsAndEndsTheGame()
        {
            UnityEngine.Random.InitState(7);
            StartGame();
            YKPlatform next = GameManager.NextPlatform;
            // Added to the center, this offset aims at child 0's x plus half the left corner
            // width.
            Do("hold " + F(HoldToLand(next, next.conerLeftWidth / 2 - (next.GetPlatformCenter().x - next.transform.GetChild(0).position.x))));
            Do("wait 4");
            string shown = Do("show");
            Assert.Contains("lives: 0", shown);
            Assert.Contains("open: HiddenBoxRoom", shown);
        }

        // The result buttons: retry, green coins, one more chance, back to the main screen; the
        // first-ads hint at the first game over only.
        [Fact]
        public void TheResultButtonsRetryRewardGiveAChanceAndLeave()
        {
            StartGame();
            Hop();
            FallShort();
            // The hint is fully shown at the first game over.
            Assert.Equal(1, GameManager.FirstAdsAlertTrans.GetComponent<CanvasGroup>().alpha, 2);
            Do("click YKGameManager.Retry");
            Do("wait 1.5");
            string shown = Do("show");
            Assert.Contains("scene: Scene1", shown);
            Assert.Contains("score: 0", shown);
            Assert.Contains("open: -", shown);
            Assert.Contains("player: Player(Clone)", shown);

            FallShort();
            // The hint stays hidden at the second game over in the same session.
            Assert.Equal(0, GameManager.FirstAdsAlertTrans.GetComponent<CanvasGroup>().alpha, 2);
            int green = Freeman.CoinGreen;
            Do("click YKGameManager.GoToHome");
            // Single requires exactly one line with the added coins.
            string added = Do("show").Split('\n').Single(l => l.Contains("CoinAdd/Text: +"));
            int reward = int.Parse(added.Substring(added.IndexOf('+') + 1));
            // The reward is random within 10 to 20.
            Assert.InRange(reward, 10, 20);
            Do("wait 2.1");
            // The coins are credited only after the animation, so the wait is needed before the
            // check.
            Assert.Equal(green + reward, Freeman.CoinGreen);

            Do("click YKScoreBox.HiddenBoxRoom"); // the chance button closes the panel and gives the chance
            Do("click YKGameManager.AdsRewardOneChance");
            Do("wait 1.5");
            Assert.Contains("player: Player(Clone)", Do("show"));
            int index = GameManager.CurrentPlatformIndex;
            Hop();
            Assert.Equal(index + 1, GameManager.CurrentPlatformIndex);

            FallShort();
            Do("click YKGameManager.GoToMainScreen");
            Do("wait 1");
            Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
        }

        // A result button clicked while the game runs throws in the script: logged, the game goes on.
        [Fact]
        public void AResultButtonClickedMidGameIsLoggedAndTheGameGoesOn()
        {
            StartGame();
            YKScoreBox.Instance = null; // as in a new run: the panel never opened (an earlier test's stays set)
            Do("click YKGameManager.GoToMainScreen");
            // Exactly one error is logged, and it is cleared because it is expected.
            Assert.IsType<System.NullReferenceException>(Engine.Errors.Single());
            Engine.Errors.Clear();
            Hop();
            Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
            // Index 1 shows that the hop after the error still counted.
            Assert.Equal(1, GameManager.CurrentPlatformIndex);
        }

        // GamePause stops time mid-jump; a second one goes on from there.
        [Fact]
        public void GamePauseStopsTimeAndASecondGoesOn()
        {
            StartGame();
            Do("hold " + F(HoldToLand(GameManager.NextPlatform)));
            Do("wait 0.2");
            Do("click YKGameManager.GamePause");
            Vector3 at = GameManager.Player.transform.position;
            Do("wait 2");
            Assert.Contains("paused", Do("show"));
            // The position is exactly equal, not just close, because nothing moves while paused.
            Assert.Equal(at, GameManager.Player.transform.position);

            Do("click YKGameManager.GamePause");
            Do("wait 2");
            Assert.DoesNotContain("paused", Do("show"));
            // The jump cut by the pause still lands on platform 1.
            Assert.Equal(1, GameManager.CurrentPlatformIndex);
        }

        // CollectBox slides the box bar out and back; a tap while it moves is ignored.
        [Fact]
        public void CollectBoxSlidesTheBarOutAndBack()
        {
            StartGame();
            RectTransform box = (RectTransform)YKGUIManager.Instance.BoxCollection.GetChild(0);
            float x = box.anchoredPosition.x;
            Do("click YKGUIManager.CollectBox");
            Do("wait 0.5");
            Do("click YKGUIManager.CollectBox"); // still moving: ignored
            Do("wait 1");
            // The bar slides 600 units left. Had the second tap counted, it would have sent the
            // bar back.
            Assert.Equal(x - 600, box.anchoredPosition.x, 1);
            Do("click YKGUIManager.CollectBox");
            Do("wait 1.5");
            Assert.Equal(x, box.anchoredPosition.x, 1);
        }

        // YKMomController (in no scene) follows the player six units behind.
        [Fact]
        public void MomFollowsThePlayerSixUnitsBehind()
        {
            StartGame();
            YKMomController mom = new GameObject("Mom").AddComponent<YKMomController>();
            Hop();
            Do("wait 0.5");
            // Precision 2 for x and 3 for y: the mom keeps to the line y = 0.
            Assert.Equal(GameManager.Player.transform.position.x - 6, mom.transform.position.x, 2);
            Assert.Equal(0, mom.transform.position.y, 3);
        }
    }
}
