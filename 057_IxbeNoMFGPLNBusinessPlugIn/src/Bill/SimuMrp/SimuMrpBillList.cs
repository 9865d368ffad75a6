/*
 * Before the planning-simulation list opens, the current context is passed to
 * SimuMrpBillServiceHelper.UpdateSimuStatus so simulation calculation states are refreshed. The
 * base initialisation runs first.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;


namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SimuMrp
{
    /// <summary>
    /// 计划模拟列表插件
    /// </summary>
    [Description("计划模拟列表插件")]
    public class SimuMrpBillList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //更新模拟计算的状态
            SimuMrpBillServiceHelper.UpdateSimuStatus(this.Context);
        }
    }
}
