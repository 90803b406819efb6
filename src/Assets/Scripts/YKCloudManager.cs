/*
 * Once StartCloud is called, Update counts time and spawns a random cloud prefab 3 units past the
 * right edge of the view, near its top. After each cloud it waits a random 5 to 10 seconds before
 * the next. Every frame, MoveClouds shifts each tracked cloud left and destroys it 3 units past
 * the left edge. StopCloud only stops spawning; clouds already out keep moving. Positions come
 * from the static view bounds in YKCameraController.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sunny weather: clouds drift across the sky (as YKRain does rain).
/// </summary>
public class YKCloudManager : MonoBehaviour
{
    public GameObject[] CloudPerfab;

    public float CloudSpeed = 0.6f;

    protected bool m_bIsCloudy;

    protected float m_fCloudTime;

    /// <summary>
    /// Only the first gap is 6 s; after each spawn it is redrawn between 5 and 10 s.
    /// </summary>
    protected float m_fCloudDurationTime = 6f;

    protected List<Transform> m_pClouds = new List<Transform>();

    public void StartCloud()
    {
        m_bIsCloudy = true;
        // first cloud at once
        m_fCloudTime = m_fCloudDurationTime;
    }

    public void StopCloud()
    {
        m_bIsCloudy = false;
        m_fCloudTime = 0;
    }

    public void Update()
    {
        if (m_bIsCloudy && CloudPerfab != null && CloudPerfab.Length > 0)
        {
            m_fCloudTime += Time.deltaTime;

            if (m_fCloudTime >= m_fCloudDurationTime)
            {
                m_fCloudTime = 0;
                m_fCloudDurationTime = Random.Range(5f, 10f);
                CreateCloud();
            }
        }

        // clouds already out keep drifting until they leave the view
        MoveClouds();
    }

    protected void CreateCloud()
    {
        GameObject cloud = Instantiate(CloudPerfab[Random.Range(0, CloudPerfab.Length)]);
        // Example: with the view's top at 10 and height 20, posY falls between 3.33 and 9.
        float posY = Random.Range(YKCameraController.CameraBoundsMaxY - YKCameraController.CameraBoundsHeight / 3, YKCameraController.CameraBoundsMaxY - 1);
        cloud.transform.position = new Vector3(YKCameraController.CameraBoundsMaxX + 3, posY, cloud.transform.position.z);
        m_pClouds.Add(cloud.transform);
    }

    protected void MoveClouds()
    {
        // Walks backwards so that RemoveAt(i) never skips the next entry.
        for (int i = m_pClouds.Count - 1; i >= 0; i--)
        {
            Transform cloud = m_pClouds[i];
            // Removes entries whose cloud was destroyed somewhere else.
            if (cloud == null)
            {
                m_pClouds.RemoveAt(i);
                continue;
            }

            Vector3 pos = cloud.position;
            cloud.position = new Vector3(pos.x - CloudSpeed * Time.deltaTime, pos.y, pos.z);

            if (cloud.position.x < YKCameraController.CameraBoundsMinX - 3)
            {
                m_pClouds.RemoveAt(i);
                Destroy(cloud.gameObject);
            }
        }
    }
}
