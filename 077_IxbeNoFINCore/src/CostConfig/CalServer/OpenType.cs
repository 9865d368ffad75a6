/*
 * Lists the ways a form can be opened, with explicit values 0 to 7.
 */
namespace IxbeNo.FIN.Core.CostConfig.CalServer
{
    /// <summary>
    /// 打开方式
    /// </summary>
    public enum OpenType
    {
        /// <summary>
        /// The numbers are explicit, so reordering members does not change any stored or compared
        /// value.
        /// </summary>
        ShowBase = 0,
        ShowBill = 1,
        ShowBaseList = 2,
        ShowBillList = 3,
        ShowDynamicForm = 4,
        ShowSysReport = 5,
        ShowMoveReport = 6,
        ShowWizardForm = 7
    }
}
