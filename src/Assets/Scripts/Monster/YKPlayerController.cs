/*
 * Runs a 2D player character. Holding the pointer while grounded charges a jump, and releasing it
 * launches the player with a velocity worked out from the hold time. Collision callbacks then
 * check whether a landing is inside a platform's usable span. An accepted landing grounds and
 * parents the player, moves the camera and spawns platforms and monsters; a rejected one lifts the
 * constraints so the player can fall. Update is gated on loading, death, dialogue and fly mode,
 * while FixedUpdate carries out the jump that CheckLongPress queues through JumpNow. Fly mode
 * begins in StartFly: after the player lands near the carrier, the carrier catches it and carries
 * it right, with pointer drags steering its height, until EndFly drops it onto a platform. Much of
 * this flow runs through flags on the YKGameManager singleton.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class YKPlayerController : MonoBehaviour
{
    protected Text m_pDebugText;
    SpriteRenderer sp;
	public Transform PlayerRot;
    //人物動作
    protected Animator m_pAnimator;
    //人物剛體
    protected Rigidbody2D m_pRig2D;
    //長按長度
    protected float m_fPressTime;
    //Keep play one time on Ground sound FX.
    protected bool m_bAreadyPlayOnGroundClip; 
    //Store on ground sound FX.
    protected AudioSource m_pOnGroundSource;
    //Keep play one time stay force sound FX.
    protected bool m_bAreadyPlayStayForceClip;
    //Store stay force sound FX.
    protected AudioSource m_pStayForceSource;
    //是否有在長按
    protected bool m_bPressDown;
    //是否在跳
    public bool m_bJumping;
    //準備跳
    protected bool m_bStartJump;
    //起跳一瞬間。填入起跳力之類的
    protected bool m_bJumpNow;
	// 是否为第一落地
    protected bool m_bJustOnGrounded; 
    //在土地上
    protected bool m_bOnGrounded;
    protected YKCameraController m_pCamera;
    protected YKHat m_pHat;
    //統一用來檢查死亡的standardProcess變數。保證只會做一次 dead
    protected bool m_bIsDead;
    //起跳前的位置
    protected float m_fLastPos;
    //velocity計算需要使用的gravity變數
    protected float m_fGravity;
    /// <summary>
    /// Subtracted from the camera band width in velocityFunction, so a full charge carries the
    /// player one band width minus its own width.
    /// </summary>
    protected const float c_fPlayerWidth = 1.0f;
    /// <summary>
    /// Upper limit on charge time; PlayeStartJump caps PressTime to this before it computes the
    /// velocity.
    /// </summary>
    protected const float c_fPressMaxTime = 1.5f;

    /// <summary>
    /// Refreshed each Update by CheckUI; while true, taps and long presses are ignored.
    /// </summary>
    protected bool TouchUI;

    YKMonsterSnow snow;

    // Define Bada
    [HideInInspector]public Transform badaFly;
    /// <summary>
    /// Set by StartFly and cleared when the player lands (ProcessInPlatform or a rejected landing),
    /// which either starts the catch or cancels the flight.
    /// </summary>
    bool WaitCatch;
    /// <summary>
    /// Set by EndFly so the next ProcessInPlatform skips one CauluateDistance call.
    /// </summary>
    bool downn;
    /// <summary>
    /// Game points at the start of flight; FlyCreatePlatform adds the flight score on top of it.
    /// </summary>
    int startGamePoint;
    private Vector3 flyControlStartPos;
    private Vector3 flyControlPos;
    private Vector3 flyStartPos;
    private float flyTime;
    /// <summary>
    /// Seconds over which flight speed falls from 22 down to 2; after that, speed is 3 and a
    /// landing target is sought.
    /// </summary>
    private const float flyDuration = 15;
    /// <summary>
    /// Starts at float.MaxValue in StartFly and becomes the target platform's x once one is found.
    /// </summary>
    private float limitX;
    private float limitY;
    /// <summary>
    /// Unit vector from the carrier to the landing point, used as the direction of travel once
    /// findTarget is set.
    /// </summary>
    Vector3 dir = Vector3.zero;
    bool endFly;
    bool findTarget;
    bool IsFlySelfShake;
    /// <summary>
    /// Bounds of the idle bob, 0.3 above and 0.3 below the height at which control was released.
    /// </summary>
    float flySelfShakePosMaxY;
    float flySelfShakePosMinY;
    /// <summary>
    /// Current bob direction, +1 while rising and -1 while sinking.
    /// </summary>
    int flySelfShakeUp = 1;
    bool IsCatch;
    Vector3 CatchPos;
    /// <summary>
    /// Carrier position when real flight begins; flight points are measured from here.
    /// </summary>
    Vector3 flyStartPointPos;

    /// <summary>
    /// True while the pointer is held during flight; stops the idle bob.
    /// </summary>
    bool isControl = false;
    /// <summary>
    /// Marks that the start of the current drag has been recorded, so later frames of the same hold
    /// measure from it.
    /// </summary>
    bool GetFlyDownOnce;

    public bool PlayerTalkEnd {get;set;}

    public float PressTime
    {
        get { return m_fPressTime; }
        set { m_fPressTime = value; }
    }

    public bool PressDown
    {
        get { return m_bPressDown; }
        // Drives the animator's charge and cancel bools. The stay-force clip starts only on the
        // first true after a release, even if true is set again each frame, and it is stopped when
        // the value turns false.
        set 
        {
            m_pAnimator.SetBool("PrepareJump", value);
            m_pAnimator.SetBool("PressCancel", !value);
            // if press we need play stay force sound FX.
            if (value == true && !m_bAreadyPlayStayForceClip)
            {
                m_bAreadyPlayStayForceClip = true;
                m_pStayForceSource = YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[0], this.transform.position, 1.0f);
            }
            // if lift, we need stop stay force sound FX.
            if (value == false)
            {
                m_bAreadyPlayStayForceClip = false;
                if (m_pStayForceSource != null && m_pStayForceSource.isPlaying)
                {
                    m_pStayForceSource.Stop();
                }
            }
            m_bPressDown = value;        
        }
    }

    public bool StopTapThings
    {
        // True blocks taps. Tapping is allowed when grounded on a platform without animation, or
        // when not jumping on an animated platform whose type is below titleReverent.
        get
        {
            var attackablePlatform = this.OnGrounded && !YKGameManager.Instance.CurrentPlatform.hasAnimation;
            var TakeOffPlatform = Jumping==false && YKGameManager.Instance.CurrentPlatform.hasAnimation && YKGameManager.Instance.CurrentPlatform.PlatformType < YKEnum.PlatformType.titleReverent;
            return !(attackablePlatform || TakeOffPlatform);
        }
    }
    public bool Jumping
    {
        get{return m_bJumping;}
        set{m_bJumping = value;}
    }
    protected bool StartJump
    {
        get{return m_bStartJump;}
        set
        {
            m_pAnimator.SetBool("StartJump", value);
            m_bStartJump = value;
        }
    }
    protected bool JumpNow
    {
        get { return m_bJumpNow; }
        // Any change to the jump trigger also clears JustOnGrounded, so the animator's OnGrounded
        // goes false as the jump starts.
        set 
        { 
            JustOnGrounded = false;
            m_bJumpNow = value;

        }
    }
    protected bool JustOnGrounded
    {
        get
        {
            return m_bJustOnGrounded;
        }
        // On true, plays the landing clip, resets the hat and isFall for the real player (m_pHat
        // exists only then) and clears StartJump.
        set
        {
            if (value)
            {
                // player on ground set play sound FX on ground when enough down force.
                m_pOnGroundSource = YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[1], this.transform.position, 1.0f);
                if (YKGameManager.Instance.IsReallyPlayer)
                {
                    m_pHat.StayHat();
                    isFall = false;
                }
                StartJump = false;
            }            
            // JumpFall 此狀態會直接做，
            // JaFallCancel 當偵測到onGrounded == true 就會取消
            m_pAnimator.SetBool("OnGrounded", value);
            m_bJustOnGrounded = value;
        }
    }


    IEnumerator AndroidDelayToVibrate(float _delay)
    {
        yield return new WaitForSeconds(_delay);
    }
    protected bool OnGrounded
    {
        get { return m_bOnGrounded; }
        set { m_bOnGrounded = value; }
    }

    /// <summary>
    /// Makes sure the hat's fall animation plays once per jump; FixedUpdate sets it and
    /// JustOnGrounded clears it.
    /// </summary>
    bool isFall = false;//用來確認player 此次落下後不會再執行fall動作,如果再次執行fall，hat 動作會死掉;

    //獲得動畫控制器
    //取得剛體
    //利用換算得到等比例的重力大小
    //獲得主攝影機腳本
    //忽略指定layer之間的碰撞。
    private bool deadTrigger = false;
    /// <summary>
    /// Starts the player as airborne so it counts as jumping until its first accepted landing. The
    /// animator and hat come from nested children for the real player, and from this object with no
    /// hat otherwise, which is why the hat calls check IsReallyPlayer.
    /// </summary>
    protected void Awake()
    {
        deadTrigger = false;
        CanBeSave = true;
        //初始為有在跳
        Jumping = true;
        OnGrounded = false;
        m_pRig2D = GetComponent<Rigidbody2D>();
        // Gravity used in the jump formula; for example, a gravityScale of 3 gives 30.
        m_fGravity = 10 * m_pRig2D.gravityScale;
        m_pCamera = Camera.main.GetComponent<YKCameraController>();
        Physics2D.IgnoreLayerCollision((int)YKEnum.LayerEnum.player, (int)YKEnum.LayerEnum.darkSeal, true);
        Physics2D.IgnoreLayerCollision((int)YKEnum.LayerEnum.player, (int)YKEnum.LayerEnum.losehead, true);
        Physics2D.IgnoreLayerCollision((int)YKEnum.LayerEnum.player, (int)YKEnum.LayerEnum.prophet, true);

        Physics2D.IgnoreLayerCollision((int)YKEnum.LayerEnum.prophet, (int)YKEnum.LayerEnum.darkSeal, true);
        PlayerTalkEnd = true;

        //取得動畫控制器
        //應該要取得Child(0)下的Child(0)
        if (YKGameManager.Instance.IsReallyPlayer)
        {
            m_pAnimator = transform.GetChild(0).GetChild(0).GetComponent<Animator>();
			var playerGO = transform.GetChild (0);
			var headGO = playerGO.GetChild (0);
			m_pHat = headGO.GetChild (0).GetComponent<YKHat>();
        }
        else{
            m_pAnimator = transform.GetComponent<Animator>();
			m_pHat = null;
        }
    }

    protected void Start()
    {
    }

    /// <summary>
    /// Does nothing unless this is the real player, since only then is m_pHat set.
    /// </summary>
    public void SetHat(YKEnum.PlayerHatType hatType, Sprite sprite)
    {
        if(!YKGameManager.Instance.IsReallyPlayer)
            return;
        m_pHat.WearHat(hatType, sprite);
    }

    /// <summary>
    /// Ignored while already flying or after a rejected landing has set deadTrigger. Otherwise it
    /// resets all flight state and waits for a landing near the carrier.
    /// </summary>
    public void StartFly(Transform bada)
    {
        if(YKGameManager.Instance.IsFly||deadTrigger)
            return;
        GetFlyDownOnce=false;
        YKGameManager.Instance.IsFly = true;
        YKGameManager.Instance.StartCatch = false;
        YKGameManager.Instance.WaitFly = false;
        WaitCatch = true;
        IsCatch = false;
        endFly=false;
        startGamePoint = YKGameManager.Instance.GamePoints;
        findTarget = false;
        limitX = float.MaxValue;
        flyTime =0;
        // Index of the camera-width band the view has reached; for example, a max X of 25 with a
        // width of 10 gives 2. FlyCreatePlatform adds a platform each time the carrier enters a
        // higher band.
        currentWidthTime = Mathf.FloorToInt(YKCameraController.CameraBoundsMaxX / YKCameraController.CameraBoundsWidth);
        this.badaFly=bada;


    }

    /// <summary>
    /// Releases the player from the carrier: clears the fly flags, unparents it, makes it dynamic
    /// and collidable with platforms again, and pushes it up with a force of 80. The next landing
    /// goes through the normal ProcessInPlatform path.
    /// </summary>
    public void EndFly()
    {
		badaFly.GetComponent<YKMonsterBaDa>().FinishFly = true;
        YKGameManager.Instance.ReallyFly = false;
        YKGameManager.Instance.HasStartPointPos = false;
        YKGameManager.Instance.IsFly = false;
        YKGameManager.Instance.WaitFly = false;
        YKGameManager.Instance.StartCatch =false;
        WaitCatch = false;
        IsCatch = false;
        this.transform.parent=null;

        GetComponent<CircleCollider2D>().enabled = true;
        m_pRig2D.bodyType = RigidbodyType2D.Dynamic;
        m_pRig2D.AddForce(new Vector2(0,80));
        ShowFront(false);
        Physics2D.IgnoreLayerCollision((int)YKEnum.LayerEnum.player,  (int)YKEnum.LayerEnum.platform, false);
        downn = true;

    }

    /// <summary>
    /// Catch phase: while StartCatch is set, the carrier first eases to 0.7 below the player. Each
    /// frame it covers deltaTime*2 of the remaining gap, about 3% at 60 fps, and it snaps once
    /// within 0.2. The player is then parented, made kinematic and set to ignore platforms, and the
    /// carrier rises 1.5 before ReallyFly takes over.
    /// </summary>
    protected void ControlFly()
    {
        if(YKGameManager.Instance.StartCatch)
        {
            if(!this.IsCatch)
            {
                Vector3 targetPos = this.transform.position - new Vector3(0,0.7f,0);

                CatchPos = targetPos;
                Vector3 pos = Vector3.Lerp(badaFly.position,targetPos,Time.deltaTime*2);
                badaFly.position = pos;
                if(Vector3.Distance(pos,targetPos)<0.2f)
                {
                    IsCatch = true;
                    badaFly.position = targetPos;
                    this.transform.SetParent(badaFly.GetChild(0));
                    this.transform.localPosition = Vector3.zero;
                    PlayerRot.rotation = Quaternion.identity;
                    LockAll();
                    GetComponent<CircleCollider2D>().enabled = true;
                    m_pRig2D.bodyType = RigidbodyType2D.Kinematic;
                    Physics2D.IgnoreLayerCollision((int)YKEnum.LayerEnum.player,  (int)YKEnum.LayerEnum.platform, true);
                    ShowFront(true);
                }
            }
            else
            {
                Vector3 targetPos = CatchPos + new Vector3(0,1.5f,0);

                Vector3 pos = Vector3.Lerp(badaFly.position,targetPos,Time.deltaTime*2);
                badaFly.position = pos;
                if(Vector3.Distance(pos,targetPos)<0.2f)
                {
                    YKGameManager.Instance.StartCatch = false;
                    YKGameManager.Instance.ReallyFly = true;
                }

            }
        }
        if(YKGameManager.Instance.ReallyFly)
        {
            //判断成就
            if(YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstFly] == false)
            {
                YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstFly);
            }

            if(YKPersistentSingleton<YKFreeman>.Instance.FirstTapJump&&
                !YKGameManager.Instance.isStartFirstMeetGrass &&
                !YKGameManager.Instance.isStartFirstGetMonster &&
                !YKPersistentSingleton<YKFreeman>.Instance.FirstFlyTeach&&
                !YKGameManager.Instance.isStartFirstFlyTeach)
            {
                YKGameManager.Instance.FirstFlyTeachMethod();
            }
            flyTime += Time.deltaTime;
            //记录第一次飞的位置
            if(!YKGameManager.Instance.HasStartPointPos)
            {
                flyStartPointPos = badaFly.position;
                startGamePoint = YKGameManager.Instance.GamePoints;
                YKGameManager.Instance.HasStartPointPos = true;
            }

            // Defaults to the current height, so with no input and no bob the carrier keeps level.
            float y = badaFly.position.y;

            if(!findTarget)
            {
                // The first frame of a hold records the pointer and carrier start positions. Later
                // frames set height to the start height plus the pointer's vertical delta, clamped
                // to [-2, 4]; for example, a start of 1 plus a drag of 5 gives 6, clamped to 4.
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                {
                    if (!GetFlyDownOnce)
                    {
                        flyControlStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        flyControlStartPos.z = 0;
                        flyStartPos = badaFly.position;
                        IsFlySelfShake = false;
                        isControl = true;
                        GetFlyDownOnce = true;
                    }
                    else
                    {
                        flyControlPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        flyControlPos.z = 0;
                        y = flyControlPos.y - flyControlStartPos.y + flyStartPos.y;
                        y = Mathf.Max(- 2, flyControlPos.y - flyControlStartPos.y + flyStartPos.y);
                        y = Mathf.Min(4,y);
                    }
                }
                // Release applies the final drag height and ends control, so the next hold records
                // a new start.
                if(Input.GetMouseButtonUp(0))
                {
                    flyControlPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    flyControlPos.z = 0;
                    y = flyControlPos.y - flyControlStartPos.y + flyStartPos.y;
                    y = Mathf.Max(- 2, flyControlPos.y - flyControlStartPos.y + flyStartPos.y);
                    y = Mathf.Min(4,y);
                    isControl=false;
                    GetFlyDownOnce = false;
                }

                // Without control, the height bobs at 1 unit per second between the bounds taken
                // at release, turning back at each bound.
                if(!isControl)
                {
                    if(!IsFlySelfShake)
                    {
                        IsFlySelfShake = true;
                        flySelfShakePosMaxY = 0.3f + y;
                        flySelfShakePosMinY = y - 0.3f;
                        flySelfShakeUp = 1;
                    }
                    else
                    {
                        y += Time.deltaTime * flySelfShakeUp;
                        if(y > flySelfShakePosMaxY)
                            flySelfShakeUp = -1;
                        if(y < flySelfShakePosMinY)
                            flySelfShakeUp = 1;
                    }
                }
            }
            // Speed profile: for t in (0, 15], speed is 22 - 4t/3, so t = 3 gives 18 and t = 15
            // gives 2. After 15 s, speed is a fixed 3 and the code looks for a landing target.
            float v0 = 0;
            if (flyTime <= 0)
                v0 = flyTime * 2;
            else if (flyTime <= 0)
                v0 = 6;
            else if (flyTime <= flyDuration)
                v0 = flyTime*-4f/3 + 22;
            else
            {
                v0 = 3;
                if(findTarget)
                {
                    if(endFly)
                    {
                        EndFly();
                        return;
                    }
                           
                }
                else
                {
                    // A result of Vector3.zero means nothing was found, so the search runs again
                    // on the next frame.
                    Vector3 pos = YKGameManager.Instance.FindClosetRightPlatformCenter(this.badaFly);

                    if(pos != Vector3.zero)
                    {
                        findTarget = true;
                        limitX = pos.x;
                        // Aims 0.8 above the platform center so the player lands on top of it.
                        limitY = pos.y + 0.8f;
                        dir = new Vector3(limitX,limitY,0) - badaFly.position;
                        dir.Normalize();
                    }
                    else
                    {
                        findTarget = false;
                    }
                }


            }

            // Moves along dir toward the target; arriving within 0.1, or passing limitX by more
            // than 0.05, snaps to the target. EndFly then runs on the next frame through the t >
            // 15 branch.
            if(findTarget)
            {
                badaFly.position = new Vector3(
                    badaFly.position.x + Time.deltaTime * v0 * dir.x,
                    badaFly.position.y + Time.deltaTime * v0 * dir.y,
                    badaFly.position.z);
                if(Vector3.Distance(badaFly.position,new Vector3(limitX,limitY,0))<=0.1f)
                {
                    badaFly.position = new Vector3(limitX,limitY,badaFly.position.z);
                    endFly = true;
                }
                if(badaFly.position.x > limitX + 0.05f )
                {
                    badaFly.position = new Vector3(limitX,limitY,badaFly.position.z);
                    endFly = true;
                }
            }
            else
                badaFly.position = new Vector3(badaFly.position.x + Time.deltaTime * v0,y,badaFly.position.z);

            FlyCreatePlatform();
        }
        // Keeps the camera on the carrier's x once the catch wait is over.
        if(!WaitCatch&&YKGameManager.Instance.IsFly&&badaFly!=null)
            m_pCamera.SetTargetPos(new Vector3(badaFly.position.x,0,0));

    }

    protected void CheckUI()
    {
        // Treats the hidden box room being active as UI covering the play area.
        TouchUI = YKGameManager.Instance.HiddenBoxRoom.gameObject.activeSelf;
    }

    //更新
    protected void Update()
    {

        //遊戲是否初始化完成
        // if NOT loading have finish, player don't allow to play.
		if(!YKGameManager.Instance.LoadingFinish) return;
        // Before respawn need to do some spin on platform, so Dead logic always execute if player dead.
        CheckUI();

        //玩家是否死亡
        if(m_bIsDead)
        {
            //在重生前有做旋轉，所以在必須放在生存判斷的外面
            CheckRespawn()  ;   
            return;
        }
        // Returns only after the death check, so the respawn handling keeps running during
        // dialogue or blocked taps.
        if(YKGameManager.Instance.InDialogue || YKGameManager.Instance.CannotTap)
        {
            return ;
        }
        if(YKGameManager.Instance.IsFly)
        {
            ControlFly();
            CheckPlayerOutCamera();
        }
        else
        {
            //讀取點下的物件
            CheckThingsCanTap();
            //長按
            CheckLongPress();
            //加入掉落機制
            CheckPlayerOutCamera();
        }

    }
    public void GetDefine(YKMonsterSnow _snow)
    {
		snow = _snow;
    }

    /// <summary>
    /// Kills the stored snow monster once and forgets it; a second call finds snow null and does
    /// nothing.
    /// </summary>
    public void StartDefine()
    {
        //monster dead
        if(snow != null)
        {
            snow.Dead();
            YKGameManager.Instance.DisappearDefine();
        }
        this.snow = null;
    }
    public Vector3 TalkOffset{ get; set; }

    /// <summary>
    /// Raycasts with a zero direction from the pointer's world position, which acts as a point test
    /// against each layer. One click can hit both a monster and a chest box.
    /// </summary>
    protected void CheckThingsCanTap()
    {
        if(StopTapThings || TouchUI)
            return ;
        if(Input.GetMouseButtonDown(0))
        {
            //讀取npc talk mask
            LayerMask l = 1<<(int)YKEnum.LayerEnum.rightMonster;
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint (Input.mousePosition),Vector2.zero,1,l);
            if(hit)
            {
                CheckInDialogue(hit);
            }
            //讀取商人 mask
            l = 1<<(int)YKEnum.LayerEnum.chestBox;
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint (Input.mousePosition),Vector2.zero,1,l);
            if(hit)
            {
                CheckAdsGift(hit);
            }


        }
    }

    public void CheckAdsGift(RaycastHit2D hit)
    {
        // Blocks movement and taps before opening the gift. The hit object must carry YKAdsGift.
        YKGameManager.Instance.PlayerCanMove = false;
        YKGameManager.Instance.CannotTap = true;
        hit.transform.gameObject.GetComponent<YKAdsGift>().OpenAdsGift();
    }

    /// <summary>
    /// Adds frame time on each call; after 0.5 s it shows the talk box once. It then sets the timer
    /// to -10 so later calls return early until PlayerStopTalk resets it to 0.
    /// </summary>
    public void PlayerBeginTalk()
    {
		if (m_fPlayerTalkTime < -1) {
			return;
		}

        m_fPlayerTalkTime += Time.deltaTime;
        if (m_fPlayerTalkTime >= c_fPlayerTalkDuration)
        {
            //結束後，立馬設定為很大的負數值，以後就算多次執行，也不怕會累加了	
            m_fPlayerTalkTime = -10.0f;
            YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[5], this.transform.position, 1.0f);
            if (m_pTalkBox)
            {
                m_pTalkBox.gameObject.SetActive(true);
                YKGameManager.Instance.RandomDialogueBoxContent(m_pTalkBox);
            }
            else
            {
                // Created only the first time; later talks reuse and reactivate the same box.
                m_pTalkBox = YKGameManager.Instance.CreateDialogueBox();
            }

            m_pTalkBox.transform.SetParent(this.transform.GetChild(1));
            // Cancels out the player's horizontal flip; for example, a localScale.x of -1 gives a
            // box x scale of -0.5.
            m_pTalkBox.transform.localScale = new Vector3(0.5f * (1 / this.transform.localScale.x), 0.5f, 1);
            m_pTalkBox.transform.localPosition = new Vector3(0, 0, 0);

            //改變talkstate
            var currentDialog = YKGameManager.Instance.DialogueTime;

            m_eTalkState = YKEnum.TalkState.Finish;
            if (currentDialog >= 3)
            {
                m_eTalkState = YKEnum.TalkState.Finish;
            }
            else if (currentDialog > 1)
            {
                m_eTalkState = Random.Range(0f, 100) > 0 ? YKEnum.TalkState.Finish : YKEnum.TalkState.Three;
            }
            else
            {
                m_eTalkState = YKEnum.TalkState.Monster;
            }
            Invoke("SwitchState", switchDuration);
        }
    }

    protected void SwitchState()
    {
        // Called by Invoke from PlayerBeginTalk; publishes the pending state and marks the
        // player's line as done.
        YKGameManager.Instance.TalkState = m_eTalkState;
        PlayerTalkEnd = true;
    }
    public void PlayerStopTalk()
    {
        // Resets the timer so the next PlayerBeginTalk waits the full 0.5 s again.
        m_fPlayerTalkTime = 0;
        PlayerTalkEnd = false;
        if (m_pTalkBox)
        {
            m_pTalkBox.gameObject.SetActive(false);
        }
    }

    protected void CheckInDialogue(RaycastHit2D hit)
    {
        // Stores the hit monster even when it cannot talk; the dialogue starts only if it allows
        // dialogue and is tappable.
        YKGameManager.Instance.CurrentMonster = hit.collider.GetComponent<YKMonster>();
        if(YKGameManager.Instance.CurrentMonster != null 
            && YKGameManager.Instance.CurrentMonster.AllowDialogue
            && !YKGameManager.Instance.CurrentMonster.CannotTap)
        {
            // Faces the two toward each other: with the monster to the right, both get x scale 1,
            // otherwise -1.
            bool rightFlag = this.transform.position.x < YKGameManager.Instance.CurrentMonster.transform.position.x;
            YKGameManager.Instance.CurrentMonster.transform.localScale = new Vector3 (rightFlag ? 1 : -1, 1, 1);
            this.transform.localScale = new Vector3 (rightFlag ? 1 : -1, 1, 1);
            StartCoroutine(AniTalk());
        }
    }

    protected IEnumerator AniTalk()
    {
        // Snails get 1.3 s for their talk animation and other monsters 0.1 s before dialogue state
        // is entered.
        var delay = (YKGameManager.Instance.CurrentMonster.MonsterType == YKEnum.MonsterType.monsterSnail)? 1.3f:0.1f;
        YKGameManager.Instance.PlayerCanMove = false;
        YKGameManager.Instance.CannotTap = true;
        YKGameManager.Instance.CurrentMonster.AniTalk();
        yield return new WaitForSeconds(delay);
        YKGameManager.Instance.InDialogue = true;
        YKGameManager.Instance.CurrentMonster.StartTalk();
        YKGameManager.Instance.TalkState = YKEnum.TalkState.Monster;
        YKGameManager.Instance.MonsterTalkState();
        YKGameManager.Instance.LastTalkState = YKEnum.TalkState.Monster;
    }

    //長按處理
    protected void CheckLongPress()
    {
        if(!YKGameManager.Instance.PlayerCanMove || TouchUI)
            return;

		YKGUIManager.Instance.ShowDebug("onGrounded:" +OnGrounded
										+ "\nhasAnimation:" + YKGameManager.Instance.CurrentPlatform.hasAnimation + "\nJumping:" +Jumping
										+ "\ninAnimation:" + YKGameManager.Instance.CurrentPlatform.inAnimation
										);

        bool attackablePlatform = OnGrounded && !Jumping;
        if(attackablePlatform)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            {
                if(!isHurtDead)
                {
                    if (PressDownOnce == false)
                    {
                        PressTime = 0;
                        StartJump = false;
                        PressDown = true;
                        PressDownOnce = true;
                    }
                    else
                    {
                        PressTime += Time.deltaTime;
                    }
                }
            }
        }
        else
        //在第一下點擊未結束的情況下，在地圖上觸發click不會重新計算時間,會把長按的重來
        if(Input.GetMouseButton(0))
            PressTime = 0;

        if (Input.GetMouseButtonUp(0)&&!isHurtDead)
        {
            if(PressDown)
            {
                PressDownOnce = false;
                PressDown = false;
                // A jump is skipped only when the platform is one of the broken types and is not
                // animating; any other case queues the jump.
                bool isPlatformNotStop = YKGameManager.Instance.CurrentPlatform.PlatformType >= YKEnum.PlatformType.borkenOne &&
                    YKGameManager.Instance.CurrentPlatform.PlatformType <= YKEnum.PlatformType.borkenThree;

                bool allowTap = !YKGameManager.Instance.CurrentPlatform.inAnimation;
                if(!(allowTap && isPlatformNotStop))
                {
                    StartJump = true;
                    JumpNow = true;
                    Jumping = true;
                }
            }  
        }
    }

    /// <summary>
    /// The jump is applied in the physics step. The hat's fall animation fires the first time
    /// vertical speed turns negative in a jump.
    /// </summary>
    protected void FixedUpdate()
    {
        if( !m_bIsDead )
            PlayeStartJump();
        //播放 落下動作 Hat 動作
        if(YKGameManager.Instance.IsReallyPlayer )
        {
			if (Jumping && !isFall) {
				if (m_pRig2D.velocity.y < 0.0f) {
					isFall = true;
					m_pHat.JumpFallHat ();
				}
			}

        }

    }

    /// <summary>
    /// Clears the trigger first so the jump fires once. It zeroes motion, keeps only the rotation
    /// freeze and unparents the player from its platform before setting the velocity.
    /// </summary>
    protected void PlayeStartJump()
    {
        if(JumpNow)
        {
            JumpNow = false;
            LockAll();
			ReleasePlayerOnGround();
            this.transform.SetParent(null);
            YKGameManager.Instance.CheckInScreenEnableCollider();
            m_pRig2D.velocity = velocityFunction(Mathf.Min(c_fPressMaxTime, PressTime));
            // setting jump sound FX.
            YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[4], this.transform.position, 1.0f);
        }
    }

    //return velocity vector
    protected Vector3 velocityFunction(float pressTime)
    {
        //橫向速度
        float velocityX = 0f;
        //縱向速度
        float velocityY = 0;

        //期望速度距離 = ( 當前使用的長條寬 - 1 ) * 當前蓄力秒數 / 蓄力時最大秒數
        float expectVelocityX = ( YKCameraController.CameraBoundsWidth - c_fPlayerWidth ) * pressTime / c_fPressMaxTime;
        float expectHeight = expectVelocityX * m_fGravity / 2.0f;

        //計算Y方向初速度
        velocityY = 13.6f * (1.0f + pressTime);
        // Scales the launch by a tenth of the aspect excess; for example, an aspect scale of 1.5
        // multiplies vy by 1.05.
        velocityY *= 1.0f + (YKCameraController.CameraAspectScale - 1.0f) * 0.1f;

        //根據期望速度計算橫向速度
        velocityX = expectHeight / velocityY;
        // Fast jumps get a full spin over the rise time vy/g; others ease back to upright over the
        // same time.
        if(velocityX > 6)
            StartCoroutine(PlayerStartRot(velocityY/m_fGravity));
        else
            StartCoroutine(PlayerRestRot(velocityY/m_fGravity));

        //回傳計算後的初速度
        return new Vector3(velocityX, velocityY, 0);
    }
    /// <summary>
    /// Splits the spin into three 120° steps over a third of the time each, because Quaternion.Lerp
    /// takes the shortest arc and a single lerp to -360 would not turn. It ends snapped to the
    /// final angle.
    /// </summary>
    protected IEnumerator PlayerStartRot(float duration)
    {
        duration/=3;
        //依照兩個角度差值
        Quaternion quaternionStart = PlayerRot.rotation;
        Quaternion quaternionEnd = new Quaternion();

        // Player 開始旋轉
        quaternionEnd.eulerAngles = new Vector3(0,0,-120);
        for(float t=0; t<1.0f; t += Time.deltaTime / duration )
        {
            PlayerRot.rotation = Quaternion.Lerp(quaternionStart, quaternionEnd, t);
            yield return null;
        }
        quaternionStart = PlayerRot.rotation;
        quaternionEnd = new Quaternion();

        quaternionEnd.eulerAngles = new Vector3(0,0,-240);
        for(float t=0; t<1.0f; t += Time.deltaTime / duration )
        {
            PlayerRot.rotation = Quaternion.Lerp(quaternionStart, quaternionEnd, t);
            yield return null;
        }
        quaternionStart = PlayerRot.rotation;
        quaternionEnd = new Quaternion();

        quaternionEnd.eulerAngles = new Vector3(0,0,-360);
        for(float t=0; t<1.0f; t += Time.deltaTime / duration )
        {
            PlayerRot.rotation = Quaternion.Lerp(quaternionStart, quaternionEnd, t);
            yield return null;
        }

        PlayerRot.rotation = quaternionEnd;
    }

    protected void SetPlayerRot(Quaternion rotation){
        PlayerRot.rotation = rotation;
    }


    /// <summary>
    /// Eases PlayerRot back to zero tilt over the given time, then snaps it exactly.
    /// </summary>
    protected IEnumerator PlayerRestRot(float duration)
    {
        //依照兩個角度差值
        Quaternion quaternionStart = PlayerRot.rotation;
        Quaternion quaternionEnd = new Quaternion();

        // 回歸旋轉
        quaternionEnd.eulerAngles = new Vector3(0,0,0);
        for(float t=0; t<1.0f; t += Time.deltaTime / duration )
        {
            PlayerRot.rotation = Quaternion.Lerp(quaternionStart, quaternionEnd, t);
            yield return null;
        }
        PlayerRot.rotation = quaternionEnd;
    }
    //判斷我在哪個長條上
    protected int RayCheckPlatform()
    {
        Vector3 start = new Vector3(this.transform.position.x - 0.2f, this.transform.position.y, this.transform.position.z);
        Vector3 end = new Vector3(this.transform.position.x + 0.2f, this.transform.position.y,this.transform.position.z);

        RaycastHit2D[] hits = new RaycastHit2D[3];
        float distance = 1.0f - 0.12f;
        LayerMask l = 1<<(int)YKEnum.LayerEnum.platform;
        for(int i=0;i<3;i++)
        {
            Vector2 point = Vector2.Lerp(start,end, (float)i /2);
            hits[i] = Physics2D.Raycast(point, Vector2.down, distance, l);
            if(hits[i])
            {
                return hits[i].transform.GetComponent<YKPlatform>().indexForSearch;
            }           
        }
        return -1;
    }

    // check if in the platform range
    public bool CheckInPos2Pos( YKPlatform currentPlatform)
    {

        if( donntLimitRange )
        {
            donntLimitRange = false;
            return true;
        }

		var leftPos = currentPlatform.transform.GetChild (0).position;
		var rightPos = currentPlatform.transform.GetChild (1).position;

        bool inLeft = this.transform.position.x >= leftPos.x + currentPlatform.conerLeftWidth;
        bool inRight = this.transform.position.x <= rightPos.x - currentPlatform.conerRightWidth;
        return inLeft && inRight;
    }

    //碰撞偵測方法，挺重要的
    //觸碰到指定的 layer
    protected void OnCollisionEnter2D(Collision2D collision)
    {
        if(m_bIsDead)
            return ;
        if(collision.gameObject.tag == "Platform")
        {
            YKPlatform onPlatform = collision.gameObject.GetComponent<YKPlatform>();
            bool isCrack = onPlatform.PlatformType >= YKEnum.PlatformType.borkenOne && onPlatform.PlatformType <= YKEnum.PlatformType.borkenThree;
            bool isBalance = onPlatform.PlatformType >= YKEnum.PlatformType.loseBalanceOne &&
                onPlatform.PlatformType <= YKEnum.PlatformType.loseBalanceThree;

            if(CheckInPos2Pos(onPlatform))
            {
                JustOnGrounded = true;
                Jumping=false;
                catchPlatform = true;
                OnGrounded=true;

                //讓rigidbody2d 的transform.rotation -> quaternion  獲得角度變成Euler
                if(collision.contacts != null)
                {
                    if(collision.contacts.Length > 0){
                        var point = collision.contacts[0];
                        // The tilt follows the surface; for example, a normal of (0.5, 0.866)
                        // gives 30°, negated to -30 because x > 0.
                        var angle = Vector3.Angle(Vector3.up,point.normal);
                        if(point.normal.x > 0){
                            angle *= -1;
                        }
                        SetPlayerRot(Quaternion.Euler(new Vector3(0,0,angle)));
                    }
                }
                if(!isBalance)
                {
                    this.transform.SetParent(onPlatform.transform);
                }
                ProcessInPlatform(onPlatform);
                //振晃或裂開平台狀態
                if(onPlatform.hasAnimation && onPlatform.PlatformType < YKEnum.PlatformType.titleReverent)
                {
                    
                    CatchPlayerOnGround();
                    
                }
                //非振晃或裂開平台狀態
                if(onPlatform.hasAnimation)
                    return;
                CatchPlayerOnGround();

                if( isBalance )
                {
                    StartCoroutine(onPlatform.balancePlatform(1.6f,1.2f,this));
                }

                //落板
                if(isCrack)
                {
                    StartCoroutine(onPlatform.breakPlatform(1,2));
                }
            }
            //不在平台定位點上
            else
            {
                // A landing outside the span sets deadTrigger, which blocks StartFly. It cancels a
                // pending catch and drops the carrier, then removes all constraints so the player
                // can topple off.
                catchPlatform = false;
                deadTrigger = true;
				if (WaitCatch)
				{
                    YKGameManager.Instance.IsFly = false;
					YKGameManager.Instance.WaitFly = false;
					YKGameManager.Instance.StartCatch = false;
	                if(badaFly != null)
	                    badaFly.GetComponent<YKMonsterBaDa>().Fall = true;
	                WaitCatch = false;
				}

				ReleaseAll();
            }
        }
    }

    /// <summary>
    /// While resting inside the span, keeps the tilt matched to the surface and OnGrounded set; it
    /// does not repeat the landing logic.
    /// </summary>
    public void OnCollisionStay2D(Collision2D collision)
    {
        if(m_bIsDead)
            return;

        if(collision.gameObject.tag == "Platform")
        {
            YKPlatform onPlatform = collision.gameObject.GetComponent<YKPlatform>();

            if(CheckInPos2Pos(onPlatform))
            {
                //讓rigidbody2d 的transform.rotation -> quaternion  獲得角度變成Euler
                if(collision.contacts != null)
                {
                    if(collision.contacts.Length > 0){
                        var point = collision.contacts[0];
                        var angle = Vector3.Angle(Vector3.up,point.normal);
                        if(point.normal.x > 0){
                            angle *= -1;
                        }

                        SetPlayerRot(Quaternion.Euler(new Vector3(0,0,angle)));
                    }
                }

                OnGrounded=true;

            }

        }
    }

    protected void OnCollisionExit2D(Collision2D collision)
    {
        if(m_bIsDead)
            return;
        if(collision.gameObject.tag == "Platform"){
            YKPlatform onPlatform = collision.gameObject.GetComponent<YKPlatform>();
			// Ignored in fly mode, so leaving a platform while carried does not unground the
			// player.
			if (YKGameManager.Instance.IsFly)
				return;
            OnGrounded = false;
            //只要有animation 的平台都不能讓玩家在接觸的時候，就判斷在平台上了
            if(!onPlatform.hasAnimation)
            {
                OnGrounded=false;
            }
        }
    }

    //處理長條的長度平均
    protected void ProcessInPlatform(YKPlatform onPlatform)
    {
        int currentPlatformIndex = YKGameManager.Instance.CurrentPlatformIndex;
        bool isFirst = false;
        if(currentPlatformIndex != onPlatform.indexForSearch)
        {
            YKGameManager.Instance.platformSuccessCount++;
            YKGameManager.Instance.CurrentPlatformIndex = onPlatform.indexForSearch;
            m_fDeltaX = 0;
            m_fLastX = this.transform.position.x;
            CreateMonster();
        }
        else
        {
            isFirst = Mathf.Abs(m_fLastX) < 0.001f && YKGameManager.Instance.platformSuccessCount == 0;
            m_fDeltaX += this.transform.position.x - m_fLastX;
            m_fLastX = this.transform.position.x;
        }
        if(isFirst)
        {
            m_fDeltaX = 0;
            YKGameManager.Instance.PlayerStartX = this.transform.position.x;
        }

        // A plain next platform of a type below titleReverent has a 10% chance to start moving up
        // or down.
        if(YKGameManager.Instance.NextPlatform != null && !YKGameManager.Instance.NextPlatform.hasAnimation
            && !YKGameManager.Instance.NextPlatform.HasMonster && !YKGameManager.Instance.NextPlatform.openCactus)
        {
            bool isPlatformLeft = YKGameManager.Instance.NextPlatform.PlatformType < YKEnum.PlatformType.titleReverent;
            if(YKMath.Chance(0.1f) && isPlatformLeft)
            {
                StartCoroutine(YKGameManager.Instance.NextPlatform.UpOrDownPlatform(3));
            }
        }

        // During play, a next platform of a type past borkenThree has a 20% chance to start its
        // path motion; the player's X freeze is lifted first.
        if(YKGameManager.Instance.NextPlatform != null && !YKGameManager.Instance.NextPlatform.hasAnimation && YKGameManager.Instance.NextPlatform.PlatformType > YKEnum.PlatformType.borkenThree
            && YKMath.Chance(0.2f) && YKGameManager.Instance.GameState >= YKEnum.GameState.Playing)
        {
            ReleasePlayerOnGround();
            StartCoroutine(YKGameManager.Instance.NextPlatform.PathPlatform(2,2));
        }

		// Generation gets the distance since the last landing. CauluateDistance is skipped once
		// after EndFly and gets 0 on the first landing or after a rescue.
		YKGameManager.Instance.CreatePlatform(this.transform.position.x - (isFirst?YKGameManager.Instance.PlayerStartX:m_fLastPos));
		if (downn)
			downn = false;
		else	
			YKGameManager.Instance.CauluateDistance(isFirst || SaveLife ? 0 : this.transform.position.x - m_fLastPos);

        if(SaveLife)
            SaveLife = false;
        //目標平台的位置 + delta位置 - 平台寬度一半
        float posX = onPlatform.transform.position.x + (isFirst?0:m_fDeltaX) - onPlatform.GetPlatformWidth()/2;

        if(m_fDeltaX > 0)
            posX = Mathf.Max(transform.position.x - 1.2f, posX);

        m_fLastPos = this.transform.position.x;

        // While waiting to be caught, a landing on a type up to directTwo within 2 units of the
        // carrier's x starts the catch; anything else drops the carrier and cancels the flight.
        if (WaitCatch&&!YKGameManager.Instance.StartCatch) 
        {
            bool inStage1_3 = onPlatform.PlatformType <= YKEnum.PlatformType.directTwo;
            bool inBadaDis = transform.position.x > badaFly.position.x - 2 && transform.position.x < badaFly.position.x + 2; 
            if(inStage1_3 && inBadaDis)
            {
                WaitCatch = false;
                YKGameManager.Instance.StartCatch = true;
            }
            else
            {
                badaFly.GetComponent<YKMonsterBaDa>().Fall = true;
                YKGameManager.Instance.ReallyFly = false;
                YKGameManager.Instance.IsFly = false;
                YKGameManager.Instance.WaitFly = false;
                YKGameManager.Instance.StartCatch = false;
                WaitCatch = false;
            }
        }

        playerTargetPos = new Vector3(posX, 0, 0);
        m_pCamera.SetTargetPos(playerTargetPos);
	}

    /// <summary>
    /// Adds a platform each time the carrier enters a higher camera-width band; for example, band 2
    /// moves to band 3 when x reaches 30 with a width of 10. The score is the start points plus 100
    /// per unit flown, so 4.5 units add 450.
    /// </summary>
    protected void FlyCreatePlatform()
    {
        int widthTime = Mathf.FloorToInt(badaFly.position.x / YKCameraController.CameraBoundsWidth);

        YKGameManager.Instance.CurrentPlatformIndex = YKGameManager.Instance.FindClosetLeftPlatformIndex(badaFly);
        if(widthTime>currentWidthTime)
        {
            currentWidthTime = widthTime;
            YKGameManager.Instance.CreatePlatform(0);
        }

        int value = (int)((badaFly.position.x - this.flyStartPointPos.x) * 100) + this.startGamePoint;
        YKGameManager.Instance.SetGamePoints(value);
    }

    protected void CreateMonster()
    {
        YKPlatform next = YKGameManager.Instance.NextPlatform;
        if(next != null)
        {
            next.CreateMonsteCrab();
            next.CreateMonsterSnail();
            next.CreateMonsterFly();
        }
    }
    //Player Catch on ground platform, player animation will playing on any status.
    protected void CatchPlayerOnGround()
    {
        m_pRig2D.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        m_pRig2D.angularVelocity = 0;
       	m_pRig2D.velocity = Vector3.zero;	
    }

    //鎖住全部 rigidbody２D 的作用
    //1.攫取空中起始瞬間旋轉。
    //2.蓄力瞬間。
    public void LockAll()
    {
        m_pRig2D.angularVelocity = 0;
        m_pRig2D.velocity = Vector3.zero;
    }

    // remove player all lock for free fall.
    protected void ReleaseAll()
    {
        m_pRig2D.constraints = RigidbodyConstraints2D.None;
    }

		
	public void ReleasePlayerOnGround()
    {
        //此狀態下有移動不變性
        m_pRig2D.constraints = RigidbodyConstraints2D.FreezeRotation;
    }


    /// <summary>
    /// Set in Awake and cleared after a rescue or in Dead, so each player object gets at most one
    /// rescue.
    /// </summary>
    public bool CanBeSave {get;set;}
    //掉落後遊戲核心
    protected void CheckPlayerOutCamera()
    {
        //bottom Y.
        float positionY = YKCameraController.CameraBoundsMinY;
        bool isDead = positionY-(transform.position.y+1)>=2;

        if(isDead)
        {
            if(!YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.FirstFallPlatform])
            {
                YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.FirstFallPlatform);
            }
        }

        if (isDead&&
            !YKGameManager.Instance.HaveUseSave&&
            YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)YKEnum.MonsterType.monsterBada] > 0 &&
            CanBeSave &&
            YKGameManager.Instance.CurrentPlatform.PlatformType <= YKEnum.PlatformType.directTwo &&
            !this.gameObject.name.Contains("MonsterCrab"))
        {
            SaveLife = true;
            CanBeSave = false;
            YKGameManager.Instance.HaveUseSave = true;
            LockAll();
            GetComponent<CircleCollider2D>().enabled = false;
            // The player rides the instantiated carrier back to the last landing x, 1 above the
            // current platform center, while it is kinematic and without a collider.
            m_pRig2D.bodyType =RigidbodyType2D.Kinematic;
            GameObject bada = Instantiate(YKGameManager.Instance.BadaSavePerfab);
            bada.transform.position = this.transform.position;
            this.transform.parent = bada.transform.GetChild(0);
            this.transform.localPosition=Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
            Vector3 toPos = YKGameManager.Instance.CurrentPlatform.GetPlatformCenter();
            StartCoroutine(SaveBadaGoStartPoint(bada,new Vector3(m_fLastPos,toPos.y + 1,0)));

            YKGameManager.Instance.RecoverBalancePlatform();
        }
        //避免球做救援不死
        else if(!SaveLife)
        {
            if(isDead && !m_bIsDead)
            {
                m_bIsDead = true;
                Dead(true);
            }
            // Plays the losing clip once, after death and below y -7, guarded by m_bPredead.
            if(transform.position.y< -7 && !m_bPredead && m_bIsDead)
            {
                m_bPredead = true;
                //If losing play sound FX.
                YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[10],this.transform.position,1.0f);
            }



        }
    }

    /// <summary>
    /// Once set, press input no longer charges or releases jumps.
    /// </summary>
    bool isHurtDead ;
    public void HurtDead()
    {
        isHurtDead = true;
        LockAll();
        // Runs the death visuals without losing a life and without setting m_bIsDead, then pushes
        // the player up with a force of 60.
        Dead(false);
        m_pRig2D.AddForce(new Vector2(0,60));
    }

    /// <summary>
    /// Carries the player to the target over 3 s and waits 1 s. It then restores physics and sets
    /// donntLimitRange so the next landing is accepted wherever it touches. Finally the carrier
    /// flies past the camera's left edge over 1 s and is destroyed.
    /// </summary>
    protected IEnumerator SaveBadaGoStartPoint(GameObject _bada,Vector3 _targetPos)
    {
        ShowFront(true);
        Vector3 startPos = _bada.transform.position;
        for(float t=0;t<1;t+=Time.deltaTime/3)
        {
            _bada.transform.position = Vector3.Lerp(startPos,_targetPos,t);
            yield return null;
        }

        yield return new WaitForSeconds(1);
        this.transform.parent=null;
        m_pRig2D.bodyType = RigidbodyType2D.Dynamic;
        GetComponent<CircleCollider2D>().enabled = true;
        donntLimitRange = true;
        m_pRig2D.AddForce(new Vector2(0,80));
        ShowFront(false);


        startPos = _targetPos;
        _targetPos = new Vector3(YKCameraController.CameraBoundsMinX-3,startPos.y,0);
        for(float t=0;t<1;t+=Time.deltaTime/1)
        {
            _bada.transform.position = Vector3.Lerp(startPos,_targetPos,t);
            yield return null;
        }
        Destroy(_bada);
    }

//Dead   scope
    protected void Dead(bool loseLife = true)
    {
        ShowFront(true);
        // 死亡時停止掉 stayForce 音效
        if (m_pStayForceSource != null && m_pStayForceSource.isPlaying)
        {
            m_pStayForceSource.Stop();
        }
        m_pCamera.CameraFollowPlayer = false;
        CanBeSave = false;
        GetComponent<CircleCollider2D>().enabled = false;
        if(loseLife)
            YKGameManager.Instance.LifeTime--;
    }

    /// <summary>
    /// Moves the tail, head and body sprites to the "Snow" sorting layer or back to "Player", with
    /// orders 11, 12 and 10 so the head draws above the tail and the tail above the body.
    /// </summary>
    public void ShowFront (bool show) {
        var child = transform.GetChild (0);
        var rastertail = child.GetChild (0);
        var rasterhead = rastertail.GetChild (0);
        var cat = child.GetChild (1);
        rastertail.GetComponent<SpriteRenderer> ().sortingLayerName = show ? "Snow" : "Player";
        rastertail.GetComponent<SpriteRenderer> ().sortingOrder = 11;
        rasterhead.GetComponent<SpriteRenderer>().sortingOrder = 12;
        rasterhead.GetComponent<SpriteRenderer> ().sortingLayerName = show ? "Snow" : "Player";
        cat.GetComponent<SpriteRenderer> ().sortingOrder = 10;
        cat.GetComponent<SpriteRenderer> ().sortingLayerName = show ? "Snow" : "Player";
    }

    /// <summary>
    /// Acts once the corpse is 20 below the bottom of the camera view. The IsRespawn and IsResult
    /// flags make each branch run once: switching players while lives remain, otherwise showing
    /// results.
    /// </summary>
    protected void CheckRespawn()
    {
        float camY = this.m_pCamera.transform.position.y - Camera.main.orthographicSize;
        float distance = 20;
        if(transform.position.y <= camY - distance)
        {
            if(YKGameManager.Instance.LifeTime > 0 && !IsRespawn)
            {
                IsRespawn=true;
                YKGameManager.Instance.RecoverBalancePlatform();
                YKGameManager.Instance.SwitchPlayer(true);
            }
            if(YKGameManager.Instance.LifeTime <=0 && !IsResult)
            {
                IsResult = true;
                StartCoroutine(WaitForResult());

            }
        }
    }

    protected bool IsRespawn;
    protected bool IsResult;

    /// <summary>
    /// Fades for 1.2 s, then records and shows the score. Destroy takes effect at the end of the
    /// frame, so the remaining lines still run; GetEnoughPoint means more than 10000 points.
    /// </summary>
    IEnumerator WaitForResult()
    {
        YKGUIManager.Instance.FaderResult(1.2f);
        yield return new WaitForSeconds(1.2f);
        m_pCamera.GetComponent<AudioListener>().enabled = true;
        Destroy(this.gameObject);
        YKPersistentSingleton<YKFreeman>.Instance.HightestGamePoint = YKGameManager.Instance.GamePoints;
        YKPersistentSingleton<YKFreeman>.Instance.GetEnoughPoint = YKGameManager.Instance.GamePoints > 10000f;
        YKPersistentSingleton<YKFreeman>.Instance.AddGamePoint(YKGameManager.Instance.GamePoints);
        YKGameManager.Instance.HasGetGift = false;
        YKGameManager.Instance.HiddenBoxRoom.gameObject.SetActive(true);
        YKGameManager.Instance.HiddenBoxRoom.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = YKGameManager.Instance.GamePoints.ToString();
        YKScoreBox.Instance.ShowGifts();
        YKGameManager.Instance.FirstAdsAlertMethod();
    }

    /// <summary>
    /// Counts up from 0 to 0.5 s; -10 marks that the talk box has already shown.
    /// </summary>
    protected float m_fPlayerTalkTime;
    protected const float c_fPlayerTalkDuration = 0.5f;
    protected GameObject m_pTalkBox;
    protected const float switchDuration = 2.0f;
    protected YKEnum.TalkState m_eTalkState;
    /// <summary>
    /// Separates the first frame of a hold, which resets the charge, from later frames, which add
    /// to it.
    /// </summary>
    bool PressDownOnce = false;

    [HideInInspector]
    public bool catchPlatform;

    bool canUp;
    /// <summary>
    /// X at the last landing, used by ProcessInPlatform to measure drift on the same platform.
    /// </summary>
    protected float m_fLastX;
    /// <summary>
    /// Total drift on the current platform; it shifts the camera target and is reset when a new
    /// platform is reached.
    /// </summary>
    protected float m_fDeltaX;

    private Vector3 playerTargetPos;

    /// <summary>
    /// Camera-width band index that the carrier has already been given a platform for.
    /// </summary>
    int currentWidthTime;
    protected bool m_bPredead;
    protected bool SaveLife;
    /// <summary>
    /// One-shot pass set after a rescue, letting CheckInPos2Pos accept the next landing regardless
    /// of span.
    /// </summary>
    bool donntLimitRange;


}
