/*
 * A list plug-in for inter-organization purchase expense allocation results. When the list is
 * opened with custom EntryIds and OrgIds parameters, it narrows the rows to those entries and
 * organizations. It also handles the UnAllocation operation. BeforeDoOperation cancels the
 * operation when no rows are selected. AfterDoOperation then sends the distinct selected keys to
 * the service, reports the results and refreshes the list if the service succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace IxbeNo.FIN.HS.Business.PlugIn.ExpenseAllocation
{
    [Description("跨组织采购费用分配结果列表")]
    public class InterOrgExpenseResultList : AbstractListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            ListOpenParameter openParam = (ListOpenParameter)this.View.OpenParameter;
            if (openParam != null)
            {
                // The "as" casts give null when a parameter is absent or is not a List<long>, and
                // the filter is applied only when both lists are present.
                var entryIds = openParam.GetCustomParameter("EntryIds", true) as List<long>;
                var orgIds = openParam.GetCustomParameter("OrgIds", true) as List<long>;
                if (entryIds != null && orgIds != null)
                {

                    // Clearing first makes the passed organizations replace the existing isolation
                    // list instead of being added to it.
                    this.ListModel.FilterParameter.IsolationOrgList.Clear();
                    this.ListModel.FilterParameter.IsolationOrgList.AddRange(orgIds);
                    // For EntryIds [5, 9] this yields " FENTRYID in (5,9)", or " and FENTRYID in
                    // (5,9)" appended to an existing filter.
                    if (string.IsNullOrWhiteSpace(e.FilterString))
                    {
                        e.FilterString = string.Format(" FENTRYID in ({0})", string.Join(",", entryIds));
                    }
                    else
                        e.FilterString += string.Format(" and FENTRYID in ({0})", string.Join(",", entryIds));
                }
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.Operation.Operation == "UnAllocation")
            {
                // The license check runs before any service call for the cancel-allocation
                // operation.
                LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("取消分配", "0034861030051323", SubSystemType.FIN, new object[0]));
                // Distinct keeps a primary key that appears on several selected rows from being
                // sent more than once.
                List<long> ids = ListView.SelectedRowsInfo.Select(i => Convert.ToInt64(i.PrimaryKeyValue)).Distinct().ToList();

                IOperationResult operationResult = PruchaseExpenseServiceHelper.UnAllocationInterOrgExpensAmount(this.Context, ids.ToList());

                // A single result is shown as a plain message, and several results go to the batch
                // tips view.
                if (operationResult.OperateResult.Count == 1)
                {
                    this.View.ShowMessage(operationResult.OperateResult[0].Message);
                }
                else
                {
                    this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
                }
                if (operationResult.IsSuccess)
                {
                    this.ListView.Refresh();
                }
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            if (e.Operation.FormOperation.Operation == "UnAllocation" && this.ListView.SelectedRowsInfo.Count == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "003043000017583", Kingdee.BOS.Resource.SubSystemType.FIN, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                e.Cancel = true;
            }
        }
    }
}
