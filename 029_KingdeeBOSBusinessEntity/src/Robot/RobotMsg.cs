using System;

namespace Kingdee.BOS.BusinessEntity.Robot
{
    /// <summary>
    /// 发往云端机器人的消息，暂存在会话的 "RobotMsgs" 列表中
    /// </summary>
    [Serializable]
    public class RobotMsg
    {
    }
}
