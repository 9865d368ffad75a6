/*
 * Gives plan order operations a shared run sequence. A caller hands items to ExcuteOperation,
 * which may open network control on them, runs the subclass's Excute, and then commits the control
 * in every case. When network control is on, items that fail to get control are removed from
 * ActionItems and added to OperationResult as failed entries, so Excute only sees the rest. The
 * constructor reads the StartNetCtrl switch and a caller-supplied result object from the operate
 * option. Validation runs the configured validators against the plan order form and stores the
 * errors that are not Success on OperationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Validation;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using Kingdee.BOS.App.Core.Validation;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.NetworkCtrl;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>
    /// 计划订单业务操作基类
    /// </summary>
    public abstract class AbstractPlanOrderAction
    {
        /// <summary>
        /// Leaves Option and OperationResult null and network control off.
        /// </summary>
        public AbstractPlanOrderAction()
        {
            StartNetCtrl = false;
            IsTaskSupport = false;

        }
        /// <summary>
        /// 是否是任务中心的计划订单转计划工单
        /// </summary>
        public bool IsTaskSupport { get; set; }

        public AbstractPlanOrderAction(OperateOption option)
        {
            this.StartNetCtrl = false;
            this.Option = option;
            // A null option skips the read, so val stays false; otherwise StartNetCtrl takes
            // whatever the option's "StartNetCtrl" variable wrote to val.
            bool val = false;
            if (this.Option is null || !this.Option.TryGetVariableValue<bool>("StartNetCtrl", out val))
            {
                this.StartNetCtrl = false;
            }
            this.StartNetCtrl = val;
            // A result object passed in the option under "OperationResult" is reused, so this
            // action adds its failures and merges to the caller's result; without one a new
            // OperationResult is created.
            IOperationResult operationresult = null;
            if (this.Option is null || !this.Option.TryGetVariableValue<IOperationResult>("OperationResult", out operationresult))
            {
                operationresult = new OperationResult();
            }
            this.OperationResult = operationresult;
        }

        /// <summary>
        /// 开始协同控制返回的协同控制结果
        /// </summary>
        public List<NetworkCtrlResult> NetworkCtrlResults { get; set; }
        /// <summary>
        /// 表单操作编码，用于开始协同控制时进行业务操作定义,标识当前操作,开始协同控制后，所有实现本方法应重写
        /// </summary>
        protected virtual string FormOperation
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 操作名称，主要用于协同控制错误时的显示,开始协同控制后，所有实现本方法需重写
        /// </summary>
        protected virtual string OperationName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 业务操作结果
        /// </summary>
        public IOperationResult OperationResult
        {
            get;
            set;
        }
        /// <summary>
        /// 表单业务规则
        /// </summary>
        protected List<AbstractValidator> Validators
        {
            get;
            set;
        }

        /// <summary>
        /// Set by ExcuteOperation and narrowed by FormNetworkCtrlResult to the items whose network
        /// control started, so Excute reads the narrowed set.
        /// </summary>
        protected IEnumerable<DynamicObject> ActionItems
        {
            set;
            get;
        }

        protected bool StartNetCtrl { get; set; }

        /// <summary>
        /// 需要实际操作的重写此方法
        /// </summary>
        /// <param name="ctx"></param>
        protected virtual void Excute(Context ctx)
        {
        }

        /// <summary>
        /// 执行业务对象的操作
        /// 此方法不支持多线程执行
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="actionItems">需要操作的对象</param>
        public void ExcuteOperation(Context ctx, IEnumerable<DynamicObject> actionItems)
        {
            // This must be set first, because StartNetworkCtrl builds its requests from
            // ActionItems and may replace it.
            this.ActionItems = actionItems;
            StartNetworkCtrl(ctx);
            try
            {
                Excute(ctx);
            }
            finally
            {
                // Commit sits in finally so that control opened by StartNetworkCtrl is committed
                // even when Excute throws.
                CommitNetworkCtrl(ctx);
            }
        }

        /// <summary>
        /// 操作插件参数
        /// </summary>
        protected virtual OperateOption Option { get; set; }

        /// <summary>
        /// 表单校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="items"></param>
        /// <param name="operationNumber"></param>
        protected void Validation(Context ctx, IEnumerable<DynamicObject> items, string operationNumber)
        {
            // With no validators, ValidationErrors is left as it was.
            if (Validators.IsEmpty())
            {
                return;
            }

            FunctionManage functionLib = AppServiceContext.GetFunctionLib(ctx);
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_PLANORDER, true);
            List<ValidationErrorInfo> errorDetails;
            ValidateContext validContext = new ValidateContext(Enum_TimingPoint.AfterSubmit, formMetadata.BusinessInfo, functionLib, operationNumber, true);
            new ValidationService(ctx)
            {
                Validators = this.Validators.ToArray()
            }.TryValidate(items, validContext, out errorDetails);

            // ValidationErrors is replaced, not appended to, and keeps only entries whose level is
            // not Success.
            OperationResult.ValidationErrors = validContext.Error()
                .Where(p => p.Level != ErrorLevel.Success).ToList();
        }
        /// <summary>
        /// 开始协同控制
        /// 开始协同控制后，需要重写 OperationName，FormOperation
        /// </summary>
        /// <param name="context"></param>
        protected virtual void StartNetworkCtrl(Context context)
        {
            if (!this.StartNetCtrl)
            {
                return;
            }
            // Looks up an enabled network control definition for the plan order form and this
            // FormOperation with type 6; FirstOrDefault takes the first match, or null if there is
            // none.
            string condition = $" FMetaObjectID = '{FormIdConst.PLN_PLANORDER}' and FoperationID = '{this.FormOperation}'  and ftype={6}  and FStart = '1'  ";
            NetworkCtrlObject netCtrlTypeMetaData = AppServiceContext.NetworkCtrlService.GetNetCtrlList(context, condition).FirstOrDefault();
            List<NetWorkRunTimeParam> bizObjects = new List<NetWorkRunTimeParam>();
            foreach (var item in this.ActionItems)
            {
                // Each item must cast to PlanOrderBillView; its Id becomes InterID, which
                // FormNetworkCtrlResult later matches back to the item.
                var pl = (PlanOrderBillView)item;
                var param = new NetWorkRunTimeParam();
                param.BillName = new LocaleValue(ResManager.LoadKDString("计划订单", "015094000003127", SubSystemType.MFG), context.UserLocale.LCID);
                param.InterID = pl.Id.ToString();
                param.OperationDesc = ResManager.LoadKDString("计划订单", "015094000003127", SubSystemType.MFG) + "-" + pl.BillNo + "-" + OperationName;
                param.OperationName = new LocaleValue(ResManager.LoadKDString("投放", "015094000003128", SubSystemType.MFG), context.UserLocale.LCID);
                bizObjects.Add(param);
            }
            //开始协同控制
            this.NetworkCtrlResults = AppServiceContext.NetworkCtrlService.BatchBeginNetCtrl(context, netCtrlTypeMetaData, bizObjects, false);
            // Failures are appended to OperationResult.OperateResult, and ActionItems is narrowed
            // as a side effect.
            var failedResult = this.FormNetworkCtrlResult(context, this.NetworkCtrlResults);
            failedResult.ToList().ForEach(e => this.OperationResult.OperateResult.Add(e));

        }
        /// <summary>
        /// 提交协同控制
        /// 开始协同控制后，不需重写,由开始协同控制的实现重写
        /// </summary>
        /// <param name="context"></param>
        protected virtual void CommitNetworkCtrl(Context context)
        {
            if (!this.StartNetCtrl)
            {
                return;
            }

            // Commits the full result list kept from StartNetworkCtrl, failed entries included.
            AppServiceContext.NetworkCtrlService.BatchCommitNetCtrl(context, this.NetworkCtrlResults);

        }
        /// <summary>
        /// 根据协同控制的结果，构建失败数据的对象结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlResults"></param>
        /// <returns></returns>
        private OperateResultCollection FormNetworkCtrlResult(Context ctx, List<NetworkCtrlResult> networkCtrlResults)
        {
            OperateResultCollection result = new OperateResultCollection();
            List<DynamicObject> remainList = new List<DynamicObject>();
            // Conflicts caused only by this session's own edit locks are cleared first, which can
            // turn a failed result into a success before the results are sorted.
            RemoveEditNetworkMonitorInfo(ctx, networkCtrlResults);
            foreach (NetworkCtrlResult networkCtrlResult in networkCtrlResults)
            {
                if (networkCtrlResult.StartSuccess)
                {
                    // Matches a result back by comparing each item's Id as a string with InterID;
                    // a success with no matching item is skipped. Example: items 101, 102 and 103
                    // with 102 failing leave ActionItems as 101 and 103, and add one failed entry
                    // for 102.
                    DynamicObject rEntity = ActionItems.FirstOrDefault(e => ((PlanOrderBillView)e).Id.ToString().Equals(networkCtrlResult.InterID));

                    if (rEntity is object)
                    {
                        remainList.Add(rEntity);
                    }
                }
                else
                {
                    result.Add(new OperateResult
                    {
                        PKValue = networkCtrlResult.InterID,
                        SuccessStatus = false,
                        Message = networkCtrlResult.Message,
                        Name = OperationName
                    });
                }
            }

            // After this, Excute sees only the items that obtained control.
            this.ActionItems = remainList;
            return result;
        }
        /// <summary>
        /// 移除正在编辑中协同控制信息（方便取消正常编辑导致的协同冲突）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="results"></param>
        private void RemoveEditNetworkMonitorInfo(Context ctx, List<NetworkCtrlResult> results)
        {
            if (results is null
                || results.Count <= 0)
            {
                return;
            }
            // Earlier results passed in the option under "NetWorkResult" supply the task ids to
            // drop; without them nothing changes.
            List<NetworkCtrlResult> miscResults = new List<NetworkCtrlResult>();
            if (this.Option is null
                || !this.Option.TryGetVariableValue("NetWorkResult", out miscResults))
            {
                return;
            }

            var editNetCtrlIds = new List<string>();
            if (miscResults != null && miscResults.Count > 0)
            {
                editNetCtrlIds = new List<string>(miscResults.Select(p => { return p.TaskID; }));
            }
            else
            {
                return;
            }

            foreach (NetworkCtrlResult result in results)
            {
                if (!result.StartSuccess)
                {
                    // A conflict is removed only when its Id is one of those task ids and its
                    // Token equals this context's ContextId. Example: conflict A from this
                    // session's listed task and conflict B from another session leave only B, so
                    // the result stays failed.
                    IEnumerable<NetWorkCtrlMonitorInfo> enumerable = from p in result.ConflictMonitorInfos.ToList()
                                                                                where editNetCtrlIds.Contains(p.Id)
                                                                                select p;
                    IEnumerable<NetWorkCtrlMonitorInfo> collection = from p in enumerable.ToList()
                                                                     where p.Token == ctx.ContextId
                                                                     select p;

                    foreach (var item in collection.ToList())
                    {
                        result.ConflictMonitorInfos.Remove(item);
                    }

                    // Once every conflict has been removed, the result counts as started and its
                    // item is kept.
                    if (result.ConflictMonitorInfos.Count == 0)
                    {
                        result.StartSuccess = true;
                    }
                }
            }
        }
    }
}
