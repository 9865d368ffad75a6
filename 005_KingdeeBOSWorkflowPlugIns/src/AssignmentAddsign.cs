/*
 * Runs the add-sign confirmation dialog. After binding, it shows or hides the action-result
 * control and the after add-sign option. The choice depends on whether the form was opened with an
 * approval action, whether the assignment is a countersign, and whether the parent is a list.
 * Receiver and opinion lookups are filtered using the "assignIds" open parameter. On submit, it
 * hands the chosen receivers, disposition and add-sign type back to the parent. The countersign
 * state is fetched once, cached in isCountersign, and shared by AfterBindData and the receiver
 * filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 加签确认
    /// </summary>
    [Description("加签确认"), HotUpdate]
    public class AssignmentAddsign : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Key of the opinion field, whose lookup filter is replaced outright rather than merged.
        /// </summary>
        private const string KEY_OpinionId = "FOpinionId";

        /// <summary>
        /// Cache for IsCountersign: null means not yet looked up, so the assignment service is
        /// queried at most once per form.
        /// </summary>
        private bool? isCountersign;
        /// <summary>
        /// The mode is chosen by the "ApprovalAction" open parameter: non-blank means opened from
        /// approval, while absent or blank means opened from details.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            Control control = View.GetControl("FActionResult");
            var parameter = View.OpenParameter.GetCustomParameter("ApprovalAction");
            if (parameter != null && !string.IsNullOrWhiteSpace(parameter.ToString()))//审批单打开，来自审批
            {
                control.Visible = true;
                control.SetValue(parameter.ToString());
                #region 不支持会签后加签
                // Countersign decides by voting, so the after add-sign option is disabled and its
                // label replaced with an explanation instead of being hidden.
                if (IsCountersign)
                {
                    Control c = View.GetControl("FAddsignTypeAfter");
                    c.Enabled = false;
                    Control laterTips = View.GetControl("FLAddsignTypeAfter");
                    laterTips.Text = ResManager.LoadKDString("后加签：会签不支持后加签，因为会签采取的投票策略，处理人后加签属于投票后加签，后加签人的处理意见不再影响会签策略。", "002406030048083", SubSystemType.WF);
                }
                #endregion
            }
            else //详情页打开
            {
                control.Visible = false;

                // Under a list view, the after add-sign option and its label are hidden entirely.
                if (View.ParentFormView is Kingdee.BOS.Core.List.IListView)
                {
                    Control c = View.GetControl("FAddsignTypeAfter");
                    c.Visible = false;
                    Control laterTips = View.GetControl("FLAddsignTypeAfter");
                    laterTips.Visible = false;
                }
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Upper-casing lets "FSubmit" or "fsubmit" match the same case.
            string key = e.Key.ToUpper();
            switch (key)
            {
                case "FSUBMIT": SubmitSelector(); break;
                default: base.ButtonClick(e); break;
            }
        }
        /// <summary>
        /// Nothing is returned and the form stays open until at least one receiver is chosen.
        /// </summary>
        private void SubmitSelector()
        {
            //返回参数列表
            List<object> returnParams = new List<object>();

            string disposition = Convert.ToString(this.Model.GetValue("FDisposition"));

            int addsignType = Convert.ToInt32(this.Model.GetValue("FAddsignType"));

            DynamicObjectCollection col = this.Model.GetValue("FMulReceiverId") as DynamicObjectCollection;

            BaseDataField baseDataField = this.Model.BillBusinessInfo.GetField("FMulReceiverId") as BaseDataField;
            List<long> recvIds = new List<long>();
            if (col != null)
            {
                long id;
                foreach (DynamicObject dyn in col)
                {
                    // Reads the referenced user id of each row and skips rows whose id is 0, so a
                    // collection holding only empty references counts as no selection.
                    id = Convert.ToInt64(baseDataField.RefIDDynamicProperty.GetValue(dyn));
                    if (id != 0)
                    {
                        recvIds.Add(id);
                    }
                }
            }
            if (recvIds.Count > 0)
            {
                // The parent reads this list by position: receiver ids, then disposition, then
                // add-sign type.
                returnParams.Add(recvIds);
                returnParams.Add(disposition);
                returnParams.Add(addsignType);

                View.ReturnToParentWindow(returnParams);
                View.Close();
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("请先选择接收人!", "002406000003323", SubSystemType.WF));
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEY_OpinionId))
            {
                // The opinion lookup's existing filter is overwritten by one built from all
                // assignment ids.
                ListRegularFilterParameter customParam = (ListRegularFilterParameter)e.ListFilterParameter;
                customParam.Filter = GetOpinionFilter();
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FMulReceiverId"))
            {
                ListRegularFilterParameter customParam = (ListRegularFilterParameter)e.ListFilterParameter;
                string filter = GetAddsignUserFilter();
                if (!StringUtils.IsEmpty(filter))
                {
                    // Joined rather than assigned, so filters already on the receiver lookup still
                    // apply.
                    customParam.Filter = StringUtils.JoinFilterString(customParam.Filter, filter);
                }
            }
        }
        /// <summary>
        /// Applies the same receiver exclusion when a receiver is typed by number, so both entry
        /// paths restrict alike.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FMulReceiverId"))
            {
                string filter = GetAddsignUserFilter();
                if (!StringUtils.IsEmpty(filter))
                {
                    e.Filter = StringUtils.JoinFilterString(e.Filter, filter);
                }
            }
        }
        protected string GetOpinionFilter()
        {
            // A missing parameter becomes ""; "A1,A2" splits into ["A1", "A2"] and every id goes
            // to the helper.
            object noAssignIds = View.OpenParameter.GetCustomParameter("assignIds") ?? "";
            List<string> assignIdList = noAssignIds.ToString().Split(new char[] { ',' }).ToList();
            return WorkflowPlugInHelper.GetOpinionFilter(this.Context, assignIdList);
        }

        /// <summary>
        /// Builds SQL filter text on FUSERID from only the first assignment id; for "A1,A2" only A1
        /// is used.
        /// </summary>
        private string GetAddsignUserFilter()
        {
            object noAssignIds = View.OpenParameter.GetCustomParameter("assignIds") ?? "";
            List<string> assignIdList = noAssignIds.ToString().Split(new char[] { ',' }).ToList();
            if (ListUtils.IsEmpty(assignIdList)) return "";
            // Doubling single quotes keeps the id inside the SQL string literal.
            string assignId = assignIdList[0].Replace("'", "''");
            // Excludes users who are a consignor or an entrusted receiver on the receiver records
            // of this assignment.
            string filter = $" FUSERID NOT IN (SELECT x1.FCONSIGNOR FROM T_WF_ENTRUSTRECEIVER x1 JOIN T_WF_RECEIVER x2 ON x1.FID=x2.FID WHERE x2.FASSIGNID='{assignId}' UNION SELECT x1.FRECEIVERID FROM T_WF_ENTRUSTRECEIVER x1 JOIN T_WF_RECEIVER x2 ON x1.FID=x2.FID WHERE x2.FASSIGNID='{assignId}')";
            if (IsCountersign)
            {
                // Countersign also excludes users who are already receivers of this assignment,
                // except those whose FADDSIGNSTATUS is 4.
                string countersignFilter = $" FUSERID NOT IN (SELECT FRECEIVERID FROM T_WF_RECEIVER WHERE FASSIGNID='{assignId}' AND FADDSIGNSTATUS<>4)";
                filter = StringUtils.JoinFilterString(filter, countersignFilter);
            }
            return filter;
        }

        private bool IsCountersign
        {
            get
            {
                if (null == isCountersign)
                {
                    // Set to false before the lookup so that a blank id, a missing assignment or
                    // an empty rule list also caches false.
                    isCountersign = false;
                    string assignId = ObjectUtils.Object2String(View.OpenParameter.GetCustomParameter("assignIds")).Split(new char[] { ',' }).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId))
                    {
                        ApprovalAssign approvalAssign = ServiceHelper.AssignmentServiceHelper.GetApprovalAssignByAssignId(this.Context, assignId);
                        // An assignment counts as a countersign when it has at least one rule.
                        if (null != approvalAssign && null != approvalAssign.Rule && approvalAssign.Rule.Count > 0)
                        {
                            isCountersign = true;
                        }
                    }
                }
                return isCountersign.Value;
            }
        }
    }
}
