/*
 * Crab monster that gives the player one extra life on contact, turning into a life object that
 * fades in and then follows the player. After a talk it hops from platform to platform until it
 * leaves the camera. TalkFinish and each later platform landing set a jump request, and
 * FixedUpdate carries it out with a velocity aimed at the target FindPlatform picks. Update
 * destroys the crab once it is off screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKMonsterCrab : YKMonster
{
    protected Rigidbody2D m_pRig;

    protected bool m_bStartJump, m_TalkFinish;
    protected float SpeedToClimb = 1f;

    protected SpriteRenderer eye, foot, body;

    private bool isAddLife;
    public bool FirstPlatformTrigger;

    public override void Awake()
    {
        base.Awake();
        AllowDialogue = true;
        CanFlip = true;
        Stay = true;
        // The first child's renderer becomes spriteRenderer, which the base Disappear fades.
        spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        m_pRig = GetComponent<Rigidbody2D>();
        m_pRig.constraints = RigidbodyConstraints2D.FreezeRotation;
        eye = transform.Find("eye").GetComponent<SpriteRenderer>();
        foot = transform.Find("foot").GetComponent<SpriteRenderer>();
        body = transform.Find("body").GetComponent<SpriteRenderer>();
    }    

    public override void TriggerPlayer()
    {
        // isAddLife latches, so one crab grants at most one life however often the trigger fires.
        if (isAddLife) return;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[5], transform.position);
        isAddLife = true;
        YKGameManager.Instance.LifeTime++;
        YKGameManager.Instance.UseCrab = true;
        StartCoroutine(YKFade.FadeSprite(foot, 0.4f, new Color(1F, 1F, 1F, 0f)));
        StartCoroutine(YKFade.FadeSprite(eye, 0.4f, new Color(1F, 1F, 1F, 0f)));
        StartCoroutine(YKFade.FadeSprite(body, 0.4f, new Color(1F, 1F, 1F, 0f)));

        YKGameManager.Instance.FollowLife = Instantiate(YKGameManager.Instance.LifePerfab);
        YKGameManager.Instance.FollowLife.transform.position = transform.position;
        StartCoroutine(YKFade.FadeSprite(YKGameManager.Instance.FollowLife.Sp, 0.4f, Color.white));

        // The follow starts after 0.5 s, just after the 0.4 s fades; the null check covers the
        // life object being cleared in the meantime.
        StartCoroutine(WaitFollow());
    }
    private IEnumerator WaitFollow()
    {
        yield return new WaitForSeconds(0.5f);
        if(YKGameManager.Instance.FollowLife != null)
        {
            YKGameManager.Instance.FollowLife.StartFollow();
        }
    }
    public override void TalkFinish()
    {

        m_TalkFinish = true;
        m_bStartJump = true;
    }

    public void FixedUpdate()
    {
        if (this == null ||
            gameObject == null)
        {
            return;
        }
        // The request is consumed here, so the velocity is set in a physics step and only once per
        // request.
        if (m_bStartJump)
        {
            m_bStartJump = false;
            JumpOut(TakeOut);
        }
    }

    public override void Update()
    {
        // After talking, it recovers the game and is destroyed when more than 1 unit beyond either
        // camera edge. Before that it only leaves by the left side, clearing HasCrab.
        if (m_TalkFinish)
        {
            if (transform.position.x < YKCameraController.CameraBoundsMinX - 1 ||
                transform.position.x > YKCameraController.CameraBoundsMaxX + 1)
            {
                RecoverGame();
                Destroy(gameObject);
            }
        }
        else
        {
            if (transform.localPosition.x < YKCameraController.CameraBoundsMinX - 1)
            {
                YKGameManager.Instance.HasCrab = false;
                Destroy(gameObject);
            }
        }
    }

    public void JumpOut(bool TakeOut)
    {
        Vector2 totalDis = FindPlatform();
        float verticalSpeed = 16f;
        // Horizontal distance divided by the time a launch at 16 takes to come back down to height
        // totalDis.y under an acceleration of 30. Example: totalDis (4, 0) gives 30·4/(16+16) =
        // 3.75. Above a height of 256/60, about 4.27, the square root's argument is negative.
        float horizontalSpeed = (30f) * totalDis.x / (verticalSpeed + Mathf.Sqrt(Mathf.Pow(verticalSpeed, 2) - 60 * totalDis.y));
        m_pRig.velocity = new Vector2(horizontalSpeed, verticalSpeed);
    }

    public override void TriggerPlatform(Collision2D collision)
    {
        // Each landing after the talk requests another hop, which keeps the crab moving until it
        // is off screen.
        if (m_TalkFinish)
        {
            m_bStartJump = true;
        }
        m_pPlatform = collision.gameObject.GetComponent<YKPlatform>();
    }

    public YKPlatform m_pPlatform;

    public Vector2 FindPlatform()
    {
        Vector2 distance = Vector2.zero;
        if (TakeOut)
        {
            // Taken out, it aims one platform back if that platform's left edge is still right of
            // the camera's left bound; otherwise it aims level at 5 units past the left edge. Not
            // taken out, it does the same with the next platform and the right edge. m_pPlatform
            // must be set by an earlier landing.
            int index = m_pPlatform.indexForSearch - 1;
            YKPlatform p = YKGameManager.Instance.SelectPlatform(index);
            if (p && p.transform.position.x - p.GetPlatformWidth() / 2 > YKCameraController.CameraBoundsMinX)
            {
                distance = new Vector2(p.GetPlatformCenter().x - transform.position.x, p.GetPlatformCenter().y - transform.position.y);
                print("lll11" + distance.x);
            }
            else
            {
                distance = new Vector2(YKCameraController.CameraBoundsMinX - 5-transform.position.x, 0);
                print("eee11" + distance.x);
            }
        }
        else
        {
            int index = m_pPlatform.indexForSearch + 1;
            YKPlatform p = YKGameManager.Instance.SelectPlatform(index);
            print("fff" + p);

            if (p != null && p.transform.position.x - p.GetPlatformWidth() / 2 < YKCameraController.CameraBoundsMaxX)
            {
                distance = new Vector2(p.GetPlatformCenter().x - transform.position.x, p.GetPlatformCenter().y - transform.position.y);
                print("hh11" + distance.x);
            }
            else
            {
                distance = new Vector2(YKCameraController.CameraBoundsMaxX + 5 - transform.position.x, 0);
                print("ee11" + distance.x);
            }
        }
        return distance;
    }    
}
