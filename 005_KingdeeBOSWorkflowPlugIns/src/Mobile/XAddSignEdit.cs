/*
 * Drives the mobile add-sign form for one workflow assignment. It reads the assignment id, return
 * list form and bill name from the opening parameters. It lets the user pick extra receivers from
 * a multi-select user list, then submits them with a comment and a sign type to
 * MobileWFProvider.AddSign. The chosen user ids live in addReceiverList, which is kept in step
 * with the rows of FReceiverIdsEntity and its selected rows: picking, select-all, cancel-all and
 * row double-clicks all update both. On success a client layer is shown, and its "back" reply
 * closes the form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流 -- 移动加签
    /// </summary>
    [Description("工作流移动加签界面插件7.2")]
    public class XAddSignEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// 工作流分配标识
        /// </summary>
        private string _assignId = "";

        /// <summary>
        /// 返回单据列表
        /// </summary>
        private string _listFormId = "MOB_WFTodoList";
        /// <summary>
        /// Bill name passed in by the opener; it is written to FBillName when new data is created
        /// and stays empty if the parameter is absent.
        /// </summary>
        private string _billName = "";
        /// <summary>
        /// Filter state carried in from the opener's parameters, replayed onto the list form when
        /// GoToList reopens it.
        /// </summary>
        private FilterData _filterData = new FilterData();

        /// <summary>
        /// 加签人员列表
        /// </summary>
        private List<long> addReceiverList = new List<long>();

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Each parameter is optional; when one is absent its field keeps its initial value, so
            // MOB_WFTodoList stays the default list form.
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                this._assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }

            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                this._listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }

            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                this._billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }

            // Copies the opener's list filter into _filterData by reference so that GoToList can
            // restore it.
            MobileHelper.GetFilterParameter(ref _filterData, e);
        }

        public override void AfterBindData(EventArgs e)
        {
            // The top, receiver and picked-handler layouts start hidden; the handler layout
            // becomes visible only once SetSignHandler receives a selection other than "Clear".
            this.View.GetControl("FTopLayout").SetCustomPropertyValue("visible", false);
            this.View.GetControl("FReceiverLayout").SetCustomPropertyValue("visible", false);
            this.View.GetControl("FAddSignHandlerLayout").SetCustomPropertyValue("visible", false);

            LoadHtmlTemplate();

            // Marks FComment as mandatory, with FCOMMENTLABLE as the label to flag; SUBMIT later
            // checks this through IsShowFieldMustInptTips.
            JSONObject jsonText = new JSONObject();
            jsonText.Put("key", "FCOMMENTLABLE");
            jsonText.Put("target", " ");

            Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsFieldMustInput(this.View, "FComment", true, jsonText);
        }

        /// <summary>
        /// 加载需要显示的HTML片段或者直接显示HTML模板
        /// </summary>
        private void LoadHtmlTemplate()
        {
            this.View.SetActivePageClassName("kd-mob-xwf-approval-wrap");
            this.View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            this.View.AddHtmlFragments("../mobile/template/wf/batchApprovalTpl.html", "");

            this.View.SetControlCustomProperty("FADDSIGNHANDLERLAYOUT", "className", "kd-mob-xwf-approval-list-wrap");
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            this.Model.SetValue("FBillName", this._billName);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FReceiverIds"))
            {
                // Limits the receiver picker to enabled users of type '1', excluding the current
                // user and id 16394; AddSignHandler applies the same filter to its own picker.
                e.ListFilterParameter.Filter = string.Format("FUserID <> 16394 AND FUserID <> {0}  AND FFORBIDSTATUS = 'A'  AND FUserType = '1'", this.Context.UserId);
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FCheckAll"))
            {
                if ((bool)this.Model.GetValue("FCheckAll"))
                {
                    this.SetSelectAll();
                }
                else
                {
                    this.CancelSelectAll();
                }
            }
        }

        /// <summary>
        /// Selects every row of FReceiverIdsEntity and adds each row's FUserId to addReceiverList,
        /// skipping ids already present. With three rows the selection becomes 0, 1, 2 and the list
        /// holds three ids. FUserId must parse as a long, or long.Parse throws.
        /// </summary>
        private void SetSelectAll()
        {
            List<int> selRows = new List<int>();
            for (int i = 0; i < this.Model.GetEntryRowCount("FReceiverIdsEntity"); i++)
            {
                selRows.Add(i);
                string send = this.Model.GetValue("FUserId", i).ToString();
                var rcvId = long.Parse(send);
                if (!this.addReceiverList.Contains(rcvId))
                {
                    this.addReceiverList.Add(rcvId);
                }
            }

            this.View.GetControl<MobileListViewControl>("FReceiverIdsEntity").SetSelectRows(selRows.ToArray());
            this.View.UpdateView("FReceiverIdsEntity");
        }

        /// <summary>
        /// Empties addReceiverList and sets an empty selection but leaves the entity rows in place,
        /// so a later submit reports no receiver until rows are picked again.
        /// </summary>
        private void CancelSelectAll()
        {
            this.addReceiverList.Clear();
            List<int> selRows = new List<int>();
            this.View.GetControl<MobileListViewControl>("FReceiverIdsEntity").SetSelectRows(selRows.ToArray());
            this.View.UpdateView("FReceiverIdsEntity");
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Syncs addReceiverList with the control's current selection state for the clicked
            // row.
            int[] selrows = this.View.GetControl<MobileListViewControl>("FReceiverIdsEntity").GetSelectedRows();
            List<int> list = selrows.ToList<int>();
            // e.Row is taken as one above the zero-based index that GetValue and GetSelectedRows
            // use: e.Row 3 reads row 2 and checks whether index 2 is selected.
            string send = this.Model.GetValue("FUserId", e.Row - 1).ToString();
            var rcvId = long.Parse(send);
            // A selected row adds its id if the id is not already listed; an unselected row
            // removes it, and Remove does nothing when the id was never there.
            if (list.Contains(e.Row - 1))
            {
                if (!this.addReceiverList.Contains(rcvId))
                {
                    this.addReceiverList.Add(rcvId);
                }
            }
            else
            {
                this.addReceiverList.Remove(rcvId);
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            // Keys are upper-cased, so SUBMIT and CANCEL match in any letter case.
            switch (e.Key.ToUpper())
            {
                case "SUBMIT": // 提交
                    bool showlog = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsShowFieldMustInptTips(this.View, "FComment", "FCommentLable");
                    // A shown mandatory-comment tip means the comment is missing, so submission
                    // stops here.
                    if (showlog)
                    {
                        return;
                    }
                    this.DoAddsign();
                    break;
                case "CANCEL": // 取消
                    // Hands the string "Detail" back to the parent as its result before closing.
                    this.View.ReturnToParentWindow("Detail");
                    this.View.Close();
                    break;
            }
        }

        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            // The FAddSign button calls DoAddsign directly, without the mandatory-comment check
            // done for SUBMIT.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FAddSign"))
            {
                this.DoAddsign();
            }
        }

        /// <summary>
        /// Builds an AddsignContext from the assignment id, comment, sign type and addReceiverList,
        /// stops if there are no receivers, then calls AddSign and reports the outcome.
        /// </summary>
        private void DoAddsign()
        {
            //创建加签上下文
            AddsignContext oAddsignContext = new AddsignContext();
            oAddsignContext.AddReceiverList = new List<long>();
            oAddsignContext.AssignId = this._assignId;
            if (this.Model.GetValue("FComment") != null)
            {
                oAddsignContext.Disposition = this.Model.GetValue("FComment").ToString();
            }
            // An FAddsignType of "1" means parallel; any other value, including a missing one,
            // yields Active.
            if (this.Model.GetValue("FAddsignType") != null &&
                 this.Model.GetValue("FAddsignType").ToString() == "1")
            {
                oAddsignContext.AddsignType = EnumStatus.AddsignType.Parallel;
            }
            else
            {
                oAddsignContext.AddsignType = EnumStatus.AddsignType.Active;
            }

            if (addReceiverList != null)
            {
                // An empty receiver list shows the select-receiver message and sends nothing.
                if (addReceiverList.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请选择接收人。", "002406000001685", SubSystemType.WF));
                    return;
                }
                // The context gets the same list instance the form holds, not a copy.
                oAddsignContext.AddReceiverList = addReceiverList;
            }
            else
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择接收人。", "002406000001685", SubSystemType.WF));
                return;
            }

            //加签
            MobileWFProvider oPro = new MobileWFProvider(this.Context);
            var result = oPro.AddSign(oAddsignContext);

            if (result.SuccessStatus)
            {
                // Only a parallel add-sign also returns a "Detail" result to the parent window;
                // both types then show the success layer.
                if (oAddsignContext.AddsignType == EnumStatus.AddsignType.Parallel)
                {
                    FormResult formResult = new FormResult("Detail");
                    View.ReturnToParentWindow(formResult);
                }

                JSONObject option = new JSONObject();
                option.Put("imgurl", "wf_addsignsuccess.png");
                option.Put("title", ResManager.LoadKDString("处理完成", "002406030037737", SubSystemType.WF));
                option.Put("desc", ResManager.LoadKDString("返回列表", "002406030037738", SubSystemType.WF));
                // With the "autoback" action the client can reply with showLayer "back", which
                // AfterMobileClientRequest answers by closing the form.
                option.Put("action", "autoback");
                this.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.showLayer", option);
            }
            else
            {
                this.View.ShowErrMessage(result.Message);
            }
        }

        /// <summary>
        /// Opens the configured list form, MOB_WFTodoList by default, with the filter saved at
        /// initialization restored.
        /// </summary>
        private void GoToList()
        {
            MobileListShowParameter listDy = new MobileListShowParameter();
            listDy.FormId = this._listFormId;

            MobileHelper.SetFilterParameter(_filterData, listDy);

            View.ShowForm(listDy);
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            //当自动返回时 返回对应单据
            if (e.Key == "showLayer" && Convert.ToString(e.Value) == "back")
            {
                // Only a showLayer reply with the value "back" closes the form; other client
                // requests are ignored here.
                this.View.Close();
            }
        }

        public override void LabelClick(LabelClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FToAdd"))
            {
                this.AddSignHandler();
            }
        }

        /// <summary>
        /// Opens MOB_F8List as a multi-select lookup over SEC_User in the current organization,
        /// filtered like BeforeF7Select, and passes the result to SetSignHandler.
        /// </summary>
        private void AddSignHandler()
        {
            MobileListShowParameter f8 = new MobileListShowParameter();
            f8.FormId = "MOB_F8List";
            f8.CustomParams.Add("FormId", "SEC_User");
            f8.CustomParams.Add("ParentFormId", null);
            f8.SyncCallBackAction = false;
            f8.IsLookUp = true;
            f8.UseOrgId = this.Context.CurrentOrganizationInfo.ID;
            f8.MutilListUseOrgId = string.Empty;
            f8.ListType = 2;
            f8.CustomParams.Add("IsMultiSelect", "true");
            f8.ListFilterParameter.Filter = string.Format("FUserID <> 16394 AND FUserID <> {0}  AND FFORBIDSTATUS = 'A'  AND FUserType = '1'", this.Context.UserId);

            this.View.ShowForm(f8, this.SetSignHandler);
        }

        private void SetSignHandler(FormResult result)
        {
            // A picker closed without data leaves the receivers and rows unchanged.
            if (result.ReturnData == null)
            {
                return;
            }

            // The picker's "Clear" reply wipes both the id list and all entity rows, then hides
            // the handler layout.
            if (StringUtils.EqualsIgnoreCase(result.ReturnData.ToString(), "Clear"))
            {
                this.addReceiverList.Clear();
                this.View.Model.DeleteEntryData("FReceiverIdsEntity");
                this.View.UpdateView("FReceiverIdsEntity");
                this.View.GetControl("FAddSignHandlerLayout").SetCustomPropertyValue("visible", false);
            }
            else
            {
                this.View.GetControl("FAddSignHandlerLayout").SetCustomPropertyValue("visible", true);
                var selRows = result.ReturnData as ListSelectedRowCollection;
                if (selRows != null)
                {
                    // Starts from the current selection so earlier picks stay selected while new
                    // rows are appended.
                    int[] selrows = this.View.GetControl<MobileListViewControl>("FReceiverIdsEntity").GetSelectedRows();
                    List<int> list = selrows.ToList<int>();
                    foreach (ListSelectedRow row in selRows)
                    {
                        AddSignHandlerRow(row, ref list);
                    }
                    this.View.GetControl<MobileListViewControl>("FReceiverIdsEntity").SetSelectRows(list.ToArray());
                    // Sizes the list at 30 per row, so four rows give a height of 120.
                    this.View.GetControl("FReceiverIdsEntity").SetCustomPropertyValue("height", this.Model.GetEntryRowCount("FReceiverIdsEntity") * 30);
                    this.View.UpdateView("FReceiverIdsEntity");
                }
            }
        }

        /// <summary>
        /// Appends one picked user as a new selected row unless its id is already in
        /// addReceiverList, which keeps ids and rows free of duplicates. PrimaryKeyValue must parse
        /// as a long.
        /// </summary>
        private void AddSignHandlerRow(ListSelectedRow row, ref List<int> selRows)
        {
            long receiverId = long.Parse(row.PrimaryKeyValue);

            if (this.addReceiverList.Contains(receiverId))
            {
                return;
            }

            this.addReceiverList.Add(receiverId);

            // Counted before CreateNewEntryRow, so it is the index the new row receives: with two
            // rows present, the new row is index 2.
            int rowIndex = this.Model.GetEntryRowCount("FReceiverIdsEntity");

            this.Model.CreateNewEntryRow("FReceiverIdsEntity");

            this.Model.SetValue("FUserAccount", row.Number, rowIndex);
            this.Model.SetValue("FName", row.Name, rowIndex);
            this.Model.SetValue("FUserId", row.PrimaryKeyValue, rowIndex);

            selRows.Add(rowIndex);
        }
    }
}
