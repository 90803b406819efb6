using UnityEngine;

/// <summary>
/// 主界面的小孩 (the kid of the home screen).
/// YKMainScreen sends it right (adventure), left (family) or, back from the
/// adventure, up on the steps, which it goes down one landing at a time.
/// </summary>
public class YKMainPlayer : MonoBehaviour
{
    // Hat sprites as YKGameManager.PlayerAllHat: hat n is [n - 1], falling hats from 16 on.
    public Sprite[] PlayerAllHat;

    [HideInInspector]
    public YKEnum.MainPlayerDirection direction;
    // Run-up speed given by YKMainScreen.
    [HideInInspector]
    public Vector3 v;
    [HideInInspector]
    public Rigidbody2D rig2D;
    // Step (child of YKMainScreen.PlatformLeft) the kid goes down to; 0 is the bottom one.
    [HideInInspector]
    public int layer;

    protected YKHat m_pHat;
    // The hat shows its falling sprite.
    protected bool m_bFall;
    // On the way down the steps.
    protected bool m_bInStep;
    // Touched the step it hops to.
    protected bool m_bOnStep;
    protected float m_fHopTime;
    protected float m_fStayTime;

    protected const float c_fWalkSpeed = 4f;
    protected const float c_fStepHopSpeed = 4f;
    protected const float c_fStepStayDuration = 0.15f;
    // A hop that lands nowhere still counts after this.
    protected const float c_fStepHopTimeOut = 2f;

    void Awake()
    {
        rig2D = GetComponent<Rigidbody2D>();
        // body / head / hat, as the game player
        m_pHat = transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<YKHat>();
    }

    void Start()
    {
        ChangeHat();
    }

    /// <summary>
    /// 戴上选好的帽子 (or takes the hat off for None)
    /// </summary>
    public void ChangeHat()
    {
        YKEnum.PlayerHatType playerHat = YKPersistentSingleton<YKFreeman>.Instance.PlayerHat;
        if (playerHat > YKEnum.PlayerHatType.None)
        {
            m_pHat.WearHat(playerHat, PlayerAllHat[(int)playerHat - 1]);
        }
        else
        {
            m_pHat.WearHat(YKEnum.PlayerHatType.None, null);
        }
    }

    /// <summary>
    /// Puts the kid there, still.
    /// </summary>
    public void FixedPos(Vector3 pos)
    {
        transform.position = pos;
        rig2D.velocity = Vector2.zero;
        m_bInStep = false;
    }

    void FixedUpdate()
    {
        switch (direction)
        {
            case YKEnum.MainPlayerDirection.left:
                rig2D.velocity = new Vector2(-c_fWalkSpeed, rig2D.velocity.y);
                break;
            case YKEnum.MainPlayerDirection.right:
                rig2D.velocity = new Vector2(v.x, rig2D.velocity.y);
                break;
            case YKEnum.MainPlayerDirection.up:
                GoDownStep();
                break;
        }

        if (!m_bFall && rig2D.velocity.y < -0.1f)
        {
            m_bFall = true;
            m_pHat.JumpFallHat();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (m_bFall)
        {
            m_bFall = false;
            m_pHat.StayHat();
        }
        CheckOnStep(collision);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        CheckOnStep(collision);
    }

    protected void CheckOnStep(Collision2D collision)
    {
        if (m_bInStep && collision.gameObject == YKMainScreen.Instance.PlatformLeft.GetChild(layer).gameObject)
        {
            m_bOnStep = true;
        }
    }

    // 下楼梯: hop to step[layer]; once on it, turn the next one's collider back on and hop there.
    protected void GoDownStep()
    {
        Transform steps = YKMainScreen.Instance.PlatformLeft;
        if (!m_bInStep)
        {
            m_bInStep = true;
            HopTo(steps.GetChild(layer).position);
            return;
        }

        m_fHopTime += Time.fixedDeltaTime;
        if (!m_bOnStep && m_fHopTime < c_fStepHopTimeOut)
            return;

        // landed: stand still a moment
        rig2D.velocity = new Vector2(0, rig2D.velocity.y);
        m_fStayTime += Time.fixedDeltaTime;
        if (m_fStayTime < c_fStepStayDuration)
            return;

        if (layer > 0)
        {
            YKMainScreen.Instance.EnableCollider(true, layer);
            layer--;
            HopTo(steps.GetChild(layer).position);
        }
        else
        {
            m_bInStep = false;
            direction = YKEnum.MainPlayerDirection.stay;
            transform.localScale = Vector3.one;
            YKMainScreen.Instance.InStep = false;
        }
    }

    // Jumps so as to come down on the target.
    protected void HopTo(Vector3 target)
    {
        m_bOnStep = false;
        m_fHopTime = 0;
        m_fStayTime = 0;

        float dx = target.x - transform.position.x;
        float dy = target.y - transform.position.y;
        float g = Mathf.Abs(Physics2D.gravity.y * rig2D.gravityScale);
        if (g <= 0)
        {
            transform.position = target;
            return;
        }

        float vy = c_fStepHopSpeed;
        if (vy * vy - 2 * g * dy < 0)
        {
            vy = Mathf.Sqrt(2 * g * dy) + 1;
        }
        float t = (vy + Mathf.Sqrt(vy * vy - 2 * g * dy)) / g;
        rig2D.velocity = new Vector2(dx / t, vy);

        if (Mathf.Abs(dx) > 0.01f)
        {
            transform.localScale = new Vector3(dx < 0 ? -1 : 1, 1, 1);
        }
    }
}
