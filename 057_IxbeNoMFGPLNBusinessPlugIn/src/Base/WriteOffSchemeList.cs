/*
 * Stops the forecast write-off scheme list from opening unless the multi-organization write-off
 * system parameter is switched on, showing a localized message instead.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// 预测冲销方案列表基础插件
    /// </summary>
    [Description("预测冲销方案列表基础插件")]
    public class WriteOffSchemeList : AbstractMFGListPlugIn
    {
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // Convert.ToBoolean treats any nonzero integer read for this parameter as enabled and
            // 0 as disabled.
            bool isEnableMultiOrgWriteOff = Convert.ToBoolean
                (IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetSystemProfile<int>(e.Context, 0L, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));
            if (!isEnableMultiOrgWriteOff)
            {
                // Setting Cancel stops the list from opening; CancelMessage carries the text shown
                // to the user.
                e.Cancel = true;
                e.CancelMessage = ResManager.LoadKDString("系统参数【启用多组织冲销】勾选后，才允许使用多组织预测冲销功能！", "015098000018768", SubSystemType.MFG);
            }
        }
    }
}
