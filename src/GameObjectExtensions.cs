using UnityEngine;

/// <summary>
/// GameObject 扩展方法
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// 物体自身是否激活
    /// </summary>
    public static bool GetActive(this GameObject go)
    {
        return go.activeSelf;
    }
}
