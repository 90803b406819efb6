/*
 * Implements a snow monster that stays in place until the player triggers it. It then registers on
 * the game manager, passes itself to the player through GetDefine, and trails the player at
 * OffsetX/OffsetY. Either Dead or TalkFinish starts a one-second fade, after which the HasSnow and
 * UseSnow flags are cleared and the object is destroyed. An untriggered snow monster is instead
 * destroyed once it falls more than one unit left of the camera's minimum bound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKMonsterSnow : YKMonster
{
    private bool isDelete;
    /// <summary>
    /// Set when FlyOut starts; LateUpdate checks it so that death starts the fade only once rather
    /// than every frame.
    /// </summary>
    private bool flyOut = false;
    private Vector3 vel;
    public float OffsetX = 0;
    public float OffsetY = 0;
    private bool isFollow;
    private bool isDead;
    private float FollowSpeed = 0.3f;

    public override void Awake()
    {
        base.Awake();
        MonsterLang = 6;
        AllowDialogue = true;
        spriteRenderer = transform.GetChild(2).GetComponent<SpriteRenderer>();
        CanFlip = true;
        Stay = true;
        HasTalkFinishAni = true;
    }

    public override void TalkFinish()
    {
        base.TalkFinish();
        RecoverGame();
        StartCoroutine(FlyOut(1f));
    }

    public IEnumerator FlyOut(float duration)
    {
        if (!isDelete)
        {
            isDelete = true;
        }
        flyOut = true;
        float startAlpha = 1f;
        float targetAlpha = 0f;

        // t advances by deltaTime/duration, so at 60 fps a 1-second fade takes about 60 frames.
        // Because t stays below 1, alpha never quite reaches 0 before Destroy runs.
        for (float t = 0; t < 1f; t += Time.deltaTime / duration)
        {
            float a = Mathf.Lerp(startAlpha, targetAlpha, t);
            Color c = spriteRenderer.color;
            spriteRenderer.color = new Color(c.r, c.g, c.b, a);
            yield return null;
        }

        YKGameManager.Instance.HasSnow = false;
        YKGameManager.Instance.UseSnow = false;
        Destroy(gameObject);
    }

    public override void TriggerPlayer()
    {
        // Triggers after the first are ignored for this instance.
        if (isFollow)
        {
            return;
        }
        // 播放触发背后音乐
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[5], transform.position);

        YKGameManager.Instance.FollowSnow = this;
        YKGameManager.Instance.UseSnow = true;
        isFollow = true;
        YKGameManager.Instance.Player.GetDefine(this);
        YKGameManager.Instance.CreateDefine();
    }

    public void Dead()
    {
        isDead = true;
    }

    private void LateUpdate()
    {
        if (this == null || this.gameObject == null)
        {
            return;
        }
        // Only a following snow monster moves; an untriggered one just waits to leave the camera
        // bounds.
        if (isFollow)
        {
            // 如果死亡
            if (isDead)
            {
                // 如果没有执行飞出函数，那么执行一次飞出函数
                if (flyOut == false)
                {
                    StartCoroutine(FlyOut(1f));
                }
            }
            else
            {
                // 否则继续跟随
                if (YKGameManager.Instance.Player == null || this == null || this.gameObject == null)
                {
                    return;
                }
                // Smooth time is 0.2 while ReallyFly and 0.3 otherwise, so flying tightens the
                // follow.
                FollowSpeed = YKGameManager.Instance.ReallyFly ? 0.2f : 0.3f;

                Vector3 destination = new Vector3(YKGameManager.Instance.Player.transform.position.x + OffsetX, YKGameManager.Instance.Player.transform.position.y + OffsetY);
                transform.position = Vector3.SmoothDamp(transform.position, destination, ref vel, FollowSpeed);
            }
        }
        else if (transform.position.x < YKCameraController.CameraBoundsMinX - 1)
        {
            YKGameManager.Instance.HasSnow = false;
            YKGameManager.Instance.UseSnow = false;
            Destroy(gameObject);
        }
    }
}
