using UnityEngine;

/// <summary>
/// 平台火焰 (the platform's LeftFire / RightFire child)
/// Once lit, it kills the player who touches it.
/// </summary>
public class YKFire : MonoBehaviour
{
    protected bool m_bIsFire;

    public void StartFire()
    {
        m_bIsFire = true;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_bIsFire && collision.tag == "Player" && !YKGameManager.Instance.IsFly)
        {
            YKPlayerController player = collision.GetComponent<YKPlayerController>();
            if (player != null)
            {
                player.HurtDead();
            }
        }
    }
}
