/*
 * A serializable list of block entries, each an object type and a color code, stored in room
 * properties as JSON by GetStoreFangKuai and SaveStoreFangKuaiForSelf.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FangKuaiStore
{
    // 方块集合
    public List<FangKuaiInfo> fangKuaiInfoList = new List<FangKuaiInfo>();
}

/// <summary>
/// 方块信息
/// </summary>
[System.Serializable]
public class FangKuaiInfo
{
    // 对象类型(1.方块 2.爆炸球)
    public int objectType;
    // 颜色类型(1.红色、2.黄色、3.蓝色、4.绿色)
    public int colorType;

    /// <summary>
    /// JsonUtility writes the public fields, not these properties, so the JSON keys are objectType
    /// and colorType.
    /// </summary>
    public int ObjectType
    {
        get { return objectType; }
        set { objectType = value; }
    }

    public int ColorType
    {
        get { return colorType; }
        set { colorType = value; }
    }
}
