/*
 * Filter for an outsourcing material issue detail report. After data binding it applies the
 * standard visibility rule to the supplier type field, and default values come unchanged from the
 * base class.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.Core.Util;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 委外发料明细表过滤条件
    /// </summary>
    [Description("委外发料明细表过滤条件")]
    public class HSOutsourcingMaterialFilter : AbstractHSCommonFilter
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            FinUtil.FINStdVisibleField(this.View, "FSUPPLIERTYPE");
        }

        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
        }
    }
}
