/*
 * Edit-form plug-in for process templates that ties the related bill form, chosen in FFormID, to
 * its metadata and hands participant and authorization work to a ProcTemplateEditHelper.
 * OnInitialize must create that helper first, since nearly every later handler calls it without a
 * null check. The loaded FormMetadata is cached in _metaData, refreshed after binding, when
 * FFormID changes and on demand in GetBillInherit, and read by the org filter for F7 selection and
 * number entry. Several field changes, row deletions, tree clicks and a custom event refresh the
 * authorization tree, and importing into an activated template is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Base.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 流程版本
    /// </summary>
    public class ProBaseTemplateManagePlugIn : AbstractBasePlugIn
    {
        /// <summary>
        /// 元数据
        /// </summary>
        private FormMetadata _metaData;

        /// <summary>
        /// 流程处理帮助类
        /// </summary>
        private ProcTemplateEditHelper _tempHelper;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The helper needs the view, so it is built at initialization; all handlers below
            // dereference _tempHelper directly.
            _tempHelper = new ProcTemplateEditHelper(this.View);
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            this._tempHelper.BeforeUpdateValue(e);
        } 

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Reads the bill's number from the FFormID base data and loads its metadata; when the
            // number comes back null, SetFormMetaData is not called and _metaData keeps its
            // previous value.
            var baseData = this.View.Model.GetValue("FFormID", 0) as DynamicObject;
            var okfield = this.View.BillBusinessInfo.GetField("FFormID") as BaseDataField;
            // The number property value, not the internal ID, is what gets passed on as the form
            // ID for the metadata load.
            var column = okfield.GetRefPropertyValue(baseData, okfield.NumberProperty.Key) as string;
            if (column != null)
            {
                this.SetFormMetaData(column);
            }
        } 

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The chain is ordered: FFormID is handled first, and a key the helper flags for
            // refresh never reaches the FOrgId branch, so at most one action runs per change.
            if (e.Field.Key.Equals("FFormID"))
            {
                this.DoAfterBillDataChange(e);
            }
            else if (this._tempHelper.IsNeedRefresh(e.Field.Key))
            {
                this._tempHelper.RefreshAuthTree();
            }
            else if (e.Field.Key.Equals("FOrgId"))
            {
                this._tempHelper.DoAfterOrgValueChanged(e);
            }
        }
        public override List<Kingdee.BOS.Core.Metadata.TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            // Without the FAuthTreeView control no nodes are returned.
            var treeView = this.View.GetControl<TreeView>("FAuthTreeView");
            if (treeView == null)
            {
                return null;
            }
            treeView.SetRootVisible(false);
            treeView.SetExpanded(true);
            // Expansion is set on the control and also invoked on the client before the nodes are
            // supplied.
            treeView.InvokeControlMethod("ExpandTree");

            this._tempHelper.SetEntryVisible();
            // FUsers is made visible whenever tree data is requested.
            View.GetControl("FUsers").Visible = true;

            List<Kingdee.BOS.Core.Metadata.TreeNode> nodes = this._tempHelper.ParticipantDesignManager.GetTemplateTreeNodes();

            return nodes;
        } 

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Deleting rows from entities the helper tracks rebuilds the tree; other deletions
            // leave it alone.
            if (this._tempHelper.IsNeedRefresh(e.EntityKey))
            {
                this._tempHelper.RefreshAuthTree();
            }
        }

       

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            string nodeId = e.NodeId;
            // Clicks on the hidden root node are ignored.
            if (nodeId == "root")
            {
                return;
            }
            // The node's grid, if the helper finds one, is shown after SetEntryVisible; the tree
            // is refreshed either way.
            this._tempHelper.SetEntryVisible();

            var grid = _tempHelper.ParticipantDesignManager.GetTemplateAuthGrid(nodeId);
            if (grid != null)
            {
                grid.Visible = true;
            }
            this._tempHelper.RefreshAuthTree();
        }

        public override void VerifyImportData(VerifyImportDataArgs e)
        {
            base.VerifyImportData(e);

            //启用的模板禁止编辑
            var enableStatus = this.View.Model.GetValue("FEnableStatus");
            // A null status leaves the import allowed; otherwise the stored value is converted to
            // int and compared with TemplateStatus.Activate.
            if (enableStatus != null)
            {
                var status = (TemplateStatus)Convert.ToInt32(enableStatus);
                if (status == TemplateStatus.Activate)
                {
                    // Cancelling rejects imported data for an activated template.
                    e.Cancel = true;
                }
            }
        }

        #region BaseData

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Keys are upper-cased so matching ignores case; keys not listed leave the filter
            // unchanged.
            var fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FORGID":
                    // The org filter is built from _metaData, so it follows the bill chosen in
                    // FFormID and gets null metadata when none is chosen.
                    e.ListFilterParameter.Filter = WorkflowPlugInHelper.GetOrgFilter(base.Context, this._metaData);
                    break;
                case "FBASEPOST":
                case "FBASESTAFF":
                case "FDEPARTMENTKEY":
                    //组织是否要根据实际还是全局，根据OrgId的检查结果
                    e.ListFilterParameter.Filter = this._tempHelper.BaseObjectFilter("FOrgId");
                    break;
                case "FBASEROLE":
                    e.ListFilterParameter.Filter = this._tempHelper.RoleOrgFilter("FOrgId");
                    break;
                case "FBASEUSER":
                    e.ListFilterParameter.Filter = this._tempHelper.UserOrgFilter("FOrgId");
                    break;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Uses the same key-to-filter mapping as BeforeF7Select, so typed numbers are limited
            // exactly like F7 picks.
            switch (e.BaseDataFieldKey.ToUpperInvariant())
            {
                case "FORGID":
                    e.Filter = WorkflowPlugInHelper.GetOrgFilter(base.Context, this._metaData);
                    break;
                case "FBASEPOST":
                case "FBASESTAFF":
                case "FDEPARTMENTKEY":
                    e.Filter = this._tempHelper.BaseObjectFilter("FOrgId");
                    break;
                case "FBASEROLE":
                    e.Filter = this._tempHelper.RoleOrgFilter("FOrgId");
                    break;
                case "FBASEUSER":
                    e.Filter = this._tempHelper.UserOrgFilter("FOrgId");
                    break;
            }
        }

        #endregion

        #region CustomEvent

        public override void CustomEvents(CustomEventsArgs e)
        {
            // The event name is compared ignoring case; any other custom event is ignored.
            if (StringUtils.EqualsIgnoreCase(e.EventName, "TreeViewDataSourceChanged"))
            {
                this._tempHelper.RefreshAuthTree();
            }
        }

        #endregion

        /// <summary>
        /// 订阅关联单据变化事件
        /// </summary>
        /// <param name="e">事件参数</param>
        protected virtual void DoAfterBillDataChange(DataChangedEventArgs e)
        {
            string formID = "";
            // NewValue may be a plain form ID string or a base data object whose "Id" is used;
            // null yields an empty ID, which clears the metadata.
            if (e.NewValue != null)
            {
                if (e.NewValue is string)
                {
                    formID = e.NewValue as string;
                }
                else
                {
                    formID = (e.NewValue as DynamicObject)["Id"].ToString();
                }
            }
            this.SetFormMetaData(formID);
        }

        private void SetFormMetaData(string formID)
        {
            // Blank IDs clear the cached metadata instead of loading any.
            if (string.IsNullOrWhiteSpace(formID))
            {
                this._metaData = null;
            }
            else
            {
                this._metaData = MetaDataServiceHelper.GetFormMetaData(
                this.Context,
                formID);
            }
            // Called on both paths, so the helper's FWithoutOrg setting is also updated when the
            // metadata is null.
            this._tempHelper.SetWithOutOrgValue(this._metaData, "FWithoutOrg");
        }

        private bool GetBillTypeField()
        {
            // True when any field of the form is a BillTypeField whose entity has element type 34;
            // it reads _metaData without a null check.
            return this._metaData.BusinessInfo.GetFieldList().Any(
                p => p is BillTypeField && ((BillTypeField)p).Entity.ElementType == 34);
        }

        /// <summary>
        /// 查找元数据继承路径
        /// </summary>
        /// <returns></returns>
        protected List<string> GetBillInherit()
        {

            //如果_metaData为null
            //就再取一次元数据
            if (this._metaData == null)
            {
                // Retries the FFormID lookup used in AfterBindData when no metadata is cached yet.
                var baseData = this.View.Model.GetValue("FFormID", 0) as DynamicObject;
                var okfield = this.View.BillBusinessInfo.GetField("FFormID") as BaseDataField;
                var column = okfield.GetRefPropertyValue(baseData, okfield.NumberProperty.Key) as string;
                if (column != null)
                {
                    this.SetFormMetaData(column);
                }
            }
            List<string> inherits = new List<string>();
            if (this._metaData == null)
            {
                // Still having no metadata means no bill is chosen, so the caller gets a
                // WorkflowException asking to choose the related bill first.
                throw new WorkflowException(ResManager.LoadKDString("请先选择关联单据!", "002406030017578", SubSystemType.WF));
            }
            if (this._metaData.InheritPath != null)
            {
                // Splits the comma-separated path and drops empty parts, so "A,,B," gives [A, B].
                inherits = this._metaData.InheritPath.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            string formId = this._metaData.Id;
            // The form's own ID is appended once, compared ignoring case: path "A,B" with Id "C"
            // gives [A, B, C], while Id "b" leaves [A, B].
            if (!inherits.Any(t => StringUtils.EqualsIgnoreCase(t, formId)))
            {
                inherits.Add(formId);
            }
            return inherits;
        }

        /// <summary>
        /// 检查授权数据
        /// </summary>
        /// <returns></returns>
        protected bool CheckAuth()
        {
            return this._tempHelper.CheckAuth();
        }
    }
}
