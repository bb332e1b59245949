using UnityEngine;

/// <summary>
/// 序列帧动画组件（代码中没有调用它的成员）
/// </summary>
public class UGUISpriteAnimation : MonoBehaviour
{
}
