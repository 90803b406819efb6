/*
 * Runs one endless platform-jumping session in a scene. It builds a row of platforms under
 * PlatformCollection, picks each platform's type from score-based difficulty lists, and removes
 * platforms that scroll off the left. It spawns the player above the current platform and respawns
 * it there, switches weather on a timer, shows first-time hint sprites, and steps a turn-taking
 * dialogue between the player and a monster. Platforms are found by their indexForSearch value,
 * and CurrentPlatformIndex is the shared cursor that respawn, camera and collider code all read.
 * Awake fills the type lists before Start builds platforms. Each frame, Update re-derives
 * difficulty and then advances the dialogue. Other objects reach the manager through the static
 * Instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class YKGameManager : MonoBehaviour
{
    /// <summary>
    /// Faded in and out by OpenGiftAlertTransAlert; it needs a SpriteRenderer on itself and on its
    /// first child.
    /// </summary>
    public Transform OpenGiftAlertTrans;


    /// <summary>
    /// Needs a CanvasGroup, which FirstAdsAlert fades in; the sibling hint transforms below each
    /// need a SpriteRenderer.
    /// </summary>
    public Transform FirstAdsAlertTrans;
    public Transform FirstTapJumpTrans;
    public Transform FirstGetMonsterTrans;
    public Transform FirstMeetGrassTrans;
    public Transform FirstFlyTeachTrans;


	public YKAdsGift AdsGiftPerfab;
    /// <summary>
    /// True from the moment FirstMeetGrassMethod starts its hint until the hint has fully faded
    /// out.
    /// </summary>
    [HideInInspector]
    public bool isStartFirstMeetGrass;
    [HideInInspector]
    public bool isStartFirstGetMonster;
    [HideInInspector]
    public bool isStartFirstFlyTeach;
    public YKAdsGift AdsGift { get; set; }
    public int MeetMonsterTime { get; set; }
    public bool IsFly { get; set; }
    public bool ReallyFly { get; set; }


    public bool HasStartPointPos { get; set; }//记录飞行点
    public bool WaitFly { get; set; }
    public bool StartCatch { get; set; }

    /// <summary>
    /// The Has/Use flag pairs for the mosquito, snow and crab are cleared by WaitCrabPlayerRespawn
    /// when it destroys the matching follower.
    /// </summary>
    public bool HasCrab { get; set; }

    public bool HasSnow { get; set; }
    public bool HasSnail { get; set; }
    public bool HasMonsterFly { get; set; }
    public bool HasMonsterMosquito { get; set; }
    public bool HasMonsterBaDa { get; set; }

    public bool UseCrab { get; set; }
    public bool UseSnow { get; set; }
    public bool UseSnail { get; set; }
    public bool UseMonsterFly { get; set; }
    public bool UseMonsterMosquito { get; set; }
    public bool UseMonsterBaDa { get; set; }

    /// <summary>
    /// Follower objects destroyed and set back to null when a crab player respawns.
    /// </summary>
    public YKMonsterMosquito FollowMos { get; set; }
    public YKMonsterSnow FollowSnow { get; set; }
    public YKLife FollowLife { get; set; }

    /// <summary>
    /// Set for the length of the gift alert. While it is true, the grass, monster and fly hints
    /// refuse to start.
    /// </summary>
    bool isOpenGiftAlert = false;

    /// <summary>
    /// Persisted coin totals copied at StartProcess, so they hold the counts from the start of this
    /// run.
    /// </summary>
    [HideInInspector]
    public int StartCoin = 0;
    [HideInInspector]
    public int StartGreenCoin = 0;

    protected Text m_pDebugText;
    /// <summary>
    /// Indexed directly, with slots 3, 11 and 13 in use, so the array needs at least 14 entries.
    /// </summary>
    public AudioClip[] SoundClip;
    public YKPlayerController PlayerPrefab;
    /// <summary>
    /// The same int chooses the prefab here and is cast to PlatformType in CreatePlatform, so
    /// element order must follow the type values that GetPlatformType returns (up to 14).
    /// </summary>
    public YKPlatform[] PlatformPerfab;
    /// <summary>
    /// Indexed by hat enum value minus one, so hat value 1 uses element 0.
    /// </summary>
    public Sprite[] PlayerAllHat;
    public YKPlayerController Player { get; set; }
    /// <summary>
    /// False while the crab player prefab is the one in play, as set by
    /// ResetSetting(!toCrabPlayer).
    /// </summary>
    public bool IsReallyPlayer { get; set; }

    public GameObject[] GrassCollectionPerfab;
    public YKPlatformFlower[] FlowerPerfab;
    public YKHurt[] HurtPerfab;

    public YKMonsterGrass MonsterGrassPerfab;
    public YKMonsterMosquito MonsterMosquitoPerfab;
    public YKMonsterCrab MonsterGrabPerfab;
    public YKMonsterFly MonsterFlyPerfab;
    public YKMonsterSnail MonsterSnailPerfab;
    public YKMonsterSnow MonsterSnowPerfab;
    public GameObject DialoguePerfab;

    public YKPlayerController CrabPlayerPerfab;
    public GameObject BadaSavePerfab;
    //Follow Monster
    public YKMonsterMosFollow MonsterFlowPerfab;
    public YKMonsterMosFollow Follower { get; set; }

    public YKMonsterBaDa MonsterBaDaPerfab;
    public Transform GiftBoxBornPos;
    public Transform HiddenBoxRoom;

    public Transform Background;
    public Transform PlatformCollection;
    protected YKRain RainController;
    protected YKCloudManager CloudController;
    protected YKSnow SnowController;

    /// <summary>
    /// The player appears this far above the current platform's center; see RespawnPos.
    /// </summary>
    protected const float c_fPlayerRespawnHeight = 10f;
    /// <summary>
    /// Base heights: platform types up to type6 sit at -7, higher types at -1.5, before
    /// MovePlatformTargetPos adds random jitter.
    /// </summary>
    protected const float c_fOriginalPlatformPosY = -7f;
    protected const float c_fOriginalSPlatformPosY = -1.5f;

    public int m_nCoin;

    /// <summary>
    /// indexForSearch of the newest platform created.
    /// </summary>
    public int createPlatformIndex;

    public bool HasGetGift { get; set; }
    public bool HaveUseSave { get; set; }

    /// <summary>
    /// Non-generic queue of boxed ints. In hard and harder states GetPlatformType fills it with a
    /// fixed three-type sequence and hands those out one per call before any random pick;
    /// GameProcess clears it when the difficulty tier rises.
    /// </summary>
    public Queue  PlatformTypeQueue;

    /// <summary>
    /// Pools of platform type values for each difficulty. A repeated value raises that type's odds,
    /// because the pick is uniform over list entries.
    /// </summary>
    public List<int> PlatformTypeRule1 { get; set; }
    public List<int> PlatformTypeRule2 { get; set; }
    public List<int> PlatformTypeRule3 { get; set; }
    public List<int> PlatformTypeRule4 { get; set; }
    public List<int> PlatformTypeRule5 { get; set; }
    /// <summary>
    /// Fixed three-type sequences queued as a unit in hard, very hard and god states.
    /// </summary>
    protected List<int> PlatformHardCombine;
    protected List<int> PlatformVeryHardCombine;
    protected List<int> PlatformGodCombine;

    public Sprite[] allGiftPic;
    /// <summary>
    /// Recomputed every frame from GamePoints by GameProcess, so values set from outside are
    /// overwritten.
    /// </summary>
    public YKEnum.GameState GameState;

    public YKBullet BulletPerfab;
    public YKLife LifePerfab;
    public int platformSuccessCount = 0;
    public float PlayerStartX { get; set; }
    public float PlayerRealStartX { get; set; }

    public string HomeLevel = "HomeScreen";

    /// <summary>
    /// RespawnerLevel is loaded through the loading screen by GoToMainScreen, and CurrentLevel is
    /// reloaded directly by Retry.
    /// </summary>
    public string RespawnerLevel;
    public string CurrentLevel;

    /// <summary>
    /// Set once in AwakeProcess: 2 when the crab owned-count is exactly 1, otherwise 1.
    /// </summary>
    public int LifeTime { get; set; }

    /// <summary>
    /// Holds an indexForSearch value, not a child position; the platform lookups scan the children
    /// to match it.
    /// </summary>
    public int m_CurrentPlatformIndex;

    /// <summary>
    /// Time scale saved by SetGameTimeScale and restored by RecoverLastGameTimeScale.
    /// </summary>
    protected float m_fSaveGameTimeScale = 1;

    public int CurrentPlatformIndex
    {
        get { return m_CurrentPlatformIndex; }
        set { m_CurrentPlatformIndex = value; }
    }
    /// <summary>
    /// Cleared while the player is being created or respawned and by StopGame and FreezePlayer; set
    /// again by WaitPlayerRespawn and RecoverGame.
    /// </summary>
    public bool PlayerCanMove = true;
    public YKDefine DefinePerfab;
    /// <summary>
    /// Instance made by CreateDefine and attached to the player; null when none exists.
    /// </summary>
    YKDefine define;

    /// <summary>
    /// Balance platforms are types type7 to type9 (at least type7 and below type10). Any of them
    /// still spinning by YKMath's test has its spin zeroed and its rotation reset. Each of those
    /// platforms must carry a Rigidbody2D.
    /// </summary>
    public void RecoverBalancePlatform()
    {
        for (int childIndex = 0; childIndex < PlatformCollection.childCount; childIndex++)
        {
            YKPlatform platform = PlatformCollection.GetChild(childIndex).GetComponent<YKPlatform>();
            bool isBalancePlatform = platform.PlatformType < YKEnum.PlatformType.type10 &&
                platform.PlatformType >= YKEnum.PlatformType.type7;
            if (isBalancePlatform && !YKMath.IsEqualToZero(platform.GetComponent<Rigidbody2D>().angularVelocity))
            {
                platform.GetComponent<Rigidbody2D>().angularVelocity = 0f;
                platform.transform.rotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Linear scan of the children by indexForSearch. Returns null when no child has that index,
    /// for example after it was destroyed off the left edge.
    /// </summary>
    public YKPlatform SelectPlatform(int index)
    {
        for (int childIndex = 0; childIndex < PlatformCollection.childCount; childIndex++)
        {
            YKPlatform platform = PlatformCollection.GetChild(childIndex).GetComponent<YKPlatform>();
            if (platform.indexForSearch == index)
            {
                return platform;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans for the platform whose indexForSearch equals the cursor and returns null when none
    /// matches. RespawnPos, ResetSetting and CheckInScreenEnableCollider use the result directly,
    /// so the cursor must name a live platform.
    /// </summary>
    public YKPlatform CurrentPlatform
    {
        get
        {
            for (int childIndex = 0; childIndex < PlatformCollection.childCount; childIndex++)
            {
                YKPlatform platform = PlatformCollection.GetChild(childIndex).GetComponent<YKPlatform>();
                if (platform.indexForSearch == CurrentPlatformIndex)
                {
                    return platform;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Looks up cursor + 1. This can be null when the next child's index is not consecutive or has
    /// not been created yet.
    /// </summary>
    public YKPlatform NextPlatform
    {
        get
        {
            for (int childIndex = 0; childIndex < PlatformCollection.childCount; childIndex++)
            {
                YKPlatform platform = PlatformCollection.GetChild(childIndex).GetComponent<YKPlatform>();
                if (platform.indexForSearch == CurrentPlatformIndex + 1)
                {
                    return platform;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The point c_fPlayerRespawnHeight above the current platform's center; a center of (3, -7, 0)
    /// gives (3, 3, 0).
    /// </summary>
    public Vector3 RespawnPos
    {
        get
        {
            Vector3 platformCenter = CurrentPlatform.GetPlatformCenter();
            return new Vector3(platformCenter.x, platformCenter.y + c_fPlayerRespawnHeight, platformCenter.z);
        }
    }

    protected void Awake()
    {
        AwakeProcess();
    }

    protected YKCameraController m_pCamera;

    /// <summary>
    /// Caches components and builds the type lists. This runs in Awake, so it precedes
    /// StartProcess, which needs the lists to create platforms.
    /// </summary>
    protected void AwakeProcess()
    {
        audioSource = GetComponent<AudioSource>();

		HaveUseSave = false;

        if (YKPersistentSingleton<YKFreeman>.Instance.IsLightOn)
        {
            YKGUIManager.Instance.HighLight(0.3f);
        } else
        {
            YKGUIManager.Instance.LowLight(0.3f);
        }

        YKPersistentSingleton<YKFreeman>.Instance.ClearInGameGiftsListList();
        // Sets the number of lives from the crab ownership count; see LifeTime.
        LifeTime = YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)YKEnum.MonsterType.monsterCrab] == 1 ? 2 : 1;

        PlatformTypeQueue = new Queue();
        // Each entry is both a PlatformPerfab index and a PlatformType value.
        PlatformTypeRule1 = new List<int>()
        {
            0, 1, 2, 3, 12
        };
        PlatformTypeRule2 = new List<int>()
        {
            0, 1, 2, 3, 4, 12, 9
        };

        PlatformTypeRule3 = new List<int>()
        {
            2, 3, 4, 12, 13, 9, 10, 6, 7
        };
        PlatformHardCombine = new List<int>()
        {
            3, 12, 2
        };
        PlatformTypeRule4 = new List<int>()
        {
            4, 5, 7, 8, 10, 11, 13, 14
        };
        PlatformVeryHardCombine = new List<int>()
        {
            4, 13, 5
        };
        // 31 entries in all: 9 fours, 13 fives, 2 each of 8, 11 and 14, and 1 each of 7, 10 and
        // 13, so type 5 comes up about 13 times in 31 god-state random picks.
        PlatformTypeRule5 = new List<int>()
        {
				4, 4, 4, 4, 4, 4, 4, 4, 4,
				5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5,
            7, 
				8, 8,
            10,	
				11, 11,
				13,
            14, 14
        };
        PlatformGodCombine = new List<int>()
        {
            4, 13, 5
        };

        // Camera.main must carry a YKCameraController; the rain, cloud and snow controllers must
        // sit on this same GameObject.
        m_pCamera = Camera.main.GetComponent<YKCameraController>();
        RainController = GetComponent<YKRain>();
        CloudController = GetComponent<YKCloudManager>();
        SnowController = GetComponent<YKSnow>();

        // Starts at None so the first real TalkState differs from it and DialogueArea runs that
        // state's handler.
        LastTalkState = YKEnum.TalkState.None;
    }

    /// <summary>
    /// Creates the define object at the player's local origin, so Player must already exist.
    /// </summary>
    public void CreateDefine()
    {
        define = Instantiate(DefinePerfab);

        define.transform.SetParent(Player.transform);
        define.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Plays SoundClip[13] and destroys the object only when one exists; clearing the reference
    /// makes later calls do nothing.
    /// </summary>
    public void DisappearDefine()
    {

        if (define != null)
        {
            YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[13], 
                transform.position, 
                1);
            Destroy(define.gameObject);
            define = null;
        }
    }


    protected void Start()
    {
        StartProcess();
    }

    /// <summary>
    /// The flag is set before the coroutine starts, so hint calls made in the same frame are
    /// already blocked.
    /// </summary>
    public void OpenGiftAlertMethod()
    {
        isOpenGiftAlert = true;
        StartCoroutine(OpenGiftAlertTransAlert());

    }

    /// <summary>
    /// Fades the alert sprite and its child in, holds 3.6 s, fades them out, and waits 1.5 s more,
    /// so the hints stay blocked for about 5.1 s. The persisted OpenGiftAlert flag is set at the
    /// start.
    /// </summary>
    IEnumerator OpenGiftAlertTransAlert()
    {
        YKPersistentSingleton<YKFreeman>.Instance.OpenGiftAlert = true;

        StartCoroutine(YKFade.FadeSprite(
            OpenGiftAlertTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 1)));

        StartCoroutine(YKFade.FadeSprite(
            OpenGiftAlertTrans.GetChild(0).GetComponent<SpriteRenderer>(),
            1,
            new Color(1, 1, 1, 1)));

        yield return new WaitForSeconds(3.6f);
        StartCoroutine(YKFade.FadeSprite(
            OpenGiftAlertTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 0)));

        StartCoroutine(YKFade.FadeSprite(
            OpenGiftAlertTrans.GetChild(0).GetComponent<SpriteRenderer>(),
            1,
            new Color(1, 1, 1, 0)));


        yield return new WaitForSeconds(1.5f);
        isOpenGiftAlert = false;
    }



    /// <summary>
    /// Marks the alert as shown in persistent data before fading the canvas group in, so
    /// FirstAdsAlertMethod starts it at most once per saved profile.
    /// </summary>
    IEnumerator FirstAdsAlert()
    {
        YKPersistentSingleton<YKFreeman>.Instance.FirstAdsAlert = true;

        StartCoroutine(YKFade.FadeCanvasGroup(
            FirstAdsAlertTrans.GetComponent<CanvasGroup>(), 
            1, 
            1,
            0.2f));

        yield return new WaitForSeconds(3.6f);
    }

    public void FirstAdsAlertMethod()
    {
        if (!YKPersistentSingleton<YKFreeman>.Instance.FirstAdsAlert)
            StartCoroutine(FirstAdsAlert());
    }

    /// <summary>
    /// The persisted FirstTapJump flag is set only after the full 3.6 s plus 1.5 s sequence. If the
    /// scene unloads earlier, this object's coroutines stop and the hint shows again next run.
    /// </summary>
    IEnumerator FirstTapJump()
    {

        StartCoroutine(YKFade.FadeSprite(
            FirstTapJumpTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 1)));

        StartCoroutine(YKFade.FadeSprite(
            FirstTapJumpTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 1)));

        yield return new WaitForSeconds(3.6f);
        StartCoroutine(YKFade.FadeSprite(
            FirstTapJumpTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 0)));

        StartCoroutine(YKFade.FadeSprite(
            FirstTapJumpTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 0)));


        yield return new WaitForSeconds(1.5f);

        YKPersistentSingleton<YKFreeman>.Instance.FirstTapJump = true;
    }


    /// <summary>
    /// Does nothing while the gift alert runs. Otherwise it marks the hint as running and starts
    /// it.
    /// </summary>
    public void FirstMeetGrassMethod()
    {
        if (isOpenGiftAlert)
            return;
        isStartFirstMeetGrass = true;
        StartCoroutine(FirstMeetGrass());
    }

    /// <summary>
    /// Fades the sprite in, holds 3.5 s, fades it out, and after 1.5 s more records the hint as
    /// seen and clears the running flag.
    /// </summary>
    IEnumerator FirstMeetGrass()
    {
        StartCoroutine(YKFade.FadeSprite(
            FirstMeetGrassTrans.GetComponent<SpriteRenderer>(), 
            0.5f, 
            new Color(1, 1, 1, 1)));

        yield return new WaitForSeconds(3.5f);
        StartCoroutine(YKFade.FadeSprite(
            FirstMeetGrassTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 0)));
        yield return new WaitForSeconds(1.5f);
        YKPersistentSingleton<YKFreeman>.Instance.FirstMeetGrass = true;
        isStartFirstMeetGrass = false;
    }


    /// <summary>
    /// Same gate as FirstMeetGrassMethod; see isOpenGiftAlert.
    /// </summary>
    public void FirstGetMonsterMethod()
    {
        if (isOpenGiftAlert)
            return;
        isStartFirstGetMonster = true;
        StartCoroutine(FirstGetMonster());
    }

    /// <summary>
    /// Same sequence as FirstMeetGrass, with a 1 s tail before the persisted flag is set.
    /// </summary>
    IEnumerator FirstGetMonster()
    {
        StartCoroutine(YKFade.FadeSprite(
            FirstGetMonsterTrans.GetComponent<SpriteRenderer>(), 
            0.5f, 
            new Color(1, 1, 1, 1)));

        yield return new WaitForSeconds(3.5f);
        StartCoroutine(YKFade.FadeSprite(
            FirstGetMonsterTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 0)));
        yield return new WaitForSeconds(1f);

        YKPersistentSingleton<YKFreeman>.Instance.FirstGetMonster = true;
        isStartFirstGetMonster = false;
    }


    public void FirstFlyTeachMethod()
    {
        if (isOpenGiftAlert)
            return;
        isStartFirstFlyTeach = true;
        StartCoroutine(FirstFlyTeach());
    }

    /// <summary>
    /// Same sequence as FirstGetMonster, for the fly hint.
    /// </summary>
    IEnumerator FirstFlyTeach()
    {
        StartCoroutine(YKFade.FadeSprite(
            FirstFlyTeachTrans.GetComponent<SpriteRenderer>(), 
            0.5f, 
            new Color(1, 1, 1, 1)));

        yield return new WaitForSeconds(3.5f);
        StartCoroutine(YKFade.FadeSprite(
            FirstFlyTeachTrans.GetComponent<SpriteRenderer>(), 
            1, 
            new Color(1, 1, 1, 0)));
        yield return new WaitForSeconds(1f);

        YKPersistentSingleton<YKFreeman>.Instance.FirstFlyTeach = true;
        isStartFirstFlyTeach = false;
    }

    /// <summary>
    /// Run start. It records starting coins, fades the screen in, sets sun weather and starts the
    /// weather timer, builds the first row of platforms, and then spawns the player after 0.4 s
    /// with movement locked.
    /// </summary>
    protected void StartProcess()
    {

        if (!YKPersistentSingleton<YKFreeman>.Instance.FirstTapJump)
        {
            StartCoroutine(FirstTapJump());
        }
        YKGUIManager.Instance.IsRefresh = true;

        // Coin totals are copied into InitCoin and into the local StartCoin fields at the start of
        // the run.
        YKPersistentSingleton<YKFreeman>.Instance.InitCoin = YKPersistentSingleton<YKFreeman>.Instance.Coin;
        StartCoin = YKPersistentSingleton<YKFreeman>.Instance.InitCoin;

        YKPersistentSingleton<YKFreeman>.Instance.InitGreenCoin = YKPersistentSingleton<YKFreeman>.Instance.CoinGreen;
        StartGreenCoin = YKPersistentSingleton<YKFreeman>.Instance.InitGreenCoin;

        YKPersistentSingleton<YKFreeman>.Instance.Coin = YKPersistentSingleton<YKFreeman>.Instance.Coin;
        YKPersistentSingleton<YKFreeman>.Instance.CoinGreen = YKPersistentSingleton<YKFreeman>.Instance.CoinGreen;

        YKGUIManager.Instance.FaderOn(false, 0.3f);
        StartCoroutine(StartLoading());
        // Weather is set before the platforms are built, because CreatePlatform reads WeatherState
        // to choose snow sprites.
        ChangeWeather(YKEnum.WeatherState.Sun);
        StartCoroutine(StartWeatherChange());

        // Must come before WaitPlayerRespawn runs, which needs CurrentPlatform. The first platform
        // gets indexForSearch 0, matching the default cursor.
        CreatePlatformsRandom();
        PlayerCanMove = false;

        // Goes through the GamePoints setter and GUI refresh, so the score starts at 0 and
        // GameProcess reads it as easy.
        SetGamePoints(0);
        StartCoroutine(WaitPlayerRespawn(0.4f));
    }

    /// <summary>
    /// Becomes true 0.4 s after StartProcess begins StartLoading.
    /// </summary>
    public bool LoadingFinish = false;
    public IEnumerator StartLoading()
    {
        yield return new WaitForSeconds(0.4f);
        LoadingFinish = true;
    }

    /// <summary>
    /// After the delay, it enables colliders on the on-screen platforms and places a new player at
    /// RespawnPos. The camera's AudioListener is switched off while a player exists; ResetSetting
    /// switches it back on when it destroys the player. Movement is enabled 0.1 s later even when
    /// PlayerPrefab is null.
    /// </summary>
    public IEnumerator WaitPlayerRespawn(float delay)
    {
        yield return new WaitForSeconds(delay);
        CheckInScreenEnableCollider();
        if (PlayerPrefab != null)
        {
            Instance.IsReallyPlayer = true;
            Instance.Player = Instantiate(PlayerPrefab, Vector3.zero, Quaternion.identity);
            m_pCamera.GetComponent<AudioListener>().enabled = false;
            Instance.Player.transform.position = RespawnPos;
            // Records the spawn x from the same platform center used for the position.
            Instance.PlayerRealStartX = RespawnPos.x;
            ChangeHat();
        }
        yield return new WaitForSeconds(0.1f);
        PlayerCanMove = true;
    }

    /// <summary>
    /// Difficulty is updated before the dialogue state machine on every frame.
    /// </summary>
    public void Update()
    {
        GameProcess();
        DialogueArea();
    }

    /// <summary>
    /// Spawns a gift at startPos and marks it as not being on the home screen.
    /// </summary>
    public void CreateAdsGift(Vector3 startPos)
    {
        Instance.AdsGift = Instantiate(AdsGiftPerfab, Vector3.zero, Quaternion.identity);
		Instance.AdsGift.InHome = false;

        Instance.AdsGift.transform.position = startPos;
    }

    /// <summary>
    /// Passing true spawns the crab player and marks the player as not real; passing false spawns
    /// the normal player.
    /// </summary>
    public void SwitchPlayer(bool toCrabPlayer)
    {
        ResetSetting(!toCrabPlayer);
    }

    public void ResetPlayer()
    {
    }

   
    #region helper
    /// <summary>
    /// Advances the cursor to the next platform the player can stand on, which is any type below
    /// type7. This assumes indexForSearch rises by one per child. For example, with the current
    /// index at 20 and the next two children of type7 and type8 followed by a type2, two platforms
    /// are skipped and the cursor becomes 23. If no such platform exists, a type1 platform from
    /// PlatformPerfab[0] is appended after the last one. The row is then extended by the x distance
    /// advanced.
    /// </summary>
    protected void FindNextPlatformCanStand()
    {
        bool checkedPlatform = false;

        int nearestChildIndex = 0;
        // Starts just after the current child. nearestChildIndex counts the balance or higher
        // platforms skipped before a standable one is found.
        for (int i = CurrentPlatform.FindChildIndex() + 1; i < PlatformCollection.childCount; i++)
        {
            YKEnum.PlatformType type = PlatformCollection.GetChild(i).GetComponent<YKPlatform>().PlatformType;
            if (type < YKEnum.PlatformType.type7)
            {
                checkedPlatform = true;
                break;
            }
  
            nearestChildIndex++;
        }

        float distance;

        if (checkedPlatform)
        {
            float lastposX = CurrentPlatform.transform.position.x;

            // One step moves to the next index and the skipped count is added, which relies on
            // children and indexes being in the same order.
            CurrentPlatformIndex++;
            CurrentPlatformIndex += nearestChildIndex;

            distance = CurrentPlatform.transform.position.x - lastposX;
        } else
        {
            float lastposX = CurrentPlatform.transform.position.x;                 
            // No standable platform remains, so the cursor moves to one past the last existing
            // index and a platform is created for it.
            CurrentPlatformIndex = PlatformCollection.GetChild(PlatformCollection.childCount - 1).GetComponent<YKPlatform>().indexForSearch + 1;

                YKPlatform newObj = Instantiate(PlatformPerfab[0], Vector3.zero, Quaternion.identity);
                newObj.indexForSearch = CurrentPlatformIndex;
            newObj.PlatformType = YKEnum.PlatformType.type1;
            newObj.hasAnimation = false;

                newObj.transform.SetParent(PlatformCollection);
                // Parented first because MovePlatformTargetPos reads the previous child as the
                // reference.
                newObj.transform.localPosition = MovePlatformTargetPos(newObj);

            createPlatformIndex = newObj.indexForSearch;
            if (WeatherState == YKEnum.WeatherState.Snow)
            {
                newObj.ChangeSprite(false);
            }
            
            distance = newObj.transform.position.x - lastposX;

        }

        // Extends the row by as far as the cursor moved, then turns on the new current platform's
        // collider so the respawned player can land even if it was off-screen.
        CreatePlatform(distance);
        CurrentPlatform.GetComponent<Collider2D>().enabled = true;

    }

    /// <summary>
    /// Removes the player, advances to the next standable platform, points the camera at that
    /// platform's left edge, and respawns after 0.3 s as either the normal or the crab player.
    /// </summary>
    public void ResetSetting(bool isReallyPlayer)
    {


        if (Instance.Player)
        {
            Destroy(Instance.Player.gameObject);
            m_pCamera.GetComponent<AudioListener>().enabled = true;

        }
        FindNextPlatformCanStand();

        Instance.IsReallyPlayer = isReallyPlayer;
        Instance.platformSuccessCount = 0;

        m_pCamera.CameraFollowPlayer = true;
        // Left edge of the platform: for x = 5 and width 4 the camera target x is 3.
        float posX = CurrentPlatform.transform.position.x - CurrentPlatform.GetPlatformWidth() / 2;
        m_pCamera.SetTargetPos(new Vector3(posX, 0, 0), false, false);
        if (!isReallyPlayer)
        {
            StartCoroutine(WaitCrabPlayerRespawn(0.3f));
        } else
        {

            StartCoroutine(WaitPlayerRespawn(0.3f));
        }

    }

    /// <summary>
    /// UseCrab is cleared at once. After the delay it spawns the crab player, which can be saved,
    /// and destroys any mosquito, snow or life follower, clearing their flags.
    /// </summary>
    protected IEnumerator WaitCrabPlayerRespawn(float delay)
    {
        UseCrab = false;

        yield return new WaitForSeconds(delay);
        Instance.Player = Instantiate(CrabPlayerPerfab, Vector3.zero, Quaternion.identity);

        m_pCamera.GetComponent<AudioListener>().enabled = false;
        Instance.Player.CanBeSave = true;
        Instance.Player.transform.position = RespawnPos;
        if(FollowMos != null)
        {
            Destroy(FollowMos.gameObject);
            UseMonsterMosquito = false;
            HasMonsterMosquito = false;
            FollowMos = null;
        }
        if(FollowSnow!=null)
        {
            Destroy(FollowSnow.gameObject);
            UseSnow = false;
            HasSnow = false;
            FollowSnow = null;
        }
        if(FollowLife!=null)
        {
            Destroy(FollowLife.gameObject);
            HasCrab = false;
            UseCrab = false;
            FollowLife = null;
        }
    }

    /// <summary>
    /// Touches only platforms whose left edge lies beyond CameraBoundsMaxX, that is, wholly off the
    /// right of the view, so nothing visible changes. It refreshes them when isRefresh is true and
    /// clears them otherwise.
    /// </summary>
    public void RefreshPlatform(bool isRefresh)
    {
        for (int childIndex = 0; childIndex < PlatformCollection.childCount; childIndex++)
        {
            YKPlatform platform = PlatformCollection.GetChild(childIndex).GetComponent<YKPlatform>();
            if (platform.GetPlatformCenter().x - platform.GetPlatformWidth() / 2 > YKCameraController.CameraBoundsMaxX)
            {
                if (isRefresh)
                    platform.RefreshPlatform();
                else
                    platform.ClearPlatform();
            }
        }
    }


    /// <summary>
    /// Hat values above None pick sprite value − 1; None leaves the player without a hat. Player
    /// must exist.
    /// </summary>
    public void ChangeHat()
    {
        YKEnum.PlayerHatType playerHat = YKPersistentSingleton<YKFreeman>.Instance.PlayerHat;
        if (playerHat > YKEnum.PlayerHatType.None)
        {
            Instance.Player.SetHat(playerHat, PlayerAllHat[(int)playerHat - 1]);
        }
    }


    #endregion
    #region Platform
    /// <summary>
    /// With distance 0, CreatePlatform fills the row up to one camera width past the right bound.
    /// </summary>
    public void CreatePlatformsRandom()
    {
        CreatePlatform(0f);
    }

    /// <summary>
    /// Rejects a roll of 0 or 1 right after a type1 or type2 platform, and CreatePlatform then
    /// rolls again. Queued combo entries are never 0 or 1, so they always pass.
    /// </summary>
    protected bool SpecialPlatformCombo(YKPlatform platform, int randomIndex)
    {
        if (platform.PlatformType == YKEnum.PlatformType.type1 || platform.PlatformType == YKEnum.PlatformType.type2)
        {
            if (randomIndex == 0 || randomIndex == 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gets the type of the platform.
    /// </summary>
    /// <returns>The platform type.</returns>
    public int GetPlatformType()
    {
        // Stays 0 when GameState matches none of the cases.
        int type = 0;

        switch (GameState)
        {
            case YKEnum.GameState.easy:
                {
                    type = PlatformTypeRule1[UnityEngine.Random.Range(0, 
                        PlatformTypeRule1.Count)];
                    break;
                }
            case YKEnum.GameState.normal:
                {
                    type = PlatformTypeRule2[UnityEngine.Random.Range(0, 
                        PlatformTypeRule2.Count)];

                    break;
                }
            case YKEnum.GameState.hard:
                {
                    // When the queue is empty and YKMath.Chance(0.3f) succeeds, all three hard
                    // combo types are queued. This call and the next two then return 3, 12 and 2
                    // in order instead of random picks.
                    if (PlatformTypeQueue != null)
                    {
                        if (PlatformTypeQueue.Count == 0)
                        {
                            if (YKMath.Chance(0.3f))
                            {
                                for (int i = 0; i < PlatformHardCombine.Count; i++)
                                {
                                    PlatformTypeQueue.Enqueue(PlatformHardCombine[i]);
                                }
                            }
                        }
                    }
                    if (PlatformTypeQueue != null && PlatformTypeQueue.Count > 0)
                    {
                        type = (int)PlatformTypeQueue.Dequeue();
                    } else
                    {

                        type = PlatformTypeRule3[UnityEngine.Random.Range(0,
                            PlatformTypeRule3.Count)];

                    }
                    break;
                }

            // Same queue logic as the hard state, using the very hard combo and the fourth pool.
            case YKEnum.GameState.veryHard:
                {

                    if (PlatformTypeQueue != null)
                    {
                        if (PlatformTypeQueue.Count == 0)
                        {
                            if (YKMath.Chance(0.3f))
                            {
                                for (int i = 0; i < PlatformVeryHardCombine.Count; i++)
                                {
                                    PlatformTypeQueue.Enqueue(PlatformVeryHardCombine[i]);
                                }
                            }
                        }
                    }
                    if (PlatformTypeQueue != null && PlatformTypeQueue.Count > 0)
                    {
                        type = (int)PlatformTypeQueue.Dequeue();
                    } else
                    {
                        type = PlatformTypeRule4[UnityEngine.Random.Range(0, 
                            PlatformTypeRule4.Count)];                        
                    }
                    break;
                }
            // Same queue logic again, using the god combo and the weighted fifth pool.
            case YKEnum.GameState.god:
                {
                    if (PlatformTypeQueue != null)
                    {
                        if (PlatformTypeQueue.Count == 0)
                        {
                            if (YKMath.Chance(0.3f))
                            {
                                for (int i = 0; i < PlatformGodCombine.Count; i++)
                                {
                                    PlatformTypeQueue.Enqueue(PlatformGodCombine[i]);
                                }
                            }
                        }
                    }
                    if (PlatformTypeQueue != null && PlatformTypeQueue.Count > 0)
                    {
                        type = (int)PlatformTypeQueue.Dequeue();
                    } else
                    {
                        type = PlatformTypeRule5[UnityEngine.Random.Range(0, PlatformTypeRule5.Count)];
                    }
                    break;
                }

        }
        return type;
    }

    /// <summary>
    /// Finds the closet index of the left platform.
    /// </summary>
    /// <returns>The closet index of the left platform.</returns>
    /// <param name="posTransform">Position transform.</param>
    public int FindClosetLeftPlatformIndex(Transform posTransform)
    {
        // Candidates are chosen by their center lying left of the position but ranked by transform
        // x distance. If none lies to the left, ListIndex stays 0 and the first child's index is
        // returned; at least one child must exist.
        float distance = float.MaxValue;
        int ListIndex = 0;

        for (int childIndex = 0; childIndex < PlatformCollection.childCount; childIndex++)
        {
            YKPlatform tempPlatform = PlatformCollection.GetChild(childIndex).GetComponent<YKPlatform>();

            if (tempPlatform.GetPlatformCenter().x < posTransform.position.x)
            {
                if (Mathf.Abs(tempPlatform.transform.position.x - posTransform.position.x) < distance)
                {
                    distance = Mathf.Abs(tempPlatform.transform.position.x - posTransform.position.x);
                    ListIndex = childIndex;  
                }
            }
        }
        return PlatformCollection.GetChild(ListIndex).GetComponent<YKPlatform>().indexForSearch;
    }


    /// <summary>
    /// Finds the center of the closet right platform.
    /// </summary>
    /// <returns>The center of the closet right platform.</returns>
    /// <param name="posTransform">Position transform.</param>
    public Vector3 FindClosetRightPlatformCenter(Transform posTransform)
    {
        float distance = float.MaxValue;

        int getIndex = -1;

        for (int childIndex = 0; childIndex < PlatformCollection.childCount; childIndex++)
        {
            YKPlatform tempPlatform = PlatformCollection.GetChild(childIndex).GetComponent<YKPlatform>();

            if (tempPlatform.GetPlatformCenter().x > posTransform.position.x)
            {
                if (Mathf.Abs(tempPlatform.transform.position.x - posTransform.position.x) < distance)
                {
                    // Nested tests run in this order: right of the position, nearer than the best
                    // so far, standable type, fully off-screen right.
                    if (tempPlatform.PlatformType <= YKEnum.PlatformType.type6)
                    {
                            if (tempPlatform.GetPlatformCenter().x - tempPlatform.GetPlatformWidth() / 2 
                                > YKCameraController.CameraBoundsMaxX)
                            {
                                tempPlatform.ClearHurtGrass();
                                tempPlatform.HiddenCactusDevice();
                                distance = Mathf.Abs(tempPlatform.transform.position.x - posTransform.position.x);
                                getIndex = childIndex;
                            }
                        }

               }
            }

        }
        if (getIndex == -1)
        {
            return Vector3.zero;
        } else
        {
            return PlatformCollection.GetChild(getIndex).GetComponent<YKPlatform>().GetPlatformCenter();
        }
    }
    protected int createCount = 0;

    /// <summary>
    /// Appends platforms until the last one's left edge reaches MaxX + CameraBoundsWidth +
    /// distance, or 10 have been added in this call. For example, with MaxX 10, width 20 and
    /// distance 5, it stops once a left edge is at 35 or more. Afterwards it removes platforms that
    /// have passed the left bound.
    /// </summary>
    public void CreatePlatform(float distance)
    {
        // New indexes continue from the last child's indexForSearch, or start at 0 on an empty
        // row.
        int platformCreatedCount = PlatformCollection.childCount == 0 ? 0 : PlatformCollection.GetChild(PlatformCollection.childCount - 1).GetComponent<YKPlatform>().indexForSearch + 1;

        int iterateCount = 0;
        float MaxPositionX = YKCameraController.CameraBoundsMaxX;
        bool keepCreating = true;

        while (keepCreating)
        {
            int randomIndex = GetPlatformType();

			// The very first platform is always type 2, whatever was rolled.
			if (PlatformCollection.childCount == 0)
                {
                    randomIndex = 2;
                } else
                {
				YKPlatform platform = PlatformCollection.GetChild(PlatformCollection.childCount - 1).GetComponent<YKPlatform>();
                    if (platform.transform.position.x - platform.GetPlatformWidth() / 2 >= MaxPositionX + YKCameraController.CameraBoundsWidth + distance)
                    {
                        keepCreating = false;
                        break;
                    }


                    // Rolls again until SpecialPlatformCombo accepts the pair; each extra roll can
                    // also dequeue a combo entry.
                    while (!SpecialPlatformCombo(platform, randomIndex))
                    {
                        randomIndex = GetPlatformType();
                    }
                }

                YKPlatform newObj = Instantiate(PlatformPerfab[randomIndex], 
				                                Vector3.zero, Quaternion.identity);

            // Only types below 6 have a snow sprite to swap.
            if (WeatherState == YKEnum.WeatherState.Snow && randomIndex < 6)
                {
                    newObj.ChangeSprite(false);
                }

				newObj.indexForSearch = platformCreatedCount + iterateCount;
			newObj.PlatformType = (YKEnum.PlatformType)randomIndex;
				newObj.hasAnimation = false;
                newObj.transform.SetParent(PlatformCollection);
                // Must come after SetParent: MovePlatformTargetPos treats the second-to-last child
                // as the previous platform and a single child as the first.
                newObj.transform.localPosition = MovePlatformTargetPos(newObj);
                iterateCount++;
                createPlatformIndex = newObj.indexForSearch;
                createCount = iterateCount;
                // Caps one call at 10 new platforms, even if the row still falls short of the
                // target.
                if (iterateCount == 10)
                {
                    break;
                }
        }

        ResetPlatformsIndexForSearch();
    }

    /// <summary>
    /// From the current platform rightward, a collider is on only when the platform's first child
    /// is left of the right bound and its second child is right of the left bound. Each platform
    /// needs at least two children.
    /// </summary>
    public void CheckInScreenEnableCollider()
    {


        for (int i = CurrentPlatform.FindChildIndex(); i < PlatformCollection.childCount; i++)
        {

            bool isLowerThanMax = PlatformCollection.GetChild(i).GetChild(0).position.x 
                < YKCameraController.CameraBoundsMaxX;
            bool isHigherThanMin = PlatformCollection.GetChild(i).GetChild(1).position.x 
                > YKCameraController.CameraBoundsMinX;
            PlatformCollection.GetChild(i).GetComponent<Collider2D>().enabled = isLowerThanMax && isHigherThanMin;
        }
    }

    /// <summary>
    /// Returns a local position for the newest child, which must already be parented. The x gap
    /// from the previous platform is random between a minimum clearance and a limit set by screen
    /// width, and y is jittered around the base height.
    /// </summary>
    protected Vector3 MovePlatformTargetPos(YKPlatform newObj)
    {
        float posY = newObj.PlatformType > YKEnum.PlatformType.type6 ? 
            c_fOriginalSPlatformPosY : c_fOriginalPlatformPosY;

        // The first platform sits just inside the left bound: its left edge is ScreenOffset to the
        // right of CameraBoundsMinX.
        if (PlatformCollection.childCount == 1)
        {
            return new Vector3(YKCameraController.CameraBoundsMinX + 
                               newObj.GetPlatformWidth() / 2 + 
                               YKCameraController.ScreenOffset, posY, 0);
        }
        YKPlatform lastPlatform = PlatformCollection.GetChild(PlatformCollection.childCount - 2).GetComponent<YKPlatform>();

        float screenOffset = YKCameraController.ScreenOffset;
        // Minimum gap is the two half widths plus 1.8; with a previous width of 4 and a new width
        // of 2 it is 2 + 1.8 + 1 = 4.8.
        float offsetMin = (lastPlatform.GetPlatformWidth() / 2) + 1.8f + newObj.GetPlatformWidth() / 2;
        // Upper gap keeps the new platform within one screen width. With width 18, ScreenOffset 1
        // and the same widths, it is 18 − 1.33 − 1 − 1 ≈ 14.67.
        float offsetMax = YKCameraController.CameraBoundsWidth - 
            lastPlatform.GetPlatformWidth() / 3 - 
            screenOffset - 
            newObj.GetPlatformWidth() / 2;


        if (offsetMax > offsetMin)
        {
            // Types type13 and above store the world x range of the gap as leftPoint and
            // rightPoint, before the type7 cap below applies.
            if (newObj.PlatformType >= YKEnum.PlatformType.type13)   
            {
                newObj.leftPoint = lastPlatform.transform.position.x + offsetMin;
                newObj.rightPoint = lastPlatform.transform.position.x + offsetMax;
            }   

            // For type7 and above the upper gap is cut to the midpoint; 4.8 and 14.67 give about
            // 9.73.
            if (newObj.PlatformType >= YKEnum.PlatformType.type7)
            {
                if (offsetMax > offsetMin)
                {
                    offsetMax = 
                        (offsetMin + offsetMax) / 2;
                }
            }
        } else {
            // When the screen is too narrow for any range, the gap is fixed at the minimum.
            offsetMax = offsetMin;
        }


        float distancePos = UnityEngine.Random.Range(offsetMin, offsetMax);

        float posX = lastPlatform.transform.localPosition.x + distancePos;
        // A low platform after a high one (type above 6) gets half the vertical jitter.
        bool lastOver5 = lastPlatform.PlatformType > YKEnum.PlatformType.type6 && 
            newObj.PlatformType <= YKEnum.PlatformType.type6;
        float offsetY = lastOver5 ? 0.5f : 1f;
        // With offsetY 1, base -7 and ScreenOffset 1, y ends between -8 and -6; with offsetY 0.5,
        // between -8 and -7.
        float randomY = UnityEngine.Random.Range(0f, 2f * offsetY) - screenOffset;
        float posY2 = posY + randomY;

        // Keeps depth equal to the previous platform's.
        float posZ = lastPlatform.transform.localPosition.z;

        return new Vector3(posX, posY2, posZ);
    }

    /// <summary>
    /// Counts leading children whose right edge is at or left of CameraBoundsMinX and destroys
    /// them. The scan stops two children before the current one, so at least the platform just
    /// behind the player survives. Destroy takes effect at the end of the frame, so GetChild(j)
    /// still points at the same children during the loop.
    /// </summary>
    protected void ResetPlatformsIndexForSearch()
    {
		float minX = YKCameraController.CameraBoundsMinX;
        int count = 0;

        // For current child 5, index is 4 and only children 0 to 3 are checked; the count stops at
        // the first child still on screen.
        for (int index = CurrentPlatform.FindChildIndex() - 1, i = 0; i < index; i++)
        {
            YKPlatform platform = PlatformCollection.GetChild(i).GetComponent<YKPlatform>();
            if (platform.transform.position.x + platform.GetPlatformWidth() / 2 > minX)
            {
                break;
            }
            count++;
        }
        for (int j = 0; j < count; j++)
        {
            Destroy(PlatformCollection.GetChild(j).gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Gives the player another attempt as the crab player.
    /// </summary>
    public void AdsRewardOneChance()
    {
        SwitchPlayer(false);

    }

    /// <summary>
    /// Plays the tap sound, hides the score box, fades out, and reloads CurrentLevel after 0.3 s.
    /// </summary>
    public void Retry()
    {
			YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[11], transform.position, 1f);

        YKScoreBox.Instance.HiddenBoxRoom();
        YKGUIManager.Instance.FaderOn(true, 0.3f);
        StartCoroutine(LoadCurrentLevel());
    }

    /// <summary>
    /// The 0.3 s wait matches the fade started by the caller; LastScreen records the scene being
    /// left.
    /// </summary>
    public IEnumerator LoadCurrentLevel()
    {
        yield return new WaitForSeconds(0.3f);

        YKPersistentSingleton<YKFreeman>.Instance.LastScreen = CurrentLevel;
        UnityEngine.SceneManagement.SceneManager.LoadScene(CurrentLevel);
    }

    /// <summary>
    /// Plays two sounds and asks the GUI to show an ad. The int Random.Range excludes 21, so the
    /// first argument is 10 to 20.
    /// </summary>
    public void GoToHome()
    {
			YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[11], transform.position, 1f);
			YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[3], transform.position, 1f);

        YKGUIManager.Instance.ShowAdsAddToDisappear(UnityEngine.Random.Range(10, 21), 2.0f);
    }

    /// <summary>
    /// Leaves for RespawnerLevel through the loading screen, after stopping the GUI refresh and
    /// fading out.
    /// </summary>
    public void GoToMainScreen()
    {

        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[11], 
            transform.position, 
            1f);

        YKGUIManager.Instance.IsRefresh = false;
        YKScoreBox.Instance.HiddenBoxRoom();
        YKGUIManager.Instance.FaderOn(true, 0.3f);
        StartCoroutine(LoadLevel(YKGameManager.Instance.RespawnerLevel));
    }

    /// <summary>
    /// Flags loading as started and records the scene being left before handing off to
    /// YKLoadingScreenManager.
    /// </summary>
    public IEnumerator LoadLevel(string level)
    {
        yield return new WaitForSeconds(0.3f);

        YKPersistentSingleton<YKFreeman>.Instance.IsStartLoading = true;
        YKPersistentSingleton<YKFreeman>.Instance.LastScreen = CurrentLevel;
        YKLoadingScreenManager.LoadScene(level);
    }


    /// <summary>
    /// Score bands: below 12000 easy, below 20000 normal, below 30000 hard, 30000 to 39999 leaves
    /// the state unchanged, 40000 to 41999 only clears the weather-done flag, 42000 to 44999 very
    /// hard, and 45000 or more god. When a tier is entered from the one below, any combo still
    /// queued from the old tier is dropped.
    /// </summary>
    protected void GameProcess()
    {
        if (GamePoints < 12000)
        {
            GameState = YKEnum.GameState.easy;
        } else if (GamePoints < 20000)
        {
            GameState = YKEnum.GameState.normal;
        } else if (GamePoints < 30000)
        {
            if (PlatformTypeQueue.Count > 0 && GameState == YKEnum.GameState.normal)
            {
                PlatformTypeQueue.Clear();
            }
            GameState = YKEnum.GameState.hard;
        } else if (GamePoints >= 40000)
        {

            if (GamePoints < 42000)
            {
                m_bWeatherCompelete = false;
            } else if (GamePoints < 45000)
            {
                if (PlatformTypeQueue.Count > 0 && GameState == YKEnum.GameState.hard)
                {
                    PlatformTypeQueue.Clear();
                }
                GameState = YKEnum.GameState.veryHard;

            } else
            {
                if (PlatformTypeQueue.Count > 0 && GameState == YKEnum.GameState.veryHard)
                {
                    PlatformTypeQueue.Clear();
                }
                GameState = YKEnum.GameState.god;
            }
        }
    }

    #region Weather
    int currentWeather;

    /// <summary>
    /// Set by SwitchWeather after a change; while it is true, further SwitchWeather calls are
    /// ignored.
    /// </summary>
    protected bool m_bWeatherCompelete;

    /// <summary>
    /// Runs for the life of the object. Each cycle clears the done flag, waits a whole number of
    /// seconds from 30 to 59 (the int overload of Random.Range), then switches to a random weather
    /// value from 0 to 2. The new value can equal the current one, which restarts the same effect.
    /// </summary>
    public IEnumerator StartWeatherChange()
    {
        while (true)
        {
            m_bWeatherCompelete = false;

            float time = UnityEngine.Random.Range(30, 60);
            
            yield return new WaitForSeconds(time);
            currentWeather = UnityEngine.Random.Range(0, 3);
            SwitchWeather((YKEnum.WeatherState)currentWeather);
        }
    }

    public YKEnum.WeatherState WeatherState { get; set; }

    /// <summary>
    /// After the delay, it swaps sprites on standable platforms right of the current one that are
    /// wholly off the right of the view, one platform per frame. Platforms still on screen are
    /// skipped so the change is not seen.
    /// </summary>
    protected IEnumerator ChangeRestPlafromSprite(bool sun, float delay)
    {
        yield return new WaitForSeconds(delay);
        for (int i = CurrentPlatform.FindChildIndex() + 1; i < PlatformCollection.childCount; i++)
        {
            YKPlatform platform = PlatformCollection.GetChild(i).GetComponent<YKPlatform>();

            // Stops if the platform has been destroyed while the coroutine was paused between
            // frames.
            if (platform.gameObject == null)
            {
                yield break;
            }
            if (platform.transform.position.x - platform.GetPlatformWidth() / 2 < YKCameraController.CameraBoundsMaxX)
            {
                continue;
            }
            if (platform.PlatformType < YKEnum.PlatformType.type7)
            {
                if (platform.gameObject == null)
                {
                    yield break;
                }
                platform.ChangeSprite(sun);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Records the new state and starts its effect. Sun fades in background child 1, starts clouds,
    /// and restores sun sprites at once. Rain starts rain and its looping audio. Snow fades
    /// background child 1 out, starts snow, and swaps in snow sprites after 1 s. Rain and snow each
    /// award a first-time achievement.
    /// </summary>
    protected void ChangeWeather(YKEnum.WeatherState state)
    {
        WeatherState = state;
        switch (WeatherState)
        {
            case YKEnum.WeatherState.Sun:
            {
                    SpriteRenderer currentRenderer = Instance.Background.GetChild(1).GetComponent<SpriteRenderer>();

                    StartCoroutine(YKFade.FadeSprite(currentRenderer, 
                        10f, new Color(255, 255, 255, 1)));

                CloudController.StartCloud();
                    StartCoroutine(ChangeRestPlafromSprite(true, 0));
            }
                break;

            case YKEnum.WeatherState.Rain:
            {
                if (YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdvInRain] == false)
                    {
                    YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdvInRain);
                    }

                RainController.StartRain();
                    audioSource.Play();
            }
                break;

            case YKEnum.WeatherState.Snow:
            {
                if (YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdvInSnow] == false)
                    {
                    YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdvInSnow);
                    }

                    SpriteRenderer currentRenderer = Instance.Background.GetChild(1).GetComponent<SpriteRenderer>();

                    StartCoroutine(YKFade.FadeSprite(currentRenderer, 
                        10f, new Color(255, 255, 255, 0)));
                
                SnowController.StartSnow();
                StartCoroutine(ChangeRestPlafromSprite(false, 1));

            }
                break;

        }

    }

    /// <summary>
    /// Stops the effect that matches the current WeatherState, so it must run before ChangeWeather
    /// overwrites that state.
    /// </summary>
    protected void StopWeather()
    {
        switch (WeatherState)
        {
            case YKEnum.WeatherState.Sun:
                {
                    CloudController.StopCloud();
                    break;
                }
            case YKEnum.WeatherState.Rain:
                {
                    RainController.StopRain();
                    audioSource.Stop();
                    break;
                }
            case YKEnum.WeatherState.Snow:
                {
                    SnowController.StopSnow();
                    break;
                }
        }

    }

    /// <summary>
    /// Stops the old weather and starts the new one, unless a change has already completed since
    /// the flag was last cleared.
    /// </summary>
    protected void SwitchWeather(YKEnum.WeatherState weather)
    {
        if (m_bWeatherCompelete)
            return;

        StopWeather();
        ChangeWeather(weather);
        m_bWeatherCompelete = true;
    }

    #endregion


    #region Dialog
    public YKEnum.TalkState TalkState{ get; set;}
    public bool InDialogue{ get; set;}
    public bool CannotTap { get; set;}

    public YKMonster CurrentMonster { get; set;}
    public YKEnum.TalkState LastTalkState { get; set;}

    public int DialogueTime { get; set;}

    /// <summary>
    /// Speaker flags: while a flag and the matching TalkState hold, DialogueArea keeps prompting
    /// that speaker every frame.
    /// </summary>
    protected bool m_bPlayerStartTalk;
    protected bool m_bMonsterStartTalk;
    // set by a state's handler that waits for the other speaker: the state is then handled again
    protected bool m_bTalkStateWait;

    /// <summary>
    /// Runs a state's handler only when TalkState differs from LastTalkState. A handler that must
    /// wait for the other speaker sets m_bTalkStateWait, which keeps LastTalkState unchanged so the
    /// handler runs again next frame. For example, if TalkState becomes Monster while the player is
    /// still talking, MonsterTalkState returns early each frame until PlayerTalkEnd is true.
    /// </summary>
    protected void DialogueArea()
    {
        if (InDialogue)
        {
            if (Instance.LastTalkState != Instance.TalkState)
            {
                m_bTalkStateWait = false;
                switch (Instance.TalkState)
                {
                    case YKEnum.TalkState.Monster:
                    {
                        MonsterTalkState();
                        break;
                    }

                    case YKEnum.TalkState.Player:
                    {

                        PlayerTalkState();
                        break;
                    }

                    case YKEnum.TalkState.Finish:
                    {
                        FinishTalkState();
                        break;
                    }

                }

            }


            if (m_bPlayerStartTalk && Instance.TalkState == YKEnum.TalkState.Player)
            {
                Instance.Player.PlayerBeginTalk();
            }

            if (m_bMonsterStartTalk && Instance.TalkState == YKEnum.TalkState.Monster)
            {
                CurrentMonster.TalkToPlayer();
            }

            if (!m_bTalkStateWait)
                Instance.LastTalkState = Instance.TalkState;
        }
    }


    /// <summary>
    /// Waits until the player has finished, then counts one exchange, hands the turn to the
    /// monster, and silences the player.
    /// </summary>
    public void MonsterTalkState()
    {

        if (!Instance.Player.PlayerTalkEnd)
        {
            m_bTalkStateWait = true;
            return;
        }

        DialogueTime++;
        m_bMonsterStartTalk = true;
        m_bPlayerStartTalk = false;

        Instance.Player.PlayerStopTalk();
        CurrentMonster.TalkToPlayer();

    }

    /// <summary>
    /// Mirror of MonsterTalkState: waits for the monster to finish, then counts one exchange and
    /// gives the turn to the player.
    /// </summary>
    public void PlayerTalkState()
    {

        if (!CurrentMonster.IsMonsterTalkEnd)
        {
            m_bTalkStateWait = true;
            return;
        }

        DialogueTime++;

        m_bPlayerStartTalk = true;
        m_bMonsterStartTalk = false;

        CurrentMonster.StopTalkToPlayer();
        Instance.Player.PlayerBeginTalk();

    }

    /// <summary>
    /// Waits only when coming from None with the player still talking, or from Monster with the
    /// monster still talking; from Player it finishes at once. It then resets the exchange count,
    /// leaves the dialogue, silences both speakers, marks both as finished, and tells the monster
    /// the talk is over.
    /// </summary>
    public void FinishTalkState()
    {
        bool playerNotEnd = Instance.LastTalkState == YKEnum.TalkState.None && !Instance.Player.PlayerTalkEnd;
        bool monsterNotEnd = Instance.LastTalkState == YKEnum.TalkState.Monster && 
            !Instance.CurrentMonster.IsMonsterTalkEnd;

        if (playerNotEnd || monsterNotEnd)
        {
            m_bTalkStateWait = true;
            return;
        }

        DialogueTime = 0;
        InDialogue = false;
        CurrentMonster.StopTalkToPlayer();
        Instance.Player.PlayerStopTalk();

        Instance.Player.PlayerTalkEnd = true;
        CurrentMonster.IsMonsterTalkEnd = true;

        CurrentMonster.TalkFinish();

    }


    /// <summary>
    /// Blocks taps and movement; RecoverGame undoes both and resets the player's press time.
    /// </summary>
    public void StopGame()
    {
        CannotTap = true;
        PlayerCanMove = false;
    }

    public void RecoverGame()
    {
        CannotTap = false;
        PlayerCanMove = true;
        if (Player != null)
        {
        Player.PressTime = 0.0f;

        }
    }

    /// <summary>
    /// Creates a dialogue box with one random line of content shown.
    /// </summary>
    public GameObject CreateDialogueBox()
    {
        GameObject dialogue = Instantiate(DialoguePerfab);
        RandomDialogueBoxContent(dialogue);

        return dialogue;
    }

    /// <summary>
    /// Hides every child, then shows one child from 2 to childCount − 1 (the int Random.Range
    /// excludes the top). On the third exchange with a monster whose Enjoy flag is set, child 0 is
    /// shown instead. Child 1 is never chosen here. The prefab needs at least 3 children, otherwise
    /// the index is out of range.
    /// </summary>
    public void RandomDialogueBoxContent(GameObject dialogue)
    {
        int childCount = dialogue.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {

            dialogue.transform.GetChild(i).gameObject.SetActive(false);
        }
        childCount = (UnityEngine.Random.Range(2, childCount));
        if (DialogueTime == 3 && Instance.CurrentMonster.Enjoy)
        {
            childCount = 0;
        }
        
        dialogue.transform.GetChild(childCount).gameObject.SetActive(true);
    }

	/// <summary>
	/// Adds one to the persisted count for that monster type.
	/// </summary>
	public void GetMonster(YKEnum.MonsterType type)
	{
		YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)type] 
		= YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)type] + 1;
	}

    #endregion

    #region Score

    public float GameTimeScale { get; set; }

    public bool GamePaused { get; set; }

    /// <summary>
    /// Each set checks which score band the new value falls in and pushes that band's achievement
    /// if it is not yet unlocked. Bands are checked only at the new value, so jumping from 9000 to
    /// 21000 unlocks only the 20000 award, and the 10000 award waits for a later score inside its
    /// band.
    /// </summary>
    public int GamePoints 
    { 
        get
        {
            return _gamePoint;
        }
        set
        {
            _gamePoint = value;
			if (_gamePoint < 20000 && 
				_gamePoint >= 10000 &&
				YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdv1W] == false)
			{
				YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdv1W);
			}
			if (_gamePoint < 30000 
				&& _gamePoint >= 20000 &&
				YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdv2W] == false)
			{
				YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdv2W);
			}

			if (_gamePoint < 40000 && 
				_gamePoint >= 30000 &&
				YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdv3W] == false)
			{
				YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdv3W);
			}
			if (_gamePoint < 50000 
				&& _gamePoint >= 40000 &&
				YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdv4W] == false)
			{
				YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdv4W);
			}
			if (_gamePoint < 80000 
				&& _gamePoint >= 50000
				&& YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdv5W] == false)
			{
				YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdv5W);
			}
			if (_gamePoint < 100000 && 
				_gamePoint >= 80000 &&
				YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdv8W] == false)
			{
				YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdv8W);
			}
			if (_gamePoint >= 100000 
				&& YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstAdv10W] == false)
			{
				YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstAdv10W);
			}
        }
    }


    #endregion

    public int _gamePoint = 0;

    /// <summary>
    /// When player take a tour, he will get a point related to the distance he walks
    /// </summary>
    /// <param name="distance">Distance.</param>
    public void CauluateDistance(float distance)
    {
        AddGamePoints((int)(distance * 100));
    }


    /// <summary>
    /// Saves the current scale before replacing it. Two calls without a restore in between save the
    /// already-changed value.
    /// </summary>
    public void SetGameTimeScale(float timeScale)
    {
        //Freeze the game, change the game time scale
        m_fSaveGameTimeScale = Time.timeScale;
        Time.timeScale = timeScale;
    }

    /// <summary>
    /// Recovers the last game time scale, generally after a pause.
    /// </summary>
    public virtual void RecoverLastGameTimeScale()
    {
        //Unfreeze the game (after a pause for example)
        Time.timeScale = m_fSaveGameTimeScale;
    }

    /// <summary>
    /// Toggles: a running game (time scale above 0) is frozen, otherwise the saved scale is
    /// restored.
    /// </summary>
    public void GamePause()
    {
        if (Time.timeScale > 0)
        {
            Instance.SetGameTimeScale(0.0f);
            Instance.GamePaused = true;
        } else
        {
            Instance.GameUnPause();
        }
    }

    
    public void GameUnPause()
    {
        Instance.RecoverLastGameTimeScale();
        Instance.GamePaused = false;
    }

    public void FreezePlayer()
    {
        Instance.PlayerCanMove = false;
    }


    /// <summary>
    /// Goes through the GamePoints setter, so achievements are checked, then updates the score
    /// display.
    /// </summary>
    public void AddGamePoints(int pointToAdd)
    {
        GamePoints += pointToAdd;
        YKGUIManager.Instance.RefreshPoints(GamePoints);
    }

    public void SetGamePoints(int points)
    {
        GamePoints = points;
        YKGUIManager.Instance.RefreshPoints(GamePoints);
    }

    /// <summary>
    /// Plays the rain loop, started and stopped along with rain weather.
    /// </summary>
    AudioSource audioSource;

    /// <summary>
    /// Finds the first YKGameManager in the scene on first use and caches it. Unity's == treats a
    /// destroyed object as null, so after a scene reload the next access searches again.
    /// </summary>
    public static YKGameManager Instance
    {
        get
        {
            if (sm_instance == null)
            {
                sm_instance = FindObjectOfType<YKGameManager>();
            }

            return sm_instance;

        }
    }
    protected static YKGameManager sm_instance;
}
