/*
 * Sets up a stationary monster that can talk, with language value 6, a renderer on child 0 and no
 * talk-finish animation.
 */
using UnityEngine;

public class YKMonsterGrass : YKMonster
{
    public override void Awake()
    {
        base.Awake();
        MonsterLang = 6;
        AllowDialogue = true;
        spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        Stay = true;
        HasTalkFinishAni = false;
    }
}
