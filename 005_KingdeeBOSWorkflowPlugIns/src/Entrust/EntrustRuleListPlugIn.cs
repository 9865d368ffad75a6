/*
 * Backs the list of workflow entrust rules. It limits rows to rules whose template has
 * FFORBIDSTATUS '1' and FISALLOWENTRUST '1', computes an effective status for each row, and
 * handles the toolbar buttons and row double-clicks. A "FlowAdmin" parameter read at
 * initialization is passed unchanged to every rule form the list opens, whether for batch setup, a
 * new rule or editing a row. Each of those forms opens modally, and its close callback refreshes
 * the list so saved changes show at once. Revoking sends the distinct selected rule keys to the
 * consign service in one call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Entrust
{
    [Description("流程委托规则")]
    public class EntrustRuleListPlugIn : AbstractListPlugIn
    {
        /// <summary>
        /// Stays empty unless the opener passes a "FlowAdmin" custom parameter; it is set once in
        /// OnInitialize and afterwards only copied into child form parameters.
        /// </summary>
        private string flowAdminParam = string.Empty;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            var paraFlowAdmin = e.Paramter.GetCustomParameter("FlowAdmin");
            if (paraFlowAdmin != null)
            {
                // Any non-null value is kept through ToString, so the opener may pass a non-string
                // object.
                flowAdminParam = paraFlowAdmin.ToString();
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // Hard cast: the open parameter must be a DynamicFormOpenParameter; a missing or
            // differently typed "OpenStyle" gives null and leaves the close button as it is.
            OpenStyle openStyle = ((DynamicFormOpenParameter)ListView.OpenParameter).GetCustomParameter("OpenStyle") as OpenStyle;
            if (openStyle != null && openStyle.ShowType == ShowType.InContainer)
            {
                // Only when the list is hosted inside a container is the close button hidden;
                // other show types keep it.
                this.View.GetBarItem(string.Empty, "tbClose").Visible = false;
            }

            base.AfterBindData(e);
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);

            //过滤允许委托的流程模板
            if (!string.IsNullOrWhiteSpace(e.FilterString))
            {
                // The existing filter is wrapped in parentheses so that an OR inside it cannot
                // escape the template condition: "A or B" becomes "(A or B) and FTMPID in (...)".
                e.FilterString = string.Format(
                    " ({0}) and FTMPID in (select FTMPID from T_WF_TEMPLATE where FFORBIDSTATUS = '1' and FISALLOWENTRUST = '1')",
                    e.FilterString);
            }
            else
            {
                // With no user filter, only the template condition applies.
                e.FilterString = " FTMPID in (select FTMPID from T_WF_TEMPLATE where FFORBIDSTATUS = '1' and FISALLOWENTRUST = '1')";
            }
        }

        //格式化值
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);

            // Fetched from the server for every formatted cell, before the column check, so the
            // status follows server time rather than the client clock.
            DateTime now = TimeServiceHelper.GetSystemDateTime(this.Context);

            // Both sides are compared in upper case, so the column key's casing does not matter.
            if (args.Header.Key.ToUpper() == "FEFFECTIVESTATUS")
            {
                // The window is half-open: with effective day 1 and expiry day 5, a moment on day
                // 3 reads as in effect, anything before day 1 as not yet effective, and the exact
                // expiry moment already as expired.
                DateTime feffectiveDate = Convert.ToDateTime(args.DataRow["FEFFECTIVEDATE"]);
                DateTime fexpiryDate = Convert.ToDateTime(args.DataRow["FEXPIRYDATE"]);

                //1.生效状态，当前时间大于等于生效日期且当前时间小于失效日期  
                if (now >= feffectiveDate && now < fexpiryDate)
                {
                    args.FormateValue = ResManager.LoadKDString("生效中", "002406000001609", SubSystemType.BOS);//生效中
                }
                else if (now < feffectiveDate) //2.未生效，当前时间小于生效日期
                {
                    args.FormateValue = ResManager.LoadKDString("未生效", "002406030028567", SubSystemType.BOS); //未生效
                }
                else //3.生效状态：失效
                {
                    args.FormateValue = ResManager.LoadKDString("已失效", "002406030028568", SubSystemType.BOS); //失效
                }
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (e.BarItemKey == "tbBatchSetting")
            {
                // Each open gets a fresh PageId, so every dialog is a separate page, linked as a
                // child of this list's page.
                DynamicFormShowParameter shareParam = new DynamicFormShowParameter();
                shareParam.FormId = "WF_EntrustRuleBatch";
                shareParam.PageId = Guid.NewGuid().ToString();
                shareParam.ParentPageId = this.View.OpenParameter.PageId; //获取当前单据视图上的PageId作为ParentPageId
                shareParam.OpenStyle.ShowType = ShowType.Modal;
                shareParam.CustomParams.Add("FormId", "WF_EntrustRuleBatch");
                shareParam.CustomParams.Add("FlowAdmin", flowAdminParam);
                // The callback refreshes the list whatever the dialog returns.
                this.View.ShowForm(shareParam, (ret) =>
                {
                    this.View.Refresh();
                });
            }
            else if (e.BarItemKey == "tb_New")
            {
                DynamicFormShowParameter shareParam = new DynamicFormShowParameter();
                shareParam.FormId = "WF_EntrustRule";
                shareParam.PageId = Guid.NewGuid().ToString();
                shareParam.ParentPageId = this.View.OpenParameter.PageId; //获取当前单据视图上的PageId作为ParentPageId
                shareParam.OpenStyle.ShowType = ShowType.Modal;
                shareParam.CustomParams.Add("FormId", "WF_EntrustRule");
                shareParam.CustomParams.Add("FlowAdmin", flowAdminParam);
                this.View.ShowForm(shareParam, (ret) =>
                {
                    this.View.Refresh();
                });
            }
            else if (e.BarItemKey == "tbRevokeConsign")
            {
                List<string> rowIds = GetSelectRowIds();
                // With no selected rows nothing is called and no message appears.
                if (rowIds.Count > 0)
                {
                    // The returned count is the number of running instances that were revoked, and
                    // it is shown in the message below.
                    int count = ConsignServiceHelper.RevokeConsignByEntrustRule(this.Context, rowIds, this.Context.UserId);
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("委托任务撤回成功！您委托的流程，共有{0}个正在运行的实例被撤回。", "002406030028572", SubSystemType.BOS), count));
                }
            }
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            var listPageShowPara = new BillShowParameter();
            listPageShowPara.FormId = "WF_EntrustRule";
            // Opens the current row's rule in edit mode, located by its primary key.
            listPageShowPara.Status = OperationStatus.EDIT;
            var entrust = this.ListView.CurrentSelectedRowInfo;
            listPageShowPara.PKey = entrust.PrimaryKeyValue;
            listPageShowPara.OpenStyle.ShowType = ShowType.Modal;
            listPageShowPara.CustomParams.Add("FormId", "WF_EntrustRule");
            listPageShowPara.CustomParams.Add("FlowAdmin", flowAdminParam);

            this.View.ShowForm(listPageShowPara, (ret) =>
            {
                this.View.Refresh();
            });

            // Cancelling stops the list's own double-click handling, so only this modal edit form
            // opens.
            e.Cancel = true;
        }

        private List<string> GetSelectRowIds()
        {
            List<string> rowIds = new List<string>();
            // Rows that share a primary key add one id, and first-seen order is kept: keys A, B, A
            // give [A, B].
            foreach (var row in this.ListView.SelectedRowsInfo)
            {
                if (!rowIds.Contains(row.PrimaryKeyValue))
                {
                    rowIds.Add(row.PrimaryKeyValue);
                }
            }
            return rowIds;
        }
    }
}
