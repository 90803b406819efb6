/*
 * Launches the background player figure on a ballistic arc toward a platform. When it lands on a
 * platform, it asks YKMainShadowManager for the next one, so the hops chain until the last
 * platform sends it off to the right.
 */
using UnityEngine;

public class YKMainShadowPlayer : MonoBehaviour
{
    private Rigidbody2D rb;
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();

    }
    public void StartJump(Transform nextPlatform)
    {
        Vector2 targetOffset = Vector2.zero;
        float targetOffsetX = 0;
        if (nextPlatform == null)
        {
            Debug.Log("没找到 找到外面的一个位置");
            // With no next platform, the target is 3 units beyond half the camera bounds width at
            // the same height, so the vertical offset is 0 and the lowest launch speed is used.
            targetOffset = new Vector2(YKCameraController.CameraBoundsWidth / 2f + 3, transform.position.y) - (Vector2)transform.position;
            targetOffsetX = targetOffset.x;

        }else
        {
            targetOffset = nextPlatform.transform.GetChild(0).transform.position - transform.position;
            targetOffsetX = targetOffset.x;
        }




        float gravity = Mathf.Abs(Physics2D.gravity.y);

        float verticalSpeed = 10;

        // Higher targets get more upward speed, in steps of 2: 6 for targets below 1 unit, rising
        // to 16 for targets 9 or more units up.
        if (targetOffset.y < 1)
        {
            verticalSpeed = 6;
        }
        else if (targetOffset.y < 3)
        {
            verticalSpeed = 8;
        }
        else if (targetOffset.y < 5)
        {
            verticalSpeed = 10;
        }
        else if (targetOffset.y < 7)
        {
            verticalSpeed = 12;
        }
        else if (targetOffset.y < 9)
        {
            verticalSpeed = 14;
        }
        else { verticalSpeed = 16; }
        // t solves dy = v t - g t²/2, and the larger root is the falling crossing of the target
        // height. For example, with g = 9.81, dy = 0 and v = 6, the roots are 0 and 1.22 s, so a
        // 4-unit horizontal offset needs about 3.27 units per second.
        float t1 = (-verticalSpeed + Mathf.Sqrt(Mathf.Pow(verticalSpeed, 2) - (-2 * gravity * -targetOffset.y))) / (-1 * gravity);
        float t2 = (-verticalSpeed - Mathf.Sqrt(Mathf.Pow(verticalSpeed, 2) - (-2 * gravity * -targetOffset.y))) / (-1 * gravity);
        float horizontalSpeed = targetOffsetX / Mathf.Max(t1, t2);
        rb.velocity = Vector2.zero;
        // Unfreezing position while keeping rotation frozen lets physics move the body; the
        // manager reads this state as airborne.
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        rb.velocity = new Vector2(horizontalSpeed, verticalSpeed);


    }

    public  void OnCollisionEnter2D(Collision2D collision)
    {
        // Landing on anything tagged ShadowPlatform immediately launches the next hop.
        if (collision.gameObject.tag == "ShadowPlatform")
        {
            Transform nextPlatform = YKMainShadowManager.Instance.FindNextPlatform(collision.transform);
            
            StartJump(nextPlatform);
        }
    }


}
