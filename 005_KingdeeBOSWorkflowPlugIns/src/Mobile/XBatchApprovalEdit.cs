/*
 * Runs a mobile screen for approving workflow tasks in batches. OnInitialize resolves the batches,
 * either from a comma-separated id list or from a ready-made result passed in, and loads the
 * user's to-do rows and the mobile display configuration. AfterCreateNewData then adds one entry
 * row per unhandled batch and sends the client a bill card plus post and approval-result action
 * sheets for that row. Action-sheet clicks come back keyed "prefix_row" and are written into the
 * row fields FPostID, FApprovalID and FComment. Submit turns each row into an approval argument
 * for the provider, marks successful batches as handled and shows a result layer. Row indexes are
 * shared by binding, dicPost, dicApproval and the submit loop, so all of them must count rows the
 * same way.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流批量审批界面插件")]
    public class XBatchApprovalEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// Per-row visibility rules for the post field. BindPost adds one rule for every bound row,
        /// and BindMobileList applies them all in one call once the rows exist. Row here is 1-based
        /// (rowIndex + 1).
        /// </summary>
        protected List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();

        #region 字段
        /// <summary>
        /// Filled from the opening parameters and handed back to the parent window as the
        /// FormResult on Cancel or on the "back" layer action.
        /// </summary>
        private FilterData _filterData = new FilterData();
        /// <summary>
        /// Batches shown on the screen. It stays null when neither custom parameter was passed, and
        /// then BindMobileList adds no rows.
        /// </summary>
        private GetBatchAssignIdsResult _batchAssignResult;
        /// <summary>
        /// To-do rows received by the current user, queried once at initialize. Assignments are
        /// matched to them by comparing ProcInstNumber with FNumber.
        /// </summary>
        private DynamicObjectCollection _todoList;
        /// <summary>
        /// Every row of the mobile display configuration form: a bill type and whether a default
        /// approval result should be preselected for it.
        /// </summary>
        private DynamicObjectCollection _mobileFormConfig;
        private MobileWFProvider _provider;

        /// <summary>
        /// Maps "row_postId" to the post name, so a post picked from a row's sheet can be shown
        /// with its text.
        /// </summary>
        private Dictionary<string, string> dicPost = new Dictionary<string, string>();
        /// <summary>
        /// Maps "row_actionId" to the action name. The action chosen as the row's default is stored
        /// only under "row_actionId_default", and setApproval looks for that suffix.
        /// </summary>
        private Dictionary<string, string> dicApproval = new Dictionary<string, string>();
        /// <summary>
        /// Batches that were given an entry row, in row order. The submit loop uses it to decide
        /// whether a handled batch still occupies a row.
        /// </summary>
        private List<BatchAssign> _boundBatches = new List<BatchAssign>();
        #endregion

        #region 方法重写

   
        /// <summary>
        /// The provider and both query results must exist before AfterCreateNewData binds rows.
        /// AssignIds wins over wfMobBatchAssignList when both are present.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            if (e.Paramter.GetCustomParameter("AssignIds") != null)
            {
                var ids = e.Paramter.GetCustomParameter("AssignIds").ToString();

                // Split on ',' with no trimming. For example "101,102" yields two ids, which the
                // service groups into batches for the current user.
                IList<string> assignList = ids.Split(',');
                _batchAssignResult = AssignmentServiceHelper.GetBatchAssignIds(base.Context, base.Context.UserId, assignList);
            }
            else if (e.Paramter.GetCustomParameter("wfMobBatchAssignList") != null)
            {
                _batchAssignResult = e.Paramter.GetCustomParameter("wfMobBatchAssignList") as GetBatchAssignIdsResult;
            }

            // Passed by ref so the helper can fill or replace the field from the event arguments.
            MobileHelper.GetFilterParameter(ref _filterData, e);

            _provider = new MobileWFProvider(this.Context);

            _todoList = GetTodoList("WF_AssignmentBill");
            _mobileFormConfig = GetMobileFormConfig("BAS_MobileFormConfig");
            LoadHtmlTemplate();
        }

        /// <summary>
        /// Sets CSS class names on the page and on the bottom menu, and registers the HTML template
        /// whose client object MOB_XWFBatchApprovalTpl later receives the loadBill and showLayer
        /// calls.
        /// </summary>
        private void LoadHtmlTemplate()
        {
            //页面框架内容样式
            this.View.SetActivePageClassName("kd-mob-xwf-billdetail-wrap approval");
            this.View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            //单据体Html模板
            this.View.AddHtmlFragments("../mobile/template/wf/batchApprovalTpl.html", "");
        }

        /// <summary>
        /// Runs once the model exists, so entry rows can be created. The rows are bound first, and
        /// then the Cancel/Submit menu is built.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            BindMobileList();
            CreateSubmit();
        }

        /// <summary>
        /// 获取基础资料【移动端显示配置】对应的表单ID
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetMobileFormConfig(string formId)
        {
            // No filter is set, so every configuration row is returned.
            var builder = new QueryBuilderParemeter();
            builder.FormId = formId;
            builder.SelectItems.Add(new SelectorItemInfo("FBillType"));
            builder.SelectItems.Add(new SelectorItemInfo("FIsUseDefaultApproval"));
            var sourceDataCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);
            return sourceDataCollection;
        }

        /// <summary>
        /// 获取待办列表内的数据
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetTodoList(string formId)
        {
            var builder = new QueryBuilderParemeter();
            builder.FormId = formId;
            builder.SelectItems.Add(new SelectorItemInfo("FObjectTypeId"));
            builder.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            builder.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            builder.SelectItems.Add(new SelectorItemInfo("FNumber"));
            builder.SelectItems.Add(new SelectorItemInfo("FTitle"));
            // Restricts the query to tasks received by the current user. The user id is formatted
            // straight into the clause.
            var filter = string.Format(" FReceiverId = {0}", Context.UserId);
            // Bill types enabled for the mobile to-do list. When the result is empty, no type
            // restriction is added.
            string listTypeStr = MobileServiceHelper.GetBillTypeList(Context, Context.UserId, "MOB_WFTodoList");
            if (!StringUtils.IsEmpty(listTypeStr))
            {
                filter += string.Format(" and (FOBJECTTYPEID in ({0}))", listTypeStr);
            }
            builder.FilterClauseWihtKey = filter;
            var sourceDataCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);
            return sourceDataCollection;
        }

        /// <summary>
        /// The label shows the count of all batches in the result, handled ones included. Rows are
        /// created only for batches not yet handled.
        /// </summary>
        private void BindMobileList()
        {
            if (_batchAssignResult != null && _batchAssignResult.BatchAssignList != null && _batchAssignResult.BatchAssignList.Count > 0)
            {
                (View.GetControl("FLable")).SetCustomPropertyValue("value", ResManager.LoadKDString("待处理任务批次", "002406000003075", SubSystemType.WF) + "(" + _batchAssignResult.BatchAssignList.Count + "):");
                View.UpdateView("FLable");
                View.GetControl("FMobileListViewEntity").SetCustomPropertyValue("listEditable", true);
                foreach (var batchAssign in _batchAssignResult.BatchAssignList)
                {
                    // Batches already dealt with get no row, yet BindBill numbers rows by
                    // rowIndex. The submit loop advances its own index only for batches that
                    // were given a row here.
                    if (batchAssign.HadDeal == false)
                    {
                        // The count is read before the row is created, so it equals the new row's
                        // 0-based index. With two rows already present, index is 2 and the card
                        // reads "No.3".
                        int index = this.Model.GetEntryRowCount("FMobileListViewEntity");
                        this.Model.CreateNewEntryRow("FMobileListViewEntity");
                        BindBill(batchAssign, index);
                        BindPost(batchAssign, index);
                        BindApproval(batchAssign, index);
                        _boundBatches.Add(batchAssign);
                    }
                }
                // The post-visibility rules collected by BindPost are sent in one call, after
                // every row exists.
                View.GetControl<MobileListViewControl>("FMobileListViewEntity").setFormat(_formatCondition);
                View.UpdateView("FMobileListViewEntity");

            }
        }

        #region BindList 初始化显示单据，审批人、意见
        /// <summary>
        /// Builds one card for the batch and sends it through loadBill with the row index. A null
        /// batch, or one with no assignments, gets no card.
        /// </summary>
        private void BindBill(BatchAssign batchAssign,int rowIndex)
        {
            if (batchAssign == null ||
                batchAssign.Assigns == null || batchAssign.Assigns.Count == 0)
            {
                return;
            }

            var billList = new JSONArray(); //单据列表

            var bill = new JSONObject();    //单个单据对象
            // The title is "No." plus the 1-based row plus the description up to its first '_'. A
            // description "Purchase_2" at row 0 gives "No.1 Purchase". Without '_' the whole
            // description is used.
            bill["title"] = "No." + (rowIndex + 1) + " "
                                + batchAssign.Description.ToString().Substring(0, batchAssign.Description.ToString().IndexOf("_") < 0 ? batchAssign.Description.ToString().Length : batchAssign.Description.ToString().IndexOf("_"));
            bill["count"] = batchAssign.Assigns.Count;
            var billContent = new JSONArray();  //单据内容
            foreach ( var item in batchAssign.Assigns)
            {
                var showItem = new JSONObject();
                showItem["count"] = batchAssign.Assigns.Count.ToString();
                var number = item.ProcInstNumber;
                var name = string.Empty;
                var time = string.Empty;
                var title = string.Empty;
                // Linear scan per assignment that stops at the first to-do with the same number.
                // With no match, name and time stay empty and the full ProcInstNumber is shown.
                foreach (var todo in _todoList)
                {
                    if (number == todo["FNumber"].ToString())
                    {
                        // Cuts the text after the last '_', so "PO001_3" becomes "PO001". This
                        // happens only when a matching to-do was found.
                        number = number.Substring(0, number.LastIndexOf('_') < 0 ? number.Length : number.LastIndexOf('_'));
                        name = todo["FObjectTypeId_FName"].ToString();
                        time = todo["FCreateTime"].ToString();
                        title = todo["FTitle"].ToString();
                        break;
                    }
                }
                showItem["name"] = name;
                showItem["number"] = number;
                showItem["time"] = time;
                showItem["desc"] = item.Title;
                billContent.Add(showItem);
            }
            bill["data"] = billContent;

            billList.Add(bill);

            JSONObject jsonData = new JSONObject();
            jsonData["kdid"] = "FFLOWLAYOUTBILL";
            jsonData["parentKdid"] = "FMOBILELISTVIEWENTITY";
            jsonData["rowIndex"] = rowIndex;
            jsonData["list"] = billList;
            this.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.loadBill", jsonData);
        }

        /// <summary>
        /// 处理岗位
        /// </summary>
        /// <param name="batchAssign"></param>
        /// <param name="rowIndex"></param>
        private void BindPost(BatchAssign batchAssign, int rowIndex)
        {
            if (batchAssign == null)
            {
                return;
            }
            // The first assignment of the batch stands for the whole batch when posts are looked
            // up and the visibility flags are read.
            List<KeyValuePair<int, string>> postInfoList = null;
            Process process = AssignmentServiceHelper.GetProcessByAssginId(View.Context, batchAssign.Assigns[0].AssignId);//流程
            var hasRelation = MobileWFProvider.HasPostRelation(null, process);
            var flag = WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(View.Context, batchAssign.Assigns[0].AssignId);
            postInfoList =  _provider.GetPostInfoList(batchAssign.Assigns[0].AssignId);

            // The post selector is shown only when there are more than one post, the process has a
            // post relation, and the participant service allows post selection. Either way, one
            // rule is added for this row.
            if (postInfoList != null && postInfoList.Count > 1
                && hasRelation != false
                && flag != false)
            {
                _formatCondition.Add(new MobileFormatCondition() { Key = "FFlowLayoutPost", Visible = true, Row = rowIndex + 1 });
            }
            else
            {
                _formatCondition.Add(new MobileFormatCondition() { Key = "FFlowLayoutPost", Visible = false, Row = rowIndex + 1 });
            }

            // With at least one post, this builds the "sheetPost_row" sheet from name/id items
            // plus a cancel group, and makes the first post the row's default.
            if (postInfoList != null && postInfoList.Count > 0)
            {
                JSONArray jsonAttachment = new JSONArray();

                JSONArray jsonItems = new JSONArray();
                foreach (KeyValuePair<int, string> item in postInfoList)
                {
                    JSONObject jsonItem = new JSONObject();
                    jsonItem["html"] = item.Value;
                    jsonItem["data"] = item.Key.ToString();
                    jsonItems.Add(jsonItem);

                    if (!dicPost.ContainsKey(item.Key.ToString()))
                    {
                        // The key carries the row, so the same post id bound in different rows
                        // keeps a separate entry per row.
                        dicPost.Add(rowIndex + "_" + item.Key.ToString(), item.Value);
                    }
                }

                JSONArray jsonCancel = new JSONArray();
                JSONObject jsonCancelItem = new JSONObject();
                jsonCancelItem["html"] = "取消";
                jsonCancel.Add(jsonCancelItem);

                jsonAttachment.Add(jsonItems);
                jsonAttachment.Add(jsonCancel);

                JSONObject jsonParam = new JSONObject();
                jsonParam["key"] = "sheetPost_" + rowIndex;
                jsonParam["views"] = jsonAttachment;
                //显示岗位弹窗
                this.View.InvokeMobileClientAction("setActionsheet", jsonParam);

                //设置默认岗位内容
                JSONObject jsonModel = new JSONObject();
                jsonModel["key"] = "FMOBILELISTVIEWENTITY";
                JSONObject jsonPost = new JSONObject();
                jsonPost["key"] = "FPOST";
                jsonPost["row"] = rowIndex;
                
                JSONArray kdValue = new JSONArray();
                kdValue.Add(postInfoList[0].Value);
                kdValue.Add(postInfoList[0].Key.ToString());
                jsonPost["value"] = kdValue;

                JSONArray jsonFieldState = new JSONArray();
                jsonFieldState.Add(jsonPost);

                jsonModel["Fieldstates"] = jsonFieldState;

                // The first post is written to FPostID now. If the user never opens the sheet,
                // submit sends this post.
                this.Model.SetValue("FPostID", postInfoList[0].Key.ToString(), rowIndex);
            }
        }

        /// <summary>
        /// Opens all of the batch's assignments through the service, then builds the
        /// approval-result sheet from the first assignment's actions and records which action is
        /// the default. No sheet is built when the assignment has no action list.
        /// </summary>
        private void BindApproval(BatchAssign batchAssign,int rowIndex)
        {
            if (batchAssign == null)
            {
                return;
            }
            var assignIds = batchAssign.Assigns.Select(t => t.AssignId).ToList();
            // Every assignment id in the batch is opened before the approval assignment is read.
            AssignmentServiceHelper.OpenApprovalItems(base.Context, base.Context.UserId, assignIds, true);

            var apprAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(this.Context, batchAssign.Assigns[0].AssignId);
            if (apprAssign.ApprovalAction != null)
            {
                var actions = apprAssign.ApprovalAction;

                var approverList = new JSONArray();
                var result = new JSONArray();

                string approvalResult = String.Empty;

                // A default is chosen only when the config is loaded, a to-do matches the first
                // assignment, a config row has its bill type, and FIsUseDefaultApproval reads
                // "True". DefaultResult is used first, and otherwise the first action's id.
                if (_mobileFormConfig != null)
                {
                    var todo = _todoList.Where(x => x["FNumber"].ToString() == batchAssign.Assigns[0].ProcInstNumber).FirstOrDefault();
                    if (todo != null)
                    {
                        //如果移动端显示配置表单任何一个单据类型符合，设置默认值
                        var dyObjectMobForm = _mobileFormConfig.Where(x => x["FBillType"].ToString() == todo["FObjectTypeId"].ToString()).FirstOrDefault();
                        if (dyObjectMobForm != null)
                        {
                            if (DynamicObjectUtils.Contains(dyObjectMobForm, "FIsUseDefaultApproval") && dyObjectMobForm["FIsUseDefaultApproval"].ToString() == "True")
                            {
                                //default result can be get from apprAssign
                                if (!StringUtils.IsEmpty(apprAssign.DefaultResult))
                                {
                                    approvalResult = apprAssign.DefaultResult;
                                }
                                else if (actions[0] != null)
                                {
                                    approvalResult = actions[0].Id;
                                }
                            }
                        }
                    }
                }

                foreach (var item in actions)
                {
                    var jsonItem = new JSONObject();
                    jsonItem["html"] = item.Name.ToString();
                    jsonItem["data"] = item.Id.ToString();
                    result.Add(jsonItem);

                    if (!dicApproval.ContainsKey(item.Id))
                    {
                        // At most one action per row carries the suffix. Actions A1 and A2 with
                        // default A2 at row 0 give keys "0_A1" and "0_A2_default".
                        string defaultFlag = item.Id == approvalResult ? "_default" : string.Empty;
                        dicApproval.Add(rowIndex + "_" + item.Id.ToString() + defaultFlag, item.Name.ToString());
                    }
                }

                var cancel = new JSONArray();
                var cancelItem = new JSONObject();
                cancelItem["html"] = ResManager.LoadKDString("取消", "002406000001926", SubSystemType.WF);
                cancel.Add(cancelItem);

                approverList.Add(result);
                approverList.Add(cancel);

                JSONObject jsonParam = new JSONObject();
                // The "sheetApproval_row" key is parsed back into prefix and row when the client
                // reports a click.
                jsonParam["key"] = "sheetApproval_" + rowIndex;
                jsonParam["views"] = approverList;
                //设置审批结果弹窗
                this.View.InvokeMobileClientAction("setActionsheet", jsonParam);
            }
        }

        #endregion
        #endregion

        #region 事件方法
        /// <summary>
        /// Handles three client requests: action-sheet clicks, setApproval, which applies stored
        /// defaults, and showLayer, which answers the result layer's button.
        /// </summary>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs args)
        {
            if (args.Key == "kdActionsheetItemClick")
            {
                var param = args.Value as JSONObject;
                // 底部弹窗选项的key
                var key = param["key"];
                // 底部弹窗选项的value
                var value = param["value"];
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
                {
                    // The key is split at its first '_'. "sheetApproval_2" gives the prefix
                    // "sheetApproval" and row 2. A suffix that is not numeric makes
                    // Convert.ToInt32 throw.
                    var strList = key.ToString().Substring(0, key.ToString().IndexOf('_'));
                    int row = Convert.ToInt32(key.ToString().Substring(key.ToString().IndexOf('_') + 1));
                    if (strList == "sheetPost")
                    {
                        JSONObject jsonModel = new JSONObject();
                        jsonModel["key"] = "FMOBILELISTVIEWENTITY";
                        JSONObject jsonPost = new JSONObject();
                        jsonPost["key"] = "FPOST";
                        jsonPost["row"] = row;
                        JSONArray selectValue = new JSONArray();
                        string showText = "NULL";
                        // Finds the post's display text by row and post id from the entries
                        // written in BindPost.
                        dicPost.TryGetValue(row + "_" + value.ToString(), out showText);
                        selectValue.Add(showText);
                        selectValue.Add(value);
                        jsonPost["value"] = selectValue;
                        JSONArray jsonFieldState = new JSONArray();
                        jsonFieldState.Add(jsonPost);
                        jsonModel["Fieldstates"] = jsonFieldState;
                        // UpdateControlStates refreshes the cell on the client, and SetValue keeps
                        // the model row in step so that submit reads the same choice.
                        View.AddAction("UpdateControlStates", jsonModel);
                        this.Model.SetValue("FPostID", value, row);//赋值
                    }
                    else if (strList == "sheetApproval")
                    {
                        JSONObject jsonModel = new JSONObject();
                        jsonModel["key"] = "FMOBILELISTVIEWENTITY";
                        JSONObject jsonApproval = new JSONObject();
                        jsonApproval["key"] = "FAPPROVAL";
                        jsonApproval["row"] = row;
                        JSONArray selectValue = new JSONArray();
                        string showText = "";
                        //点击了下拉框	
                        bool flag = dicApproval.TryGetValue(row + "_" + value.ToString(), out showText);
                        //重做时没有点击下拉框，拿不到&默认值
                        if (!flag)
                        {
                            dicApproval.TryGetValue(row + "_" + value.ToString() + "_default", out showText);
                        }
                        selectValue.Add(showText);
                        selectValue.Add(value);
                        jsonApproval["value"] = selectValue;
                        JSONArray jsonFieldState = new JSONArray();
                        jsonFieldState.Add(jsonApproval);
                        jsonModel["Fieldstates"] = jsonFieldState;
                        View.AddAction("UpdateControlStates", jsonModel);
                        this.Model.SetValue("FApprovalID", value, row);//赋值
                    }
                    else if (strList == "sheetOpinion")
                    {
                        // The chosen opinion text goes straight into the row's comment field,
                        // which CreateApprovalArg later sends as the disposition.
                        this.Model.SetValue("FComment", value, row);//赋值
                    }
                }
            }
            else if (args.Key == "setApproval")
            {
                // Applies every stored default to its row, both on the client and in FApprovalID,
                // so rows with a default can be submitted without opening the sheet.
                foreach (var item in dicApproval)
                {
                    if (item.Key.Contains("_default"))
                    {
                        // "3_A2_default" gives row 3 and result "A2". The '_' position comes from
                        // the original key, and it still matches after "_default" is removed
                        // because the removal is at the end.
                        int row = int.Parse(item.Key.Substring(0, item.Key.IndexOf('_')));
                        string result = item.Key.Replace("_default", string.Empty).Substring(item.Key.IndexOf('_') + 1);
                        string text = item.Value;
                        JSONObject jsonModel = new JSONObject();
                        jsonModel["key"] = "FMOBILELISTVIEWENTITY";
                        JSONObject jsonApproval = new JSONObject();
                        jsonApproval["key"] = "FAPPROVAL";
                        jsonApproval["row"] = row;
                        JSONArray selectValue = new JSONArray();
                        selectValue.Add(text);
                        selectValue.Add(result);
                        jsonApproval["value"] = selectValue;
                        JSONArray jsonFieldState = new JSONArray();
                        jsonFieldState.Add(jsonApproval);
                        jsonModel["Fieldstates"] = jsonFieldState;
                        View.AddAction("UpdateControlStates", jsonModel);
                        this.Model.SetValue("FApprovalID", result, row);//赋值
                    }
                }
            }
            else if (args.Key == "showLayer")
            {
                // "update" and "back" are the action values sent by ShowLayer. "update" refreshes
                // the label with the count of unhandled batches.
                if (System.Convert.ToString(args.Value) == "update")
                {
                    (View.GetControl("FLable")).SetCustomPropertyValue("value", ResManager.LoadKDString("待处理任务批次", "002406000003075", SubSystemType.WF) + "(" + _batchAssignResult.BatchAssignList.Count(x => !x.HadDeal) + "):");
                    View.UpdateView("FLable");
                }
                else if (System.Convert.ToString(args.Value) == "back")
                {

                    FormResult result = new FormResult(_filterData);
                    this.View.ReturnToParentWindow(result);
                    this.View.Close();
                }
            }
        }
        #endregion

        #region 点击事件
        /// <summary>
        /// F7字段点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // For the post and approval fields, the row's own action sheet opens in place of the
            // standard selector, and e.Cancel stops the default selection.
            base.BeforeF7Select(e);
            // 岗位
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FPost"))
            {
                JSONObject json = new JSONObject();
                // 标签明细层的行索引
                json.Put("key", "sheetPost_" + e.Row);
                View.InvokeMobileClientAction("showActionsheet", json);
                e.Cancel = true;
            }
            // 审批结果
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FApproval"))
            {
                JSONObject json = new JSONObject();
                // 标签明细层的行索引
                json.Put("key", "sheetApproval_" + e.Row);
                View.InvokeMobileClientAction("showActionsheet", json);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Clicking FOpinion opens a single-select lookup of opinion records. The list returns
        /// asynchronously, so the row is passed to the callback through the captured e.Row.
        /// </summary>
        public override void LabelClick(LabelClickEventArgs e)
        {
            base.LabelClick(e);
            // 点击弹窗
            if (StringUtils.EqualsIgnoreCase(e.Key, "FOpinion"))
            {
                var listShowParameter = new MobileListShowParameter();
                //单据标识
                listShowParameter.FormId = "MOB_F8List";
                listShowParameter.CustomParams.Add("FormId", "WF_OpinionInfo");
                listShowParameter.CustomParams.Add("ParentFormId", null);
                listShowParameter.IsLookUp = true;
                listShowParameter.UseOrgId = base.Context.CurrentOrganizationInfo.ID;
                listShowParameter.MutilListUseOrgId = string.Empty;
                // 列表类型：单选
                listShowParameter.ListType = 2;
                listShowParameter.SyncCallBackAction = false;
                this.View.ShowForm(listShowParameter, action =>
                {
                    SetComment(action,e.Row);
                });
            }
        }



        /// <summary>
        /// Acts only when the lookup returns selected rows. The first selected row's Name becomes
        /// the comment, and that cell is refreshed.
        /// </summary>
        private void SetComment(FormResult result,int rowIndex)
        {
            if (result.ReturnData is ListSelectedRowCollection selectRows)
            {
                this.Model.SetValue("FComment", selectRows[0].Name, rowIndex);//赋值
                this.View.UpdateView("FComment", rowIndex);
            }
        }



        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FButtonOpinion"))
            {
                JSONObject json = new JSONObject();
                // MenuKey serves as the row suffix. The request handler converts it back to an int
                // when the opinion is picked.
                string sParam = "sheetOpinion_" + e.MenuKey;
                json.Put("key", sParam);
                View.InvokeMobileClientAction("showActionsheet", json);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FCancel"))
            {
                FormResult result = new FormResult(_filterData);
                this.View.ReturnToParentWindow(result);
                this.View.Close();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FSubmit"))
            {
                // rowIndex must match the entry rows built in BindMobileList. rows collects the
                // indexes that succeeded, and messages collects the text for failed batches.
                int rowIndex = 0;
                string rows = string.Empty;
                string messages = string.Empty;
                // rowIndex counts every batch that was given an entry row, so it must advance
                // for each of them to keep matching the entry rows.
                foreach (var batchAssign in _batchAssignResult.BatchAssignList)
                {
                    // A batch handled earlier in this screen still owns a row, so the index
                    // advances. A batch that was already handled when the screen opened never got
                    // a row, so the index does not advance.
                    if (batchAssign.HadDeal == true)
                    {
                        if (_boundBatches.Contains(batchAssign))
                        {
                            rowIndex++;
                        }
                        continue;
                    }
                    var arg = CreateApprovalArg(batchAssign, rowIndex);
                    // A row with no chosen result is skipped. It is neither submitted nor marked
                    // handled.
                    if (StringUtils.IsEmpty(arg.ActionResult))
                    {
                        rowIndex++;
                        continue;
                    }
                    var results = _provider.BatchApproval(arg);
                    // One failed result reports the whole batch. The batch stays unhandled, so a
                    // later submit sends it again.
                    if (results.Any(t => !t.IsSuccess))
                    {
                        messages += ResManager.LoadKDString("任务批次", "002406030033816", SubSystemType.WF);
                        messages += "No." + (rowIndex + 1) + " " + batchAssign.Description.ToString().Substring(0, batchAssign.Description.ToString().IndexOf("_") < 0 ? batchAssign.Description.ToString().Length : batchAssign.Description.ToString().IndexOf("_"));
                        messages += ResManager.LoadKDString("发生异常：", "002406030033815", SubSystemType.WF);

                        foreach (var result in results)
                        {
                            // Per result, a needed interaction replaces the text with a fixed
                            // notice. Otherwise the first validation error is used, and otherwise
                            // the operate-result messages joined with ';'.
                            var message = string.Join(";", result.OperateResult.Select(t => t.Message));
                            if (result.InteractionContext != null)
                            {
                                message = ResManager.LoadKDString("存在移动端不支持的交互，请登录示例云PC端处理。", "002498000008613", SubSystemType.WF);
                            }
                            else if (result.ValidationErrors.Count > 0 && result.ValidationErrors[0] != null)
                            {
                                message = result.ValidationErrors[0].Message;
                            }
                            messages += message;
                        }
                        messages += "\r\n";
                    }
                    else
                    {
                        // A batch that succeeds is marked handled, and its row is appended. For
                        // example, rows 0 and 2 succeeding give "0,2,", which goes to the client
                        // layer.
                        batchAssign.HadDeal = true;
                        rows += rowIndex + ",";
                    }
                    rowIndex++;
                }
                if (!StringUtils.IsEmpty(messages))
                {
                    // When there are errors, the layer appears only after the user closes the
                    // message box.
                    View.ShowMessage(messages, MessageBoxOptions.OK, (t) =>
                    {
                        this.ShowLayer(rows);
                    });
                }
                else
                {
                    this.ShowLayer(rows);
                }

            }
        }

        /// <summary>
        /// Picks one of three layer states from handled batches over all batches. None handled
        /// gives "close", all handled gives "back", and otherwise "update" with the remainder, so 5
        /// batches with 2 done reads 3 pending.
        /// </summary>
        private void ShowLayer(string rows)
        {
            var assignCount = _batchAssignResult.BatchAssignList.Count;
            var completeCount = _batchAssignResult.BatchAssignList.Count(x => x.HadDeal);

            string title = string.Empty;
            string desc = string.Empty;
            string action = string.Empty;

            if (completeCount == 0)
            {
                title = ResManager.LoadKDString("您还没有处理任何批次", "002406030037735", SubSystemType.WF);
                desc = ResManager.LoadKDString("开始处理", "002406030037736", SubSystemType.WF);
                action = "close";
            }
            else if (assignCount == completeCount)
            {
                title = ResManager.LoadKDString("处理完成", "002406030037737", SubSystemType.WF);
                desc = ResManager.LoadKDString("返回列表", "002406030037738", SubSystemType.WF);
                action = "back";
            }
            else
            {
                title = string.Format(ResManager.LoadKDString("还有{0}个批次待处理", "002406030037739", SubSystemType.WF), assignCount - completeCount);
                desc = ResManager.LoadKDString("继续处理", "002406030037740", SubSystemType.WF);
                action = "update";
            }
            JSONObject json = new JSONObject();
            json.Put("imgurl", "wf_approval.png");
            json.Put("title", title);
            json.Put("desc", desc);
            json.Put("rows", rows);
            json.Put("action", action);
            View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.showLayer", json);
        }

        /// <summary>
        /// Builds the approval request from the row's fields. The form id comes from the first
        /// assignment. An empty FApprovalID leaves ActionResult unset, and the submit loop then
        /// skips the row.
        /// </summary>
        private ApprovalArg CreateApprovalArg(BatchAssign batchAssign, int rowIndex)
        {
            var apprAssign = AssignmentServiceHelper.GetApprovalAssignByAssignId(this.Context, batchAssign.Assigns[0].AssignId);
            var arg = new ApprovalArg();
            arg.FormId = apprAssign.ObjectTypeId;
            arg.AssignIds = batchAssign.Assigns.Select(t => t.AssignId).ToList();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue("FPostID", rowIndex)))
            {
                // The post id is stored as a string in the model and converted here, so a value
                // that is not numeric would throw.
                arg.PostId = Convert.ToInt32(this.Model.GetValue("FPostID", rowIndex));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue("FApprovalID", rowIndex)))
            {
                arg.ActionResult = this.Model.GetValue("FApprovalID", rowIndex).ToString();
            }
            if (this.Model.GetValue("FComment", rowIndex) != null)
            {
                arg.Disposition = this.Model.GetValue("FComment", rowIndex).ToString();
            }

            return arg;
        }
        #endregion

        #region 底部弹窗
        /// <summary>
        /// Builds the Cancel and Submit click items and writes them, serialized, into
        /// FTabMenuField. Their keys are the ones ButtonClick branches on.
        /// </summary>
        private void CreateSubmit()
        {
            var tabMenus = new List<BaseTabMenu>();

            BaseTabMenu cancel = new BaseTabMenu();
            cancel.Id = "FCancel";
            cancel.Key = "FCancel";
            cancel.Caption = new LocaleValue(ResManager.LoadKDString("取消", "002406000001926", SubSystemType.WF));
            // 点击			
            cancel.Type = "click";
            tabMenus.Add(cancel);

            BaseTabMenu submit = new BaseTabMenu();
            submit.Id = "FSubmit";
            submit.Key = "FSubmit";
            submit.Caption = new LocaleValue(ResManager.LoadKDString("提交", "002406030037741", SubSystemType.WF));
            // 点击			
            submit.Type = "click";
            tabMenus.Add(submit);

            // 将菜单项转为字符串
            string menustr = BaseMenuManager.ParseToString(tabMenus);
            // 控件赋值
            View.GetControl("FTabMenuField").SetCustomPropertyValue("value", menustr);
        }

        #endregion
    }
}
