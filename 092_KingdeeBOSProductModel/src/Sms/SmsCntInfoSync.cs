using System;

namespace Kingdee.BOS.ProductModel.Sms
{
    /// <summary>
    /// 同步到业务站点的短信条数信息（管理中心代理原样收发；成员由使用它的上层部件补齐）
    /// </summary>
    [Serializable]
    public class SmsCntInfoSync
    {
    }
}
