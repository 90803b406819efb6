/*
 * Handles one-time pickup of a flower: the first player contact plays a sound, turns off its box
 * collider, credits coins to the shared player singleton, pushes any coin achievements newly
 * reached and starts the disappear coroutine. The flag set on first contact makes later contacts
 * do nothing.
 */
using UnityEngine;

/// <summary>
/// 被玩家碰到后给予金币的平台花朵
/// </summary>
public class YKPlatformFlower : YKMonster
{
    //field-----
    protected bool IsDisappear = false;
    /// <summary>
    /// Amount added to the red or green coin total on pickup.
    /// </summary>
    public int CoinAdd;
    /// <summary>
    /// True credits Coin, false credits CoinGreen.
    /// </summary>
    public bool isRedOne;

    /// <summary>
    /// Turns dialogue off for this flower after base setup.
    /// </summary>
    public override void Awake() {
        base.Awake();
        AllowDialogue = false;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    public override void TriggerPlayer() {
        // Makes the reward one-time even if contacts keep arriving before the collider turns off.
        if (!IsDisappear) {
            IsDisappear = true;
            YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[3], transform.position, 1);
            GetComponent<BoxCollider2D>().enabled = false;
            // Other monster types using this class still get the sound, collider change and
            // disappear coroutine, but no coins.
            if (MonsterType == YKEnum.MonsterType.platflower) {

                if (isRedOne) {
                    YKPersistentSingleton<YKFreeman>.Instance.Coin += CoinAdd;
                    // Each threshold is checked on its own against the gain since StartCoin, so
                    // one pickup can push several; e.g. StartCoin 40 and Coin 145 gives gain 105,
                    // pushing 50 and 100 if neither is already in AchievementList.
                    if (YKPersistentSingleton<YKFreeman>.Instance.Coin - YKGameManager.Instance.StartCoin >= 50 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.Coin50OnceTime]) {
                        YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.Coin50OnceTime);
                    }
                    if (YKPersistentSingleton<YKFreeman>.Instance.Coin - YKGameManager.Instance.StartCoin >= 100 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.Coin100OnceTime]) {
                        YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.Coin100OnceTime);
                    }
                    if (YKPersistentSingleton<YKFreeman>.Instance.Coin - YKGameManager.Instance.StartCoin >= 200 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.Coin200OnceTime]) {
                        YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.Coin200OnceTime);
                    }
                    if (YKPersistentSingleton<YKFreeman>.Instance.Coin - YKGameManager.Instance.StartCoin >= 300 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.Coin300OnceTime]) {
                        YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.Coin300OnceTime);
                    }
                }
                else {
                    YKPersistentSingleton<YKFreeman>.Instance.CoinGreen += CoinAdd;
                    // Same scheme as the red checks, measured from StartGreenCoin at thresholds
                    // 10, 20 and 30.
                    if (YKPersistentSingleton<YKFreeman>.Instance.CoinGreen - YKGameManager.Instance.StartGreenCoin >= 10 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.GreenCoin10OnceTime]) {
                        YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.GreenCoin10OnceTime);
                    }
                    if (YKPersistentSingleton<YKFreeman>.Instance.CoinGreen - YKGameManager.Instance.StartGreenCoin >= 20 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.GreenCoin20OnceTime]) {
                        YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.GreenCoin20OnceTime);
                    }
                    if (YKPersistentSingleton<YKFreeman>.Instance.CoinGreen - YKGameManager.Instance.StartGreenCoin >= 30 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)YKEnum.AchieventEnum.GreenCoin30OnceTime]) {
                        YKPushAch.Instance.PushAch(YKEnum.AchieventEnum.GreenCoin30OnceTime);
                    }
                }
            }
            // Runs for every type once the flag is set, using the inherited disappear time.
            StartCoroutine(Disappear(m_fDisappearTime));
        }



    }
}
