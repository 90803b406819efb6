/*
 * Keeps this extra-life sprite trailing the player at a fixed offset (0.8 left, 1.2 up by default)
 * once StartFollow is called. Before that call, or while YKGameManager has no player, it stays
 * where it is. Awake caches the SpriteRenderer in Sp.
 */
using UnityEngine;

/// <summary>
/// 额外生命 (given by the crab): follows the player until the game removes it.
/// </summary>
public class YKLife : MonoBehaviour
{
    public float OffsetX = -0.8f;
    public float OffsetY = 1.2f;

    protected float FollowSpeed = 0.3f;
    protected Vector3 m_vCurrentVelocity;
    protected bool m_bFollow;

    public SpriteRenderer Sp { get; set; }

    void Awake()
    {
        Sp = GetComponent<SpriteRenderer>();
    }

    public void StartFollow()
    {
        m_bFollow = true;
    }

    void LateUpdate()
    {
        if (!m_bFollow || YKGameManager.Instance.Player == null)
            return;

        Vector3 playerPosition = YKGameManager.Instance.Player.transform.position;
        Vector3 destination = new Vector3(playerPosition.x + OffsetX, playerPosition.y + OffsetY, transform.position.z);
        // SmoothDamp eases toward the target over about 0.3 s, carrying its speed across frames in
        // m_vCurrentVelocity, and keeps its own z. LateUpdate reads the player's position after
        // this frame's Update calls have moved it.
        transform.position = Vector3.SmoothDamp(transform.position, destination, ref m_vCurrentVelocity, FollowSpeed);
    }
}
