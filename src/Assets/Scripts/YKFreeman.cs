/*
 * Holds the player's progress for the whole game in a single persistent instance: coins, hats,
 * achievements, monsters and love points, gift inventories, score ranks and tutorial flags. On its
 * first Awake, Load runs Init to seed defaults and then overlays whatever JSON is stored under the
 * PlayerPrefs key "data". Save writes a snapshot back on quit, on destroy and once per pause. The
 * coin setters push each new value to YKGUIManager. The gift lists are built by the two Clear
 * methods from GiftTypeCount and GetLevel, and UseGift feeds love points into CurrentLovePoints,
 * which the VisitMonsters getter reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class YKFreeman : YKPersistentSingleton<YKFreeman> {
    /// <summary>
    /// Applied to Application.targetFrameRate in Awake, before Load runs.
    /// </summary>
    public int GameTargetFrameRate = 300;
    /// <summary>
    /// Only ever raised, through the HightestGamePoint setter.
    /// </summary>
    protected int m_nHightestGamePoint;
    /// <summary>
    /// Whatever is stored here is overwritten entry by entry each time the VisitMonsters getter
    /// runs.
    /// </summary>
    protected List<bool> m_VisitMonsters;
    protected List<int> m_HaveMonsters;
    protected int m_nCoin;
    protected int m_nCoinGreen;
    /// <summary>
    /// In Scene1 the Coin setter subtracts this from the value it shows. It does not change the
    /// value it stores.
    /// </summary>
    public int InitCoin;
    public int InitGreenCoin;
    protected int m_nCoinGem;
    public bool IsLightOn;
    public bool GetEnoughPoint = false;
    public List<bool> AchievementList {
        get;
        set;
    }
    public bool IsStartLoading {
        get;
        set;
    }
    public string LastScreen {
        get;
        set;
    }

    public YKEnum.PlayerHatType PlayerHat {
        get;
        set;
    }


    public List<bool> allHatList {
        get;
        set;
    }

    public List<float> TalkChance {
        get;
        set;
    }

    public List<int> MonstersHaveLovePoints {
        get;
        set;
    }

    public List<bool> MonsterAlreadyMeatList {
        get;
        set;
    }

    /// <summary>
    /// The GUI is refreshed before the field is stored, so YKGUIManager.Instance must be reachable
    /// whenever this is set, Load included.
    /// </summary>
    public int CoinGem {
        get { return m_nCoinGem; }
        set {
            YKGUIManager.Instance.RefreshCoinGem(value);
            m_nCoinGem = value;
        }
    }
    /// <summary>
    /// In Scene1 the GUI shows the coins above InitCoin, and elsewhere it shows the full total. For
    /// example, with InitCoin 4000 and a value of 4050, Scene1 shows 50, while m_nCoin holds 4050
    /// in both cases.
    /// </summary>
    public int Coin {
        get { return m_nCoin; }
        set {
            if (SceneManager.GetActiveScene().name == "Scene1")
                YKGUIManager.Instance.RefreshCoin(value - InitCoin);
            else
                YKGUIManager.Instance.RefreshCoin(value);

            m_nCoin = value;
        }
    }

    public int CoinGreen {
        get { return m_nCoinGreen; }
        set {
            if (SceneManager.GetActiveScene().name == "Scene1") {
                YKGUIManager.Instance.RefreshCoinGreen(value - InitGreenCoin);
            }
            else
                YKGUIManager.Instance.RefreshCoinGreen(value);

            m_nCoinGreen = value;
        }
    }
    /// <summary>
    /// Rebuilt on every read: each monster counts as visited once its current love points reach its
    /// visit threshold. With Init's values, monster 1 has 500 against 10 and gives true, while
    /// monster 2 has 0 against 50 and gives false. The loop runs over CurrentLovePoints, so both
    /// other lists need at least that many entries.
    /// </summary>
    public List<bool> VisitMonsters {
        get {
            for (int i = 0; i < CurrentLovePoints.Count; ++i) {
                m_VisitMonsters[i] = CurrentLovePoints[i] >= MonstersVisitLovePoints[i];
            }
            return m_VisitMonsters;
        }
        set { m_VisitMonsters = value; }
    }

    public List<int> HaveMonsters {
        get { return m_HaveMonsters; }
        set {
            m_HaveMonsters = value;
        }
    }

    public List<int> MonstersVisitLovePoints {
        get;
        set;
    }

    public List<int> CurrentLovePoints {
        get;
        set;
    }

    public List<float> HatTalkChance {
        get;
        set;
    }

    public List<List<YKEnum.Gift>> HaveGiftsListList {
        get;
        set;
    }
    public List<List<YKEnum.Gift>> InGameGiftsListList {
        get;
        set;
    }

    public List<int> GiftTypeCount {
        get;
        set;
    }

    public List<YKScoreRank> ScoreRankList {
        get;
        set;
    }

    public List<int> ScoreList {
        get;
        set;
    }

    public List<long> GrossTimeGrowStart {
        get;
        set;
    }
    public List<bool> GrossWasMan {
        get;
        set;
    }
    public long FallAdsGiftTime {
        get;
        set;
    }
    public bool HomeHasAdsGift {
        get;
        set;
    }
    public bool SoundOn {
        get;
        set;
    }
    public bool MusicOn {
        get;
        set;
    }
    public bool FirstTapJump {
        get;
        set;
    }
    public bool FirstAdsAlert {
        get;
        set;
    }
    public bool OpenGiftAlert {
        get;
        set;
    }
    public bool FirstGetMonster {
        get;
        set;
    }
    public bool FirstMeetGrass {
        get;
        set;
    }
    public int OpenAdsGiftTime {
        get;
        set;
    }

    public bool FirstFlyTeach {
        get;
        set;
    }

    /// <summary>
    /// Takes the larger of the stored and the new value, so setting 120 and then 80 leaves 120.
    /// </summary>
    public int HightestGamePoint {
        get { return m_nHightestGamePoint; }
        set { m_nHightestGamePoint = Mathf.Max(m_nHightestGamePoint, value); }
    }

    /// <summary>
    /// Scratch object rebuilt by every Save and replaced by every Load that finds saved data.
    /// </summary>
    protected YkData data;
    protected string DataText;
    private bool isAwake = false;
    /// <summary>
    /// Set after a pause save and cleared on resume, so repeated pause notifications save only
    /// once.
    /// </summary>
    private bool isSave = false;
    public string GameID;
    protected string filepath;

    public void Start() {
    }

    /// <summary>
    /// Copies state into a fresh YkData and stores it as one JSON string. The lists are assigned,
    /// not rebuilt. Fields not copied here, such as SoundOn, MusicOn, IsLightOn and the gift lists,
    /// come from Init again on the next Load.
    /// </summary>
    public void Save()
    {
        data = new YkData();

        data.OpenAdsGiftTime = OpenAdsGiftTime;
        data.FirstFlyTeach = FirstFlyTeach;
        data.FirstTapJump = FirstTapJump;
        data.FirstAdsAlert = FirstAdsAlert;
        data.OpenGiftAlert = OpenGiftAlert;
        data.FirstMeetGrass = FirstMeetGrass;
        data.FirstGetMonster = FirstGetMonster;

        data.AchievementList = AchievementList;
        data.CoinGem = CoinGem;
        data.Coin = Coin;
        data.HaveMonsters = HaveMonsters;
        data.CoinGreen = CoinGreen;
        data.PlayerHat = (int)PlayerHat;
        data.allHatList = allHatList;
        data.GrossTimeGrowStart = GrossTimeGrowStart;
        data.GrossWasMan = GrossWasMan;
        data.FallAdsGiftTime = FallAdsGiftTime;
        data.MonsterAlreadyMeatList = MonsterAlreadyMeatList;
        data.HightestGamePoint = HightestGamePoint;
        data.ScoreList = ScoreList;
        data.ScoreRankList = ScoreRankList;

        data.CurrentLovePoints = CurrentLovePoints;
        // JsonUtility serializes YkData's serializable fields into one string, which replaces any
        // earlier save under the same key.
        DataText = JsonUtility.ToJson(data);
        PlayerPrefs.SetString("data", DataText);
    }

    protected void Load()
    {    
        // Init runs in both branches, so every list and flag has its default before any saved
        // value is applied.
        if (PlayerPrefs.HasKey("data"))
        {            
            Init();
            int difference = 0;
            DataText = PlayerPrefs.GetString("data");
            data = JsonUtility.FromJson<YkData>(DataText);

            OpenAdsGiftTime = data.OpenAdsGiftTime;
            FirstFlyTeach = data.FirstFlyTeach;

            // Saved lists shorter than the current defaults are padded, so indices added since the
            // save still exist. For example, 20 saved achievements against 29 defaults keep the 20
            // values and append 9 false. A saved list of equal or greater length is used as it is.
            if (AchievementList.Count > data.AchievementList.Count) {
                difference = AchievementList.Count-data.AchievementList.Count;

                List<bool> temp = new List<bool>();
                foreach (bool achieved in data.AchievementList) {
                    temp.Add(achieved);
                }
                for (int i = 0; i < difference; i++) {
                    temp.Add(false);
                }
                AchievementList = temp;
            }else{
                AchievementList = data.AchievementList;
            }

            FirstTapJump = data.FirstTapJump;
            FirstAdsAlert = data.FirstAdsAlert;
            OpenGiftAlert = data.OpenGiftAlert;
            FirstMeetGrass = data.FirstMeetGrass;
            FirstGetMonster = data.FirstGetMonster;

            // Same padding as the achievements, filled with 0 for each monster missing from the
            // save.
            if (HaveMonsters.Count > data.HaveMonsters.Count) {
                difference = HaveMonsters.Count - data.HaveMonsters.Count;

                List<int> temp = new List<int>();
                foreach (int num in data.HaveMonsters) {
                    temp.Add(num);
                }
                for (int i = 0; i < difference; i++) {
                    temp.Add(0);
                }
                HaveMonsters = temp;
            }else{
                HaveMonsters = data.HaveMonsters;
            }

            // Goes through the setters, so each coin value is also pushed to the GUI during Awake.
            CoinGem = data.CoinGem;
            Coin = data.Coin;
            CoinGreen = data.CoinGreen;
            // Saved as an int and cast back to the enum.
            PlayerHat = (YKEnum.PlayerHatType)data.PlayerHat;

            // Padded with false, so hats missing from the save start unowned. Init gives hat 0 to
            // a fresh save, but this padding gives it to nobody.
            if (allHatList.Count > data.allHatList.Count) {
                difference = allHatList.Count - data.allHatList.Count;

                List<bool> temp = new List<bool>();
                foreach (bool owned in data.allHatList) {
                    temp.Add(owned);
                }
                for (int i = 0; i < difference; i++) {
                    temp.Add(false);
                }
                allHatList = temp;
            }else{
                allHatList = data.allHatList;
            }

            MonsterAlreadyMeatList = data.MonsterAlreadyMeatList;

            // Goes through the Max setter, so the stored record can only replace a lower current
            // value.
            HightestGamePoint = data.HightestGamePoint;
            // Replaced without padding. The length of this list bounds the loop in the
            // VisitMonsters getter.
            CurrentLovePoints = data.CurrentLovePoints;
            ScoreList = data.ScoreList;
            ScoreRankList = data.ScoreRankList;

            GrossTimeGrowStart = data.GrossTimeGrowStart;
            GrossWasMan = data.GrossWasMan;
            FallAdsGiftTime = data.FallAdsGiftTime;
        }
        else
        {
            Init();
        }
    }

    void OnApplicationQuit() {
        Save();
    }


    /// <summary>
    /// A resume clears isSave, so the next pause saves again. A pause after an earlier unresumed
    /// pause saves nothing.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (!pause) {
            isSave = false;   
        }
        if (pause && !isSave) {
            
            Save();
            isSave = true; 
        }
    }


    void OnDestroy() {
        
        Save();
    }

    /// <summary>
    /// Seeds default state. It sizes the lists: 8 grow times, 29 achievements, 17 hats and six
    /// entries per monster list.
    /// </summary>
    protected void Init()
    {
        GrossTimeGrowStart = new List<long>();
        for(int i=0;i<8;i++)
        {
            GrossTimeGrowStart.Add(0);
        }
        AchievementList = new List<bool>();
        for (int i = 0; i < 29; i++)
        {
            AchievementList.Add(false);
        }        
        
        IsLightOn = true;

        FirstFlyTeach = false;
        FirstTapJump = false;
        FirstAdsAlert = false;
        OpenGiftAlert = false;
        FirstMeetGrass = false;
        FirstGetMonster = false;

        // Writes the backing fields directly, so the GUI is not refreshed from inside Init.
        m_nCoinGem = 0;
        m_nCoin = 4532;
        m_nCoinGreen = 1171;

        GrossWasMan = new List<bool> { false, false, false, false, false, false, false };

        allHatList = new List<bool>();
        for (int i = 0; i < 17; ++i) {
            // Only hat 0 starts owned.
            allHatList.Add(i == 0);
        }

        MonsterAlreadyMeatList = new List<bool>() { true, true, true, true, true, true };

        CurrentLovePoints = new List<int>();
        CurrentLovePoints.Add(500);
        CurrentLovePoints.Add(500);
        CurrentLovePoints.Add(0);
        CurrentLovePoints.Add(0);
        CurrentLovePoints.Add(500);
        CurrentLovePoints.Add(500);

        HaveMonsters = new List<int>();
        HaveMonsters.Add(0);
        HaveMonsters.Add(0);
        HaveMonsters.Add(0);
        HaveMonsters.Add(0);
        HaveMonsters.Add(0);
        HaveMonsters.Add(0);

        // The setter only stores this list. Its values are recomputed the next time the getter
        // reads it.
        VisitMonsters = new List<bool> { false, false, false, false, false, false };

        TalkChance = new List<float>();
        TalkChance.Add(0.5f);
        TalkChance.Add(0.3f);
        TalkChance.Add(0.3f);
        TalkChance.Add(0.3f);
        TalkChance.Add(0.2f);
        TalkChance.Add(0.3f);

        HatTalkChance = new List<float>();
        HatTalkChance.Add(0.1f);
        HatTalkChance.Add(0.02f);
        HatTalkChance.Add(0.03f);
        HatTalkChance.Add(0.01f);
        HatTalkChance.Add(0.05f);
        HatTalkChance.Add(0.05f);
        // Pads with zeros up to the hat count: 6 given chances plus 11 zeros make 17.
        while (HatTalkChance.Count < allHatList.Count) {
            HatTalkChance.Add(0f);
        }

        MonstersHaveLovePoints = new List<int>();
        MonstersHaveLovePoints.Add(1);
        MonstersHaveLovePoints.Add(300);
        MonstersHaveLovePoints.Add(500);
        MonstersHaveLovePoints.Add(300);
        MonstersHaveLovePoints.Add(200);
        MonstersHaveLovePoints.Add(300);

        MonstersVisitLovePoints = new List<int>();
        MonstersVisitLovePoints.Add(1);
        MonstersVisitLovePoints.Add(10);
        MonstersVisitLovePoints.Add(50);
        MonstersVisitLovePoints.Add(50);
        MonstersVisitLovePoints.Add(50);
        MonstersVisitLovePoints.Add(80);

        // Ten gift types holding 33 gifts in total. ClearHaveGiftsListList and
        // ClearInGameGiftsListList read indices 0 to 9.
        GiftTypeCount = new List<int>();
        GiftTypeCount.Add(4);
        GiftTypeCount.Add(3);
        GiftTypeCount.Add(4);
        GiftTypeCount.Add(3);
        GiftTypeCount.Add(3);
        GiftTypeCount.Add(4);
        GiftTypeCount.Add(3);
        GiftTypeCount.Add(3);
        GiftTypeCount.Add(3);
        GiftTypeCount.Add(3);

        // Ten placeholder ranks with score -1, so AddGamePoint always has a full table to sort and
        // trim.
        ScoreRankList = new List<YKScoreRank>();
        for (int i=0; i<10; i++) {
            YKScoreRank emptyRank = new YKScoreRank();
            emptyRank.Score = -1;
            emptyRank.RankName = string.Empty;
            ScoreRankList.Add(emptyRank);
        }

        SoundOn = true;
        MusicOn = true;


    }

    /// <summary>
    /// base.Awake runs first. The isAwake guard makes Load run only once per instance.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        if (isAwake) {
            return;
        }
        isAwake = true;
        Application.targetFrameRate = GameTargetFrameRate;
        Load();
    }



    /// <summary>
    /// Maps a gift type index to (level, love points): 0–2 give (1,1), 3–5 give (2,2), 6–7 give
    /// (3,3), and 8 or more give (4,5). Callers cast x and y back to int.
    /// </summary>
    public Vector2 GetLevel(int type) {
        int level = 0;

        int lovePoint = 0;
        if (type < 3) {
            level = 1;
            lovePoint = 1;
        }
        else if (type < 6) {
            level = 2;
            lovePoint = 2;
        }
        else if (type < 8) {
            level = 3;
            lovePoint = 3;
        }
        else {
            level = 4;
            lovePoint = 5;
        }
        return new Vector2(level, lovePoint);
    }

    

    /// <summary>
    /// Finds the slot by gift.type and then gift.typePos, and writes back a copy with num one
    /// higher. The same is done in the in-game list. Both lists must already have been built by the
    /// Clear methods.
    /// </summary>
    public void AddGift(YKEnum.Gift gift) {

        List<YKEnum.Gift> temp = HaveGiftsListList[(int)gift.type];

        YKEnum.Gift haveGift = temp[gift.typePos];
        YKEnum.Gift addGiftTemp = new YKEnum.Gift();
        addGiftTemp.num = haveGift.num + 1;
        addGiftTemp.LovePoint = haveGift.LovePoint;
        addGiftTemp.Level = haveGift.Level;
        addGiftTemp.typePos = haveGift.typePos;
        addGiftTemp.type = haveGift.type;
        addGiftTemp.PicPos = haveGift.PicPos;
        temp[gift.typePos] = addGiftTemp;
        HaveGiftsListList[(int)gift.type] = temp;

        List<YKEnum.Gift> inGameGifts = InGameGiftsListList[(int)gift.type];
        YKEnum.Gift inGameGift = inGameGifts[gift.typePos];
        YKEnum.Gift addInGameGiftTemp = new YKEnum.Gift();
        addInGameGiftTemp.num = inGameGift.num + 1;
        addInGameGiftTemp.LovePoint = inGameGift.LovePoint;
        addInGameGiftTemp.Level = inGameGift.Level;
        addInGameGiftTemp.typePos = inGameGift.typePos;
        addInGameGiftTemp.type = inGameGift.type;
        Debug.Log("aaaaaaaa:"+addInGameGiftTemp.type);
        addInGameGiftTemp.PicPos = inGameGift.PicPos;
        Debug.Log("pppppp:"+addInGameGiftTemp.PicPos);
        inGameGifts[gift.typePos] = addInGameGiftTemp;
        InGameGiftsListList[(int)gift.type] = inGameGifts;
    }

    /// <summary>
    /// Rebuilds the owned gifts with one of each. PicPos runs on across all types, so type 0 gets
    /// 0–3, type 1 gets 4–6, type 2 gets 7–10, and so on up to 32.
    /// </summary>
    public void ClearHaveGiftsListList() {

        HaveGiftsListList = new List<List<YKEnum.Gift>>();
        int picPos = 0;
        for (int i = 0; i < 10; i++) {
            List<YKEnum.Gift> temp = new List<YKEnum.Gift>();

            for (int j = 0; j < GiftTypeCount[i]; j++) {
                YKEnum.Gift g = new YKEnum.Gift();
                g.num = 1;
                g.type = (YKEnum.GiftType)i;
                g.Level = (int)GetLevel(i).x;
                g.LovePoint = (int)GetLevel(i).y;
                g.PicPos = picPos;
                g.typePos = j;
                picPos++;
                temp.Add(g);
            }

            HaveGiftsListList.Add(temp);
        }
    }

    /// <summary>
    /// Same layout and PicPos numbering as ClearHaveGiftsListList, but every count starts at 0.
    /// </summary>
    public void ClearInGameGiftsListList() {

        InGameGiftsListList = new List<List<YKEnum.Gift>>();
        int picPos = 0;
        for (int i = 0; i < 10; i++) {
            List<YKEnum.Gift> temp = new List<YKEnum.Gift>();

            for (int j = 0; j < GiftTypeCount[i]; j++) {
                YKEnum.Gift g = new YKEnum.Gift();
                g.num = 0;
                g.type = (YKEnum.GiftType)i;
                g.Level = (int)GetLevel(i).x;
                g.LovePoint = (int)GetLevel(i).y;
                g.PicPos = picPos;
                g.typePos = j;
                picPos++;
                temp.Add(g);
            }

            InGameGiftsListList.Add(temp);
        }
    }

    /// <summary>
    /// Writes back a copy of the owned gift with num one lower, then gives the gift's LovePoint to
    /// the monster. For example, a gift of type 9 adds 5.
    /// </summary>
    public void UseGift(YKEnum.Gift gift, YKEnum.MonsterType monsterType) {
        List<YKEnum.Gift> temp = HaveGiftsListList[(int)gift.type];

        YKEnum.Gift haveGift = temp[gift.typePos];
        YKEnum.Gift useGiftTemp = new YKEnum.Gift();
        useGiftTemp.num = haveGift.num-1;
        useGiftTemp.LovePoint = haveGift.LovePoint;
        useGiftTemp.Level = haveGift.Level;
        useGiftTemp.typePos = haveGift.typePos;
        useGiftTemp.type = haveGift.type;
        useGiftTemp.PicPos = haveGift.PicPos;
        temp[gift.typePos] = useGiftTemp;
        HaveGiftsListList[(int)gift.type] = temp;

        AddLovePoints(monsterType, useGiftTemp.LovePoint);
    }

    /// <summary>
    /// Adds to the monster's entry, indexed by its enum value, with no upper limit. VisitMonsters
    /// sees the change on its next read.
    /// </summary>
    public void AddLovePoints(YKEnum.MonsterType monsterType, int points) {
        CurrentLovePoints[(int)monsterType] = (CurrentLovePoints[(int)monsterType] + points);
    }

    /// <summary>
    /// Appends the score, sorts highest first and drops the last entry, so the table keeps its
    /// length. With ten slots all at -1, adding 250 puts 250 first and removes one -1.
    /// </summary>
    public void AddGamePoint(int gamePoints) {
        YKScoreRank newRank = new YKScoreRank();
        newRank.Score = gamePoints;
        newRank.RankName = string.Empty;
        ScoreRankList.Add(newRank);
        ScoreRankList.Sort((a, b) => {
            if (a.Score > b.Score) {
                return -1;
            }
            else if (a.Score == b.Score) {
                return 0;
            }
            else {
                return 1;
            }
        });
        ScoreRankList.RemoveAt(ScoreRankList.Count - 1);
    }

    public static string iosGameID = "YOUR_IOS_GAME_ID";

    public static string androidGameID = "YOUR_ANDROID_GAME_ID";

    public void Show()
    {      
        

    }
}
