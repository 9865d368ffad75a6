/*
 * Intercepts four toolbar clicks on this order form (release, start, finish, close) and replaces
 * their default handling with an ECN check. Each click passes its own uppercase operation code,
 * together with the current view, to the shared ECN validation. Other buttons pass through
 * untouched.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.BusinessCommon;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("生产订单ECN检查")]
    public class MOBillEditForECN : BaseControlEdit
    {
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey)
            {
                // 下达前检查
                case "tbBtnToRelease":
                    // Setting Cancel stops the platform's own handling of the click, so this
                    // branch only runs the ECN check.
                    e.Cancel = true;
                    ValidateReferenceECN("TORELEASE");
                    break;
                // 开工前检查
                case "tbBtnToStart":
                    e.Cancel = true;
                    ValidateReferenceECN("TOSTART");
                    break;
                // 完工前检查
                case "tbBtnToFinish":
                    e.Cancel = true;
                    ValidateReferenceECN("TOFINISH");
                    break;
                // 关闭前检查
                case "tbBtnToClose":
                    e.Cancel = true;
                    ValidateReferenceECN("TOCLOSE");
                    break;
                default: break;
            }
        }
        /// <summary>
        /// Every branch goes through here, so each check gets the same view. The operation code is
        /// one of the four literals above.
        /// </summary>
        private void ValidateReferenceECN(string optr)
        {
            ECNValidation.ValidateExistsECN(this.View, optr);
        }
    }
}
