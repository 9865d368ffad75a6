/*
 * Filter plug-in for the sales detail report. After binding, it passes FCUSTOMERTYPE to
 * FinUtil.FINStdVisibleField. When the lookup for either sales department range field opens, it
 * hands the lookup to CommonBusinessUtils.UseMutiOrg with the current accounting system and
 * organization.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.Core.Util;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("销售明细表过滤条件")]
    public class HSSalesReportFilter : AbstractHSCommonFilter
    {
        protected const string FDEPTID = "FSTARTSALESDEPT";
        protected const string FENDDEPTID = "FENDSALESDEPT";
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
        }

        public override void AfterBindData(System.EventArgs e)
        {
            base.AfterBindData(e);
            FinUtil.FINStdVisibleField(this.View, new string[] { "FCUSTOMERTYPE" });
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Upper-casing makes the match independent of the key's case; for example,
            // fStartSalesDept matches FSTARTSALESDEPT.
            string key = e.FieldKey.ToUpperInvariant();
            if (key == FDEPTID || key == FENDDEPTID)
            {
                //销售部门
                CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, key);
            }
        }

    }
}
