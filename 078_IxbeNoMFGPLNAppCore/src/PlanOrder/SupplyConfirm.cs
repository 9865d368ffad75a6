/*
 * Audits the selected plan orders. Excute pairs each item's Id with an empty value and calls the
 * status service on the plan order form with the "Audit" operation, then replaces OperationResult
 * with the service's result.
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
    /// 供给确认-操作
    /// </summary>
    public class SupplyConfirm : AbstractPlanOrderAction
    {
        /// <summary>
        /// 计划订单确认操作
        /// </summary>
        /// <param name="option"></param>
        public SupplyConfirm(OperateOption option) : base(option)
        {
        }

        /// <summary>
        /// 业务确认操作
        /// </summary>
        protected override void Excute(Context ctx)
        {
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, IxbeNo.Core.MFG.EnumConst.FormIdConst.PLN_PLANORDER, true);
            //执行审核过程
            List<KeyValuePair<object, object>> options = new List<KeyValuePair<object, object>>();
            foreach (var dyItem in this.ActionItems)
            {
                // Each item must cast to PlanOrderBillView.
                var item = (PlanOrderBillView)dyItem;
                options.Add(new KeyValuePair<object, object>(item.Id, ""));
            }

            // Assigning the result discards earlier entries in OperationResult, including network
            // control failures.
            this.OperationResult = AppServiceContext.SetStatusService.SetBillStatus(ctx, formMetadata.BusinessInfo, options, new List<object>() { "1", "" }, "Audit", OperateOption.Create());
        }
    }
}
