/*
 * Mobile form that adds extra signers to a workflow assignment. OnInitialize takes the assignment
 * id and bill name from the opening parameters, and AfterCreateNewData shows the bill name. The
 * user picker is filtered to eligible users. Clicking FAddSign builds an AddsignContext from the
 * form fields and submits it through MobileWFProvider.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流移动加签界面插件
    /// </summary>
    [Description("工作流移动加签界面插件")]
    public class AddSignEdit : AbstractMobilePlugin
    {
        private string _assignId = "";

        private string _listFormId = "MOB_WFTodoList";

        private string _billName = "";

        private FilterData _filterData = new FilterData();

        /// <summary>
        /// Each parameter overrides its field default only when it is present; absent ones keep ""
        /// or "MOB_WFTodoList".
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                _assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }

            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }

            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                _billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }

            MobileHelper.GetFilterParameter(ref _filterData, e);
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            Model.SetValue("FBillName", _billName);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Restricts the receiver picker: it excludes one fixed user id and the current user,
            // and keeps only rows with FFORBIDSTATUS 'A' and FUserType '1'.
            e.ListFilterParameter.Filter = $"FUserID <> 16394 AND FUserID <> {Context.UserId}  AND FFORBIDSTATUS = 'A'  AND FUserType = '1'";
        }

        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            if (e.Key.EqualsIgnoreCase("FAddSign"))
            {
                DoAddsign();
            }
        }

        private void DoAddsign()
        {
            var addsignContext = new AddsignContext();
            addsignContext.AddReceiverList = new System.Collections.Generic.List<long>();
            addsignContext.AssignId = _assignId;
            if (Model.GetValue("FComment") != null)
            {
                addsignContext.Disposition = Model.GetValue("FComment").ToString();
            }

            // Only the value "1" selects Branch; any other value, including an empty field,
            // selects Order.
            if (Model.GetValue("FAddsignType") != null && Model.GetValue("FAddsignType").ToString() == "1")
            {
                addsignContext.AddsignType = AddsignType.Branch;
            }
            else
            {
                addsignContext.AddsignType = AddsignType.Order;
            }

            // A null field and an empty collection both show the same error and return before any
            // service call.
            if (Model.GetValue("FReceiverIds") != null)
            {
                var collection = Model.GetValue("FReceiverIds") as DynamicObjectCollection;
                if (collection.Count == 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("请选择接收人。", "002406000001685", SubSystemType.BOS));
                    return;
                }

                foreach (DynamicObject dynamicObject in collection)
                {
                    // Each selected row contributes its FReceiverIds_Id value, converted to a long
                    // user id.
                    addsignContext.AddReceiverList.Add(Convert.ToInt64(dynamicObject["FReceiverIds_Id"]));
                }
            }
            else
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择接收人。", "002406000001685", SubSystemType.BOS));
                return;
            }

            var mobileWFProvider = new MobileWFProvider(Context);
            var operateResult = mobileWFProvider.AddSign(addsignContext);
            // On success, a Branch add-sign first returns a "Detail" result to the parent window,
            // and then the form closes in both modes. On failure the form stays open and shows the
            // service message.
            if (operateResult.SuccessStatus)
            {
                if (addsignContext.AddsignType == AddsignType.Branch)
                {
                    var result = new FormResult("Detail");
                    View.ReturnToParentWindow(result);
                }

                View.Close();
            }
            else
            {
                View.ShowErrMessage(operateResult.Message);
            }
        }
    }
}
