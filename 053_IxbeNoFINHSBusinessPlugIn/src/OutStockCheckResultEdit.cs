/*
 * Lets the user drill from a row of the outbound accounting check result to related data by
 * double-clicking. AfterBindData turns on the grid's double-click event, and EntityRowDoubleClick
 * decides what to open. Rows whose check item is 4 or 5 open the HS_StockDimension record of the
 * row's process entry. All other rows open a target chosen by the row's show mode, using the
 * source form id and bill id from the same row. Every form is shown floating, and single records
 * open in view status.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.Core;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 出库核算核对结果客户端插件
    /// </summary>
    public class OutStockCheckResultEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 核算体系字段
        /// </summary>
        private const string FACCTGSYSID = "FAcctgSysId";

        /// <summary>
        /// 核算组织字段
        /// </summary>
        private const string FACCTGORGID = "FacctgOrgId";

        /// <summary>
        /// 年字段
        /// </summary>
        private const string FYEAR = "FYear";

        /// <summary>
        /// 期间字段
        /// </summary>
        private const string FPERIOD = "FPeriod";

        /// <summary>
        /// 日期字段
        /// </summary>
        private const string FDATE = "FDate";

        /// <summary>
        /// 核算政策
        /// </summary>
        private const string FACCTPOLICYID = "FACCTPOLICYID";

        /// <summary>
        /// 单据类型
        /// </summary>
        private const string FBILLTYPE = "FBillType";

        /// <summary>
        /// 源单类型
        /// </summary>
        private const string FBILLFROMID = "FBillFromId";

        /// <summary>
        /// 源单Id
        /// </summary>
        private const string FBILLID = "FBillId";

        /// <summary>
        /// 源单分录Id
        /// </summary>
        private const string FBILLSEQ = "FBillSeq";

        /// <summary>
        /// 核对项目
        /// </summary>
        private const string FCHECKID = "FCheckId";

        /// <summary>
        /// Check item code of a row; codes 4 and 5 send the double-click to the stock dimension
        /// record instead of the source bill.
        /// </summary>
        private const string FBILLCHECKITEM = "FBillCheckItem";

        private const string FBILLCHECKRESULT = "FBillCheckResult";

        /// <summary>
        /// 单据编号
        /// </summary>
        private const string FBILLNO = "FBillNo";

        /// <summary>
        /// 界面元素显示方式
        /// </summary>
        private const string FSHOWMODE = "FShowMode";

        /// <summary>
        /// 描述
        /// </summary>
        private const string FDESCRIPTION = "FDescription";

        /// <summary>
        /// Primary key of the HS_StockDimension record that opens for check items 4 and 5.
        /// </summary>
        private const string FPROCESSENTRYID = "FProcessEntryId";

        /// <summary>
        /// 数据加载后，开启分录行双击事件。
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterBindData(EventArgs e)
        {
            this.View.GetControl<EntryGrid>("FEntity").SetFireDoubleClickEvent(true);
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // A null check item skips straight to the show-mode handling. For items 4 and 5, a
            // null process entry id opens nothing.
            object objBillCheckItem = this.View.Model.GetValue(FBILLCHECKITEM, e.Row);
            string billCheckItemValue = "";
            if (objBillCheckItem != null)
            {
                billCheckItemValue = objBillCheckItem.ToString();
                if (billCheckItemValue == "4" || billCheckItemValue == "5")
                {
                    object objprocessEntryId = this.View.Model.GetValue(FPROCESSENTRYID, e.Row);
                    if (objprocessEntryId == null)
                    {
                        return;
                    }
                    BillShowParameter showParameter = new BillShowParameter();
                    showParameter.PKey = objprocessEntryId.ToString();
                    showParameter.FormId = "HS_StockDimension";
                    showParameter.Status = OperationStatus.VIEW;
                    showParameter.OpenStyle.ShowType = ShowType.Floating;
                    this.View.ShowForm(showParameter);
                    return;
                }
            }
            // Without a source form id, whether null or blank, the row opens nothing.
            object objBillFormId = this.View.Model.GetValue(FBILLFROMID, e.Row);
            if (objBillFormId == null)
            {
                return;
            }
            string billFormId = objBillFormId.ToString();
            // The bill id is read before the blank check; a null bill id becomes an empty string.
            string strBillId = Convert.ToString(this.View.Model.GetValue(FBILLID, e.Row));
            if (String.IsNullOrWhiteSpace(billFormId))
            {
                return;
            }
            // The show mode is compared as a string, so a null value becomes empty. Like any code
            // other than 0, 1, 2, 3 or 6, it then opens nothing.
            string showStyle = Convert.ToString(this.View.Model.GetValue(FSHOWMODE, e.Row));

            // The accounting system, finance organization and accounting policy from the bill head
            // are stored as custom parameters on this view's own open parameter, not on the show
            // parameters built below.
            this.View.OpenParameter.SetCustomParameter("acctSystemID", this.View.Model.GetValue(FACCTGSYSID));
            this.View.OpenParameter.SetCustomParameter("finOrgID", this.View.Model.GetValue(FACCTGORGID));
            this.View.OpenParameter.SetCustomParameter("acctPolicyId", this.View.Model.GetValue(FACCTPOLICYID));

            switch (showStyle)
            {
                case "0":
                    // 单据
                    BillShowParameter showParameter = new BillShowParameter();
                    // Mode 0 opens the single source bill by its id. Mode 1 opens the list of that
                    // form type with no filter.
                    showParameter.PKey = strBillId;
                    showParameter.FormId = billFormId;
                    showParameter.Status = OperationStatus.VIEW;
                    showParameter.OpenStyle.ShowType = ShowType.Floating;
                    this.View.ShowForm(showParameter);
                    break;
                case "1":
                    // 列表
                    ListShowParameter listShowParean = new ListShowParameter();
                    listShowParean.FormId = billFormId;
                    listShowParean.OpenStyle.ShowType = ShowType.Floating;
                    this.View.ShowForm(listShowParean);
                    break;
                case "2":
                    // 出库核算
                    DynamicFormShowParameter outStockForm = new DynamicFormShowParameter();
                    // Modes 2, 3 and 6 ignore the row's form and bill ids and open fixed forms:
                    // HS_OutSrcInStockCal, HS_INSTOCKESTIMATE and the HS_HSBillList report.
                    outStockForm.FormId = "HS_OutSrcInStockCal";
                    outStockForm.OpenStyle.ShowType = ShowType.Floating;
                    this.View.ShowForm(outStockForm);
                    break;
                case "3":
                    // 成本结算
                    DynamicFormShowParameter form = new DynamicFormShowParameter();
                    form.FormId = "HS_INSTOCKESTIMATE";
                    form.OpenStyle.ShowType = ShowType.Floating;
                    this.View.ShowForm(form);
                    break;
                case "6":
                    // 结果表
                    SysReportShowParameter reportShowForm = new SysReportShowParameter();
                    reportShowForm.FormId = "HS_HSBillList";
                    reportShowForm.OpenStyle.ShowType = ShowType.Floating;
                    this.View.ShowForm(reportShowForm);
                    break;
            }
        }
    }
}
