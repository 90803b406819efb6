using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 冒险伙伴 (the crab partner on the hat page), laid out like YKHatBox:
/// child 3 the lock, child 4 the prices (RedCoinNum, GreenCoinNum, GemCoinNum).
/// </summary>
public class YKItem : MonoBehaviour
{
    private Transform lockIcon;
    private Transform coin;
    [HideInInspector]
    public bool isLock;
    private int coinCost;
    private int coinGreenCost;
    private int coinGemCost;

    void Awake()
    {
        lockIcon = transform.GetChild(3);
        coin = transform.GetChild(4);
        // Prices come from the label text, so the labels set the real cost; a label that isn't an
        // integer makes int.Parse throw here.
        coinCost = int.Parse(coin.Find("RedCoinNum").GetComponent<Text>().text);
        coinGreenCost = int.Parse(coin.Find("GreenCoinNum").GetComponent<Text>().text);
        coinGemCost = int.Parse(coin.Find("GemCoinNum").GetComponent<Text>().text);
    }

    /// <summary>
    /// Lock and UnLock always switch the lock icon and the price block together, so prices show
    /// only while locked.
    /// </summary>
    public void Lock()
    {
        isLock = true;
        lockIcon.gameObject.SetActive(true);
        coin.gameObject.SetActive(true);
    }

    public void UnLock()
    {
        isLock = false;
        lockIcon.gameObject.SetActive(false);
        coin.gameObject.SetActive(false);
    }

    // Button tap: offers to buy the partner while locked and affordable.
    public void TapSelect()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1.0f);
        // The buy box opens only when locked and all three balances cover their prices; otherwise
        // the tap only clicks.
        if (isLock && YKPersistentSingleton<YKFreeman>.Instance.Coin >= coinCost && YKPersistentSingleton<YKFreeman>.Instance.CoinGreen >= coinGreenCost && YKPersistentSingleton<YKFreeman>.Instance.CoinGem >= coinGemCost)
        {
            YKMainScreen.Instance.ShowBuyBox(coinCost, coinGreenCost, coinGemCost, this);
        }
    }
}
