using UnityEngine;

/// <summary>
/// 仙人掌子弹 (YKGameManager.BulletPerfab; nothing fires it yet).
/// </summary>
public class YKBullet : MonoBehaviour
{
}
