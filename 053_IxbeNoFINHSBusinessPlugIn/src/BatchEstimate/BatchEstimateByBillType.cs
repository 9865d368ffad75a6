/*
 * Works as a dialog that lists bill types and returns the ones the user picks to the calling
 * window. The accounting system, organization and policy ids are read from custom open parameters.
 * After binding, BindBillType reads index rows flagged FIsCostEstimate. If
 * BaseFunction.CheckCBEnabled is true it drops six listed bill forms, then looks up names for the
 * rest and loads them into the FBILLTYPE combo. OK splits the combo value on commas, returns the
 * array and closes; cancel only closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.BatchEstimate
{
    // Token: 0x0200013B RID: 315
    [Description("零成本批量维护按单据类型维护")]
    public class BatchEstimateByBillType : AbstractDynamicFormPlugIn
    {
        // Token: 0x170001E7 RID: 487
        // (get) Token: 0x0600108A RID: 4234 RVA: 0x000F842B File Offset: 0x000F662B
        protected long AcctgSystemID
        {
            get
            {
                // Convert.ToInt64 turns a missing (null) parameter into 0 and throws
                // FormatException for a non-numeric string. The same holds for the two properties
                // below.
                return Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("ACCTGSYSTEMID"));
            }
        }

        // Token: 0x170001E8 RID: 488
        // (get) Token: 0x0600108B RID: 4235 RVA: 0x000F8447 File Offset: 0x000F6647
        protected long AcctgOrgID
        {
            get
            {
                return Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("ACCTGORGID"));
            }
        }

        // Token: 0x170001E9 RID: 489
        // (get) Token: 0x0600108C RID: 4236 RVA: 0x000F8463 File Offset: 0x000F6663
        protected long AcctPolicyID
        {
            get
            {
                return Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("ACCTPOLICYID"));
            }
        }

        // Token: 0x0600108D RID: 4237 RVA: 0x000F847F File Offset: 0x000F667F
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.BindBillType();
        }

        // Token: 0x0600108E RID: 4238 RVA: 0x000F8490 File Offset: 0x000F6690
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Keys are upper-cased before comparing, so the case of the control key does not
            // matter.
            if (e.Key.ToUpperInvariant() == "FCMDOK")
            {
                // The combo value is a comma-joined list of chosen bill form ids; for example
                // "A,B" returns two ids to the parent. An unset value leaves the dialog open.
                object billTypeValue = this.View.Model.GetValue("FBILLTYPE");
                if (billTypeValue == null)
                {
                    return;
                }
                string[] returnToParentWindow = billTypeValue.ToString().Split(new char[]
                {
                    ','
                });
                this.View.ReturnToParentWindow(returnToParentWindow);
                this.View.Close();
                return;
            }
            // Cancel closes without calling ReturnToParentWindow, so the parent receives no
            // result.
            if (e.Key.ToUpperInvariant() == "FCMDCANCLE")
            {
                this.View.Close();
            }
        }

        // Token: 0x0600108F RID: 4239 RVA: 0x000F852C File Offset: 0x000F672C
        private void BindBillType()
        {
            // Builds the raw filter text " FIsCostEstimate= '1' ", which the index query receives
            // as is.
            string filter = string.Format(" {0}= '1' ", "FIsCostEstimate");
            DynamicObjectCollection outInStockIndexData = OutInStockIndexServiceHelper.GetOutInStockIndexData(base.Context, AcctgSystemID, AcctgOrgID, filter);
            // With no index rows the combo is not touched and keeps whatever items it already had.
            if(outInStockIndexData != null && outInStockIndexData.Count > 0)
            {
                List<EnumItem> enumItems = new List<EnumItem>();
                List<string> billFroms = null;
                if (BaseFunction.CheckCBEnabled(base.Context, AcctgSystemID, AcctgOrgID, AcctPolicyID))
                {
                    // 成本类业务单据类型集合
                    List<string> cbTypes = new List<string> { "SP_InStock", "SP_OUTSTOCK", "PRD_INSTOCK", "PRD_RetStock", "REM_INSTOCK", "REM_OUTSTOCK" };
                    // Contains on IEnumerable<object> compares with object equality, so a row is
                    // dropped only when its FBillFromId is a string exactly equal, case included,
                    // to one of the six. For example, rows "SP_InStock" and "STK_X" leave just
                    // "STK_X".
                    billFroms = outInStockIndexData.Where(p => !((IEnumerable<object>)cbTypes).Contains(p["FBillFromId"])).Select(i => i["FBillFromId"].ToString()).ToList();
                    }
                else
                {
                    billFroms = outInStockIndexData.Select(i => i["FBillFromId"].ToString()).ToList();
                    }
                // Wraps each id in quotes for the name lookup; ["A","B"] becomes "'A','B'", and an
                // empty list becomes "''".
                string text = string.Format("'{0}'", string.Join("','", billFroms));
                DynamicObjectCollection billFormAndName = IxbeNo.FIN.HS.ServiceHelper.InStockEstimateServiceHelper.GetBillFormAndName(base.Context, text);
                if (billFormAndName!=null && billFormAndName.Count > 0)
                {
                    foreach (var billForm in billFormAndName)
                        {
                        EnumItem item = new EnumItem();
                        // Id and value are both the form id, so the combo value holds form ids
                        // that OK later splits. The caption uses the user's locale LCID.
                        item.EnumId = billForm["FBILLFORMID"].ToString();
                        item.Value = billForm["FBILLFORMID"].ToString();
                        item.Caption = new LocaleValue(billForm["FName"].ToString(), base.Context.UserLocale.LCID);
                        enumItems.Add(item);
                        }
                    }
                // The items are set even when the name lookup returned no rows, which leaves the
                // combo with an empty list.
                ComboFieldEditor comboFieldEditor = View.GetControl<ComboFieldEditor>("FBILLTYPE");
                    comboFieldEditor.SetComboItems(enumItems);
                }
            }
    }
}
