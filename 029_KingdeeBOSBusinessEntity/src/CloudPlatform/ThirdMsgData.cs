using System;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    /// <summary>
    /// 第三方消息数据
    /// </summary>
    [Serializable]
    public class ThirdMsgData
    {
    }
}
