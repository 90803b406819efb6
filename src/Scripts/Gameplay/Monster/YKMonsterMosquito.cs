/*
 * Implements a mosquito monster whose movement is driven entirely from LateUpdate. It works in
 * three modes. Before it is triggered, it drifts along its platform toward the player's x
 * position. Once triggered, it registers itself on the game manager and hovers at an offset beside
 * the player. When its talk finishes, or after 30 seconds of following, it slides off the left of
 * the screen. When it leaves the camera bounds it destroys itself and clears the manager's
 * mosquito flags.
 */
using UnityEngine;

public class YKMonsterMosquito : YKMonster
{
    /// <summary>
    /// SmoothDamp velocity for platform drifting; follow mode uses vel instead, so each mode keeps
    /// its own damping state.
    /// </summary>
    private Vector3 m_vCurrentVelocity;

    /// <summary>
    /// FollowInPlatform moves the mosquito only while this equals the manager's CurrentPlatform.
    /// </summary>
    public YKPlatform currentPlatform { get; set; }

    //指向屏幕中央
    protected float SpeedToHoleCenter = 0.3f;

    //飞出屏幕
    protected float SpeedToScreenOut = 0.5f;

    protected Vector3 holeCenter;
    protected bool IsStay;

    protected Vector3 startPos;

    protected bool m_TalkFinish;

    private bool isDelete;

    //蚊子单独飞行速度
    protected float MosMovementSpeed = 0.5f;

    //蚊子跟随速度
    private float FollowSpeed = 0.6f;

    private Vector3 vel;

    // 添加一个公开的变量用来存储角色头顶的偏移量
    [HideInInspector] public Vector3 Offset = new Vector3();

    private bool isFollow = false;

    private float followTime = 0f; // 记录跟随的时间
    /// <summary>
    /// followTime adds Time.deltaTime each LateUpdate, so fly-out starts after 30 seconds of scaled
    /// game time.
    /// </summary>
    private const float followDuration = 30f; // 跟随持续时间

    public override void Awake()
    {
        base.Awake();
        AllowDialogue = true;
        CanFlip = true;
        Stay = false;
        HasTalkFinishAni = true;
        // The sprite is taken from child index 2, so the prefab's child order must keep the
        // renderer there.
        spriteRenderer = transform.GetChild(2).GetComponent<SpriteRenderer>();
    }

    public override void Update()
    {
        base.Update();
    }

    protected void FixedUpdate()
    {
    }

    //跟随玩家，平衡前进蚊子与玩家的位置！！！
    public void FollowInPlatform()
    {
        if (YKGameManager.Instance.Player == null || this == null || this.gameObject == null)
        {
            return;
        }
        if (currentPlatform != YKGameManager.Instance.CurrentPlatform)
        {
            return;
        }
        Vector3 target = Vector3.zero;
        // Child 1's x acts as a right limit: with that child at x=10 and the player at 12, the
        // target is x=10.
        if (YKGameManager.Instance.Player.transform.position.x > currentPlatform.transform.GetChild(1).position.x)
        {
            target = new Vector3(currentPlatform.transform.GetChild(1).position.x, transform.position.y, 0);
            transform.position = Vector3.SmoothDamp(transform.position, target, ref m_vCurrentVelocity, MosMovementSpeed);
        }
        else
        {
            target = new Vector3(YKGameManager.Instance.Player.transform.position.x, transform.position.y, 0);
            // A 2-unit dead zone: a mosquito at x=5 with the player at x=6.5 does not move.
            if (Mathf.Abs(transform.position.x - target.x) > 2f)
            {
                transform.position = Vector3.SmoothDamp(transform.position, target, ref m_vCurrentVelocity, MosMovementSpeed);
            }
        }

        // Only HasMonsterMosquito is cleared here, because an untriggered mosquito never set
        // UseMonsterMosquito.
        if (transform.position.x < YKCameraController.CameraBoundsMinX - 1)
        {
            YKGameManager.Instance.HasMonsterMosquito = false;
            Destroy(gameObject);
        }
    }

    //飞出屏幕
    public void FlyScreenOut()
    {
        if (this == null || this.gameObject == null)
        {
            return;
        }
        if (!isDelete)
        {
            isDelete = true;
        }
        //产生飞出屏幕的效果
        if (TakeOut)
        {
            // Lerp by Time.deltaTime closes a fraction of the remaining gap each frame (2% at 0.02
            // s), so the motion slows as it nears a target 3 units past the bound. The object is
            // destroyed at 1 unit past, before it would crawl to the target.
            Vector3 target = new Vector3(YKCameraController.CameraBoundsMinX - 3, transform.position.y, 0);
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime);
        }
        else
        {
            Vector3 target = new Vector3(YKCameraController.CameraBoundsMinX - 3, transform.position.y, 0);
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime);
        }
        if (transform.position.x < YKCameraController.CameraBoundsMinX - 1 || transform.position.x > YKCameraController.CameraBoundsMaxX + 1)
        {
            YKGameManager.Instance.HasMonsterMosquito = false;
            YKGameManager.Instance.UseMonsterMosquito = false;
            Destroy(gameObject);
        }
    }

    public override void TriggerPlayer()
    {
        // UseMonsterMosquito is global, so while one mosquito is in use, triggers from any
        // mosquito are ignored.
        if (isFollow || YKGameManager.Instance.UseMonsterMosquito)
        {
            return;
        }

        // 播放触发背后音乐
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[5], transform.position);

        YKGameManager.Instance.FollowMos = this;
        YKGameManager.Instance.UseMonsterMosquito = true;
        isFollow = true;
        followTime = 0;
        // Hover 0.7 units right of and 0.8 units above the player's position.
        Offset = new Vector3(0.7f, 0.8f, 0);
        YKGameManager.Instance.RefreshPlatform(true);
    }

    public override void TalkFinish()
    {
        m_TalkFinish = true;
        // From now on LateUpdate calls FlyScreenOut every frame, ahead of any following, until the
        // object is destroyed.
        RecoverGame();
    }

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the player's position read here is that
    /// frame's.
    /// </summary>
    private void LateUpdate()
    {
        if (this == null || this.gameObject == null)
        {
            return;
        }

        if (m_TalkFinish)
        {
            // 播放飞出动画
            FlyScreenOut();
        }
        // 否则继续跟随
        else
        {
            if (isFollow == false)
            {
                FollowInPlatform();
            }
            else
            {
                // 如果时间小于持续时间，则继续跟随
                followTime += Time.deltaTime;

                // followTime keeps growing past the limit, so once reached, every later frame
                // stays in fly-out.
                if (followTime >= followDuration)
                {
                    // 如果时间等于或大于持续时间，则触发飞出屏幕的动画
                    FlyScreenOut();
                }
                else
                {
                    if (YKGameManager.Instance.Player == null || this == null || this.gameObject == null)
                    {
                        return;
                    }

                    // A smaller smooth time while ReallyFly makes the mosquito track the player
                    // more tightly.
                    FollowSpeed = YKGameManager.Instance.ReallyFly ? 0.2f : 0.6f;
                    // 获取角色的位置
                    Vector3 playerPosition = new Vector3(YKGameManager.Instance.Player.transform.position.x + Offset.x, YKGameManager.Instance.Player.transform.position.y + Offset.y);
                    transform.position = Vector3.SmoothDamp(transform.position, playerPosition, ref vel, FollowSpeed);
                }
            }
        }
    }
}
