/*
 * Runs a background parallax layer of shadow platforms, an occasional shadow player running across
 * them and an occasional cloud. Start creates parent objects under YKGameManager's Background,
 * fills the view with platforms and starts a coroutine. Once per fixed step, that coroutine spawns
 * and culls platforms, eases everything toward its target, and spawns, checks or moves the player
 * and the cloud on random timers. SetMovePlatformTargetX, called from outside, shifts every target
 * left by 15% of a given distance. YKShadowPlayer calls FindNextPlatform to walk the platform
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class YKShadowManager : MonoBehaviour
{
	// singleton
	protected static YKShadowManager sm_instance;

	public YKShadowPlatform[] ShadowPlatformsPerfab;

	public YKShadowCloud[] ShadowCloudsPerfab;

	/// <summary>
	/// Ordered left to right, since each new platform is placed to the right of the last.
	/// </summary>
	List<YKShadowPlatform> CurrentShadowPlatformList;

	YKShadowCloud currentShadowCloud;

	public YKShadowPlayer ShadowPlayerPerfab;

	YKShadowPlayer ShadowPlayer;

	/// <summary>
	/// The first interval only; each time a timer fires, its next interval is drawn at random.
	/// </summary>
	float CloudDuration = 10f;

	float PlayerDuration = 20f;

	/// <summary>
	/// Local positions that the parents ease toward in MovePlatform; SetMovePlatformTargetX sets
	/// them.
	/// </summary>
	Vector3 cloudParentTargetPos;

	Vector3 parentTargetPos;

	float cloudTime;

	float PlayerTime;

	public static YKShadowManager Instance
	{
		get
		{
			if (sm_instance == null)
			{
				sm_instance = FindObjectOfType<YKShadowManager>();
			}

			return sm_instance;
		}
	}


	void Awake()
	{
		CurrentShadowPlatformList = new List<YKShadowPlatform>();
	}



	GameObject ShadowCloundParent;

	GameObject ShadowPlayerParent;

	void Start()
	{
		ShadowPlayerParent = new GameObject();
		ShadowPlayerParent.transform.SetParent(YKGameManager.Instance.Background);
		ShadowPlayerParent.transform.localScale = Vector3.one;
		parentTargetPos = ShadowPlayerParent.transform.localPosition;

		ShadowCloundParent = new GameObject();
		ShadowCloundParent.transform.SetParent(YKGameManager.Instance.Background);
		ShadowCloundParent.transform.localScale = Vector3.one;
		cloudParentTargetPos = ShadowCloundParent.transform.localPosition;

		YKShadowPlatform platform;
		int count = 0;
		// count reaches 10 before a tenth creation, so at most 9 platforms are made here; the loop
		// also ends once CreateShadowPlatform returns null because the last platform lies past the
		// right edge.
		do {
			count++;
			if (count >= 10) {
				Debug.Log("break");
				break;
			}
			platform = CreateShadowPlatform();
		} while (platform != null);

		StartCoroutine(CreateShadowPlatforms());
	}

	IEnumerator CreateShadowPlatforms()
	{
		// Resumes once per fixed step, so both timers advance by fixedDeltaTime per pass.
		while (true)
		{
			// Cloud time on.
			cloudTime += Time.fixedDeltaTime;

			PlayerTime += Time.fixedDeltaTime;

			CreateShadowPlatform();

			DeleteShadowPlatform();

			MovePlatform();

			if (PlayerTime > PlayerDuration)
			{
				PlayerTime = 0;
				PlayerDuration = Random.Range(20f, 35f);

				CreateShadowPlayer();
			}

			CheckShadowPlayer();

			if (cloudTime > CloudDuration)
			{
				cloudTime = 0;
				CloudDuration = Random.Range(8f, 20f);

				CreateShadowCloud();
			}
				

			DeleteShadowCloud();

			MoveCloud();

			yield return new WaitForFixedUpdate();
		}
	}

	void CreateShadowCloud()
	{
		if (currentShadowCloud == null)
		{
			// Integer Random.Range excludes its upper bound, so only prefabs 0 and 1 are picked;
			// at most one cloud exists at a time.
			currentShadowCloud = Instantiate(ShadowCloudsPerfab[Random.Range(0, 2)]);
			currentShadowCloud.transform.SetParent(ShadowCloundParent.transform);
			currentShadowCloud.transform.position = new Vector3(YKCameraController.CameraBoundsMaxX + 6, YKCameraController.CameraBoundsMinY, -5);
		}
	}

	void DeleteShadowCloud()
	{
		if (currentShadowCloud != null)
		{
			if (currentShadowCloud.transform.position.x < YKCameraController.CameraBoundsMinX - 5)
			{
				Destroy(currentShadowCloud.gameObject);
				currentShadowCloud = null;
			}
		}
	}


	void MoveCloud()
	{
		if (currentShadowCloud != null)
		{
			// The world step is divided by Background's x scale; e.g. a scale of 2 moves the cloud
			// 0.05 units per step.
			currentShadowCloud.transform.Translate(new Vector3(-WorldDistanceToLocalDistance(0.1f), 0, 0), Space.World);	
		}
	}

	void CreateShadowPlayer()
	{
		if (ShadowPlayer == null)
		{
			ShadowPlayer = Instantiate(ShadowPlayerPerfab);
			// Y is frozen, so the player keeps the height it spawns at.
			ShadowPlayer.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
			ShadowPlayer.transform.SetParent(ShadowPlayerParent.transform);
			// Needs at least one platform in the list. The player starts at whichever is further
			// left: 3 units before the first platform or 1 unit before the camera's left edge.
			var platform = CurrentShadowPlatformList[0];
			float borderX = platform.transform.position.x - 3;
			float cameraX = YKCameraController.CameraBoundsMinX - 1;
			float posiX = Mathf.Min(borderX, cameraX);

			ShadowPlayer.transform.position = new Vector3(posiX, platform.transform.GetChild(0).transform.position.y + 1, -5);

			ShadowPlayer.StartJump(platform);
		

		}
	}

	public void CheckShadowPlayer()
	{
		if (ShadowPlayer != null)
		{
			// Removed once it is 3 units past the right edge or 3 units below the bottom edge.
			if (ShadowPlayer.transform.position.x > YKCameraController.CameraBoundsMaxX + 3 || ShadowPlayer.transform.position.y < YKCameraController.CameraBoundsMinY - 3)
			{
				Destroy(ShadowPlayer.gameObject);
				ShadowPlayer = null;
			}
		}
		else
		{

		}
	}

	public YKShadowPlatform FindNextPlatform(YKShadowPlatform currentPlatform)
	{
		YKShadowPlatform nextPlatform = null;
		int index = 0;
		foreach (var platform in CurrentShadowPlatformList)
		{
			if (platform == currentPlatform)
				break;
			index++;
		}

		// If the platform is not found, index stays at Count, the increment gives Count + 1 and
		// the result is null; the last platform also gives null.
		index++;

		if (index < CurrentShadowPlatformList.Count)
		{
			nextPlatform = CurrentShadowPlatformList[index];
		}
			
		return nextPlatform;
	}

	public void MovePlatform()
	{
		foreach (var platform in CurrentShadowPlatformList)
		{
			// Each call closes deltaTime × 2 of the remaining gap, e.g. 4% when deltaTime is 0.02,
			// so the motion eases out.
			platform.transform.localPosition = Vector3.Lerp(platform.transform.localPosition, platform.targetPos, Time.deltaTime * 2);
		}

		if (ShadowPlayerParent != null)
		{
			ShadowPlayerParent.transform.localPosition = Vector3.Lerp(ShadowPlayerParent.transform.localPosition, parentTargetPos, Time.deltaTime * 2);

		}

		if (ShadowCloundParent != null)
		{
			ShadowCloundParent.transform.localPosition = Vector3.Lerp(ShadowCloundParent.transform.localPosition, cloudParentTargetPos, Time.deltaTime * 2);
		}
	}

	float distance;

	public void SetMovePlatformTargetX(float targetX)
	{
		// Only 15% of the distance is used, so this layer moves slower; e.g. 10 becomes 1.5 world
		// units, or 0.75 local units with a Background x scale of 2.
		targetX *= 0.15f;

		distance = WorldDistanceToLocalDistance(targetX);

		if (ShadowPlayerParent != null)
		{
			// Targets are taken from current positions, not from earlier targets, so a call made
			// before the last easing finishes drops the rest of that earlier shift.
			parentTargetPos = new Vector3(ShadowPlayerParent.transform.localPosition.x - distance, ShadowPlayerParent.transform.localPosition.y, ShadowPlayerParent.transform.localPosition.z);
		}

		if (ShadowCloundParent != null)
		{
			cloudParentTargetPos = new Vector3(ShadowCloundParent.transform.localPosition.x - distance, ShadowCloundParent.transform.localPosition.y, ShadowCloundParent.transform.localPosition.z);
		}

		foreach (var platform in CurrentShadowPlatformList)
		{
			platform.targetPos = new Vector3(platform.transform.localPosition.x - WorldDistanceToLocalDistance(targetX), platform.transform.localPosition.y, platform.transform.localPosition.z);
		}
	}

	void DeleteShadowPlatform()
	{
		if (CurrentShadowPlatformList.Count > 0)
		{
			// Only the leftmost platform is checked, so at most one is removed per step.
			var platform = CurrentShadowPlatformList[0];

			if (platform.transform.position.x < YKCameraController.CameraBoundsMinX - 5)
			{
				CurrentShadowPlatformList.Remove(platform);
				Destroy(platform.gameObject);
			}
		}
	}

	YKShadowPlatform CreateShadowPlatform()
	{
		YKShadowPlatform tempPlatform = null;

		if (CurrentShadowPlatformList.Count == 0)
		{
			int randType = Random.Range(0, ShadowPlatformsPerfab.Length);
			tempPlatform = Instantiate(ShadowPlatformsPerfab[randType]);
			tempPlatform.typeIndex = randType;
			tempPlatform.transform.SetParent(YKGameManager.Instance.Background);
			// The first platform sits half a camera width plus 1 left of Background's local
			// origin, at minus half the camera height; the height conversion uses the y scale.
			tempPlatform.transform.localPosition = new Vector3(-WorldDistanceToLocalDistance(YKCameraController.CameraBoundsWidth / 2 + 1), -WorldDistanceToLocalDistance(YKCameraController.CameraBoundsHeight / 2, false), -10);
			tempPlatform.targetPos = tempPlatform.transform.localPosition;
		}
		else
		{
			var lastPlatform = CurrentShadowPlatformList[CurrentShadowPlatformList.Count - 1];

			// A new platform is added only while the last one is less than 5 units past the right
			// edge, which keeps platforms ahead of the view.
			if (lastPlatform.transform.position.x < YKCameraController.CameraBoundsMaxX + 5)
			{
				int randType = 0;
				// Repeats until the type differs from the previous one, so the prefab array needs
				// at least two entries for this loop to end.
				do 
				{
					randType = Random.Range(0, ShadowPlatformsPerfab.Length);
				} while (randType == lastPlatform.typeIndex);

				tempPlatform = Instantiate(ShadowPlatformsPerfab[randType]);
				tempPlatform.typeIndex = randType;
				tempPlatform.transform.SetParent(YKGameManager.Instance.Background);
				// The gap to the next platform is 5 to 6 world units, converted to local units.
				tempPlatform.transform.localPosition = new Vector3(lastPlatform.transform.localPosition.x + WorldDistanceToLocalDistance(Random.Range(5.0f, 6.0f)), -WorldDistanceToLocalDistance(YKCameraController.CameraBoundsHeight / 2, false), -10);
				tempPlatform.targetPos = tempPlatform.transform.localPosition;
			}
		}

		if (tempPlatform != null)
		{
			CurrentShadowPlatformList.Add(tempPlatform);
		}

		// Null when nothing was created, which stops Start's fill loop.
		return tempPlatform;
	}

	public float WorldDistanceToLocalDistance(float distance, bool x = true)
	{
		// Divides by Background's local scale on the chosen axis; e.g. 6 with an x scale of 2
		// gives 3.
		return distance / (x ? YKGameManager.Instance.Background.localScale.x : YKGameManager.Instance.Background.localScale.y);	
	}


}
