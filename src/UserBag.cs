using System;

/// <summary>
/// Bag entry from the login reply; field types must match the incoming values.
/// </summary>
[Serializable]
public class UserBag
{
    public int goodCode;//物品编码
    public string goodImg;//物品图片名称
    public int goodType;//物品类型
    public int isTake;//是否佩戴
    public int price;//物品价格
    public int discountPrice;//折扣价格，0不打折
    public bool has;//是否已拥有
}
