using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Controller
{
    /// <summary>
    /// 用户消息控制器接口
    /// </summary>
    public interface IUserMessageReceiveController
    {
        /// <summary>
        /// 是否可以通知消息信息
        /// </summary>
        /// <param name="messageItemEntityInfo">用户消息信息</param>
        /// <returns>false-不符合消息规则，true-符合消息规则</returns>
        bool IsCanNotify(MessageItemEntityInfo messageItemEntityInfo);

        /// <summary>
        /// 当前用户是否能接收消息
        /// </summary>
        /// <param name="messageItemEntityInfo">用户消息信息</param>
        /// <returns>false-不符合消息规则，true-符合消息规则</returns>
        bool IsCanReceive(MessageItemEntityInfo messageItemEntityInfo);
    }
}
