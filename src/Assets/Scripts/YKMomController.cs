using UnityEngine;

public class YKMomController : MonoBehaviour
{

    protected YKPlayerController m_pPlayer;
    protected Vector3 m_vCurrentVecolity;
    protected float m_fMovementSpeed;
    // Start is called before the first frame update
    void Start()
    {
        m_pPlayer = YKGameManager.Instance.Player;
    }

    // Update is called once per frame
    void Update()
    {
        // Stays 6 units left of the player on x only.
        Vector3 tmpTargetPos = new Vector3(m_pPlayer.transform.position.x - 6, transform.position.y, transform.position.z);
        // m_fMovementSpeed is the smoothing time, so larger values move slower. SmoothDamp keeps
        // the velocity in the field across frames.
        transform.position = Vector3.SmoothDamp(transform.position, tmpTargetPos, ref m_vCurrentVecolity, m_fMovementSpeed);
    }
}
