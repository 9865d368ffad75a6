/*
 * Hooks the purchase cost detail edit form and passes the pre-open event straight to the base bill
 * plug-in without adding any behaviour of its own.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 采购费用明细编辑插件
    /// </summary>
    [HotUpdate]
    [Description("采购费用明细编辑插件")]
    public class HSPurchaseCostDetailEdit : AbstractBillPlugIn
    {
        private long _pkValue;

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
        }
    }
}
