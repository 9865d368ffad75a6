using System;

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 发往云之家的消息的基类
    /// </summary>
    [Serializable]
    public abstract class AbstractXTMessage
    {
    }
}
