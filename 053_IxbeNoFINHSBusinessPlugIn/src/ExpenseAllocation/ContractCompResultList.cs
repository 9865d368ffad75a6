/*
 * Limits a list to the entry IDs and organizations passed in through its open parameters, and
 * wires up the "UnAllocation" operation. BeforeDoOperation cancels that operation when no rows are
 * selected. AfterDoOperation sends the selected primary keys to the service helper, reports the
 * outcome, and refreshes the list if it succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using ServiceHelper = IxbeNo.FIN.HS.ServiceHelper.PruchaseExpenseServiceHelper;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.ExpenseAllocation
{
    /// <summary>
    /// 合同履约成本分配结果 - 列表插件
    /// </summary>
    [Description("合同履约成本分配结果列表")]
    public class ContractCompResultList : AbstractListPlugIn
    {

        /// <summary>
        /// Adds to the query filter only after the base filter has been prepared, so any conditions
        /// already in e.FilterString are kept.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // 只过滤打开参数中传入的分录，且按这些分录涉及的组织隔离
            ListOpenParameter parameter = (ListOpenParameter)this.View.OpenParameter;
            if (parameter != null)
            {
                // Both values are read with "as", so a missing value or one that is not a
                // List<long> becomes null, and the whole narrowing block is skipped.
                List<long> entryIds = ((DynamicFormOpenParameter)parameter).GetCustomParameter("EntryIds", true) as List<long>;
                List<long> orgIds = ((DynamicFormOpenParameter)parameter).GetCustomParameter("OrgIds", true) as List<long>;
                // Org isolation is replaced and the entry filter applied only when both lists are
                // present; otherwise the list filters normally.
                if (entryIds != null && orgIds != null)
                {
                    ((IListModel)this.Model).FilterParameter.IsolationOrgList.Clear();
                    ((IListModel)this.Model).FilterParameter.IsolationOrgList.AddRange(orgIds);

                    if (string.IsNullOrWhiteSpace(e.FilterString))
                    {
                        // Example: entryIds {101, 102} gives " FENTRYID in (101,102)".
                        e.FilterString = string.Format(" FENTRYID in ({0})", string.Join(",", entryIds));
                    }
                    else
                    {
                        // Joined with "and" so the entry restriction narrows the existing
                        // conditions rather than widening them.
                        e.FilterString += string.Format(" and FENTRYID in ({0})", string.Join(",", entryIds));
                    }
                }
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // "取消分配"按钮
            if (e.Operation.Operation == "UnAllocation")
            {
                // 查看态不允许操作
                LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("取消分配", "0034861030051323", SubSystemType.WEB, new object[0]));
                // Duplicate primary keys among the selected rows are sent only once.
                List<long> ids = ListView.SelectedRowsInfo.Select(i => Convert.ToInt64(i.PrimaryKeyValue)).Distinct().ToList();
                // 执行取消操作
                IOperationResult result = IxbeNo.FIN.HS.ServiceHelper.PruchaseExpenseServiceHelper.UnAllocationContractCompCostAmount(this.Context, ids);
                // 解构返回结果
                if (result.OperateResult.Count == 1)
                {
                    // A single result is shown as a plain notice; several results go to the batch
                    // tips view, one line per result.
                    this.View.ShowMessage(result.OperateResult[0].Message, MessageBoxType.Notice);
                }
                else
                {
                    this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                }
                // 取消成功后刷新列表
                if (result.IsSuccess)
                {
                    ((IDynamicFormView)this.ListView).Refresh();
                }
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Checks the selection before the operation runs; setting e.Cancel stops it from going
            // ahead.
            if (e.Operation.FormOperation.Operation == "UnAllocation" && this.ListView.SelectedRowsInfo.Count == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "003043000017583", SubSystemType.WEB, new object[0]));
                e.Cancel = true;
            }
        }
    }
}
