/*
 * Moves one rain drop along a slanted path from above the camera to below it. CreateRain places
 * the drop with FindBornPlace and waits the delay. It then picks the spot again from the current
 * camera bounds and moves the drop linearly over the duration. The drop is destroyed once it is 3
 * units below the camera.
 */
using UnityEngine;
using System.Collections;

public class YKRainPoint : MonoBehaviour
{
	protected Vector2 m_vBornCenter; 
	protected float m_fBornRange;
	protected Vector2 m_vBornPlace;
	protected Vector2 m_vTargetPos;

	protected Vector2 FindBornPlace()
	{
		m_vBornCenter = new Vector2(YKCameraController.CameraBoundsMinX + YKCameraController.CameraBoundsWidth / 2, YKCameraController.CameraBoundsMaxY + 5);
		// E.g. a camera width of 20 gives a range of 40, so x falls within 40 units either side of
		// the camera centre, 5 units above its top.
		m_fBornRange = YKCameraController.CameraBoundsWidth * 3 / 2 + 10;

		float distance = Random.Range(0, m_fBornRange);
		bool toLeft = Random.Range(0, 2) == 0 ? true : false;

		Vector2 place = new Vector2(m_vBornCenter.x - (toLeft ? 1 : -1) * distance, m_vBornCenter.y);

		transform.position = place;

		return place;
	}

	public IEnumerator CreateRain(float duration, float delay)
	{
		m_vBornPlace = FindBornPlace();

		yield return new WaitForSeconds(delay);

		m_vBornPlace = FindBornPlace();

		float heightDistance = YKCameraController.CameraBoundsHeight + 10;

		// The drop falls heightDistance while moving right by heightDistance/√3, a 60° slope; e.g.
		// a camera height of 10 gives 20 down and about 11.5 right.
		m_vTargetPos = new Vector2(m_vBornPlace.x + heightDistance / Mathf.Sqrt(3), m_vBornPlace.y - heightDistance);

		for (float t = 0f; t < 1; t += Time.deltaTime / duration)
		{
			Vector3 value = Vector3.Lerp(m_vBornPlace, m_vTargetPos, t);

			if (this == null || gameObject == null)
				yield break;

			transform.position = value;

			if (this == null || gameObject == null)
				yield break;
			
			if (transform.position.y < YKCameraController.CameraBoundsMinY - 3)
			{
				Destroy(gameObject);
				yield break;
			}
				

			yield return null;
		}
	}

}
