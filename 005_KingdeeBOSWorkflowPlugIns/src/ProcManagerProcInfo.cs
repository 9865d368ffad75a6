/*
 * Drives the process information form, whose FVersions entry lists the versions of one workflow
 * model, backed by the ProcVersion collection. After load, the default version fetched from the
 * workflow service is marked in FIsDefault with localized yes/no text. After binding, the
 * FStatusField combo is shown and filled only for bill status processes. Toolbar clicks on the
 * entry go through EntryBarItemClick to set the default, edit, enable, disable, view or test a
 * version; each reads the version Id by row index from ProcVersion, so entry rows and collection
 * items must line up. A successful save refreshes the parent view.
 */
using Kingdee.BOS.Core.Base.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcManagerProcInfo : AbstractBasePlugIn
    {
        /// <summary>
        /// Property key of the object type reference on the data object; its value names the form
        /// whose metadata is searched for bill status fields.
        /// </summary>
        private const string Key_FObjectTypeId = "FObjectTypeId_Id";
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Rebuilt on each bind, so the combo items and the field's visibility follow the
            // current process type and object type.
            InitStatusFieldListControl();
        }
        public override void AfterLoadData(EventArgs e)
        {
            base.AfterLoadData(e);
            // FIsDefault is filled from a separate service lookup rather than from the loaded
            // rows, so it has to run once the ProcVersion collection exists.
            InitDefaultVersion();
        }
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            ///当列表没有数据的时候，不需要做任何操作  
            int rowCount = this.View.Model.GetEntryRowCount("FVersions");
            if (rowCount == 0)
            {
                return;
            }
            // Remembers whether the form was already dirty, because the actions below call
            // SetValue on entry fields to mirror server-side changes, and that alone must not
            // leave the form marked as changed.
            bool isDataChanged = this.Model.DataChanged;
            // Keys are lower-cased before matching, so a key that differs only in case hits the
            // same branch; unknown keys do nothing but still reach the flag restore.
            switch (e.BarItemKey.ToLower())
            {
                case "tbbtnsetdefault":
                    SetDefaultVersion();
                    break;
                case "tbbtnbythis":
                    EditByCurrentVersion();
                    break;
                case "tbbtndisabled":
                    // 1 disables the selected versions and 0 enables them; these are the same
                    // codes stored in FStatus.
                    VersionStatusChange(1);
                    break;
                case "tbbtnenabled":
                    VersionStatusChange(0);
                    break;
                case "tbviewprocess":
                    ViewProcess();
                    break;
                case "tbtest":
                    TestProcess();
                    break;
            }
            // The flag is reset only when it was clean before, so a form that already held user
            // edits stays dirty.
            if (!isDataChanged)
            {
                this.Model.DataChanged = false;
            }
        }

        /// <summary>
        /// 将流程类型修改为单据状态流程是，体检出可以修改状态的字段。
        /// </summary>
        private void InitStatusFieldListControl()
        {
            // FProcessType is converted to an int and cast to ProcessType; any value other than
            // BillStatus hides the status field.
            int processType = Convert.ToInt32(this.View.Model.GetValue("FProcessType"));
            ProcessType type = (ProcessType)processType;
            switch (type)
            {
                case ProcessType.BillStatus:
                    this.View.GetControl("FStatusField").Visible = true;
                    List<Field> fieldList = new List<Field>();
                    // 需要加载表单，查询实体属性，找到单据状态字段
                    string objectTypeId = Convert.ToString(this.Model.DataObject[Key_FObjectTypeId]);
                    // Without an object type or loadable metadata, fieldList stays empty and the
                    // combo gets only the blank item.
                    if (!string.IsNullOrWhiteSpace(objectTypeId))
                    {
                        // 加载ObjectTypeId表单的元数据  
                        FormMetadata formMetadata = MetaDataServiceHelper.Load(this.Context, objectTypeId, true) as FormMetadata;
                        if (formMetadata != null)
                        {
                            // Only header-level bill status fields qualify; status fields on
                            // entries are left out.
                            fieldList = formMetadata.BusinessInfo.GetFieldList()
                                // 单据上的所有单据状态字段都加入字段下拉里面提示
                                .Where(i => i.Entity is HeadEntity && i is BillStatusField)
                                .ToList();
                        }
                    }
                    List<EnumItem> defats = new List<EnumItem>();
                    // The blank first item lets the status field stay unset.
                    defats.Add(new EnumItem() { EnumId = "", Value = "", Caption = new LocaleValue("") });
                    foreach (var field in fieldList)
                    {
                        EnumItem item = new EnumItem
                        {
                            EnumId = field.Key,
                            Value = field.Key,
                            Caption = field.Name
                        };
                        defats.Add(item);// 所有字段都加上，主要是兼容当前环境暂时没有加载到
                    }
                    ComboFieldEditor fieldEditor = this.View.GetFieldEditor<ComboFieldEditor>("FStatusField", 0);
                    fieldEditor.SetComboItems(defats);
                    break;
                default:
                    this.View.GetControl("FStatusField").Visible = false;
                    break;
            }
        }
        #region private
        private void ViewProcess()
        {
            // Acts on the entry's current row, unlike enable and disable, which work on the grid's
            // multi-selection.
            int currentEntryRowIndex = this.View.Model.GetEntryCurrentRowIndex("FVersions");
            string versionId = GetSelectedRowVersionId(currentEntryRowIndex);
            if (string.IsNullOrEmpty(versionId))
            {
                return;
            }
            WorkflowPlugInHelper.ShowWorkflowChartFormByVersionId(this.View, versionId);
        }
        private void TestProcess()
        {
            int currentEntryRowIndex = this.View.Model.GetEntryCurrentRowIndex("FVersions");
            string versionId = GetSelectedRowVersionId(currentEntryRowIndex);
            if (string.IsNullOrEmpty(versionId))
            {
                return;
            }
            // Loads the model of this version to read its object type, which the test arguments
            // need together with the version id.
            DynamicObject model = WorkflowModelServiceHelper.GetWorkflowModelByVersion(this.Context, versionId);
            string objectTypeId = Convert.ToString(model["FObjectTypeId"]);
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.OpenStyle.ShowType = ShowType.Modal;
            parameter.FormId = "WF_TESTBILLINPUT";
            WorkFlowTestArgs args = new WorkFlowTestArgs();
            args.InitArgsForTestVersion(objectTypeId, versionId);
            // The arguments reach the modal WF_TESTBILLINPUT form through the view session under
            // TestParamObject, set before ShowForm, not through the show parameter.
            this.View.Session["TestParamObject"] = args;
            this.View.ShowForm(parameter);
        }
        private void SetDefaultVersion()
        {
            int currentEntryRowIndex = this.View.Model.GetEntryCurrentRowIndex("FVersions");
            string versionId = GetSelectedRowVersionId(currentEntryRowIndex);
            if (string.IsNullOrEmpty(versionId))
            {
                return;
            }
            // FStatus "1" marks a disabled version, which can't become the default; the check runs
            // before the server call, so nothing changes on refusal.
            string version_status = ((DynamicObjectCollection)this.View.Model.DataObject["ProcVersion"])[currentEntryRowIndex]["FStatus"].ToString();
            if (version_status == "1")
            {
                this.View.ShowMessage(ResManager.LoadKDString("禁用的版本不能设置为默认版本！", "002406030017788", SubSystemType.WF));
                return;
            }
            string modelPKvalue = this.View.Model.GetPKValue().ToString();
            // Sets the default on the server for this model's primary key, then redraws FIsDefault
            // locally instead of reloading the rows.
            WorkflowModelServiceHelper.SetDefaultVersion(this.View.Context, modelPKvalue, versionId);
            UpdateDefaultVersionView(versionId);
        }
        /// <summary>
        /// Rewrites FIsDefault on every row: the matching id gets the localized yes text and all
        /// others get no, so at most one row shows as default. VersionStatusChange compares against
        /// the same yes resource, so both must keep using it.
        /// </summary>
        private void UpdateDefaultVersionView(string defaultVersionId)
        {
            int rowCount = this.View.Model.GetEntryRowCount("FVersions");
            for (int i = 0; i < rowCount; i++)
            {
                string versionId = GetSelectedRowVersionId(i);
                string isDefaultVer = versionId == defaultVersionId ? ResManager.LoadKDString("是", "002406030022974", SubSystemType.WF) : ResManager.LoadKDString("否", "002406030022975", SubSystemType.WF);
                this.View.Model.SetValue("FIsDefault", isDefaultVer, i);
            }
        }
        private void EditByCurrentVersion()
        {
            int currentEntryRowIndex = this.View.Model.GetEntryCurrentRowIndex("FVersions");
            string versionId = GetSelectedRowVersionId(currentEntryRowIndex);
            if (string.IsNullOrEmpty(versionId))
            {
                return;
            }
            string processType = Convert.ToString(this.View.Model.GetValue("FProcessType"));
            string processName = string.Empty;
            // The display name is a localized value read in the user's locale; if the cell holds
            // no LocaleValue, the designer gets an empty name.
            LocaleValue lv = this.Model.GetValue("FDisplayName", currentEntryRowIndex) as LocaleValue;
            if (lv != null)
            {
                processName = lv.GetString(this.View.Context.UserLocale.LCID);
            }
            string version = ObjectUtils.Object2String(this.Model.GetValue("FVersion", currentEntryRowIndex));
            // Opens the designer through the parent view, because this view is closed right
            // afterwards.
            WorkflowPlugInHelper.OpenDesignerWindow(this.View.ParentFormView,
                "Edit",
                this.View.Model.GetPKValue().ToString(),
                processType, processName, version, versionId
                );
            this.View.Close();
        }
        /// <summary>
        /// Changes FStatus for every selected grid row. Rows are checked one by one; failures are
        /// collected as messages with 1-based row numbers and skipped, and the passing version ids
        /// go to the server in one batch call. Example: rows 2 and 0 are selected and row 0 is the
        /// default when disabling, so they are sorted to 0,2. Row 0 is reported as row 1 failed,
        /// and row 2 is disabled and reported as row 3.
        /// </summary>
        private void VersionStatusChange(int status)
        {
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FVersions");
            int[] lstSelected = entryGrid.GetSelectedRows();
            if (lstSelected.Length == 0)
            {
                return;
            }
            List<int> lstRows = lstSelected.ToList();
            // Sorting keeps the messages in row order, whatever order the grid returned the
            // selection in.
            lstRows.Sort();
            List<string> lstVersion = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool anyError = false;
            foreach (int rowIndex in lstRows)
            {
                string versionId = GetSelectedRowVersionId(rowIndex);
                if (string.IsNullOrEmpty(versionId))
                {
                    return;
                }
                DynamicObject rowData = ((DynamicObjectCollection)this.View.Model.DataObject["ProcVersion"])[rowIndex];
                //是否禁用
                bool isDisNow = rowData["FStatus"].ToString().Trim() == "0";
                if (status == 1)
                {
                    if (!isDisNow)
                    {
                        anyError = true;
                        sb.AppendFormat(ResManager.LoadKDString("第{0}行禁用失败，已禁用的版本无需再次禁用！", "002406000006007", SubSystemType.WF), rowIndex + 1);
                        sb.AppendLine();
                        continue;
                    }
                    //是否是默认
                    bool isDefault = rowData["FIsDefault"].ToString() == ResManager.LoadKDString("是", "002406030022974", SubSystemType.WF); ;
                    if (isDefault)
                    {
                        anyError = true;
                        sb.AppendFormat(ResManager.LoadKDString("第{0}行禁用失败，默认版本不能禁用！", "002406030017791", SubSystemType.WF), rowIndex + 1);
                        sb.AppendLine();
                        continue;
                    }

                    // Asks the server whether an enabled template references this version; such a
                    // version can't be disabled.
                    if (WorkflowModelServiceHelper.VerifyVersionByTemplate(this.View.Context, versionId))
                    {
                        anyError = true;
                        sb.AppendFormat(ResManager.LoadKDString("第{0}行禁用失败，当前版本被启用的模板引用，不能禁用！", "002406030017794", SubSystemType.WF), rowIndex + 1);
                        sb.AppendLine();
                        continue;
                    }
                }
                else
                {
                    if (isDisNow)
                    {
                        anyError = true;
                        sb.AppendFormat(ResManager.LoadKDString("第{0}行反禁用失败，已启用的版本无需反禁用！", "002406000006006", SubSystemType.WF), rowIndex + 1);
                        sb.AppendLine();
                        continue;
                    }
                }
                sb.AppendFormat(ResManager.LoadKDString("第{0}行禁用成功！", "002406030017797", SubSystemType.WF), rowIndex + 1);
                sb.AppendLine();
                lstVersion.Add(versionId);

                //同时修改界面
                this.View.Model.SetValue("FStatus", status, rowIndex);
            }
            if (lstVersion.Count > 0)
            {
                WorkflowModelServiceHelper.VersionsStatusChange(this.View.Context, lstVersion.ToArray(), status);
            }
            // On any failure the whole message list is shown as an error, including the lines of
            // rows that passed.
            if (status == 1)
            {
                if (anyError)
                {
                    this.View.ShowErrMessage(sb.ToString(), ResManager.LoadKDString("禁用失败！", "002406030017800", SubSystemType.WF));
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("禁用成功！", "002406030017803", SubSystemType.WF));
                }
            }
            else
            {
                if (anyError)
                {
                    this.View.ShowErrMessage(sb.ToString(), ResManager.LoadKDString("反禁用失败！", "002406000006008", SubSystemType.WF));
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("反禁用成功！", "002406030017806", SubSystemType.WF));
                }
            }
        }
        #endregion
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Only a successful save, with the operation name matched ignoring case, refreshes the
            // parent view and then pushes it with SendDynamicFormAction.
            if (e.Operation.Operation.Equals("save", StringComparison.OrdinalIgnoreCase) && e.ExecuteResult)
            {
                this.View.ParentFormView.Refresh();
                IDynamicFormView viewParentModel = this.View.ParentFormView;
                this.View.SendDynamicFormAction(viewParentModel);
            }
        }
        /// <summary>
        /// 通过当前行索引 获取流程版本ID
        /// </summary>
        /// <param name="currentEntryRowIndex"></param>
        /// <returns></returns>
        private string GetSelectedRowVersionId(int currentEntryRowIndex)
        {
            // There is no bounds check; the index must lie within the ProcVersion collection, and
            // the Id must be non-null.
            string versionId = ((DynamicObjectCollection)this.View.Model.DataObject["ProcVersion"])[currentEntryRowIndex]["Id"].ToString();
            return versionId;
        }
        /// <summary>
        /// 初始化本地维护的 是否默认版本数据
        /// </summary>
        private void InitDefaultVersion()
        {
            // An empty id from the service leaves FIsDefault as loaded.
            string defaultVersionId = WorkflowModelServiceHelper.GetDefaultVersion(this.View.Context, this.View.Model.GetPKValue().ToString());
            if (string.IsNullOrEmpty(defaultVersionId))
            {
                return;
            }
            DynamicObjectCollection dataObject = (DynamicObjectCollection)this.View.Model.DataObject["ProcVersion"];
            for (int i = 0; i < dataObject.Count; i++)
            {
                DynamicObject dob = dataObject[i];
                // The text is written to the data object and then also through SetValue, the same
                // path UpdateDefaultVersionView uses for the grid.
                dob["FIsDefault"] = (dob["Id"].ToString() == defaultVersionId ? ResManager.LoadKDString("是", "002406030022974", SubSystemType.WF)
                : ResManager.LoadKDString("否", "002406030022975", SubSystemType.WF));
                this.View.Model.SetValue("FIsDefault", dob["FIsDefault"], i);

            }
        }
    }
}
