using UnityEngine;

/// <summary>
/// 加特林仙人掌: its Animator plays "Fire" while on.
/// </summary>
public class YKCactus : MonoBehaviour
{
    protected Animator m_pAnimator;

    void Awake()
    {
        m_pAnimator = GetComponent<Animator>();
    }

    public void StartFire()
    {
        if (m_pAnimator != null)
            m_pAnimator.SetBool("Fire", true);
    }

    public void StopFire()
    {
        if (m_pAnimator != null)
            m_pAnimator.SetBool("Fire", false);
    }
}
