using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.App.MessageCenter.Controller
{
    /// <summary>
    /// 消息规则控制器接口
    /// </summary>
    public interface IMessageRuleController
    {
        /// <summary>
        /// 当前业务对象是否启用预警（未启用操作动作）
        /// </summary>
        /// <param name="ctx">环境</param>
        /// <param name="strObjectTypeId">关联单据业务对象Id</param>
        /// <returns>启用情况</returns>
        bool IsEnabledRule(Context ctx, string strObjectTypeId, OperationEvent operactionEvent = OperationEvent.None);

        /// <summary>
        /// 当前业务对象是否启用预警（启用操作动作）
        /// </summary>
        /// <param name="ctx">环境</param>
        /// <param name="strObjectTypeId">关联单据业务对象Id</param>
        /// <param name="strOperationCode">操作编码</param>
        /// <param name="operactionEvent">操作动作</param>
        /// <returns>启用情况</returns>
        bool IsEnabledRule(Context ctx, string strObjectTypeId, string strOperationCode, OperationEvent operactionEvent  = OperationEvent.AfterEvent);
    }
}
