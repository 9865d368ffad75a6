/*
 * Limits the quick-maintenance tree to records whose use organization the user holds permission
 * on, and makes the form read-only for records outside a second permission set. The
 * CurrentUserOrgs override is read by the base class's GetTreeDataSource to filter the tree query.
 * TreeNodeClick lets the base class handle the click first. It then checks the clicked record's
 * use organization, may downgrade the open status to view, refreshes the view and rebuilds the
 * title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    [Description("快速维护组织控制型基础资料维护插件")]
    public class QkBaseDataTplEditPlugIn : QkNoOrgBaseDataTplEditPlugIn
    {
        /// <summary>
        /// The base class composes this value into its tree filter, so overriding it narrows the
        /// tree to permitted use organizations.
        /// </summary>
        public override string CurrentUserOrgs
        {
            get
            {
                return GetCurrentUserOrgs();
            }
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // "-999" is the root node built by the base class; it has no record to check.
            if (e.NodeId == "-999")
            {
                return;
            }
            DynamicObject obj = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { e.NodeId }, this.View.BillBusinessInfo.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();
            // This permission lookup keys the business object by the view's UserParameterKey, not
            // by the form id used in sGurrentUserOrgs.
            List<long> permissionOrg = PermissionServiceHelper.GetPermissionOrg(base.Context, new BusinessObject { Id = this.View.UserParameterKey }, "f323992d896745fbaab4a2717c79ce2e");
            // When the record's use organization is outside the permitted list, the status becomes
            // VIEW before the refresh below, so the reload shows the record read-only.
            if (!permissionOrg.Contains(Convert.ToInt64(obj["UseOrgId_Id"])))
            {
                ((DynamicFormOpenParameter)this.View.OpenParameter).Status = OperationStatus.VIEW;
            }
            this.View.Refresh();
            this.View.SendDynamicFormAction(this.View);
            // The title suffix follows the final status: the view text when read-only, otherwise
            // the modify text.
            LocaleValue OperationTilte = new LocaleValue(((DynamicFormOpenParameter)this.View.OpenParameter).Status == OperationStatus.VIEW ? ResManager.LoadKDString("查看", "015065000001360", SubSystemType.MFG, new object[0]) : ResManager.LoadKDString("修改", "015065000001363", SubSystemType.MFG, new object[0]), 0x804);
            base.SetFormTitle(OperationTilte);
        }

        private string GetCurrentUserOrgs()
        {
            // With orgs 1 and 2 this returns " FUSEORGID IN (  1,2 ) ". With no permitted orgs it
            // returns empty, which leaves the tree query without an organization condition.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.sGurrentUserOrgs()))
            {
                return (" FUSEORGID IN (  " + this.sGurrentUserOrgs()) + " ) ";
            }
            return "";
        }

        private string sGurrentUserOrgs()
        {
            // The permission lookup is keyed by the bill form's id; the result is the list of
            // organization ids.
            List<long> usePermissionOrg = PermissionServiceHelper.GetPermissionOrg(this.Context, new BusinessObject {
                Id = this.View.BillBusinessInfo.GetForm().Id
            }, "6e44119a58cb4a8e86f6c385e14a17ad");
            if ((usePermissionOrg != null) && (usePermissionOrg.Count > 0))
            {
                return string.Join<long>(",", usePermissionOrg);
            }
            return "";
        }
    }
}
