/*
 * Plain record of saved progress: currencies, hat choices, achievement and monster flags, timing
 * values and scores. Each member is a public field and none carries logic, so a serializer that
 * reads public fields writes and restores the whole record.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 存档数据 (saved as json by YKFreeman)
/// </summary>
[Serializable]
public class YkData
{
    public int OpenAdsGiftTime;
    public bool FirstFlyTeach;
    public bool FirstTapJump;
    public bool FirstAdsAlert;
    public bool OpenGiftAlert;
    public bool FirstMeetGrass;
    public bool FirstGetMonster;

    public List<bool> AchievementList;
    public int CoinGem;
    public int Coin;
    public int CoinGreen;
    public List<int> HaveMonsters;
    public int PlayerHat;
    public List<bool> allHatList;

    public List<long> GrossTimeGrowStart;
    public List<bool> GrossWasMan;
    public long FallAdsGiftTime;
    public List<bool> MonsterAlreadyMeatList;

    public int HightestGamePoint;
    public List<int> ScoreList;
    public List<YKScoreRank> ScoreRankList;
    public List<int> CurrentLovePoints;
}
