/*
 * List plug-in for the material valuation-method change list that sets the list's filter from the
 * user's authorized organizations on the FACCTGORGID field.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using IxbeNo.FIN.Business.PlugIn;

namespace IxbeNo.FIN.HS.Business.PlugIn.ValuationMethod
{
    /// <summary>
    /// 物料计价方法变更列表
    /// </summary>
    [Description("物料计价方法变更列表")]
    public class ValuationMethodChangeList : AbstractListPlugIn
    {
        /// <summary>准备过滤参数</summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // The helper's result is assigned outright, so it replaces e.FilterString instead of
            // being appended to it.
            string filterString = BaseFunction.GetFilterForBillListByAuthOrgs(this.Context, Model, e, "FACCTGORGID", true, false, "CustOrgList");
            e.FilterString = filterString;
        }
    }
}
