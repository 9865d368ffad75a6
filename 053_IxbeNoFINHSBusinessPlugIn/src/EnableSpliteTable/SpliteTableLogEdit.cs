/*
 * Makes the split-table enable log form open in edit status on every bind, whatever status it was
 * opened with.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.EnableSpliteTable
{
    /// <summary>
    /// @description:启用拆分表日志的客户端插件
    /// </summary>
    [Description("启用拆分表日志的客户端插件")]
    public class SpliteTableLogEdit : AbstractBillPlugIn
    {
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            //修改界面操作状态为修改
            this.View.OpenParameter.Status = OperationStatus.EDIT;
            // Refreshes the view state so that the controls follow the new edit status.
            this.View.UpdateViewState();
        }
    }
}
