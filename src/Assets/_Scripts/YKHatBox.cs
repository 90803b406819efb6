/*
 * One shop slot for a hat, which shows a locked, unlocked or selected state and handles taps.
 * Awake finds the slot's parts by child index and reads its three prices from the price labels. A
 * tap on a locked slot either opens the main screen's buy dialog or briefly shows an alert. A tap
 * on an unlocked slot resets its siblings and makes this hat the player's hat.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using YKEnum;

public class YKHatBox : MonoBehaviour {
	private Transform select;
    private Transform unSelect;
	private YKHatPet pet;
    private Transform lockIcon;
	private Transform buyBox;
	private Transform coin;
    [HideInInspector]
    public bool isLock;
	private int coinCost;
	private int coinGreenCost;
	private int coinGemCost;
    private bool isSelect;
	void Awake()
	{
		// The child order is fixed: 0 selected frame, 1 unselected frame, 2 pet holder, 3 lock
		// icon, 4 price panel, 5 alert.
		select = transform.GetChild(0);
        unSelect = transform.GetChild(1);
		pet = transform.GetChild(2).GetChild(0).GetComponent<YKHatPet>();
        lockIcon=transform.GetChild(3);
		buyBox = transform.GetChild(5);
		coin = transform.GetChild(4);
		// Prices are parsed from the label text; int.Parse throws if any label is not a whole
		// number.
		coinCost = int.Parse(transform.GetChild(4).Find("RedCoinNum").GetComponent<Text>().text);
		coinGreenCost = int.Parse(transform.GetChild(4).Find("GreenCoinNum").GetComponent<Text>().text);

		coinGemCost = int.Parse(transform.GetChild(4).Find("GemCoinNum").GetComponent<Text>().text);

	}

    public void Select (int index) {
		isSelect = true;
		// Stores the hat choice in YKFreeman, using the index as a PlayerHatType value.
		YKPersistentSingleton<YKFreeman>.Instance.PlayerHat = (YKEnum.PlayerHatType)index;
		select.gameObject.SetActive(true);
		unSelect.gameObject.SetActive(false);
        lockIcon.gameObject.SetActive(false);
		if(pet != null)
		{
			pet.StartJump();
		}
    }

    public void Lock()
	{
		isLock = true;
		buyBox.gameObject.SetActive(false);
		select.gameObject.SetActive(false);
		unSelect.gameObject.SetActive(true);
		lockIcon.gameObject.SetActive(true);
		coin.gameObject.SetActive(true);
	}

	public void UnLock()
	{
		isLock = false;
		// Clearing isSelect lets TapSelect choose this slot again.
		isSelect = false;
		select.gameObject.SetActive(false);
		unSelect.gameObject.SetActive(true);
		lockIcon.gameObject.SetActive(false);
		buyBox.gameObject.SetActive(false);
		coin.gameObject.SetActive(false);
		if(pet != null)
		{
			pet.EndJump();
		}
	}

	IEnumerator ShowAlertBuyBox()
	{
		buyBox.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		buyBox.gameObject.SetActive(false);
	}

	public void TapSelect(int index)
	{
		YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1.0f);
		if(isSelect)
		{
			return;
		}
		if (isLock)
		{
			// Buying is offered only when all three balances cover their prices and the hat is
			// neither King nor Leifen; those two always get the alert.
			if(YKPersistentSingleton<YKFreeman>.Instance.Coin >= coinCost&&YKPersistentSingleton<YKFreeman>.Instance.CoinGreen >= coinGreenCost&&YKPersistentSingleton<YKFreeman>.Instance.CoinGem >= coinGemCost&&index!=(int)YKEnum.PlayerHatType.King&&index!=(int)YKEnum.PlayerHatType.Leifen)
			{
				YKMainScreen.Instance.ShowBuyBox(coinCost,coinGreenCost,coinGemCost, index,this);
			}
			else
			{
				StartCoroutine(ShowAlertBuyBox());
			}
		}
		else
		{
			// Loops up to childCount - 1, so the parent's last child is skipped; only unlocked
			// boxes are reset before this one is selected.
			for (int i = 0; i < transform.parent.childCount-1; i++)
			{
				YKHatBox box = transform.parent.GetChild(i).GetComponent<YKHatBox>();
				if (box!=null&&!box.isLock)
				{
					box.UnLock();
				}
			}
			Select (index);
		}

	}
}
