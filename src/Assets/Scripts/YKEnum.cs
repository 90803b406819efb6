using System;

/// <summary>
/// 游戏里用到的枚举
/// </summary>
namespace YKEnum
{
    // Platform prefabs, in the order of YKGameManager.PlatformPerfab.
    public enum PlatformType
    {
        /// <summary>
        /// These values are indices into YKGameManager.PlatformPerfab. CreatePlatform casts the
        /// chosen index straight to this type, so the order must match that array.
        /// </summary>
        type1,
        type2,
        type3,
        type4,
        type5,
        type6,
        type7,
        type8,
        type9,
        type10,
        type11,
        type12,
        type13,
        type14,
        type15,

        /// <summary>
        /// These names are aliases that share the value of a typeN member. Code groups platforms by
        /// range: below type7 is what FindNextPlatformCanStand accepts, type7 to type9 are reset by
        /// RecoverBalancePlatform, and type13 and up get a leftPoint/rightPoint range.
        /// </summary>
        directTwo = type3,
        titleReverent = type7,     // first of the tilting ones
        loseBalanceOne = type7,
        loseBalanceThree = type9,
        borkenOne = type10,        // first of the cracking ones
        borkenThree = type12,
    }

    // Difficulty, compared by order.
    public enum GameState
    {
        tutorial,
        Playing,
        easy,
        normal,
        hard,
        veryHard,
        god,
    }

    public enum WeatherState
    {
        Sun,
        Rain,
        Snow,
    }

    // Who speaks next in a dialogue.
    public enum TalkState
    {
        None,
        Monster,
        Player,
        Three,
        Finish,
    }

    // The first six talk (index of the YKFreeman monster lists).
    public enum MonsterType
    {
        monsterGrass,
        monsterMos,
        monsterCrab,
        monsterSnail,
        monsterSnow,
        monsterBada,
        platflower,
        monsterFly,
    }

    // Index of YKFreeman.AchievementList (29 slots) and of YKPushAch.sprites.
    public enum AchieventEnum
    {
        /// <summary>
        /// The values are written out because they index the saved AchievementList. Changing one
        /// changes which saved flag it reads.
        /// </summary>
        FirstAdv1W = 0,
        FirstAdv2W = 1,
        FirstAdv3W = 2,
        FirstAdv4W = 3,
        FirstAdv5W = 4,
        FirstAdv8W = 5,
        FirstAdv10W = 6,
        GetAllHat = 7,
        GetAdvPartner = 8,
        Coin50OnceTime = 9,
        Coin100OnceTime = 10,
        Coin200OnceTime = 11,
        Coin300OnceTime = 12,
        GreenCoin10OnceTime = 13,
        GreenCoin20OnceTime = 14,
        GreenCoin30OnceTime = 15,
        Meet3MonsterOnceTime = 16,
        FirstFly = 17,
        FirstFallPlatform = 18,
        FirstAdvInRain = 19,
        FirstAdvInSnow = 20,
        FirstGetHat = 22,
    }

    // Index of YKFreeman.allHatList; hat n wears PlayerAllHat[n - 1].
    public enum PlayerHatType
    {
        /// <summary>
        /// Index 0 is the only hat marked owned by YKFreeman.Init.
        /// </summary>
        None = 0,
        TouKui,
        Korean,
        King = 3,
        Leifen = 4,
        Chrisimas,
        Party,
        Bear,
        GrandPa,
        Monkey,
        Cactus,
        Light,
        Mojo,
        Rabbit,
        Solider,
        Snow,
        Bucket,
    }

    // Unity layers (user layers start at 8).
    public enum LayerEnum
    {
        player = 8,
        platform = 9,
        rightMonster = 10,
        darkSeal = 11,
        losehead = 12,
        prophet = 13,
        chestBox = 16,
    }

    // Where the kid of the home screen is heading.
    public enum MainPlayerDirection
    {
        stay,
        left,
        right,
        up,
    }

    public enum GiftType
    {
        type1,
        type2,
        type3,
        type4,
        type5,
        type6,
        type7,
        type8,
        type9,
        type10,
    }

    /// <summary>
    /// Serializable lets Unity serialize the struct. Gift is a value type, so an entry read from a
    /// list is a copy and must be written back after changes.
    /// </summary>
    [Serializable]
    public struct Gift
    {
        public GiftType type;
        public int typePos;   // index inside its type
        /// <summary>
        /// PicPos keeps counting across types. With GiftTypeCount 4, 3, ... the first gift of type2
        /// gets PicPos 4.
        /// </summary>
        public int PicPos;    // index in all gift pictures
        public int num;
        public int Level;
        public int LovePoint;
    }
}
