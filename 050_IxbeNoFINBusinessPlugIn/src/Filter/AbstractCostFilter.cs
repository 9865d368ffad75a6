/*
 * Base plug-in for cost-related common filter forms; it tracks which filter scheme is selected and
 * guards the default scheme. After binding, it resolves the scheme form id and the id of that
 * form's default scheme. Tree clicks record the current scheme. They then either clear the
 * accounting organization when the user lacks permission for it, or let subclasses fill in
 * defaults. Pressing OK is refused when the default scheme is marked to open automatically next
 * time.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Business.PlugIn.Filter
{
    public class AbstractCostFilter : AbstractCommonFilterPlugIn
    {
        protected virtual long AcctOrgID
        {
            // Accounting organization id read from FACCTGORGID on row 0.
            get { return this.View.Model.GetBaseDataID("FACCTGORGID", 0); }
        }

        /// <summary>
        /// 当前方案的Id
        /// </summary>
        private string _curFilterSchemeId;

        public string _defaultSchemeId;

        public string FilterSchemeFormId;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.SetFilterSchemeFormId();
            if (!string.IsNullOrWhiteSpace(this.FilterSchemeFormId))
            {
                // When no scheme form id is set, the default scheme id stays null.
                this._defaultSchemeId = BaseFunction.GetDefaultSchemeId(this.Context, this.FilterSchemeFormId);
            }
        }

        /// <summary>
        /// 树节点点击时
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            this._curFilterSchemeId = e.NodeId;
            // For any scheme other than the system default, an organization the user may not
            // access is cleared; the default scheme instead receives subclass defaults.
            if (!this.IsFilterScheme())
            {
                this.ClearNoOrgPermissionValue();
                return;
            }
            this.SetDefaultValue();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (e.Key.ToUpperInvariant() == "FBTNOK" && !this.CheckDefaultScheme())
            {
                this.View.ShowMessage(ResManager.LoadKDString("默认方案不能勾选“下次以此方案自动进入”，请去掉此选择再进行操作！", "003192000011320", SubSystemType.FI), MessageBoxType.Display);
                e.Cancel = true;
            }
        }

        //设置方案的FormId
        protected virtual void SetFilterSchemeFormId()
        {
            this.FilterSchemeFormId = (this.Model as ICommonFilterModelService).FormId;
        }

        //清除没有组织权限的组织
        protected virtual void ClearNoOrgPermissionValue()
        {
            if (this.View.ParentFormView == null)
            {
                return;
            }
            // Gets the permitted organization ids for the parent form's business object and a
            // fixed permission item; if the current organization is not among them, it is set to
            // null.
            var list = CommonServiceHelper.GetPermissionOrgIdList(this.Context, this.View.ParentFormView.BillBusinessInfo.GetForm().Id, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!list.Contains(this.AcctOrgID))
            {
                this.View.Model.SetValue("FACCTGORGID", null);
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected virtual void SetDefaultValue()
        {

        }

        /// <summary>
        /// 判断是否是过滤方案
        /// </summary>
        /// <returns></returns>
        public bool IsFilterScheme()
        {
            SchemeEntity schemeEntity = (this.View.Model as ICommonFilterModelService).SchemeEntity;
            // True only for the scheme flagged Default whose name matches the built-in default
            // name, ignoring case.
            return schemeEntity != null && schemeEntity.DefaultFlag == DefualtSchemeEnum.Default
                                        && schemeEntity.Name.Equals(SchemeEntity.DEFAULT_SCHEME_NAME, StringComparison.InvariantCultureIgnoreCase);
        }

        //检查默认方案能否设置
        private bool CheckDefaultScheme()
        {
            // Only the default scheme is restricted. Before any tree click both ids can be null
            // and then compare equal, so the check also applies in that case.
            if (this._curFilterSchemeId != this._defaultSchemeId)
            {
                return true;
            }

            // FChkScheme is read as text with "False" as the fallback, so an unset checkbox
            // passes.
            var chkScheme = this.Model.GetValue<string>("FChkScheme", 0, "False");
            if (Convert.ToBoolean(chkScheme))
            {
                return false;
            }
            return true;
        }
    }
}
