/*
 * Stores width, with target position and type index hidden from the Inspector.
 */
using UnityEngine;

public class YKShadowPlatform : MonoBehaviour
{
	public float Width;

	[HideInInspector]
	public Vector3 targetPos;

	[HideInInspector]
	public int typeIndex;
}
