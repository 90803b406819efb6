using UnityEngine;

/// <summary>
/// 雪怪护盾: the snow shield shown on the player while the snow monster guards him.
/// YKGameManager creates and removes it; it has no behaviour of its own.
/// </summary>
public class YKDefine : MonoBehaviour
{
}
