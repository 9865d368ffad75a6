/*
 * Drives the edit form for a workflow process template. The header binds a business object
 * (FFormID) and a process type, and the FPrcConfigEntity grid holds one row per process, with its
 * version, launch condition, default flag and row-forbid flag. Event overrides pass toolbar
 * clicks, F7 lookups, value changes and operations to private helpers. These helpers build list
 * filters, open child forms and write what those forms return back into the model.
 * _statusFieldList is loaded from the bound object's metadata and turns a process's status-field
 * key into a localized name. Saving sets a lone row as default, drops blank rows, runs
 * CheckTemplate and only then stamps the modify date.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.PlugIns.Expression;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 流程模板管理后台表单插件
    /// </summary>
    [Kingdee.BOS.Util.DisableHotUpdate]
    public class ProcTemplateManagePlugIn : ProBaseTemplateManagePlugIn
    {
        /// <summary>
        /// 流程字段
        /// </summary>
        private const string PROC_KEY = "FPrc";
        /// <summary>
        /// 版本字段
        /// </summary>
        private const string VER_KEY = "FVer";
        /// <summary>
        /// 启动条件表单
        /// </summary>
        private const string EXPRESS_FORMID = "WF_T_StartCondition";
        /// <summary>
        /// 分录字段
        /// </summary>
        private const string ENTITY_KEY = "FPrcConfigEntity";
        /// <summary>
        /// 默认流程字段
        /// </summary>
        private const string DEFAULPRC_KEY = "FDefaultPrc";
        /// <summary>
        /// 草稿箱配置
        /// </summary>
        private const string DRAFFCONFIG_KEY = "FDraffConfig";
        /// <summary>
        /// 启动条件描述
        /// </summary>
        private const string LAUCHFILTER_KEY = "FLaunchFilter";
        /// <summary>
        /// 启动条件SQL
        /// </summary>
        private const string LAUCHSQL_KEY = "FLaunchSQL";
        /// <summary>
        /// 启动条件(Standard)
        /// </summary>
        private const string LAUCHCONDITION_KEY = "FLaunchCondition";
        /// <summary>
        /// Holds the combined launch expression that GetExpressData writes.
        /// ShowExpressionDynamicForm also reads it as the condition for rows saved in the older
        /// format, which have no filter or condition JSON.
        /// </summary>
        private const string LAUCHVALUE_KEY = "FLaunchValue";
        /// <summary>
        /// Text copy of the localized launch description, shown in the grid. Its F7 opens the
        /// condition editor instead of a list.
        /// </summary>
        private const string LAUNCHDES2_KEY = "FLaunchDes2";
        /// <summary>
        /// Localized launch description; SetEntryFieldData and GetExpressData copy it into
        /// FLaunchDes2 as text.
        /// </summary>
        private const string LAUNCHDES_KEY = "FLaunchDes";
        /// <summary>
        /// Header toolbar button that opens the start (draft) configuration through ShowConfigForm.
        /// </summary>
        private const string BTNDRAFFCONFIG_KEY = "tbDraftConfig";
        /// <summary>
        /// Entry toolbar button for per-row version activation config. LockVerConfigBarItem enables
        /// it only for rows that already have a database Id.
        /// </summary>
        private const string BTNVERCONFIG_KEY = "btnConfig";
        private const string FSTATUE_KEY = "FEnableStatus";
        /// <summary>
        /// Per-row forbid flag. A forbidden row cannot become the default and is exempt from the
        /// non-default launch-condition check in CheckTemplate.
        /// </summary>
        private const string FROWFORBID = "FROWFORBID";
        /// <summary>
        /// 反禁用操作
        /// </summary>
        private const string UNFORBIDENOPR = "StatusConvertUnForbid";
        /// <summary>
        /// 启用操作
        /// </summary>
        private const string ACTIVEOPR = "StatusConvertEnable";
        private const string TBACTIVITY_KEY = "tbActivity";
        /// <summary>
        /// 禁用
        /// </summary>
        private const string TBFORBID_KEY = "tbForbid";
        /// <summary>
        /// 反禁用
        /// </summary>
        private const string TBUNFORBID_KEY = "tbUnforbid";
        /// <summary>
        /// Header process type. Changing it while rows exist asks to clear the grid, and the
        /// Collaboration type hides FStatusField.
        /// </summary>
        private const string FPROCESSTYPE_KEY = "FProcessType";
        /// <summary>
        /// Filled by SetEntryFieldData with the FEntryId of each row present when data is bound.
        /// </summary>
        private List<int> listOldEntryPKId = new List<int>();
        /// <summary>
        /// Operation code matched in BeforeDoOperation and re-invoked by the Distribute callback
        /// once the distribute form reports success.
        /// </summary>
        private const string Oper_Distribute = "Distribute";
        /// <summary>
        /// 分发成功
        /// </summary>
        private Boolean _successDistribute = false;
        /// <summary>
        /// 业务对象状态字段列表
        /// </summary>
        private List<Field> _statusFieldList = new List<Field>();
        /// <summary>
        /// 工具栏按钮点击后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            // The base handler runs first; keys not listed below fall through with no action.
            base.AfterEntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                //设置默认流程
                case "btnSetDefault":
                    this.SetDefaultPrc();
                    break;
                //删除流程
                case "btnDelete":
                    this.DeleteEntryData();
                    break;
                //新建流程
                case "btnNew":
                    {
                        // Re-enables the process field of the current row, which LockEntryPrcField
                        // disables on enabled templates, so a new row can pick a process.
                        ResetEntryRowStatue();
                    }
                    break;
                case BTNVERCONFIG_KEY:
                    {
                        // Opens the version activation config for the current row; ShowConfigForm
                        // returns silently if the row has no saved Id or version.
                        ShowConfigForm(ActiveConfigType.ActiveConfig);
                    }
                    break;
                //禁用
                case TBFORBID_KEY:
                    {
                        // Forbidding refuses the default row; ForbidEntryRow(false) below
                        // re-allows a row with no such check.
                        ForbidEntryRow(true);
                    }
                    break;
                case TBUNFORBID_KEY:
                    {
                        ForbidEntryRow(false);
                    }
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Each lookup below gets its own filter; the base handler runs before them.
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FFormID":
                    {
                        // Limits business objects to those that have at least one process
                        // definition in Draft status (see GetBillFilter).
                        e.ListFilterParameter.Filter = this.GetBillFilter();
                        break;
                    }
                case PROC_KEY:
                    {
                        e.CustomParams.Add("listOpen", true);
                        // GetPrcFilter sets cancel when the process type is empty, so the list
                        // never opens without a type; the returned filter then matches nothing
                        // anyway.
                        string filter = this.GetPrcFilter(out bool cancel);
                        e.ListFilterParameter.Filter = filter; e.Cancel = cancel;
                        break;
                    }
                case LAUNCHDES2_KEY:
                    {
                        // The description field has no list of its own; its lookup opens the
                        // launch-condition editor for this row.
                        ShowExpressionDynamicForm(e.Row);
                        break;
                    }
                case VER_KEY:
                    {
                        // Versions of the row's chosen process, newest first. GetVerFilter throws
                        // when the row has no process.
                        e.ListFilterParameter.Filter = this.GetVerFilter(e.Row);
                        e.ListFilterParameter.OrderBy = "FCREATETIME desc";
                        break;
                    }
                case "FDepartmentVariable":
                    {
                        // The standard list is always cancelled; a process-context picker is
                        // opened instead, built from the bound business object.
                        e.Cancel = true;
                        DynamicFormShowParameter param = new DynamicFormShowParameter() { FormId = "WF_D_ProcessContext" };
                        DynamicObject formObj = this.Model.GetValue("FFormID") as DynamicObject;
                        if (formObj == null)
                        {
                            // Without a bound business object nothing opens and the lookup simply
                            // stays cancelled.
                            break;
                        }
                        BaseExtend extend = new BaseExtend() { FormId = formObj["Id"].ToString() };
                        FlowDesignContextData designData = new FlowDesignContextData(this.Context, extend);
                        param.CustomParams.Add("DesignContext", JsonConvert.SerializeObject(designData.DesignContextDataForDepartment));
                        this.View.ShowForm(param, action =>
                        {
                            if (action.ReturnData == null)
                            {
                                return;
                            }
                            // The picker returns a key/value pair stored as "Value(Key)"; for
                            // example Key "D01" and Value "Sales" give "Sales(D01)".
                            KeyValuePair<string, string> data = (KeyValuePair<string, string>)action.ReturnData;
                            this.Model.SetValue("FDepartmentVariable", $"{data.Value}({data.Key})");
                        });
                        break;
                    }
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Only the process-type field is intercepted.
            if (StringUtils.EqualsIgnoreCase(e.Key, FPROCESSTYPE_KEY))
            {
                if (this.Model.GetEntryRowCount(ENTITY_KEY) > 0)
                {
                    string content = ResManager.LoadKDString("改变流程类型会清空表体数据，是否继续？", "002406030017878", SubSystemType.WF);
                    // When rows exist the change is always cancelled first. It is re-applied only
                    // in the Yes callback, so answering No keeps the old type and the rows.
                    e.Cancel = true;
                    this.View.ShowMessage(content, MessageBoxOptions.YesNo, result =>
                    {
                        Entity subentryEntity = this.View.BusinessInfo.GetEntryEntity(ENTITY_KEY);
                        if (result == MessageBoxResult.Yes && subentryEntity != null)
                        {
                            // On Yes the value is set again inside BeginIniti/EndIniti, then the
                            // grid is emptied and both controls refreshed.
                            this.Model.BeginIniti();
                            this.Model.SetValue(e.Key, e.Value);
                            this.View.UpdateView(e.Key);
                            this.Model.DeleteEntryData(ENTITY_KEY);
                            this.View.UpdateView(ENTITY_KEY);
                            this.Model.EndIniti();
                        }
                    });
                }

                // Visibility follows the incoming value and runs right away, whatever the
                // confirmation dialog later returns.
                if (Convert.ToInt32(e.Value) == (int)ProcessType.Collaboration)
                {
                    this.View.GetControl("FStatusField").Visible = false;
                }
                else
                {
                    this.View.GetControl("FStatusField").Visible = true;
                }

            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only a change of the process field is handled; it fills the version and status-field
            // name for that row.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, ProcTemplateManagePlugIn.PROC_KEY))
            {
                this.DoAferPrcDataChange(e);
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Applies the same filters as BeforeF7Select when a value is typed by number instead
            // of picked from a list.
            switch (e.BaseDataField.Key)
            {
                case "FFormID":
                    {
                        e.Filter = this.GetBillFilter();
                        break;
                    }
                case VER_KEY:
                    {
                        e.Filter = this.GetVerFilter(e.Row);
                        break;
                    }
                case PROC_KEY:
                    {
                        // The cancel flag is not used here; with no process type the filter " 1 =
                        // 0 " simply matches nothing.
                        e.Filter = this.GetPrcFilter(out bool cancel);
                        break;
                    }
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The Standard edition is locked to the Normality type; the field is set again and
            // hidden further down.
            if (this.Context.IsStandardEdition())
            {
                this.View.Model.SetValue(FPROCESSTYPE_KEY, ((int)ProcessType.Normality).ToString());
                this.View.GetControl(FPROCESSTYPE_KEY).Enabled = false;
            }

            // Locking runs before SetEntryFieldData, which touches only values and not editor
            // state.
            LockEntryPrcField();
            SetEntryFieldData();
            if (!this.View.Context.IsMultiOrg)
            {
                // Distribution applies only to multi-organization contexts.
                this.View.GetMainBarItem("tbDistribute").Visible = false;

            }
            if (this.Context.IsStandardEdition())
            {
                this.Model.SetValue(FPROCESSTYPE_KEY, (int)ProcessType.Normality);
                this.View.GetControl(FPROCESSTYPE_KEY).Visible = false;
            }
            // Same visibility rule as BeforeUpdateValue, applied to the loaded value.
            if (Convert.ToInt32(this.Model.GetValue(FPROCESSTYPE_KEY)) == (int)ProcessType.Collaboration)
            {
                this.View.GetControl("FStatusField").Visible = false;
            }
            else
            {
                this.View.GetControl("FStatusField").Visible = true;
            }
            // Loads the bound object's bill-status fields so that stored status-field keys can be
            // shown by name.
            string formId = Convert.ToString(((IDynamicFormModel)base.View.Model).DataObject["FormID_Id"]);
            SetStatusFieldList(formId);
            // For each row with a process, looks up the stored FStatusField key among header
            // bill-status fields and replaces it with the field's name in the user's locale;
            // unmatched keys are left as they are.
            for (int i = this.Model.GetEntryRowCount("FPrcConfigEntity"), j = 0; j < i; j++)
            {
                DynamicObject dyn = this.Model.GetValue("FPrc", j) as DynamicObject;
                if (dyn != null)
                {
                    object oldValue;
                    if (dyn.TryGetValue("FStatusField", out oldValue))
                    {
                        var field = this._statusFieldList.Find(f => StringUtils.EqualsIgnoreCase(f.Key, Convert.ToString(oldValue)));
                        if (field != null)
                        {
                            string value = field.Name[this.Context.UserLocale.LCID];
                            this.Model.SetValue("FStatusField", value, j);
                        }
                    }
                }
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // Only the draft-config button on the main toolbar is handled here; entry toolbar
            // buttons go through AfterEntryBarItemClick.
            switch (e.BarItemKey)
            {
                case BTNDRAFFCONFIG_KEY:
                    ShowConfigForm(ActiveConfigType.StartConfig);
                    break;
            }
        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            // Turns off the permission check for F7 lookups on this form.
            e.IsAuthPermission = false;
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // Clicks on other entries are ignored.
            if (StringUtils.EqualsIgnoreCase(e.Key, ProcTemplateManagePlugIn.ENTITY_KEY))
            {
                //锁定单条流程工具条
                LockVerConfigBarItem(e.Row);
            }
        }

        public override void BeforeSetStatus(BeforeSetStatusEventArgs e)
        {
            base.BeforeSetStatus(e);
            // Any CheckTemplate failure cancels the status change; the failures are already shown
            // by CheckTemplate.
            bool check = CheckTemplate();
            if (!check)
            {
                e.Cancel = true;
            }
        }
        

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Enable, Save and Distribute each get their own pre-check; other operations pass
            // through untouched.
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, ACTIVEOPR))
            {
                this.BeforeEnableOperation(e);
            }
            else if (e.Operation.FormOperation.OperationId == FormOperation.Operation_Save)
            {
                this.BeforeSaveOperation(e);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation.ToString(), Oper_Distribute))
            {
                // Distribute runs in two passes. The first opens the distribute form and cancels
                // the operation. On success the callback sets the flag and re-invokes the
                // operation, and the second pass resets the flag and lets it proceed.
                if (_successDistribute)
                {
                    _successDistribute = false;
                }
                else
                {
                    Distribute();
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 重置分录的状态
        /// </summary>
        private void ResetEntryRowStatue()
        {
            // Uses the grid's current row; the "PrcLock" key matches the one LockEntryPrcField
            // disables.
            int rowIndex = this.View.Model.GetEntryCurrentRowIndex(ENTITY_KEY);
            this.View.GetFieldEditor<FieldEditor>(PROC_KEY, rowIndex).SetEnabled("PrcLock", true);
        }

        /// <summary>
        /// 设置默认流程
        /// </summary>
        private void SetDefaultPrc()
        {
            // Forbidden rows are rejected before any flag changes.
            var activeRow = this.View.Model.GetEntryCurrentRowIndex(ENTITY_KEY);
            bool isForbid = Convert.ToBoolean(this.View.Model.GetValue(FROWFORBID, activeRow));
            if (isForbid)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("禁用流程不能设置为默认流程！", "002406000003000", SubSystemType.WF));
                return;
            }
            // Clears the flag on every row before setting it on the current one, so exactly one
            // default remains. For example, rows 0–2 with row 0 default and row 2 current end with
            // rows 0 and 1 false and row 2 true.
            int entryRow = this.View.Model.GetEntryRowCount(ENTITY_KEY);
            for (int i = 0; i < entryRow; i++)
                this.View.Model.SetValue(DEFAULPRC_KEY, false, i);
            this.View.Model.SetValue(DEFAULPRC_KEY, true, activeRow);
        }

        /// <summary>
        /// 删除选中流程配置
        /// </summary>
        private void DeleteEntryData()
        {
            int row = this.View.Model.GetEntryCurrentRowIndex(ENTITY_KEY);
            Entity entryEntity = this.View.BusinessInfo.GetEntity(ENTITY_KEY);
            DynamicObjectCollection dataObjects = this.View.Model.GetEntityDataObject(entryEntity);
            // Nothing to delete when the grid is empty or no row is current (-1).
            if (dataObjects.Count == 0)
                return;
            if (row == -1)
                return;

            // When the current index is past the end, the last row is used to get the process Id.
            DynamicObject curRow = row > dataObjects.Count() - 1 ? dataObjects.Last() : dataObjects[row];
            int curProcId = Convert.ToInt32(curRow["Id"]);//流程Id
            string tmpStatue = this.Model.GetValue("FEnableStatus").ToString();

            // The default row can never be deleted; setting another row as default comes first.
            bool isDef = Convert.ToBoolean(dataObjects[row]["DefaultPrc"]);
            if (isDef)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("默认流程不能删除", "002406000005192", SubSystemType.WF));
                return;
            }

            // A row whose Id has running process instances is kept.
            bool isHasRun = WorkflowTemplateServiceHelper.CheckRuningProcInst(this.Context, curProcId);
            if (isHasRun)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("有正在运行的流程实例，不能删除。", "002406030031973", SubSystemType.WF));
                return;
            }
            // The row is removed from the model only; the database changes when the template is
            // saved.
            this.Model.DeleteEntryRow(ENTITY_KEY, row);

        }


        /// <summary>
        /// 锁定流程字段
        /// </summary>
        private void LockEntryPrcField()
        {
            //加载时如果流程模板时激活状态，锁定流程字段
            string tmpStatue = this.Model.GetValue("FEnableStatus").ToString();
            // Status "1" is the enabled state; every existing row's process field is then
            // disabled, and btnNew re-enables it only for the current row.
            if (StringUtils.EqualsIgnoreCase(tmpStatue, "1"))
            {
                //设置流程字段不能更改，且锁定已有行数据
                int count = this.Model.GetEntryRowCount(ENTITY_KEY);
                for (int i = 0; i < count; i++)
                    this.View.GetFieldEditor<FieldEditor>(PROC_KEY, i).SetEnabled("PrcLock", false);
            }
        }

        /// <summary>
        /// 根据选中版本锁定发起配置强启动是否可用
        /// </summary>
        private void LockVerConfigBarItem(int row)
        {
            // Reads the row object at the clicked index; no row means no change to the button.
            Entity entryEntity = this.View.BusinessInfo.GetEntity(ENTITY_KEY);
            DynamicObject temp = this.Model.GetEntityDataObject(entryEntity, row);
            if (temp == null)
                return;
            // Id 0 marks a row not yet saved, which has no database record to configure.
            if (Convert.ToInt64(temp["Id"]) == 0)//无数据项禁用设置按钮
                this.View.GetBarItem(ENTITY_KEY, BTNVERCONFIG_KEY).Enabled = false;
            else
                this.View.GetBarItem(ENTITY_KEY, BTNVERCONFIG_KEY).Enabled = true;
        }

        /// <summary>
        /// 清空无数据的分录数据行
        /// </summary>
        private void ClearNoDataRow()
        {
            // Runs during save, before CheckTemplate, so that blank rows do not trigger validation
            // messages.
            Entity entryEntity = this.View.BillBusinessInfo.GetEntity(ENTITY_KEY);
            DynamicObjectCollection emptyRows = this.View.Model.GetEntityDataObject(entryEntity);
            if (emptyRows.Count == 0)
                return;

            // Default rows are never removed, however empty.
            var rows = emptyRows.Where(p => !Convert.ToBoolean(p["DefaultPrc"])).ToList();
            if (rows != null && rows.Count() > 0)
            {
                var subFields = entryEntity.Fields;
                // Only must-input fields decide emptiness; with none defined, nothing is removed.
                var fieldMustInput = subFields.Where(p => p.IsMustInput()).ToList();
                if (fieldMustInput != null && fieldMustInput.Count() > 0)
                {
                    var count = fieldMustInput.Count();
                    // A row is removed only when its blank must-input fields reach the total
                    // must-input count. Fields missing from the row's type are skipped but still
                    // counted, so such rows are kept. Example: with three must-input fields all
                    // present and blank, emptyCount reaches 3 and the row goes; with one of them
                    // absent it peaks at 2 and the row stays.
                    var deleteRows = rows.Where(p =>
                    {
                        var emptyCount = 0;
                        foreach (var item in fieldMustInput)//必录字段全部为空则清空
                        {
                            string propertyName = item.PropertyName;
                            if (!p.DynamicObjectType.Properties.Contains(propertyName))
                            {
                                continue;
                            }
                            if (p[propertyName].IsNullOrEmptyOrWhiteSpace())
                            {
                                emptyCount++;
                                if(emptyCount == count)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    })
                        .ToList();
                    if (deleteRows != null && deleteRows.Count() > 0)
                    {
                        foreach (var item in deleteRows)
                        {
                            // Removes the rows from the model's own collection, then refreshes the
                            // grid.
                            emptyRows.Remove(item);
                        }
                        this.View.UpdateView(ENTITY_KEY);
                    }
                }

            }
        }

        /// <summary>
        /// 校验模板流程配置
        /// </summary>
        private bool CheckTemplate()
        {
            // Collects every failure first and shows them together, instead of stopping at the
            // first one.
            bool security = true;
            OperateResultCollection testResult = new OperateResultCollection();//校验结果记录集合
            Entity entryEntity = this.View.BillBusinessInfo.GetEntity(ENTITY_KEY);//流程分录配置对象
            // An empty grid always fails; the checks below then find nothing to flag.
            DynamicObjectCollection emptyRows = this.View.Model.GetEntityDataObject(entryEntity);//分录集合
            //流程配置必须填写数据 不填写则不更改
            if (emptyRows.Count == 0)
                testResult.Add(new OperateResult
                {
                    Name = ResManager.LoadKDString("流程配置", "002406030017884", SubSystemType.WF),
                    Message = ResManager.LoadKDString("模板配置中必须存在一条记录！", "002406030017887", SubSystemType.WF),
                    SuccessStatus = false
                });

            //默认流程在分组后重复
            if (emptyRows.Where(p => Convert.ToBoolean(p["DefaultPrc"])).GroupBy(p => p["DefaultPrc"]).Where(g => g.Count() > 1).Any())
                testResult.Add(new OperateResult
                {
                    Name = ResManager.LoadKDString("流程配置", "002406030017884", SubSystemType.WF),
                    Message = ResManager.LoadKDString("模板配置只能有一个默认流程！", "002406030017890", SubSystemType.WF),
                    SuccessStatus = false
                });

            // A non-default row that is not forbidden must carry a launch expression in
            // LaunchValue; forbidden or default rows pass.
            if (emptyRows.Where(p =>
            {
                if (!Convert.ToBoolean(p["DefaultPrc"]) && (p["LaunchValue"] == null || p["LaunchValue"].ToString() == ""))
                    return !Convert.ToBoolean(p[FROWFORBID]);
                return false;
            }).Any())
                testResult.Add(new OperateResult
                {
                    Name = ResManager.LoadKDString("流程配置", "002406030017884", SubSystemType.WF),
                    Message = ResManager.LoadKDString("非默认流程必须要有启动条件！", "002406030017893", SubSystemType.WF),
                    SuccessStatus = false
                });

            //启动策略对应配置项检查
            int _launcPlolicy = Model.GetValue("FPolicy") != null ? Convert.ToInt32(Model.GetValue("FPolicy")) : -1;
            // A missing FPolicy maps to -1, which matches no policy, so this check is skipped.
            if (_launcPlolicy == (int)LaunchPolicy.alwayDefaultPrc)
            {
                if (!emptyRows.Where(p => Convert.ToBoolean(p["DefaultPrc"])).Any())
                    testResult.Add(new OperateResult
                    {
                        Name = ResManager.LoadKDString("流程配置", "002406030017884", SubSystemType.WF),
                        Message = ResManager.LoadKDString("若发起策略为启动默认流程，则必须设置一个默认流程！", "002406030017896", SubSystemType.WF),
                        SuccessStatus = false
                    });
            }

            // Any failure shows the batch tips dialog and makes the caller cancel.
            if (testResult.Count > 0)
            {
                //show result
                security = false;
                this.View.ShowOperateResult(testResult, "BOS_BatchTips");
            }
            return security;
        }

        private void SetEntryFieldData()
        {
            // Copies each row's localized description into the text field FLaunchDes2 and records
            // the row's entry Id.
            int entryRow = this.View.Model.GetEntryRowCount(ENTITY_KEY);
            for (int i = 0; i < entryRow; i++)
            {
                this.View.Model.SetValue(LAUNCHDES2_KEY, this.View.Model.GetValue(LAUNCHDES_KEY, i).ToString(), i);
                int pkId = Convert.ToInt32(this.View.Model.GetValue("FEntryId", i));
                listOldEntryPKId.Add(pkId);
            }
        }

        /// <summary>
        /// 导入前修改导入结果值
        /// </summary>
        /// <param name="e"></param>
        public override void VerifyImportData(VerifyImportDataArgs e)
        {
            // Clears the version on every row of the current model; a new version then has to be
            // picked for each process.
            base.VerifyImportData(e);

            int entryRow = this.View.Model.GetEntryRowCount(ENTITY_KEY);
            for (int i = 0; i < entryRow; i++)
            {
                this.View.Model.SetValue(VER_KEY, "", i);
            }
        }

        private string GetPrcFilter(out bool cancel)
        {
            cancel = false;
            // Builds a quoted, comma-separated list of the inherited bill IDs, doubling single
            // quotes. For example, IDs A and B give 'A','B' once the trailing comma is trimmed.
            List<string> inherits = base.GetBillInherit();
            StringBuilder sbf = new StringBuilder();
            foreach (string inherit in inherits)
            {
                sbf.Append(string.Format("'{0}',", inherit?.Replace("'", "''")));
            }
            var tmp = this.Model.GetValue(FPROCESSTYPE_KEY);
            // No process type cancels the lookup, shows a prompt and returns a filter that matches
            // nothing.
            if (tmp.IsNullOrEmptyOrWhiteSpace())
            {
                cancel = true;
                this.View.ShowMessage(ResManager.LoadKDString("请先录入【流程类型】！", "002406030017899", SubSystemType.WF));
                return " 1 = 0 ";
            }
            // With the list 'A','B' and type 1 this gives FOBJECTTYPEID in ('A','B') and
            // FENABLESTATUS = '0' and FProcessType = 1.
            return string.Format("FOBJECTTYPEID in ({0})  and FENABLESTATUS = '0' and FProcessType = {1} ", sbf.ToString().Trim(new char[] { ',' }), tmp);
        }

        private string GetVerFilter(int row)
        {
            // Throws when the row has no process, so callers do not get a filter.
            DynamicObject procData = this.Model.GetValue(PROC_KEY, row) as DynamicObject;
            if (procData == null)
                throw new WorkflowException(ResManager.LoadKDString("请先选择流程!", "002406030017902", SubSystemType.WF));
            // A non-string Id becomes null and formats as an empty string, giving FPROCDEFID = ''.
            string procDefId = procData["Id"] as string;
            return string.Format("FPROCDEFID = '{0}' and FStatus = '0' ", procDefId?.Replace("'", "''"));
        }

        protected override void DoAfterBillDataChange(DataChangedEventArgs e)
        {
            // When rows already exist, the user must confirm before the new business object takes
            // effect; otherwise it applies at once and the status fields are reloaded.
            int count = this.Model.GetEntryRowCount(ENTITY_KEY);
            if (count > 0)
            {
                this.ChangeBillFromUser(e);
                return;
            }
            base.DoAfterBillDataChange(e);
            this.SetStatusFieldList(e.NewValue.Object2String());
        }

        private void ChangeBillFromUser(DataChangedEventArgs e)
        {
            // Yes applies the new object, empties the grid and reloads status fields. No writes
            // the old object back.
            this.View.ShowMessage(ResManager.LoadKDString("更改选择的单据会清空配置的流程信息，是否更改关联单据？", "002406030017905", SubSystemType.WF),
                MessageBoxOptions.YesNo, result =>
            {
                if (result == MessageBoxResult.Yes)
                {
                    //关联单据
                    base.DoAfterBillDataChange(e);
                    this.Model.DeleteEntryData(ENTITY_KEY);
                    this.SetStatusFieldList(e.NewValue.Object2String());
                }
                else
                {
                    // The old value may be the whole referenced object; only its Id is written
                    // back.
                    object oldValue = e.OldValue;
                    if (oldValue is DynamicObject)
                    {
                        oldValue = ((DynamicObject)oldValue)["Id"];
                    }
                    if (oldValue != null)
                    {
                        // The old value is restored inside BeginIniti/EndIniti, then the field is
                        // refreshed and its update service is invoked.
                        this.Model.BeginIniti();
                        this.Model.SetValue("FFormID", oldValue);
                        this.Model.EndIniti();
                        this.View.UpdateView("FFormID");
                        this.View.InvokeFieldUpdateService("FFormID", 0);
                    }
                }
            }
            , "", MessageBoxType.Advise);
        }

        /// <summary>
        /// 选择流程后显示模板业务状态值
        /// </summary>
        /// <param name="e"></param>
        private void DoAferPrcDataChange(DataChangedEventArgs e)
        {
            // Clearing the process also clears the version of that row.
            if (e.NewValue == null)
            {
                this.Model.SetValue(VER_KEY, null, e.Row);
            }
            else
            {
                string modelId;
                // The new value may be the referenced object or a raw Id.
                if (e.NewValue is DynamicObject)
                {
                    modelId = ((DynamicObject)e.NewValue)["Id"].ToString();
                }
                else
                {
                    modelId = e.NewValue.ToString();
                }
                // Loads the process model to copy its VersionId into the row and to map its
                // status-field key to a localized name.
                WorkflowModel model = WorkflowModelServiceHelper.GetWorkflowModelById(this.Context, modelId);
                if (model != null)
                {
                    this.Model.SetValue(VER_KEY, model.VersionId, e.Row);
                    Field field = this._statusFieldList.Find(f => StringUtils.EqualsIgnoreCase(f.Key, model.StatusField));
                    if (field != null)
                    {
                        string value = field.Name[this.Context.UserLocale.LCID];
                        this.Model.SetValue("FStatusField", value, e.Row);
                    }
                }
            }
        }

        /// <summary>
        /// 显示启动条件表单
        /// </summary>
        /// <param name="row">分录行</param>
        private void ShowExpressionDynamicForm(int row)
        {
            DynamicFormShowParameter dy = new DynamicFormShowParameter();
            //分录启动条件描述
            LocaleValue plicyDes = this.Model.GetValue(LAUNCHDES_KEY, row) as LocaleValue;
            string filterDataJson = this.Model.GetValue(LAUCHFILTER_KEY, row) as string;
            string conditionDataJson = this.Model.GetValue(LAUCHCONDITION_KEY, row) as string;
            string sCondition = this.Model.GetValue(LAUCHVALUE_KEY, row) as string;
            //为以前版本启动条件赋值
            if (string.IsNullOrWhiteSpace(filterDataJson) && string.IsNullOrWhiteSpace(conditionDataJson) && !string.IsNullOrWhiteSpace(sCondition))
            {
                conditionDataJson = sCondition;
            }

            DynamicObject fromObj = this.Model.GetValue("FFormID") as DynamicObject;
            if (fromObj == null)
            {
                // The editor needs the bound business object; without it an exception is raised.
                throw new WorkflowException(ResManager.LoadKDString("请先选择关联单据!", "002406030017578", SubSystemType.WF));
            }
            BaseDataField fromIdField = this.View.BusinessInfo.GetField("FFormID") as BaseDataField;
            // Passes the object's number, read through the field's number property, not its Id.
            string strFormID = fromObj[fromIdField.NumberProperty.PropertyName] as string;
            dy.FormId = EXPRESS_FORMID;
            dy.CustomParams.Add("FormID", strFormID);
            dy.CustomParams.Add("Filter", filterDataJson);
            dy.CustomParams.Add("Condition", conditionDataJson);
            dy.CustomParams.Add("Name", JsonConvert.SerializeObject(plicyDes));
            dy.CustomParams.Add("IsLoadEntry", false.ToString());
            Entity entryEntity = this.View.BusinessInfo.GetEntity(ENTITY_KEY);
            // Keeps the row object rather than its index, so the callback can find the row again
            // even if rows move in between.
            DynamicObject activeRow = this.Model.GetEntityDataObject(entryEntity, row);
            this.View.ShowForm(dy, e => GetExpressData(activeRow, e));
        }

        private void GetExpressData(DynamicObject activeRow, FormResult e)
        {
            // The return is read as a four-item list: description, filter JSON, filter SQL and
            // condition text; a cancelled editor returns null and nothing changes.
            if (e.ReturnData != null)
            {
                ArrayList conditionData = e.ReturnData as ArrayList;
                LocaleValue plicyDes = conditionData[0] as LocaleValue;
                string filterDataJson = conditionData[1] as string;
                string sFilter = conditionData[2] as string;
                string sCondition = conditionData[3] as string;

                // The filter SQL becomes an expression and is AND-ed with the condition. A filter
                // X and condition Y give "X AND ( Y )"; with no filter the result is just Y.
                string sLaunchConditionValue = ExpressionUtils.FilterSQLToExpression(sFilter);
                if (!string.IsNullOrWhiteSpace(sCondition))
                {
                    sLaunchConditionValue = string.IsNullOrWhiteSpace(sLaunchConditionValue) ? sCondition : sLaunchConditionValue + " AND ( " + sCondition + " )";
                }
                Entity entryEntity = this.View.BusinessInfo.GetEntity(ENTITY_KEY);
                // A negative index means the row was deleted while the editor was open, so the
                // result is dropped.
                int rowIndex = this.View.Model.GetEntityDataObject(entryEntity).IndexOf(activeRow);
                if (rowIndex < 0)
                {
                    return;
                }
                this.Model.SetValue(LAUCHFILTER_KEY, filterDataJson, rowIndex);
                this.Model.SetValue(LAUCHCONDITION_KEY, sCondition, rowIndex);
                this.Model.SetValue(LAUCHVALUE_KEY, sLaunchConditionValue, rowIndex);
                this.Model.SetValue(LAUNCHDES_KEY, plicyDes, rowIndex);
                // The text copy keeps FLaunchDes2 in step with the localized description.
                this.Model.SetValue(LAUNCHDES2_KEY, plicyDes.ToString(), rowIndex);
            }
        }
        /// <summary>
        /// 发布、禁用、激活、撤销发布
        /// </summary>
        /// <param name="operationNumber"></param>
        private void StatueConvert(string operationNumber)
        {
            // Checks the template Id for this operation and, only if that passes, sets the bill
            // status for this single template. Both results are merged into one before they are
            // shown.
            List<KeyValuePair<object, object>> array = null;
            IOperationResult result = new OperationResult();
            object templateId = this.View.Model.DataObject["Id"];
            if (WorkflowTemplateServiceHelper.CheckId(this.View.Context, templateId, operationNumber, ref result))
            {
                OperateOption opt = OperateOption.Create();
                array = new List<KeyValuePair<object, object>>();
                array.Add(new KeyValuePair<object, object>(templateId, ""));
                IOperationResult realResult = BusinessDataServiceHelper.SetBillStatus(this.View.Context,
                    this.View.BusinessInfo, array, null, operationNumber, opt);
                //merge
                foreach (OperateResult _item in realResult.OperateResult)
                {
                    result.OperateResult.Add(_item);
                }
                result.ValidationErrors.AddRange(realResult.ValidationErrors);
            }

            //返回操作信息
            ShowResult(result);
        }

        private void ShowConfigForm(ActiveConfigType openType)
        {
            // Both config types need a bound business object; without one the method returns
            // silently.
            int activeRow = this.Model.GetEntryCurrentRowIndex(ENTITY_KEY);
            // 表单ID
            DynamicObject fromData = this.Model.GetValue("FFormID") as DynamicObject;
            if (fromData == null)
            {
                return;
            }
            string sFormID = fromData["Id"].ToString();
            if (string.IsNullOrWhiteSpace(sFormID))
            {
                return;
            }
            DynamicFormShowParameter dy = new DynamicFormShowParameter();
            dy.CustomParams.Add("openType", openType.ToString());
            dy.FormId = "wf_TemplateVerConfig";
            switch (openType)
            {
                //发起配置
                case ActiveConfigType.StartConfig:
                    {
                        // Passes the current draft configuration and stores whatever the child
                        // form returns.
                        string sData = this.Model.GetValue(DRAFFCONFIG_KEY) as string;
                        dy.CustomParams.Add("draffConfig", sData);
                        dy.CustomParams.Add("FormID", sFormID);
                        dy.Caption = ResManager.LoadKDString("发起配置", "002406000005697", SubSystemType.WF);
                        this.View.ShowForm(dy, e =>
                        {
                            if (e.ReturnData != null)
                            {
                                this.Model.SetValue(DRAFFCONFIG_KEY, e.ReturnData);
                            }
                        });
                        break;
                    }
                case ActiveConfigType.ActiveConfig:
                    //激活配置
                    {
                        Entity procEntity = this.View.BusinessInfo.GetEntity(ENTITY_KEY);
                        // Needs a saved row (Id not "0"), a version and a template Id; otherwise
                        // no form opens.
                        DynamicObject row = this.Model.GetEntityDataObject(procEntity, activeRow);
                        string sTmpID = this.Model.DataObject["Id"].ToString();
                        string sTmpDetailID = row["Id"].ToString();
                        DynamicObject verObj = (DynamicObject)row["VER"];
                        // A row without a version object, or one with no Id, returns without
                        // opening anything.
                        if (verObj == null || !verObj.Contains("Id") || verObj["Id"] == null)
                        {
                            return;
                        }
                        string sVerTmpID = verObj["Id"].ToString();
                        if (!sTmpDetailID.Equals("0") && !sVerTmpID.IsNullOrEmptyOrWhiteSpace() && !sTmpID.IsNullOrEmptyOrWhiteSpace())
                        {
                            dy.CustomParams.Add("verID", sVerTmpID);
                            dy.CustomParams.Add("FormID", sFormID);
                            dy.CustomParams.Add("tmpID", sTmpID);
                            dy.CustomParams.Add("tmpdetailId", sTmpDetailID);
                            this.View.ShowForm(dy);
                        }
                        break;
                    }
                default: break;
            }

        }

        /// <summary>
        /// 返回操作信息
        /// </summary>
        /// <param name="result"></param>
        private void ShowResult(IOperationResult result)
        {
            // A single result gets a plain message or an error; several results go to the batch
            // tips dialog.
            if (result.OperateResult.Count == 1)
            {
                OperateResult reuslt = result.OperateResult[0];
                if (reuslt.SuccessStatus)
                {
                    this.View.ShowMessage(reuslt.Message, MessageBoxType.Advise);
                }
                else
                {
                    this.View.ShowErrMessage(reuslt.Message, ResManager.LoadKDString("模板校验失败", "002406030017875", SubSystemType.WF));
                }
            }
            else
            {
                this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
            }

            // Refreshes this view and any parent view if at least one result succeeded.
            bool success = result.OperateResult.Any(p => p.SuccessStatus);
            if (success)
            {
                this.View.Refresh();
                if (this.View.ParentFormView != null)
                {
                    this.View.ParentFormView.Refresh();
                    this.View.SendAynDynamicFormAction(this.View.ParentFormView);
                }
            }
        }

        /// <summary>
        /// 获取业务对象单据
        /// </summary>
        /// <returns></returns>
        private string GetBillFilter()
        {
            // Business objects qualify when they have a process definition whose status equals the
            // Draft enum value.
            return string.Format(" FID in (select FObjectTypeId from t_WF_ProcDef where FEnableStatus = '{0}')", (int)DesignStatus.Draft);
        }

        /// <summary>
        /// 模板启用前检查
        /// </summary>
        /// <param name="e"></param>
        private void BeforeEnableOperation(BeforeDoOperationEventArgs e)
        {
            //启用状态检查
            string operationNumber = e.Operation.FormOperation.Operation.ToString();
            // Only the enable operation is checked; an empty Id list skips every check.
            if (!StringUtils.EqualsIgnoreCase(ACTIVEOPR, operationNumber))
                return;

            //ids批量 单条
            if (e.Ids.Length == 0)
                return;
            IOperationResult result = new OperationResult();
            // Only the first selected template is checked, and the result of that check is merged
            // into the operation result.
            object id = ((object[])e.Ids)[0];//只检查第一个模板
                                             //状态转换条件检查
            e.Cancel = !WorkflowTemplateServiceHelper.CheckId(this.View.Context, id,
                e.Operation.FormOperation.Operation.ToString(), ref result);
            //返回操作信息
            e.Result.MergeResult(result);

            //检查是否存在无关联版本的流程
            bool flag = false;
            // Any row with an empty version cancels enabling, even when the Id check passed.
            int entryRow = this.Model.GetEntryRowCount(ENTITY_KEY);
            for (int i = 0; i < entryRow; i++)
            {
                string ver = Convert.ToString(this.Model.GetValue(VER_KEY, i));
                if (ver.IsNullOrEmptyOrWhiteSpace())
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                string sMsg = ResManager.LoadKDString("流程模板未设置版本，不能启用！", "002406030017872", SubSystemType.WF);
                this.View.ShowErrMessage(sMsg, "", MessageBoxType.Advise);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 模板保存前
        /// </summary>
        /// <param name="e"></param>
        private void BeforeSaveOperation(BeforeDoOperationEventArgs e)
        {

            // 如果只有一行，默认其为默认流程
            if (this.Model.GetEntryRowCount(ENTITY_KEY) == 1)
            {
                // A lone row is made default before validation, so the default and
                // launch-condition checks pass for it.
                this.Model.SetValue(DEFAULPRC_KEY, true, 0);
            }
            //分录检查 若无数据，将会保存，但页面不会保存了数据，那么分录还是保留原数据
            ClearNoDataRow();
            // A failed check cancels the save; on success the modify date is set from server time.
            bool check = CheckTemplate();
            if (!check)
            {
                e.Cancel = true;
            }
            else
            {
                this.Model.SetValue("FMODIFYDATE", 
                    Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(this.View.Context));
            }
        }

        /// <summary>
        /// 分发
        /// </summary>
        private void Distribute()
        {
            // An unsaved template (Id 0) cannot be distributed and nothing opens.
            long id = Convert.ToInt64(View.Model.GetPKValue());
            if (id == 0)
                return;
            DynamicFormShowParameter param = new DynamicFormShowParameter() { FormId = "WF_TemplateDistribute" };
            param.CustomParams.Add("tmpids", id.ToString());

            // Only a true return marks success and re-invokes the operation, which
            // BeforeDoOperation then lets through.
            View.ShowForm(param, (FormResult formResult) =>
            {
                if (formResult == null)
                    return;
                if (formResult.ReturnData == null)
                    return;
                if (Convert.ToBoolean(formResult.ReturnData))
                {
                    _successDistribute = true;
                    View.InvokeFormOperation(Oper_Distribute);
                }
            });
        }

        /// <summary>
        /// 锁定、反解锁流程行
        /// </summary>
        /// <param name="forbid">锁定</param>
        private void ForbidEntryRow(bool forbid)
        {
            // Setting a row to the state it already has does nothing.
            int activeRow = this.Model.GetEntryCurrentRowIndex(ENTITY_KEY);
            bool lockFlag = Convert.ToBoolean(this.Model.GetValue(FROWFORBID, activeRow));
            if (lockFlag == forbid)
                return;

            if (forbid)
            {
                // The default row cannot be forbidden; forbidding needs a different default first.
                if (Convert.ToBoolean(this.Model.GetValue(DEFAULPRC_KEY, activeRow)))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("默认流程不能设置为禁用！", "002406000003001", SubSystemType.WF));
                    return;
                }
            }

            this.Model.SetValue(FROWFORBID, forbid, activeRow);
        }

        /// <summary>
        /// 加载对象类型模型业务状态字段
        /// </summary>
        private void SetStatusFieldList(string formId)
        {
            // An empty formId leaves the current list unchanged.
            if (formId.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            FormMetadata fromType = MetaDataServiceHelper.Load(base.Context, formId, true) as FormMetadata;
            if (fromType != null)
            {
                // Keeps only bill-status fields on the header entity of the loaded form metadata.
                this._statusFieldList = fromType.BusinessInfo.GetFieldList().Where(i => i.Entity is HeadEntity && i is BillStatusField).ToList();
            }
        }
    }
}
