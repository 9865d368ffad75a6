using System;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem.Message
{
    /// <summary>
    /// 应用消息的基类
    /// </summary>
    [Serializable]
    public abstract class AppBaseMessage
    {
    }
}
