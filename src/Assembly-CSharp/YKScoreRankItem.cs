/*
 * Rocks the object about its z axis between roughly -40 and 30 degrees.
 */
using UnityEngine;

public class YKScoreRankItem : MonoBehaviour
{
	float speedAngle = 60;

	void Update()
	{
		var angle = transform.rotation.eulerAngles.z;
		// Turns 350 into -10, so both tilt limits compare on one scale.
		if (angle > 180)
			angle -= 360;
		if (angle > 30)
		{
			speedAngle = Mathf.Abs(speedAngle) * -1;
		}
		else if (angle < -40)
		{
			speedAngle = Mathf.Abs(speedAngle) * 1;
		}

		transform.Rotate(Vector3.forward, speedAngle * Time.deltaTime);
	}

	void ClampAngle(float angle, float min, float max)
	{
		
	}
}
