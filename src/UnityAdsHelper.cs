using UnityEngine;

/// <summary>
/// 广告组件（代码中没有调用它的成员）
/// </summary>
public class UnityAdsHelper : MonoBehaviour
{
}
