using UnityEngine;

/// <summary>
/// 主摄影机控制 (on the main camera)
/// Keeps the view bounds for everyone and moves the view along the platforms.
/// </summary>
public class YKCameraController : MonoBehaviour
{
    // View bounds in world units, read off the orthographic camera every frame.
    public static float CameraBoundsMinX { get; protected set; }
    public static float CameraBoundsMaxX { get; protected set; }
    public static float CameraBoundsMinY { get; protected set; }
    public static float CameraBoundsMaxY { get; protected set; }
    public static float CameraBoundsWidth { get; protected set; }
    public static float CameraBoundsHeight { get; protected set; }

    // Margin kept between the platforms and the screen edges.
    public static float ScreenOffset { get; protected set; }

    // 1 on the designed 9:16 screen, more on narrower ones.
    public static float CameraAspectScale { get; protected set; }

    /// <summary>
    /// 9 / 16 = 0.5625. On a 9:19.5 screen (aspect about 0.4615) the scale is about 1.22.
    /// </summary>
    protected const float c_fDesignAspect = 9f / 16f;
    protected const float c_fScreenOffset = 0.2f;
    protected const float c_fFollowSpeed = 5f;
    protected const float c_fOutCameraMargin = 1f;

    // While false (the player is dead) the view holds still.
    public bool CameraFollowPlayer = true;

    protected Camera m_pCamera;
    protected float m_fTargetX;
    protected bool m_bMoving;

    protected void Awake()
    {
        m_pCamera = GetComponent<Camera>();
        m_fTargetX = transform.position.x;
        RefreshBounds();
    }

    protected void LateUpdate()
    {
        if (CameraFollowPlayer && m_bMoving)
        {
            Vector3 pos = transform.position;
            // t = deltaTime * 5, so at 60 fps each frame covers about 8% of the remaining gap.
            // Lerp clamps t at 1.
            float x = Mathf.Lerp(pos.x, m_fTargetX, Time.deltaTime * c_fFollowSpeed);
            // Without this snap, the ease would only approach the target and never finish.
            if (Mathf.Abs(m_fTargetX - x) < 0.01f)
            {
                x = m_fTargetX;
                m_bMoving = false;
            }
            transform.position = new Vector3(x, pos.y, pos.z);
        }

        // Bounds refresh every frame, even at rest. Scripts reading them in Update see the
        // previous frame's view.
        RefreshBounds();
    }

    protected void RefreshBounds()
    {
        if (m_pCamera == null)
            m_pCamera = GetComponent<Camera>();

        float halfHeight = m_pCamera.orthographicSize;
        // Orthographic view: size 8 at aspect 0.5625 gives a half-width of 4.5 and a full width of
        // 9.
        float halfWidth = halfHeight * m_pCamera.aspect;
        Vector3 pos = transform.position;

        CameraBoundsMinX = pos.x - halfWidth;
        CameraBoundsMaxX = pos.x + halfWidth;
        CameraBoundsMinY = pos.y - halfHeight;
        CameraBoundsMaxY = pos.y + halfHeight;
        CameraBoundsWidth = halfWidth * 2;
        CameraBoundsHeight = halfHeight * 2;
        ScreenOffset = c_fScreenOffset;
        CameraAspectScale = c_fDesignAspect / m_pCamera.aspect;
    }

    /// <summary>
    /// Is the point out of the view (with a margin)?
    /// </summary>
    public static bool OutCameraBounds(Vector3 pos)
    {
        // Counts as outside only beyond a 1-unit margin on each side.
        return pos.x < CameraBoundsMinX - c_fOutCameraMargin || pos.x > CameraBoundsMaxX + c_fOutCameraMargin ||
            pos.y < CameraBoundsMinY - c_fOutCameraMargin || pos.y > CameraBoundsMaxY + c_fOutCameraMargin;
    }

    /// <summary>
    /// Moves the view so that its left edge comes to pos.x, eased or at once,
    /// and the background shadows by the same distance (parallax).
    /// </summary>
    public void SetTargetPos(Vector3 pos, bool smooth = true, bool moveShadow = true)
    {
        // While not following, neither the view nor the shadows move.
        if (!CameraFollowPlayer)
            return;

        // The centre goes half a view right of pos.x: pos.x 10 with half-width 4.5 gives 14.5.
        m_fTargetX = pos.x + m_pCamera.orthographicSize * m_pCamera.aspect;
        // Measured from where the view is now, so the shadows get the whole remaining move, even
        // mid-ease.
        float distance = m_fTargetX - transform.position.x;

        if (smooth)
        {
            m_bMoving = true;
        }
        else
        {
            m_bMoving = false;
            transform.position = new Vector3(m_fTargetX, transform.position.y, transform.position.z);
            // Bounds refresh at once, so callers see the new view this frame.
            RefreshBounds();
        }

        if (moveShadow && YKShadowManager.Instance != null)
        {
            YKShadowManager.Instance.SetMovePlatformTargetX(distance);
        }
    }
}
