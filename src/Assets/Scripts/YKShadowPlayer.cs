/*
 * Launches a physics body on an arc toward the next shadow platform each time it lands on one, so
 * the jumps chain through the platforms that YKShadowManager returns. StartJump measures the
 * offset to the platform's first child, or to a point past the camera's right edge when there is
 * no next platform. It picks a vertical speed from a height table and solves projectile motion for
 * the horizontal speed that arrives there.
 */
using UnityEngine;

public class YKShadowPlayer : MonoBehaviour
{
    Rigidbody2D rb;
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void StartJump(YKShadowPlatform nextPlatform)
    {
        Vector2 JumpTagetVec = Vector2.zero;
        float x = 0;
        // With no next platform the target sits at the body's own height, so the height offset is
        // 0 and the table below picks Vy = 6.
        if(nextPlatform == null)
        {
            Debug.Log("没找到 找到外面的一个位置");
            JumpTagetVec = new Vector2(YKCameraController.CameraBoundsWidth / 2+3, transform.position.y) - (Vector2)transform.position;
            x = JumpTagetVec.x;
        }
        else
        {
            JumpTagetVec = nextPlatform.transform.GetChild(0).transform.position - transform.position;
            x = JumpTagetVec.x;
        }
        float g = Mathf.Abs(Physics2D.gravity.y);
        float Vy = 10;
        if (JumpTagetVec.y < 1)
        {
            Vy = 6;
        }
        else if (JumpTagetVec.y < 3)
        {
            Vy = 8;
        }
        else if (JumpTagetVec.y < 5)
        {
            Vy = 10;
        }
        else if (JumpTagetVec.y < 7)
        {
            Vy = 12;
        }
        else if (JumpTagetVec.y < 9)
        {
            Vy = 14;
        }
        else
        {
            Vy = 16;
        }
        // 如果根号里面是负的话
        int breakTime = 0;
        bool createState = true;//true==可以生成   false==不可以生成
        bool baggerThanRoot = false;
        // Raises Vy until Vy² is at least 2·g·dy, which means the top of the arc reaches the
        // target height; after 102 raises it gives up and marks the jump as not solvable.
        while (Mathf.Pow(Vy, 2) - 2 * g * JumpTagetVec.y < 0)
        {
            baggerThanRoot = true;
            Vy += 1;
            if (breakTime > 100)
            {
                Debug.Log("break!!!");
                createState = false;
                break;
            }
            breakTime++;
        }
        float Vx = 2;
        if (baggerThanRoot)
        {
            // One extra unit keeps the square root strictly positive, so the arc passes above the
            // target instead of only touching it at its top.
            Vy += 1;
        }
        if (createState)
        {
            // 两个减数都是负的
            float t2 = (-Vy + Mathf.Sqrt(Mathf.Pow(Vy, 2) - (-2) * g * (-JumpTagetVec.y))) / ((-1) * g);
            float t1 = (-Vy - Mathf.Sqrt(Mathf.Pow(Vy, 2) - (-2) * g * (-JumpTagetVec.y))) / ((-1) * g);
            // These are the roots of dy = Vy·t − g·t²/2, and the larger one is the arrival on the
            // way down. For example, dy = 2 gives Vy = 8; with g = 9.81, sqrt(64 − 39.24) ≈ 4.98
            // and t ≈ (8 + 4.98) / 9.81 ≈ 1.32 s, so x = 4 gives Vx ≈ 3.02.
            float t = Mathf.Max(t1, t2);
            Vx = x / t;
        }
        else//不能生成，直接设置为比较小的速度
        {
            // Vx keeps its default of 2 on this path.
            Vy = 10;
        }

        rb.velocity = Vector2.zero;
        // This replaces the whole existing constraint set, which releases any frozen position
        // axes.
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        rb.velocity = new Vector2(Vx, Vy);
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "ShadowPlatform")
        {
            YKShadowPlatform platform = collision.transform.GetComponent<YKShadowPlatform>();
            YKShadowPlatform nextPlatform = YKShadowManager.Instance.FindNextPlatform(platform);
            StartJump(nextPlatform);
        }
    }
}
