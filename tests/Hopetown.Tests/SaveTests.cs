/*
 * Checks that the save kept in PlayerPrefs survives a round trip. A fresh YKFreeman component must
 * read back the coins, hat, achievement and score rank that the last one saved. An older YkData
 * with short lists must be padded to full length on boot, and the stored entries must be kept.
 */
using System.Collections.Generic;
using Hopetown.Host;
using UnityEngine;
using Xunit;

namespace Hopetown.Tests
{
    // YKFreeman keeps the save in PlayerPrefs.
    public class SaveTests : GameTest
    {
        [Fact]
        public void ANewFreemanLoadsWhatTheLastOneSaved()
        {
            Game.Boot("StartScreen");
            YKFreeman freeman = Freeman;
            freeman.Coin = 1234;
            freeman.CoinGreen = 56;
            freeman.PlayerHat = YKEnum.PlayerHatType.King;
            freeman.allHatList[(int)YKEnum.PlayerHatType.King] = true;
            freeman.AchievementList[(int)YKEnum.AchieventEnum.FirstFly] = true;
            // The test expects these 900 points to end up as the first rank entry's Score.
            freeman.AddGamePoint(900);
            freeman.ScoreRankList[0].RankName = "ABC";
            freeman.Save();

            // After the reload, the new component can only match these values if Save actually
            // wrote them.
            PlayerPrefs.Reload();
            YKFreeman next = new GameObject("Freeman2").AddComponent<YKFreeman>();
            Assert.Equal(1234, next.Coin);
            Assert.Equal(56, next.CoinGreen);
            Assert.Equal(YKEnum.PlayerHatType.King, next.PlayerHat);
            Assert.True(next.allHatList[(int)YKEnum.PlayerHatType.King]);
            Assert.True(next.AchievementList[(int)YKEnum.AchieventEnum.FirstFly]);
            Assert.Equal(900, next.ScoreRankList[0].Score);
            Assert.Equal("ABC", next.ScoreRankList[0].RankName);
        }

        [Fact]
        public void AnOlderSaveWithShorterListsIsPaddedOnLoad()
        {
            YkData old = new YkData();
            old.AchievementList = new List<bool> { true, false };
            old.HaveMonsters = new List<int> { 1 };
            old.allHatList = new List<bool> { true, true };
            old.ScoreRankList = new List<YKScoreRank>();
            // The old save is stored under "data" before boot, so it is the one loaded at start.
            PlayerPrefs.SetString("data", JsonUtility.ToJson(old));

            Game.Boot("StartScreen");
            YKFreeman freeman = YKPersistentSingleton<YKFreeman>.Instance;
            // Two stored flags are padded to 29, and the first keeps its true value.
            Assert.Equal(29, freeman.AchievementList.Count);
            Assert.True(freeman.AchievementList[0]);
            Assert.Equal(6, freeman.HaveMonsters.Count);
            Assert.Equal(1, freeman.HaveMonsters[0]);
            Assert.Equal(17, freeman.allHatList.Count);
            Assert.True(freeman.allHatList[1]);
            // Index 16 is the last of the 17 hats, a padded entry, so it loads as false.
            Assert.False(freeman.allHatList[16]);
        }
    }
}
