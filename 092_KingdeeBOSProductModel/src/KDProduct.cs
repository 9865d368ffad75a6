using System;

namespace Kingdee.BOS.ProductModel
{
    /// <summary>
    /// 产品型号（许可、用户等信息）（管理中心代理原样收发；成员由使用它的上层部件补齐）
    /// </summary>
    [Serializable]
    public class KDProduct
    {
    }
}
