using System;

namespace Kingdee.BOS.Core.DataCenter
{
    /// <summary>
    /// 客户端请求信息（登录时过滤可见数据中心用）
    /// </summary>
    [Serializable]
    public class ClientRequestInformation
    {
    }
}
