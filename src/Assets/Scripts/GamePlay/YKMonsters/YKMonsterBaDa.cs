/*
 * Flying companion monster. Once on the current platform it trails the player along it, and a
 * jumping player can grab it to fly. After flying or after a talk it drifts past the left edge of
 * the camera and is destroyed. Update chooses between following and flying off, clears the
 * manager's BaDa flags when it is gone and drives two looping sprite animations; FixedUpdate
 * handles the exit after TalkFinish.
 */
using UnityEngine;

public class YKMonsterBaDa : YKMonster
{
    protected bool m_TalkFinish;
    //判断是否在飞行途中的变量
    [HideInInspector]public bool isFly;

    //判断是否已经完成飞行
    [HideInInspector]public bool FinishFly;

    protected float MovementSpeed = 0.3f;

    /// <summary>
    /// Looked up in Awake from children named fly and body, so both children must exist.
    /// </summary>
    private SpriteRenderer flySp, bodySp;

    public Sprite[] flyAniSprite;

    private float flyAniTime;

    private const float FlyAniDuration = 0.1f;

    private int flyAniIndex;

    [HideInInspector]public bool Fall;

    public Sprite[] flyBodySprite;

    private float flyBodyAniTime;

    private float FlyBodyAniDuration = 2f;

    private int flyBodyAniIndex;
    public override void Awake()
    {
        base.Awake();
        AllowDialogue = true;
        CanFlip = true;
        Stay = false;
        HasTalkFinishAni = true;
        flySp = transform.Find("fly").GetComponent<SpriteRenderer>();
        bodySp = transform.Find("body").GetComponent<SpriteRenderer>();
    }

    protected void FixedUpdate()
    {
        if (m_TalkFinish)
        {
            FlyScreenOut();
        }
    }
        public YKPlatform currentPlatform { get; set; }       

    private Vector3 m_SmoothDampVelocity;

    //跟随平台进入游戏
    public void FollowInPlatform()
    {
        if (YKGameManager.Instance.Player == null||
            this == null||
            gameObject == null)
        {
            return;
        }
        // Only follows while its assigned platform is the one the manager reports as current.
        if(currentPlatform != YKGameManager.Instance.CurrentPlatform)
        {
            return;
        }
        Vector3 destination = Vector3.zero;
        // Follows the player's x but never goes past the x of the platform's second child. Short
        // of that point it moves only when more than 2 units away, so small steps leave it still.
        // SmoothDamp uses MovementSpeed 0.3 as its smooth time.
        if(YKGameManager.Instance.Player.transform.position.x > currentPlatform.transform.GetChild(1).position.x)
        {
            destination = new Vector3(currentPlatform.transform.GetChild(1).position.x,
                                                   transform.position.y, 0);
            transform.position = Vector3.SmoothDamp(transform.position, destination,
                                                       ref m_SmoothDampVelocity, MovementSpeed);
        }
        else
        {
            destination = new Vector3(YKGameManager.Instance.Player.transform.position.x,
                                                   transform.position.y, 0);
                                if (Mathf.Abs(transform.position.x - destination.x) > 2)
                {
                    transform.position = Vector3.SmoothDamp(transform.position, destination,
                        ref m_SmoothDampVelocity, MovementSpeed);
                }
        }
    }

    //BD拿出时，飞出屏幕
    public void FlyScreenOut()
    {
        if (this == null ||
            gameObject == null)
        {
            return;
        }
        // Lerp by a per-frame fraction closes a share of the remaining gap on each call, toward 4
        // units beyond the left edge: about 2.6% at deltaTime 0.02 when taken out (factor 1.3) and
        // 2% otherwise.
        if (TakeOut)
        {
            Vector3 target = new Vector3(YKCameraController.CameraBoundsMinX - 4, transform.position.y, 0);
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * 1.3f);
        }
        else
        {
            Vector3 target = new Vector3(YKCameraController.CameraBoundsMinX - 4, transform.position.y, 0);
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime);
        }
    }

    public bool CanTrigger()
    {
        // True for a jumping player while BaDa is not yet flying, or while it is flying as this
        // player's badaFly and the flight has not finished.
        return ((YKGameManager.Instance.Player != null && YKGameManager.Instance.Player.Jumping && !isFly) ||
                (isFly && YKGameManager.Instance.Player != null && YKGameManager.Instance.Player.badaFly == transform && YKGameManager.Instance.Player.Jumping && !FinishFly));
    }

    public override void TriggerPlayerStay()
    {
        if (CanTrigger())
        {
            YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[5], transform.position);

            isFly = true;
            YKGameManager.Instance.UseMonsterBaDa = true;
            YKGameManager.Instance.Player.StartFly(transform);
        }
    }

    public override void Update()
    {
        base.Update();

        //巴达跟随player一直在玩家身旁
        if (!YKGameManager.Instance.IsFly)
        {
            if (isFly)
            {
                //如果在飞行状态，则正常飞行
                //飞行之前不飞出屏幕
                //最后也要飞出屏幕
                if (!Fall)
                {
                    FlyScreenOut();
                }
            }
            else
            {
                //不飞行状态，跟随移动
                FollowInPlatform();
            }
        }

        // Once it is 3 units past the left edge outside fly mode, the manager's flags are cleared
        // before destroying, so it no longer counts as present or in use.
        if (transform.position.x < YKCameraController.CameraBoundsMinX - 3 && !YKGameManager.Instance.IsFly)
        {
            YKGameManager.Instance.HasMonsterBaDa = false;
            YKGameManager.Instance.UseMonsterBaDa = false;
            Destroy(gameObject);
        }

        FlyAni();
    }

    private void FlyAni()
    {
        // Wings alternate frames 0 and 1 every 0.1 s. The body holds frame 0 for 2 s and frame 1
        // for 0.2 s, because the duration is switched before the index flips. Both arrays need at
        // least two sprites.
        flyAniTime += Time.deltaTime;
        if (flyAniTime > FlyAniDuration)
        {
            flyAniTime = 0;
            flyAniIndex = 1 - flyAniIndex;
            flySp.sprite = flyAniSprite[flyAniIndex];
        }

        flyBodyAniTime += Time.deltaTime;
        if (flyBodyAniTime > FlyBodyAniDuration)
        {
            if (flyBodyAniIndex == 0)
            {
                FlyBodyAniDuration = 0.2f;
            }
            else
            {
                FlyBodyAniDuration = 2f;
            }
            flyBodyAniTime = 0;
            flyBodyAniIndex = 1 - flyBodyAniIndex;
            bodySp.sprite = flyBodySprite[flyBodyAniIndex];
        }
    }

    public override void TalkFinish()
    {
        // Unlike the base, the game recovers at once while FixedUpdate carries BaDa off screen.
        m_TalkFinish = true;        
        RecoverGame();
    }
}
