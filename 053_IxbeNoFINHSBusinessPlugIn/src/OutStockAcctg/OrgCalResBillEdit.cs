/*
 * When the accounting system field changes, looks up the finance organizations of that system
 * through CommonServiceHelper and rebuilds the FEntity entry with one FACCTGORGID row per
 * organization.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.Validation;
namespace IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg
{
    [Description("核算组织计算资源单据插件")]
    public class OrgCalResBillEdit : AbstractBillPlugIn
    {
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only a change to the accounting system field triggers the rebuild; the key is
            // compared in upper case.
            if (((AbstractElement)e.Field).Key.ToUpperInvariant() == "FACCTGSYSTEMID")
            {
                DynamicObject dynamicObject = ((IDynamicFormModel)this.View.Model).GetValue("FACCTGSYSTEMID") as DynamicObject;
                if (dynamicObject == null)
                {
                    // A cleared field leaves the existing rows untouched.
                    return;
                }
                long acctSysId = Convert.ToInt64(dynamicObject["Id"]);
                List<long> finOrgList = CommonServiceHelper.GetFinOrgListByAcctSysId(this.Context, acctSysId);
                this.BindEntryOrgs(finOrgList);
            }
        }
        //绑定核算组织
        private void BindEntryOrgs(List<long> orgList)
        {
            // An empty or missing organization list also keeps the current rows, since they are
            // deleted only after this check.
            if (ListUtils.IsEmpty(orgList))
            {
                return;
            }
            // Clears old rows first so the entry holds exactly the new organizations, and
            // refreshes the grid.
            this.Model.DeleteEntryData("FEntity");
            ((IDynamicFormView)this.View).UpdateView("FEntity");
            ((IDynamicFormModel)this.View.Model).BeginIniti();
            // Rows are created in one batch; the list index doubles as row index, so order follows
            // orgList.
            int num = 0;
            ((IDynamicFormModel)this.View.Model).BatchCreateNewEntryRow("FEntity", orgList.Count);
            foreach (long item in orgList)
            {
                this.Model.SetValue("FACCTGORGID", item, num);
                num++;
            }
            ((IDynamicFormModel)this.View.Model).EndIniti();
            ((IDynamicFormView)this.View).UpdateView("FEntity");
        }
    }
}
