/*
 * Makes a grounded body jump with a fixed launch velocity when the mouse button is released, spins
 * a child transform through one full turn while it rises, and freezes the body on any collision
 * until the next jump. Update reads input only while grounded and sets a flag. FixedUpdate takes
 * that flag and applies the velocity in the physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKTextPlayer : MonoBehaviour
{
    protected Rigidbody2D m_pRig2D;
    protected float m_fPressTime;
    protected bool m_bPressDown;
    protected bool m_bStartJump;
    protected bool m_bJumping;
    protected const float c_fPressMaxTime = 2f;
    public Transform rot;
    protected float gravity;
    protected bool m_bOnGrounded;
    protected void Awake()
    {
        m_pRig2D = GetComponent<Rigidbody2D>();
        // This assumes a gravity strength of 10 for each unit of gravity scale.
        gravity = m_pRig2D.gravityScale * 10f;
    }
    protected void FixedUpdate()
    {
        // Passing the jump through this flag keeps the velocity change in the physics step;
        // clearing grounded here blocks new presses until the next collision.
        if (m_bStartJump)
        {
            m_bJumping = true;
            m_bStartJump = false;
            m_bOnGrounded = false;
            m_pRig2D.constraints = RigidbodyConstraints2D.FreezeRotation;
            m_pRig2D.velocity = new Vector2(6, 10f);
            // 10 / gravity is the time to rise to the top for the launch speed of 10 units/s. With
            // gravityScale 1 that is 1 s, so each third of the spin takes about 0.33 s.
            StartCoroutine(Rot(10f / (gravity)));
        }
    }

    public void Update()
    {
        // m_bOnGrounded starts false, so input is ignored until the body's first collision.
        if (m_bOnGrounded)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_bPressDown = true;
                m_fPressTime = 0;
            }

            if (m_bPressDown)
            {
                if (Input.GetMouseButton(0))
                {
                    m_fPressTime += Time.deltaTime;
                }


                if (Input.GetMouseButtonUp(0))
                {
                    m_bStartJump = true;
                    m_bPressDown = false;
                }
            }
        }
    }

    // 单次动画
    protected IEnumerator Rot(float duration)
    {
        // Quaternion.Lerp follows the shortest arc, so one lerp straight to −360° (the same as 0°)
        // would not turn at all. Three steps of 120° force one full clockwise turn.
        duration = duration / 3;
        Quaternion quaternionStart = rot.transform.rotation;
        Quaternion quaternionEnd = new Quaternion();
        quaternionEnd.eulerAngles = new Vector3(0, 0, -120);
        for (float t = 0; t < 1;)
        {
            rot.rotation = Quaternion.Lerp(quaternionStart, quaternionEnd, t);
            yield return null;
            t += Time.deltaTime / duration;
        }
        quaternionStart = rot.rotation;
        quaternionEnd = new Quaternion();
        quaternionEnd.eulerAngles = new Vector3(0, 0, -240);
        yield return null;
        for (float t = 0; t < 1;)
        {
            rot.rotation = Quaternion.Lerp(quaternionStart, quaternionEnd, t);
            yield return null;
            t += Time.deltaTime / duration;
        }

        quaternionStart = rot.rotation;
        quaternionEnd = new Quaternion();
        quaternionEnd.eulerAngles = new Vector3(0, 0, -360);
        for (float t = 0; t < 1;)
        {
            rot.rotation = Quaternion.Lerp(quaternionStart, quaternionEnd, t);
            yield return null;
            t += Time.deltaTime / duration;
        }
        rot.rotation = quaternionEnd;
    }

    protected void OnCollisionEnter2D(Collision2D collision)
    {
        m_bJumping = false;
        m_bOnGrounded = true;
        // Freezing every axis holds the body where it landed; the next jump sets the constraints
        // back to FreezeRotation only.
        m_pRig2D.constraints = RigidbodyConstraints2D.FreezeAll;
    }
}
