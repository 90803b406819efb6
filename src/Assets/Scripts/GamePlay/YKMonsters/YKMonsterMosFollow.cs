/*
 * Every LateUpdate, eases this object toward a point offset from a player: the game scene's player
 * when InGameScene is set, or the main screen's player otherwise.
 */
using UnityEngine;

public class YKMonsterMosFollow : MonoBehaviour
{
    protected float MoveSpeed = 0.6f;
    protected Vector3 m_vCurrentVelocity;

    public bool InGameScene;//False is in mainScene

    public float OffsetX;
    public float OffsetY;

    /// <summary>
    /// LateUpdate runs after this frame's Update calls, so the target uses the player's
    /// already-moved position.
    /// </summary>
    private void LateUpdate()
    {
        if (InGameScene)
        {
            // The follow is skipped for the whole frame while the game scene has no player.
            if (YKGameManager.Instance.Player == null ||
                this == null ||
                gameObject == null)
            {
                return;
            }
            // The two-argument constructor makes z 0, so the follower stays on the z = 0 plane in
            // the game scene.
            Vector3 destination = new Vector3(YKGameManager.Instance.Player.transform.position.x + OffsetX,
                                              YKGameManager.Instance.Player.transform.position.y + OffsetY);
            // SmoothDamp uses MoveSpeed as its smoothing time of about 0.6 s. It carries velocity
            // between frames in m_vCurrentVelocity, which gives the lagging, eased follow.
            transform.position = Vector3.SmoothDamp(transform.position, destination,
                                                    ref m_vCurrentVelocity, MoveSpeed);
        }
        else
        {
            // Here OffsetX is subtracted instead of added, and the player's own z is kept.
            Vector3 destination = new Vector3(YKMainScreen.Instance.m_pPlayer.transform.position.x - OffsetX,
                                              YKMainScreen.Instance.m_pPlayer.transform.position.y + OffsetY,
                                              YKMainScreen.Instance.m_pPlayer.transform.position.z);
            transform.position = Vector3.SmoothDamp(transform.position, destination,
                                                    ref m_vCurrentVelocity, MoveSpeed);
        }
    }
}
