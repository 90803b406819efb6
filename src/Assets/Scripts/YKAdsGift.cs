using UnityEngine;
using System.Collections;

/// <summary>
/// 礼物盒: in game on a platform, at home on the shelf.
/// Opens once on a tap and gives green coins.
/// </summary>
public class YKAdsGift : MonoBehaviour
{
    [HideInInspector]
    public bool InHome;

    public bool IsOpen { get; set; }

    // Shown time of the "+coins" label, as YKGameManager.GoToHome does.
    protected const float c_fShowCoinDuration = 2.0f;

    public void OpenAdsGift()
    {
        if (!IsOpen)
        {
            IsOpen = true;
            YKPersistentSingleton<YKFreeman>.Instance.OpenAdsGiftTime++;
            YKGUIManager.Instance.ShowAdsAddToDisappear(Random.Range(10, 21), c_fShowCoinDuration);
            StartCoroutine(YKFade.FadeSprite(GetComponent<SpriteRenderer>(), c_fShowCoinDuration, new Color(1, 1, 1, 0)));
            Destroy(gameObject, c_fShowCoinDuration); // gone after its fade: a later press there is an ordinary one

            if (!InHome && !YKPersistentSingleton<YKFreeman>.Instance.OpenGiftAlert)
            {
                YKGameManager.Instance.OpenGiftAlertMethod();
            }
        }

        if (!InHome)
        {
            YKGameManager.Instance.StartCoroutine(WaitRecoverGame()); // outlives the box
        }
    }

    // The tap stopped the player (YKPlayerController.CheckAdsGift): give the game back
    // once the finger is up, so that this tap does not turn into a jump.
    IEnumerator WaitRecoverGame()
    {
        while (Input.GetMouseButton(0))
        {
            yield return null;
        }
        YKGameManager.Instance.RecoverGame();
    }
}
