/*
 * Shared base for the game's monsters. Unity's 2D trigger and collision callbacks filter for the
 * Player or Platform tag and pass to virtual hooks that subclasses override. Update turns the
 * monster toward the player, records first sightings and starts the first-encounter tutorials. A
 * talk runs in order: StartTalk rolls whether the monster is won over and adds love points;
 * TalkToPlayer is polled until it shows a dialogue box and schedules SwitchState, which hands the
 * next TalkState to YKGameManager; StopTalkToPlayer re-arms it. TalkFinish ends the talk, and
 * Disappear floats and fades the sprite before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YKEnum;

public class YKMonster : MonoBehaviour
{
    protected int m_nCurrentEnjoyNumber;
    protected SpriteRenderer spriteRenderer;
    public bool AllowDialogue;
    protected const float talkDuration = 0.5f;
    /// <summary>
    /// Counts up to talkDuration in TalkToPlayer; a value below -1 marks that this round's dialogue
    /// has already been shown.
    /// </summary>
    protected float talkTime;

    protected GameObject m_pTalkBox;

    /// <summary>
    /// CanFlip and Stay must both be true for Update to turn the monster toward the player.
    /// </summary>
    protected bool CanFlip, Stay;
    protected const float switchDuration = 2f;

    protected TalkState talkState;

    protected int MonsterLang;
    public MonsterType MonsterType;

    protected bool DirectionLeft;

    /// <summary>
    /// Latches once the monster has come into view, so it adds to MeetMonsterTime only one time.
    /// </summary>
    private bool meet;

    public float m_fDisappearTime = 1f;
    public int EnjoyNumber { get; set; }
    public float EnjoyChance { get; set; }
    public Vector3 DialogueOffset { get; set; }
    public bool IsTalkEnd { get; set; }
    public bool IsMonsterTalkEnd { get; set; }
    /// <summary>
    /// When true, the subclass handles the end of a talk itself and the base TalkFinish does not
    /// call RecoverGame.
    /// </summary>
    protected bool HasTalkFinishAni { get; set; }
    public bool CannotTap { get; set; }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player") 
        {
            // While the game is in fly mode, only platflower, monsterSnow and monsterMos still
            // react to the player entering.
            if (!YKGameManager.Instance.IsFly || MonsterType == MonsterType.platflower || MonsterType == MonsterType.monsterSnow || MonsterType == MonsterType.monsterMos)
            {
                TriggerPlayer();
            }
        }
    }
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Player") 
        {
            // Unlike entry, staying contact during fly mode is passed on only for platflower.
            if (!YKGameManager.Instance.IsFly || MonsterType == MonsterType.platflower)
            {
                TriggerPlayerStay();
            }
        }
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Platform")
        {
            TriggerPlatform(collision);
        }
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            ExitPlayer();
        }
    }

    public virtual void TriggerPlatform(Collision2D collision)
    {

    }
    public virtual void TriggerPlayer()
    {

    }
    public virtual void TriggerPlayerStay()
    {

    }
    public virtual void ExitPlayer()
    {

    }
    public void LeaveOut()
    {
    }

    public virtual void Update()
    {
        if (Stay && CanFlip && YKGameManager.Instance.Player != null)
        {
            // DirectionLeft is true when the player is to the right, and the monster flips
            // whenever that matches a positive x scale. A player on the left therefore gets a
            // positive x scale and a player on the right a negative one, e.g. scale 1 with the
            // player to the right becomes -1.
            DirectionLeft = YKGameManager.Instance.Player.transform.position.x > transform.position.x;
            if (DirectionLeft == transform.localScale.x > 0)
            {
                Flip();
            }
        }

        if (!meet)
        {
            // The monster counts as met once its x is at least 2 units inside the camera's right
            // bound. Platflower never adds to the count, and the achievement is pushed when the
            // third meeting is reached and it is not yet unlocked.
            if (transform.position.x + 2 < YKCameraController.CameraBoundsMaxX)
            {
                meet = true;
                if (MonsterType != MonsterType.platflower)
                {
                    YKGameManager.Instance.MeetMonsterTime++;
                    if (YKGameManager.Instance.MeetMonsterTime >= 3 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)AchieventEnum.Meet3MonsterOnceTime])
                        YKPushAch.Instance.PushAch(AchieventEnum.Meet3MonsterOnceTime);
                }
            }
        }

        // Recorded every frame while in view, but only for the first six MonsterType values, which
        // keeps the index within those entries.
        if (transform.position.x + 2 < YKCameraController.CameraBoundsMaxX && (int)MonsterType < 6)
            YKPersistentSingleton<YKFreeman>.Instance.MonsterAlreadyMeatList[(int)MonsterType] = true;

        if(YKPersistentSingleton<YKFreeman>.Instance.FirstTapJump &&
           YKGameManager.Instance.Player != null &&
           YKGameManager.Instance.Player.catchPlatform &&
           YKGameManager.Instance.CurrentPlatform != null)
        {
            if(transform.position.x > YKCameraController.CameraBoundsMinX + 1.5f)//当怪物在屏幕内才能触发教程
            {
                // Together with the check above, the monster must be more than 1.5 units inside
                // both edges of the camera.
                if(transform.position.x < YKCameraController.CameraBoundsMaxX - 1.5f)
                {
                    // A tutorial starts only when no other tutorial is running and its saved flag
                    // shows it has not been done: platflower leads to the grass tutorial, every
                    // other type to the get-monster one.
                    if(MonsterType == MonsterType.platflower)
                    {
                        if(!YKGameManager.Instance.isStartFirstGetMonster &&
                           !YKGameManager.Instance.isStartFirstFlyTeach &&
                           !YKPersistentSingleton<YKFreeman>.Instance.FirstMeetGrass &&
                           !YKGameManager.Instance.isStartFirstMeetGrass){
                            YKGameManager.Instance.FirstMeetGrassMethod();
                        }
                    }
                    else
                    {
                        if(!YKGameManager.Instance.isStartFirstMeetGrass &&
                           !YKGameManager.Instance.isStartFirstFlyTeach &&
                           !YKPersistentSingleton<YKFreeman>.Instance.FirstGetMonster &&
                           !YKGameManager.Instance.isStartFirstGetMonster)
                        {
                            YKGameManager.Instance.FirstGetMonsterMethod();
                        }
                    }
                }
            }
        }
    }

    private void Flip()
    {
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }
    public virtual void Awake()
    {
        IsMonsterTalkEnd = true;
        MonsterLang = 6;
        talkTime = 0;
        
    }

    /// <summary>
    /// Runs in two halves of duration / 2 each, so with duration 1 each half lasts about 0.5 s. The
    /// first half lifts the object 0.8 units, shrinks it to 80% and fades alpha from 1 to 0.6. The
    /// second lifts it another 0.8 units and fades to 0, then destroys the object. spriteRenderer
    /// must be assigned before this runs.
    /// </summary>
    public IEnumerator Disappear(float duration)
    {
        float halfAniDuration = duration / 2;

        Vector3 startPos = transform.localPosition;
        Vector3 startScale = transform.localScale;
        float startAlpha = 1f;

        Vector3 targetScale = transform.localScale * 0.8f;
        Vector3 targetPos = new Vector3(startPos.x, startPos.y + 0.8f, startPos.z);
        float targetAlpha = 0.6f;
        for (float t = 0; t < 1; t += Time.deltaTime / halfAniDuration)
        {
            Vector3 p = Vector3.Lerp(startPos, targetPos, t);
            Vector3 s = Vector3.Lerp(startScale, targetScale, t);
            float a = Mathf.Lerp(startAlpha, targetAlpha, t);
            if (gameObject == null) yield break;
            transform.localScale = s;
            transform.localPosition = p;
            Color color = spriteRenderer.color;
            spriteRenderer.color = new Color(color.r, color.g, color.b, a);
            yield return null;
        }

        // The loop stops before t reaches 1, so the second half starts from where the first
        // actually ended rather than from the first target.
        startPos = transform.localPosition;
        startAlpha = 0.6f;

        targetPos = new Vector3(startPos.x, startPos.y + 0.8f, startPos.z);
        targetAlpha = 0f;
        for (float t = 0; t < 1; t += Time.deltaTime / halfAniDuration)
        {
            Vector3 p = Vector3.Lerp(startPos, targetPos, t);
            float a = Mathf.Lerp(startAlpha, targetAlpha, t);
            if (gameObject == null) yield break;
            transform.localPosition = p;
            Color color = spriteRenderer.color;
            spriteRenderer.color = new Color(color.r, color.g, color.b, a);
            yield return null;
        }

        Destroy(gameObject);
    }

    public bool Enjoy { get; set; }

    public bool TakeOut { get; set; }

    public virtual void AniTalk()
    {
        
    }

    /// <summary>
    /// Enjoy and TakeOut are reset on every call. The roll is the type's TalkChance plus the hat
    /// bonus, plus another 0.05 if the player owns a monsterMos while IsReallyPlayer is set; for
    /// example 0.3 + 0.1 + 0.05 gives 0.45.
    /// </summary>
    public virtual void StartTalk()
    {
        CannotTap = true;
        Enjoy = false;
        TakeOut = false;

        //帽子加成
        float HatChance = YKPersistentSingleton<YKFreeman>.Instance.HatTalkChance[(int)YKPersistentSingleton<YKFreeman>.Instance.PlayerHat];

        //Eab加成
        if (YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)MonsterType.monsterMos] > 0 && YKGameManager.Instance.IsReallyPlayer)
        {
            HatChance += 0.05f;
        }

        EnjoyChance = YKPersistentSingleton<YKFreeman>.Instance.TalkChance[(int)MonsterType];
        EnjoyNumber = YKPersistentSingleton<YKFreeman>.Instance.MonstersHaveLovePoints[(int)MonsterType];

        if (YKMath.Chance(EnjoyChance + HatChance))
        {
            Enjoy = true;

            YKPersistentSingleton<YKFreeman>.Instance.AddLovePoints(MonsterType, 1);

            m_nCurrentEnjoyNumber = YKPersistentSingleton<YKFreeman>.Instance.CurrentLovePoints[(int)MonsterType];

            // If the HaveMonsters count for this type is nonzero after the love point is added,
            // the monster leaves with the player: the current love count is cleared and
            // YKGameManager.GetMonster is called.
            if (YKPersistentSingleton<YKFreeman>.Instance.HaveMonsters[(int)MonsterType] > 0)
            {
                TakeOut = true;
                m_nCurrentEnjoyNumber = 0;
                YKGameManager.Instance.GetMonster(MonsterType);
            }
        }
    }
    
    /// <summary>
    /// Meant to be called repeatedly; it waits until talkDuration of deltaTime has built up, then
    /// shows the dialogue once.
    /// </summary>
    public void TalkToPlayer()
    {
        if (talkTime < -1)
        {
            return;
        }
        talkTime += Time.deltaTime;
        if (talkTime >= talkDuration)
        {
            YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[MonsterLang], transform.position);
            // Setting -10 trips the guard above on every later call until StopTalkToPlayer puts it
            // back to 0.
            talkTime = -10;
            // An existing box is reused and given new random content; otherwise a new one is
            // created.
            if (m_pTalkBox)
            {
                m_pTalkBox.gameObject.SetActive(true);
                YKGameManager.Instance.RandomDialogueBoxContent(m_pTalkBox);
            }
            else
            {
                m_pTalkBox = YKGameManager.Instance.CreateDialogueBox();
            }
            
            m_pTalkBox.transform.SetParent(transform.GetChild(0));
            // Dividing by the monster's x scale offsets its flip, e.g. a monster at -1 gives the
            // box -0.5 so it is mirrored back.
            m_pTalkBox.transform.localScale = new Vector3(0.5f * (1 / transform.localScale.x), 0.5f, 1);
            m_pTalkBox.transform.localPosition = new Vector3(0, 0, 0);

            int time = YKGameManager.Instance.DialogueTime;

            talkState = TalkState.Finish;          

            // With DialogueTime 3 or more the talk ends, at 2 it is usually the player's turn, and
            // at 1 or less it is always the player's.
            if (time >= 3)
            {
                talkState = TalkState.Finish;
            }
            else if (time > 1)
            {
                // Random.Range(0, 100) returns 0 to 99, so Monster is chosen only when 0 comes up,
                // one chance in a hundred.
                bool isNextPlayer = UnityEngine.Random.Range(0, 100) > 0;
                talkState = isNextPlayer ? TalkState.Player : TalkState.Monster;
            }
            else
            {
                talkState = TalkState.Player;
            }

            // The chosen state reaches YKGameManager only after the 2 s delay; Invoke finds the
            // method by its name string, so the string must match the method name.
            Invoke("SwitchState", switchDuration);
        }
    }

    protected void SwitchState()
    {
        IsMonsterTalkEnd = true;
        YKGameManager.Instance.TalkState = talkState;
    }
    /// <summary>
    /// Re-arms TalkToPlayer and marks the monster's line as not ended until the next SwitchState.
    /// </summary>
    public void StopTalkToPlayer()
    {
        talkTime = 0;
        IsMonsterTalkEnd = false;
        if (m_pTalkBox)
        {
            m_pTalkBox.gameObject.SetActive(false);
        }
    }

    public virtual void TalkFinish()
    {
        
        if (!HasTalkFinishAni)
        {
            RecoverGame();
        }
    }

    public virtual void RecoverGame()
    {
        YKGameManager.Instance.RecoverGame();
    }
}
