/*
 * Starts an operation's message-rule action either on the caller's thread, through ExecuteAction,
 * or on a background worker, through AsyncExecuteAction. The async path drops the request silently
 * in three cases: the action data lacks required values, the system setting disables operation
 * actions, or the rule service reports no enabled rule for the form or for the operation at
 * AfterExecuteOperationTransaction. Only after all these checks pass is an OperationActionTask
 * built and queued.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Opreration
{
    /// <summary>
    /// 操作行为服务类
    /// </summary>
    public class OperationActionService : IOperationActionService
    {
        /// <summary>
        /// 执行一个操作行为
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationActionData"></param>
        public void ExecuteAction(Context ctx, OperationActionData operationActionData)
        {
            // No checks are made here; Run itself still asks the rule service whether the
            // operation is enabled before matching.
            OperationActionTask task = new OperationActionTask(ctx, operationActionData);
            task.Run();
        }

        /// <summary>
        /// 异步执行一个操作行为
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationActionData"></param>
        public void AsyncExecuteAction(Context ctx, OperationActionData operationActionData)
        {
            // These checks mirror the ones in OperationActionTask.AsyncRun but return instead of
            // throwing, so AsyncRun's argument exceptions are not reached from this path.
            if (operationActionData == null)
            {
                return;
            }

            if (StringUtils.IsEmpty(operationActionData.FormId))
            {
                return;
            }

            if (StringUtils.IsEmpty(operationActionData.PKIds))
            {
                return;
            }

            if (StringUtils.IsEmpty(operationActionData.OperationCode))
            {
                return;
            }

            if (operationActionData.OperationId <= 0)
            {
                return;
            }

            IMessageCenterSettingService cacheService = ServiceFactory.GetService<IMessageCenterSettingService>(ctx);
            bool isEnabledOperationAciton = cacheService.IsEnabledOperationAction(ctx);
            if (!isEnabledOperationAciton)
            {
                return;
            }

            
            IMessageRuleServcie messageRuleServcie = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            // This call passes only the form id, so the type-level rule state is checked before
            // the operation-specific check below.
            bool isEnablerd= messageRuleServcie.IsEnabledRule(ctx, operationActionData.FormId);
            if (!isEnablerd)
            {
                return;
            }

           
            bool isEnabledOperation = messageRuleServcie.IsEnabledRule(ctx, operationActionData.FormId, operationActionData.OperationCode, OperationEvent.AfterExecuteOperationTransaction);
            if (!isEnabledOperation)
            {
                return;
            }

            OperationActionTask task = new OperationActionTask(ctx, operationActionData);
            task.AsyncRun();
        }
    }
}
