using System;

namespace Kingdee.BOS.DataEntity
{
    /// <summary>
    /// 消息框内嵌的一条信息（例如消息中的链接按钮）
    /// </summary>
    [Serializable]
    public class MsgInnerInfo
    {
    }
}
