/*
 * While snowing is on, spawns a burst of falling snow points every half second from four prefab
 * sizes and drives each one's fall as a coroutine on this spawner. StartSnow and StopSnow only
 * switch the flag on and off; Update does the timing and the instantiating.
 */
using UnityEngine;

public class YKSnow : MonoBehaviour
{
    public YKSnowPoint SnowPointPerfabS;
    public YKSnowPoint SnowPointPerfabM;
    public YKSnowPoint SnowPointPerfabL;
    public YKSnowPoint SnowPointPerfabLL;


    public YKSnowPoint SnowPointPerfabSB;
    public YKSnowPoint SnowPointPerfabMB;
    public YKSnowPoint SnowPointPerfabLB;
    public YKSnowPoint SnowPointPerfabLLB;

    protected float m_fSnowTime;
    protected bool m_bIsSnowing;
    protected float m_fSnowDurationTime = 0.5f;


    public void StartSnow()
    {
        m_bIsSnowing = true;
    }

    public void StopSnow()
    {
        m_bIsSnowing = false;
        // Clearing the timer means the next StartSnow waits a full interval before its first
        // burst.
        m_fSnowTime = 0;
    }

    public void Update()
    {
        if (m_bIsSnowing)
        {
            m_fSnowTime += Time.deltaTime;
            // A burst fires on the first frame after the elapsed time passes 0.5 s; any time left
            // over is dropped, not carried into the next interval.
            if (m_fSnowTime > m_fSnowDurationTime)
            {
                m_fSnowTime = 0;
                // The integer overload leaves out the upper bound, so each size gets 3, 4 or 5
                // points, which makes 12 to 20 per burst.
                int num = Random.Range(3, 6);
                for (int j = 0; j < num; j++)
                {
                    float dur = Random.Range(8f, 10f);
                    float delay = Random.Range(1f, 2f);
                    YKSnowPoint snowPoint = GameObject.Instantiate(SnowPointPerfabS);
                    // The coroutine runs on this spawner and not on the snow point, which is why
                    // CreateSnow checks every frame whether its own object has been destroyed.
                    StartCoroutine(snowPoint.CreateSnow(dur, delay));
                }

                int num1 = Random.Range(3, 6);
                for (int j = 0; j < num1; j++)
                {
                    float dur = Random.Range(8f, 10f);
                    float delay = Random.Range(1f, 2f);
                    YKSnowPoint snowPoint = GameObject.Instantiate(SnowPointPerfabM);
                    StartCoroutine(snowPoint.CreateSnow(dur, delay));
                }

                int num2 = Random.Range(3, 6);
                for (int j = 0; j < num2; j++)
                {
                    float dur = Random.Range(8f, 10f);
                    float delay = Random.Range(1f, 2f);
                    YKSnowPoint snowPoint = GameObject.Instantiate(SnowPointPerfabL);
                    StartCoroutine(snowPoint.CreateSnow(dur, delay));
                }

                int num3 = Random.Range(3, 6);
                for (int j = 0; j < num3; j++)
                {
                    float dur = Random.Range(8f, 10f);
                    float delay = Random.Range(1f, 2f);
                    YKSnowPoint snowPoint = GameObject.Instantiate(SnowPointPerfabLL);
                    StartCoroutine(snowPoint.CreateSnow(dur, delay));
                }
            }
        }
    }
}
