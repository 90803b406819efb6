/*
 * Drives the start, main and home screens through the host's typed commands (Boot, click, tap,
 * press, drag, wait, show) and checks the results two ways: in the text that "show" prints, and in
 * live objects reached through YKMainScreen.Instance, YKFreeman and the sound manager. Every test
 * starts from GameTest's fresh engine, empty save file and seeded Random, so the wallet asserted
 * without any earlier spending (4532 coins, 1171 green) is what an empty save starts with. Most
 * tests call OpenMainScreen first because the page buttons answer only once LoadingFinish is set.
 * Tests that reload MainScreen set Freeman.LastScreen first, which selects the way back from a
 * game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Hopetown.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using YKEnum;

namespace Hopetown.Tests
{
    // The start screen, the main screen's buttons and pages, the hat shop, the settings, the
    // way back from a game, the background scene, the save, and the calls kept for the family scene.
    public class MainScreenTests : GameTest
    {
        /// <summary>
        /// Read through Instance on every access, so after a scene reload it gives the new scene's
        /// main screen rather than one cached from before.
        /// </summary>
        static YKMainScreen Main { get { return YKMainScreen.Instance; } }
        /// <summary>
        /// Reached the same way GameTest reaches YKFreeman; the sound tests read SfxOn and MusicOn
        /// from it after each switch.
        /// </summary>
        static YKSoundManager Sound { get { return YKPersistentSingleton<YKSoundManager>.Instance; } }

        /// <summary>From the start screen to the main screen, its buttons answering.</summary>
        static void OpenMainScreen()
        {
            // Going through StartScreen rather than booting MainScreen directly follows the full
            // start-up path; the 2.7 s covers the 1.4 s fade and the load that follows by itself.
            Game.Boot("StartScreen");
            Do("wait 2.7");
            // Failing here when the wait was too short gives a clearer failure than a later click
            // that is silently ignored while the screen is still loading.
            Assert.True(Main.LoadingFinish);
        }

        /// <summary>
        /// Box indices match the PlayerHatType values the tests cast, for example Hat2 is Korean;
        /// Find returns null for a name that has no box.
        /// </summary>
        static Transform HatBox(int hat) { return Main.HatPage.Find("View/Content/Grid/Hat" + hat); }

        /// <summary>
        /// Uses activeSelf, the object's own flag, so a child counts as shown even if one of its
        /// parents is inactive.
        /// </summary>
        static bool Shown(Transform parent, string path) { return parent.Find(path).gameObject.activeSelf; }

        /// <summary>
        /// Local y is the unit the UI layouts move in, for example -110 for an opened menu section.
        /// </summary>
        static float Y(Transform t) { return t.localPosition.y; }

        /// <summary>
        /// The main screen's kid in world units; once the screen settles it rests at (-2.50,
        /// -6.60), as several tests assert.
        /// </summary>
        static Vector3 Kid { get { return Main.m_pPlayer.transform.position; } }

        [Fact]
        public void StartScreenFadesInThenMainScreenLoadsByItself()
        {
            Game.Boot("StartScreen");
            // Boot leaves the fader fully opaque; after 1.4 s its alpha is 0 while StartScreen is
            // still active, and 0.9 s more (2.3 s in all) is enough for MainScreen to load with no
            // input.
            Assert.Equal(1f, YKGUIManager.Instance.Fader.color.a);
            Do("wait 1.4");
            Assert.Equal(0f, YKGUIManager.Instance.Fader.color.a);
            Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
            Do("wait 0.9");
            Assert.Contains("scene: MainScreen", Do("show"));
        }

        [Fact]
        public void GoAdventureJumpsRightIntoTheGameOnceReadyAndOnlyOnce()
        {
            Game.Boot("MainScreen");
            Do("click YKMainScreen.GoAdventure"); // still loading: ignored
            Do("wait 0.6");
            // The resting position at 0.6 s shows that the click made during loading did not start
            // a jump.
            Assert.Contains("kid at (-2.50, -6.60)", Do("show"));

            // The first accepted click starts the jump; the GoFamily click right after it must not
            // turn the kid around.
            Do("click YKMainScreen.GoAdventure");
            Do("click YKMainScreen.GoFamily"); // a second tap: ignored
            Do("wait 0.4");
            // At 0.4 s the kid is right of x = 0 and above y = -6, so it is in the air heading
            // right, not home.
            Assert.True(Kid.x > 0 && Kid.y > -6f, Do("show"));
            // Three more seconds cover the rest of the jump and the load of Scene1.
            Do("wait 3");
            Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void GoFamilyJumpsLeftHomeWhereAPressMakesTheKidHopWithASpin()
        {
            Game.Boot("MainScreen");
            Do("click YKMainScreen.GoFamily");
            Do("wait 0.6");
            Assert.Contains("kid at (-2.50, -6.60)", Do("show"));

            // The mirror of the adventure test: once GoFamily is accepted, GoAdventure is ignored,
            // and x < -3 at 0.4 s shows a jump to the left.
            Do("click YKMainScreen.GoFamily");
            Do("click YKMainScreen.GoAdventure");
            Do("wait 0.4");
            Assert.True(Kid.x < -3f, Do("show"));
            Do("wait 1.5");
            Assert.Equal("HomeScreen", SceneManager.GetActiveScene().name);

            // HomeScreen's kid is found by its YKTextPlayer component; its child 0 carries the
            // spin, so the rotation is read there and not on the root.
            Transform kid = UnityEngine.Object.FindObjectOfType<YKTextPlayer>().transform;
            Vector3 start = kid.position;
            // Press then release with no wait between them acts as a quick tap; 0.2 s later the
            // kid is more than 1 unit up and its child is rotated.
            Do("press 0 0");
            Do("release");
            Do("wait 0.2");
            Assert.True(kid.position.y > start.y + 1f);
            Assert.NotEqual(0f, kid.GetChild(0).rotation.eulerAngles.z);
            // After 1.5 s the hop is over: the kid is more than 3 units to the right, back at its
            // starting height, and unrotated, each checked to two decimals.
            Do("wait 1.5");
            Assert.True(kid.position.x > start.x + 3f);
            Assert.Equal(start.y, kid.position.y, 2);
            Assert.Equal(0f, kid.GetChild(0).rotation.eulerAngles.z, 2);
        }

        // A press while the home kid is in the air does nothing; after landing it hops again.
        [Fact]
        public void HomeKidDoesNotHopAgainInTheAirButDoesAfterLanding()
        {
            Game.Boot("HomeScreen");
            Do("wait 1");
            Transform kid = UnityEngine.Object.FindObjectOfType<YKTextPlayer>().transform;
            // The floor is read only after the 1 s settle, so it is the resting height and not a
            // height partway through the boot.
            float floor = kid.position.y;
            Do("tap 0 0");
            Do("wait 0.3");
            Do("tap 0 0"); // in the air
            Do("wait 0.3");
            // At 0.6 s after the first tap the kid must be under floor + 2; the test uses that
            // bound to tell one hop from a hop begun again in the air.
            Assert.True(kid.position.y < floor + 2f, kid.position.y + " vs " + floor);
            Do("wait 1");
            Assert.Equal(floor, kid.position.y, 2);
            // After landing, a tap is accepted again: 0.2 s later the kid is more than 1 unit up.
            Do("tap 0 0");
            Do("wait 0.2");
            Assert.True(kid.position.y > floor + 1f);
        }

        [Fact]
        public void RankAndAchievementPagesOpenAndReturnMainPageBringsTheButtonsBack()
        {
            OpenMainScreen();
            // Two games of 900 and 300 are recorded. Naming entry 0 between the two calls ties ABC
            // to the 900 row, and because only two scores exist, show prints no Score2 line.
            Freeman.AddGamePoint(900);
            Freeman.ScoreRankList[0].RankName = "ABC";
            Freeman.AddGamePoint(300);

            Do("click YKMainScreen.GoRankPage");
            string shown = Do("show");
            Assert.Contains("open: RankPage", shown);
            Assert.Contains("RankPage/Scores/Score0: 900", shown);
            Assert.Contains("RankPage/Rows/Row0/Name: ABC", shown);
            Assert.Contains("RankPage/Scores/Score1: 300", shown);
            Assert.DoesNotContain("Score2:", shown);
            // While a page is open the main buttons are hidden; "open: -" in show means no page is
            // open, and both hidden buttons come back on return.
            Assert.False(Main.HatBtn.gameObject.activeSelf);

            Do("click YKMainScreen.ReturnMainPage");
            Assert.Contains("open: -", Do("show"));
            Do("click YKMainScreen.GoAchPage");
            Assert.Contains("open: AchPage", Do("show"));
            Do("click YKMainScreen.ReturnMainPage");
            Assert.Contains("open: -", Do("show"));
            Assert.True(Main.HatBtn.gameObject.activeSelf && Main.HighScoreBtn.gameObject.activeSelf);
        }

        [Fact]
        public void HatPageShowsOwnedWornAndLockedHatsAndATapWearsAnOwnedOne()
        {
            OpenMainScreen();
            // Marks Korean as owned directly in the save data before the page is built; hat 0
            // starts out as the worn one, so its box shows Select.
            Freeman.allHatList[(int)PlayerHatType.Korean] = true;
            Do("click YKMainScreen.GoHatPage");
            string shown = Do("show");
            Assert.True(Shown(HatBox(0), "Select"));
            // An owned box shows neither Lock nor a price line, while a locked one shows both, for
            // example hat 5 at 1200 red coins.
            Assert.False(Shown(HatBox(2), "Lock"));
            Assert.False(Shown(HatBox(2), "Select"));
            Assert.True(Shown(HatBox(5), "Lock"));
            Assert.Contains("Hat5/Price/RedCoinNum: 1200", shown);
            Assert.DoesNotContain("Hat2/Price", shown);

            // Tapping an owned hat wears it at once with no buy box: the Select mark moves from
            // box 0 to box 2, and show reports the Korean hat.
            Do("click Hat2/YKHatBox.TapSelect 2");
            Assert.True(Shown(HatBox(2), "Select"));
            Assert.False(Shown(HatBox(0), "Select"));
            Assert.Contains("hat: Korean", Do("show"));
            // The selected hat's pet hops; the others rest on their floor.
            Transform pet = HatBox(2).Find("PetHolder/Pet"), other = HatBox(0).Find("PetHolder/Pet");
            // Samples the pet's local y every 0.1 s for 2 s and keeps the highest value; the
            // selected pet must rise more than 50 UI units above a resting pet.
            float top = float.MinValue;
            for (int i = 0; i < 20; i++)
            {
                Do("wait 0.1");
                top = Mathf.Max(top, Y(pet));
            }
            Assert.True(top > Y(other) + 50f, top + " vs " + Y(other));

            // The choice carries through: the main screen's kid wears it after the page closes,
            // and after GoAdventure so does Scene1's player, whose hat sits under a different
            // path.
            Do("click YKMainScreen.ReturnMainPage");
            Assert.Equal(PlayerHatType.Korean, Main.m_pPlayer.transform.Find("Body/Head/Hat").GetComponent<YKHat>().HatType);
            Do("click YKMainScreen.GoAdventure");
            Do("wait 3");
            Assert.Equal(PlayerHatType.Korean, GameManager.Player.transform.Find("Player/Raster/Hat").GetComponent<YKHat>().HatType);
        }

        [Fact]
        public void BuyBoxSellsAnAffordableLockedHatOnly()
        {
            OpenMainScreen();
            Do("click YKMainScreen.GoHatPage");
            Do("click Hat3/YKHatBox.TapSelect 3"); // King comes with achievements
            Do("click Hat15/YKHatBox.TapSelect 15"); // 50 gems, none owned
            // Appending "\n" makes Contains match "open: HatPage" only as a whole line, so a
            // BuyBox listed after it on that line would fail the check; neither tap opened the
            // box.
            Assert.Contains("open: HatPage\n", Do("show") + "\n");

            // Hat 10 is locked, on sale and affordable, so its box opens and shows the two prices:
            // 2000 coins and 200 green.
            Do("click Hat10/YKHatBox.TapSelect 10");
            string shown = Do("show");
            Assert.Contains("open: HatPage, BuyBox", shown);
            Assert.Contains("BuyBox/Panel/Coin/Num: 2000", shown);
            Assert.Contains("BuyBox/Panel/Green/Num: 200", shown);
            // Cancel closes only the box and spends nothing, so the wallet is still at the
            // fresh-save amounts.
            Do("click YKMainScreen.CancelBuy");
            Assert.Contains("open: HatPage\n", Do("show") + "\n");
            Assert.Contains("coins: 4532  green: 1171", Do("show"));

            Do("click Hat10/YKHatBox.TapSelect 10");
            // Buying takes both prices: 4532 - 2000 = 2532 coins and 1171 - 200 = 971 green, and
            // the box's lock disappears.
            Do("click YKMainScreen.Buy");
            Assert.Contains("coins: 2532  green: 971", Do("show"));
            Assert.False(Shown(HatBox(10), "Lock"));
            Assert.True(Freeman.allHatList[10]);
            // A first purchase also sets FirstGetHat; GetAllHat stays unset until every hat is
            // owned.
            Assert.True(Freeman.AchievementList[(int)AchieventEnum.FirstGetHat]);
            Assert.False(Freeman.AchievementList[(int)AchieventEnum.GetAllHat]);

            // The last hat missing: buying it gives GetAllHat.
            for (int i = 0; i < 16; i++)
            {
                // Marks hats 0 to 15 as owned so that 16 is the only one left; buying it then
                // completes the set.
                Freeman.allHatList[i] = true;
            }
            Do("click Hat16/YKHatBox.TapSelect 16");
            Do("click YKMainScreen.Buy");
            Assert.True(Freeman.AchievementList[(int)AchieventEnum.GetAllHat]);
        }

        // A locked hat not for sale (too dear, or King and Leifen) shows its buy alert for 2 s.
        [Fact]
        public void ALockedHatNotForSaleShowsItsBuyAlertForTwoSeconds()
        {
            OpenMainScreen();
            Do("click YKMainScreen.GoHatPage");
            Do("click Hat15/YKHatBox.TapSelect 15"); // 50 gems, none owned
            Do("click Hat3/YKHatBox.TapSelect 3"); // King is won, not sold
            // Both boxes show their alert at the same time, and neither opens the buy box.
            Assert.True(Shown(HatBox(15), "BuyAlert") && Shown(HatBox(3), "BuyAlert"));
            Assert.DoesNotContain("BuyBox", Do("show"));
            // 2.1 s is just past the 2 s an alert stays up.
            Do("wait 2.1");
            Assert.False(Shown(HatBox(15), "BuyAlert") || Shown(HatBox(3), "BuyAlert"));
        }

        [Fact]
        public void BuyingThePartnerGivesASecondLifeInTheNextGame()
        {
            OpenMainScreen();
            Do("click YKMainScreen.GoHatPage");
            Transform partner = Main.HatPage.Find("View/Content/Grid/Partner");
            Assert.True(Shown(partner, "Lock"));
            Do("click YKItem.TapSelect"); // no gems: opens nothing
            Assert.DoesNotContain("BuyBox", Do("show"));
            Freeman.CoinGem = 25; // nothing in the game gives gems (a shop would)
            Do("click YKItem.TapSelect");
            // The partner costs 20 gems: 25 - 20 leaves the 5 that show reports after the buy,
            // with coins and green untouched.
            Assert.Contains("BuyBox/Panel/Gem/Num: 20", Do("show"));
            Do("click YKMainScreen.Buy");
            Assert.Contains("coins: 4532  green: 1171  gems: 5", Do("show"));
            Assert.False(Shown(partner, "Lock"));
            // The purchase records one crab in HaveMonsters; the next game's "lives: 2" is where
            // it shows up.
            Assert.Equal(1, Freeman.HaveMonsters[(int)MonsterType.monsterCrab]);
            Assert.True(Freeman.AchievementList[(int)AchieventEnum.GetAdvPartner]);

            Do("click YKMainScreen.ReturnMainPage");
            Do("click YKMainScreen.GoAdventure");
            Do("wait 3");
            Assert.Contains("lives: 2", Do("show"));
        }

        [Fact]
        public void MenuSectionsOpenAndCloseMovingTheItemsBelow()
        {
            OpenMainScreen();
            Do("click YKMainScreen.GoMenuPage");
            Assert.Contains("open: MenuPage", Do("show"));
            Transform menu = YKMenu.Instance.transform;
            // Tap i opens the section at child 5 - i (Sound at 5 down to Maker at 2) and moves the
            // item at child 4 - i, just below it.
            string[] taps = { "TapSound", "TapLight", "TapFeedBack", "TapMaker" };
            for (int i = 0; i < taps.Length; i++)
            {
                Transform section = menu.GetChild(5 - i), below = menu.GetChild(4 - i);
                float belowY = Y(below);
                Do("click YKMenu." + taps[i]);
                Do("wait 0.5");
                Assert.True(section.GetChild(0).gameObject.activeSelf);
                // After 0.5 s the opened contents sit at -110 and push the item below down by 60,
                // except the maker section (i == 3), at -220 and 200; a second tap puts both back
                // at 0 and the starting y.
                Assert.Equal(i == 3 ? -220f : -110f, Y(section.GetChild(0)));
                Assert.Equal(belowY + (i == 3 ? -200f : -60f), Y(below));
                Do("click YKMenu." + taps[i]);
                Do("wait 0.5");
                Assert.Equal(0f, Y(section.GetChild(0)));
                Assert.Equal(belowY, Y(below));
            }
        }

        [Fact]
        public void SoundSwitchesOfTheMenuAndOfThePageTurnSoundAndMusicOffAndOn()
        {
            OpenMainScreen();
            // The main screen's music source, already playing once the screen has loaded.
            AudioSource music = Main.BgMuisc.GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Do("click YKMainScreen.GoMenuPage");
            Transform content = YKMenu.Instance.transform.Find("Sound/Content");

            // The menu's own Off switch turns both sfx and music off, stops the music and moves
            // the check mark; On restores all three and moves it back.
            Do("click YKMenu.TapSoundOff");
            Assert.False(Sound.SfxOn || Sound.MusicOn || music.isPlaying);
            Assert.True(Shown(content, "Off/Check") && !Shown(content, "On/Check"));
            Do("click YKMenu.TapSoundOn");
            Assert.True(Sound.SfxOn && Sound.MusicOn && music.isPlaying);
            Assert.True(Shown(content, "On/Check") && !Shown(content, "Off/Check"));

            // The page's SoundOff and SoundOn buttons do the same and swap which lit indicator
            // shows; the menu's Sound and Light entries stay shown afterwards.
            Do("click YKMainScreen.SoundOff");
            Assert.False(Sound.SfxOn || Sound.MusicOn || music.isPlaying);
            Assert.True(Shown(Main.MenuPage, "SoundOffLit") && !Shown(Main.MenuPage, "SoundOnLit"));
            Do("click YKMainScreen.SoundOn");
            Assert.True(Sound.SfxOn && Sound.MusicOn && music.isPlaying);
            Assert.True(Shown(Main.MenuPage, "SoundOnLit") && !Shown(Main.MenuPage, "SoundOffLit"));
            Assert.True(Shown(Main.MenuPage, "Menu/Sound") && Shown(Main.MenuPage, "Menu/Light"));
        }

        [Fact]
        public void LightSwitchesDimAndBrightenTheOverlay()
        {
            OpenMainScreen();
            Do("click YKMainScreen.GoMenuPage");
            Transform content = YKMenu.Instance.transform.Find("Light/Content");
            Do("click YKMenu.TapLightOff");
            Do("wait 0.5");
            Assert.False(Freeman.IsLightOn);
            // Light off fades the overlay to alpha 39/255 within 0.5 s, checked to three places;
            // light on fades it back to 0 and swaps the check marks.
            Assert.Equal(39f / 255f, YKGUIManager.Instance.Light.color.a, 3);
            Assert.True(Shown(content, "Off/Check") && !Shown(content, "On/Check"));
            Do("click YKMenu.TapLightOn");
            Do("wait 0.5");
            Assert.True(Freeman.IsLightOn);
            Assert.Equal(0f, YKGUIManager.Instance.Light.color.a, 3);
            Assert.True(Shown(content, "On/Check") && !Shown(content, "Off/Check"));
        }

        [Fact]
        public void TapCloseGameSavesAndAsksForTheQuitView()
        {
            OpenMainScreen();
            Do("click YKMainScreen.GoMenuPage");
            // The fresh save file has no data key yet, so the key found afterwards must come from
            // TapCloseGame.
            Assert.False(PlayerPrefs.HasKey("data"));
            // stderr is swapped for a StringWriter so the request for the quit view can be read,
            // and it is restored in finally so that a failing click does not leave it redirected
            // for later tests.
            TextWriter stderr = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                Do("click YKMenu.TapCloseGame");
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.Contains("ShowQuitView", log.ToString());
            // Reload reads PlayerPrefs.FilePath again, so HasKey sees what the close wrote to that
            // file.
            PlayerPrefs.Reload();
            Assert.True(PlayerPrefs.HasKey("data"));
        }

        [Fact]
        public void BackFromAGameTheKidComesDownTheStepsThenTheButtonsAnswer()
        {
            Game.Boot("MainScreen");
            Freeman.LastScreen = "Scene1"; // as the game's LoadLevel leaves it
            // Loading MainScreen with LastScreen set takes the way back from a game: the kid
            // starts at the top of the steps, at UpPoint's x and above y = -3.
            SceneManager.LoadScene("MainScreen");
            Do("wait 0.7");
            Assert.Contains("on the steps", Do("show"));
            Assert.Equal(Main.UpPoint.position.x, Kid.x, 1); // at the top of the steps
            Assert.True(Kid.y > -3f);
            // A click during the walk down does not start a game: 3 s later the kid is at the foot
            // of the steps (y -6.6), left of -1.5 and no longer on the steps. Only the second
            // click goes to Scene1.
            Do("click YKMainScreen.GoAdventure");
            Do("wait 3");
            string shown = Do("show");
            Assert.DoesNotContain("on the steps", shown);
            Assert.Equal(-6.6f, Kid.y, 1);
            Assert.True(Kid.x < -1.5f, shown);

            Do("click YKMainScreen.GoAdventure");
            Do("wait 3");
            Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BackFromAGameOver10000AGiftMayWaitOnTheShelfAndATapOpensIt()
        {
            Game.Boot("MainScreen");
            Freeman.LastScreen = "Scene1";
            UnityEngine.Random.InitState(16); // a seed where the 20% chance goes through
            SceneManager.LoadScene("MainScreen");
            Do("wait 0.1");
            Assert.Null(Main.adsGift); // the last game scored too little

            // GetEnoughPoint marks the last game as high enough. The seed is set again so that the
            // same draw as before now lets the gift appear.
            Freeman.GetEnoughPoint = true;
            UnityEngine.Random.InitState(16);
            SceneManager.LoadScene("MainScreen");
            Do("wait 1");
            Assert.NotNull(Main.adsGift);
            Vector3 gift = Main.adsGift.transform.position;
            // Formats the tap with the invariant culture so that a culture using a decimal comma
            // cannot break the command.
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", gift.x, gift.y));
            Assert.True(Main.adsGift.IsOpen);
            // Takes N from the "CoinAdd/Text: +N" line of show; after 2.5 s the green total must
            // be 1171 + N, and the gift must be counted as opened once.
            string added = Do("show").Split("CoinAdd/Text: +")[1].Split('\n')[0];
            Do("wait 2.5");
            Assert.Contains("green: " + (1171 + int.Parse(added)), Do("show"));
            Assert.Equal(1, Freeman.OpenAdsGiftTime);
        }

        // The first gift on the shelf fades the gift hint in and out; later gifts do not.
        [Fact]
        public void TheFirstGiftOnTheShelfShowsTheGiftHintOnce()
        {
            Game.Boot("MainScreen");
            Freeman.LastScreen = "Scene1";
            Freeman.GetEnoughPoint = true;
            UnityEngine.Random.InitState(16); // a gift comes
            SceneManager.LoadScene("MainScreen");
            Do("wait 2");
            // Two seconds in, the first gift's hint is fully shown and OpenGiftAlert is set; 3.5 s
            // later it has faded to 0.
            Assert.Equal(1f, Main.OpenGiftAlertTrans.GetComponent<CanvasGroup>().alpha);
            Assert.True(Freeman.OpenGiftAlert);
            Do("wait 3.5");
            Assert.Equal(0f, Main.OpenGiftAlertTrans.GetComponent<CanvasGroup>().alpha);

            // The same seed brings a gift again, but with OpenGiftAlert already set the hint stays
            // at alpha 0.
            UnityEngine.Random.InitState(16);
            SceneManager.LoadScene("MainScreen");
            Do("wait 2");
            Assert.NotNull(Main.adsGift);
            Assert.Equal(0f, Main.OpenGiftAlertTrans.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void ShadowKidJumpsAcrossTheThreePlatformsAndStartsOverWhileACloudDrifts()
        {
            Game.Boot("MainScreen");
            Transform shadows = YKMainShadowManager.Instance.transform;
            // Children of the shadow manager: 5 is the shadow kid that is followed, and 3 and 4
            // are the two clouds checked at the end.
            Transform kid = shadows.GetChild(5);
            Rigidbody2D body = kid.GetComponent<Rigidbody2D>();
            List<float> landings = new List<float>();
            bool startedOver = false;
            float fallingSpeed = 0;
            // Steps one 60 Hz frame at a time for 20 s. A landing is a frame where the vertical
            // velocity turns from falling to rising, and the kid's local x at that frame is
            // recorded.
            for (int frame = 0; frame < 20 * 60; frame++)
            {
                Do("wait 0.0167");
                if (fallingSpeed < 0 && body.velocity.y > 0)
                {
                    landings.Add(kid.localPosition.x);
                }
                fallingSpeed = body.velocity.y;
                // The start-over counts only after exactly three landings, once the kid is back
                // within 1 unit of (-516, -224).
                startedOver |= landings.Count == 3 && Vector3.Distance(kid.localPosition, new Vector3(-516, -224, 0)) < 1f;
            }
            Assert.Equal(3, landings.Count);
            // Each landing must fall within 80 units of its platform's x, in order: -250, 60, then
            // 350.
            float[] platforms = { -250, 60, 350 };
            for (int i = 0; i < 3; i++)
            {
                Assert.InRange(landings[i], platforms[i] - 80, platforms[i] + 80);
            }
            Assert.True(startedOver);
            Assert.True(Mathf.Min(shadows.GetChild(3).localPosition.x, shadows.GetChild(4).localPosition.x) < 700); // from 824
        }

        [Fact]
        public void MosquitoTrailsTheKidAndTheRankTrophySways()
        {
            Game.Boot("MainScreen");
            Do("wait 0.6");
            Do("click YKMainScreen.GoRankPage");
            Transform trophy = UnityEngine.Object.FindObjectOfType<YKScoreRankItem>().transform;
            float low = 0, high = 0;
            for (int i = 0; i < 30; i++)
            {
                Do("wait 0.1");
                float z = trophy.rotation.eulerAngles.z;
                // Unity reports z in 0 to 360; values over 180 are shifted down by 360 so that a
                // sway to the other side reads as negative. Over 3 s the peaks must be about +30
                // and about -40.
                z = z > 180 ? z - 360 : z;
                low = Mathf.Min(low, z);
                high = Mathf.Max(high, z);
            }
            Assert.InRange(high, 25f, 35f);
            Assert.InRange(low, -45f, -35f);

            Do("click YKMainScreen.ReturnMainPage");
            // Once the kid jumps, the mosquito moves up and to the right with it but stays more
            // than a unit behind it.
            Transform mosquito = UnityEngine.Object.FindObjectOfType<YKMonsterMosFollow>().transform;
            Vector3 before = mosquito.position;
            Do("click YKMainScreen.GoAdventure");
            Do("wait 0.4");
            Assert.True(mosquito.position.x > before.x + 0.2f && mosquito.position.y > before.y + 0.2f);
            Assert.True(mosquito.position.x < Kid.x - 1f);
        }

        [Fact]
        public void QuitGameSavesAndTheNextRunStartsWithTheSameValues()
        {
            OpenMainScreen();
            Do("click YKMainScreen.GoHatPage");
            // The first tap on locked hat 2 opens its box, and Buy takes 1000 coins and 100 green
            // (4532 to 3532, 1171 to 1071); the second tap wears it.
            Do("click Hat2/YKHatBox.TapSelect 2");
            Do("click YKMainScreen.Buy");
            Do("click Hat2/YKHatBox.TapSelect 2");
            Do("click YKMainScreen.ReturnMainPage");
            Freeman.AddGamePoint(900); // as a game's end does
            Freeman.FirstTapJump = true; // the first-jump hint was seen
            // QuitGame both quits and saves: the key is absent before the click and present after
            // the file is read again.
            Assert.False(PlayerPrefs.HasKey("data"));
            Do("click YKMainScreen.QuitGame");
            Assert.True(Application.HasQuit);

            PlayerPrefs.Reload();
            Assert.True(PlayerPrefs.HasKey("data"));
            // After booting again over the same file, the checks are the wallet, the worn hat, the
            // first-jump flag, hat 2 selected, and the 900 score on the rank page.
            OpenMainScreen();
            Assert.Contains("coins: 3532  green: 1071  gems: 0  hat: Korean", Do("show"));
            Assert.True(Freeman.FirstTapJump);
            Do("click YKMainScreen.GoHatPage");
            Assert.True(Shown(HatBox(2), "Select"));
            Do("click YKMainScreen.ReturnMainPage");
            Do("click YKMainScreen.GoRankPage");
            Assert.Contains("Score0: 900", Do("show"));
        }

        [Fact]
        public void GiftStoreGivesOneOfEachAddsAndUsesGiftsForLovePoints()
        {
            Game.Boot("StartScreen");
            // The two clears reset both gift lists to ten kinds, each entry a single gift whose
            // type equals its kind index.
            Freeman.ClearHaveGiftsListList();
            Freeman.ClearInGameGiftsListList();
            Assert.Equal(10, Freeman.HaveGiftsListList.Count);
            for (int kind = 0; kind < 10; kind++)
            {
                Assert.All(Freeman.HaveGiftsListList[kind], g => Assert.True(g.num == 1 && (int)g.type == kind));
            }

            Gift shell = Freeman.HaveGiftsListList[3][1];
            // Adding a gift raises only its count in HaveGifts (1 to 2) while the in-game list
            // stays at 1; using it on the crab takes that count back to 1 and adds the gift's
            // LovePoint, 2, to the crab's love.
            Freeman.AddGift(shell);
            Assert.Equal(2, Freeman.HaveGiftsListList[3][1].num);
            Assert.Equal(1, Freeman.InGameGiftsListList[3][1].num);
            int love = Freeman.CurrentLovePoints[(int)MonsterType.monsterCrab];
            Freeman.UseGift(shell, MonsterType.monsterCrab);
            Assert.Equal(1, Freeman.HaveGiftsListList[3][1].num);
            Assert.Equal(love + shell.LovePoint, Freeman.CurrentLovePoints[(int)MonsterType.monsterCrab]);
            Assert.Equal(2, shell.LovePoint);
        }

        [Fact]
        public void HatChangeMeSetsTheKindAndHalvesThePicturesNativeSize()
        {
            Game.Boot("HomeScreen");
            YKHat hat = UnityEngine.Object.FindObjectOfType<YKHat>();
            // ChangeMe takes the hat as an int; afterwards the picture at child 0 must have a
            // sizeDelta of 80 by 60.
            hat.ChangeMe((int)PlayerHatType.Bear);
            Assert.Equal(PlayerHatType.Bear, hat.HatType);
            Assert.Equal(new Vector2(80, 60), ((RectTransform)hat.transform.GetChild(0)).sizeDelta);
        }
    }
}
