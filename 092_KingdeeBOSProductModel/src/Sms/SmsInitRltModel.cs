using System;

namespace Kingdee.BOS.ProductModel.Sms
{
    /// <summary>
    /// 短信初始化结果（管理中心代理原样收发；成员由使用它的上层部件补齐）
    /// </summary>
    [Serializable]
    public class SmsInitRltModel
    {
    }
}
