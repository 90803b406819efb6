/*
 * Runs the home screen scene. Start measures the UI camera's horizontal bounds and spawns the
 * player. When the previous scene was "Scene1", it also places the player at the origin, may spawn
 * an ads gift and starts the step-up sequence. Once LoadingFinish is set, Update loads LeftLevel
 * or RightLevel when the player walks past either camera edge, and it polls for taps on the gift.
 * Page handlers hide the main buttons through EnableMainPage, and ReturnMainPage restores them;
 * LoadingFinish and InTap guard these handlers. ShowBuyBox keeps a pending purchase in fields
 * until Buy or CancelBuy runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class YKMainScreen : MonoBehaviour
{
    /// <summary>
    /// StartLoading sets this 0.5 s after Start, and LoadLevel clears it. While it is false, Update
    /// and the jump and page handlers return early.
    /// </summary>
    public bool LoadingFinish;
    public Transform OpenGiftAlertTrans;
    public Transform AdsCoin;
    public Transform BuyBox;
    public Transform MenuBtn;
    public Transform HighScoreBtn;
    public Transform HatBtn;
    public Transform AchBtn;
    public YKMainPlayer PlayerPrefab;
    public YKMonsterMosFollow MosFollowerPerfab;
    public Transform JumpTargetPos;
    public Transform LeftButton;
    public Transform RightButton;
    public Transform PlatformLeft;
    public Transform PlatformRight;
    public Transform BornPlace;
    public Transform UpPoint;
    public Transform Title;
    public Transform MenuPage;
    public YKMainPlayer m_pPlayer;
    public Transform RankPage;
    public Transform HatPage;
    public string LeftLevel;
    public string RightLevel;
    public string CurrentLevel;
    public AudioClip[] SoundClip;
    public Transform bg2;
    [HideInInspector]
    public Camera m_pUICamera;
    /// <summary>
    /// Computed once in Start from the UI camera. Update compares the player's x against these
    /// values, widened by c_fGoLevelOffset.
    /// </summary>
    protected float m_fCameraBoundsMinX;
    protected float m_fCameraBoundsMaxX;
    protected YKMonsterMosFollow m_pMonsterMosFollow;
    public Transform Intro;
    public YKBackgroundMusic BgMuisc;
    /// <summary>
    /// The player must pass this far beyond a camera edge to trigger a scene load. For example,
    /// with a left bound of -8.89, the player's x must drop below -9.29.
    /// </summary>
    protected const float c_fGoLevelOffset = 0.4f;

    /// <summary>
    /// WaitToGoStep sets this. GoAdventure and GoFamily ignore taps while either InStep or InTap is
    /// true.
    /// </summary>
    public bool InStep { get; set; }
    public bool InTap { get; set; }
    protected static YKMainScreen sm_instance;

    /// <summary>
    /// The first read searches the scene and caches the result; later reads reuse the cached
    /// object.
    /// </summary>
    public static YKMainScreen Instance
    {
        get
        {
            if (sm_instance == null)
                sm_instance = FindObjectOfType<YKMainScreen>();
            return sm_instance;
        }
    }
    /// <summary>
    /// True while an overlay page is open, and CheckAds ignores gift taps in that state. Start
    /// resets it to false.
    /// </summary>
    private bool inPage = true;
    private Transform adsTrans;

    /// <summary>
    /// Setting OpenGiftAlert makes later CreateAdsGift calls skip this alert while the flag stays
    /// set. The alert is faded in, held for 3.6 s, then faded out.
    /// </summary>
    private IEnumerator OpenGiftAlertTransAlert()
    {
        YKPersistentSingleton<YKFreeman>.Instance.OpenGiftAlert = true;
        StartCoroutine(YKFade.FadeCanvasGroup(OpenGiftAlertTrans.GetComponent<CanvasGroup>(), 1.0f, 1.0f, 0.3f));
        yield return new WaitForSeconds(3.6f);
        StartCoroutine(YKFade.FadeCanvasGroup(OpenGiftAlertTrans.GetComponent<CanvasGroup>(), 1.0f, 0.0f, 0.3f));
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// The UI camera is found by name here so Start can read its bounds. adsTrans needs
    /// PlatformLeft to have at least eight children.
    /// </summary>
    public void Awake()
    {
        m_pUICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        adsTrans = PlatformLeft.GetChild(7);
    }

    /// <summary>
    /// The hat list container is HatPage/0/0/0, and the last three of its children are skipped. For
    /// each remaining entry, the circle collider under child 2/0 and the box collider on child 7
    /// stop colliding with the first five left platform steps, the right platform capsule and the
    /// player. Start calls this, and GoHatPage calls it again.
    /// </summary>
    private void IgnoreHatPetCollisions()
    {
        for (int i = 0; i < 5; i++)
        {
            BoxCollider2D pf = PlatformLeft.GetChild(i).GetComponent<BoxCollider2D>();
            for (int j = 0; j < HatPage.GetChild(0).GetChild(0).GetChild(0).childCount - 3; j++)
            {
                CircleCollider2D petCollider = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(j).GetChild(2).GetChild(0).GetComponent<CircleCollider2D>();
                BoxCollider2D bc2d = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(j).GetChild(7).GetComponent<BoxCollider2D>();
                Physics2D.IgnoreCollision(pf, petCollider, true);
                Physics2D.IgnoreCollision(bc2d, pf, true);
            }
        }
        
        CapsuleCollider2D rightPlatformCollider = PlatformRight.GetComponent<CapsuleCollider2D>();
        for (int j = 0; j < HatPage.GetChild(0).GetChild(0).GetChild(0).childCount - 3; j++)
        {
            CircleCollider2D petCollider = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(j).GetChild(2).GetChild(0).GetComponent<CircleCollider2D>();
            Physics2D.IgnoreCollision(rightPlatformCollider, petCollider, true);
            BoxCollider2D bc2d = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(j).GetChild(7).GetComponent<BoxCollider2D>();
            Physics2D.IgnoreCollision(bc2d, rightPlatformCollider, true);
        }


        // m_pPlayer must already exist; Start spawns it before making this call.
        CircleCollider2D playerCollider = m_pPlayer.GetComponent<CircleCollider2D>();
        for (int i = 0; i < HatPage.GetChild(0).GetChild(0).GetChild(0).childCount - 3; i++)
        {
            BoxCollider2D bc2d = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(i).GetChild(7).GetComponent<BoxCollider2D>();
            Physics2D.IgnoreCollision(bc2d, playerCollider, true);
            CircleCollider2D cc2d = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetChild(0).GetComponent<CircleCollider2D>();
            Physics2D.IgnoreCollision(playerCollider, cc2d, true);
        }
    }

    public IEnumerator StartLoading()
    {
        yield return new WaitForSeconds(0.5f);
        LoadingFinish = true;
    }

    /// <summary>
    /// Pending purchase state. ShowBuyBox fills these fields and Buy reads them after confirmation.
    /// isBox chooses between the hat path (index, box) and the item path.
    /// </summary>
    private int costCoin;
    private int costGreenCoin;
    private int costGemCoin;
    private int index;
    private YKHatBox box;
    private YKItem item;
    private bool isBox;

    /// <summary>
    /// Item overload: it always calls ShowBox(true), so the gem price panel appears even when
    /// costGemCoin is 0.
    /// </summary>
    public void ShowBuyBox(int _costCoin,int _costGreenCoin,int _costGemCoin, YKItem _item)
    {
        costCoin = _costCoin;
        isBox = false;
        item = _item;
        costGreenCoin = _costGreenCoin;
        costGemCoin = _costGemCoin;
        ShowBox(true);
    }

    /// <summary>
    /// Hat overload: it shows the gem panel only when costGemCoin &gt; 0. For example, costs (100,
    /// 5, 0) show the coin panel with 100 and the green coin panel with 5.
    /// </summary>
    public void ShowBuyBox(int _costCoin, int _costGreenCoin, int _costGemCoin, int _index, YKHatBox _box)
    {
        isBox = true;
        costCoin = _costCoin;
        box = _box;
        index = _index;
        costGreenCoin = _costGreenCoin;
        costGemCoin = _costGemCoin;
        ShowBox(costGemCoin>0);
    }

    /// <summary>
    /// BuyBox/0 holds three price panels: children 0 and 1 for coin and green coin, and child 2 for
    /// gem. The first child of each panel carries the Text that shows the price.
    /// </summary>
    private void ShowBox(bool isGem)
    {
        BuyBox.gameObject.SetActive(true);
        if (isGem)
        {
            BuyBox.GetChild(0).GetChild(0).gameObject.SetActive(false);
            BuyBox.GetChild(0).GetChild(1).gameObject.SetActive(false);
            BuyBox.GetChild(0).GetChild(2).gameObject.SetActive(true);
            BuyBox.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = costGemCoin.ToString();
        }
        else
        {
            BuyBox.GetChild(0).GetChild(0).gameObject.SetActive(true);
            BuyBox.GetChild(0).GetChild(1).gameObject.SetActive(true);
            BuyBox.GetChild(0).GetChild(2).gameObject.SetActive(false);

            BuyBox.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = costCoin.ToString();
            BuyBox.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = costGreenCoin.ToString();
        }
    }

    /// <summary>
    /// All three stored costs are subtracted at the end, whichever panel was shown.
    /// </summary>
    public void Buy()
    {
        if (isBox)
        {
            // index must match the hat box's position in allHatList.
            YKPersistentSingleton<YKFreeman>.Instance.allHatList[index] = true;
            box.UnLock();
            bool isGetAll = true;
            for (int i = 0; i < YKPersistentSingleton<YKFreeman>.Instance.allHatList.Count; i++)
            {
                if (!YKPersistentSingleton<YKFreeman>.Instance.allHatList[i])
                {
                    isGetAll = false;
                    break;
                }
            }
            if (isGetAll && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.GetAllHat])
            {        
                YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.GetAllHat);
            }
            if (!YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstGetHat])
            {
                YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstGetHat);
            }
            // Counts achieved entries: 15 or more unlocks the Leifen hat box, and 20 or more also
            // unlocks King. For example, a count of 17 unlocks Leifen only.
            int count = 0;
            foreach(bool achieved in YKPersistentSingleton<YKFreeman>.Instance.AchievementList)
            {
                if (achieved)
                    count++;
            }
            if (count >= 15)
            {
                var temp = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild((int)YKEnum.PlayerHatType.Leifen).GetComponent<YKHatBox>();
                temp.UnLock();
                if (count >= 20)
                {
                    temp = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild((int)YKEnum.PlayerHatType.King).GetComponent<YKHatBox>();
                    temp.UnLock();
                }
            }

        }
        else
        {
            // The item path records ownership of monsterCrab specifically, whatever YKItem was
            // passed in.
            YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)YKEnum.MonsterType.monsterCrab] = 1;
            item.UnLock();
            if (!YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.GetAdvPartner])
            {
                YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.GetAdvPartner);
            }

        }
        // SoundClip needs at least four entries: index 0 is the adventure jump, 1 the family jump,
        // 2 page and cancel clicks, and 3 this purchase.
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[3], transform.position, 0.7f);
        YKPersistentSingleton<YKFreeman>.Instance.CoinGreen -= costGreenCoin;
        YKPersistentSingleton<YKFreeman>.Instance.Coin -= costCoin;
        YKPersistentSingleton<YKFreeman>.Instance.CoinGem -= costGemCoin;
        CloseBuyBox();
    }

    public void CancelBuy()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[2], transform.position, 1.0f);
        CloseBuyBox();
    }

    public void CloseBuyBox()
    {
        BuyBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads SfxOn and writes that same value to both SfxOn and MusicOn, then shows the matching
    /// pair of menu icons among children 2 to 5. This syncs MusicOn and the icons to SfxOn; it does
    /// not toggle anything.
    /// </summary>
    public void SoundSetting()
    {
        
        if (YKPersistentSingleton<YKSoundManager>.Instance.SfxOn)
        {
            YKPersistentSingleton<YKSoundManager>.Instance.SfxOn = true;
            YKPersistentSingleton<YKSoundManager>.Instance.MusicOn = true;
            MenuPage.GetChild(2).gameObject.SetActive(true);
            MenuPage.GetChild(3).gameObject.SetActive(false);
            MenuPage.GetChild(4).gameObject.SetActive(false);
            MenuPage.GetChild(5).gameObject.SetActive(true);
        }
        else
        {
            YKPersistentSingleton<YKSoundManager>.Instance.SfxOn = false;
            YKPersistentSingleton<YKSoundManager>.Instance.MusicOn = false;
            MenuPage.GetChild(2).gameObject.SetActive(false);
            MenuPage.GetChild(3).gameObject.SetActive(true);
            MenuPage.GetChild(4).gameObject.SetActive(true);
            MenuPage.GetChild(5).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// inPage is cleared before anything else, so gift taps are accepted once LoadingFinish becomes
    /// true.
    /// </summary>
    public void Start()
    {
        inPage = false;
        YKGUIManager.Instance.FaderOn(false, 0.5f);
        StartCoroutine(StartLoading());
        // The half-width is orthographicSize × aspect. For example, a camera at x 0 with size 5
        // and aspect 16/9 gives bounds of about ±8.89.
        m_fCameraBoundsMinX = m_pUICamera.transform.position.x - m_pUICamera.orthographicSize * m_pUICamera.aspect;
        m_fCameraBoundsMaxX = m_pUICamera.transform.position.x + m_pUICamera.orthographicSize * m_pUICamera.aspect;
        // If PlayerPrefab is null, m_pPlayer must already be set in the inspector, because the
        // code below uses it.
        if (PlayerPrefab != null)
        {
            m_pPlayer = Instantiate(PlayerPrefab, Vector3.zero, Quaternion.identity);
            m_pPlayer.transform.position = BornPlace.position;
        }

        // LastScreen is written by LoadLevel in the previous scene.
        if (YKPersistentSingleton<YKFreeman>.Instance.LastScreen == "Scene1")
        {
            m_pPlayer.transform.position = Vector3.zero;
            CreateAdsGift();
            StartCoroutine(WaitToGoStep());
        }
        StartCoroutine(WaitToTitleFall(0.7f));
        IgnoreHatPetCollisions();
    }
    /// <summary>
    /// Spawns at most one gift, and only when none exists, GetEnoughPoint is set and
    /// YKMath.Chance(0.2f) passes. Random.Range with int arguments excludes the upper bound, so the
    /// index falls in 0 to childCount-1. Only the chosen spawn point is activated, and the gift is
    /// placed at that point's first child.
    /// </summary>
    protected void CreateAdsGift()
    {
        if (adsGift == null && YKPersistentSingleton<YKFreeman>.Instance.GetEnoughPoint && YKMath.Chance(0.2f))
        {
            var randomChoosen = Random.Range(0, adsTrans.childCount);
            

            for (int i = 0; i < adsTrans.childCount; i++)
            {
                var child = adsTrans.transform.GetChild(i);
                child.gameObject.SetActive(i == randomChoosen);
                if (i == randomChoosen)
                {
                    adsGift = Instantiate(AdsGiftPerfab, Vector3.zero, Quaternion.identity);
                    adsGift.InHome = true;
                    adsGift.transform.position = child.GetChild(0).transform.position;
                    if (!YKPersistentSingleton<YKFreeman>.Instance.OpenGiftAlert)
                        StartCoroutine(OpenGiftAlertTransAlert());
                }
            }
        }
    }
    /// <summary>
    /// A zero-direction RaycastAll works as a point query at the click position, limited to the
    /// chestBox layer. Instantiated clones keep "AdsGift" within their name, so Contains still
    /// matches them. The hit's YKAdsGift component replaces adsGift.
    /// </summary>
    public void CheckAds()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Shifting 1 left by the layer index gives a mask with only that layer's bit set.
            LayerMask layerMask = 1 << (int)YKEnum.LayerEnum.chestBox;
            RaycastHit2D[] hit = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity, layerMask);
            if (hit != null)
            {
                for (int i = 0; i < hit.Length; i++)
                {
                    if (hit[i].transform.gameObject.name.Contains("AdsGift") && !inPage)
                    {
                        adsGift = hit[i].transform.GetComponent<YKAdsGift>();

                        if (adsGift != null)
                        {
                            adsGift.OpenAdsGift();
                        }
                    }
                }
            }
        }
    }
    [HideInInspector]
    public YKAdsGift adsGift;
    public YKAdsGift AdsGiftPerfab;
    public Transform AchPage;
    protected IEnumerator WaitToTitleFall(float delay)
    {
        yield return new WaitForSeconds(delay);
        Title.gameObject.SetActive(true);
    }

    /// <summary>
    /// Nothing happens until StartLoading finishes, so the player cannot leave the scene during the
    /// first 0.5 s.
    /// </summary>
    public void Update()
    {
        if (!LoadingFinish)
            return;
        
        if (Instance.m_pPlayer.transform.position.x < m_fCameraBoundsMinX - c_fGoLevelOffset)
        {
            // This check skips the home load while the player sits at x 0, the position Start
            // gives on return from "Scene1".
            if(Mathf.Abs(Instance.m_pPlayer.transform.position.x)>=0.001f)
                GoHomeScene();
        }
        if (Instance.m_pPlayer.transform.position.x > m_fCameraBoundsMaxX + c_fGoLevelOffset)
        {
            GoGameScene();
        }
        CheckAds();
    }

    /// <summary>
    /// With state true, only step layer-1 is enabled, so layer is 1-based and must be at least 1.
    /// With state false, steps 0 to layer-1 are disabled. For example, GoStep passes 4 and disables
    /// children 0 to 3.
    /// </summary>
    public void EnableCollider(bool state, int layer)
    {
        if (state)
        {
            PlatformLeft.GetChild(layer - 1).GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            for(int i = 0; i < layer; ++i)
            {
                PlatformLeft.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }

    public void GoGameScene()
    {
        StartCoroutine(LoadLevel(RightLevel));
    }

    public void GoHomeScene()
    {
        StartCoroutine(LoadLevel(LeftLevel));
    }

    /// <summary>
    /// LoadingFinish is cleared first so Update cannot start another load during the 0.2 s wait.
    /// CurrentLevel is stored as LastScreen for the next scene's Start to compare against.
    /// </summary>
    public IEnumerator LoadLevel(string level)
    {
        LoadingFinish = false;
        yield return new WaitForSeconds(0.2f);
        YKPersistentSingleton<YKFreeman>.Instance.IsStartLoading = true;
        YKPersistentSingleton<YKFreeman>.Instance.LastScreen = CurrentLevel;
        YKLoadingScreenManager.LoadScene(level);
    }

    /// <summary>
    /// v0x equals dx / t, where t is the later root of dy = 20t − 15t², i.e. the descent through
    /// the target height under an acceleration of 30. For example, dx 6 and dy 0 give sqrt(400) =
    /// 20 and v0x = 180 / 40 = 4.5. A target more than about 6.67 above the player makes the square
    /// root NaN.
    /// </summary>
    public void GoAdventure()
    {
        if (!LoadingFinish)
            return;
        if (Instance.InStep || InTap)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[0], transform.position);
        Color c = RightButton.GetComponent<Image>().color;
        // The button is dimmed to alpha 0.6 and InTap is set, which blocks further jumps and page
        // openings.
        RightButton.GetComponent<Image>().color = new Color(c.r,c.g,c.b,0.6f);
        InTap = true;
        m_pPlayer.direction = YKEnum.MainPlayerDirection.right;
        Vector2 _movingVector = new Vector2(JumpTargetPos.transform.position.x - m_pPlayer.transform.position.x, JumpTargetPos.transform.position.y - m_pPlayer.transform.position.y);
        float v0y = 20f;
        float v0x = 30f * _movingVector.x / (v0y + Mathf.Sqrt(Mathf.Pow(v0y,2)-60*_movingVector.y));
        m_pPlayer.v = new Vector3(v0x, v0y, 0f);
        m_pPlayer.rig2D.velocity = m_pPlayer.v;
    }

    /// <summary>
    /// Unlike GoAdventure, this applies (-25, 60) through AddForce instead of setting the velocity.
    /// The -1 x scale flips the player to face left.
    /// </summary>
    public void GoFamily()
    {
        if (!LoadingFinish)
            return;
        if (Instance.InStep || InTap)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[1], transform.position);
        Color c = LeftButton.GetComponent<Image>().color;
        LeftButton.GetComponent<Image>().color = new Color(c.r,c.g,c.b,0.6f);
        InTap = true;
        m_pPlayer.direction = YKEnum.MainPlayerDirection.left;
        m_pPlayer.transform.localScale = new Vector3(-1, 1, 1);
        m_pPlayer.v = new Vector3(-25, 60, 0);

        m_pPlayer.rig2D.AddForce(m_pPlayer.v);
    }

    /// <summary>
    /// InStep is set before the wait so jump taps are refused during the 0.5 s before GoStep.
    /// </summary>
    private IEnumerator WaitToGoStep()
    {
        InStep = true;
        yield return new WaitForSeconds(0.5f);
        GoStep();
    }

    /// <summary>
    /// Setting layer 4 disables step colliders 0 to 3 so they cannot block the player, who is then
    /// fixed at UpPoint facing up.
    /// </summary>
    public void GoStep()
    {
        m_pPlayer.layer = 4;
        EnableCollider(false, m_pPlayer.layer);
        m_pPlayer.transform.localScale = new Vector3(1, 1, 1);
        m_pPlayer.FixedPos(UpPoint.position);
        m_pPlayer.direction = YKEnum.MainPlayerDirection.up;
         
    }

    /// <summary>
    /// ScoreRankList entry i fills rankNumbers child i and the first child of content child i. The
    /// list must not be longer than either child list. Rows with a negative score keep their
    /// previous text.
    /// </summary>
    public void GoRankPage()
    {
        if (!LoadingFinish || InTap)
            return;
        inPage = true;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[2], transform.position);
        EnableMainPage(false);
        RankPage.gameObject.SetActive(true);
        Transform contant = RankPage.transform.GetChild(0);
        Transform rankNumbers = RankPage.transform.GetChild(1);
        for (int i = 0; i < YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList.Count; i++)
        {
            Transform rankNum = rankNumbers.transform.GetChild(i);
            Transform rankName = contant.transform.GetChild(i).GetChild(0);
            int score = YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].Score;
            if (score >= 0)
            {
                rankNum.GetComponent<Text>().text = YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].Score.ToString();
                rankName.GetComponent<Text>().text = YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].RankName;
                
            }
        }

        
    }

    public void GoAchPage()
    {
        if (!LoadingFinish || InTap)
            return;
        inPage = true;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[2], transform.position);
        EnableMainPage(false);
        AchPage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Performs the same unlock that Buy grants at 15 achievements.
    /// </summary>
    public void GetLeiFen()
    {
        HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild((int)YKEnum.PlayerHatType.Leifen).GetComponent<YKHatBox>().UnLock();
    }

    /// <summary>
    /// Performs the same unlock that Buy grants at 20 achievements.
    /// </summary>
    public void GetKing()
    {
        HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild((int)YKEnum.PlayerHatType.King).GetComponent<YKHatBox>().UnLock();
    }

    /// <summary>
    /// Collision ignores are re-applied before the page opens, and the scroll content is reset to
    /// (0, 0).
    /// </summary>
    public void GoHatPage()
    {
        if (!LoadingFinish || InTap)
            return;
        inPage = true;
        IgnoreHatPetCollisions();
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[2], transform.position);
        EnableMainPage(false);
        HatPage.gameObject.SetActive(true);
        HatPage.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        int count = 0;
        foreach (bool achieved in YKPersistentSingleton<YKFreeman>.Instance.AchievementList)
        {
            if (achieved)
                count++;
        }
        // Hat box i mirrors allHatList[i]. The box matching PlayerHat is also selected.
        for (int i = 0; i < YKPersistentSingleton<YKFreeman>.Instance.allHatList.Count; i++)
        {
            YKHatBox box = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(i).GetComponent<YKHatBox>();
            if (YKPersistentSingleton<YKFreeman>.Instance.allHatList[i] )
            {
                box.UnLock();
            }
            else 
            {
                box.Lock();
            }

            if (i == (int)YKPersistentSingleton<YKFreeman>.Instance.PlayerHat)
            {
                
                box.Select(i);
            }

        }
        // The child right after the last hat box is the partner item, shown unlocked when
        // monsterCrab is owned.
        YKItem partnerItem = HatPage.GetChild(0).GetChild(0).GetChild(0).GetChild(YKPersistentSingleton<YKFreeman>.Instance.allHatList.Count).GetComponent<YKItem>();
        if (YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)YKEnum.MonsterType.monsterCrab] > 0)
        {
            partnerItem.UnLock();
        }
        else
        {
            partnerItem.Lock();
        }
        
        YKPersistentSingleton<YKFreeman>.Instance.Coin = YKPersistentSingleton<YKFreeman>.Instance.Coin;
        YKPersistentSingleton<YKFreeman>.Instance.CoinGreen = YKPersistentSingleton<YKFreeman>.Instance.CoinGreen;
        YKPersistentSingleton<YKFreeman>.Instance.CoinGem = YKPersistentSingleton<YKFreeman>.Instance.CoinGem;
    }

    /// <summary>
    /// ChangeHat runs only if the hat page was open. The activeSelf check must come before the
    /// pages are deactivated below, or it would always read false.
    /// </summary>
    public void ReturnMainPage()
    {
        inPage = false;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[2], transform.position);
        if (HatPage.gameObject.activeSelf)
        {
            m_pPlayer.ChangeHat();
        }
        RankPage.gameObject.SetActive(false);
        MenuPage.gameObject.SetActive(false);
        HatPage.gameObject.SetActive(false);
        AchPage.gameObject.SetActive(false);
        EnableMainPage(true);
      
    }

    /// <summary>
    /// Switching pages in either direction destroys a gift that has already been opened. LeftButton
    /// and MenuBtn are not toggled here.
    /// </summary>
    public void EnableMainPage(bool isEnable)
    {
        if (adsGift != null && adsGift.IsOpen)
        {
            Destroy(adsGift.gameObject);
            adsGift = null;
        }
        RightButton.gameObject.SetActive(isEnable);
        HighScoreBtn.gameObject.SetActive(isEnable);
        HatBtn.gameObject.SetActive(isEnable);
        AchBtn.gameObject.SetActive(isEnable);
        
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void GoMenuPage()
    {
        if (!LoadingFinish || InTap)
            return;
        inPage = true;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(SoundClip[2], transform.position);
        EnableMainPage(false);
        MenuPage.gameObject.SetActive(true);
        // Child 1 of the menu page is activated each time the menu opens.
        MenuPage.GetChild(1).gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Returns early if sound is already on, so background music is not restarted. SFX and music
    /// always change together.
    /// </summary>
    public void SoundOn()
    {
        if (YKPersistentSingleton<YKSoundManager>.Instance.SfxOn)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.SfxOn = true;
        YKPersistentSingleton<YKSoundManager>.Instance.MusicOn = true;
        MenuPage.GetChild(2).gameObject.SetActive(true);
        MenuPage.GetChild(3).gameObject.SetActive(false);
        MenuPage.GetChild(4).gameObject.SetActive(false);
        MenuPage.GetChild(5).gameObject.SetActive(true);
        BgMuisc.PlayBgMusic();
    }

    /// <summary>
    /// Returns early if sound is already off. Children 2 to 5 swap to the off icons, mirroring
    /// SoundOn.
    /// </summary>
    public void SoundOff()
    {
        if (!YKPersistentSingleton<YKSoundManager>.Instance.SfxOn)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.SfxOn = false;
        YKPersistentSingleton<YKSoundManager>.Instance.MusicOn = false;
        MenuPage.GetChild(2).gameObject.SetActive(false);
        MenuPage.GetChild(3).gameObject.SetActive(true);
        MenuPage.GetChild(4).gameObject.SetActive(true);
        MenuPage.GetChild(5).gameObject.SetActive(false);
        BgMuisc.StopBgMusic();
    }

    public bool IsSoundOn;
}
