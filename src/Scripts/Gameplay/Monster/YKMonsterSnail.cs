/*
 * Snail monster that sets its dialogue flags on wake and drives its Animator through the talk
 * start and finish callbacks.
 */
using UnityEngine;

public class YKMonsterSnail : YKMonster
{
    protected Animator m_pAnimator;
    public override void Awake()
    {
        base.Awake();
        m_pAnimator = GetComponent<Animator>();
        MonsterLang = 6;
        AllowDialogue = true;
        // Needs a first child with a SpriteRenderer, otherwise GetChild throws.
        spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        CanFlip = true;
        Stay = true;
        HasTalkFinishAni = false;
    }

    public override void StartTalk()
    {
        base.StartTalk();
    }

    public override void AniTalk()
    {
        m_pAnimator.SetBool("TriggerPlayer", true);
    }

    public override void TalkFinish()
    {
        base.TalkFinish();
        m_pAnimator.SetBool("ExitPlayer", true);
    }
}
