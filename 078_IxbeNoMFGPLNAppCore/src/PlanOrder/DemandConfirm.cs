/*
 * Submits the selected plan orders. Excute collects each item's Id and calls the submit service on
 * the plan order form with the "Submit" operation and a fresh option, then replaces
 * OperationResult with the service's result.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>
    /// 需求确认-操作
    /// </summary>
    public class DemandConfirm : AbstractPlanOrderAction
    {
        /// <summary>
        /// 计划订单确认操作
        /// </summary>
        /// <param name="option"></param>
        public DemandConfirm(OperateOption option) : base(option)
        {
        }

        /// <summary>
        /// 业务确认操作
        /// </summary>
        protected override void Excute(Context ctx)
        {
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER, true);
            //执行需求确认过程
            List<object> priKeyValues = new List<object>();
            List<KeyValuePair<object, object>> options = new List<KeyValuePair<object, object>>();
            foreach (var dyItem in this.ActionItems)
            {
                // Each item must cast to PlanOrderBillView; only its Id is sent.
                var item = (PlanOrderBillView)dyItem;
                priKeyValues.Add(item.Id);
                options.Add(new KeyValuePair<object, object>(item.Id, ""));
            }

            // Assigning rather than merging discards anything already in OperationResult, such as
            // network control failures added before Excute.
            this.OperationResult = AppServiceContext.SubmitService.Submit(ctx, formMetadata.BusinessInfo,
                priKeyValues.ToArray(), "Submit", OperateOption.Create());
        }
    }
}
