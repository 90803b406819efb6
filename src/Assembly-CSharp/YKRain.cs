/*
 * Spawns falling rain drops while rain is on. StartRain and StopRain toggle the flag. While it is
 * set, Update adds up RainTime and, each time it passes RainDurationTime, spawns a burst of small,
 * medium and large YKRainPoint instances. Each instance runs its own CreateRain coroutine, started
 * on this component.
 */
using UnityEngine;

/// <summary>
/// Weather effect.
/// </summary>
public class YKRain : MonoBehaviour
{
	protected bool m_bIsRaining;

	public float RainTime
	{
		get;
		set;
	}

	protected float RainDurationTime = 0.5f;

	public YKRainPoint RainPointPerfabS;

	public YKRainPoint RainPointPerfabM;

	public YKRainPoint RainPointPerfabL;

	public void Awake()
	{
	}

	public void StartRain()
	{
		m_bIsRaining = true;
	}

	public void Update()
	{
		if (m_bIsRaining)
		{
			RainTime += Time.deltaTime;	

			// With 0.5 s, a burst comes about twice a second; StopRain resets the timer, so the
			// next StartRain waits a full interval.
			if (RainTime > RainDurationTime)
			{
				RainTime = 0;

				// Integer Random.Range excludes its upper bound: 5 or 6 small, 3 or 4 medium and 1
				// or 2 large drops, 9 to 12 per burst.
				int randAmountS = Random.Range(5, 7);

				for (int i = 0; i < randAmountS; i++)
				{
					float duration = Random.Range(3f, 4f);
					float delay = Random.Range(0, 0.3f);
					YKRainPoint rainPoint = Instantiate(RainPointPerfabS);
					StartCoroutine(rainPoint.CreateRain(duration, delay));
				}

				int randAmountM = Random.Range(3, 5);

				for (int i = 0; i < randAmountM; i++)
				{
					float duration = Random.Range(2.8f, 3.5f);
					float delay = Random.Range(0.3f, 0.7f);
					YKRainPoint rainPoint = Instantiate(RainPointPerfabM);
					StartCoroutine(rainPoint.CreateRain(duration, delay));
				}

				int randAmountL = Random.Range(1, 3);

				for (int i = 0; i < randAmountL; i++)
				{
					float duration = Random.Range(2f, 2.5f);
					float delay = Random.Range(0.6f, 1.5f);
					YKRainPoint rainPoint = Instantiate(RainPointPerfabL);
					StartCoroutine(rainPoint.CreateRain(duration, delay));
				}
			}
		}
	}

	public void StopRain()
	{
		m_bIsRaining = false;
		RainTime = 0;
	}
}
