/*
 * Picks the controller that decides whether a user may receive a message item and be notified of
 * it. When the app setting _isEnabledUserMsgController reads "false", Create returns a controller
 * that allows everything; otherwise it returns UserMessageReceiveControllerV2, built with the
 * context.
 */
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Controller
{
    /// <summary>
    /// Both checks return true whatever item is passed, so no message is filtered and every message
    /// is notified.
    /// </summary>
    public class EmptyUserMessageReceiveController : IUserMessageReceiveController
    {
        public bool IsCanNotify(MessageItemEntityInfo messageItemEntityInfo)
        {
            return true;
        }

        public bool IsCanReceive(MessageItemEntityInfo messageItemEntityInfo)
        {
            return true;
        }
    }
    /// <summary>
    /// 消息中心用户决定是否接收消息控制器工厂类
    /// </summary>
    public class UserMessageReceiveControllerFactory
    {
        /// <summary>
        /// 创建消息接收控制器实现类
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public IUserMessageReceiveController Create(Context ctx)
        {
            // The string comparison is case-sensitive, so only the exact value "false" switches to
            // the allow-all controller; "False", any other value or a missing configuration all
            // keep V2.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_isEnabledUserMsgController")
                == "false")
            {
                return new EmptyUserMessageReceiveController();
            }
            return new UserMessageReceiveControllerV2(ctx);
        }
    }
}
