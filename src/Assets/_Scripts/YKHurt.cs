/*
 * Reacts when a collider tagged Player enters the trigger while the game manager reports no
 * flying: it calls Vibration.Vibrate(100) and plays sound clip 14.
 */
using UnityEngine;

public class YKHurt : MonoBehaviour {

	private bool isBroken;

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if(collision.tag == "Player" && !YKGameManager.Instance.IsFly)
		{ 
      Vibration.Vibrate(100);
			if(YKGameManager.Instance.UseSnow){
				YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[14], transform.position, 1.0f);
				//锤石头啦
				if(YKGameManager.Instance.Player!=null){ 
					YKGameManager.Instance.Player.StartDefine();
                }
            }
			else if(!isBroken)
			{
				YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[14], transform.position, 1.0f);
				YKPlayerController player = collision.GetComponent<YKPlayerController>();
				player.HurtDead();
			}
			// This is set after either branch, so once a UseSnow hit has gone through StartDefine,
			// this object can no longer kill.
			isBroken = true;
			return;
		}
	}
}
