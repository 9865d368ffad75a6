/*
 * Builds the mobile detail page for one workflow item and handles the page's later clicks.
 * OnInitialize reads the key and the calling list's form id, then loads the detail from
 * XBillDetailService. It loads in mode 2 for the running and completed lists and in mode 1
 * otherwise, and also injects the HTML template and localized labels. AfterCreateNewData then
 * builds the header, body blocks and bottom menu on the calling thread, and queues three tasks
 * into _tasks that fetch image arguments, attachments and the router path. It waits for all three
 * before pushing attachment and flow JSON to client-side functions. AfterBindData hides panels
 * that received no data. Client requests and button clicks reuse the stored fields to open
 * attachments, images, chats, entry details or follow-up forms, and then either leave the page or
 * reload it.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 单据详情界面
    /// </summary>
    [Description("工作流单据详情插件7.2beta")]
    public class XBillDetailEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// 主键值
        /// </summary>
        private string _pkValue = string.Empty;

        /// <summary>
        /// 过滤参数
        /// </summary>
        private FilterData _filterData = new FilterData();

        /// <summary>
        /// 单据体
        /// </summary>
        private const string SBillBodyKey = "BillBody";

        /// <summary>
        /// Filled from the ImageSystem task result. Its count decides what an image click does:
        /// none shows an error, one invokes the image page directly, and more opens a picker form.
        /// It also sets the hasImage flag sent with the attachments.
        /// </summary>
        private Dictionary<string, JSONObject> _imageArgDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// Replaced by the ListFormId custom parameter when one is given. "MOB_WFRunningList" and
        /// "MOB_WFCompletedList" make _pkValue an instance id throughout this class, and any other
        /// value makes it an assignment id.
        /// </summary>
        private string _listFormId = "MOB_WFTodoList";

        /// <summary>
        /// Stays null when the service returns nothing. AfterCreateNewData then builds nothing and
        /// AfterBindData hides all four panels.
        /// </summary>
        private JSONObject _billDetail;

        /// <summary>
        /// Order matters: ButtonClick treats only the first QuickSubmitCount entries as
        /// quick-submit buttons.
        /// </summary>
        private List<BaseTabMenu> _tabMenuList = new List<BaseTabMenu>();

        /// <summary>
        /// Counts every attachment record returned, including those not rendered, and controls
        /// whether FAPAttachment is visible.
        /// </summary>
        private int _docCount;

        /// <summary>
        /// Number of body blocks sent to the client (main body plus kept multi-entry bodies); zero
        /// hides FFlowLayoutBillDetailed.
        /// </summary>
        private int _billBodyListCount;

        /// <summary>
        /// Taken from the "DealList" of _billData and used to build the bottom menu; stays null for
        /// the completed list.
        /// </summary>
        private JSONArray _dealList;

        /// <summary>
        /// Header fields flagged as key fields, or the first four fields when none is flagged.
        /// </summary>
        private JSONArray _billHeaderList;

        /// <summary>
        /// Remaining header fields, sent to the client as otherList.
        /// </summary>
        private JSONArray _billHeaderOtherList;

        /// <summary>
        /// The "Data" object of the detail, set by CreateBillDetail. CreateDeal, CreateTabMenu,
        /// BindFlowData, SendAttachmentAction and ShowDetail all read it, so CreateBody has to run
        /// before them.
        /// </summary>
        private JSONObject _billData;

        /// <summary>
        /// 流程路线
        /// </summary>
        private IList<ChartActivityInfo> _routerPath;
        /// <summary>
        /// Set by the ShowForm callback in ButtonClick from the child form's return data.
        /// </summary>
        private bool _gotoList = true;
        /// <summary>
        /// Assignment status, fetched only for lists other than running and completed, and passed
        /// to the menu builder.
        /// </summary>
        private string _status = string.Empty;
        /// <summary>
        /// Form name read from the detail; combined with the bill number into _billName.
        /// </summary>
        private string _formName = string.Empty;
        /// <summary>
        /// Passed to child forms as BillName and used as the share text in ChatWithXt.
        /// </summary>
        private string _billName = string.Empty;

        /// <summary>
        /// 缓存当前单据下多单据体
        /// </summary>
        private readonly ConcurrentDictionary<string, JSONObject> _billMultiBodyDict = new ConcurrentDictionary<string, JSONObject>();

        /// <summary>
        /// 流程数据处理人
        /// </summary>
        private IDictionary<int, List<string>> _dicReceivers = new Dictionary<int, List<string>>();

        /// <summary>
        /// 当前用户处理项id
        /// </summary>
        private string _assignId = "";

        /// <summary>
        /// 实例id
        /// </summary>
        private string _instId = "";

        /// <summary>
        /// 并发任务
        /// </summary>
        private readonly ConcurrentDictionary<TaskKeyType, Task> _tasks = new ConcurrentDictionary<TaskKeyType, Task>();

        /// <summary>
        /// 任务键类型枚举
        /// </summary>
        private enum TaskKeyType
        {
            /// <summary>
            /// Each key names one queued task in _tasks, and MainWorker.GetTaskResult reads back
            /// that task's result with the same key.
            /// </summary>
            ImageSystem,
            Attachment,
            Flow
        }

        /// <summary>
        /// 当前登录域
        /// </summary>
        private string _doman = string.Empty;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // If OpenParameter is not a MobileOpenParameter, or its PkValue is blank, _pkValue
            // stays empty and the attachment lookup later returns null.
            var mobileOpenParameter = (View as IDynamicFormView).OpenParameter as MobileOpenParameter;
            if (mobileOpenParameter != null && !mobileOpenParameter.PkValue.IsNullOrEmptyOrWhiteSpace())
            {
                // The as-cast yields null when PkValue is not a string.
                _pkValue = mobileOpenParameter.PkValue as string;
            }

            if ((e.Paramter.GetCustomParameter("ListFormId")) != null)
            {
                _listFormId = ((e.Paramter.GetCustomParameter("ListFormId"))).ToString();
            }

            // The filter settings are kept so GetMobileShowParameter can pass them on to child
            // forms.
            MobileHelper.GetFilterParameter(ref _filterData, e);
            // Runs only after _pkValue and _listFormId are set, because both choose the service
            // call and its mode.
            GetBillDetail();
            LoadHtmlTemplate();
            // The current URL is stored and later sent to the client as the attachment domain.
            var attachmentWrapper = new AttachmentWrapper(View);
            _doman = attachmentWrapper.GetCurrentUrl();
        }

        /// <summary>
        /// Builds the localized labels the client template reads, keyed by the names the template
        /// uses.
        /// </summary>
        private JSONObject LoadLanguage()
        {
            JSONObject obj = new JSONObject();
            obj.Add("seeMore", ResManager.LoadKDString("查看更多", "002406030037599", SubSystemType.Mobile));
            obj.Add("takeUp", ResManager.LoadKDString("收起", "002406030037600", SubSystemType.Mobile));
            obj.Add("listDisplay", ResManager.LoadKDString("列表显示", "002406030037601", SubSystemType.Mobile));
            obj.Add("loadMore", ResManager.LoadKDString("加载更多", "002406030037602", SubSystemType.Mobile));
            obj.Add("viewTheImage", ResManager.LoadKDString("查看影像", "002406000004039", SubSystemType.Mobile));
            obj.Add("approvalRoute", ResManager.LoadKDString("审批路线", "002406030037603", SubSystemType.Mobile));
            return obj;
        }

        /// <summary>
        /// Runs in OnInitialize, so the template and its labels are in place before any load call
        /// made in AfterCreateNewData.
        /// </summary>
        private void LoadHtmlTemplate()
        {
            View.SetActivePageClassName("kd-mob-xwf-billdetail-wrap");
            View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap");
            View.AddHtmlFragments("../mobile/template/wf/billDetailTpl.html");
            JSONObject language = LoadLanguage();
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setLanguage", language);
        }

        /// <summary>
        /// 得到单据数据
        /// </summary>
        private void GetBillDetail()
        {
            // Running and completed lists pass the key as an instance id (mode 2) and get no
            // assignment status. Other lists use mode 1 and also fetch the current user's status
            // for the key.
            if (_listFormId.EqualsIgnoreCase("MOB_WFRunningList") ||
                _listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
            {
                _billDetail = XBillDetailService.GetBillDetail(Context, _pkValue, 2, View);
            }
            else
            {
                _billDetail = XBillDetailService.GetBillDetail(Context, _pkValue, 1, View);
                _status = MobileServiceHelper.GetAssignStatus(Context, Context.UserId, _pkValue);
            }

            var commitType = string.Empty;
            _billDetail?.TryGetValue("AssignResult", "", out commitType);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Every builder below assumes a loaded detail; with none, the page stays empty.
            if (_billDetail != null)
            {
                // CreateBody must come first because it sets _billData, which CreateDeal reads
                // immediately afterwards.
                CreateBody();
                CreateDeal();
                // These three calls only queue work; the tasks run while the form name and bill
                // number are set below.
                CreateImageTask();
                CreateAttachmentTask();
                CreateFlowDataTask();
                _billDetail.TryGetValue("FormName", "", out _formName);
                _billDetail.TryGetValue("BillNo", "", out var billNo);
                View.GetControl("FBillName").SetValue(_formName);
                View.GetControl("FBillNo").SetValue(billNo);
                View.UpdateView("FBillName");
                View.UpdateView("FBillNo");
                // For a form name "Order" and bill number "001" this gives "Order 001".
                _billName = $"{_formName} {billNo}";

                // 等待所有异步任务完成
                Task.WaitAll(_tasks.Values.ToArray());

                // 从异步任务中获取结果
                _imageArgDict = MainWorker.GetTaskResult<Dictionary<string, JSONObject>, TaskKeyType>(_tasks, TaskKeyType.ImageSystem);
                // SendAttachmentAction reads _imageArgDict for hasImage, so the image result is
                // assigned before it runs.
                var attachmentDoc = MainWorker.GetTaskResult<JSONObject, TaskKeyType>(_tasks, TaskKeyType.Attachment);
                SendAttachmentAction(attachmentDoc);
                // BindFlowData returns early when this result is null or empty, which also leaves
                // the flow panel hidden.
                _routerPath = MainWorker.GetTaskResult<IList<ChartActivityInfo>, TaskKeyType>(_tasks, TaskKeyType.Flow);
                BindFlowData();
            }
        }

        /// <summary>
        /// 异步获取流程数据
        /// </summary>
        private void CreateFlowDataTask()
        {
            // Exactly one of _instId or _assignId is set here, before queueing, so the background
            // call reads a settled value.
            if (_listFormId.EqualsIgnoreCase("MOB_WFRunningList") ||
                _listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
            {
                _instId = _pkValue;
            }
            else
            {
                _assignId = _pkValue;
            }

            // The completion callback does nothing; the result is read from _tasks after
            // Task.WaitAll in AfterCreateNewData.
            MainWorker.AddToQueueTask(() =>
            {
                var path = CreateFlowData(Context, _assignId, _instId);
                return path;
            }, result =>
            {
                return;
            }, Context, _tasks, TaskKeyType.Flow);
        }

        /// <summary>
        /// 得到流程数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="assignId"></param>
        /// <param name="instId"></param>
        /// <returns></returns>
        private IList<ChartActivityInfo> CreateFlowData(Context context, string assignId, string instId)
        {
            // An assignment id takes precedence over an instance id. When both are blank the
            // method returns null and no flow is shown.
            List<ChartActivityInfo> path = null;
            if (!string.IsNullOrWhiteSpace(_assignId))
            {
                path = MobileServiceHelper.GetRouterPath(context, assignId);
            }
            else if (!string.IsNullOrWhiteSpace(_instId))
            {
                path = MobileServiceHelper.GetRouterPath(context, instId, 2);
            }

            return path;
        }

        /// <summary>
        /// 创建处理
        /// </summary>
        private void CreateDeal()
        {
            // The completed list gets no action menu, so _dealList stays null and FTabMenuField is
            // not filled.
            if (_listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
            {
                return;
            }

            // The as-cast gives null when DealList is missing or is not an array.
            _dealList = _billData["DealList"] as JSONArray;
            var commitType = string.Empty;
            _billDetail.TryGetValue("AssignResult", "", out commitType);
            CreateTabMenu(commitType);
        }

        /// <summary>
        /// 创建底部按钮
        /// </summary>
        /// <param name="assignResul"></param>
        private void CreateTabMenu(string assignResul)
        {
            // When ShowDefaultItem is false the count handed to the builder is fixed at 2. For
            // example, ShowCount 4 with ShowDefaultItem false gives 2.
            var quickSubmitCount = (int) _billData["ShowCount"];
            var ShowDefaultItem = (bool) _billData["ShowDefaultItem"];

            if (!ShowDefaultItem)
            {
                quickSubmitCount = 2;
            }

            _tabMenuList = BillDetailUtils.BuildTabMenuItems(_dealList, _listFormId, assignResul, quickSubmitCount, _status);
            // Colors are "R,G,B" strings: top-level items get 51,51,51 and their sub-buttons
            // 63,63,63.
            _tabMenuList.ForEach(a =>
            {
                a.TextColor = "51,51,51";
                if (a.sub_button != null && a.sub_button.Count > 0)
                {
                    a.sub_button.ForEach(s => { s.TextColor = "63,63,63"; });
                }
            });
            // The serialized menu becomes the "value" property of FTabMenuField, which renders the
            // bottom bar.
            var tabMenuHtml = BaseMenuManager.ParseToString(_tabMenuList);
            View.GetControl("FTabMenuField").SetCustomPropertyValue("value", tabMenuHtml);
        }

        /// <summary>
        /// Walks the router path from last to first so the newest activity is listed first. Each
        /// activity adds one row, followed by extra rows for its other action details. The map of
        /// row index to receivers is kept for ChatWithXt.
        /// </summary>
        private void BindFlowData()
        {
            if (_routerPath == null || _routerPath.Count == 0)
            {
                return;
            }

            var jsonData = new JSONObject();
            var flowList = new JSONArray();
            var num = 0;
            IDictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            // Reverse walk: for a path [submit, review, approve], rows come out as approve,
            // review, submit, each possibly followed by its detail rows.
            for (var i = _routerPath.Count - 1; i > -1; i--)
            {
                var activityInfo = _routerPath[i];
                var rowData = new JSONObject();
                var receiverNames = new List<string>();
                var opinion = "";
                var actionTypeStr = "";
                var date = "";
                var time = "";
                var receiverCount = 0;
                DateTime? dateTime = null;
                // The activity's own row is added before any detail rows, so the detail rows
                // appear below it.
                flowList.Add(rowData);
                // Recomputed on every pass, so num always points at this activity's row even after
                // AddActionDetails has appended extra rows.
                num = flowList.Count - 1;
                if (activityInfo.ActivityStateType == MapStateResult.Completed ||
                    activityInfo.ActivityStateType == MapStateResult.CompletedByException)
                {
                    ChartActionInfo cai = null;
                    // Activity id 0 is treated as the creation step: its first action detail
                    // supplies the receiver and opinion, and it is labelled as submitted.
                    if (activityInfo.ActivityId == 0) // 制单环节，特殊处理
                    {
                        cai = activityInfo.ActionDetails[0];
                        actionTypeStr = ResManager.LoadKDString("已提交", "002406000001939", SubSystemType.Mobile);

                        // 处理人信息
                        dic[num] = new List<string> {cai.Receivers};
                        receiverNames.Add(cai.ReceiverName);

                        opinion = cai.DisPosition;
                    }
                    else
                    {
                        // 1. 处理拒绝、取回的情况，这个ActionDetails要倒序，处理抄送的情况
                        var actionDetails = activityInfo.ActionDetails
                            .Where(t => !t.ActionResult.IsNullOrEmptyOrWhiteSpace() ||
                                        !t.ActionResultId.IsNullOrEmptyOrWhiteSpace()).ToList();
                        // Only details with a result or result id are kept. The last one becomes
                        // this activity's row and the earlier ones, walked backwards, become
                        // separate rows. With kept details A, B, C the row uses C, then rows for B
                        // and A follow. With none kept, cai stays null and the row has no receiver
                        // or date.
                        for (var k = actionDetails.Count - 1; k >= 0; k--)
                        {
                            if (k == actionDetails.Count - 1)
                            {
                                cai = actionDetails[k];
                                // Repeats the filter condition and adds a null check before the
                                // detail's data is used.
                                if (cai != null && (!cai.ActionResult.IsNullOrEmptyOrWhiteSpace() ||
                                                    !cai.ActionResultId.IsNullOrEmptyOrWhiteSpace()))
                                {
                                    // 处理人信息
                                    dic[num] = new List<string> {cai.Receivers};
                                    receiverNames.Add(cai.ReceiverName);

                                    // The readable ActionResult is preferred; ActionResultId is
                                    // shown only when the result text is blank.
                                    actionTypeStr = !cai.ActionResult.IsNullOrEmptyOrWhiteSpace()
                                        ? cai.ActionResult
                                        : cai.ActionResultId;

                                    opinion = cai.DisPosition;
                                }
                            }
                            else
                            {
                                // AddActionDetails skips a detail whose ActionResult and
                                // DisPosition are both blank, so a detail kept only for its
                                // ActionResultId adds no row.
                                AddActionDetails(flowList, actionDetails[k], activityInfo);
                            }
                        }
                    }

                    // The completed row's date comes only from the chosen detail's CompleteTime.
                    if (cai != null)
                        dateTime = cai.CompleteTime;
                }
                else
                {
                    // 审批中环节特殊动态判断
                    var preActions = activityInfo.ActionDetails.Where(t => !t.IsCompleted && t.DisPosition.IsNullOrEmptyOrWhiteSpace());

                    // In an open activity, pending details without an opinion supply the receivers
                    // of the row. Completed details, or those with an opinion, become separate
                    // rows.
                    var actionDetails = activityInfo.ActionDetails
                        .Where(t => t.IsCompleted || !t.DisPosition.IsNullOrEmptyOrWhiteSpace()).ToArray();
                    // Materialized once so the count, names and receivers below enumerate the same
                    // list.
                    var actionList = preActions as IList<ChartActionInfo> ?? preActions.ToList();
                    // The chat map keeps every pending receiver, while at most three names are
                    // displayed and receiverCount holds the full count. With five pending
                    // receivers, three names are shown and the count is 5.
                    dic[num] = actionList.Select(t => t.Receivers).ToList();
                    receiverNames.AddRange(actionList.Select(t => t.ReceiverName).Take(3));
                    receiverCount = actionList.Count();

                    //将已审批的环节放在下面审批
                    for (var j = actionDetails.Length - 1; j >= 0; j--)
                    {
                        // Walked backwards so the latest handled detail comes first among the rows
                        // below this activity.
                        AddActionDetails(flowList, actionDetails[j], activityInfo);
                    }
                }

                // 审批结果显示
                if (activityInfo.ActivityStateType != MapStateResult.Completed && actionTypeStr.IsNullOrEmptyOrWhiteSpace())
                {
                    // Any state other than Completed without a result text, including
                    // CompletedByException with no kept detail, is labelled as pending.
                    actionTypeStr = ResManager.LoadKDString("待处理", "002406030037428", SubSystemType.Mobile);
                }

                // 处理人日期信息
                if (activityInfo.ActivityStateType != MapStateResult.Completed && dateTime == null)
                {
                    // Activities not fully completed fall back to their creation time when no
                    // completion time was found.
                    dateTime = activityInfo.CreateTime;
                }

                if (dateTime != null)
                {
                    var normalDateTime = (DateTime) dateTime;
                    // Dates in the current year drop the year ("MM-dd"); older dates keep it
                    // ("yyyy-MM-dd").
                    date = normalDateTime.ToString(normalDateTime.Year == DateTime.Now.Year ? "MM-dd" : "yyyy-MM-dd");
                    time = ((DateTime) dateTime).ToString("HH:mm");
                }

                // For completed activities receiverCount is still zero here, so it becomes the
                // number of names (0 or 1).
                receiverCount = receiverCount == 0 ? receiverNames.Count : receiverCount;

                // 加签时构建处理人信息
                rowData["receivers"] = receiverNames;
                rowData["activityName"] = activityInfo.ActivityName;
                rowData["opinion"] = opinion;
                rowData["actionResult"] = actionTypeStr;
                rowData["flowDate"] = date;
                rowData["flowTime"] = time;
                rowData["activityState"] = activityInfo.ActivityStateType;
                rowData["receiverCount"] = receiverCount;

                num++;
            }

            // Keys are indexes into flowList and exist only for activity rows, not for the detail
            // rows that AddActionDetails appends.
            _dicReceivers = dic;
            jsonData["kdid"] = "FFLOWLAYOUTFLOW";
            // count is the number of activities, which can be smaller than the number of rows in
            // flowList.
            jsonData["count"] = _routerPath.Count;
            jsonData["flowList"] = flowList;
            jsonData["lcid"] = Context.UserLocale.LCID;
            // The flow panel is collapsed by default.
            SetExpanedAttr(jsonData, _billData, "FlowWayExpand", false);
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillFlow", jsonData);
        }

        /// <summary>
        /// 设置区块面板是否展开
        /// </summary>
        /// <param name="target"></param>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <param name="defalutValue"></param>
        private static void SetExpanedAttr(JSONObject target, JSONObject data, string key, bool defalutValue)
        {
            // Leaves target unchanged when either object is null or the key is absent, so the
            // default applies only when the key exists but is blank.
            if (data == null || target == null || !data.ContainsKey(key))
            {
                return;
            }

            // A value that parses to an int above zero means expanded. For example, "1" gives
            // true, "0" gives false, a non-numeric text parses as 0 and gives false, and a blank
            // value gives the default.
            var expanded = defalutValue;
            var temp = data[key].ToString();
            if (!string.IsNullOrWhiteSpace(temp))
            {
                int.TryParse(data[key].ToString(), out var value);
                expanded = value > 0;
            }

            target["expanded"] = expanded;
        }

        /// <summary>
        /// Appends one row for a single action detail, using the same fields as the activity rows
        /// in BindFlowData.
        /// </summary>
        private static void AddActionDetails(JSONArray flowDataList, ChartActionInfo actionDetail, ChartActivityInfo info)
        {
            // A detail with neither a result text nor an opinion adds nothing.
            if (string.IsNullOrWhiteSpace(actionDetail.ActionResult) &&
                string.IsNullOrWhiteSpace(actionDetail.DisPosition))
            {
                return;
            }

            var rowData = new JSONObject();
            var receiverNames = new List<string>();
            var date = "";
            var time = "";
            var receiverCount = 0;
            var dateTime = actionDetail.CompleteTime;
            // Appended first, so the row follows whatever rows the caller already added.
            flowDataList.Add(rowData);
            receiverNames.Add(actionDetail.ReceiverName);
            var disposition = actionDetail.DisPosition;
            var result = actionDetail.ActionResult;

            // 处理人自建环节不自动添加的情况
            if (info.ActivityStateType != MapStateResult.Completed && dateTime == null)
            {
                // Same fallback as for activity rows: open activities use their creation time when
                // the detail has no completion time.
                dateTime = info.CreateTime;
            }

            if (dateTime != null)
            {
                var normalDateTime = (DateTime) dateTime;
                date = normalDateTime.ToString(normalDateTime.Year == DateTime.Now.Year ? "MM-dd" : "yyyy-MM-dd");
                time = ((DateTime) dateTime).ToString("HH:mm");
            }

            // receiverCount starts at zero and one name was added, so each detail row reports a
            // count of 1.
            receiverCount = receiverCount == 0 ? receiverNames.Count : receiverCount;

            // 加签时构建处理人信息
            rowData["receivers"] = receiverNames;
            rowData["activityName"] = info.ActivityName;
            rowData["opinion"] = disposition;
            rowData["actionResult"] = result;
            rowData["flowDate"] = date;
            rowData["flowTime"] = time;
            rowData["activityState"] = info.ActivityStateType;
            rowData["receiverCount"] = receiverCount;
        }

        /// <summary>
        /// 创建单据体
        /// </summary>
        private void CreateBody()
        {
            // Reads the status first, then builds the header and the body blocks; CreateBillDetail
            // is what sets _billData.
            if (_billDetail == null)
            {
                return;
            }

            _billDetail.TryGetValue("BillStatus", string.Empty, out var billstatus);
            CreateBillHeader();
            CreateBillDetail();
            View.GetControl("FBillStatus").SetValue(billstatus);
        }

        /// <summary>
        /// 创建单据详情
        /// </summary>
        private void CreateBillDetail()
        {
            // Without a Data object no body blocks are sent.
            if (!_billDetail.TryGetValue("Data", null, out _billData))
            {
                return;
            }

            JSONObject docBody = null;
            JSONArray multiBody = null; // 多单据体
            var dataList = new JSONArray();
            // Multi-entry bodies are read only when EnableMultEntry is true.
            _billData.TryGetValue("EnableMultEntry", false, out var enableMultEntry);

            if (_billData.TryGetValue("DocBody", null, out docBody))
            {
                docBody.TryGetValue(SBillBodyKey, null, out JSONArray billBody);
                // The localized default name is used when the main body has no Name.
                docBody.TryGetValue("Name", ResManager.LoadKDString("单据明细", "002406000002689",SubSystemType.Mobile), out var name);
                // The main body uses the constant key "BillBody", which is the key ShowDetail
                // matches to open the main body.
                var json = GetBillBodyJson(billBody, name, SBillBodyKey);
                if (json != null)
                {
                    // The main body block is collapsed by default; multi-entry blocks get no
                    // expanded flag.
                    SetExpanedAttr(json, _billData, "MainDetailExpanded", false);
                    json["isShowList"] = docBody.GetBool("TIsShowList");
                    dataList.Add(json);
                }
            }

            // 多单据体
            if (enableMultEntry && _billData.TryGetValue("MultiBody", null, out multiBody))
            {
                // Null items in MultiBody are skipped.
                foreach (var entryItem in multiBody.Cast<JSONObject>().Where(multiItem => multiItem != null))
                {
                    entryItem.TryGetValue(SBillBodyKey, null, out JSONArray billBody);
                    entryItem.TryGetValue("Name", string.Empty, out var name);
                    entryItem.TryGetValue("Key", string.Empty, out var key);
                    var json = GetBillBodyJson(billBody, name, key);
                    if (json != null)
                    {
                        json["isShowList"] = entryItem.GetBool("TIsShowList"); // 是否列表显示，默认False，卡片显示
                        // Cached by Key so ShowDetail can find the entry later. TryAdd keeps the
                        // first entry when a key repeats, and the cache is not cleared when the
                        // detail is reloaded.
                        _billMultiBodyDict.TryAdd(key, entryItem);
                        dataList.Add(json);
                    }
                }
            }

            // Zero means no block was built, and AfterBindData hides the body panel.
            _billBodyListCount = dataList.Count;

            if (dataList.Count == 0)
            {
                return;
            }

            var listJson = new JSONObject();
            listJson["kdid"] = "FFLOWLAYOUTBILLDETAILED";
            listJson["list"] = dataList;
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillDetailed", listJson);
        }

        /// <summary>
        /// 得到json对象
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="billBodyName"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static JSONObject GetBillBodyJson(JSONArray dataList, string billBodyName, string key)
        {
            // Returns null when the body has no BillBody array, and the caller then drops the
            // block.
            if (dataList == null)
            {
                return null;
            }

            var json = new JSONObject();
            // The count includes null rows, which are skipped below and add no data.
            var count = dataList.Count;

            json["title"] = billBodyName;
            json["count"] = count;
            json["key"] = key;

            var dataArray = new JSONArray();
            json["data"] = dataArray;

            // Each row must be a JSONArray or null, because the foreach casts every element to
            // JSONArray.
            foreach (JSONArray temp in dataList)
            {
                if (temp != null)
                {
                    var infoArray = new JSONArray();
                    dataArray.Add(infoArray);
                    foreach (var tempTwo in temp)
                    {
                        // Only key/value objects become cells; each one shows its Name as the
                        // title and its Value as the text.
                        if (tempTwo is JSONObject keyValueData)
                        {
                            var infoJson = new JSONObject();
                            keyValueData.TryGetValue("Name", string.Empty, out var title);
                            keyValueData.TryGetValue("Value", string.Empty, out var text);
                            infoJson["title"] = title;
                            infoJson["text"] = text;
                            infoArray.Add(infoJson);
                        }
                    }
                }
            }

            return json;
        }

        /// <summary>
        /// 创建单据头
        /// </summary>
        private void CreateBillHeader()
        {
            // If Data, DocHeader or TBillHead is missing, both header lists keep their previous
            // values (null at first), and AfterBindData treats null as empty.
            if (!_billDetail.TryGetValue("Data", null, out JSONObject data) ||
                !data.TryGetValue("DocHeader", null, out JSONObject docHeader) ||
                !docHeader.TryGetValue("TBillHead", null, out JSONArray tBillHeaders))
            {
                return;
            }

            _billHeaderList = new JSONArray();
            _billHeaderOtherList = new JSONArray();
            foreach (var temp in tBillHeaders)
            {
                var keyValueData = new JSONObject();
                // Items that are not JSON objects are skipped.
                if (!(temp is JSONObject headerItem))
                {
                    continue;
                }

                var isHighlight = false;
                var isKeyField = false;

                headerItem.TryGetValue("Name", (object) String.Empty, out var name);
                headerItem.TryGetValue("Value", (object) String.Empty, out var value);
                headerItem.TryGetValue("Config", null, out DynamicObject config);

                keyValueData["title"] = name;
                keyValueData["value"] = value;

                if (config != null)
                {
                    // The highlight and key-field flags come only from the Config object; without
                    // one, the field is plain and goes to the other list.
                    isHighlight = Convert.ToBoolean(config["FHighlight"]);
                    isKeyField = Convert.ToBoolean(config["FHeadKeyField"]);
                }

                keyValueData["isHighlight"] = isHighlight;

                if (isKeyField)
                {
                    _billHeaderList.Add(keyValueData);
                }
                else
                {
                    _billHeaderOtherList.Add(keyValueData);
                }
            }

            //只要单据头字段但没有单据头关键字字段处理
            if (_billHeaderList.Count == 0 && _billHeaderOtherList.Count > 0)
            {
                // When no field is flagged as a key field, the first four fields are promoted. For
                // example, six fields with no key field give four in the list and two in
                // otherList.
                var others = new JSONArray();
                for (var i = 0; i < _billHeaderOtherList.Count; i++)
                {
                    var item = _billHeaderOtherList[i];
                    if (i < 4)
                    {
                        _billHeaderList.Add(item);
                    }
                    else
                    {
                        others.Add(item);
                    }
                }

                _billHeaderOtherList = others;
            }

            var jsonData = new JSONObject();
            jsonData["kdid"] = "FFLOWLAYOUTBILLHEAD";
            jsonData["list"] = _billHeaderList;
            jsonData["otherList"] = _billHeaderOtherList;
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillHeaderHtml", jsonData);
        }

        /// <summary>
        /// 异步获取附件
        /// </summary>
        private void CreateAttachmentTask()
        {
            // Queued like the flow task; its result is read after Task.WaitAll and passed to
            // SendAttachmentAction.
            MainWorker.AddToQueueTask(() =>
            {
                var jsonData = CreateAttachment(Context, _listFormId, _pkValue);
                return jsonData;
            }, result =>
            {
                return;
            }, Context, _tasks, TaskKeyType.Attachment);
        }

        /// <summary>
        /// 创建附件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="listFormId"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        private static JSONObject CreateAttachment(Context context, string listFormId, string pkValue)
        {
            // A blank key returns null, and SendAttachmentAction then sends empty lists with a
            // count of 0.
            if (string.IsNullOrWhiteSpace(pkValue))
            {
                return null;
            }

            JSONObject json;
            // Running and completed lists look attachments up by instance id; other lists look
            // them up by assignment id.
            if (listFormId.EqualsIgnoreCase("MOB_WFRunningList") || listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
            {
                json = MobileServiceHelper.GetAttachmentListByInstId(context, pkValue);
            }
            else
            {
                json = MobileServiceHelper.GetAttachmentList(context, pkValue);
            }

            return json;
        }

        /// <summary>
        /// 发送附件
        /// </summary>
        /// <param name="attachmentDoc"></param>
        private void SendAttachmentAction(JSONObject attachmentDoc)
        {
            // Splits the attachment records into images, detected by file extension, and other
            // files, then sends both lists to the client.
            var jsonData = new JSONObject();
            var num = 0;
            var imageArray = new JSONArray();
            var fileArray = new JSONArray();
            var list = attachmentDoc?["Data"] as JSONArray;
            var doman = _doman;
            var imgIds = "";
            if (list != null)
            {
                foreach (var temp in list)
                {
                    var resItem = (JSONObject) temp;
                    var attName = resItem["AttName"].ToString();
                    var attId = resItem["AttID"].ToString();
                    var j = new JSONObject();
                    j["attID"] = attId;
                    // The extension check ignores case, so "A.PNG" counts as an image.
                    if (attName.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ||
                        attName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                        attName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) ||
                        attName.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) ||
                        attName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase))
                    {
                        // Images without an id are dropped.
                        if (!String.IsNullOrWhiteSpace(attId))
                        {
                            var dbId = Context?.DBId ?? string.Empty;
                            // Ids are joined with a trailing comma; two images with ids a and b
                            // give "a,b,".
                            imgIds = imgIds + attId + ",";
                            var item = new JSONObject();
                            item["attid"] = attId;
                            item["height"] = 100;
                            item["width"] = 100;
                            item["name"] = attName;
                            // The extension text after the last dot, upper-cased; "x.jpeg" gives
                            // "JPEG".
                            item["extdoc"] =
                                attName.Substring(attName.LastIndexOf(".", StringComparison.Ordinal) + 1).ToUpper();
                            // The image URL carries the attachment id and the database id, which
                            // is empty when there is no context.
                            item["url"] = "../xmobile/XMobileAttachmentHandler.ashx?method=goImageURL&attid=" +
                                          attId + "&dbid=" + dbId;
                            imageArray.Add(item);
                        }
                    }
                    else
                    {
                        // Files need a dot that is not the last character. "readme" gives 0 and
                        // "report." gives the full length, so both are skipped.
                        var lastDotIndex = attName.LastIndexOf(".", StringComparison.Ordinal) + 1;
                        if (lastDotIndex > 0 && lastDotIndex < attName.Length)
                        {
                            var extend = attName.Substring(lastDotIndex).ToUpper();
                            j["name"] = attName;
                            j["type"] = extend;
                            fileArray.Add(j);
                        }
                    }
                }

                // The count covers every record, including images without an id and files without
                // an extension.
                num = list.Count;
            }

            _docCount = num;
            // hasImage reflects the image-system arguments, not whether any image attachments
            // exist.
            jsonData["hasImage"] = _imageArgDict.Count > 0;
            jsonData["kdid"] = "FFLOWLAYOUTATTACHMENT";
            jsonData["count"] = num;
            jsonData["imgList"] = imageArray;
            jsonData["imgIds"] = imgIds;
            jsonData["fileList"] = fileArray;
            jsonData["domain"] = doman;
            // The attachment panel is expanded by default.
            SetExpanedAttr(jsonData, _billData, "AttachmentExpand", true);
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.loadBillAttachment", jsonData);
            if (num > 0)
            {
                // ChildrenCount is set only when at least one record exists.
                View.GetControl("FAPATTACHMENT").SetCustomPropertyValue("ChildrenCount", num);
            }
        }

        /// <summary>
        /// 异步获取影像参数
        /// </summary>
        private void CreateImageTask()
        {
            if (_billDetail == null)
            {
                return;
            }

            // Cleared before queueing so an earlier result never survives; the field is replaced
            // anyway once the task result is read.
            _imageArgDict.Clear();
            // GetImage runs on a worker and reads View.Context, _billDetail, _listFormId and
            // _pkValue.
            MainWorker.AddToQueueTask(GetImage, result =>
            {
                return;
            }, Context, _tasks, TaskKeyType.ImageSystem);
        }

        /// <summary>
        /// 获取影像服务
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, JSONObject> GetImage()
        {
            var argumeDict = new Dictionary<string, JSONObject>();
            // The system parameter counts as enabled only when its text equals true.ToString()
            // ignoring case; otherwise an info line is logged and the dictionary stays empty.
            var useImage = SystemParameterServiceHelper.GetParamter(View.Context, 0, 0, "ASC_SysParameter",
                "FUseImageSystem");
            if (useImage == null || !useImage.ToString().EqualsIgnoreCase(true.ToString()))
            {
                LoggerWithContext.Info(Context, "ASCImage-Config", ResManager.LoadKDString("未启用共享中心查看影像。","002406000005840",SubSystemType.Mobile));
            }
            else if(!_listFormId.EqualsIgnoreCase("MOB_WFRunningList")) //排除流程中心跟进里的影像查看
            {
                // The detail's own AssignId is preferred, and the page key is used when it is
                // absent.
                string assignId = _billDetail.ContainsKey("AssignId") ? _billDetail.Get("AssignId").ToString() : _pkValue;
                string formId = _billDetail.Get("FormId").ToString();
                // BillData is cast to DynamicObject before being passed to GetImageArgDict.
                var billData = (DynamicObject)_billDetail.Get("BillData");
                argumeDict = BillDetailUtils.GetImageArgDict(View, formId, assignId, billData);
            }

            return argumeDict;
        }
        
        /// <summary>
        /// 绑定流程数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Without a detail all four panels are hidden; otherwise each panel is shown only when
            // its builder produced data.
            base.AfterBindData(e);
            if (_billDetail == null)
            {
                View.GetControl("FFlowLayoutBillInfo").Visible = false;
                View.GetControl("FFlowLayoutBillDetailed").Visible = false;
                View.GetControl("FAPAttachment").Visible = false;
                View.GetControl("FFlowLayoutFlow").Visible = false;
                return;
            }

            // The header panel shows if either header list has entries.
            View.GetControl("FFlowLayoutBillInfo").Visible =
                (_billHeaderList != null && _billHeaderList.Count > 0) ||
                (_billHeaderOtherList != null && _billHeaderOtherList.Count > 0);
            View.GetControl("FFlowLayoutBillDetailed").Visible = _billBodyListCount > 0;
            View.GetControl("FAPAttachment").Visible = _docCount > 0;
            View.GetControl("FFlowLayoutFlow").Visible = _routerPath != null && _routerPath.Count > 0;
        }

        /// <summary>
        /// Dispatches the client request keys; unknown keys are ignored.
        /// </summary>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            switch (e.Key)
            {
                case "attachmentClick":
                    ExecAttachmentClick(e);
                    break;
                case "imageClick":
                    ExecImageClick();
                    break;
                case "chat":
                    ExecChatWithXt(e);
                    break;
                case "showDetail":
                    ShowDetail(e);
                    break;
            }
        }

        /// <summary>
        /// Opens a floating form anchored at the bottom ("b") with height 430. The chosen entry's
        /// JSON is passed through the session key "BillEntityData".
        /// </summary>
        private void ShowDetail(MobileClientRequestEventArgs e)
        {
            var parameter = new MobileShowParameter
            {
                FormId = "MOB_XWFBillEntityDetail", OpenStyle =
                {
                    ShowType = ShowType.Floating
                },
                ParentPageId = View.PageId,
                OffsetStyle = "b",
                Height = 430
            };
            JSONObject docBody;
            var key = e.Value.ToString();
            switch (key)
            {
                // The main body is tagged with the list-view total and width setting keys;
                // multi-entry bodies get the multi-entry keys instead. The tags are written into
                // the cached objects.
                case SBillBodyKey:
                {
                    _billData.TryGetValue("DocBody", null, out docBody);
                    if (docBody != null)
                    {
                        docBody["TotalKey"] = "FListViewTotalSet";
                        docBody["WidthKey"] = "FListViewColWidthPer";
                    }

                    break;
                }
                default:
                {
                    // Keys not found in the cache open nothing.
                    if (!_billMultiBodyDict.ContainsKey(key))
                    {
                        return;
                    }

                    docBody = _billMultiBodyDict[key];
                    if (docBody != null)
                    {
                        docBody["TotalKey"] = "FMultEntryTotalSet";
                        docBody["WidthKey"] = "FMultEntryColWidthPer";
                    }

                    break;
                }
            }

            // Also covers a main body request when the data has no DocBody.
            if (docBody == null)
            {
                return;
            }

            // The session entry must be set before ShowForm so the opened form can read it.
            View.Session["BillEntityData"] = docBody;
            View.ShowForm(parameter);
        }

        private void ExecChatWithXt(MobileClientRequestEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }

            // Text that does not parse becomes row 0, the first row of the flow list.
            int.TryParse(e.Value.ToString(), out var dataRow);
            ChatWithXt(dataRow);
        }

        /// <summary>
        /// 执行影像操作
        /// </summary>
        private void ExecImageClick()
        {
            // Dispatch on the number of image arguments: none shows an error, one is invoked
            // directly, and several open a picker.
            if (_imageArgDict.IsEmpty())
            {
                View.ShowErrMessage(ResManager.LoadKDString("未配置影像参数。","002406000005270",SubSystemType.Mobile));
            }
            else if (_imageArgDict.Count == 1)
            {
                var arg = _imageArgDict.Values.FirstOrDefault();
                if (arg == null)
                {
                    return;
                }

                // A lone entry without ASCImageArgs of the expected type is only logged.
                if (arg.Get("ASCImageArgs") is ASCImageGetImagePageEventArgs arg1)
                {
                    BillDetailUtils.InvokeASCImage(View, arg1);
                }
                else
                {
                    LoggerWithContext.Info(Context, "ASCImage-NoArgs", $"Count : 1, Arg : null");
                }
            }
            else
            {
                // The picker form receives the whole dictionary through the session key
                // "ASCImageDict", and the selected argument comes back as return data.
                var showParameter = new MobileShowParameter
                {
                    ParentPageId = View.PageId,
                    FormId = "MOB_ASCImageView"
                };
                View.Session["ASCImageDict"] = _imageArgDict;
                View.ShowForm(showParameter, result =>
                {
                    if (result != null && result.ReturnData is ASCImageGetImagePageEventArgs arg1)
                    {
                        BillDetailUtils.InvokeASCImage(View, arg1);
                        return;
                    }

                    LoggerWithContext.Info(Context, "ASCImage-Callback",
                        "result is null or result.ReturnData is not ASCImageGetImagePageEventArgs");
                });
            }
        }

        /// <summary>
        /// 执行附件查看
        /// </summary>
        private void ExecAttachmentClick(MobileClientRequestEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }

            // The value is passed through as the attachment id text; blank values open nothing.
            var attachmentService = new AttachmentWrapper(View);
            var attAidsStr = e.Value.ToString();
            if (string.IsNullOrWhiteSpace(attAidsStr))
            {
                return;
            }

            attachmentService.GetAttachment(attAidsStr);
        }

        /// <summary>
        /// 小友聊天
        /// </summary>
        /// <param name="row"></param>
        private void ChatWithXt(int row)
        {
            // Negative rows and rows with no entry in the receiver map, such as detail rows, do
            // nothing.
            if (row < 0)
            {
                return;
            }

            if (!_dicReceivers.TryGetValue(row, out var receivers))
            {
                return;
            }

            // One open id starts a direct chat and several start a share with all of them
            // preselected; none does nothing.
            var xunTongOpenIds = UserXunTongServiceHelper.GetXunTongOpenIds(Context, receivers);
            switch (xunTongOpenIds.Count)
            {
                case 0:
                    return;
                case 1:
                    var jsonData1 = new JSONObject();
                    jsonData1.Put("openId", xunTongOpenIds[0]);
                    View.AddAction("chatWithXT", jsonData1);

                    break;
                default:
                {
                    var jsonData = new JSONObject();
                    jsonData.Put("shareType", "1");
                    // Sharing uses _billName, set in AfterCreateNewData, as the text.
                    jsonData.Put("text", _billName);
                    jsonData.Put("appId", "10037");
                    jsonData.Put("appName", ResManager.LoadKDString("业务审批", "002406000005068",SubSystemType.Mobile));
                    jsonData.Put("ignore", new List<string>());
                    jsonData.Put("selected", xunTongOpenIds);
                    View.AddAction("shareWithXT", jsonData);
                    break;
                }
            }
        }

        /// <summary>
        /// 底部按钮功能
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Forward and add-sign are refused unless the detail carries a true IsAllowForward or
            // IsAllowAddsign flag.
            if (e.Key.EqualsIgnoreCase("FFORWARD"))
            {
                if (!_billDetail.ContainsKey("IsAllowForward") || !_billDetail.GetBool("IsAllowForward"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许转发","002525030016387",SubSystemType.Mobile));
                    return;
                }
            }
            if (e.Key.EqualsIgnoreCase("FADDSIGN"))
            {
                if (!_billDetail.ContainsKey("IsAllowAddsign") || !_billDetail.GetBool("IsAllowAddsign"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许加签", "002406000005839",SubSystemType.Mobile));
                    return;
                }
            }

            // Builds the child form parameters from the button key before the quick-submit flag is
            // decided.
            var showParameter = GetMobileShowParameter(e.Key);
            // When QuickSubmit is on, a button among the first QuickSubmitCount menu entries gets
            // RequireQuickSubmit. With a count of 2, the third menu button gets no flag.
            if ((bool) ((JSONObject) ((JSONObject) _billDetail)["Data"])["QuickSubmit"])
            {
                var quickSubmitCount = (int) ((JSONObject) ((JSONObject) _billDetail)["Data"])["QuickSubmitCount"];
                for (var i = 0; i < quickSubmitCount && i < _tabMenuList.Count; i++)
                {
                    if (_tabMenuList[i].Key.Equals(e.Key))
                    {
                        showParameter.CustomParams.Add("RequireQuickSubmit", true.ToString());
                        break;
                    }
                }
            }

            // The child form returning "Detail" keeps this page open. Any other return closes it:
            // directly when opened from a mobile list view, through closeWebViewWithXT when the
            // entry role is "XT", and otherwise by reloading the detail.
            View.ShowForm(showParameter, res =>
            {
                if (res.ReturnData != null && res.ReturnData.ToString().EqualsIgnoreCase("Detail"))
                {
                    _gotoList = false;
                }
                else
                {
                    _gotoList = true;
                }

                // 在列表中打开，且是处理界面，则关闭界面 
                if (_gotoList && (View.ParentFormView is IMobileListView))
                {
                    View.Close();
                }
                else if (_gotoList && (Context.EntryRole.EqualsIgnoreCase("XT")))
                {
                    JSONObject jsonData = new JSONObject();
                    jsonData.Put("pageId", (View as IDynamicFormView).PageId);
                    View.AddAction("closeWebViewWithXT", jsonData);
                }
                else // 停留在当前界面，需要刷新内容
                {
                    // Reloads the detail and refreshes the view so the page shows the post-action
                    // state.
                    GetBillDetail();
                    View.Refresh();
                }
            });
        }

        /// <summary>
        /// 得到菜单
        /// </summary>
        /// <param name="btnKey"></param>
        /// <returns></returns>
        private MobileShowParameter GetMobileShowParameter(string btnKey)
        {
            // Adds the key under InstId for running and completed lists and under AssignId
            // otherwise, along with the list id, bill name and filters.
            var showParameter = new MobileShowParameter();
            if (_listFormId.EqualsIgnoreCase("MOB_WFRunningList") ||
                _listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
            {
                showParameter.CustomParams.Add("InstId", _pkValue);
            }
            else
            {
                showParameter.CustomParams.Add("AssignId", _pkValue);
            }

            showParameter.CustomParams.Add("ListFormId", _listFormId);
            showParameter.CustomParams.Add("BillName", _billName);
            MobileHelper.SetFilterParameter(_filterData, showParameter);

            // Matching ignores case. Any unmatched key is treated as an approval action: it opens
            // MOB_XWFApproval with the key as ActionResult and the menu caption as ActionName.
            switch (btnKey.ToUpper())
            {
                case "FFORWARD":
                    showParameter.FormId = "MOB_XWFForward";
                    break;
                case "FADDSIGN":
                    showParameter.FormId = "MOB_XWFAddSign";
                    break;
                case "FCANCEL":
                    showParameter.FormId = "MOB_XWFCancel";
                    break;
                case "FPATH":
                    showParameter.FormId = "MOB_WFRouterPath";
                    break;
                default:
                    showParameter.FormId = "MOB_XWFApproval";
                    showParameter.CustomParams.Add("ActionResult", btnKey);
                    showParameter.CustomParams.Add("ActionName", GetMenuValue(btnKey));
                    break;
            }

            // 异步场景
            showParameter.SyncCallBackAction = false;
            return showParameter;
        }

        /// <summary>
        /// 得到菜单名
        /// </summary>
        /// <param name="key">菜单key值</param>
        /// <returns>菜单name值</returns>
        private string GetMenuValue(string key)
        {
            // Returns an empty string when no menu item has the given key.
            var baseTabMenu = BillDetailUtils.GetTabMenuItemByKey(_tabMenuList, key);
            return baseTabMenu != null ? baseTabMenu.Caption.ToString() : "";
        }
    }
}
