/*
 * A list plug-in for workflow process templates that limits the list to rows with a positive
 * template id, checks template status and version before the enable operation, and replaces the
 * Distribute and CoverDistribute operations with a dialog. Distribution runs in two passes that
 * share _successDistribute. The first pass opens the dialog and cancels the operation. When the
 * dialog returns true, the flag is set and the same operation is invoked again, and that second
 * pass refreshes the list and clears the flag. AfterBindData hides toolbar items based on open
 * parameters and the organisation mode.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using TemplateStatus = Kingdee.BOS.Workflow.Models.EnumStatus.TemplateStatus;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    [HotUpdate]
    public class ProcTemplateManageListPlugIn : AbstractListPlugIn
    {
        private const string BILL_KEY = "FFormID";

        private const string BILL_TYPE_KEY = "FBillType";

        private const string ORG_KEY = "FOrgId";

        /// <summary>
        /// Operation code compared case-insensitively in BeforeDoOperation to detect the enable
        /// action that needs the status and version checks.
        /// </summary>
        private const string ACTIVEOPR = "StatusConvertEnable";

        private const string BTACTIVE_KEY = "tbActivity";
        // 流程模板分配
        private const string Oper_Distribute = "Distribute";
        // 流程模板覆盖分配
        private const string Oper_CoverDistribute = "CoverDistribute";

        //是否分配成功
        private bool _successDistribute = false;
        //是否隐藏分配按钮
        private bool _hiddenDistributeBtn = false;

        /// <summary>
        /// Sets _hiddenDistributeBtn only when the "hiddenDistributeBtn" open parameter is exactly
        /// the string "1". The flag is never reset here, and AfterBindData reads it to hide the
        /// distribute button.
        /// </summary>
        public override void ListInitialize(ListInitializeEventArgs e)
        {
            base.ListInitialize(e);
            object enterpriseInfo = this.View.OpenParameter.GetCustomParameter("hiddenDistributeBtn");
            if (enterpriseInfo != null && enterpriseInfo.ToString().Equals("1"))
            {
                this._hiddenDistributeBtn = true;
            }
        }
        /// <summary>
        /// 过滤：只显示流程模板
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Joins "FTMPID > 0" to any existing filter with AND, so rows whose template id is
            // zero or negative never appear.
            e.FilterString = StringUtils.JoinFilterString(e.FilterString, "FTMPID > 0", "AND");
        }
        /// <summary>
        /// 操作前：启用模板校验，分配操作处理
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            //启用模板
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, ACTIVEOPR) && ListView.CurrentSelectedRowInfo != null)
            {
                // Only the focused row's key drives the status and version checks below, while
                // CheckIds filters the whole e.Ids set.
                string templateId = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
                TemplateStatus state = WorkflowTemplateServiceHelper.GetTemplateStatus(this.Context, templateId);
                // Created and Forbid share the version check and id filtering. Any other status
                // shows a message and cancels the operation.
                switch (state)
                {
                    case TemplateStatus.Created:
                    case TemplateStatus.Forbid:
                        if (!WorkflowTemplateServiceHelper.CheckTemplateVersion(this.Context, templateId))
                        {
                            string message = ResManager.LoadKDString("流程模板未设置版本，不能启用！", "002406030017872", SubSystemType.WF, new object[0]);
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }

                        IOperationResult result = new OperationResult();
                        // CheckIds returns the ids allowed for this operation and writes messages
                        // into result. For example, if three ids are selected and one fails, e.Ids
                        // is narrowed to two and the failure message is merged into e.Result. If
                        // none pass, the operation is cancelled.
                        object[] ids = WorkflowTemplateServiceHelper.CheckIds(this.Context, e.Ids, e.Operation.FormOperation.Operation, ref result);
                        e.Cancel = ids.Length == 0;
                        e.Ids = ids;
                        e.Result.MergeResult(result);
                        return;
                    default:
                        {
                            string message = ResManager.LoadKDString("只能启用创建状态或者禁用状态下的流程模板！", "002406030017869", SubSystemType.WF, new object[0]);
                            this.View.ShowMessage(message);
                            e.Cancel = true;
                            return;
                        }
                }
            }

            // Both distribute operations are intercepted here, and nothing happens unless a row is
            // focused.
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, Oper_Distribute) ||
                StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, Oper_CoverDistribute))
            {
                if (ListView.CurrentSelectedRowInfo != null)
                {
                    // Second pass, reached through InvokeFormOperation after the dialog reports
                    // success. The list is refreshed and the flag cleared, and the operation is
                    // not cancelled, so it proceeds. Without clearing the flag, the next click
                    // would skip the dialog.
                    if (_successDistribute)
                    {
                        ListView.Refresh();
                        _successDistribute = false;
                        return;
                    }
                    bool isCoverDistribute = StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, Oper_CoverDistribute);
                    // 调用分配
                    Distribute(isCoverDistribute);
                    // The first pass always cancels, so the real operation only runs through the
                    // re-invocation from the dialog callback.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 操作后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // After the EntrustPermit operation completes, the WF_EntrustPermit form is opened as
            // a floating window over the list.
            if (StringUtils.EqualsIgnoreCase(e.Operation.Operation, "EntrustPermit"))
            {
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.FormId = "WF_EntrustPermit";
                param.OpenStyle.ShowType = ShowType.Floating; // 建议选择模态浮动（避免丢失原页面）
                                                              // 触发客户端打开新界面动作
                this.View.ShowForm(param);
            }
        }

        /// <summary>
        /// 设置开关浏览模式的控制参数
        /// 系统设置下，处理清单上按钮能否显示
        /// </summary>
        public override void  AfterBindData(EventArgs e)
        {
            // 针对 流程引擎-系统参数设置-B(列表中是否可多选)
            // 设置弹窗为对话框属性时，是否多选下拉框
            // WF和BASE对应相反的属性，这里需要设置
            if(this.View.OpenParameter != null && !ObjectUtils.IsNullOrEmpty(this.View.OpenParameter.GetCustomParameter("multiSelect")))
            {
                // Applies the "multiSelect" open parameter to the FList grid's IsListMultiSel
                // property.
                EntryGrid entryGrid = View.GetControl<EntryGrid>("FList");
                // 是否需要强制控制启用多选
                bool hiddenRadio = false;
                // A value that does not parse as a boolean leaves hiddenRadio false, which turns
                // list multi-select off.
                bool.TryParse(Convert.ToString(this.View.OpenParameter.GetCustomParameter("multiSelect")), out hiddenRadio);
                if (entryGrid != null)
                {
                    entryGrid.SetCustomPropertyValue("IsListMultiSel", hiddenRadio);
                }
            }

            //非多组织也不显示分配按钮
            if (!this.View.Context.IsMultiOrg || this._hiddenDistributeBtn)
            {
                // The distribute button is hidden in a single-organisation context, or when the
                // init parameter asked for it to be hidden.
                this.View.GetMainBarItem("tbDistribute").Visible = false;
            }

            // When the list is opened with IsCoverDistributeF7Select set to true, every toolbar
            // item named below and the splitter's first panel are hidden, leaving only the list
            // rows.
            object valObj = this.View.OpenParameter.GetCustomParameter("IsCoverDistributeF7Select");
            if (valObj != null && bool.Parse(valObj.ToString()))
            {
                List<string> listTBName = new List<string>()
                {
                    "tbRefresh",
                    "tbFilter",
                    "tbEdit",
                    "tbActivity",
                    "tbDelete",
                    "tbSplitButton",
                    "tbNew",
                    "tbCopy",
                    "tbForbid",
                    "tbExport",
                    "tbImport",
                    "tbAttachment",
                    "tbLangTextTranslate",
                    "tbEntrustPermit",
                    "tbDistribute",
                    "tbCoverDistribute",
                    // 操作菜单-流程图上传
                    "tbWorkflowchart"
                };

                // GetMainBarItem can return null for a key that is not on this toolbar, and those
                // keys are skipped instead of being dereferenced.
                listTBName.Select((key) => this.View.GetMainBarItem(key))
                    .Where(r => r != null)
                    .ToList()
                    .ForEach(barItem =>{ barItem.Visible = false;});
                SplitContainer splitContainer = this.View.GetControl<SplitContainer>("FListSpliter");
                if (splitContainer != null) 
                {
                    splitContainer.HideFirstPanel(true);
                }
            }
        }

        #region 状态转换
        /// <summary>
        /// 状态转换操作
        /// </summary>
        private void StatueConvert(string operationNumber)
        {
            // Sets the status of the selected templates one id at a time with operationNumber,
            // collecting every outcome into a single result for ShowResult.
            List<KeyValuePair<object, object>> extList = null;
            string[] ids = ListView.SelectedRowsInfo.Select((p) =>
            {
                return p.PrimaryKeyValue;
            }).ToArray();

            IOperationResult operationResult = new OperationResult();

            foreach (string id in ids)
            {
                // An id that fails CheckId is skipped, and its messages are left in
                // operationResult through the ref parameter.
                if (!WorkflowTemplateServiceHelper.CheckId(this.View.Context, id, operationNumber, ref operationResult))
                {
                    continue;
                }

                OperateOption option = OperateOption.Create();
                extList = new List<KeyValuePair<object, object>>();
                // Each id is sent alone to SetBillStatus as a one-entry list with an empty-string
                // value.
                extList.Add(new KeyValuePair<object, object>(id, ""));

                IOperationResult r = BusinessDataServiceHelper.SetBillStatus(ListView.Context, this.View.BillBusinessInfo, extList, null, operationNumber, option);
                // This call's OperateResult entries and validation errors are appended to the
                // shared result, so the report covers every processed id.
                foreach (var ret in r.OperateResult)
                {
                    operationResult.OperateResult.Add(ret);
                }
                operationResult.ValidationErrors.AddRange(r.ValidationErrors);
            }
            ShowResult(operationResult);
        }

        /// <summary>
        /// 显示操作结果
        /// </summary>
        /// <param name="result"></param>
        private void ShowResult(IOperationResult result)
        {
            // With no results, nothing is shown and the view is not refreshed.
            if (result.OperateResult.Count == 0)
            {
                return;
            }

            // A single result is shown as a plain message or as an error titled with the
            // template-check text. Several results go to the BOS_BatchTips batch display instead.
            if (result.OperateResult.Count == 1)
            {
                OperateResult r = result.OperateResult[0];
                if (r.SuccessStatus)
                {
                    View.ShowMessage(r.Message);
                }
                else
                {
                    View.ShowErrMessage(r.Message, ResManager.LoadKDString("模板校验失败", "002406030017875", SubSystemType.WF, new object[0]));
                }
            }
            else
            {
                this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
            }

            // The view is refreshed if at least one result succeeded, even when others failed.
            bool isSuccess = result.OperateResult.Any(p => p.SuccessStatus == true);
            if (isSuccess)
            {
                this.View.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// 分配
        /// </summary>
        /// <param name="isCoverDistribute">是否覆盖分配</param>
        private void Distribute(bool isCoverDistribute)
        {
            // Opens the distribution dialog for the selected rows and does nothing when no row is
            // selected.
            string[] ids = ListView.SelectedRowsInfo.Select(r => r.PrimaryKeyValue).ToArray();
            if (!ids.Any())
            {
                return;
            }

            // 覆盖分配仅支持单选
            if (isCoverDistribute)
            {
                // Cover distribution accepts exactly one selected row and shows an error for more
                // than one.
                if (ids.Count() > 1)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("覆盖分配不支持批量操作。", "002406030032113", SubSystemType.WF, new object[0]));
                    return;
                }

                ListSelectedRow row = ListView.CurrentSelectedRowInfo;
                if (row == null)
                {
                    return;
                }

                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.FormId = "WF_TemplateCoverDistribute";
                // The single template id is passed as "tmpid", while the batch path below passes
                // "tmpids".
                param.CustomParams.Add("tmpid", row.PrimaryKeyValue);
                // 覆盖分配的标识 用于区分是清空还是覆盖
                param.CustomParams.Add("isCoverDistribute", isCoverDistribute.ToString());
                // Only a non-null ReturnData that converts to true sets _successDistribute and
                // re-invokes the operation. A closed dialog or a false return leaves the list
                // unchanged.
                this.View.ShowForm(param, (formResult) =>
                {
                    if (formResult == null) return;
                    if (formResult.ReturnData == null) return;
                    if (Convert.ToBoolean(formResult.ReturnData))
                    {
                        this._successDistribute = true;
                        this.View.InvokeFormOperation(isCoverDistribute? Oper_CoverDistribute : Oper_Distribute);
                    }
                });

                return;
            }

            DynamicFormShowParameter param2 = new DynamicFormShowParameter();
            param2.FormId = "WF_TemplateDistribute";
            // Ids are joined with commas, so the ids 101 and 102 are passed as "101,102".
            param2.CustomParams.Add("tmpids", string.Join(",", ids));
            // 覆盖分配的标识 用于区分是清空还是覆盖
            param2.CustomParams.Add("isCoverDistribute", isCoverDistribute.ToString());
            // Same success handling as the cover path: a true return sets the flag and re-invokes
            // the operation, so BeforeDoOperation takes the refresh branch.
            this.View.ShowForm(param2, (formResult) =>
            {
                if (formResult == null) return;
                if (formResult.ReturnData == null) return;
                if (Convert.ToBoolean(formResult.ReturnData))
                {
                    this._successDistribute = true;
                    this.View.InvokeFormOperation(isCoverDistribute ? Oper_CoverDistribute : Oper_Distribute);
                }
            });
        }
    }
}
