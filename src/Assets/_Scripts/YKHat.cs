/*
 * Positions the hat worn by the player and swaps its sprite. WearHat needs the SpriteRenderer
 * cached in Awake; it stores the chosen sprite and moves the hat to a local offset that depends on
 * the hat type. JumpFallHat swaps some types to a second sprite during a fall, and StayHat puts
 * the stored sprite back. ChangeMe works on a UI Image child instead.
 */
using UnityEngine;
using UnityEngine.UI;
using YKEnum;

public class YKHat : MonoBehaviour {

	public YKEnum.PlayerHatType HatType;

	/// <summary>
	/// Local offset from the wearer, chosen by WearHat; it starts at zero.
	/// </summary>
	protected Vector3 m_vStayPos;

	public YKHat()
	{
		
	}

	public void Awake()
	{
		m_pHatSpriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void ChangeMe (int _hatType) {
		HatType = (YKEnum.PlayerHatType)_hatType;
        // Sizes the first child's Image to its sprite's native pixel size and then halves it, so a
        // 100x80 sprite ends at 50x40.
        var img = transform.GetChild(0).GetComponent<Image>();
        img.SetNativeSize();
        var r = img.GetComponent<RectTransform>();
        r.sizeDelta = r.sizeDelta * 0.5f;
	}

	public void TapMe()
	{
		
	}

	public void HiddenMe()
	{
		gameObject.SetActive(false);
	}

	protected SpriteRenderer m_pHatSpriteRenderer;

	/// <summary>
	/// The m_p sprite.
	/// </summary>
	protected Sprite m_pSprite;

	/// <summary>
	/// 戴帽子
	/// 按帽子类型设置位置
	/// </summary>
	public void WearHat(YKEnum.PlayerHatType type, Sprite sprite)
	{
		// Kept so that StayHat can restore it after JumpFallHat has swapped the sprite.
		m_pSprite = sprite;
		m_pHatSpriteRenderer.sprite = sprite;
		HatType = type;

		// Types not listed here keep the offset from the previous call, which is zero at first.
		switch (type)
		{
			case (YKEnum.PlayerHatType.TouKui):
				m_vStayPos = new Vector3(0f, 0.88f, 0); 
				break;
			case (YKEnum.PlayerHatType.Korean)://红秀才
				m_vStayPos = new Vector3(0, 0.22f, 0);
				break;
			case (YKEnum.PlayerHatType.Leifen):
				m_vStayPos = new Vector3(0, 0.3f, 0);
				break;
			case (YKEnum.PlayerHatType.King):
				m_vStayPos = new Vector3(0, 0.3f, 0);
				break;
			case (YKEnum.PlayerHatType.Chrisimas):
				m_vStayPos = new Vector3(-0.2f, 0.3f, 0);
				break;
			case (YKEnum.PlayerHatType.Party):
				m_vStayPos = new Vector3(0, 0.8f, 0);
				break;
			case (YKEnum.PlayerHatType.Bear):
				m_vStayPos = new Vector3(-0.08f, 0.36f, 0);
				break;
			case (YKEnum.PlayerHatType.GrandPa):
				m_vStayPos = new Vector3(-0.02f, 0.28f, 0);
				break;
			case (YKEnum.PlayerHatType.Monkey):
				m_vStayPos = new Vector3(-0.03f, 0.13f, 0);
				break;
			case (YKEnum.PlayerHatType.Cactus):
				m_vStayPos = new Vector3(0, -0.56f, 0);
				break;
			case (YKEnum.PlayerHatType.Light):
				m_vStayPos = new Vector3(-0.04f, 0.29f, 0);
				break;
			case (YKEnum.PlayerHatType.Mojo):
				m_vStayPos = new Vector3(-0.04f, 0.305f, 0);
				break;
			case (YKEnum.PlayerHatType.Rabbit):
				m_vStayPos = new Vector3(-0.23f, 0.47f, 0);
				break;
			case (YKEnum.PlayerHatType.Solider):
				m_vStayPos = new Vector3(0.03f, 0.12f, 0);
				break;
			case (YKEnum.PlayerHatType.Snow):
				m_vStayPos = new Vector3(0, 0.05f, 0);
				break;
			case (YKEnum.PlayerHatType.Bucket):
				m_vStayPos = new Vector3(-0.09f, 0.36f, 0);
				break;
		}

		transform.localPosition = m_vStayPos;
	}

	/// <summary>
	/// 跳跃行为相关
	/// </summary>
	public void JumpHat()
	{
		Sprite sprite = m_pHatSpriteRenderer.sprite;

		m_pHatSpriteRenderer.sprite = sprite;
	}

	/// <summary>
	/// 跳跃下落相关行为
	/// 头顶帽子按照规则发生变化
	/// </summary>
	public void JumpFallHat()
	{
		Sprite sprite = m_pHatSpriteRenderer.sprite;
		// Five types have a falling sprite in PlayerAllHat at indices 16 to 20. During play the
		// list comes from the game manager; when no game manager exists, it comes from the main
		// screen's player. All other types keep their current sprite.
		if(HatType == YKEnum.PlayerHatType.Cactus)
		{
			
			if(YKGameManager.Instance == null){
				sprite = YKMainScreen.Instance.m_pPlayer.PlayerAllHat[18];
			}else{
				sprite = YKGameManager.Instance.PlayerAllHat[18];
			}
		}

		if(HatType == YKEnum.PlayerHatType.Chrisimas)
		{
			if(YKGameManager.Instance == null){
				sprite = YKMainScreen.Instance.m_pPlayer.PlayerAllHat[17];
			}else{
				sprite = YKGameManager.Instance.PlayerAllHat[17];
			}
		}

		if(HatType == YKEnum.PlayerHatType.TouKui)
		{
			if(YKGameManager.Instance == null){
				sprite = YKMainScreen.Instance.m_pPlayer.PlayerAllHat[16];
			}else{
				sprite = YKGameManager.Instance.PlayerAllHat[16];
			}
		}

		if(HatType == YKEnum.PlayerHatType.Snow)
		{
			if(YKGameManager.Instance == null){
				sprite = YKMainScreen.Instance.m_pPlayer.PlayerAllHat[19];
			}else{
				sprite = YKGameManager.Instance.PlayerAllHat[19];
			}
		}

		if(HatType == YKEnum.PlayerHatType.Bucket)
		{
			if(YKGameManager.Instance == null){
				sprite = YKMainScreen.Instance.m_pPlayer.PlayerAllHat[20];
			}else{
				sprite = YKGameManager.Instance.PlayerAllHat[20];
			}
		}
		m_pHatSpriteRenderer.sprite = sprite;
	}

	/// <summary>
	/// 跳跃下落相关行为结束
	/// 头顶帽子复原
	/// </summary>
	public void StayHat()
	{
		m_pHatSpriteRenderer.sprite = m_pSprite; 
	}
}
