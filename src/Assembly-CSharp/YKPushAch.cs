/*
 * Shows achievement banners one at a time and keeps saved progress up to date. PushAch marks the
 * achievement in the persistent YKFreeman list, unlocks hats by total count, and adds the
 * achievement to AchieventsList unless it is already queued; if no banner is running it calls
 * ToPush. ToPush plays a sound, may queue bonus achievements, builds a banner from achItemPerfab
 * and starts StartAchAni. That coroutine slides the banner up, holds it, slides it back, removes
 * it from the queue, then calls ToPush for the next entry or clears isPushing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using YKEnum;

/// <summary>
/// Achieve push.
/// </summary>

public class YKPushAch : MonoBehaviour
{
	/// <summary>
	/// Banner images, indexed by the achievement enum's integer value.
	/// </summary>
	public Sprite[] sprites;

	public GameObject achItemPerfab;

	protected GameObject achItem;

	/// <summary>
	/// Chooses between the main screen and the game scene as the sound source, and decides whether
	/// hat unlocks notify the main screen.
	/// </summary>
	public bool InMain;


	protected static YKPushAch sm_instance;

	/// <summary>
	/// Queue of achievements waiting for or showing a banner; the banner on screen stays in the
	/// list until its animation ends.
	/// </summary>
	protected List<AchieventEnum> AchieventsList;

	protected List<bool> posList;

	/// <summary>
	/// Height the banner slides up to, equal to the 120 height given to the banner.
	/// </summary>
	float targetPosY = 120;

	/// <summary>
	/// True while a banner chain runs; PushAch calls ToPush only when it is false.
	/// </summary>
	bool isPushing;

	public static YKPushAch Instance
	{
		get
		{
			// Looked up on first use and cached.
			if (sm_instance == null)
			{
				sm_instance = FindObjectOfType<YKPushAch>();
			}

			return sm_instance;
		}
	}

	void Awake()
	{
		AchieventsList = new List<YKEnum.AchieventEnum>();
		isPushing = false;
	}

	public void PushAch(AchieventEnum achievent)
	{
		// The flag is set before counting, so the count below includes this achievement.
		YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)achievent] = true;

		int recordCout = 0;

		foreach (var record in YKPersistentSingleton<YKFreeman>.Instance.AchievementList)
		{
			if (record)
				recordCout++;
		}

		// The thresholds are rechecked on every push once reached, so the hat flags and main
		// screen calls repeat; e.g. 16 recorded unlocks only the Leifen hat, while 20 unlocks
		// both.
		if (recordCout >= 15)
		{
			YKPersistentSingleton<YKFreeman>.Instance.allHatList[(int)PlayerHatType.Leifen] = true;
			if (InMain)
				YKMainScreen.Instance.GetLeiFen();
		}

		if (recordCout >= 20)
		{
			YKPersistentSingleton<YKFreeman>.Instance.allHatList[(int)PlayerHatType.King] = true;
			if (InMain)
				YKMainScreen.Instance.GetKing();
		}

		bool findItem = false;
		for (int i = 0; i < AchieventsList.Count; i++)
		{
			if (AchieventsList[i] == achievent)
			{
				findItem = true;
				break;
			}
		}

		// Dropped while the same achievement is still queued or on screen.
		if (findItem)
			return;

		AchieventsList.Add(achievent);

		// A running chain picks this entry up when the current banner ends.
		if (isPushing)
			return;

		ToPush(achievent);
	}

	void ToPush(AchieventEnum achievent)
	{
		isPushing = true;

		if (!InMain)
			YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[18], transform.position, 0.4f);
		else
			YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[5], transform.position, 0.4f);


		int recordCout = 0;

		foreach (var record in YKPersistentSingleton<YKFreeman>.Instance.AchievementList)
		{
			if (record)
				recordCout++;
		}

		// At exactly 15, FirstGetHat is queued; its saved flag is checked and then set, so this
		// happens at most once.
		if (recordCout == 15 && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)AchieventEnum.FirstGetHat])
		{
			AchieventsList.Add(AchieventEnum.FirstGetHat);
			YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)AchieventEnum.FirstGetHat] = true;
		}

		// At exactly 20, GetAllHat is queued only if every entry in allHatList is unlocked and it
		// was not recorded before.
		if (recordCout == 20)
		{
			bool getAllHat = true;
			for (int i = 0; i < YKPersistentSingleton<YKFreeman>.Instance.allHatList.Count; i++)
			{
				if (!YKPersistentSingleton<YKFreeman>.Instance.allHatList[i])
				{
					getAllHat = false;
					break;
				}
			}

			if (getAllHat && !YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)AchieventEnum.GetAllHat])
			{
				AchieventsList.Add(AchieventEnum.GetAllHat);
				YKPersistentSingleton<YKFreeman>.Instance.AchievementList[(int)AchieventEnum.GetAllHat] = true;
			}
		}

		achItem = Instantiate(achItemPerfab);
		achItem.transform.SetParent(transform);
		achItem.transform.GetChild(0).GetComponent<Image>().sprite = sprites[(int)achievent];
		achItem.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
		achItem.GetComponent<RectTransform>().localScale = Vector3.one;
		achItem.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		// Zeroing both offsets and then setting sizeDelta to (0, 120) makes the banner as wide as
		// its anchors allow and 120 high, starting at y 0, below targetPosY.
		achItem.GetComponent<RectTransform>().offsetMin = Vector2.zero;
		achItem.GetComponent<RectTransform>().offsetMax = Vector2.zero;
		achItem.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 120);
		achItem.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);

		StartCoroutine(StartAchAni(achItem.GetComponent<CanvasGroup>(), achItem.GetComponent<RectTransform>(), achievent));
	}

	IEnumerator StartAchAni(CanvasGroup target, RectTransform rect, AchieventEnum achievent)
	{
		var duration = 0.8f;
		var currentY = rect.anchoredPosition3D.y;

		// t grows by frame time divided by duration, so each slide lasts about 0.8 s; e.g. at 0.02
		// s per frame t rises by 0.025, about 40 frames. The null check ends the coroutine if the
		// banner was destroyed.
		for (float t = 0f; t < 1; t += Time.deltaTime / duration)
		{
			if (rect == null)
				yield break;
			float value = Mathf.SmoothStep(currentY, targetPosY, t);
			rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, value, 0f);
			yield return null;
		}

		// Snaps to the exact end value because the loop stops with t just below 1.
		rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, targetPosY, 0f);

		yield return new WaitForSeconds(1.6f);

		duration = 0.8f;
		currentY = rect.anchoredPosition3D.y;

		for (float t = 0f; t < 1; t += Time.deltaTime / duration)
		{
			if (rect == null)
				yield break;
			float value = Mathf.SmoothStep(currentY, 0, t);
			rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, value, 0f);
			yield return null;
		}

		rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, 0f, 0f);

		// Walks backwards so removals do not shift indices still to be visited; each match removes
		// one equal entry.
		for (int i = AchieventsList.Count - 1; i >= 0; i--)
		{
			if (AchieventsList[i] == achievent)
			{
				AchieventsList.Remove(AchieventsList[i]);
			}
		}

		Destroy(target.gameObject);

		// Shows the oldest queued entry next, keeping the chain going without going back through
		// PushAch.
		if (AchieventsList.Count > 0)
		{
			ToPush(AchieventsList[0]);
		}
		else
		{
			isPushing = false;
		}
	}
}
