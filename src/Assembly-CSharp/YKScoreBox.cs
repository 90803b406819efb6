/*
 * Builds the high score table and lets the player name a new entry. OnEnable instantiates
 * BoxPerfab and fills its rows from YKFreeman.ScoreRankList. The first row whose score equals the
 * current game points and whose name is empty gets an input field, a tint and a blinking prompt
 * that Update drives. Editing stops the blink, and finishing the edit writes the typed name back
 * to the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using YKEnum;

public class YKScoreBox : MonoBehaviour
{
	public GameObject BoxPerfab;

	public static YKScoreBox Instance { get; set; }

	Transform rankTrans;

	Text aniText;

	float aniTextTime;

	const float aniTextDuration = 0.6f;

	void Awake()
	{
		Instance = this;
	}

	bool findSelf;
	void OnEnable()
	{
		// Child 1 of the parent holds the rank badges shown for a top three entry.
		rankTrans = transform.parent.GetChild(1);
		RefershScoreList();
	}

	public void ShowGifts()
	{
		var delay = 0;
		var textTrans = transform.parent.GetChild(3);
		StartCoroutine(YKFade.FadeCanvasGroup(textTrans.GetComponent<CanvasGroup>(), 0.3f, 1f, delay * 0.3f));
	}

	public void Update()
	{
		if (findSelf)
		{
			aniTextTime += Time.deltaTime;
			// Toggles every 0.6 s, giving a 1.2 s blink cycle.
			if (aniTextTime > aniTextDuration)
			{
				aniTextTime = 0;
				aniText.enabled = !aniText.enabled;
			}
		}
	}

	public void RefershScoreList()
	{
		var item = Instantiate(BoxPerfab);
		item.transform.SetParent(transform);
		item.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		item.GetComponent<RectTransform>().localScale = Vector3.one;

		findSelf = false;

		// Row i reads ScoreRankList[i], so the list needs at least as many entries as the prefab
		// has rows. Row children are 0 rank, 1 score, 2 name and 3 the input field.
		for (int i = 0; i < item.transform.GetChild(0).childCount; i++)
		{
			var child = item.transform.GetChild(0).GetChild(i);

			var inputField = child.GetChild(3).GetComponent<InputField>();
			inputField.characterLimit = 3;
			var ranName = child.GetChild(3).GetChild(1).GetComponent<Text>();


			var showName = child.GetChild(2).GetComponent<Text>();
			inputField.onEndEdit.AddListener(delegate
			{
				ChangeName(ranName);
			});

			inputField.onValueChanged.AddListener(delegate
			{
				StopNameAni();
			});

			// A negative score leaves the row's prefab text unchanged.
			if (YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].Score >= 0)
			{
				var score = child.GetChild(1).GetComponent<Text>();
				score.text = YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].Score.ToString();
				showName.text = YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].RankName;
			}

			if (YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].Score == YKGameManager.Instance.GamePoints && YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[i].RankName == string.Empty & !findSelf)
			{
				child.GetChild(3).gameObject.SetActive(true);
				aniText = child.GetChild(3).GetChild(0).GetComponent<Text>();
				child.GetChild(2).gameObject.SetActive(false);
				child.GetChild(0).GetComponent<Text>().color = new Color(0.7411765f, 0.40784314f, 0.19607843f);
				child.GetChild(1).GetComponent<Text>().color = new Color(0.7411765f, 0.40784314f, 0.19607843f);
				child.GetChild(2).GetComponent<Text>().color = new Color(0.7411765f, 0.40784314f, 0.19607843f);
				findSelf = true;

				// For rows 0 to 2, only the badge matching the row stays visible.
				if (i < 3)
				{
					for (int j = 0; j < rankTrans.childCount; j++)
					{
						rankTrans.GetChild(j).gameObject.SetActive(false);
					}

					rankTrans.GetChild(i).gameObject.SetActive(true);
				}
			}
		}
	}

	public void HiddenBoxRoom()
	{
		transform.parent.gameObject.SetActive(false);
	}

	public void StopNameAni()
	{
		findSelf = false;
		aniText.enabled = false;
	}

	public void ChangeName(Text text)
	{
		// The Text's grandparent is the row, and its sibling index is used as the ScoreRankList
		// index.
		int index = text.transform.parent.parent.GetSiblingIndex();
		var rank = YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[index];
		rank.RankName = text.text;
		YKPersistentSingleton<YKFreeman>.Instance.ScoreRankList[index] = rank;
	}
}

[Serializable]
public class YKScoreRank
{
	public int Score;
	public string RankName;
}
