using System;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem.MessageLog
{
    /// <summary>
    /// 第三方平台消息发送日志
    /// </summary>
    [Serializable]
    public class LogInfo
    {
    }
}
