/*
 * A list plug-in that runs a view-only license check when the list opens and narrows the rows to
 * the financial organizations the user is authorized for.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    // Token: 0x02000123 RID: 291
    [Description("退料残值率列表插件")]
    public class RetreatResidualvalueList : AbstractListPlugIn
    {
        // Token: 0x06000FC8 RID: 4040 RVA: 0x000EF2D6 File Offset: 0x000ED4D6
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        // Token: 0x06000FC9 RID: 4041 RVA: 0x000EF2F4 File Offset: 0x000ED4F4
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // The helper builds a filter on FFINORGID, with two true flags and the "CustOrgList"
            // key, and it is also given e.
            string filterForBillListByAuthOrgs = IxbeNo.FIN.Business.PlugIn.BaseFunction.GetFilterForBillListByAuthOrgs(base.Context, this.Model, e, "FFINORGID", true, true, "CustOrgList");
            // This assignment replaces e.FilterString, so an earlier filter survives only if the
            // helper carried it into its result.
            e.FilterString = filterForBillListByAuthOrgs;
        }
    }
}
