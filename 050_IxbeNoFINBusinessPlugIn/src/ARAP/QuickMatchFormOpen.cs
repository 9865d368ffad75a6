/*
 * Blocks the quick write-off form from opening when the parent view's form id starts with "BOS_".
 * It cancels the open with a localized message asking the user to enter from a bill.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.FIN.Core;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.ServiceHelper;
namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    [HotUpdate]
    public class QuickMatchFormOpen : AbstractDynamicFormPlugIn
    {
        [Description("快速核销表单打开事件")]
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // When the parent has no open parameter, the form opens normally.
            if (e.ParentView.OpenParameter != null && e.ParentView.OpenParameter.FormId.StartsWith("BOS_"))
            {
                e.Cancel = true;
                e.CancelMessage = ResManager.LoadKDString("请从单据进入快速核销界面", "0032904030036944", SubSystemType.FIN, new object[0]);
            }
            base.PreOpenForm(e);
        }
    }
}
