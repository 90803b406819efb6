/*
 * Moves one snow point from a random spot above the camera down a path that sways sideways, and
 * destroys it once it falls below the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKSnowPoint : MonoBehaviour
{
    protected Vector2 m_vBornCenter;
    protected float m_fBornRange;
    protected Vector2 m_vBornPlace;
    protected Vector2 m_vTargetPos;

    protected Vector2 FindBornPlace()
    {
        m_vBornCenter = new Vector2(YKCameraController.CameraBoundsMinX + YKCameraController.CameraBoundsWidth / 2, YKCameraController.CameraBoundsMaxY + 5);
        // Points spawn up to 1.5 camera widths plus 1 on either side of the camera's centre. For a
        // width of 10 that puts x within centre ± 16, at 5 units above the top edge.
        m_fBornRange = YKCameraController.CameraBoundsWidth * 3 / 2 + 1;
        float distance = Random.Range(0, m_fBornRange);
        bool toLeft = UnityEngine.Random.Range(0, 2) == 0;
        Vector2 pos = new Vector2(m_vBornCenter.x - (toLeft ? 1 : -1) * distance, m_vBornCenter.y);
        this.transform.position = pos;
        return pos;
    }

    public IEnumerator CreateSnow(float duration, float delay)//持续时间、延迟
    {
        // Placing the point before the delay moves it off-screen at once; the second call picks a
        // position from the camera bounds as they are after the wait.
        m_vBornPlace = FindBornPlace();
        yield return new WaitForSeconds(delay);
        m_vBornPlace = FindBornPlace();
        float heightDistance = YKCameraController.CameraBoundsHeight + 10;
        m_vTargetPos = new Vector2(m_vBornPlace.x, m_vBornPlace.y - heightDistance);
        //初始计算
        for (float t = 0; t < 1;)
        {
            Vector3 p = SFunction(t);
            // Unity's overloaded null check becomes true once the object has been destroyed, so
            // the coroutine ends instead of touching a destroyed object.
            if (this == null || this.gameObject == null)
            {
                yield break;
            }
            this.gameObject.transform.position = p;
            if (this == null || this.gameObject == null)
            {
                yield break;
            }
            if (this.gameObject.transform.position.y < YKCameraController.CameraBoundsMinY - 3)
            {
                GameObject.Destroy(this.gameObject);
                yield break;
            }

            yield return null;
            t += Time.deltaTime / duration;
        }
    }
    public Vector3 SFunction(float t)
    {
        // 16π radians over t from 0 to 1 gives eight full sways of ±0.2 units. Meanwhile y falls
        // by the angle itself, about 50.3 units over the whole duration.
        float angle = t * Mathf.PI * 16;
        float x = 0.2f * Mathf.Sin(angle);
        return new Vector3(m_vBornPlace.x + x, m_vBornPlace.y - (angle), 0);
    }
}
