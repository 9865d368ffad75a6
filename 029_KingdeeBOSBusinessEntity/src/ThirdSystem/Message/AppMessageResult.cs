using System;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem.Message
{
    /// <summary>
    /// 应用消息发送结果
    /// </summary>
    [Serializable]
    public class AppMessageResult
    {
    }
}
