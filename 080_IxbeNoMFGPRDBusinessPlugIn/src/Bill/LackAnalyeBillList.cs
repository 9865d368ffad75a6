/*
 * In a list of shortage-analysis entries, a click on the order-number button cell opens the order
 * behind that entry. EntryButtonCellClick maps the clicked row to its entry key and passes it to
 * ShowBill. ShowBill queries the analysis bill for the order type and order id, and picks the
 * target form from the type. It opens that order in edit mode when the permission helper returns
 * show parameters, and otherwise shows the helper's message.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 缺料分析列表插件
    /// </summary>
    [Description("缺料分析列表插件")]
    public class LackAnalyeBillList : BaseControlList
    {
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FMOBILLNO":
                    ListSelectedRowCollection rowCollection = this.ListView.CurrentPageRowsInfo;
                    // A row of -1 is not a data row, so nothing opens.
                    if (e.Row == -1)
                    {
                        return;
                    }

                    // The click's row number is one ahead of the page's row list, so row 3 reads
                    // index 2.
                    ListSelectedRow row = rowCollection[e.Row - 1];
                    long lackEntryId = row.EntryPrimaryKeyValue.ConvertTo(0L);
                    this.ShowBill(lackEntryId);

                    break;
            }
        }

        /// <summary>
        /// 查看单据
        /// </summary>
        private void ShowBill(long lackEntryId)
        {
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "PRD_LackAnalyeBill",
                SelectItems = SelectorItemInfo.CreateItems("FSelOrderType", "FMoId"),
                FilterClauseWihtKey = string.Format("FEntity_FENTRYID=@entryId")
            };

            List<SqlParam> filterParams = new List<SqlParam>();
            filterParams.Add(new SqlParam("@entryId", KDDbType.Int64, lackEntryId));

            // The entry id is passed as a bound parameter, and only the first returned record is
            // used.
            var lackEntry = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam, filterParams);
            if (ListUtils.IsEmpty(lackEntry))
            {
                return;
            }

            var lackModel = lackEntry.First();
            string selOrderType = lackModel.GetDynamicValue<string>("FSelOrderType");
            string moid = lackModel.GetDynamicValue<string>("FMoId");
            // An order id that converts to 0 stops here, so no form opens.
            if (moid.ConvertTo(0L) == 0)
            {
                return;
            }

            // A-生产订单,B-委外订单,C-计划订单
            string billKey = "";
            // Any type other than A, B or C leaves billKey empty, and the check below exits.
            switch (selOrderType)
            {
                case "A":
                    billKey = "PRD_MO";
                    break;

                case "B":
                    billKey = "SUB_SUBREQORDER";
                    break;

                case "C":
                    billKey = "PLN_REQUIREMENTORDER";
                    break;
            }

            if(ObjectUtils.IsNullOrEmptyOrWhiteSpace(billKey)) 
            { 
                return;
            }

            string msg = string.Empty;
            // A null result means no form opens, and msg is shown as a notice instead.
            BillShowParameter showParameter = MFGCommonUtil.CreateBillShowParameterByPermission(this.Context, billKey, moid, out msg);
            if (showParameter != null)
            {
                showParameter.Status = OperationStatus.EDIT;
                this.View.ShowForm(showParameter);
            }
            else
            {
                this.View.ShowMessage(msg, Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
            }
        }
    }
}
