using System;

namespace Kingdee.BOS.ProductModel
{
    /// <summary>
    /// 租借许可的移动设备信息（管理中心代理原样收发；成员由使用它的上层部件补齐）
    /// </summary>
    [Serializable]
    public class MobileDevice
    {
    }
}
