/*
 * Drives a flying monster through a fixed attack run, started by calling StartFlyOut after Awake
 * has cached both renderers. The run is a single coroutine. The monster glides from where it is to
 * a given center, swaps to the Monster sorting layer and sways side to side for two seconds. It
 * then dives once toward the player's position at that moment, with x clamped to the given range,
 * and climbs until it leaves the camera view, where it destroys itself. Touching the player plays
 * a sound and kills them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKMonsterFly : YKMonster
{
    protected Vector3 holeCenter;
    protected Vector3 startPos;
    protected float SpeedToHoleCenter = 0.3f, SpeedToAttack = 0.5f, SpeedToLeave = 0.5f;
    protected SpriteRenderer spriteRenderer2;
    public override void Awake()
    {
        base.Awake();
        AllowDialogue = false;
        CanFlip = true;
        // The monster needs at least two children, and the renderer on child 0 and the one on
        // child 1 are both re-layered during the run.
        spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        spriteRenderer2= transform.GetChild(1).GetComponent<SpriteRenderer>();
    }    

    public override void TriggerPlayer()
    {
        // Sound clip index 5 is played at the monster's own position before the player's death is
        // triggered.
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKGameManager.Instance.SoundClip[5], transform.position);
        YKGameManager.Instance.Player.HurtDead();
    }

    public void StartFlyOut(Vector3 center, float minX, float maxX)
    {
        // Both sprites are drawn on the Platform layer during the fly-out and are moved to Monster
        // once the center is reached.
        spriteRenderer.sortingLayerName = "Platform";
        spriteRenderer.sortingOrder = 2;
        spriteRenderer2.sortingLayerName = "Platform";
        spriteRenderer2.sortingOrder = 2;
        holeCenter = center;
        // The start point is captured here so the first leg of FlyAttack interpolates from the
        // spawn position.
        startPos = transform.position;        
        StartCoroutine(FlyAttack(minX, maxX));
    }

    public IEnumerator FlyAttack(float minX, float maxX)
    {
        // This is a speed in units per second, so the frame fraction is elapsed time × speed /
        // distance; for example, a 4-unit trip at speed 2 finishes in 2 seconds.
        SpeedToHoleCenter = 2;
        float startTime = Time.time;
        Vector3 endPos = holeCenter;
        float frac = 0;
        float distance = Vector3.Distance(startPos, endPos);
        while (frac < 1)
        {
            float dist = (Time.time - startTime) * SpeedToHoleCenter;
            frac = dist / distance;
            // Vector3.Lerp clamps the fraction to 1, so the last frame's overshoot lands exactly
            // on the end point.
            transform.position = Vector3.Lerp(startPos, endPos, frac);
            yield return null;
        }
        SpeedToAttack = 6;
        // The position is snapped to the exact center so the sway is measured from it.
        transform.position = endPos;
        spriteRenderer.sortingLayerName = "Monster";
        spriteRenderer2.sortingLayerName = "Monster";
        SpeedToLeave = 10;


        bool loop = true;
        startPos = transform.position;
        bool directionRight = true;
        startTime = Time.time;
        while (loop)
        {
            // The sway reverses once x passes 1.2 units either side of the center, so it can
            // overshoot by one frame's step at 10 units/s. z is set from the frame time rather
            // than kept.
            if (transform.position.x > startPos.x + 1.2f)
            {
                directionRight = false;
            }
            if (transform.position.x < startPos.x - 1.2f)
            {
                directionRight = true;
            }
            if (directionRight)
            {
                transform.position = new Vector3(transform.position.x + Time.deltaTime * SpeedToLeave,
                    transform.position.y, Time.deltaTime * 0.1f);
            }
            else
            {
                transform.position = new Vector3(transform.position.x - Time.deltaTime * SpeedToLeave,
                    transform.position.y, Time.deltaTime * 0.1f);
            }
            // The sway ends after 2 seconds of game time, whatever direction the monster is
            // moving.
            if (Time.time - startTime > 2)
            {
                loop = false;
            }

            yield return null;
        }

        

        endPos = YKGameManager.Instance.Player.transform.position;
        // The player's position is read only once. Its x is clamped into [minX, maxX] and z is set
        // to 0; with the player at x 7 and maxX 5, the dive aims at x 5.
        endPos = new Vector3(Mathf.Max(Mathf.Min(maxX,endPos.x),minX), endPos.y, 0);

        startPos = transform.position;
        startTime = Time.time;
        frac = 0;
        distance = Vector3.Distance(startPos, endPos);
        while (frac < 1)
        {
            float dist = (Time.time - startTime) * SpeedToAttack;
            frac = dist / distance;
            transform.position = Vector3.Lerp(startPos, endPos, frac);
            yield return null;
        }

        // The exit climb runs at 4 units/s straight up, and its only way out is leaving the camera
        // bounds.
        SpeedToLeave = 4;
        while (true)
        {
            float y = transform.position.y + Time.deltaTime * SpeedToLeave;
            transform.position = new Vector3(transform.position.x, y, 0);
            
            if (YKCameraController.OutCameraBounds(transform.position))
            {
                Destroy(gameObject);
                yield break;
            }
            yield return null;
        }
    }
}
