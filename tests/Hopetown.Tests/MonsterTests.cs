/*
 * Plays Scene1 through the host commands and checks what the game does with flowers, hurt grass,
 * monsters, talk, weather, achievements, the gift box, first-time hints and the shadow background.
 * Things for the player to meet are either placed on the next platform before a jump, using Put
 * and OnStand, or come from the game's own spawning under a Random seed set before StartGame.
 * JumpToNext and HoldToLand from GameTest then carry the player onto them. Results are read from
 * the show text, from YKFreeman's save data and from live objects; a destroyed Unity object
 * compares equal to null, which is how removal is checked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using YKEnum;

namespace Hopetown.Tests
{
    // Scene1's flowers, hurts, monsters, talk, weather, achievements, gift box, hints and shadows.
    // Monsters, flowers and hurts come either from a seed (the game spawns them) or from the game's own
    // prefabs placed on a platform ahead the way YKPlatform's Create* methods place them.
    public class MonsterTests : GameTest
    {
        /// <summary>A copy of the game's prefab at that height above the platform's centre.</summary>
        static T Put<T>(T prefab, YKPlatform platform, float height) where T : Component
        {
            // No parent is set: only the position comes from the platform, its centre plus the
            // given height.
            T thing = Object.Instantiate(prefab);
            thing.transform.position = platform.GetPlatformCenter() + new Vector3(0, height, 0);
            return thing;
        }

        /// <summary>A flower or hurt on the platform's middle stand, as CreatePlatformFlower / CreateHurtGrass do.</summary>
        static T OnStand<T>(T prefab, YKPlatform platform) where T : Component
        {
            // Child 2 of a platform holds its stands. The middle one is childCount / 2 (stand 1 of
            // 3, stand 2 of 4), and a local position of zero puts the thing at that stand's
            // origin.
            Transform stands = platform.transform.GetChild(2);
            T thing = Object.Instantiate(prefab);
            thing.transform.SetParent(stands.GetChild(stands.childCount / 2));
            thing.transform.localPosition = Vector3.zero;
            return thing;
        }

        static void Tap(Component thing)
        {
            // Taps at the thing's world position, written with F, so the command carries three
            // invariant decimals.
            Do("tap " + F(thing.transform.position.x) + " " + F(thing.transform.position.y));
        }

        /// <summary>
        /// Hints fade by sprite alpha, so only alpha above 0.9 counts as shown and a hint partway
        /// through its fade does not.
        /// </summary>
        static bool Shown(Transform hint) { return hint.GetComponent<SpriteRenderer>().color.a > 0.9f; }

        // Whose talk box shows words: the monster's or the player's object name, "" for none.
        static string TalkBox()
        {
            // Words are sprites whose parent is named Dialogue(Clone); three levels above that
            // parent is the speaker's object. Only the first match found is reported.
            SpriteRenderer word = Object.FindObjectsOfType<SpriteRenderer>()
                .FirstOrDefault(r => r.transform.parent != null && r.transform.parent.name == "Dialogue(Clone)");
            return word == null ? "" : word.transform.parent.parent.parent.name;
        }

        // The achievement banners YKPushAch shows over that time, by their icon, each banner once.
        static List<string> BannersDuring(float seconds)
        {
            // Samples every 0.2 s of engine time. A banner Transform counts once however many
            // samples see it, and its icon's sprite name (the Image on child 0) is recorded in the
            // order first seen.
            Transform push = YKPushAch.Instance.transform;
            HashSet<Transform> seen = new HashSet<Transform>();
            List<string> icons = new List<string>();
            for (float t = 0; t < seconds; t += 0.2f)
            {
                Assert.InRange(push.childCount, 0, 1); // one banner at a time, the others wait their turn
                for (int i = 0; i < push.childCount; i++)
                {
                    if (seen.Add(push.GetChild(i)))
                    {
                        icons.Add(push.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);
                    }
                }
                Do("wait 0.2");
            }
            return icons;
        }

        // ---- flowers ---------------------------------------------------------------------------

        [Fact]
        public void RedAndGreenFlowersAddTheirCoinsToTheCounters()
        {
            StartGame();
            YKPlatform next = GameManager.NextPlatform;
            // The platform is emptied so that only the two placed flowers count; per the asserts,
            // [1] adds to Coin and [5] adds to CoinGreen.
            next.ClearPlatform();
            YKPlatformFlower red = OnStand(GameManager.FlowerPerfab[1], next);
            YKPlatformFlower green = OnStand(GameManager.FlowerPerfab[5], next);
            int coin = Freeman.Coin, greenCoin = Freeman.CoinGreen;

            JumpToNext();
            Assert.Equal(coin + red.CoinAdd, Freeman.Coin);
            Assert.Equal(greenCoin + green.CoinAdd, Freeman.CoinGreen);
            string shown = Do("show");
            // The Coin counter shows what was won this game, the total minus StartCoin; the green
            // counter equals this flower's CoinAdd alone, since no other green was won.
            Assert.Contains("Canvas/Coin: " + (Freeman.Coin - GameManager.StartCoin), shown);
            Assert.Contains("Canvas/CoinGreen: " + green.CoinAdd, shown);
            Assert.True(red == null && green == null); // picked, they fade away
        }

        // A stand holds one thing: flowers go around a grass collection and each other, and hurt
        // grass around the flowers, whether the flowers came one here and there or on every stand.
        [Fact]
        public void FlowersGrassAndHurtsNeverShareAStand()
        {
            StartGame();
            GameManager.SetGamePoints(42000); // very hard: grass collections on type5/6
            Do("wait 0.1");
            List<YKPlatform> platforms = new List<YKPlatform>();
            for (int i = 0; i < 200; i++)
            {
                // Two hundred platforms alternate between PlatformPerfab[0] and [4] (i % 2 * 4)
                // and are set 10 units apart at y = -100. The game's own setup fills them, and 0.1
                // s of running lets it finish.
                platforms.Add(Object.Instantiate(GameManager.PlatformPerfab[i % 2 * 4], new Vector3(i * 10, -100, 0), Quaternion.identity));
            }
            Do("wait 0.1");
            foreach (YKPlatform platform in platforms)
            {
                Transform stands = platform.transform.GetChild(2);
                for (int i = 0; i < stands.childCount; i++)
                {
                    // A stand with two children would mean two things were put on it.
                    Assert.InRange(stands.GetChild(i).childCount, 0, 1);
                }
            }
        }

        // ---- coin achievements, the banner queue, the hats at 15 and 20 -------------------

        [Fact]
        public void CoinAchievementsQueueOneBannerEachAndUnlockTheHatsAt15And20()
        {
            StartGame();
            // With achievements 0 to 8 and 16 to 19 already done (13 in all), only the coin and
            // green ones remain to reach the 15 and 20 that the two hats need.
            foreach (int done in new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 16, 17, 18, 19 })
            {
                Freeman.AchievementList[done] = true;
            }
            // Two short of 300 red coins, so one red flower crosses 50, 100, 200 and 300 in a
            // single landing: 13 + 4 = 17 done, past 15 for Leifen but short of 20 for King.
            Freeman.Coin = GameManager.StartCoin + 298;
            Freeman.CoinGreen = GameManager.StartGreenCoin + 28;
            GameManager.NextPlatform.ClearPlatform();
            OnStand(GameManager.FlowerPerfab[1], GameManager.NextPlatform); // +2 red: 50, 100, 200 and 300 at once

            JumpToNext();
            Assert.True(Freeman.allHatList[(int)PlayerHatType.Leifen]); // 17 done
            Assert.False(Freeman.allHatList[(int)PlayerHatType.King]);
            // Thirteen seconds lets all four banners show one after the other.
            Assert.Equal(new[] { "ach9", "ach10", "ach11", "ach12" }, BannersDuring(13)); // one after the other
            GameManager.NextPlatform.ClearPlatform();
            OnStand(GameManager.FlowerPerfab[1], GameManager.NextPlatform); // red again: nothing new
            OnStand(GameManager.FlowerPerfab[4], GameManager.NextPlatform); // +2 green: 10, 20 and 30

            JumpToNext();
            // Green went from 28 to 30, crossing 10, 20 and 30: 17 + 3 = 20, so King unlocks, with
            // three more banners.
            Assert.True(Freeman.allHatList[(int)PlayerHatType.King]); // 20 done
            Assert.Equal(new[] { "ach13", "ach14", "ach15" }, BannersDuring(10));
        }

        // The 15th queues the FirstGetHat banner and records it: shown once, and counted.
        [Fact]
        public void TheFifteenthAchievementQueuesTheFirstGetHatBannerOnceAndRecordsIt()
        {
            StartGame();
            // Fourteen done, so the red flower's crossing of 50 makes the fifteenth. That adds
            // FirstGetHat, for 14 + 1 + 1 = 16, and its banner comes after ach9.
            foreach (int done in new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 16, 17, 18, 19, 20 })
            {
                Freeman.AchievementList[done] = true;
            }
            Freeman.Coin = GameManager.StartCoin + 48;
            GameManager.NextPlatform.ClearPlatform();
            OnStand(GameManager.FlowerPerfab[1], GameManager.NextPlatform); // +2 red: 50

            JumpToNext();
            Assert.Equal(new[] { "ach9", "ach22" }, BannersDuring(10));
            Assert.True(Freeman.AchievementList[(int)AchieventEnum.FirstGetHat]);
            Assert.Equal(16, Freeman.AchievementList.Count(done => done));
        }

        // ---- hurts and the snow monster's shield ------------------------------------------------

        [Fact]
        public void HurtGrassKillsThePlayer()
        {
            StartGame();
            // The hurt sits on the middle stand of the next platform. Landing there takes the only
            // life, and 2 s later show reports no lives and the HiddenBoxRoom page open.
            OnStand(GameManager.HurtPerfab[0], GameManager.NextPlatform);
            JumpToNext();
            Do("wait 2");
            string shown = Do("show");
            Assert.Contains("lives: 0", shown);
            Assert.Contains("open: HiddenBoxRoom", shown);
        }

        [Fact]
        public void ASnowMonsterFollowsAndItsShieldTakesTheNextHurt()
        {
            StartGame();
            // Placed 1.5 over the next platform's centre. Landing by it attaches a YKDefine shield
            // as a child of the player, and the monster keeps within 2 units of the player.
            YKMonsterSnow snow = Put(GameManager.MonsterSnowPerfab, GameManager.NextPlatform, 1.5f);
            JumpToNext();
            YKDefine shield = Object.FindObjectOfType<YKDefine>();
            Assert.NotNull(shield);
            Assert.Same(GameManager.Player.transform, shield.transform.parent);
            Assert.InRange(Vector3.Distance(snow.transform.position, GameManager.Player.transform.position), 0, 2);

            // With the shield, landing on hurt grass leaves the life in place and the player
            // standing on platform index 2, while the shield and the snow monster are both
            // destroyed.
            OnStand(GameManager.HurtPerfab[1], GameManager.NextPlatform);
            JumpToNext();
            Assert.Contains("lives: 1", Do("show"));
            Assert.Equal(2, GameManager.CurrentPlatformIndex);
            Assert.True(shield == null && snow == null);
        }

        // ---- the mosquito -----------------------------------------------------------------------

        [Fact]
        public void AMosquitoFollowsForThirtySecondsAndFillsThePlatformsAheadWithFlowers()
        {
            StartGame();
            YKMonsterMosquito mosquito = Put(GameManager.MonsterMosquitoPerfab, GameManager.NextPlatform, 2.5f);
            // Set by hand, since Put only positions the prefab.
            mosquito.currentPlatform = GameManager.NextPlatform;
            JumpToNext();
            Assert.Same(mosquito, GameManager.FollowMos);
            // The platforms ahead are those of type6 or lower whose child 0 lies right of
            // CameraBoundsMaxX. Every stand on each of them must hold exactly one thing.
            YKPlatform[] ahead = Enumerable.Range(0, GameManager.PlatformCollection.childCount)
                .Select(i => GameManager.PlatformCollection.GetChild(i).GetComponent<YKPlatform>())
                .Where(p => p.PlatformType <= PlatformType.type6 && p.transform.GetChild(0).position.x > YKCameraController.CameraBoundsMaxX).ToArray();
            Assert.NotEmpty(ahead);
            foreach (YKPlatform platform in ahead)
            {
                Transform stands = platform.transform.GetChild(2);
                Assert.All(Enumerable.Range(0, stands.childCount), i => Assert.Equal(1, stands.GetChild(i).childCount));
            }

            JumpToNext();
            Assert.InRange(Vector3.Distance(mosquito.transform.position, GameManager.Player.transform.position), 0, 2);
            // Still there 26 s after the second jump and gone 5 s later, with UseMonsterMosquito
            // cleared when it leaves.
            Do("wait 26");
            Assert.False(mosquito == null);
            Do("wait 5");
            Assert.True(mosquito == null); // flown off
            Assert.False(GameManager.UseMonsterMosquito);
        }

        // ---- snails, flies and crabs ahead --------------------------------------------------------

        static void OnTheNextPlatform(Component monster)
        {
            YKPlatform next = GameManager.NextPlatform;
            // Children 0 and 1 of a platform bound its x range, and the monster must stand within
            // it.
            Assert.InRange(monster.transform.position.x, next.transform.GetChild(0).position.x, next.transform.GetChild(1).position.x);
        }

        // Snails once the game is hard (seed 1); a fly at any state, where no other monster is (seed 17).
        [Fact]
        public void SnailsAndFliesAppearOnThePlatformsAheadOnceTheGameIsHard()
        {
            // Seed 1 with 20000 points gives a hard game with a snail on the next platform after
            // two jumps. StartGame boots Scene1 again, and seed 17 then gives a fly there while
            // the game is still easy.
            UnityEngine.Random.InitState(1);
            StartGame();
            GameManager.SetGamePoints(20000);
            JumpToNext();
            JumpToNext();
            Assert.Contains("state: hard", Do("show"));
            OnTheNextPlatform(Object.FindObjectOfType<YKMonsterSnail>());

            UnityEngine.Random.InitState(17);
            StartGame();
            JumpToNext();
            JumpToNext();
            Assert.Contains("state: easy", Do("show"));
            OnTheNextPlatform(Object.FindObjectOfType<YKMonsterFly>());
        }

        [Fact]
        public void ACrabAppearsAheadAndGivesALifeThatFollowsThePlayer()
        {
            // Seed 1947 with 20000 points puts a crab on the next platform after one jump; the
            // hold aims at the crab's x instead of the platform's centre.
            UnityEngine.Random.InitState(1947);
            StartGame();
            GameManager.SetGamePoints(20000);
            JumpToNext();
            YKMonsterCrab crab = Object.FindObjectOfType<YKMonsterCrab>();
            Assert.Same(GameManager.NextPlatform, crab.m_pPlatform); // it has dropped onto the platform ahead
            Do("hold " + F(HoldFor(crab.transform.position.x)));
            Do("wait 2");
            // Touching the crab adds a life. Its YKLife then stays within 0.1 of the player's
            // position plus its OffsetX and OffsetY.
            Assert.Contains("lives: 2", Do("show"));
            YKLife life = GameManager.FollowLife;
            Do("wait 2");
            Vector3 overHead = GameManager.Player.transform.position + new Vector3(life.OffsetX, life.OffsetY, 0);
            Assert.InRange(Vector3.Distance(life.transform.position, overHead), 0, 0.1f); // it keeps by the player
        }

        // ---- the fly ----------------------------------------------------------------------------

        [Fact]
        public void AFlyComesOutOfTheHoleDivesAtThePlayerAndLeaves()
        {
            StartGame();
            YKPlatform next = GameManager.NextPlatform;
            // Child 3 of a platform is its hole. The fly starts at the hole's child 1, and
            // StartFlyOut receives the hole's position and the platform's two x bounds.
            Transform hole = next.transform.GetChild(3);
            YKMonsterFly fly = Object.Instantiate(GameManager.MonsterFlyPerfab);
            fly.transform.position = hole.GetChild(1).position;
            fly.StartFlyOut(hole.position, next.transform.GetChild(0).position.x, next.transform.GetChild(1).position.x);
            Do("wait 1.2");
            // After 1.2 s the fly has come up to the hole's own y, checked to three places.
            Assert.Equal(hole.position.y, fly.transform.position.y, 3); // out of the hole, dancing over it

            // Landing there, the fly's dive takes the one life; 5 s later it has left and been
            // destroyed.
            JumpToNext();
            Do("wait 1");
            Assert.Contains("lives: 0", Do("show"));
            Do("wait 5");
            Assert.True(fly == null);
        }

        // ---- BaDa -------------------------------------------------------------------------------

        // The score never drops at lift-off (the landing just before the catch counts), and a
        // second flight measures from its own start.
        [Fact]
        public void BaDaCarriesThePlayerAheadAndTheFlightScores()
        {
            UnityEngine.Random.InitState(1); // the next platform is one BaDa can pick the player up from
            StartGame();
            for (int flight = 0; flight < 2; flight++)
            {
                while (GameManager.NextPlatform.PlatformType > PlatformType.directTwo) // BaDa picks up from type1-3 only
                {
                    // HoldToLand aims at the centre, so each hop lands on its platform, and the
                    // loop keeps hopping until a platform BaDa can fly from is next.
                    Do("hold " + F(HoldToLand(GameManager.NextPlatform)));
                    Do("wait 2");
                }
                YKPlatform next = GameManager.NextPlatform;
                // BaDa is placed 2.5 over the next platform and given that platform; the hold
                // carries the player through it, and 2 s later IsFly is set.
                YKMonsterBaDa bada = Put(GameManager.MonsterBaDaPerfab, next, 2.5f);
                bada.currentPlatform = next;
                Do("hold " + F(HoldToLand(next))); // through BaDa, then it catches the player on the platform
                Do("wait 2");
                Assert.True(GameManager.IsFly);
                // landed is the score at the catch. Over the 2 s lift-off the score is sampled
                // every 0.1 s and must never fall; after that, ReallyFly is set and the player
                // hangs two levels below BaDa.
                int landed = GameManager.GamePoints, points = landed;
                float x = GameManager.Player.transform.position.x;
                for (int i = 0; i < 20; i++) // the lift-off
                {
                    Do("wait 0.1");
                    Assert.True(GameManager.GamePoints >= points);
                    points = GameManager.GamePoints;
                }
                Assert.True(GameManager.ReallyFly);
                Assert.Same(bada.transform, GameManager.Player.transform.parent.parent);
                float y = bada.transform.position.y;

                float camX = Camera.main.transform.position.x;
                // A press at the camera's x followed by a drag 3 units up must lift BaDa by 2.5 to
                // 3.5 units within 0.2 s.
                Do("press " + F(camX) + " 0");
                Do("drag " + F(camX) + " 3");
                Do("wait 0.2");
                Assert.InRange(bada.transform.position.y, y + 2.5f, y + 3.5f);
                Do("release");

                Do("wait 22"); // 15 s of flight, then down to a platform ahead
                Assert.False(GameManager.IsFly);
                // The player ends on the current platform, past index 10. The points gained since
                // the catch must be within 300 of 100 per unit flown: 30 units flown allows 2700
                // to 3300.
                Assert.True(GameManager.Player.CheckInPos2Pos(GameManager.CurrentPlatform));
                Assert.True(GameManager.CurrentPlatformIndex > 10);
                float flown = GameManager.Player.transform.position.x - x;
                Assert.InRange(GameManager.GamePoints - landed, (int)(flown * 100) - 300, (int)(flown * 100) + 300);
            }
            // Both flags are checked only after both flights have run.
            Assert.True(Freeman.AchievementList[(int)AchieventEnum.FirstFly]);
            Assert.True(Freeman.FirstFlyTeach);
        }

        // ---- talk -------------------------------------------------------------------------------

        [Fact]
        public void TappingASnailStartsATalkThatEndsAndGivesTheGameBack()
        {
            UnityEngine.Random.InitState(5); // a talk the snail enjoys
            StartGame();
            Freeman.PlayerHat = PlayerHatType.Bucket; // the last hat
            GameManager.GetMonster(MonsterType.monsterSnail); // one at home: an enjoyed talk takes another out
            int love = Freeman.CurrentLovePoints[(int)MonsterType.monsterSnail];
            // Placed 0.2 over the next platform's centre and tapped before any jump.
            YKMonsterSnail snail = Put(GameManager.MonsterSnailPerfab, GameManager.NextPlatform, 0.2f);

            Tap(snail);
            Do("wait 3");
            // The talk shows the snail's box first, then the player's, then no box by 8 s. It
            // raises the snail's love by 1 and its count at home from 1 to 2.
            Assert.Contains("talking", Do("show"));
            Assert.Equal("MonsterSnail(Clone)", TalkBox());
            Do("wait 3");
            Assert.Equal("Player(Clone)", TalkBox());
            Do("wait 2");
            Assert.DoesNotContain("talking", Do("show"));
            Assert.Equal("", TalkBox());
            Assert.Equal(love + 1, Freeman.CurrentLovePoints[(int)MonsterType.monsterSnail]);
            Assert.Equal(2, Freeman.HaveMonsters[(int)MonsterType.monsterSnail]);

            // The game goes on: a single jump reaches platform index 1.
            JumpToNext();
            Assert.Equal(1, GameManager.CurrentPlatformIndex);
        }

        [Theory]
        [InlineData("mosquito")]
        [InlineData("snow")]
        [InlineData("crab")]
        [InlineData("bada")]
        public void AnUntouchedMonsterTalksThenLeavesAndThePlayerGoesOn(string kind)
        {
            StartGame();
            YKPlatform next = GameManager.NextPlatform;
            // The crab comes from MonsterGrabPerfab, 0.5 up; the mosquito and BaDa are placed 2.5
            // up and the snow monster 1.5 up. The explicit Put<YKMonster> gives all four branches
            // one type.
            YKMonster monster = kind == "mosquito" ? Put(GameManager.MonsterMosquitoPerfab, next, 2.5f)
                : kind == "snow" ? Put<YKMonster>(GameManager.MonsterSnowPerfab, next, 1.5f)
                : kind == "bada" ? Put<YKMonster>(GameManager.MonsterBaDaPerfab, next, 2.5f)
                : Put<YKMonster>(GameManager.MonsterGrabPerfab, next, 0.5f);
            if (monster is YKMonsterMosquito mosquito)
            {
                mosquito.currentPlatform = next;
            }
            Do("wait 0.5");
            // Tapped after a 0.5 s pause. Talking shows 2 s later and is over within 7 s more, by
            // which time the monster has gone.
            Tap(monster);
            Do("wait 2");
            Assert.Contains("talking", Do("show"));
            Do("wait 7");
            Assert.DoesNotContain("talking", Do("show"));
            Assert.True(monster == null);

            JumpToNext();
            Assert.Equal(1, GameManager.CurrentPlatformIndex);
        }

        // ---- weather --------------------------------------------------------------------------

        [Fact]
        public void TheWeatherTurnsFromSunToRainToSnowAndThePlatformsAheadTurnSnowy()
        {
            UnityEngine.Random.InitState(14); // rain within 30 s, snow 35 s later
            StartGame();
            Assert.Contains("weather: Sun", Do("show"));
            // In sun at least one cloud sprite is in the scene.
            Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("Cloud"));

            Do("wait 33");
            Assert.Contains("weather: Rain", Do("show"));
            Assert.NotEmpty(Object.FindObjectsOfType<YKRainPoint>());
            // GameManager's own AudioSource plays in rain and is stopped once snow starts.
            Assert.True(GameManager.GetComponent<AudioSource>().isPlaying); // the rain's sound
            Assert.True(Freeman.AchievementList[(int)AchieventEnum.FirstAdvInRain]);

            Do("wait 36");
            Assert.Contains("weather: Snow", Do("show"));
            Assert.NotEmpty(Object.FindObjectsOfType<YKSnowPoint>());
            Assert.False(GameManager.GetComponent<AudioSource>().isPlaying);
            Assert.True(Freeman.AchievementList[(int)AchieventEnum.FirstAdvInSnow]);
            YKPlatform[] platforms = Enumerable.Range(0, GameManager.PlatformCollection.childCount)
                .Select(i => GameManager.PlatformCollection.GetChild(i).GetComponent<YKPlatform>()).ToArray();
            // Checked both ways: every platform past the camera's edge has snowSprite, and none in
            // view has it.
            Assert.All(platforms, p => Assert.Equal(p.transform.GetChild(0).position.x > YKCameraController.CameraBoundsMaxX,
                p.GetComponent<SpriteRenderer>().sprite == p.snowSprite)); // those in view stay as they are
        }

        // ---- the gift box ------------------------------------------------------------------------

        [Fact]
        public void TappingAGiftBoxGivesGreenCoinsAndTheGameGoesOn()
        {
            StartGame();
            // The gift is made 1.3 over the next platform's centre and tapped at once.
            GameManager.CreateAdsGift(GameManager.NextPlatform.GetPlatformCenter() + new Vector3(0, 1.3f, 0));
            int green = Freeman.CoinGreen;
            Tap(GameManager.AdsGift);
            // The amount comes from the single show line with "Canvas/CoinAdd/Text: +" and must be
            // 10 to 20. After 2.5 s it is in CoinGreen and on the green counter.
            int added = int.Parse(Do("show").Split('\n').Single(l => l.Contains("Canvas/CoinAdd/Text: +")).Split('+')[1]);
            Assert.InRange(added, 10, 20);
            Do("wait 2.5");
            Assert.Equal(green + added, Freeman.CoinGreen);
            Assert.Contains("Canvas/CoinGreen: " + added, Do("show"));
            Assert.True(Shown(GameManager.OpenGiftAlertTrans) && Freeman.OpenGiftAlert); // the first-time hint

            Assert.True(GameManager.AdsGift == null); // gone after its fade: a press there is a jump
            JumpToNext();
            Assert.Equal(1, GameManager.CurrentPlatformIndex);
        }

        // ---- first-time hints ------------------------------------------------------------------

        [Fact]
        public void FirstTimeHintsShowOnceAndAreRemembered()
        {
            StartGame();
            // The hints come in order: tap-to-jump, recorded in the save within 5 s; then the
            // flowers' hint; then, once a snail is placed, the monster hint 5 s later; both flags
            // are set 4 s after that.
            Assert.True(Shown(GameManager.FirstTapJumpTrans));
            Do("wait 5");
            Assert.True(Freeman.FirstTapJump);
            Assert.True(Shown(GameManager.FirstMeetGrassTrans)); // flowers in view
            Put(GameManager.MonsterSnailPerfab, GameManager.NextPlatform, 0.2f);
            Do("wait 5");
            Assert.True(Shown(GameManager.FirstGetMonsterTrans)); // after the flowers' hint
            Do("wait 4");
            Assert.True(Freeman.FirstGetMonster && Freeman.FirstMeetGrass);
            // The quit command ends the run. Reload and a new StartGame then read the flags back,
            // and none of the three hints shows within 1 s, even with a snail placed.
            Do("quit");

            PlayerPrefs.Reload();
            StartGame();
            Put(GameManager.MonsterSnailPerfab, GameManager.NextPlatform, 0.2f);
            Do("wait 1");
            Assert.False(Shown(GameManager.FirstTapJumpTrans) || Shown(GameManager.FirstGetMonsterTrans) || Shown(GameManager.FirstMeetGrassTrans));
        }

        // ---- the shadow background -------------------------------------------------------------

        [Fact]
        public void ShadowsShiftWithTheCameraAndAShadowKidAndCloudsPass()
        {
            StartGame();
            YKShadowPlatform[] shadows = Object.FindObjectsOfType<YKShadowPlatform>();
            // The shadow platforms' local x is read before the jump; afterwards each must have
            // moved left by 0.15 times the camera's travel, within 0.05. Camera travel of 4 units
            // gives 0.6.
            float[] before = shadows.Select(s => s.transform.localPosition.x).ToArray();
            float camX = Camera.main.transform.position.x;
            JumpToNext();
            Do("wait 2");
            float shift = 0.15f * (Camera.main.transform.position.x - camX);
            // A shift over 0.5 needs more than 0.5 / 0.15, about 3.33 units, of camera travel.
            Assert.True(shift > 0.5f);
            for (int i = 0; i < shadows.Length; i++)
            {
                Assert.InRange(shadows[i].transform.localPosition.x, before[i] - shift - 0.05f, before[i] - shift + 0.05f);
            }

            // About 8 s after the jump a shadow cloud exists and moves more than a unit left in 1
            // s; 10 s later a shadow kid moves more than 2 units right in 2 s.
            Do("wait 6");
            YKShadowCloud cloud = Object.FindObjectOfType<YKShadowCloud>();
            float cloudX = cloud.transform.position.x;
            Do("wait 1");
            Assert.True(cloud.transform.position.x < cloudX - 1);

            Do("wait 10");
            YKShadowPlayer kid = Object.FindObjectOfType<YKShadowPlayer>();
            float kidX = kid.transform.position.x;
            Do("wait 2");
            Assert.True(kid.transform.position.x > kidX + 2);
        }
    }
}
