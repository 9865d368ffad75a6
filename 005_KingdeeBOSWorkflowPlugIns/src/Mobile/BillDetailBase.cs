/*
 * Runs a mobile workflow bill-detail page. OnInitialize reads the opening parameters, fixes the
 * assignment id, instance id and list form, and then fetches the bill detail JSON from the
 * workflow service. AfterCreateNewData builds the body, the bottom tab menu and the attachment
 * list from that JSON. AfterBindData sizes or hides those controls. ButtonClick uses the tab menu
 * built earlier to open a forward, add-sign, cancel, routing-path or approval form, and the
 * callback closes or refreshes this page. The choice between instance id and assignment id is made
 * by one repeated test in loading, attachments and button handling, so those places must stay in
 * step.
 */
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流详情基类插件")]
    public abstract class BillDetailBase : AbstractMobilePlugin
    {


        /// <summary>
        /// To-do assignment id. It is the lookup key whenever the page is not in instance mode.
        /// </summary>
        protected string _assignId = string.Empty;
        protected string _instId = string.Empty; // 流程实例ID
        protected string _pkValue = string.Empty;
        /// <summary>
        /// Default list form. A ListFormId custom parameter replaces it in OnInitialize. Several
        /// methods compare it with the running and completed lists to choose instance mode.
        /// </summary>
        protected string _listFormId = "MOB_WFTodoList";

        /// <summary>
        /// Detail JSON from the workflow service. When it is null, AfterCreateNewData builds
        /// nothing and AfterBindData hides the main layout.
        /// </summary>
        protected JSONObject _billDetail;
        /// <summary>
        /// Attachment count returned by CreateDocHead. AfterBindData reads it to size or hide the
        /// attachment list.
        /// </summary>
        protected int _docCount;
        /// <summary>
        /// Taken from Data.DealList. It is the source of the bottom menu items.
        /// </summary>
        protected JSONArray _dealList;


        protected List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();
        /// <summary>
        /// Built by CreateTabMenu. ButtonClick looks up keys and their values here, so the list is
        /// empty until AfterCreateNewData has run with a loaded detail.
        /// </summary>
        protected List<BaseTabMenu> _tabMenuList = new List<BaseTabMenu>();

        /// <summary>
        /// 单据FormId
        /// </summary>
        protected string _formId = string.Empty;

        /// <summary>
        /// 单据ID
        /// </summary>
        protected string _billId = string.Empty;

        /// <summary>
        /// 待办状态
        /// </summary>
        protected string _status = string.Empty;

        /// <summary>
        /// Filter parameters read from the opening arguments. They are forwarded to every form
        /// opened from a menu button.
        /// </summary>
        protected FilterData _filterData = new FilterData();

        /// <summary>
        /// key 附件ID，value 附件原始数据
        /// </summary>
        protected readonly Dictionary<string, JSONObject> AttachmentDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// The CustParamDict getter clears this flag for message forms. AfterBindData applies it to
        /// the bottom menu visibility.
        /// </summary>
        private bool _isShowBottomMenu = true;
        private string _custparam = string.Empty;
        /// <summary>
        /// The last raw parameter string and its parsed dictionary. Both are passed by reference to
        /// UpdateCustParamDict together with the current _custparam.
        /// </summary>
        private string _oldCustParam;
        private Dictionary<string, string> _custParamDict;
        protected Dictionary<string, string> CustParamDict
        {
            get
            {
                // Each read updates the cached fields by reference and may also switch off the
                // bottom menu. The getter therefore has side effects and should be read only after
                // OnInitialize has copied custparam.
                MobWorkflowBillDetailProvider.UpdateCustParamDict(_custparam, ref _oldCustParam, ref _custParamDict);
                //消息列表打开时不显示底部菜单
                if (MobWorkflowBillDetailProvider.IsMsgForm(_custParamDict))
                {
                    _isShowBottomMenu = false;
                }
                return _custParamDict;
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Only mobile open parameters carry the primary key. For any other parameter type,
            // para is null and _pkValue keeps its initial value.
            MobileOpenParameter para = this.View.OpenParameter as MobileOpenParameter; // 手机端是MobileOpenParameter

            if ((para != null) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(para.PkValue))
            {
                _pkValue = para.PkValue as string;
            }

            object o1 = e.Paramter.GetCustomParameter("custparam");
            if (o1 != null)
            {
                _custparam = o1.ToString();
            }
            
            // This call comes after _custparam is set so that CustParamDict parses the received
            // value. isDistribute reports whether the page was opened through distribution.
            MobWorkflowBillDetailProvider.SetDistributionParam(e.Paramter,CustParamDict, out var isDistribute);
            //分发过来的参数赋值给Assignid,如果没有给InstId则按照列表是否有InstId来设置
            //立即审批超链接分发过来不带流程实例的参数，但是会带有登录用户的待办id
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                _assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }

            // A distributed link may carry only an assignment id. When the list counts as
            // instance-based, that id is stored as InstId on the view's open parameters.
            if (isDistribute == true && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(_assignId) && e.Paramter.GetCustomParameter("InstId") == null)
            {
                if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict))
                {
                    this.View.OpenParameter.SetCustomParameter("InstId", _assignId);
                }
            }

            if (e.Paramter.GetCustomParameter("InstId") != null)
            {
                _instId = e.Paramter.GetCustomParameter("InstId").ToString();
            }

            // ListFormId is read after the instance checks above, so those checks still compare
            // against the default list form.
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();//明细界面除了处理待办之外还有可能来自已办、通知消息业务等
            }

            // Filter data is captured here so ButtonClick can pass it on to the forms it opens.
            MobileHelper.GetFilterParameter(ref _filterData, e);
            // This call must come last, because it picks _instId or _assignId based on
            // _listFormId, which is only final at this point.
            GetBillDetail();
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // When loading failed, nothing is built and AfterBindData hides the layout.
            if (_billDetail != null)
            {
                // Order matters. The subclass body comes first, then CreateDeal builds the tab
                // menu that ButtonClick relies on, then CreateDocHead sets _docCount for
                // AfterBindData.
                OnCreateBody();
                CreateDeal();
                CreateDocHead();
                string formName = string.Empty;
                string docCode = string.Empty;

                _billDetail.TryGetValue("FormName", String.Empty, out formName);
                _billDetail.TryGetValue("BillNo", String.Empty, out docCode);
                // The form name and bill number are joined with no separator. For example, "Order"
                // and "A001" give "OrderA001". A missing key contributes an empty string.
                this.Model.SetValue("FBillName", formName + docCode);
                this.View.UpdateView("FBillName");
            }
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The image key is ignored.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FIMG"))
            {
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Key, "FATTACH"))//点击“附件”菜单
            {
                // The attachment menu only toggles the list's visibility.
                this.View.GetControl("FDocList").Visible = !this.View.GetControl("FDocList").Visible;
                return;
            }

            // Only keys found in the built tab menu, plus the fixed path key, open a follow-up
            // form. Any other key falls through with no action.
            if (IsTabMenuKey(e.Key) || StringUtils.EqualsIgnoreCase(e.Key, "FPATH"))
            {
                // Forward and add-sign are refused unless the detail sets the matching flag to
                // true. A missing flag is treated as not allowed.
                if (StringUtils.EqualsIgnoreCase(e.Key, "FFORWARD"))
                {
                    if (!_billDetail.ContainsKey("IsAllowForward") || !_billDetail.GetBool("IsAllowForward"))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许转发", "002525030016387", SubSystemType.MOB));
                        return;
                    }
                }

                if (StringUtils.EqualsIgnoreCase(e.Key, "FADDSIGN"))
                {
                    if (!_billDetail.ContainsKey("IsAllowAddsign") || !_billDetail.GetBool("IsAllowAddsign"))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许加签", "002406000005839", SubSystemType.MOB));
                        return;
                    }
                }

                // The opened form receives exactly one of InstId or AssignId, chosen by the same
                // test GetBillDetail uses, plus the list form, the current title and the filters.
                MobileShowParameter showParam = new MobileShowParameter();

                //分发过来的待办，传过来的是assignid，要去取 instid, 并且已办通知消息分发过来带instId
                if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict) ||
                    StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList") ||
                    StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList"))
                {
                    showParam.CustomParams.Add("InstId", _instId); //进行中或者已完成、流程分发传过来流程实例
                }
                else
                {
                    // InstId 跟 AssignId参数不能同时传，要么传流程实例Id、要么传待办Id
                    showParam.CustomParams.Add("AssignId", _assignId);

                }

                showParam.CustomParams.Add("ListFormId", this._listFormId);
                showParam.CustomParams.Add("BillName", this.Model.GetValue("FBillName").ToString());

                MobileHelper.SetFilterParameter(_filterData, showParam);

                // The version flag switches the forward, add-sign, cancel and approval forms. The
                // routing-path form is the same in both cases.
                bool isNewMobWfVersion = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(this.Context);
                switch (e.Key.ToUpper())
                {
                    case "FFORWARD":
                        showParam.FormId = isNewMobWfVersion ? "MOB_XWFForward" : "MOB_WFForward";
                        break;
                    case "FADDSIGN":
                        showParam.FormId = isNewMobWfVersion ? "MOB_XWFAddSign" : "MOB_WFAddSign";
                        break;
                    case "FCANCEL":
                        showParam.FormId = isNewMobWfVersion ? "MOB_XWFCancel" : "MOB_WFCancel";
                        break;
                    case "FPATH":
                        showParam.FormId = "MOB_WFRouterPath";
                        break;
                    // Every other tab menu key is treated as an approval action. The key is sent
                    // as ActionResult and the menu item's Value as ActionName.
                    default:
                        showParam.FormId = isNewMobWfVersion ? "MOB_XWFApproval" : "MOB_WFApproval";
                        showParam.CustomParams.Add("ActionResult", e.Key);
                        showParam.CustomParams.Add("ActionName", GetMenuValue(e.Key));
                        break;
                }
                // The callback runs asynchronously once the opened form returns, so this handler
                // does not wait for it.
                showParam.SyncCallBackAction = false;

                // On return, a page whose parent is a mobile list view or the to-do list edit form
                // closes itself. Under the XT entry role, the client is asked to close the web
                // view for this page. Otherwise the page refreshes to show the new state.
                this.View.ShowForm(showParam, res =>
                {
                    if (View.ParentFormView != null && View.ParentFormView is IMobileListView)
                    {
                        View.Close();
                        return;
                    }
                    //从通知消息过来的，要刷新消息列表，关闭审批界面
                    if (View.ParentFormView != null && StringUtils.EqualsIgnoreCase(ViewUtils.GetFormId(View.ParentFormView), "MOB_WFTodoListEdit"))
                    {
                        View.Close();
                        return;
                    }
                    // 小组件的移动审批
                    if (StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "XT"))
                    {
                        JSONObject param = new JSONObject();
                        param.Put("pageId", View.PageId);
                        View.AddAction("closeWebViewWithXT", param);
                    }
                    else
                    {
                        View.Refresh();
                    }
                }
                );
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // Applies the flag the CustParamDict getter may have cleared. The attachment list
            // always starts collapsed.
            this.View.GetControl("FTabMenuField").Visible = _isShowBottomMenu;
            this.View.GetControl("FDocList").Visible = false;

            // With no detail, the top area, detail layout and menu are hidden. The early return
            // leaves FerrLable's visibility unchanged.
            if (_billDetail == null)
            {
                View.GetControl("FTop").SetCustomPropertyValue("visible", false);
                View.GetControl("FDetailLayout").SetCustomPropertyValue("visible", false);
                View.GetControl("FTabMenuField").SetCustomPropertyValue("visible", false);
                return;
            }

            if (_docCount > 0)
            {
                // Each attachment adds 31 to the height, minus one overall, and the list adds 25
                // to the entity height. For example, 3 attachments give heights of 92 and 117.
                int height = _docCount * 31 - 1;
                this.View.GetControl("FDocEntity").SetCustomPropertyValue("height", height);
                this.View.GetControl("FDocList").SetCustomPropertyValue("height", height + 25);
                this.View.GetControl("FLableValue").SetCustomPropertyValue("value", _docCount);
            }
            else
            {
                // With no attachments, both the list and its menu entry are hidden.
                this.View.GetControl("FDocList").Visible = false;
                this.View.GetControl("FATTACH").SetCustomPropertyValue("visible", false);
            }
            // This runs in both branches. In the zero-attachment case FLableValue keeps whatever
            // value it already had.
            this.View.UpdateView("FLableValue");

            this.View.GetControl("FerrLable").SetCustomPropertyValue("visible", false);

        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e) {
            base.EntityRowDoubleClick(e);
            // Double-clicking an attachment row downloads that attachment. The lookup uses
            // AttachmentDict, which CreateDocHead filled per attachment id.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FDocEntity"))
            {
                DynamicObjectCollection source =
                    View.Model.GetEntityDataObject(View.BusinessInfo.GetEntity("FDocEntity"));
                BillDetailUtils.DownloadAttachmentByRow(View, AttachmentDict, source, e.Row);
            }
        }

        /// <summary>
        /// 创建单据体
        /// </summary>
        protected virtual void OnCreateBody()
        {

        }
        /// <summary>
        /// 创建底部按钮
        /// </summary>
        protected virtual void OnCreateTabMenu(List<BaseTabMenu> tabMenuList)
        {

        }

        /// <summary>
        /// 创建单据体
        /// </summary>
        private void CreateDefaultBody()
        {
            int row = 0;

            // 表头
            JSONArray THeader = (JSONArray)((JSONObject)((JSONObject)_billDetail["Data"])["DocHeader"])["THeader"];
            JSONArray TBody = (JSONArray)((JSONObject)((JSONObject)_billDetail["Data"])["DocHeader"])["TBody"];
            for (int i = 0; i < THeader.Count; i++)
            {
                row = Model.GetEntryRowCount("FBEntity");
                Model.CreateNewEntryRow("FBEntity");
                Model.SetValue("FBTitle", THeader[i], row);
                Model.SetValue("FBValue", TBody[i], row);
                _formatCondition.Add(new MobileFormatCondition() { Key = "FDivide", BackColor = "224,224,224", Row = row + 1 });
                _formatCondition.Add(new MobileFormatCondition() { Key = "FBRowD", BackColor = "255,255,255", Row = row + 1 });
                _formatCondition.Add(new MobileFormatCondition() { Key = "FBTitle", ForeColor = "0,0,0", Row = row + 1 });
            }

            JSONObject DocBody = null;
            if (((JSONObject)_billDetail["Data"]).TryGetValue("DocBody", null, out DocBody))
            {
                // 单据体标题
                JSONArray THeader2 = (JSONArray)DocBody["THeader"];
                // 单据体内容
                JSONArray TBody2 = (JSONArray)DocBody["TBody"];

                if (TBody2.Count > 0)
                {
                    row = Model.GetEntryRowCount("FBEntity");
                    Model.CreateNewEntryRow("FBEntity");
                    Model.SetValue("FBTitle", ResManager.LoadKDString("单据明细", "002406000002689", SubSystemType.MOB), row);
                    Model.SetValue("FBValue", "", row);
                    _formatCondition.Add(new MobileFormatCondition() { Key = "FDivide", BackColor = "224,224,224", Row = row + 1 });
                    _formatCondition.Add(new MobileFormatCondition() { Key = "FBRowD", BackColor = "115,208,241", Row = row + 1 });
                    _formatCondition.Add(new MobileFormatCondition() { Key = "FBTitle", ForeColor = "255,255,255", Row = row + 1 });
                }
                for (int i = 0; i < TBody2.Count; i++)
                {
                    for (int j = 0; j < THeader2.Count; j++)
                    {
                        row = Model.GetEntryRowCount("FBEntity");
                        Model.CreateNewEntryRow("FBEntity");
                        Model.SetValue("FBTitle", THeader2[j], row);
                        Model.SetValue("FBValue", ((JSONArray)TBody2[i])[j], row);
                        if (j == THeader2.Count - 1)
                        {
                            _formatCondition.Add(new MobileFormatCondition() { Key = "FDivide", BackColor = "115,208,241", Row = row + 1 });
                        }
                        else
                        {
                            _formatCondition.Add(new MobileFormatCondition() { Key = "FDivide", BackColor = "224,224,224", Row = row + 1 });
                        }

                        _formatCondition.Add(new MobileFormatCondition() { Key = "FBRowD", BackColor = "255,255,255", Row = row + 1 });
                        _formatCondition.Add(new MobileFormatCondition() { Key = "FBTitle", ForeColor = "0,0,0", Row = row + 1 });
                    }
                }
                this.View.GetControl<MobileListViewControl>("FBEntity").setFormat(this._formatCondition);
                this.View.UpdateView("FBEntity");
            }
        }


        private void CreateTabMenu(string assignResul)
        {
            // Both casts require Data to contain ShowCount and ShowDefaultItem. When
            // ShowDefaultItem is false, the count passed on becomes 0. For example, ShowCount 3
            // with ShowDefaultItem false passes 0.
            int showCount = (int)((JSONObject)_billDetail["Data"])["ShowCount"];
            bool showDefaultItem = (bool)((JSONObject)_billDetail["Data"])["ShowDefaultItem"];
            if (!showDefaultItem)
            {
                showCount = 0;
            }
            // The menu is built from the deal list, list form, approval result, count and to-do
            // status. It is then serialized to JSON and stored as the control's value.
            _tabMenuList = BillDetailUtils.BuildTabMenuData(_dealList, _listFormId, assignResul, showCount, _status);
            string json = BaseMenuManager.ParseToString(_tabMenuList);
            this.View.GetControl("FTabMenuField").SetCustomPropertyValue("value", json);
        }

        private bool IsTabMenuKey(string key)
        {
            // Returns true exactly when a built menu item has this key, so it is always false
            // before CreateTabMenu has run.
            BaseTabMenu existMenu = BillDetailUtils.GetTabMenuItemByKey(_tabMenuList, key);
            if (existMenu != null)
            {
                return true;
            }
            return false;
        }

        private string GetMenuValue(string key)
        {
            // For an unknown key this returns an empty string, which becomes the ActionName sent
            // to the approval form.
            BaseTabMenu existMenu = BillDetailUtils.GetTabMenuItemByKey(_tabMenuList, key);
            if (existMenu != null)
            {
                return existMenu.Value;
            }
            else
            {
                return "";
            }
        }
        private void GetBillDetail()
        {

            // Instance mode covers an instance-based list and the running and completed lists. It
            // loads by _instId and passes 2. Otherwise the detail is loaded by _assignId, passing
            // 1.
            if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict) ||
                StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList") ||
                StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList"))
            {//进行中或者已完成
                _billDetail = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetBillDetail(this.Context, _instId, 2);//进行中或者已完成、流程分发传过来流程实例
            }
            else//待办
            {
                _billDetail = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetBillDetail(this.Context, _assignId, 1);
                // The to-do status is read for the current user only in assignment mode. In
                // instance mode _status keeps its initial value.
                _status = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetAssignStatus(this.Context, this.Context.UserId, this._assignId);
            }
            string assignResul = String.Empty;
            if (_billDetail != null)
            {
                // Data must contain DocTypeID and DocID whenever a detail was returned.
                _formId = ((JSONObject)_billDetail["Data"])["DocTypeID"].ToString();//单据FormId
                _billId = ((JSONObject)_billDetail["Data"])["DocID"].ToString();//单据内码
                _billDetail.TryGetValue("AssignResult", String.Empty, out assignResul);//处理环节的审批结果
            }
        }

        private void CreateDeal()
        {
            // Data.DealList must be a JSON array. The approval result defaults to an empty string
            // when absent.
            _dealList = (JSONArray)((JSONObject)_billDetail["Data"])["DealList"];
            string assignResul;
            _billDetail.TryGetValue("AssignResult", String.Empty, out assignResul);//处理环节的审批结果
            CreateTabMenu(assignResul);
        }

        private void CreateDocHead()
        {
            // The same instance-mode test as GetBillDetail and ButtonClick decides which id the
            // attachments are loaded by. This keeps the attachments matched to the item whose
            // detail was loaded.
            string itemId = MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict) ||
                            StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFRunningList") ||
                            StringUtils.EqualsIgnoreCase(_listFormId, "MOB_WFCompletedList") ? _instId : _assignId;

            // Fills AttachmentDict with each attachment's raw data by id and returns the count
            // used for sizing in AfterBindData.
            _docCount = BillDetailUtils.CreateDocHead(View, itemId,_listFormId, AttachmentDict);
        }
    }
}
