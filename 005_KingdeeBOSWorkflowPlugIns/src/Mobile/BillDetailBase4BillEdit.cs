/*
 * Drives a mobile workflow bill detail page. During initialization it gathers the assignment id,
 * instance id, source list form and filter settings from the open parameters and loads the detail
 * JSON. It reads that detail by instance id for instance-keyed, running or completed lists, and by
 * assignment id otherwise. Once the data model exists it builds the body through a subclass hook,
 * the bottom action menu from the detail's deal list, and the attachment list, and it shows the
 * form name plus bill number as the title. AfterBindData then sizes or hides sections using what
 * those steps produced. Clicking a menu item opens the matching forward, add-sign, cancel, route
 * or approval form, passing along the same id choice, list form and filters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Base for subclassed detail pages, which read the protected fields filled during
    /// initialization and can fill in the body through the OnCreateBody hook.
    /// </summary>
    [Description("业务审批自定义单据详情基类--移动单据")]
    public class BillDetailBase4BillEdit : AbstractMobileBillPlugin
    {
        /// <summary>
        /// Assignment id from the AssignId custom parameter. It is used to load the detail, and is
        /// passed to action forms when the source list is not instance-keyed.
        /// </summary>
        protected string _assignId = string.Empty;
        /// <summary>
        /// 查看工作流、自定义表单已有数据的入口
        /// </summary>
        protected string _instId = string.Empty;

        protected string _pkValue = string.Empty;
        /// <summary>
        /// 详情来源列表
        /// </summary>
        protected string _listFormId = "MOB_WFTodoList";

        /// <summary>
        /// Detail JSON returned by MobileServiceHelper.GetBillDetail. While it is null,
        /// AfterCreateNewData builds nothing and AfterBindData hides the page sections.
        /// </summary>
        protected JSONObject _billDetail;
        /// <summary>
        /// Bottom menu items, empty until CreateTabMenu runs, so IsTabMenuKey matches nothing
        /// before that.
        /// </summary>
        protected List<BaseTabMenu> _tabMenuList = new List<BaseTabMenu>();
        /// <summary>
        /// _formId and _billId are filled from Data.DocTypeID and Data.DocID of the loaded detail.
        /// </summary>
        protected string _formId = string.Empty;
        protected string _billId = string.Empty;
        /// <summary>
        /// Assignment status, fetched only on the assignment-id path and handed to the menu
        /// builder.
        /// </summary>
        protected string _status = string.Empty;
        private string _custparam = string.Empty;
        protected FilterData _filterData = new FilterData();
        /// <summary>
        /// Filled by BillDetailUtils.CreateDocHead and read back when a row of FDocEntity is
        /// double-clicked.
        /// </summary>
        protected readonly Dictionary<string, JSONObject> AttachmentDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// Attachment count set in CreateDocHead; AfterBindData uses it to size or hide the list.
        /// </summary>
        protected int _docCount;
        protected JSONArray _dealList;

        /// <summary>
        /// Cleared by the CustParamDict getter when the parameters describe a message form;
        /// AfterBindData applies it to FTabMenuField.
        /// </summary>
        private bool _isShowBottomMenu = true;

        private string _oldCustParam;
        private Dictionary<string , string> _custParamDict;
        protected Dictionary<string, string> CustParamDict
        {
            get
            {
                // Refreshes the parsed dictionary from the raw custparam string, passing the
                // previous raw value and dictionary by ref. Each read also rechecks the
                // message-form case, so reading this property can hide the bottom menu as a side
                // effect.
                MobWorkflowBillDetailProvider.UpdateCustParamDict(this._custparam, ref this._oldCustParam, ref this._custParamDict);
                if (MobWorkflowBillDetailProvider.IsMsgForm(this._custParamDict))
                {
                    this._isShowBottomMenu = false;
                }
                return this._custParamDict;
            }
        }

        /// <summary>
        /// Order matters here: custparam must be read before CustParamDict is first used, and the
        /// ids and list form id must be set before GetBillDetail chooses between them.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            MobileOpenParameter openParameter = View.OpenParameter as MobileOpenParameter;
            if (openParameter != null)
            {
                if (!openParameter.PkValue.IsNullOrEmptyOrWhiteSpace())
                {
                    this._pkValue = openParameter.PkValue as string;
                }
            }
            var custParamVal = e.Paramter.GetCustomParameter("custparam");
            if (custParamVal != null)
            {
                _custparam = custParamVal.ToString();
            }

            // Filled by the provider from the open arguments and the custom parameter dictionary.
            bool isDistribution=false;
            MobWorkflowBillDetailProvider.SetDistributionParam(e.Paramter, this.CustParamDict,out isDistribution);

            if(e.Paramter.GetCustomParameter("AssignId") != null)
            {
                _assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }

            // For a distributed open that carries an AssignId but no InstId, when the provider
            // judges the list instance-keyed, the assignment id is stored as InstId on the view's
            // open parameter.
            if (isDistribution  && !_assignId.IsNullOrEmptyOrWhiteSpace() && e.Paramter.GetCustomParameter("InstId") == null)
            {
                if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict))
                {
                    View.OpenParameter.SetCustomParameter("InstId", _assignId);
                }
            }

            if (e.Paramter.GetCustomParameter("InstId") != null)
            {
                _instId = e.Paramter.GetCustomParameter("InstId").ToString();
            }
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }                      
            // Copies list filter settings from the open arguments into _filterData so they can be
            // forwarded to action forms.
            MobileHelper.GetFilterParameter(ref this._filterData, e);

            GetBillDetail();
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            if (_billDetail != null)
            {
                // The subclass hook runs first, then the menu and the attachments are built; all
                // of these require a non-null detail.
                OnCreateBody();

                CreateDeal();

                CreateDocHead();

                var procInstCollAssigns = "";
                var billNo = "";

                _billDetail.TryGetValue("FormName", "", out procInstCollAssigns);
                _billDetail.TryGetValue("BillNo", "", out billNo);
                // The title is FormName followed directly by BillNo, for example "Expense" and
                // "E01" give "ExpenseE01". Missing keys become empty strings.
                Model.SetValue("FBillName", procInstCollAssigns + billNo);
                this.View.UpdateView("FBillName");
            }
        }

        /// <summary>
        /// 处理菜单点击
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Thumbnail clicks are swallowed here.
            if (e.Key.EqualsIgnoreCase("FIMG"))  // 查看附件缩略图
            {                
                return;
            }
            if (e.Key.EqualsIgnoreCase("FATTACH"))//查看附件详情
            {
                // Toggles the attachment list that AfterBindData hides at first.
                View.GetControl("FDocList").Visible = !View.GetControl("FDocList").Visible;
                return;
            }
            // Only keys of the built menu items and the route button open a follow-up form.
            if (IsTabMenuKey(e.Key) || e.Key.EqualsIgnoreCase("FPATH"))
            {
                if (e.Key.EqualsIgnoreCase("FFORWARD")) //转发
                {
                    // Forwarding needs IsAllowForward present and true in the detail; otherwise an
                    // error is shown and nothing opens. Add-sign is checked the same way with
                    // IsAllowAddsign.
                    if (!_billDetail.ContainsKey("IsAllowForward") || !_billDetail.GetBool("IsAllowForward"))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许转发", "002525030016387", SubSystemType.WF));
                        return;
                    }
                }
                if (e.Key.EqualsIgnoreCase("FADDSIGN")) //加签
                {
                    if (!_billDetail.ContainsKey("IsAllowAddsign") || !_billDetail.GetBool("IsAllowAddsign"))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("待办任务不允许加签", "002525000002866", SubSystemType.WF));
                        return;
                    }
                }
                var mobileShowParameter = new MobileShowParameter();

                // Same rule as GetBillDetail: instance-keyed, running or completed lists pass
                // InstId and the rest pass AssignId, so the follow-up form reads the same record.
                if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict) || _listFormId.EqualsIgnoreCase("MOB_WFRunningList") || _listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
                {
                    mobileShowParameter.CustomParams.Add("InstId", _instId);
                }
                else
                {
                    mobileShowParameter.CustomParams.Add("AssignId", _assignId);
                }
                mobileShowParameter.CustomParams.Add("ListFormId", _listFormId);
                mobileShowParameter.CustomParams.Add("BillName", Model.GetValue("FBillName").ToString());

                MobileHelper.SetFilterParameter(this._filterData, mobileShowParameter);

                // When the newer mobile workflow version is active, the MOB_X form variants are
                // chosen.
                var newWFProcessing = global::Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(Context);
                //同意、不同意、退回对应操作
                switch (e.Key.ToUpper())
                {
                    case "FFORWARD": //转发
                        mobileShowParameter.FormId = newWFProcessing ? "MOB_XWFForward" : "MOB_WFForward";
                        break;
                    case "FADDSIGN": //加签
                        mobileShowParameter.FormId = newWFProcessing ? "MOB_XWFAddSign" : "MOB_WFAddSign";
                        break;
                    case "FCANCEL": //取消申请
                        mobileShowParameter.FormId = newWFProcessing ? "MOB_XWFCancel" : "MOB_WFCancel";
                        break;
                    case "FPATH"://流向
                        mobileShowParameter.FormId = "MOB_WFRouterPath";
                        break;
                    // Any other menu key is an approval action. The key goes as ActionResult, and
                    // the menu item's value goes as ActionName.
                    default:
                        mobileShowParameter.FormId = newWFProcessing ? "MOB_XWFApproval" : "MOB_WFApproval";
                        mobileShowParameter.CustomParams.Add("ActionResult", e.Key);
                        mobileShowParameter.CustomParams.Add("ActionName", GetMenuValue(e.Key));
                        break;
                }
                mobileShowParameter.SyncCallBackAction = false;
                View.ShowForm(mobileShowParameter, (result) =>
                {
                    if (View.ParentFormView != null && View.ParentFormView is IMobileListView)
                    {
                        View.Close();
                    }
                    else if (View.ParentFormView != null && View.ParentFormView.GetFormId().EqualsIgnoreCase("MOB_WFTodoListEdit"))
                    {
                        View.Close();
                    }
                    else
                    {
                        if (Context.EntryRole.EqualsIgnoreCase("XT"))
                        {
                            //提交结束返回工作台
                            var args = new JSONObject();
                            args.Put("pageId", View.PageId);
                            View.AddAction("closeWebViewWithXT", args);
                        }
                        else
                        {
                            View.Refresh();
                        }
                    }
                });
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // Bottom menu visibility follows _isShowBottomMenu; the attachment list starts hidden
            // and is shown through FATTACH.
            View.GetControl("FTabMenuField").Visible = _isShowBottomMenu;
            View.GetControl("FDocList").Visible = false;
            // Without detail data the top, detail and menu sections are hidden and no sizing is
            // done.
            if (this._billDetail == null)
            {
                View.GetControl("FTop").SetCustomPropertyValue("visible", false);
                View.GetControl("FDetailLayout").SetCustomPropertyValue("visible", false);
                View.GetControl("FTabMenuField").SetCustomPropertyValue("visible", false);
                return;
            }
            if (_docCount > 0)
            {
                // Height is 31 per row less 1, and the outer list adds 25; for example, 3
                // attachments give 92 and 117.
                var height = _docCount * 31 - 1;
                View.GetControl("FDocEntity").SetCustomPropertyValue("height", height);
                View.GetControl("FDocList").SetCustomPropertyValue("height", height + 25);
                View.GetControl("FLableValue").SetCustomPropertyValue("value", _docCount);
            }
            else
            {
                // With no attachments, both the list and its FATTACH toggle are hidden.
                View.GetControl("FDocList").Visible = false;
                View.GetControl("FATTACH").SetCustomPropertyValue("visible", false);
            }
            View.UpdateView("FLableValue");
            View.GetControl("FerrLable").SetCustomPropertyValue("visible", false);
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Double-clicking an attachment row downloads it by matching the row against
            // AttachmentDict.
            if (e.Key.EqualsIgnoreCase("FDocEntity"))
            {
                var entity = this.View.Model.GetEntityDataObject(View.BusinessInfo.GetEntity("FDocEntity"));
                BillDetailUtils.DownloadAttachmentByRow(View, AttachmentDict, entity, e.Row);
            }
        }
        /// <summary>
        /// Empty hook for subclasses to build the detail body; it is called from AfterCreateNewData
        /// before the menu and attachments are built.
        /// </summary>
        protected virtual void OnCreateBody()
        {
        }
        protected virtual void OnCreateTabMenu(List<BaseTabMenu> tabMenuList)
        {
        }
        private void CreateTabMenu(String assignResul)
        {
            // ShowCount is passed to BuildTabMenuData as the count, but it is forced to 0 when
            // ShowDefaultItem is false. Both values are cast directly from Data, so both keys must
            // be present.
            var count = (int)((JSONObject)_billDetail["Data"])["ShowCount"];
            var showDefaultItem = (bool)((JSONObject)_billDetail["Data"])["ShowDefaultItem"];
            if (!showDefaultItem)
            {
                count = 0;
            }
            _tabMenuList = BillDetailUtils.BuildTabMenuData(this._dealList, _listFormId, assignResul, count, this._status);
            // The built list is serialized and set as the value of the FTabMenuField control.
            var tabMenuStr = BaseMenuManager.ParseToString(_tabMenuList);
            View.GetControl("FTabMenuField").SetCustomPropertyValue("value", tabMenuStr);
        }
        private bool IsTabMenuKey(string key)
        {
            // A key counts as a menu key when BillDetailUtils finds an item with it in
            // _tabMenuList.
            var menu = BillDetailUtils.GetTabMenuItemByKey(_tabMenuList, key); ;
            if (menu != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the item's Value, or an empty string for an unknown key.
        /// </summary>
        private string GetMenuValue(string key)
        {
            var menu = BillDetailUtils.GetTabMenuItemByKey(_tabMenuList, key);
            if (menu != null)
            {
                return menu.Value;
            }
            return "";
        }
        private void GetBillDetail()
        {
            // Instance-keyed sources, and the running or completed lists, load by _instId with 2.
            // Everything else loads by _assignId with 1 and also fetches the current user's
            // assignment status.
            if (MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict) || _listFormId.EqualsIgnoreCase("MOB_WFRunningList") || _listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
            {
                _billDetail = MobileServiceHelper.GetBillDetail(Context, _instId, 2);
            }
            else
            {
                //工作流和自定义表单
                _billDetail = MobileServiceHelper.GetBillDetail(Context, _assignId, 1);
                _status = MobileServiceHelper.GetAssignStatus(Context, this.Context.UserId, _assignId);
            }
            String assignResul = string.Empty;
            if (_billDetail != null)
            {
                // DocTypeID and DocID under Data are read without checks, so a non-null detail
                // must contain them.
                _formId = ((JSONObject)_billDetail["Data"])["DocTypeID"].ToString();
                _billId = ((JSONObject)_billDetail["Data"])["DocID"].ToString();
                _billDetail.TryGetValue("AssignResult", "", out assignResul);
            }
        }

        private void CreateDeal()
        {
            // DealList under Data becomes the source of the menu items, which are built with the
            // detail's AssignResult (empty when absent).
            _dealList = (JSONArray)((JSONObject)_billDetail["Data"])["DealList"];
            String assignResul = "";
            _billDetail.TryGetValue("AssignResult", "", out assignResul);
            CreateTabMenu(assignResul);
        }

        /// <summary>
        /// 附件
        /// </summary>
        private void CreateDocHead()
        {
            // Attachments are looked up with the same id choice as the detail itself, and the
            // returned count drives the sizing in AfterBindData.
            var id = MobWorkflowBillDetailProvider.IsInstId(_listFormId, _custparam, CustParamDict) || _listFormId.EqualsIgnoreCase("MOB_WFRunningList") || _listFormId.EqualsIgnoreCase("MOB_WFCompletedList") ? _instId : _assignId;
            _docCount = BillDetailUtils.CreateDocHead(this.View, id, _listFormId, AttachmentDict);
        }
    }
}
