/*
 * Checks the filter scheme's selected-entity setting when the FBTNOK button is pressed, after the
 * base class has handled the click. For receivable/payable forms and for receive/pay bill forms, a
 * fixed set of entity keys is disallowed. If the setting text contains any of them, a notice is
 * shown and the click is cancelled.
 */
using Kingdee.BOS.Business.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Model.ListFilter;
using Kingdee.BOS.Resource;
using System;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    public class MatchFilterItemEdit : OrgIsolationFilterEdit
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Upper-casing makes the button key check case-insensitive.
            if (e.Key.ToUpperInvariant().Equals("FBTNOK"))
            {
                string schemEntityContent = ((ListFilterModel)this.Model).SchemeEntity.SelectEntitySetting;
                string formId = this.Model.BillBusinessInfo.GetForm().Id;
                if (formId == "AR_receivable" || formId == "AP_Payable")
                {
                    // Each key is a substring search in the upper-cased setting text, so
                    // FENTITYDETAIL also matches text that contains FENTITYDETAIL_LINK.
                    if (schemEntityContent.ToUpperInvariant().IndexOf("FENTITYDETAIL") > 0 || schemEntityContent.ToUpperInvariant().IndexOf("FARCOSTENTRY") > 0
                        || schemEntityContent.ToUpperInvariant().IndexOf("FENTITYDETAIL_LINK") > 0
                        || schemEntityContent.ToUpperInvariant().IndexOf("FENTITY_VCHINFO") > 0
                        )
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("快速核销应收过滤只能选择单据头、客户、表头财务、收款计划，请重新选择","0032904000023988",SubSystemType.FIN), MessageBoxType.Notice);
                        // Cancelling the click keeps the dialog open so the user can change the
                        // entity selection.
                        e.Cancel = true;
                        return;
                    }
                }else if (formId == "AR_RECEIVEBILL" || formId == "AP_PAYBILL")
                {
                    // Same substring test as above, with the entity keys that are disallowed for
                    // receive/pay bills.
                    if (schemEntityContent.ToUpperInvariant().IndexOf("FRECEIVEBILLSRCENTRY") > 0 || schemEntityContent.ToUpperInvariant().IndexOf("FASSSALESORDER") > 0
                        || schemEntityContent.ToUpperInvariant().IndexOf("FBILLRECEIVABLEENTRY") > 0 || schemEntityContent.ToUpperInvariant().IndexOf("FBILLSKDRECENTRY") > 0
                        || schemEntityContent.ToUpperInvariant().IndexOf("FRECEIVEBILLSRCENTRY_Link") > 0 || schemEntityContent.ToUpperInvariant().IndexOf("FENTITY_VCHINFO") > 0
                        )
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("快速核销收款过滤只能选择单据头、收款单明细，请重新选择","0032904000023989", SubSystemType.FIN), MessageBoxType.Notice);
                        e.Cancel = true;
                    }
                }
                
            }
        }
    }
}
