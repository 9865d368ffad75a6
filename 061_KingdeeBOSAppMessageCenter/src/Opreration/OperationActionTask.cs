/*
 * Runs message-rule matching for the records touched by one business-object operation. AsyncRun
 * validates the action data and throws ArgumentNullException on bad input. It then checks the
 * system switch and the operation's rule state, and queues AsyncCall on MainWorker with
 * AsyncCallBack as its completion; AsyncCall runs Run and logs any exception. Run checks the rule
 * state again, turns the comma-separated primary keys into a distinct list, waits three seconds,
 * and then hands the keys to the rule service's ExecuteRuleMatch for the
 * AfterExecuteOperationTransaction event.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.MessageCenter.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Threading;

namespace Kingdee.BOS.App.MessageCenter.Opreration
{
    /// <summary>
    /// 业务对象操作行为调用任务
    /// </summary>
    public class OperationActionTask
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 操作行为数据
        /// </summary>
        public OperationActionData OperationActionData { get; private set; }

        /// <summary>
        /// 操作行为调用任务构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationActionData"></param>
        public OperationActionTask(Context ctx, OperationActionData operationActionData)
        {
            // Only the context is required at construction; the action data is stored as given and
            // validated only in AsyncRun.
            if (ctx == null)
            {
                throw new ArgumentNullException("the parameter 'ctx' is null.");
            }

            Context = ctx;
            OperationActionData = operationActionData;       
        }

        /// <summary>
        /// 异步执行， 
        /// </summary>
        public virtual void AsyncRun()
        {
            var actionData = this.OperationActionData;
            var ctx = this.Context;
            
            if (actionData == null)
            {
                throw new ArgumentNullException("the parameter 'operationActionData' is null.");
            }

            if (StringUtils.IsEmpty(actionData.FormId))
            {
                throw new ArgumentNullException("the parameter 'operationActionData.FormId' is null or empty.");
            }

            if (StringUtils.IsEmpty(actionData.PKIds))
            {
                throw new ArgumentNullException("the parameter 'operationActionData.PKIds' is null or empty.");
            }

            if (StringUtils.IsEmpty(actionData.OperationCode))
            {
                throw new ArgumentNullException("the parameter 'operationActionData.OperationCode' is null or empty.");
            }

            if (actionData.OperationId <= 0)
            {
                throw new ArgumentNullException("the parameter 'operationActionData.OperationCode' is less then zero");
            }

            // Returns quietly, without queuing anything, when the system setting disables
            // operation actions.
            IMessageCenterSettingService cacheService = ServiceFactory.GetService<IMessageCenterSettingService>(ctx);
            bool isEnabledOperationAciton = cacheService.IsEnabledOperationAction(ctx);
            if (!isEnabledOperationAciton)
            {
                return;
            }

            IMessageRuleServcie messageRuleService = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            bool isEnabledOperation = messageRuleService.IsEnabledRule(ctx, actionData.FormId, actionData.OperationCode, OperationEvent.AfterExecuteOperationTransaction);
            if (!isEnabledOperation)
            {
                return;
            }

            // The work runs later on a MainWorker thread. Exceptions there are caught in
            // AsyncCall, and AsyncCallBack logs an unsuccessful result.
            MainWorker.QuequeTask(ctx, AsyncCall, AsyncCallBack);
        }

        /// <summary>
        /// 同步执行
        /// </summary>
        public void Run()
        {
            var actionData = this.OperationActionData;
            var ctx = this.Context;

            // The rule check is repeated here because Run is also entered directly from
            // ExecuteAction, which skips the AsyncRun checks.
            IMessageRuleServcie messageRuleService = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            bool isEnabledOperation = messageRuleService.IsEnabledRule(ctx, actionData.FormId, actionData.OperationCode, OperationEvent.AfterExecuteOperationTransaction);
            if (!isEnabledOperation)
            {
                return;
            }

            // Split drops empty entries and Distinct below drops repeats, e.g. "101,,102,101"
            // becomes {"101","102"}. A null, empty or all-comma string leaves no keys and ends the
            // run.
            string[] pkIds = new string[0];
            if (!StringUtils.IsEmpty(actionData.PKIds))
            {
                //当执行保存或者提交对字段进行修正时会导致主键ID字符串退化为空
                pkIds = actionData.PKIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            }

            if (ListUtils.IsEmpty(pkIds))
            {
                return;
            }

            // Blocks the current thread for 3000 ms before matching; when called through
            // ExecuteAction, that is the caller's own thread.
            Thread.Sleep(3000);

            messageRuleService.ExecuteRuleMatch(ctx, actionData, pkIds.Distinct().ToArray(), OperationEvent.AfterExecuteOperationTransaction);
        }

        /// <summary>
        /// 异步执行的回调
        /// </summary>
        /// <param name="asynResult"></param>
        protected virtual void AsyncCallBack(AsynResult asynResult)
        {
            // A failure with an exception is logged as an error, a failure without one is logged
            // as info with its message, and a success logs nothing.
            if (!asynResult.Success)
            {
                //异步执行报错，记录异常
                if (asynResult.Exception != null)
                {
                    LogHelper.Error(asynResult.Exception, "the operation action task async call is error.message:{0}", asynResult.Message);
                    return;
                }
         
                LogHelper.Info("the operation action task async call is error.message:{0}", asynResult.Message);
            }
        }

        /// <summary>
        /// 异步执行的任务
        /// </summary>
        protected virtual void AsyncCall()
        {
            // Catching here keeps an exception from Run from leaving the worker task; it is logged
            // with its message instead.
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "the operation action task async call is error.message:{0}", ex.Message);
            }
        }
    }
}
