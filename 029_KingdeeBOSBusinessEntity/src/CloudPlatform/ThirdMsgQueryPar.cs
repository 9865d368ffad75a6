using System;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    /// <summary>
    /// 第三方消息查询参数
    /// </summary>
    [Serializable]
    public class ThirdMsgQueryPar
    {
    }
}
