/*
 * Drives the in-game HUD through one scene-wide instance: the score, three currency labels, a
 * debug text, several full-screen fade images and a strip of collectible boxes. Game code calls
 * RefreshPoints to set a target score. The RefreshPointText coroutine, started in Start, then
 * counts the shown number up toward that target a little each frame. The box strip toggles between
 * two positions: CollectBox starts six coroutines (five box slides plus one arrow rotation), each
 * of which bumps a shared counter, and further toggles are refused until the sixth one finishes.
 * The green-coin popup also credits YKFreeman once its fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using YKEnum;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GUI的数据的管理器
/// 供游戏控制GUI
/// </summary>
public class YKGUIManager : MonoBehaviour
{
	public CanvasGroup CoinAdd;

	public UnityEngine.UI.Image Fader;

	public UnityEngine.UI.Image Fader2;

	public UnityEngine.UI.Image ResultFader;

	public UnityEngine.UI.Image Light;

	public Transform BoxCollection;

	public Text Point;

	public Text Coin;

	public Text CoinGreen;

	public Text CoinGem;

	public Text debug;

	protected bool m_bIsRefresh;

	/// <summary>
	/// Score the display counts toward; RefreshPoints writes it and RefreshPointText reads it each
	/// frame.
	/// </summary>
	protected int TargetPoint;

	/// <summary>
	/// 刷新UI的间隔时间
	/// </summary>
	protected float m_fRefreshPointTime;

	/// <summary>
	/// 刷新UI的间隔时间.
	/// </summary>
	protected const float c_fRefreshPointDuration = 1.0f;

	/// <summary>
	/// 游戏GUI管理器静态变量
	/// </summary>
	protected static YKGUIManager sm_instance;

	public Text SelfFontPerfab;

	/// <summary>
	/// Stays false until the first RefreshPoints call, so the counting loop does nothing before
	/// then.
	/// </summary>
	public bool IsRefresh { get; set; }

	/// <summary>
	/// The current point.
	/// </summary>
	protected int CurrentPoint { get; set; }

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static YKGUIManager Instance
	{
		get
		{
			// Looked up lazily on first access and cached; it stays null, and is searched for
			// again on the next access, if no YKGUIManager is in the scene.
			if (sm_instance == null)
			{
				sm_instance=FindObjectOfType<YKGUIManager>();
			}

			return sm_instance;
		}
	}

	/// <summary>
	/// 显示debug
	/// </summary>
	/// <param name="str">debug字符</param>
	public void ShowDebug(string str)
	{
		// Unity's implicit bool check skips the write when no debug label is assigned or the label
		// has been destroyed.
		if (debug)
		{
			debug.text = str;
		}
	}

	/// <summary>
	/// 添加debug
	/// </summary>
	/// <param name="str">debug字符</param>
	public void AddDebug(string str)
	{
		if (debug)
		{
			// Appends on a new line, so the label keeps every message since the last ShowDebug.
			debug.text += "\n";
			debug.text += str;
		}
	}

	/// <summary>
	/// 向领取显示同时消失
	/// </summary>
	/// <param name="addGreenCoin">Added green coins.</param>
	/// <param name="duration">Duration.</param>
	public void ShowAdsAddToDisappear(int addGreenCoin, float duration)
	{
		if (CoinAdd != null)
		{
			CoinAdd.gameObject.SetActive(true);
			CoinAdd.alpha = 1.0f;
			// Assumes the popup's first child holds a Text; an amount of 50 is shown as "+50".
			CoinAdd.transform.GetChild(0).GetComponent<Text>().text =string.Format("+{0}", addGreenCoin);
			StartCoroutine(YKFade.FadeCanvasGroup(CoinAdd, duration, 0, 0));
			//分发增加代码在这里 
			StartCoroutine(WaitRefreshGreenCoin(duration, addGreenCoin));
		}
	}

	IEnumerator WaitRefreshGreenCoin(float duration, int add)
	{
		yield return new WaitForSeconds(duration);
		YKPersistentSingleton<YKFreeman>.Instance.CoinGreen += add;
	}

	/// <summary>
	/// 变暗变亮
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	/// <param name="duration">Duration.</param>
	public void FaderOn(bool state, float duration)
	{
		if (Fader != null)
		{
			Fader.gameObject.SetActive(true);
			Color colorStart = Fader.color;
			// true fades from transparent to opaque and false from opaque to transparent; the
			// image's own RGB is kept and only alpha changes.
			Fader.color = new Color(colorStart.r, colorStart.g, colorStart.b, (state ? 0:1));
			StartCoroutine(YKFade.FadeImage(Fader, duration, new Color(colorStart.r, colorStart.g, colorStart.b, (state?1:0))));
		}
	}

	/// <summary>
	/// 变暗变亮
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	/// <param name="duration">Duration.</param>
	public void Fader2On(bool state, float duration)
	{
		if (Fader2 != null)
		{
			Fader2.gameObject.SetActive(true);
			Color colorStart = Fader2.color;
			// Same scheme as FaderOn, applied to the second overlay.
			Fader2.color = new Color(colorStart.r, colorStart.g, colorStart.b, (state ? 0:1));
			StartCoroutine(YKFade.FadeImage(Fader2, duration, new Color(colorStart.r, colorStart.g, colorStart.b, (state?1:0))));
		}
	}

	/// <summary>
	/// 结算界面变暗
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void FaderResult(float duration)
	{
		if (ResultFader != null)
		{
			ResultFader.gameObject.SetActive(true);
			Color colorStart = ResultFader.color;
			// Always restarts from fully clear and dims only to alpha 55/255 (about 0.22), so the
			// result screen behind it stays visible.
			ResultFader.color = new Color(colorStart.r, colorStart.g, colorStart.b, 0.0f);
			StartCoroutine(YKFade.FadeImage(ResultFader, duration, new Color(colorStart.r, colorStart.g, colorStart.b, 55.0f/255.0f)));
		}
	}

	public void LowLight(float duration)
	{
		if (Light != null)
		{
			Debug.Log("e!!");
			// Fades toward black at alpha 39/255, starting from whatever colour the overlay has
			// now; HighLight fades the same overlay back to clear.
			StartCoroutine(YKFade.FadeImage(Light, duration, new Color(0, 0, 0, 39.0f/255.0f)));
		}
	}

	public void HighLight(float duration)
	{
		if (Light != null)
		{
			StartCoroutine(YKFade.FadeImage(Light, duration, new Color(0, 0, 0, 0.0f)));
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		// Starts the endless score-counting loop, which runs for the life of this component.
		StartCoroutine(RefreshPointText());
	}

	/// <summary>
	/// Shows the self font.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="num">Number.</param>
	public void ShowSelfFont(Transform parent, int num)
	{
	}

	/// <summary>
	/// 刷新分数
	/// </summary>
	/// <param name="point">分数</param>
	public void RefreshPoints(int point)
	{
		IsRefresh = true;
		TargetPoint = point;

		if (Point != null)
		{
			// The font shrinks as the number gets longer: 1,234,567 hits the >= 1000000 branch and
			// gets size 60, anything from 0 to 99,999 gets 90, and a negative score gets 42.
			if (TargetPoint >= 100000000)
			{
				Point.fontSize = 48;
			}
			else if (TargetPoint >= 10000000)
			{
				Point.fontSize = 53;
			}
			else if (TargetPoint >= 1000000)
			{
				Point.fontSize = 60;
			}
			else if (TargetPoint >= 100000)
			{
				Point.fontSize = 75;
			}
			else if (TargetPoint >= 0)
			{
				Point.fontSize = 90;
			}
			else
			{
				Point.fontSize = 42;
			}

		}
	}

	/// <summary>
	/// 刷新Coin
	/// </summary>
	/// <param name="coin">Coin</param>
	public void RefreshCoin(int coin)
	{
		if (Coin != null)
		{
			Coin.text = string.Format("" + coin, "");
		}
	}

	/// <summary>
	/// 刷新CoinGem
	/// </summary>
	/// <param name="coinGem">CoinGem</param>
	public void RefreshCoinGem(int coinGem)
	{
		if (CoinGem != null)
		{
			CoinGem.text = string.Format("" + coinGem, "");
		}
	}

	/// <summary>
	/// 刷新CoinGreen
	/// </summary>
	/// <param name="coinGreen">CoinGreen</param>
	public void RefreshCoinGreen(int coinGreen)
	{
		if (CoinGreen != null)
		{
			CoinGreen.text = string.Format("" + coinGreen, "");
		}
	}

	public IEnumerator RefreshPointText()
	{
		while (true)
		{
			if (IsRefresh == true)
			{
				// Climbs by 23 per frame, or by 123 while the game manager reports flying;
				// counting from 0 toward 100, the label shows 23, 46, 69, 92, then 100. The count
				// only rises, so a target below the current value is reached at once through the
				// clamp.
				CurrentPoint += (YKGameManager.Instance.IsFly ? 123 : 23);

				if (CurrentPoint >= TargetPoint)
					CurrentPoint = TargetPoint;

				// Setting the target to 0 snaps the shown value to 0 as well.
				if(TargetPoint==0)
					CurrentPoint=0;
				
				if (Point != null)
				{
					Point.text = CurrentPoint.ToString();
				}

			}

			yield return null;
		}
	}

	/// <summary>
	/// m_bIsBoxComplete is a lock that stays false while a strip animation runs; m_bIsCollection
	/// records which way the next toggle goes, and false means the next call pops.
	/// </summary>
	protected bool m_bIsBoxComplete = true;
	protected bool m_bIsCollection = false;

	/// <summary>
	/// Push and pop count their finished coroutines separately; an animation ends when its counter
	/// reaches 6 (five boxes plus the arrow), and the counter is then reset.
	/// </summary>
	protected int m_nPushCompeleteCount = 0;
	protected int m_nPopCompeleteCount = 0;

	/// <summary>
	/// Horizontal distance, in anchored UI units, that a box moves in each step.
	/// </summary>
	protected const float c_fBoxSpace = 120;

	public void CollectBox()
	{
		// Ignores taps while the previous slide is still running.
		if(!m_bIsBoxComplete)
			return;

		m_bIsBoxComplete = false;

		if (m_bIsCollection)
		{
			m_bIsCollection = false;

			//开始收集盒子
			PushBox(1);
		}
		else
		{
			m_bIsCollection = true;

			//开始收集盒子
			PopBox(1);
		}
	}

	public void PushBox(float duration)
	{
		// The rotation is started before the division, so it takes the full duration while each
		// box step gets a fifth of it.
		StartCoroutine(RotateDirection(duration));

		duration/=5;

		// Box i takes 5 - i steps: with duration 1, box 0 moves 5 x 120 = 600 units in 1 s and box
		// 4 moves 120 units in 0.2 s, so all five end together. BoxCollection needs at least six
		// children, with the sixth being the arrow.
		for (int i = 0; i < 5; i++)
		{
			StartCoroutine(PushOneBox(5 - i, duration, c_fBoxSpace, BoxCollection.GetChild(i).transform));
		}
	}

	public IEnumerator PushOneBox(int time, float duration, float delatX, Transform currentTransform)
	{
		Vector3 startPos = Vector3.zero;
		Vector3 endPos = Vector3.zero;

		Color c1 = new Color(255, 255, 255, 0);
		Color c2 = new Color(255, 255, 255, 1);

		for (int i = 0; i < time; i++)
		{
			// These checks stop the slide if this component is destroyed mid-animation; such an
			// early exit skips the counter increment at the end.
			if (this == null || this.gameObject == null)
			{
				yield break;
			}
			
			// The position is re-read at each step, so the steps add up from wherever the box
			// currently is.
			startPos = currentTransform.GetComponent<RectTransform>().anchoredPosition;
			endPos = new Vector3(startPos.x + delatX, startPos.y, 0.0f);

			float t = 0.0f;

			while (t < 1.0f)
			{
				Vector3 r = Vector3.Lerp(startPos, endPos, t);
				if (this == null || this.gameObject == null)
				{
					yield break;
				}
				currentTransform.GetComponent<RectTransform>().anchoredPosition = r;

				//透明度控制
				if (i == 0)
				{
					// Only the first step fades the box in from clear to opaque; later steps just
					// move it.
					Color c = Color.Lerp(c1, c2, t);
					if (this == null || this.gameObject == null)
					{
						yield break;
					}
					currentTransform.GetComponent<Image>().color = c;
				}

				yield return null;

				t += Time.deltaTime / duration;

			}
			if (i == 0)
			{
				if (this == null || this.gameObject == null)
				{
					yield break;
				}
				currentTransform.GetComponent<Image>().color = c2;
			}

			//补满差距
			if (this == null || this.gameObject == null)
			{
				yield break;
			}
			// Snaps to the exact end point, because the last frame applied a t below 1.
			currentTransform.GetComponent<RectTransform>().anchoredPosition = endPos;
		}

		m_nPushCompeleteCount++;

		if (m_nPushCompeleteCount == 6) //包括不同方向总计6个
		{
			m_nPushCompeleteCount = 0;

			//可以移动啦!!
			m_bIsBoxComplete = true;
		}
	}

	public void PopBox(float duration)
	{
		// Mirrors PushBox: the arrow turns back to 180 degrees and the boxes slide left by the
		// same step counts.
		StartCoroutine(RotateDirectionInverse(duration));

		duration/=5;

		for (int i = 0; i < 5; i++)
		{
			StartCoroutine(PopOneBox(5 - i, duration, c_fBoxSpace, BoxCollection.GetChild(i).transform));
		}
	}

	/// <summary>
	/// 旋转指向
	/// </summary>
	/// <returns>The direction.</returns>
	/// <param name="duration">Duration.</param>
	public IEnumerator RotateDirection(float duration)
	{
		// Turns the strip's sixth child from 180 to 0 degrees about Z over the whole duration.
		Quaternion qStart = Quaternion.Euler(new Vector3(0, 0, 180));
		Quaternion qEnd = Quaternion.Euler(new Vector3(0, 0, 0));

		Transform tran = BoxCollection.GetChild(5);

		float t = 0.0f;

		while (t < 1.0f)
		{
			Quaternion r = Quaternion.Lerp(qStart, qEnd, t);
			if (this.gameObject == null)
			{
				yield break;
			}
			tran.rotation = r;

			yield return null;

			t += Time.deltaTime / duration;
		}

		tran.rotation = qEnd;

		// Counts as one of the six push completions.
		m_nPushCompeleteCount++;

		if (m_nPushCompeleteCount == 6) //包括不同方向总计6个
		{
			Debug.Log("pushces");
			m_nPushCompeleteCount = 0;

			//可以移动啦!!
			m_bIsBoxComplete = true;
		}
	}

	/// <summary>
	/// 旋转指向
	/// </summary>
	/// <returns>The direction.</returns>
	/// <param name="duration">Duration.</param>
	public IEnumerator RotateDirectionInverse(float duration)
	{
		Quaternion qStart = Quaternion.Euler(new Vector3(0, 0, 0));
		Quaternion qEnd = Quaternion.Euler(new Vector3(0, 0, 180));

		Transform tran = BoxCollection.GetChild(5);

		float t = 0.0f;

		while (t < 1.0f)
		{
			Quaternion r = Quaternion.Lerp(qStart, qEnd, t);
			if (this == null || this.gameObject == null)
			{
				yield break;
			}
			tran.rotation = r;

			yield return null;

			t += Time.deltaTime / duration;
		}

		tran.rotation = qEnd;

		m_nPopCompeleteCount++;

		if (m_nPopCompeleteCount == 6) //包括不同方向总计6个
		{
			m_nPopCompeleteCount = 0;

			//可以移动啦!!
			m_bIsBoxComplete = true;
		}

	}


	public IEnumerator PopOneBox(int time, float duration, float delatX, Transform currentTransform)
	{
		Vector3 currentPos = Vector3.zero;
		Vector3 targetPos = Vector3.zero;

		Color c1 = new Color(255, 255, 255, 1);
		Color c2 = new Color(255, 255, 255, 0);

		for (int i = 0; i < time; i++)
		{
			
			currentPos = currentTransform.GetComponent<RectTransform>().anchoredPosition;
			targetPos = new Vector3(currentPos.x - delatX, currentPos.y, 0.0f);

			float t = 0.0f;

			while (t < 1.0f)
			{
				Vector3 r = Vector3.Lerp(currentPos, targetPos, t);
				if (this == null || this.gameObject == null)
				{
					yield break;
				}
				currentTransform.GetComponent<RectTransform>().anchoredPosition = r;

				//透明度控制
                if (i == time-1)
				{
					// Pop fades only on the last step, the reverse of push, so each box vanishes
					// as it reaches its final slot.
					Color c = Color.Lerp(c1, c2, t);
					if (this == null || this.gameObject == null)
					{
						yield break;
					}
					currentTransform.GetComponent<Image>().color = c;
				}

				yield return null;

				t += Time.deltaTime / duration;

			}

			if (this == null || this.gameObject == null)
			{
				yield break;
			}

			if (i == time-1)
			{
				currentTransform.GetComponent<Image>().color = c2;
			}

			//补满差距
			currentTransform.GetComponent<RectTransform>().anchoredPosition = targetPos;
		}

		m_nPopCompeleteCount++;

		if (m_nPopCompeleteCount == 6) //包括不同方向总计6个
		{
			m_nPopCompeleteCount = 0;

			//可以移动啦!!
			m_bIsBoxComplete = true;
		}
	}
}
