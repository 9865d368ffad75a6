/*
 * Runs when an organization change completes: after the base handling, it performs the
 * inventory-accounting initialization needed when moving from single-organization to
 * multi-organization mode.
 */
using Kingdee.BOS.Core.Organizations;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.HS.ServiceHelper;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    [Description("由单组织升级到多组织存货核算处理插件")]
    public class SingleOrgToMutiOrgPlugIn : AbstractOrgChangeExecutePlugIn
    {
        public override void AfterChange(AfterChangeEventArgs e)
        {
            // The base handling runs first, and then the accounting range division is updated.
            base.AfterChange(e);
            //由单组织升级为多组织 存货核算 的初始化事务处理
            FINServiceHelperForCommon.UpdateAcctgRangeDivideForStartMutiOrg(e.Context);
        }
    }
}
