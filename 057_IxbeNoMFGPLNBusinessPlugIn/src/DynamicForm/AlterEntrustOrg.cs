/*
 * Dialog for choosing an entrusted (受托) organization. When the organization lookup opens, it
 * limits the list to organizations related to the demand organization that the opener passes in
 * the custom parameter "demandOrgId". On OK it sends the chosen organization object back to the
 * parent window; Cancel just closes the dialog with no return value.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using System;
using System.ComponentModel;
using System.Linq;


namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 受托组织选择插件
    /// </summary>
    [Description("受托组织选择插件")]
    public class AlterEntrustOrg : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.Model.OpenParameter.GetCustomParameter("demandOrgId");
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Keys are upper-cased with the invariant culture, so the case labels below must be
            // written in upper case.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    DynamicObject orgInfo = this.Model.GetValue<DynamicObject>("FOrgId");
                    if (ObjectUtils.IsNullOrEmpty(orgInfo))
                    {
                        // Cancelling the click keeps the dialog open so the user can still pick an
                        // organization.
                        e.Cancel = true;
                        this.View.ShowMessage("受托组织不能为空！");
                        return;
                    }
                    // The parent receives the whole organization DynamicObject, not just its id,
                    // and it is handed back before the view closes.
                    this.View.ReturnToParentWindow(orgInfo);
                    this.View.Close();
                    break;
                case "FBTNCANCEL":
                    this.View.Close();
                    break;
                default: break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (StringUtils.EqualsIgnoreCase("FOrgId", e.FieldKey))
            {

                // If the parameter is missing, Convert.ToInt64 turns the null into 0.
                var demandOrg = Convert.ToInt64(this.Model.OpenParameter.GetCustomParameter("demandOrgId"));
                object[] allowedOutSourceOrgIds = OrganizationServiceHelper.GetOrgByBizRelationship(this.Context, demandOrg, 109L, true, false);
                if (ListUtils.IsEmpty(allowedOutSourceOrgIds))
                {
                    // With no related organizations, the lookup still gets a filter, one matching
                    // only id 0, instead of being left unfiltered.
                    e.ListFilterParameter.Filter = " FORGID = 0 ";
                    return;
                }

                // Example: related ids 100 and 101 produce " FORGID IN (100,101)".
                e.ListFilterParameter.Filter = string.Format(" FORGID IN ({0})", string.Join(",", allowedOutSourceOrgIds));
            }
        }
    }
}
