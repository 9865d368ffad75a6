/*
 * Shows the detail page for one workflow task on mobile and lets the user act on it. OnInitialize
 * reads the key, list form id and custom parameter, then GetBillDetail loads the detail JSON by
 * instance id or by assignment id. AfterCreateNewData turns that JSON into header and body rows,
 * the bottom action menu, the attachment list and the forwarding fields. AfterBindData sizes and
 * shows controls from _status and the attachment count, and builds the image arguments.
 * ButtonClick opens the action forms; their callback either closes back to the list or reloads the
 * detail and refreshes.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流单据详情插件
    /// </summary>
    [Description("工作流单据详情插件")]
    public class BillDetailEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// Zero-based row in FBEntity of the "bill details" title row that CreateBody adds above
        /// the body rows; it stays -1 when no body rows exist, and EntityRowDoubleClick opens the
        /// body detail only for this row.
        /// </summary>
        protected int _entityTitleIndex = -1;
        /// <summary>
        /// Per-row formats for FBEntity, added three or four per row by CreateBody; each Row value
        /// is one-based, that is the zero-based entry index plus one.
        /// </summary>
        protected List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();
        /// <summary>
        /// Holds an instance id or an assignment id; which one depends on IsInstId and the list
        /// form id, and the same test decides how the detail, the attachments and the child form
        /// parameters use it.
        /// </summary>
        protected string _pkValue = string.Empty;
        /// <summary>
        /// Null when the service returned no detail; AfterCreateNewData then returns early and
        /// AfterBindData hides the top, detail and menu areas.
        /// </summary>
        protected JSONObject _billDetail;
        /// <summary>
        /// Count of entries the attachment service returned, set by CreateDocHead; AfterBindData
        /// sizes the attachment list from it or hides the list when it is zero.
        /// </summary>
        protected int _docCount;
        /// <summary>
        /// Filled from the open arguments in OnInitialize and copied into every child form's
        /// parameters by GetMobileShowParameter.
        /// </summary>
        protected FilterData _filterData = new FilterData();
        /// <summary>
        /// 影像参数
        /// </summary>
        private Dictionary<string, JSONObject> _imageArgDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// 列表信息标识，用于区分详情，通过哪个列表打开
        /// </summary>
        private string _listFormId = "MOB_WFTodoList";
        /// <summary>
        /// Array of available actions taken from Data.DealList; CreateTabMenu builds the bottom
        /// menu from it.
        /// </summary>
        protected JSONArray _dealList;
        /// <summary>
        /// Menu items in display order; the quick-submit check in ButtonClick relies on this order
        /// because only the first QuickSubmitCount items count as quick buttons.
        /// </summary>
        protected List<BaseTabMenu> _tabMenuList = new List<BaseTabMenu>();
        /// <summary>
        /// Set by the child form callback: false only when the child returned "Detail", which keeps
        /// the user on this page instead of closing back to the list.
        /// </summary>
        private bool _gotoList = true;
        /// <summary>
        /// Assignment status from GetAssignStatus, set only on the assignment-id path, so on the
        /// instance-id path it stays empty; AfterBindData branches on "", "0", "1" and "4".
        /// </summary>
        private string _status = string.Empty;

        /// <summary>
        /// 附件信息
        /// </summary>
        protected readonly Dictionary<string, JSONObject> AttachmentDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// Previous custparam and its parsed dictionary, both passed by reference to
        /// UpdateCustParamDict on every read of CustParamDict.
        /// </summary>
        private string _oldCustParam;
        private Dictionary<string, string> _custParamDict;


        /// <summary>
        /// Read by AfterBindData for the visibility of FTabMenuField; the CustParamDict getter
        /// clears it for message-center openings, and because GetBillDetail reads that property
        /// during OnInitialize, the flag is already set when binding happens.
        /// </summary>
        private bool _isShowBottomMenu = true;
        /// <summary>
        /// Raw "custparam" string from the open arguments; empty when none was given.
        /// </summary>
        private string _custparam = string.Empty;

        #region 属性

        /// <summary>客户端传过来的参数</summary>
        protected Dictionary<string, string> CustParamDict
        {
            // Reading the property has side effects: it refreshes the cached dictionary and may
            // hide the bottom menu.
            get
            {
                MobWorkflowBillDetailProvider.UpdateCustParamDict(_custparam, ref _oldCustParam, ref _custParamDict);
                // 插件订阅的是消息中心的时候隐藏底部的菜单栏，但是这个时候已经走完BillDetailProvider.Provider()
                if (MobWorkflowBillDetailProvider.IsMsgForm(_custParamDict))
                {
                    _isShowBottomMenu = false;
                }
                return _custParamDict;
            }
        }

        #endregion
        /// <summary>
        /// Order matters here: _listFormId and _custparam must be set before GetBillDetail, because
        /// it uses them to choose between the instance-id and assignment-id loads.
        /// </summary>
        public override void OnInitialize(Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            // The cast yields null for a non-mobile open parameter, and _pkValue then stays empty.
            var mfv = View.OpenParameter as MobileOpenParameter;
            // 获取当前对象的主键
            if (mfv != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(mfv.PkValue))
            {
                _pkValue = mfv.PkValue as string;
            }
            // Without a "ListFormId" argument the page behaves as if opened from the to-do list.
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }
            object custparam = e.Paramter.GetCustomParameter("custparam");
            if (custparam != null)
            {
                _custparam = custparam.ToString();
            }

            // Fills _filterData from the open arguments so GetMobileShowParameter can pass the
            // same filter on to child forms.
            MobileHelper.GetFilterParameter(ref _filterData, e);
            //获取单据详情
            GetBillDetail();
        }

        /// <summary>
        /// Runs after OnInitialize has loaded _billDetail; with no detail nothing is built and
        /// AfterBindData hides the page content.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            if (_billDetail == null)
            {
                return;
            }
            //创建单据头
            CreateBody();
            //创建处理过程
            CreateDeal();
            //创建附件列表
            CreateDocHead();

            // CreateBody already applies the formats when a DocBody exists; this call also covers
            // the header-only case.
            View.GetControl<MobileListViewControl>("FBEntity").setFormat(_formatCondition);
            View.UpdateView("FBEntity");

            string formName = "";
            string billNo = "";
            _billDetail.TryGetValue<string>("FormName", "", out formName);
            _billDetail.TryGetValue<string>("BillNo", "", out billNo);
            // The title is the form name followed directly by the bill number, e.g. "Purchase
            // Order" and "PO0001" give "Purchase OrderPO0001"; GetMobileShowParameter later passes
            // this value on as BillName.
            Model.SetValue("FBillName", string.Format("{0}{1}", formName, billNo));
            View.UpdateView("FBillName");
            //获取处理意见
            QueryBuilderParemeter pm = new QueryBuilderParemeter();
            // Looks up the assignment records for this key that were received by the current user,
            // to show who forwarded the task and with what result and opinion.
            pm.FormId = "WF_AssignmentBill";
            pm.SelectItems.Add(new SelectorItemInfo("FASSIGNID"));
            pm.SelectItems.Add(new SelectorItemInfo("FSENDERID"));
            pm.SelectItems.Add(new SelectorItemInfo("FCREATETIME"));
            pm.SelectItems.Add(new SelectorItemInfo("FPRERESULTNAME"));
            pm.SelectItems.Add(new SelectorItemInfo("FPREDISPOSITION"));
            // Single quotes in the key are doubled before being placed in the literal, e.g. a'b
            // becomes a''b, and a null key becomes an empty string.
            pm.FilterClauseWihtKey = string.Format("FASSIGNID ='{0}' AND FReceiverId = {1}", (_pkValue ?? string.Empty).Replace("'", "''"), Context.UserId);
            var dy = QueryServiceHelper.GetDynamicObjectCollection(Context, pm);
            // Only the first returned record is used.
            if (dy != null && dy.Count > 0)
            {
                var senderId = !ObjectUtils.IsNullOrEmpty(dy[0]["FSENDERID"]) ? dy[0]["FSENDERID"].ToString() : string.Empty;
                //  转发时显示转出结果
                var prearesult = !ObjectUtils.IsNullOrEmpty(dy[0]["FPRERESULTNAME"]) ? dy[0]["FPRERESULTNAME"].ToString() : string.Empty;
                //  转发时显示转出意见
                var assignDisposition = !ObjectUtils.IsNullOrEmpty(dy[0]["FPREDISPOSITION"]) ? dy[0]["FPREDISPOSITION"].ToString() : string.Empty;
                //  获取转出人名称
                var meta = MetaDataServiceHelper.Load(Context, "SEC_User", true) as FormMetadata;
                var businessInfo = meta.BusinessInfo;
                List<SelectorItemInfo> selectorItemInfo = new List<SelectorItemInfo>();
                selectorItemInfo.Add(new SelectorItemInfo("FUserAccount"));
                selectorItemInfo.Add(new SelectorItemInfo("FName"));
                OQLFilter oQLFilter = new OQLFilter();
                // Loads the sender's user record by id; when the sender id is empty, the load on
                // the next lines is skipped and the array stays null.
                string str = $"FUSERID = {senderId}";
                oQLFilter.Add(new OQLFilterHeadEntityItem
                {
                    EntityKey = "FBillHead",
                    FilterString = str
                });
                DynamicObject[] array = string.IsNullOrEmpty(senderId) ? null : BusinessDataServiceHelper.Load(Context, businessInfo, selectorItemInfo, oQLFilter);
                if (array != null && array.Length > 0)
                {
                    // The user's Name value, not the account, is what ends up in FSENDERID.
                    var userAccount = !ObjectUtils.IsNullOrEmpty(array[0]["Name"]) ? array[0]["Name"].ToString() : string.Empty;
                    this.Model.SetValue("FSENDERID", userAccount);
                    this.Model.SetValue("FPRERESULTNAME", prearesult);
                    this.Model.SetValue("FPREDISPOSITION", assignDisposition);
                    // The forwarding fields are written only when the sender's user record was
                    // found; otherwise they keep their defaults.
                    View.UpdateView();
                }
            }
        }

        /// <summary>
        /// The position, image, attachment and image-view keys are handled here and return; the
        /// forward and add-sign keys pass a permission check first; every other key falls through
        /// to open an action form.
        /// </summary>
        public override void ButtonClick(Core.DynamicForm.PlugIn.Args.ButtonClickEventArgs e)
        {
            //更多处理
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMorePosition"))
            {
                // Toggles the position area and resizes the entity list in the opposite direction,
                // e.g. with a layout height of 300 the list becomes 326 when the area hides and
                // 295 when it shows.
                bool isShow = View.GetControl("FPositionLayout").Visible;
                int entityHeight = int.Parse(View.LayoutInfo.GetAppearance("FBEntity").Height.ToString());
                int moreHeight = int.Parse(View.LayoutInfo.GetAppearance("FTopMore").Height.ToString());
                var height = isShow ? (entityHeight + 26) : (entityHeight - 5);
                View.GetControl("FBEntity").SetCustomPropertyValue("height", height);
                View.GetControl("FPositionLayout").Visible = !isShow;
                return;
            }
            //查看影像
            if (StringUtils.EqualsIgnoreCase(e.Key, "FIMG"))
            {
                // FIMG returns here so that it never reaches the action-form code below.
                return;
            }
            //查看附件信息
            if (StringUtils.EqualsIgnoreCase(e.Key, "FATTACH"))
            {
                // Toggles the attachment list each time it is pressed.
                View.GetControl("FDocList").Visible = !View.GetControl("FDocList").Visible;
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FViewImage"))
            {
                // _imageArgDict is filled in AfterBindData; an empty dictionary means no image
                // parameters were built for this bill.
                if (_imageArgDict.IsEmpty())
                {
                    View.ShowErrMessage(ResManager.LoadKDString("未配置影像参数。", "002406000005270", SubSystemType.WF), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Advise);
                    return;
                }

                // With exactly one entry the image is opened directly from its "ASCImageArgs"
                // value; if that value is missing, only a log line is written.
                if (_imageArgDict.Count == 1)
                {
                    var imageArg = _imageArgDict.Values.FirstOrDefault();
                    var asArg = imageArg.Get("ASCImageArgs") as ASCImageGetImagePageEventArgs;
                    if (asArg != null)
                    {
                        BillDetailUtils.InvokeASCImage(View, asArg);
                        return;
                    }
                    LoggerWithContext.Info(View.Context, "ASCImage-NoArgs", $"Count : {_imageArgDict.Count}, Arg : null");

                    return;
                }

                // With several entries a chooser form gets the whole dictionary through the
                // session key "ASCImageDict", and the callback opens whichever arguments it
                // returns.
                MobileShowParameter showParam = new MobileShowParameter();
                showParam.ParentPageId = View.PageId;
                showParam.FormId = "MOB_ASCImageView";
                View.Session["ASCImageDict"] = _imageArgDict;
                View.ShowForm(showParam, (result) =>
                {
                    if (result != null && result.ReturnData is ASCImageGetImagePageEventArgs asArg)
                    {
                        BillDetailUtils.InvokeASCImage(View, asArg);
                        return;
                    }
                    LoggerWithContext.Info(View.Context, "ASCImage-Callback", "result is null or result.ReturnData is not ASCImageGetImagePageEventArgs");
                });
                return;
            }

            //转发、加签按钮，先根据流程配置判断有没有操作权限
            if (StringUtils.EqualsIgnoreCase(e.Key, "FFORWARD"))
            {
                // A missing flag is treated the same as false, so forwarding is allowed only when
                // the detail explicitly contains IsAllowForward set to true.
                if (!_billDetail.ContainsKey("IsAllowForward") || !_billDetail.GetBool("IsAllowForward"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许转发", "002525030016387", SubSystemType.WF), "");
                    return;
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FADDSIGN"))
            {
                // Same rule for add-sign: the IsAllowAddsign flag must be present and true,
                // otherwise the user gets a message and no form opens.
                if (!_billDetail.ContainsKey("IsAllowAddsign") || !_billDetail.GetBool("IsAllowAddsign"))
                {
                    View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许加签", "002406000005839", SubSystemType.WF), "");
                    return;
                }
            }

            //构建要跳转的参数
            var competedFormShow = GetMobileShowParameter(e.Key);
            // 如果是快捷提交按钮，传递标识，强制要求，并且显示指定个数菜单
            if ((bool)((JSONObject)_billDetail["Data"])["QuickSubmit"])
            {
                var quickBtnCount = (int)((JSONObject)_billDetail["Data"])["QuickSubmitCount"];
                for (int i = 0; i < quickBtnCount && i < _tabMenuList.Count; i++)
                {
                    if (_tabMenuList[i].Key.Equals(e.Key))
                    {
                        // 该标识为true时，需强制输入处理意见
                        competedFormShow.CustomParams.Add("RequireQuickSubmit", true.ToString());
                        break;
                    }
                }
            }

            // The child form returning "Detail" keeps the user on this page; any other result,
            // including null, counts as going back to the list.
            View.ShowForm(competedFormShow, (FormResult res) =>
            {
                if (res.ReturnData != null && StringUtils.EqualsIgnoreCase(res.ReturnData.ToString(), "Detail"))
                {
                    _gotoList = false;
                }
                else
                {
                    _gotoList = true;
                }

                // Closing goes straight back to the list only when this page was opened from a
                // mobile list view; otherwise the page stays open.
                if (_gotoList && View.ParentFormView != null && View.ParentFormView is IMobileListView)
                {
                    //返回列表详情，直接返回列表,
                    View.Close();
                }
                else
                {
                    // For the XT entry role the web view is closed through a client action and
                    // nothing is reloaded.
                    if (StringUtils.EqualsIgnoreCase(Context.EntryRole, "XT"))
                    {
                        // 关闭详情界面的弹窗，并结束当前详情界面的路由
                        JSONObject arg = new JSONObject();
                        arg.Put("pageId", View.PageId);
                        View.AddAction("closeWebViewWithXT", arg);
                        return;
                    }

                    //重新获取单据详情，刷新界面
                    GetBillDetail();
                    View.Refresh();
                }
            });
        }

        /// <summary>
        /// The entity list height depends on _status, e.g. with a layout height of 300 and a
        /// top-more height of 40 it becomes 353 for "", 295 for "0" (which also shows the top-more
        /// bar) and 340 for "1".
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            View.GetControl("FTabMenuField").Visible = _isShowBottomMenu;
            View.GetControl("FDocList").Visible = false;
            View.GetControl("FTopMore").Visible = false;
            int entityHeight = int.Parse(View.LayoutInfo.GetAppearance("FBEntity").Height.ToString());
            int moreHeight = int.Parse(View.LayoutInfo.GetAppearance("FTopMore").Height.ToString());
            if (_status == "")
            {
                View.GetControl("FBEntity").SetCustomPropertyValue("height", entityHeight + moreHeight + 13);
            }
            if (_status == "0")
            {
                View.GetControl("FTopMore").Visible = true;
                View.GetControl("FBEntity").SetCustomPropertyValue("height", entityHeight - 5);

            }
            if (_status == "1")
            {
                View.GetControl("FBEntity").SetCustomPropertyValue("height", entityHeight + moreHeight);
            }

            //单据详情为NULL
            if (_billDetail == null)
            {
                View.GetControl("FTop").SetCustomPropertyValue("visible", false);
                View.GetControl("FDetailLayout").SetCustomPropertyValue("visible", false);
                View.GetControl("FTabMenuField").SetCustomPropertyValue("visible", false);
            }
            else
            {
                //创建附件列表超过3条将设置FDocEntity的高度超出，导致界面效果凌乱，这里重设置高度
                if (_docCount > 0)
                {
                    // Each attachment row is 31 high minus one overall, and the list adds 25 for
                    // its header, e.g. 3 attachments give 92 and 117.
                    var height = _docCount * 31 - 1;
                    View.GetControl("FDocEntity").SetCustomPropertyValue("height", height);
                    View.GetControl("FDocList").SetCustomPropertyValue("height", height + 25);
                    View.GetControl("FLableValue").SetCustomPropertyValue("value", _docCount);
                }
                else
                {
                    View.GetControl("FDocList").Visible = false;
                    // With no attachments, both the list and the button that toggles it are
                    // hidden.
                    View.GetControl("FATTACH").SetCustomPropertyValue("visible", false);
                }
                View.UpdateView("FLableValue");
                View.GetControl("FerrLable").SetCustomPropertyValue("visible", false);

            }
            //已前加签后显示菜单
            if (_status == "4")
            {
                // The existing message comes with hiding the bottom menu, so the user cannot act
                // while the task waits for the pre-added signer.
                View.ShowMessage(ResManager.LoadKDString("该任务已前加签，待前加签人员处理。", "002406000003969", SubSystemType.WF), Core.DynamicForm.MessageBoxType.Advise);
                View.GetControl("FTabMenuField").SetCustomPropertyValue("visible", false);
            }

            // 构建影像参数
            if (_billDetail != null)
            {
                // The image area starts hidden and empty on every bind and is shown again only
                // when arguments are built below.
                _imageArgDict.Clear();
                View.GetControl("FFlowLayout21").SetCustomPropertyValue("visible", false);
                View.GetControl("FViewImage").SetCustomPropertyValue("visible", false);
                // Image viewing needs the FUseImageSystem system parameter to equal "True",
                // compared without regard to case; otherwise the method logs the reason and ends
                // here.
                var enableAsc = SystemParameterServiceHelper.GetParamter(View.Context, 0L, 0L, "ASC_SysParameter", "FUseImageSystem", 0L);
                if (enableAsc == null || !StringUtils.EqualsIgnoreCase(enableAsc.ToString(), true.ToString()))
                {
                    LoggerWithContext.Info(View.Context, "ASCImage-Config", ResManager.LoadKDString("未启用共享中心查看影像。", "002406000005840", SubSystemType.WF));
                    return;
                }

                // No image arguments are built for the running list.
                if (!StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList"))
                {
                    // The detail's AssignId is preferred and the page key is the fallback, since
                    // the key may be an instance id.
                    string sAssignId = _billDetail.ContainsKey("AssignId") ? _billDetail.Get("AssignId").ToString() : _pkValue;
                    var formId = _billDetail.Get("FormId").ToString();
                    var data = (DynamicObject)_billDetail.Get("BillData");
                    var billId = data["Id"].ToString();
                    _imageArgDict = BillDetailUtils.GetImageArgDict(View, formId, sAssignId, data);
                    if (_imageArgDict != null && _imageArgDict.Count > 0)
                    {
                        View.GetControl("FFlowLayout21").SetCustomPropertyValue("visible", true);
                        View.GetControl("FViewImage").SetCustomPropertyValue("visible", true);
                    }
                }
            }
        }

        /// <summary>
        /// 单据体行双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // FDocEntity opens the selected attachment, and FBEntity opens the body detail only
            // when its title row is double-clicked.
            base.EntityRowDoubleClick(e);

            if (StringUtils.EqualsIgnoreCase(e.Key, "FDocEntity"))
            {
                var entityObjects = View.Model.GetEntityDataObject(View.BillBusinessInfo.GetEntity("FDocEntity"));
                if (entityObjects != null && entityObjects.Count > 0)
                {
                    // All attachment ids are gathered in row order so the viewer gets the full
                    // list together with the selected one.
                    List<string> fileIdList = new List<string>();
                    foreach (var item in entityObjects)
                    {
                        var fileId = item["FId"].ToString();
                        fileIdList.Add(fileId);
                    }

                    //获取附件信息
                    if (!AttachmentDict.TryGetValue(e.Row.ToString(), out var attachmentInfo))
                    {
                        return;
                    }
                    if (!attachmentInfo.TryGetValue("AttName", string.Empty, out var fileName) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
                    {
                        return;
                    }
                    // 获取附件的后缀名
                    var extName = BillDetailUtils.GetExtName(fileName);
                    // Files without an extension are refused with a message before any download is
                    // tried.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(extName))
                    {
                        var msg = ResManager.LoadKDString("无法打开没有后缀名的文件","002406030032973", SubSystemType.WF);
                        View.ShowMessage(msg, Kingdee.BOS.Core.DynamicForm.MessageBoxType.Advise);
                        return;
                    }

                    // 获取选中的附件id
                    var selId = ((DynamicObject)entityObjects[e.Row - 1])["FId"].ToString();

                    // new一个对象获取附件
                    var wrapper = new AttachmentWrapper(View);
                    wrapper.GetAttachment(fileIdList, selId);
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FBEntity"))
            {
                // Only the body title row opens the detail: with _entityTitleIndex 5, only e.Row 6
                // passes, because e.Row is one-based.
                if (e.Row == -1 || e.Row - 1 != _entityTitleIndex)
                {
                    return;
                }

                var showParam = new MobileShowParameter();
                showParam.FormId = "MOB_WFBillEntityDetail";
                showParam.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.SlideRight;
                showParam.ParentPageId = View.PageId;
                var data = _billDetail.Get("Data") as JSONObject;
                var docBody = data.Get("DocBody") as JSONObject;
                // The body table reaches the detail form through the session key "BillEntityData",
                // not through the show parameter.
                View.Session["BillEntityData"] = docBody;
                View.ShowForm(showParam);
            }
        }

        /// <summary>
        /// 获取要传递的参数
        /// </summary>
        /// <param name="btnKey"></param>
        /// <returns></returns>
        private MobileShowParameter GetMobileShowParameter(string btnKey)
        {
            // Builds the child form parameters for a menu or button key, including the key, source
            // list, bill title, filter and target form.
            MobileShowParameter competedFormShow = new MobileShowParameter();

            // InstId、待办或者已办列表 传入InstId，待阅列表传AssignId
            if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict)
                || StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList")
                || StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList")
                )
            {
                competedFormShow.CustomParams.Add("InstId", _pkValue);
            }
            else
            {
                competedFormShow.CustomParams.Add("AssignId", _pkValue);
            }

            competedFormShow.CustomParams.Add("ListFormId", _listFormId);

            // FBillName is filled in AfterCreateNewData, so this assumes the page has been built.
            competedFormShow.CustomParams.Add("BillName", this.Model.GetValue("FBillName").ToString());

            MobileHelper.SetFilterParameter(_filterData, competedFormShow);

            //处理多表单转发
            switch (btnKey.ToUpper())
            {
                case "FFORWARD":
                    competedFormShow.FormId = "MOB_WFForward";
                   break;

                case "FADDSIGN":
                    competedFormShow.FormId = "MOB_WFAddSign";
                    break;

                case "FCANCEL":
                    competedFormShow.FormId = "MOB_WFCancel";
                    break;

                case "FPATH":
                    competedFormShow.FormId = "MOB_WFRouterPath";
                    break;

                default:
                    competedFormShow.FormId = "MOB_WFApproval";
                    // For approval actions the button key becomes ActionResult and its menu text
                    // becomes ActionName; a key missing from the menu gives an empty name.
                    competedFormShow.CustomParams.Add("ActionResult", btnKey);
                    competedFormShow.CustomParams.Add("ActionName", GetMenuValue(btnKey));
                    break;
            }
            // SyncCallBackAction is set to false on every returned parameter, whichever form is
            // targeted.
            competedFormShow.SyncCallBackAction = false;
            return competedFormShow;
        }

        /// <summary>
        /// 创建菜单
        /// </summary>
        /// <param name="assignResul"></param>
        private void CreateTabMenu(string assignResul)
        {
            // ShowCount sets how many items count as quick items, but ShowDefaultItem false forces
            // it to zero.
            int quickCount = (int)((JSONObject)_billDetail["Data"])["ShowCount"];
            bool showDefItem = (bool)((JSONObject)_billDetail["Data"])["ShowDefaultItem"];
            if (!showDefItem)
            {
                quickCount = 0;
            }
            _tabMenuList = BillDetailUtils.BuildTabMenuData(_dealList, _listFormId, assignResul, quickCount, _status);
            // The menu is serialized to text and set as the control's value.
            string resultStr = BaseMenuManager.ParseToString(_tabMenuList);
            View.GetControl("FTabMenuField").SetCustomPropertyValue("value", resultStr);
        }

        /// <summary>
        /// 获取菜单文本
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetMenuValue(string key)
        {
            // Returns the menu item's display text, or an empty string when no item has the key.
            BaseTabMenu menuItem = BillDetailUtils.GetTabMenuItemByKey(_tabMenuList, key);
            if (menuItem != null)
            {
                return menuItem.Value;
            }
            return "";
        }

        /// <summary>
        /// 获取单据详情
        /// </summary>
        private void GetBillDetail()
        {
            // Instance ids load with mode 2, and assignment ids load with mode 1 and also fetch
            // the current user's assignment status.
            if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict)
                || StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList")
                || StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList")
                )
            {
                _billDetail = MobileServiceHelper.GetBillDetail(Context, _pkValue, 2);
            }
            else
            {
                _billDetail = MobileServiceHelper.GetBillDetail(Context, _pkValue, 1);
                _status = MobileServiceHelper.GetAssignStatus(Context, Context.UserId, _pkValue);
            }
            string assignResul = string.Empty;
            if (_billDetail != null)
            {
                _billDetail.TryGetValue<string>("AssignResult", "", out assignResul);
            }
        }

        /// <summary>
        /// 创建单据体
        /// </summary>
        private void CreateBody()
        {
            // Flattens the detail into FBEntity rows of title and value: first one row per header
            // field, then an optional title row, then one row per column of each body record.
            int int_Row = 0;
            //处理单据头
            JSONArray docHeaderTH = (JSONArray)((JSONObject)((JSONObject)_billDetail["Data"])["DocHeader"])["THeader"];
            JSONArray docHeaderTB = (JSONArray)((JSONObject)((JSONObject)_billDetail["Data"])["DocHeader"])["TBody"];
            for (int i = 0; i < docHeaderTH.Count; i++)
            {
                // The row count before the new row is created is the new row's zero-based index;
                // formats use that index plus one.
                int_Row = Model.GetEntryRowCount("FBEntity");
                Model.CreateNewEntryRow("FBEntity");
                Model.SetValue("FBTitle", docHeaderTH[i], int_Row);
                Model.SetValue("FBValue", docHeaderTB[i], int_Row);

                _formatCondition.Add(new MobileFormatCondition()
                {
                    Key = "FDivide",
                    BackColor = "224,224,224",
                    Row = int_Row + 1
                });
                _formatCondition.Add(new MobileFormatCondition()
                {
                    Key = "FBRowD",
                    BackColor = "255,255,255",
                    Row = int_Row + 1
                });
                _formatCondition.Add(new MobileFormatCondition()
                {
                    Key = "FBTitle",
                    ForeColor = "0,0,0",
                    Row = int_Row + 1
                });
            }

            JSONObject blobody = null;
            // DocBody is optional, and when it is absent only header rows are built.
            if ((_billDetail["Data"] as JSONObject).TryGetValue<JSONObject>("DocBody", null, out blobody))
            {
                JSONArray docTableTH = (JSONArray)blobody["THeader"];
                JSONArray docTableTB = (JSONArray)blobody["TBody"];
                //添加单据体标题
                if (docTableTB.Count > 0)
                {
                    int_Row = Model.GetEntryRowCount("FBEntity");
                    Model.CreateNewEntryRow("FBEntity");
                    Model.SetValue("FBTitle", ResManager.LoadKDString("单据明细", "002406000002689", SubSystemType.WF), int_Row);
                    Model.SetValue("FBValue", "> ", int_Row);
                    _entityTitleIndex = int_Row;

                    _formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FDivide",
                        BackColor = "224,224,224",
                        Row = int_Row + 1
                    });
                    _formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FBRowD",
                        BackColor = "115,208,241",
                        Row = int_Row + 1
                    });
                    _formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FBTitle",
                        ForeColor = "255,255,255",
                        Row = int_Row + 1
                    });
                    _formatCondition.Add(new MobileFormatCondition()
                    {
                        Key = "FBValue",
                        ForeColor = "255,255,255",
                        Row = int_Row + 1
                    });
                }

                // Each body record becomes one row per column, e.g. 2 columns and 3 records add 6
                // rows; the last column of each record gets a blue divider that separates one
                // record from the next.
                for (int j = 0; j < docTableTB.Count; j++)
                {
                    for (int i = 0; i < docTableTH.Count; i++)
                    {
                        int_Row = Model.GetEntryRowCount("FBEntity");
                        Model.CreateNewEntryRow("FBEntity");
                        Model.SetValue("FBTitle", docTableTH[i], int_Row);
                        Model.SetValue("FBValue", ((JSONArray)docTableTB[j])[i], int_Row);
                        //分隔线设置
                        if (i == docTableTH.Count - 1)
                        {
                            _formatCondition.Add(new MobileFormatCondition()
                            {
                                Key = "FDivide",
                                BackColor = "115,208,241",
                                Row = int_Row + 1
                            });
                        }
                        else
                        {
                            _formatCondition.Add(new MobileFormatCondition()
                            {
                                Key = "FDivide",
                                BackColor = "224,224,224",
                                Row = int_Row + 1
                            });
                        }
                        _formatCondition.Add(new MobileFormatCondition()
                        {
                            Key = "FBRowD",
                            BackColor = "255,255,255",
                            Row = int_Row + 1
                        });
                        _formatCondition.Add(new MobileFormatCondition()
                        {
                            Key = "FBTitle",
                            ForeColor = "0,0,0",
                            Row = int_Row + 1
                        });
                        _formatCondition.Add(new MobileFormatCondition()
                        {
                            Key = "FBValue",
                            ForeColor = "0,0,0",
                            Row = int_Row + 1
                        });
                    }
                }

                View.GetControl<MobileListViewControl>("FBEntity").setFormat(_formatCondition);
                View.UpdateView("FBEntity");
            }

        }

        private void CreateDeal()
        {
            // The completed list gets no action menu, so _dealList stays unset and _tabMenuList
            // stays empty.
            if (StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList"))
            {
                return;
            }
            _dealList = (JSONArray)((JSONObject)_billDetail["Data"])["DealList"];
            string assignResul = string.Empty;
            _billDetail.TryGetValue<string>("AssignResult", "", out assignResul);
            CreateTabMenu(assignResul);
        }

        /// <summary>
        /// 创建附件列表
        /// </summary>
        private void CreateDocHead()
        {
            // Fills FDocEntity with one row per named attachment, stores each attachment under its
            // one-based row text, and picks the icon from the file extension.
            JSONObject doc = new JSONObject();
            List<MobileFormatCondition> formatConditions = new List<MobileFormatCondition>();
            // With an empty key nothing is loaded, and _docCount keeps its earlier value.
            if (!string.IsNullOrWhiteSpace(_pkValue))
            {
                // Attachments are loaded by instance id or by assignment id using the same test as
                // GetBillDetail.
                if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict)
                    || StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList")
                    || StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList")
                    )
                {
                    doc = MobileServiceHelper.GetAttachmentListByInstId(Context, _pkValue);
                }
                else
                {
                    doc = MobileServiceHelper.GetAttachmentList(Context, _pkValue);
                }

                JSONArray doData = (JSONArray)doc["Data"];
                for (int i = 0; i < doData.Count; i++)
                {
                    JSONObject doAttachment = (JSONObject)doData[i];
                    // The index is read before a row is created, so entries with blank names are
                    // skipped without leaving empty rows.
                    var int_Row = Model.GetEntryRowCount("FDocEntity");
                    string filename = doAttachment["AttName"] == null ? string.Empty : doAttachment["AttName"].ToString();
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filename))
                    {
                        Model.CreateNewEntryRow("FDocEntity");
                        Model.SetValue("FId", doAttachment["AttID"], int_Row);
                        Model.SetValue("FDTitle", filename, int_Row);
                        // The size is shown with a KB suffix, e.g. an AttSize of 120 shows
                        // "120KB".
                        Model.SetValue("FDValue", $"{ doAttachment["AttSize"]}KB", int_Row);
                        //获取附件的后缀名
                        var extName = BillDetailUtils.GetExtName(filename);
                        //记录附件信息
                        AttachmentDict[(int_Row + 1).ToString()] = doAttachment;
                        //图片格式设置
                        if (AttachmentWrapper.IsImage(extName))
                        {
                            formatConditions.Add(new MobileFormatCondition()
                            {
                                Key = "FImg",
                                ImageKey = "WFAttachPicFlag.png",
                                Row = int_Row + 1
                            });
                        }
                        else
                        {
                            formatConditions.Add(new MobileFormatCondition()
                            {
                                Key = "FImg",
                                ImageKey = "WFAttachFlag.png",
                                Row = int_Row + 1
                            });
                        }
                    }
                }
                // Attachment icons use their own format list, separate from _formatCondition.
                View.GetControl<MobileListViewControl>("FDocEntity").setFormat(formatConditions);
                View.UpdateView("FDocEntity");
                // The count is the number of entries the service returned.
                _docCount = doData.Count;
            }
        }
    }
}
