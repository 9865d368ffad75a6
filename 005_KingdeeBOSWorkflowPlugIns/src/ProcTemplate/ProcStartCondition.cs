/*
 * Serves as a workflow dialog for editing a start condition. It reads a description, form id,
 * filter, condition and tree data from its open parameters, then embeds a conditional-expression
 * form in a panel. When that form gets no tree data, it is given variable rows built from the
 * target form's first entity fields plus process variables. On save, clear or confirmed close, the
 * dialog sends a four-item list back to its parent. The embedded view is found again by the page
 * id stored when it was shown.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Newtonsoft.Json;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate {
	[HotUpdate]
    public class ProcStartCondition : AbstractDynamicFormPlugIn {
        /// <summary>
        /// Defaults to true, so the process variables are offered unless the caller passes
        /// AddCurrUserToVars as false.
        /// </summary>
        private bool _addCurrUserToVars = true;
        /// <summary>
        /// Key of the panel that hosts the embedded expression form.
        /// </summary>
        private string _pnlExpressionKey = "FExpressionContainer";
        private string _filterExpression;
        private string _conditionExpression;
        /// <summary>
        /// Set in ShowExpressionForm. ReturnClientData needs it to look up the embedded view.
        /// </summary>
        private string _expressionPageId;
        private string _formId;
        private LocaleValue _ConditionDesc;
        /// <summary>
        /// Rebuilt from scratch on each GetTreeDataSource call.
        /// </summary>
        private JSONArray _treeDataSource;

        /// <summary>
        /// Every missing string parameter becomes an empty string. The description stays null and
        /// the flag keeps its default. The embedded form is shown last, so it receives the values
        /// read here.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            var paraDescription = e.Paramter.GetCustomParameter("Name");
            var paraFormId = e.Paramter.GetCustomParameter("FormID");
            var paraFilter = e.Paramter.GetCustomParameter("Filter");
            var paraCondition = e.Paramter.GetCustomParameter("Condition");
            var paraAddCurrUserToVars = e.Paramter.GetCustomParameter("AddCurrUserToVars");

            if (paraDescription != null)
            {
                // Name arrives as JSON text of a localized value, not as plain text.
                _ConditionDesc = JsonConvert.DeserializeObject<LocaleValue>(paraDescription.ToString());
            }
            if (paraAddCurrUserToVars != null)
            {
                _addCurrUserToVars =Convert.ToBoolean( paraAddCurrUserToVars);
            }
            _formId = paraFormId == null ? "" : paraFormId.ToString();
            this._filterExpression = paraFilter == null ? "" : paraFilter.ToString();
            _conditionExpression = paraCondition == null ? "" : paraCondition.ToString();
            var designerContextStr = e.Paramter.GetCustomParameter("TreeDataSource");
            ShowExpressionForm(designerContextStr);
        }

        /// <summary>
        /// Copies the description parsed in OnInitialize into the new record. It is null when no
        /// Name parameter was passed.
        /// </summary>
        public override void AfterCreateNewData(System.EventArgs e)
        {
            base.AfterCreateNewData(e);
            this.View.Model.SetValue("FDescription", this._ConditionDesc);

        }

        /// <summary>
        /// 操作之前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Any pending edit cancels the operation first. Yes then returns the data and closes
            // the dialog, No closes it without returning anything, and Cancel leaves it open.
            if (this.Model.DataChanged)
            {
                e.Cancel = true;
                View.ShowMessage(ResManager.LoadKDString("数据已经修改，是否保存？", "002014030005593", SubSystemType.WORKFLOW), MessageBoxOptions.YesNoCancel,
                     result =>
                     {
                         if (result == MessageBoxResult.Yes)
                         {
                             ReturnClientData();
                         }
                         else if (result == MessageBoxResult.No)
                         {
                             View.Close();
                         }
                     });
            }
        }

        /// <summary>
        /// 界面上按钮点击后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // Any other toolbar key is ignored.
            switch (e.BarItemKey)
            {
                case "tbBtnSave":
                    this.ReturnClientData();
                    break;
                case "tbClear":
                    this.ClearClientData();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the result only after two checks on the embedded view. The view must have no
        /// filter error stored in its session. The view must also have an SQL string whenever it
        /// was opened with a positive FilterCount.
        /// </summary>
        private void ReturnClientData()
        {
            var formView = this.View.GetView(_expressionPageId);
            if (formView.Session.ContainsKey("FILTERSQL_ERRORMSG") && formView.Session["FILTERSQL_ERRORMSG"] != null)
            {
                throw new KDBusinessException("过滤条件错误", formView.Session["FILTERSQL_ERRORMSG"].ToString());
            }
            var description = this.View.Model.GetValue("FDescription");
            var filterExpression = ObjectUtils.Object2String(formView.Model.GetValue("FFilterExpression"));
            var filterSql = ObjectUtils.Object2String(formView.Model.GetValue("FFilterSQL"));
            var conditionExpression = ObjectUtils.Object2String(formView.Model.GetValue("FExpresssionBak"));
            // A missing or non-numeric FilterCount counts as 0, so the blank-SQL check is skipped.
            var filterRow = ObjectUtils.Object2Int(formView.OpenParameter.GetCustomParameter("FilterCount"), 0);
            if(filterRow>0 && string.IsNullOrWhiteSpace(filterSql))
            {
                throw new KDBusinessException("过滤条件错误", ResManager.LoadKDString("比较值不能为空", "002406000005843", SubSystemType.WORKFLOW));
            }
            // The parent reads this list by position: description, filter expression, filter SQL,
            // condition expression.
            ArrayList list = new ArrayList();
            list.Add(description);
            list.Add(filterExpression);
            list.Add(filterSql);
            list.Add(conditionExpression);
            // The result is marked OK before returning, so the parent treats the list as accepted.
            this.View.SetClientDialogResult(MessageBoxResult.OK);
            this.View.ReturnToParentWindow(list);
            this.View.Close();
        }

        /// <summary>
        /// Sends back the same four-slot shape as ReturnClientData, but with the description reset
        /// and three empty strings.
        /// </summary>
        private void ClearClientData()
        {

            this.View.SetClientDialogResult(MessageBoxResult.OK);
            ArrayList list = new ArrayList();
            this.View.Model.SetValue("FDescription", "");
            // The description is read back from the model after being set, so the first slot holds
            // whatever the model stored.
            list.Add(View.Model.GetValue("FDescription"));
            list.Add("");
            list.Add("");
            list.Add("");
            this.View.ReturnToParentWindow(list);
            this.View.Close();
        }

        #region Private Method
        /// <summary>
        /// Opens the expression form embedded in the dialog, using a fresh GUID as its page id.
        /// </summary>
        private void ShowExpressionForm(object designerContextStr)
        {
            var showParameter = new DynamicFormShowParameter
            {
                FormId = WFDynamicFormConst.ConditionalExpression,
                PageId = Guid.NewGuid().ToString()
            };
            this._expressionPageId = showParameter.PageId;
            showParameter.OpenStyle.ShowType = ShowType.Embed;
            showParameter.OpenStyle.TagetKey = this._pnlExpressionKey;
            JSONArray parameterArr;
            if (designerContextStr == null)
            {
                parameterArr = GetTreeDataSource();
            }
            else
            {
                // Supplied tree data is parsed and then serialized again below, so the child
                // always gets JSON text.
                parameterArr = JsonConvert.DeserializeObject<JSONArray>(designerContextStr.ToString());
            }
            showParameter.CustomParams.Add("TreeDataSource", JsonConvert.SerializeObject(parameterArr));
            showParameter.CustomParams.Add("ConditionExpression", _conditionExpression);
            showParameter.CustomParams.Add("FilterExpression", _filterExpression);
            showParameter.CustomParams.Add("FFormId", _formId);
            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// Each row is a four-element array: a category label, a key, a display name and a group
        /// tag. For example, a form with three non-proxy header fields gives three rows, plus six
        /// process rows when the flag is true, for nine in total. If the metadata fails to load,
        /// only the process rows are returned, or none at all.
        /// </summary>
        private JSONArray GetTreeDataSource()
        {
            _treeDataSource = new JSONArray();
            var formMetadata = MetaDataServiceHelper.Load(this.View.Context, _formId, true) as FormMetadata;
            if (formMetadata != null)
            {
                // Only the first entity's fields are listed, and all of them are tagged as
                // bill-head fields.
                List<Field> fieldList = formMetadata.BusinessInfo.Entrys[0].Fields;
                foreach (var field in fieldList)
                {
                    // Proxy fields are left out of the tree.
                    if (field is ProxyField)
                    {
                        continue;
                    }
                    JSONArray item = new JSONArray();
                    item.Add(ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW));
                    item.Add(field.Key);
                    // The field's name is chosen by the current user's locale id.
                    item.Add(field.Name[this.View.Context.UserLocale.LCID]);
                    item.Add("BillHead");
                    _treeDataSource.Add(item);
                }
            }
            if (_addCurrUserToVars)
            {
                AddCurrentUserInfo(ref _treeDataSource);
            }
            return _treeDataSource;
        }

        /// <summary>
        /// Adds six process-variable rows to the given array, all tagged ProcInfo. Two of the keys
        /// are function-call expressions that take another listed variable as their argument.
        /// </summary>
        private void AddCurrentUserInfo(ref JSONArray jsonArray)
        {
            JSONArray item = new JSONArray();
            item.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
            item.Add("WF_UserName");
            item.Add(ResManager.LoadKDString("发起人", "002406030017863", SubSystemType.WORKFLOW));
            item.Add("ProcInfo");
            jsonArray.Add(item);

            item = new JSONArray();
            item.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
            item.Add("WF_PostNumber");
            item.Add(ResManager.LoadKDString("发起人岗位", "002406030017866", SubSystemType.WORKFLOW));
            item.Add("ProcInfo");
            jsonArray.Add(item);


            item = new JSONArray();
            item.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
            item.Add("WF_PostId");
            item.Add(ResManager.LoadKDString("发起人岗位ID", "002406000008308", SubSystemType.WORKFLOW));
            item.Add("ProcInfo");
            jsonArray.Add(item);

            item = new JSONArray();
            item.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
            // A function row whose argument is the post-number variable added just above.
            item.Add("WF_PostData(WF_PostNumber)");
            item.Add(ResManager.LoadKDString("获取岗位数据包(参数:岗位编码)", "002406030049038", SubSystemType.WORKFLOW));
            item.Add("ProcInfo");
            jsonArray.Add(item);

            item = new JSONArray();
            item.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
            // A function row whose argument is the post-id variable added just above.
            item.Add("WF_GetPostDataById(WF_PostId)");
            item.Add(ResManager.LoadKDString("获取岗位数据包(参数:岗位ID)", "002406000008307", SubSystemType.WORKFLOW));
            item.Add("ProcInfo");
            jsonArray.Add(item);

            item = new JSONArray();
            item.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
            item.Add("WF_CurrentDate");
            // This label is loaded without the workflow subsystem argument that the other labels
            // pass.
            item.Add(ResManager.LoadKDString("当前日期", "014007000001383"));
            item.Add("ProcInfo");
            jsonArray.Add(item);
        }

        #endregion

    }
}
