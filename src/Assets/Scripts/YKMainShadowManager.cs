/*
 * Runs a self-playing background scene on a UI canvas: a player figure hops across three
 * platforms, and one of two clouds drifts left at random intervals. Awake caches the six children
 * by index and parks the player, frozen, at its start point. Start then launches PlayerWaitJump, a
 * per-frame coroutine that owns both timers. When the player timer fires, the idle player is
 * launched toward platform 1; YKMainShadowPlayer then chains jumps through FindNextPlatform, and
 * CheckShadowPlayer resets the player once it falls out of the scene. Only one cloud moves at a
 * time, and CloudCanMove guards this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKMainShadowManager : MonoBehaviour
{
    private Transform ShadowPlatform1;
    private Transform ShadowPlatform2;
    private Transform ShadowPlatform3;
    private Transform ShadowCloud1;
    private RectTransform ShadowCloud1RectTransform;
    private Transform ShadowCloud2;
    private RectTransform ShadowCloud2RectTransform;
    private Camera uiCamera;
    private YKMainShadowPlayer ShadowPlayer;
    private RectTransform ShadowPlayerRectTransform;


    /// <summary>
    /// Found lazily on first access and cached; it stays null if no YKMainShadowManager exists in
    /// the scene.
    /// </summary>
    protected static YKMainShadowManager sm_instance;
    public static YKMainShadowManager Instance
    {
        get
        {
            if (sm_instance == null)
            {
                sm_instance = FindObjectOfType<YKMainShadowManager>();
            }

            return sm_instance;
        }

    }


    /// <summary>
    /// These are the seconds until the next jump attempt and the next cloud launch. Both start at
    /// 10 and are re-rolled each time their timer fires.
    /// </summary>
    private float PlayerDuration = 10;
    private float CloudDuration = 10;
    /// <summary>
    /// CloudCanMove is true while a cloud is crossing, and isCloud1 selects which of the two clouds
    /// that is.
    /// </summary>
    private bool CloudCanMove = false;
    private bool isCloud1 = false;
    private float PlayerTime = 0;
    private float cloudTime = 0;

    void Start()
    {
        StartCoroutine(PlayerWaitJump());


    }
    void Awake()
    {
        // The camera sits on the great-grandparent object and is used for the rect-to-local
        // conversion.
        uiCamera = transform.parent.parent.parent.GetComponent<Camera>();
        // Child order is fixed: children 0 to 2 are the platforms in jump order, 3 and 4 are the
        // clouds, and 5 is the player.
        ShadowPlatform1 = transform.GetChild(0);
        ShadowPlatform2 = transform.GetChild(1);
        ShadowPlatform3 = transform.GetChild(2);
        ShadowCloud1 = transform.GetChild(3);
        ShadowCloud2 = transform.GetChild(4);

        ShadowPlayer = transform.GetChild(5).GetComponent<YKMainShadowPlayer>();
        ShadowPlayerRectTransform = ShadowPlayer.GetComponent<RectTransform>();
        // A frozen position marks the player as idle. ShadowPlayerJump launches the player only in
        // this state, so a jump already in flight is not restarted.
        ShadowPlayer.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
        ShadowCloud1RectTransform = ShadowCloud1.GetComponent<RectTransform>();
        ShadowCloud2RectTransform = ShadowCloud2.GetComponent<RectTransform>();
        ShadowPlayerRectTransform.anchoredPosition3D = new Vector3(-516, -224, 0);

    }

    /// <summary>
    /// Passes the rect's position as a screen point, maps it through uiCamera into this object's
    /// local rect space, and logs the result.
    /// </summary>
    private Vector2 RectScreenToWorld(RectTransform rect)
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), rect.position, uiCamera, out localPoint);
        Debug.Log(localPoint);
        return localPoint;
    }



    void ShadowPlayerJump()
    {
        // A frozen position means the player is waiting at the start point; the first target is
        // always platform 1.
        if (ShadowPlayer != null && ShadowPlayer.GetComponent<Rigidbody2D>().constraints == RigidbodyConstraints2D.FreezePosition)
        {

            ShadowPlayer.StartJump(ShadowPlatform1);

        }
    }
    void CheckShadowPlayer()
    {
        // Falling below -1000 in anchored y means the player has left the scene, for example after
        // the jump past platform 3. It is put back at the start, frozen, and its velocity cleared
        // so the next timer can relaunch it.
        if (ShadowPlayerRectTransform.anchoredPosition3D.y < -1000)
        {
            ShadowPlayerRectTransform.anchoredPosition3D = new Vector3(-516, -224, 0);
            ShadowPlayer.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
            ShadowPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
    void CreateShadowCloud()
    {
        // A request made while a cloud is crossing is ignored, so at most one cloud moves.
        if (CloudCanMove)
            return;
        CloudCanMove = true;
        // Gives roughly even odds between cloud 1 and cloud 2.
        isCloud1 = YKMath.Chance(0.5f);

    }
    void CheckShadowCloud()
    {
        // Only the selected cloud is checked. Once it passes x = -940 it snaps back to x = 824 and
        // frees the slot for the next launch.
        if (isCloud1)
        {
            if (ShadowCloud1RectTransform.anchoredPosition3D.x < -940)
            {
                ShadowCloud1RectTransform.anchoredPosition3D = new Vector3(824, -636, 0);
                CloudCanMove = false;
            }
        }
        else
        {
            if (ShadowCloud2RectTransform.anchoredPosition3D.x < -940)
            {
                ShadowCloud2RectTransform.anchoredPosition3D = new Vector3(824, -636, 0);
                CloudCanMove = false;
            }
        }
    }
    void MoveCloud()
    {
        if (CloudCanMove)
        {
            if (isCloud1)
            {
                // Cloud 1 drifts at 20 units per second and cloud 2 at 30, with y pinned at -636.
                // The 1764-unit crossing from 824 to -940 therefore takes about 88 or 59 seconds.
                ShadowCloud1RectTransform.anchoredPosition3D = new Vector3(ShadowCloud1RectTransform.anchoredPosition3D.x - Time.deltaTime * 20, -636, 0);
            }
            else
            {
                ShadowCloud2RectTransform.anchoredPosition3D = new Vector3(ShadowCloud2RectTransform.anchoredPosition3D.x - Time.deltaTime * 30, -636, 0);
            }
        }
    }

    /// <summary>
    /// Maps platform 1 to platform 2 and platform 2 to platform 3. Platform 3, or any other
    /// transform, yields null, which makes the player jump off to the right.
    /// </summary>
    public Transform FindNextPlatform(Transform platform)
    {
        if (platform == ShadowPlatform1)
        {
            return ShadowPlatform2;
        }
        else if (platform == ShadowPlatform2)
        {
            return ShadowPlatform3;
        }
        else if (platform == ShadowPlatform3)
        {
            return null;
        }
        return null;

    }

    /// <summary>
    /// Runs once per frame forever, in this order: jump timer, fall check, cloud timer, cloud edge
    /// check, then cloud movement. A cloud past the edge is therefore reset before it can move
    /// again.
    /// </summary>
    private IEnumerator PlayerWaitJump()
    {
        while (true)
        {
            PlayerTime += Time.deltaTime;
            cloudTime += Time.deltaTime;
            if (PlayerTime > PlayerDuration)
            {
                PlayerTime = 0;
                // The next jump attempt comes 10 to 20 seconds later; an attempt made while the
                // player is airborne does nothing.
                PlayerDuration = UnityEngine.Random.Range(10f, 20f);
                ShadowPlayerJump();
            }

            CheckShadowPlayer();


            if (cloudTime > CloudDuration)
            {
                cloudTime = 0;
                // Cloud launches are attempted every 8 to 20 seconds, and any attempt that falls
                // during a crossing is dropped by CreateShadowCloud.
                CloudDuration = UnityEngine.Random.Range(8f, 20f);
                CreateShadowCloud();
            }
            CheckShadowCloud();
            MoveCloud();
            yield return null;
        }
    }
}
