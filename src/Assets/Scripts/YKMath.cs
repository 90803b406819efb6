/*
 * Small static helpers for random probability checks, near-zero float tests and picking a random
 * point on a rectangle's border.
 */
using UnityEngine;

public static  class YKMath
{
    /// <summary>
    /// 将输入的百分比转化为一个布尔值，判断是否满足该概率
    /// </summary>
    /// <param name="chance">0 &lt; chance &lt; 1</param>
    public static bool Chance(float chance)
    {
        // The probability is scaled to a percentage and compared with an integer from 0 to 99. For
        // example, 0.5 becomes 50, which is true for 50 of the 100 possible values.
        chance *= 100;
        return Random.Range(0, 100) < chance;
    }


    /// <summary>
    /// 判断float是否为0
    /// </summary>
    public static bool IsEqualToZero(float num)
    {
        // The tolerance is 0.0001 in absolute value.
        return Mathf.Abs(num) <= 0.0001f;
    }

    public static Vector2 RandomRectPoint(Rect rect)
    {
        Vector2 targetPos = Vector2.zero;
        // Picks a distance along the perimeter and walks the edges in order: the bottom from left
        // to right, the right side upward, the top from left to right, then the left side upward.
        // For example, on a 4 by 2 rect a length of 5 lands 1 unit up the right edge.
        float sum = (rect.width + rect.height) * 2;
        float randomLength = UnityEngine.Random.Range(0, sum);

        float net = 0;
      if (randomLength <= rect.width)
        {
            net = randomLength;
            targetPos = new Vector2(rect.center.x - rect.width / 2 + net, rect.center.y - rect.height / 2);
        }
        else if (randomLength <= rect.width + rect.height)
        {
            net = randomLength - rect.width;
            targetPos = new Vector2(rect.center.x + rect.width / 2, rect.center.y - rect.height /2 + net);

        }
        else if (randomLength <= rect.width + rect.height + rect.width)
        {
            net = randomLength - rect.width - rect.height;
            targetPos = new Vector2(rect.center.x - rect.width / 2 + net, rect.center.y + rect.height / 2);

        }
        else
        {
            net = randomLength - rect.width - rect.height - rect.width;
            targetPos = new Vector2(rect.center.x - rect.width / 2, rect.center.y - rect.height / 2 + net);

        }
        return targetPos;

    }

}
