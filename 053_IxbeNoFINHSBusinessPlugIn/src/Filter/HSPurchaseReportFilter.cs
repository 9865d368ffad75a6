/*
 * Filter plug-in for the purchase detail report that keeps the base class defaults and, after data
 * binding, passes the FSUPPLIERTYPE field to FinUtil.FINStdVisibleField.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.Core.Util;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("采购明细表过滤条件")]
    public class HSPurchaseReportFilter : AbstractHSCommonFilter
    {
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
        }

        public override void AfterBindData(System.EventArgs e)
        {
            base.AfterBindData(e);
            FinUtil.FINStdVisibleField(this.View, new string[] { "FSUPPLIERTYPE" });
        }
    }
}
