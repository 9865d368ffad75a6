/*
 * Declares a list plug-in that adds nothing, inheriting all behavior from AbstractMFGListPlugIn.
 */
namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    using IxbeNo.MFG.BusinessCommon.BillPlugIn;
    using System.ComponentModel;

    [Description("预测单变更单列表插件")]
    public class FOChangeList : AbstractMFGListPlugIn
    {
    }
}
